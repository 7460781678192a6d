namespace LapMonitor.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Atom.Core.Security;

    using LapMonitor.IViews;
    using LapMonitor.ObjectData.Helpers;
    using LapMonitor.StaticData;

    /// <summary>
    /// Shows the licence state that the licence service reports: its level, whether a trial is
    /// valid, and the permissions granted (LicenseInformation). It only reads the state.
    /// </summary>
    public class PresenterLicense : PresenterApp<IViewLicense>, IPresenterLicense
    {
        #region Constructors and Destructors

        public PresenterLicense(IViewLicense view)
            : base(view)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Refresh()
        {
            var granted = Enum.GetValues(typeof(LapMonitorPermissions)).Cast<LapMonitorPermissions>()
                .Where(p => LicenseInformation.Instance.GetPermission(p))
                .Select(p => p.ToString())
                .Distinct()
                .ToList();

            this.View.SetLicense(AtomSecurity.LicenseLevel, AtomSecurity.IsTrialLicenseValid, granted);
        }

        #endregion
    }
}
