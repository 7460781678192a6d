#region using directives

using System;

#endregion

namespace Atom.Core.Proxy
{
  /// <summary>
  /// HTTP proxy the program goes through.
  /// </summary>
  [Serializable]
  public class ProxySetting
  {
    public bool ProxyEnable { get; set; }

    /// <summary>
    /// Proxy address, e.g. "http://proxy:8080".
    /// </summary>
    public string ProxyString { get; set; }

    /// <summary>
    /// True when the proxy is enabled and its address is an absolute URI.
    /// </summary>
    public bool ProxyIsValid => ProxyEnable
                                && !string.IsNullOrWhiteSpace(ProxyString)
                                && Uri.TryCreate(ProxyString.Trim(), UriKind.Absolute, out _);
  }
}
