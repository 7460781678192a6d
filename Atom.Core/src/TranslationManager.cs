#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

#endregion

namespace Atom.Core
{
  /// <summary>
  /// Translates text keys into the current language.
  /// Translations are read from "Languages\&lt;language&gt;.lng" in the application folder
  /// (lines "key=text", "//" lines are comments); a key without translation is returned as it is.
  /// The language is the two-letter name of the current UI culture, set by LocalizationManager.SetLang.
  /// </summary>
  public static class TranslationManager
  {
    private const string LanguagesFolder = "Languages";
    private const string FileExtension = ".lng";

    private static readonly Dictionary<string, Dictionary<string, string>> Tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
    private static readonly object Lock = new object();

    public static string Translate(string key)
    {
      if (string.IsNullOrEmpty(key))
      {
        return key;
      }
      Dictionary<string, string> table = GetTable(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
      return table.TryGetValue(key, out string text) ? text : key;
    }

    private static Dictionary<string, string> GetTable(string language)
    {
      lock (Lock)
      {
        if (!Tables.TryGetValue(language, out Dictionary<string, string> table))
        {
          table = Load(language);
          Tables[language] = table;
        }
        return table;
      }
    }

    private static Dictionary<string, string> Load(string language)
    {
      var table = new Dictionary<string, string>(StringComparer.Ordinal);
      string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LanguagesFolder, language + FileExtension);
      if (!File.Exists(file))
      {
        return table;
      }
      foreach (string line in File.ReadAllLines(file))
      {
        int separator = line.IndexOf('=');
        if (separator <= 0 || line.TrimStart().StartsWith("//", StringComparison.Ordinal))
        {
          continue;
        }
        table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", Environment.NewLine);
      }
      return table;
    }
  }

  /// <summary>
  /// Short name for TranslationManager.
  /// </summary>
  public static class Lng
  {
    public static string Translate(string key)
    {
      return TranslationManager.Translate(key);
    }
  }
}

namespace Atom
{
  /// <summary>
  /// Translation of resource keys, e.g. <c>nameof(CaptionRes.X).GetTranslation()</c>.
  /// </summary>
  public static class TranslationExtensions
  {
    public static string GetTranslation(this string key)
    {
      return Core.TranslationManager.Translate(key);
    }
  }
}
