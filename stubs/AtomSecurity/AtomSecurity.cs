// Stand-in for the licence service of Atom.Core.Security (AtomSecurity licence members and
// ApplicationLevel). The licence service is not available here. This stand-in NEVER grants a
// licence: there is no licence level, a trial is never valid and no module access is granted.
// No key, setting, date, environment variable or test hook changes that. The settable App*
// properties only keep the values they are given.

#region using directives

using System;
using System.Collections.Generic;

#endregion

namespace Atom.Core.Security
{
  public static partial class AtomSecurity
  {
    #region application licence settings (stored only)

    public static string AppId { get; set; }

    public static bool AppFingerprintLicenseEnabled { get; set; }

    public static bool AppOfflineLicenseEnabled { get; set; }

    public static bool AppCloudLicenseEnabled { get; set; }

    public static bool AppTrialLicenseEnabled { get; set; }

    public static bool AppStarterLicenseAllowed { get; set; }

    public static DateTime AppReleaseDate { get; set; }

    public static bool AppIsLicenseActionReader { get; set; }

    public static bool AppIsLicenseActionWriter { get; set; }

    #endregion

    #region licence state (never granted)

    /// <summary>
    /// Level of the licence: always empty, no licence is granted.
    /// </summary>
    public static string LicenseLevel => string.Empty;

    /// <summary>
    /// Always false: no trial licence is valid.
    /// </summary>
    public static bool IsTrialLicenseValid => false;

    /// <summary>
    /// Always false: no module access is granted.
    /// </summary>
    public static bool CheckModuleAccess(Guid moduleId, List<Guid> allowedModules)
    {
      return false;
    }

    #endregion
  }

  /// <summary>
  /// Licence levels of an application.
  /// </summary>
  public static class ApplicationLevel
  {
    /// <summary>
    /// Level granted by a trial: always empty, no trial is granted.
    /// </summary>
    public static string GetTrialApplicationLevel(string appId)
    {
      return string.Empty;
    }
  }
}
