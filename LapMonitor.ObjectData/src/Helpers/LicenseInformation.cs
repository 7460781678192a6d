/*
 * Works out once, from the license level reported by AtomSecurity, which LapMonitor permissions
 * are enabled, and answers lookups against that table. The static constructor creates the single
 * instance. Its private constructor fills the permission dictionary, Instance hands that object
 * out, and GetPermission reads from it. A valid trial replaces the regular level, and an empty
 * level falls back to STARTER. The dictionary is filled only during construction, so license
 * changes made after first use are not picked up.
 */
using System;
using System.Collections.Generic;
using Atom.Core.Security;
using LapMonitor.StaticData;
 
namespace LapMonitor.ObjectData.Helpers
{
    /// <summary>
    /// License Information class
    /// </summary>
    /// <remarks>built in a way to be used in XAML via a simple markup extension ex : {Binding Source={x:Static local:LicenseInformation.Instance}, Path=HasAdvancedFunctionality}></remarks>
    public sealed class LicenseInformation
    {
        #region Private Members
 
        /// <summary>
        /// Instance Object
        /// </summary>
        private static readonly LicenseInformation InstanceObj;
 
        /// <summary>
        /// Dictionary of LapMonitorPermission vs enabled
        /// </summary>
        private Dictionary<int, bool> _permissionsDictionary;
 
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes the <see cref="LicenseInformation" /> class.
        /// </summary>
        static LicenseInformation()
        {
            // The static constructor runs once, before Instance is first read, so the permission
            // table is built a single time per application domain.
            InstanceObj = new LicenseInformation();
        }
 
 
        /// <summary>
        /// Prevents a default instance of the <see cref="LicenseInformation"/> class from being created.
        /// </summary>
        private LicenseInformation()
        {
            // This is the only place the dictionary is filled; no other member writes to it.
            InitializePermissions();
        }
        #endregion
        #region Public Properties
 
        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static LicenseInformation Instance
        {
            get
            {
                return InstanceObj;
            }
        }
 
        #endregion
 
        #region public Methods
 
        /// <summary>
        /// Gets the permission.
        /// </summary>
        /// <param name="permission">The permission.</param>
        /// <returns></returns>
        public bool GetPermission(LapMonitorPermissions permission)
        {
            bool isEnabled;
            // Any permission the chosen branch did not set reads as false. For example, a level of
            // "PREMIUM" matches no branch, so the dictionary stays empty and every permission
            // returns false.
            if ((_permissionsDictionary != null) && _permissionsDictionary.TryGetValue((int)permission, out isEnabled))
            {
                return isEnabled;
            }
            return false;
        }
        #endregion 
 
        #region private methods
 
        /// <summary>
        /// Initializes the permissions.
        /// </summary>
        private void InitializePermissions()
        {
            _permissionsDictionary = new Dictionary<int, bool>();
 
            // get the current license level (can be regular license or trial)
            var licenseLevel = AtomSecurity.LicenseLevel;
            // While the trial is valid, the trial level looked up for AtomSecurity.AppId overrides
            // the regular license level.
            if (AtomSecurity.IsTrialLicenseValid)
            {
                licenseLevel = ApplicationLevel.GetTrialApplicationLevel(AtomSecurity.AppId);
            }
 
            // if license level is empty or null, sets to "STARTER" level.
            if (string.IsNullOrEmpty(licenseLevel))
            {
                // A null or empty level is mapped to STARTER so that it reaches the last branch
                // instead of matching nothing.
                licenseLevel = "STARTER";
            }
 
            // Comparisons ignore case, so "advanced" also matches. Each branch returns after
            // filling its entries, so at most one level's settings are applied.
            if ("ADVANCED".Equals(licenseLevel, StringComparison.InvariantCultureIgnoreCase))
            {
                _permissionsDictionary[(int)LapMonitorPermissions.ManageMultiSessions] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.ExportLapGraph] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.TagFilter] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.ManageDesigns] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.MultiMonitor] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.ShowAlarmViewer] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.InMapPlotEnabled] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.SomeOptionsEnabled] = true;
                return;
            }
 
            // STANDARD enables multi-session management, lap graph export, tag filtering and the
            // options flag. It disables designs, multi-monitor, the alarm viewer and the in-map
            // plot.
            if ("STANDARD".Equals(licenseLevel, StringComparison.InvariantCultureIgnoreCase))
            {
                _permissionsDictionary[(int)LapMonitorPermissions.ManageMultiSessions] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.ExportLapGraph] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.TagFilter] = true;
                _permissionsDictionary[(int)LapMonitorPermissions.ManageDesigns] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.MultiMonitor] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.ShowAlarmViewer] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.InMapPlotEnabled] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.SomeOptionsEnabled] = true;
                return;
            }
 
            // STARTER stores all eight permissions as false. Because missing keys already read as
            // false, these explicit entries give the same answers as leaving the dictionary empty.
            if ("STARTER".Equals(licenseLevel, StringComparison.InvariantCultureIgnoreCase))
            {
                _permissionsDictionary[(int)LapMonitorPermissions.ManageMultiSessions] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.ExportLapGraph] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.TagFilter] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.ManageDesigns] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.MultiMonitor] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.ShowAlarmViewer] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.InMapPlotEnabled] = false;
                _permissionsDictionary[(int)LapMonitorPermissions.SomeOptionsEnabled] = false;
                return;
            }
        }
        #endregion
    }
}
