#region using directives

using System;
using Atom.Core;
using Atom.Mvp.Factory;
using Castle.MicroKernel;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Identity and licence settings of an MVP application, with its kernel and view factory.
    /// </summary>
    public class AppData
    {
        #region Properties

        public IKernel Kernel
        {
            get
            {
                return MvpKernel.GetInstance().Kernel;
            }
        }

        /// <summary>
        /// The view factory registered in the kernel, or null when none is registered.
        /// </summary>
        public IViewFactory ViewManager
        {
            get
            {
                return MvpComponents.ResolveViewFactory();
            }
        }

        public string AppId { get; set; }

        public string Name { get; set; }

        public string Manufacturer { get; set; }

        public AppDataDirectoryType AppDataDirectory { get; set; }

        public DateTime AppReleaseDate { get; set; }

        public bool FingerprintLicenseEnabled { get; set; }

        public bool OfflineLicenseEnabled { get; set; }

        public bool CloudLicenseEnabled { get; set; }

        public bool TrialLicenseEnabled { get; set; }

        public bool StarterLicenseAllowed { get; set; }

        public bool IsLicenseActionReader { get; set; }

        public bool IsLicenseActionWriter { get; set; }

        #endregion
    }
}
