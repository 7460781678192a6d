using System.Collections.Generic;

using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// The licence screen: the state the licence service reports.
/// </summary>
public interface IViewLicense : IView, IDialogService
{
    /// <summary>
    /// licenseLevel is empty when no licence is held; grantedPermissions lists the permissions
    /// the licence gives (none without a licence).
    /// </summary>
    void SetLicense(string licenseLevel, bool isTrialLicenseValid, List<string> grantedPermissions);
}
