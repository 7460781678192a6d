/*
 * A ToolStrip subclass adding only a ControlDesigner designer attribute.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Atom.Mvp.Form.Controls
{
    [Designer(typeof(ControlDesigner))]
    public class AtomToolStrip : ToolStrip
    {
    }
}
