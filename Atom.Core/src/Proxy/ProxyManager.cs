#region using directives

using System;
using System.IO;
using Atom.Core.Data;

#endregion

namespace Atom.Core.Proxy
{
  /// <summary>
  /// Reads and writes the proxy setting, kept in "Proxy.xml" in the local application data folder.
  /// </summary>
  public static class ProxyManager
  {
    private const string FileName = "Proxy.xml";

    /// <summary>
    /// The saved setting, or a disabled one when none is saved or the file cannot be read.
    /// </summary>
    public static ProxySetting LoadProxySetting()
    {
      try
      {
        var file = new FileXml<ProxySetting>(false) { FilePath = PathTools.GetApplicationLocalAppDataPath(FileName) };
        return file.Read() ?? new ProxySetting();
      }
      catch (Exception)
      {
        return new ProxySetting();
      }
    }

    public static void WriteProxySetting(ProxySetting setting)
    {
      if (setting == null)
      {
        throw new ArgumentNullException(nameof(setting));
      }
      var file = new FileXml<ProxySetting>(false) { FilePath = PathTools.GetApplicationLocalAppDataPath(FileName) };
      file.Write(setting);
    }
  }
}
