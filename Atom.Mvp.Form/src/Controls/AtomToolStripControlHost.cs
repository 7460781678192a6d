using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Atom.Mvp.Form.Controls
{
    //
    // Summary:
    //     Defines a host for controls in a System.Windows.Forms.ToolStrip.
    [DesignerAttribute(typeof(System.ComponentModel.Design.ComponentDesigner))]
    public class AtomToolStripControlHost : ToolStripControlHost
    {
        //
        // Summary:
        //     Initializes a new instance of the System.Windows.Forms.ToolStripControlHost
        //     class using the specified control.
        //
        // Parameters:
        //   c:
        //     The control to host in the System.Windows.Forms.ToolStripControlHost.
        public AtomToolStripControlHost(Control c) : base(c) { }

        //
        // Summary:
        //     Initializes a new instance of the System.Windows.Forms.ToolStripControlHost
        //     class using the specified control and name.
        //
        // Parameters:
        //   c:
        //     The control to host in the System.Windows.Forms.ToolStripControlHost.
        //
        //   name:
        //     The name to assign to this System.Windows.Forms.ToolStripControlHost.
        public AtomToolStripControlHost(Control c, string name) : base(c, name) { }
    }
}
