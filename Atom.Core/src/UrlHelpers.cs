#region using directives

using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Finds and opens links: web addresses (http, https, ftp, www.), mailto and e-mail addresses,
  /// and with internal links allowed, "#name" references.
  /// </summary>
  public static class UrlHelpers
  {
    private const string WebPattern = @"(?:(?:https?|ftp|file)://|www\.)[^\s<>""']+[^\s<>""'.,;:!?)\]]";
    private const string MailPattern = @"(?:mailto:)?[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}";
    private const string InternalPattern = @"(?<![\w#])#[\w-]+";

    private static readonly Regex LinkRegex = new Regex("(?:" + WebPattern + ")|(?:" + MailPattern + ")", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex LinkOrInternalRegex = new Regex("(?:" + WebPattern + ")|(?:" + MailPattern + ")|(?:" + InternalPattern + ")", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Start index of the first link found from <paramref name="startIndex"/>, or -1.
    /// </summary>
    public static int GetNextLinkStartIndex(string text, int startIndex, bool allowInternalLinks)
    {
      Match match = NextLink(text, startIndex, allowInternalLinks);
      return match != null ? match.Index : -1;
    }

    /// <summary>
    /// True when the whole text is a web address or an e-mail address.
    /// </summary>
    public static bool IsLink(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return false;
      }
      Match match = LinkRegex.Match(text.Trim());
      return match.Success && match.Index == 0 && match.Length == text.Trim().Length;
    }

    /// <summary>
    /// True when the text is an absolute file or UNC path, or a file:// URI.
    /// </summary>
    public static bool IsFilePath(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return false;
      }
      string value = text.Trim();
      if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
      {
        return true;
      }
      if (value.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
      {
        return false;
      }
      return Regex.IsMatch(value, @"^(?:[A-Za-z]:[\\/]|\\\\[^\\/]+[\\/]|/)");
    }

    /// <summary>
    /// Opens a link in its default program; an e-mail address is opened as mailto, "www." as http.
    /// </summary>
    public static void OpenLink(string link)
    {
      if (string.IsNullOrWhiteSpace(link))
      {
        return;
      }
      string value = link.Trim();
      if (!value.Contains("://") && !value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
      {
        if (value.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
        {
          value = "http://" + value;
        }
        else if (value.Contains("@"))
        {
          value = "mailto:" + value;
        }
      }
      OpenUrl(value);
    }

    /// <summary>
    /// Opens an address with the shell (default browser, mail program, file viewer). On Linux the
    /// desktop's opener (xdg-open) is asked directly: Mono's shell execute finds it but does not
    /// run it.
    /// </summary>
    public static void OpenUrl(string url)
    {
      if (string.IsNullOrWhiteSpace(url))
      {
        return;
      }
      var startInfo = Environment.OSVersion.Platform == PlatformID.Unix
        ? new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false }
        : new ProcessStartInfo(url) { UseShellExecute = true };
      using (Process.Start(startInfo))
      {
      }
    }

    internal static Match NextLink(string text, int startIndex, bool allowInternalLinks)
    {
      if (string.IsNullOrEmpty(text) || startIndex < 0 || startIndex >= text.Length)
      {
        return null;
      }
      Match match = (allowInternalLinks ? LinkOrInternalRegex : LinkRegex).Match(text, startIndex);
      return match.Success ? match : null;
    }
  }
}
