/*
 * Provides a property-grid drop-down listing the layouts from LayoutIdList as CoupleGuidText
 * entries. EditValue fills a ListBoxControl, shows it through the editor service and, once the
 * drop-down closes, returns the selected entry. Choosing an item closes the drop-down unless the
 * list allows multiple selection.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Atom.Core;
using DevExpress.XtraEditors;

namespace LapMonitor.ObjectData;

public class GuidLayoutEditor : UITypeEditor
{
    private IWindowsFormsEditorService _wfes;

    private ListBoxControl _control;


    public override UITypeEditorEditStyle GetEditStyle(
        System.ComponentModel.ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(
        System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        if (_wfes == null)
        {
            return null;
        }

        _control = new ListBoxControl();
        _control.SelectedIndexChanged += ItemSelected;

        foreach(var telemetryId in LayoutIdList.Instance.ListLayout)
        {
            // The entry's Guid is rebuilt from the bytes returned by the key's ToByteArray, and
            // its text is the entry's value.
            var couple = new CoupleGuidText(new Guid(telemetryId.Key.ToByteArray()), telemetryId.Value);

            _control.Items.Add(couple);
        }

        _wfes.DropDownControl(_control);

        // Returns the CoupleGuidText object itself, not only its Guid.
        return _control.SelectedItem;
    }

    private void ItemSelected(object sender, EventArgs e)
    {
        SelectionMode mode = _control.SelectionMode;
        if (mode != SelectionMode.MultiSimple && mode != SelectionMode.MultiExtended)
        {
            _wfes.CloseDropDown();
        }
    }
}
