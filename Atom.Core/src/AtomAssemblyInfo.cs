#region using directives

using System.Diagnostics;
using System.Reflection;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Version, product and copyright of the running program (its entry assembly).
  /// </summary>
  public static class AtomAssemblyInfo
  {
    private static Assembly MainAssembly => Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

    /// <summary>
    /// Assembly version, e.g. "1.4.0.0".
    /// </summary>
    public static string AssemblyVersion => MainAssembly.GetName().Version?.ToString() ?? string.Empty;

    public static string AssemblyProduct
    {
      get
      {
        var attribute = MainAssembly.GetCustomAttribute<AssemblyProductAttribute>();
        return attribute?.Product ?? FileVersionInfo.GetVersionInfo(MainAssembly.Location).ProductName ?? MainAssembly.GetName().Name;
      }
    }

    public static string AssemblyCopyright
    {
      get
      {
        var attribute = MainAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
        return attribute?.Copyright ?? string.Empty;
      }
    }
  }
}
