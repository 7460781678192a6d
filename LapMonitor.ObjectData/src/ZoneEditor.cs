/*
 * Drop-down property-grid editor that offers the names held in the shared ZonesName list and
 * returns the one picked. EditValue fills a new ListBoxControl from a snapshot of that list and
 * shows it through the editor service. ItemSelected closes the drop-down on a selection unless the
 * list box allows multiple selection. The service and list box are kept in fields so the event
 * handler can reach them.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;

namespace LapMonitor.ObjectData
{
    public class ZoneEditor : UITypeEditor
    {
        private IWindowsFormsEditorService _wfes;
        private ListBoxControl _control;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service no drop-down can be shown, so null is returned.
            if (_wfes == null)
                return null;

           _control = new ListBoxControl();
            _control.SelectedIndexChanged += ItemSelected;
            foreach (var zoneName in ZonesName.GetInstance().Zones.ToArray())
            {
                _control.Items.Add(zoneName);
            }
            
            // Blocks until the drop-down closes; the selected item's text then becomes the new
            // value, or the existing value is kept if nothing was picked.
            _wfes.DropDownControl(_control);
            return _control.SelectedIndex < 0 ? value : _control.Text;
        }

        private void ItemSelected(object sender, System.EventArgs e)
        {
            if (_control.SelectionMode != SelectionMode.MultiSimple && _control.SelectionMode != SelectionMode.MultiExtended)
                _wfes.CloseDropDown();
        }
    }
}
