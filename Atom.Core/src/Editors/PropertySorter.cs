/*
 * Expandable converter that puts the property grid rows in PropertyOrder order. It gets the
 * object's properties and builds the name order from the attribute and the names, then returns the
 * collection sorted by that order.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#endregion

namespace Atom.Core.Editors
{
  /// <summary>
  /// Type converter that lists an object's properties in PropertyOrder order
  /// (properties without the attribute come last, by name): <c>[TypeConverter(typeof(PropertySorter))]</c>.
  /// </summary>
  public class PropertySorter : ExpandableObjectConverter
  {
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      if (value == null)
      {
        return null;
      }

      // A null filter is replaced by an empty one, so all of the object's properties are listed.
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes ?? new Attribute[0]);
      // Properties without PropertyOrder rank as int.MaxValue, so they come after every ordered
      // one, and ties fall back to ordinal name order; for example, A(2), B(1) and C with no
      // attribute give B, A, C.
      string[] order = properties
        .Cast<PropertyDescriptor>()
        .Select(p => new { p.Name, Order = (p.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute)?.Order ?? int.MaxValue })
        .OrderBy(p => p.Order)
        .ThenBy(p => p.Name, StringComparer.Ordinal)
        .Select(p => p.Name)
        .ToArray();
      // Sort arranges the properties in the order of the names given.
      return properties.Sort(order);
    }
  }
}
