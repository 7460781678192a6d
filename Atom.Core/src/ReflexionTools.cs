#region using directives

using System;
using System.Reflection;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Reflection helpers.
  /// </summary>
  public static class ReflexionTools
  {
    /// <summary>
    /// Value of a public property, following dotted paths ("Lap.Number"); null when the object,
    /// an intermediate value or the property is missing.
    /// </summary>
    public static object GetPropertyValue(object obj, string propertyName)
    {
      if (obj == null || string.IsNullOrEmpty(propertyName))
      {
        return null;
      }
      object current = obj;
      foreach (string name in propertyName.Split('.'))
      {
        if (current == null)
        {
          return null;
        }
        PropertyInfo property = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (property == null || property.GetIndexParameters().Length > 0)
        {
          return null;
        }
        current = property.GetValue(current);
      }
      return current;
    }
  }
}
