#region using directives

using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// String helpers.
  /// </summary>
  public static class StringTools
  {
    /// <summary>
    /// Windows-1252, the default ANSI code page of Windows in western Europe.
    /// </summary>
    public static Encoding DefaultWindowsEncoding => Encoding.GetEncoding(1252);

    /// <summary>
    /// True when <paramref name="text"/> matches <paramref name="filter"/>: as a substring, as a whole word
    /// (<paramref name="wholeWord"/>) or as a regular expression (<paramref name="useRegex"/>).
    /// A null text never matches; an empty filter always does.
    /// </summary>
    public static bool IsMatch(string text, string filter, bool ignoreCase, bool wholeWord, bool useRegex)
    {
      if (text == null)
      {
        return false;
      }
      if (string.IsNullOrEmpty(filter))
      {
        return true;
      }

      RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase | RegexOptions.CultureInvariant : RegexOptions.None;
      if (useRegex)
      {
        try
        {
          return Regex.IsMatch(text, filter, options);
        }
        catch (ArgumentException)
        {
          return false;
        }
      }
      if (wholeWord)
      {
        return Regex.IsMatch(text, @"(?<!\w)" + Regex.Escape(filter) + @"(?!\w)", options);
      }
      return text.IndexOf(filter, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
    }

    /// <summary>
    /// Ordinal comparison where null and empty are equal.
    /// </summary>
    public static bool StringAreEquals(string first, string second)
    {
      return string.Equals(first ?? string.Empty, second ?? string.Empty, StringComparison.Ordinal);
    }

    /// <summary>
    /// Parses "hh:mm:ss" (hours may pass 24, optional fraction and leading '-'); null when invalid.
    /// </summary>
    public static TimeSpan? ToTimeSpan(string text)
    {
      return AtomConverter.ToTimeSpan24(text);
    }

    /// <summary>
    /// Writes a duration as "hh:mm:ss" with total hours; null gives an empty text.
    /// </summary>
    public static string TimeSpanToString(TimeSpan? value)
    {
      return value.HasValue ? AtomConverter.TimeSpan24ToString(value.Value, "hh:mm:ss", false) : string.Empty;
    }

    /// <summary>
    /// True when <paramref name="version"/> is at least <paramref name="other"/>, comparing the first
    /// <paramref name="parts"/> numeric parts ("1.4.2" against "1.4.10" over 3 parts: false). Missing or
    /// non-numeric parts count as 0.
    /// </summary>
    public static bool IsVersionGreaterOrEqual(this string version, string other, int parts)
    {
      int[] left = VersionParts(version, parts);
      int[] right = VersionParts(other, parts);
      for (int i = 0; i < parts; i++)
      {
        if (left[i] != right[i])
        {
          return left[i] > right[i];
        }
      }
      return true;
    }

    /// <summary>
    /// Replaces every line ending (CRLF, CR, LF, NEL, LS, FF, PS) with <paramref name="replacementText"/>,
    /// as string.ReplaceLineEndings does on .NET 6+.
    /// </summary>
    public static string ReplaceLineEndings(this string text, string replacementText)
    {
      if (text == null)
      {
        throw new ArgumentNullException(nameof(text));
      }
      if (replacementText == null)
      {
        throw new ArgumentNullException(nameof(replacementText));
      }
      return Regex.Replace(text, "\r\n|[\r\n\f\u0085\u2028\u2029]", replacementText.Replace("$", "$$"));
    }

    private static int[] VersionParts(string version, int parts)
    {
      var result = new int[Math.Max(parts, 0)];
      string[] texts = (version ?? string.Empty).Split('.');
      for (int i = 0; i < result.Length && i < texts.Length; i++)
      {
        int.TryParse(texts[i].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out result[i]);
      }
      return result;
    }
  }
}
