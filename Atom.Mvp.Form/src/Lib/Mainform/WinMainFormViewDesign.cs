/*
 * Windows view bound to WinMainFormPresenterDesign through the ViewWin generic base, adding no
 * behaviour of its own.
 */
using DevExpress.LookAndFeel;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Lib.Mainform
{
    public class WinMainFormViewDesign : ViewWin<WinMainFormPresenterDesign>
    {
        #region Constructeurs

        public WinMainFormViewDesign()
        {
             

        }

        #endregion
    }
}
