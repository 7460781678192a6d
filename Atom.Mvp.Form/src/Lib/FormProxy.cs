/*
 * Modal dialog that edits two values, a proxy on/off flag and a proxy URL. The caller sets
 * ProxyEnabled and ProxyUrl before showing it and reads them back once it returns OK. The URL box
 * follows the check box, so it can only be edited while the proxy is switched on.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Lib
{
    /// <summary>
    /// Small dialog to switch the HTTP proxy on or off and give its address.
    /// </summary>
    public class FormProxy : System.Windows.Forms.Form
    {
        private readonly CheckBox _enabled;
        private readonly TextBox _url;

        public FormProxy()
        {
            Text = "Proxy";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With GrowAndShrink the dialog sizes itself to the flow layout, so no fixed size is
            // set.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            var layout = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                Dock = DockStyle.Fill
            };
            _enabled = new CheckBox { Text = "Use a proxy", AutoSize = true };
            var label = new Label { Text = "Proxy address (http://host:port):", AutoSize = true };
            _url = new TextBox { Width = 300 };
            // Keeps the address box editable only while the check box is ticked; setting
            // ProxyEnabled from code raises this handler too.
            _enabled.CheckedChanged += (sender, e) => _url.Enabled = _enabled.Checked;
            // Starts disabled because a new CheckBox is unchecked, and without a change the
            // handler above never runs.
            _url.Enabled = false;

            // RightToLeft places the first button added at the far right, so Cancel sits on the
            // right and OK to its left.
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, WrapContents = false };
            var btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, MinimumSize = new Size(80, 25) };
            var btOk = new Button { Text = "OK", DialogResult = DialogResult.OK, MinimumSize = new Size(80, 25) };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOk);

            layout.Controls.Add(_enabled);
            layout.Controls.Add(label);
            layout.Controls.Add(_url);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            // Enter presses OK and Escape presses Cancel. The buttons' DialogResult values end the
            // modal loop.
            AcceptButton = btOk;
            CancelButton = btCancel;
        }

        public string ProxyUrl
        {
            // Returns the text even while the box is disabled, so callers should check
            // ProxyEnabled first.
            get => _url.Text;
            // Null is stored as an empty string, so the getter never returns null.
            set => _url.Text = value ?? string.Empty;
        }

        public bool ProxyEnabled
        {
            get => _enabled.Checked;
            set => _enabled.Checked = value;
        }
    }
}
