/*
 * Drop-down editor for enum properties. It fills a borderless list box with every value of the
 * property's enum type, shows it under the grid cell, and returns the item picked when the list
 * closes.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

#endregion

namespace Atom.Core.Editors
{
  /// <summary>
  /// Property grid editor of a language property (an enum): a drop-down list of its values.
  /// </summary>
  public class LanguagetEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // The property's declared type is tried first and the value's runtime type second, so a null
      // value still works when a descriptor is present.
      Type type = context?.PropertyDescriptor?.PropertyType ?? value?.GetType();
      var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      // Without an enum type or the editor service there is nothing to show, so the value comes
      // back unchanged.
      if (type == null || !type.IsEnum || service == null)
      {
        return value;
      }

      using (var list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = true })
      {
        foreach (object language in Enum.GetValues(type))
        {
          list.Items.Add(language);
        }
        list.SelectedItem = value;
        // The height fits the items, with at least one row and at most 200 pixels; for example, 5
        // items of 13 px give 65.
        list.Height = Math.Min(list.ItemHeight * Math.Max(list.Items.Count, 1), 200);
        // A click closes the drop-down. DropDownControl blocks until then, and the selected item
        // becomes the result, or the old value when nothing is selected.
        list.Click += (sender, e) => service.CloseDropDown();
        service.DropDownControl(list);
        return list.SelectedItem ?? value;
      }
    }
  }
}
