#region using directives

using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

#endregion

namespace Atom.Core.Helper
{
  /// <summary>
  /// Reads a text from a resource class: its static string property named after the key, else its
  /// ResourceManager; the key itself when neither has it.
  /// </summary>
  internal static class ResourceLookup
  {
    private const BindingFlags StaticMember = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static string GetString(Type resourceType, string key)
    {
      if (resourceType == null || string.IsNullOrEmpty(key))
      {
        return key;
      }
      try
      {
        PropertyInfo property = resourceType.GetProperty(key, StaticMember);
        if (property != null && property.PropertyType == typeof(string))
        {
          return (string)property.GetValue(null) ?? key;
        }
        if (resourceType.GetProperty("ResourceManager", StaticMember)?.GetValue(null) is ResourceManager manager)
        {
          return manager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
      }
      catch (Exception)
      {
        // A missing resource leaves the key visible rather than breaking the property grid.
      }
      return key;
    }
  }
}
