using System;
using System.Drawing;
using Atom.Core;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using LapMonitor.Views.Properties;

namespace LapMonitor.Views.Helpers
{
    /// <summary>
    ///     Provides methods to display a DevExpress splash screen
    ///     This class is required because DevExpress does not supply a
    ///     designer for <see cref="DefaultSkinSplashScreen" />
    /// </summary>
    public static class SplashScreenHelper
    {
        /// <summary>
        /// Holds the options last shown so SetMessage can resend them with only the footer changed;
        /// null until ShowSplashScreen runs.
        /// </summary>
        private static FluentSplashScreenOptions _splashOptions;


        /// <summary>
        ///     Show the splash screen
        /// </summary>
        public static void ShowSplashScreen()
        {
            _splashOptions = new FluentSplashScreenOptions();
            _splashOptions.Title = AtomAssemblyInfo.AssemblyProduct;
            _splashOptions.Subtitle = "by Contoso Labs";
            _splashOptions.RightFooter = "Starting...";
            _splashOptions.LeftFooter = "V" + AtomAssemblyInfo.AssemblyVersion + Environment.NewLine +
                                        AtomAssemblyInfo.AssemblyCopyright;
            _splashOptions.LoadingIndicatorType = FluentLoadingIndicatorType.DotsCircle;
            // Opaque red overlay colour; Opacity below sets how strongly it tints the splash.
            _splashOptions.OpacityColor = Color.FromArgb(255, 229, 61, 48);
            _splashOptions.Opacity = 130;
            _splashOptions.LogoImageOptions.SvgImage = Resources.IxneLor_White;
            SplashScreenManager.ShowFluentSplashScreen(_splashOptions);
        }

        /// <summary>
        ///     Hides the splash screen
        /// </summary>
        public static void CloseSplashScreen()
        {
            SplashScreenManager.CloseForm(false);
        }

        /// <summary>
        ///     Update the splash screen message text
        /// </summary>
        /// <param name="msg">The new message</param>
        public static void SetMessage(string msg)
        {
            if (msg == null)
                return;

            // No splash screen is showing, so there is nothing to update.
            if (SplashScreenManager.Default == null)
                return;

            // The full options object is sent back, so every other field keeps what
            // ShowSplashScreen set.
            _splashOptions.RightFooter = msg;
            SplashScreenManager.Default.SendCommand(FluentSplashScreenCommand.UpdateOptions, _splashOptions);
        }
    }
}
