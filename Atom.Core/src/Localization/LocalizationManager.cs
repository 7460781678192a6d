#region using directives

using System;
using System.Globalization;
using System.Linq;
using System.Threading;

#endregion

namespace Atom.Core.Localization
{
  /// <summary>
  /// Sets the language of the program.
  /// </summary>
  public static class LocalizationManager
  {
    /// <summary>
    /// Sets the UI culture of the current thread and of new threads from a culture name ("fr", "en-US")
    /// or an English language name ("French", "English"); an unknown language leaves the culture unchanged.
    /// </summary>
    public static void SetLang(string language)
    {
      CultureInfo culture = FindCulture(language);
      if (culture == null)
      {
        return;
      }
      Thread.CurrentThread.CurrentUICulture = culture;
      CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    private static CultureInfo FindCulture(string language)
    {
      if (string.IsNullOrWhiteSpace(language))
      {
        return null;
      }
      string name = language.Trim();
      CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
      return cultures.FirstOrDefault(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && c.Name.Length > 0)
             ?? cultures.FirstOrDefault(c => c.EnglishName.Equals(name, StringComparison.OrdinalIgnoreCase))
             ?? CultureInfo.GetCultures(CultureTypes.SpecificCultures).FirstOrDefault(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }
  }
}
