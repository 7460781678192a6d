/*
 * Wraps an AtomCheckedComboBox as a tool strip item. The hosted control's Tag points back to this
 * host until disposal.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    [Designer(typeof(ComponentDesigner))]
    public class AtomToolStripCheckedCombobox : ToolStripControlHost
    {
        public AtomToolStripCheckedCombobox() : base(new AtomCheckedComboBox())
        {
            this.Control.Tag = this;
        }

        /// <summary>
        /// Null when the hosted control is not an AtomCheckedComboBox.
        /// </summary>
        public AtomCheckedComboBox ComboBox => Control as AtomCheckedComboBox;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.Control != null)
            {
                this.Control.Tag = null;
            }
        }
    }

}
