using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Text.Internal;

namespace Atom.Mvp.Form.Lib.Mainform.Utils
{
    //https://www.devexpress.com/Support/Center/Question/Details/S53275
   internal sealed class ButtonEditPainter : DevExpress.XtraEditors.Drawing.ButtonEditPainter
   {
   }
}
