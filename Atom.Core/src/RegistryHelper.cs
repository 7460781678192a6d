#region using directives

using System;
using Microsoft.Win32;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Registry helpers.
  /// </summary>
  public static class RegistryHelper
  {
    /// <summary>
    /// Value of a registry entry, or null when the key or value is missing or cannot be read
    /// (e.g. on a system without a registry).
    /// </summary>
    public static object ReadRegistry(RegistryHive hive, string keyPath, string valueName)
    {
      try
      {
        using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
        using (RegistryKey key = baseKey.OpenSubKey(keyPath))
        {
          return key?.GetValue(valueName);
        }
      }
      catch (Exception)
      {
        return null;
      }
    }
  }
}
