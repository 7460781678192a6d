/*
 * Provides a property-grid drop-down for picking a channel name from the shared ChannelsList.
 * EditValue fills a ComboBoxEdit with the channels, selects the current value and hands the combo
 * to the editor service. The first Paint opens the combo's popup, and closing that popup closes
 * the host drop-down. After that, EditValue returns the combo's text.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace LapMonitor.ObjectData;

public class ChannelEditor:UITypeEditor
{
    private IWindowsFormsEditorService _wfes;

    private ComboBoxEdit _control;


    public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // Without the editor service no drop-down can be shown, so null is returned.
        _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        if (_wfes == null)
        {
            return null;
        }

        _control = new ComboBoxEdit();
        _control.Properties.AutoComplete = true;

        int index = -1;

        // Iterates over a copy of the shared list; when a name appears twice, the last match sets
        // the selection.
        foreach (string name in ChannelsList.GetInstance().Channels.ToArray())
        {
            // Load list in combobox
            index = _control.Properties.Items.Add(name);

            // If channelName if equal to the requested value, set the selected index
            if (name == (string) value)
                _control.SelectedIndex = index;
        }

        _control.Paint += Control_Paint;
        _control.Closed += Control_Closed;

        // Show the list dropdown item 
        _wfes.DropDownControl(_control);

        return _control.Text;
    }

    private void Control_Paint(object sender, EventArgs e)
    {
        // Unsubscribes first so the popup opens only on the first paint, not on every repaint.
        _control.Paint -= Control_Paint;
        _control.ShowPopup();
        _control.Focus();
    }

    private void Control_Closed(object sender, ClosedEventArgs e)
    {
        _wfes.CloseDropDown();
    }

}
