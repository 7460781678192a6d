/*
 * A ToolStripProgressBar subclass adding only a ComponentDesigner designer attribute.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    [Designer(typeof(ComponentDesigner))]
    public class AtomToolStripProgressBar : ToolStripProgressBar
    {
    }

}
