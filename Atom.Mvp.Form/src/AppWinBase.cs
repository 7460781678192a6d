/*
 * Hosts a WinForms application on a Castle Windsor kernel. Setting Infos stores an AppData and
 * copies its license flags, name, manufacturer and data directory into static AtomSecurity and
 * PathTools settings. ViewManager and Kernel read through that stored AppData, so Infos must be
 * set before InitIocBase or DisplayMainForm runs, or they throw NullReferenceException.
 * InitIocBase registers the trace listener and view factory, and DisplayMainForm then builds the
 * ribbon main form and runs the message loop on it. The virtual members are hooks that do nothing
 * or return defaults unless a subclass overrides them.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Atom.Mvp.Factory;
using Atom.Mvp.Form.Lib.Mainform;
using Castle.Core;
using Castle.Windsor;

namespace Atom.Mvp.Form
{
   public abstract class AppWinBase : IApp
   {
      /// <summary>
      /// Null until Infos is assigned; both properties below dereference it.
      /// </summary>
      private AppData appSetting;
      public IViewFactory ViewManager { get => appSetting.ViewManager; }
      public Castle.MicroKernel.IKernel Kernel { get => appSetting.Kernel; }

      protected AppWinBase()
      {
         Init();
      }

      /// <summary>
      /// A base() call with no argument binds to the parameterless constructor, so this one runs
      /// only when an argument is passed; true skips the visual style setup in Init.
      /// </summary>
      protected AppWinBase(bool skipAppOption = false)
      {
         if (skipAppOption == false)
         {
            Init();
         }
      }

      public AppData Infos
      {
         get
         {
            return appSetting;
         }
         protected set
         {
            // A null value is stored, but the globals below keep whatever an earlier non-null
            // value set.
            appSetting = value;
            if(value != null)
            {
               Atom.Core.Security.AtomSecurity.AppId = value.AppId;
               Atom.Core.Security.AtomSecurity.AppFingerprintLicenseEnabled = value.FingerprintLicenseEnabled;
               Atom.Core.Security.AtomSecurity.AppOfflineLicenseEnabled = value.OfflineLicenseEnabled;
               Atom.Core.Security.AtomSecurity.AppCloudLicenseEnabled = value.CloudLicenseEnabled;
               Atom.Core.Security.AtomSecurity.AppTrialLicenseEnabled = value.TrialLicenseEnabled;
               Atom.Core.Security.AtomSecurity.AppStarterLicenseAllowed = value.StarterLicenseAllowed;
               Atom.Core.Security.AtomSecurity.AppReleaseDate = value.AppReleaseDate;
               Atom.Core.Security.AtomSecurity.AppIsLicenseActionReader = value.IsLicenseActionReader;
               Atom.Core.Security.AtomSecurity.AppIsLicenseActionWriter = value.IsLicenseActionWriter;
               Atom.Core.PathTools.SetAppName(value.Name);
               Atom.Core.PathTools.SetAppManufacturer(value.Manufacturer);
               Atom.Core.PathTools.SetAppDataDirectoryType(value.AppDataDirectory);
            }
         }
      }

      public abstract void InitIoc();

      public void InitIocBase()
      {
         // Singleton, so every resolve returns the one listener that collects the logged lines.
         Kernel.Register(Castle.MicroKernel.Registration.Component.For(typeof(Atom.Core.Listener.IServiceListening))
              .ImplementedBy(typeof(Atom.Core.Listener.QueueTraceListener))
              .Named("Atom.Core.Listener.IServiceListening")
              .LifeStyle.Is(LifestyleType.Singleton));
         // Created now rather than when the log view first resolves it, so the view also lists the
         // lines logged before it opens.
         Kernel.Resolve<Atom.Core.Listener.IServiceListening>();

         // This registers the factory in the kernel only; the ViewManager property still returns
         // the instance held in AppData.
         Kernel.Register(Castle.MicroKernel.Registration.Component.For(typeof(IViewFactory))
                  .ImplementedBy(typeof(ViewFactoryWinForm))
                  .Named("Atom.Mvp.Factory.IViewFactory")
                  .LifeStyle.Is(LifestyleType.Singleton));
      }

      public abstract void InitOpenSourceList();
      public virtual void SetTheme()
      {

      }
      public virtual void SetThemeDevExpress()
      {

      }

      public virtual void ShowSplashDevExpress()
      {

      }

      public virtual void CloseSplashDevExpress()
      {

      }
      public virtual void SetMessageSplashDevExpress(string msg)
      {

      }
      public virtual void DisplaySplashScreen()
      {
         ViewManager.ShowSplash("Atom.Mvp.Form.Lib.SplashScreenWin.ViewWinSplashScreen");
      }
      //-- Affiche la form principal
      public void DisplayMainForm()
      {
         // The presenter is set before the view is fetched, so GetView returns the form the
         // presenter is bound to.
         ViewManager.SetPresenter("Atom.Mvp.Form.Lib.Mainform.ViewMainRibbon");
         var form = (System.Windows.Forms.Form)ViewManager.GetView("Atom.Mvp.Form.Lib.Mainform.ViewMainRibbon");
         // If the factory is not a ViewFactoryWinForm or the form does not implement IViewWinMain,
         // no dock panel is assigned and the form keeps its MDI setting.
         if (ViewManager is ViewFactoryWinForm factory && form is IViewWinMain view)
         {
            factory.DockPanel = view.MainDockPanel;
            // Views dock in that panel, not in an MDI client: under Mono the form's MdiClient
            // window stacks above the panel and hides every docked view.
            form.IsMdiContainer = false;
         }


         // Blocks until the main form closes, then returns to the caller.
         System.Windows.Forms.Application.Run(form);
      }

      public int GetApplicationInstancesStarted()
      {
         return Atom.Core.ApplicationHelper.GetApplicationInstancesStarted();
      }
      public void CloseApp()
      {

      }
      private void Init()
      {
         // Both calls must come before the first window is created;
         // SetCompatibleTextRenderingDefault throws InvalidOperationException after that.
         System.Windows.Forms.Application.EnableVisualStyles();
         System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
      }

      public virtual void CreateAppDirectoriesOrFiles()
      {
      }

      public virtual bool AutoConnectWithArgs()
      {
         return false;
      }

      public virtual void GenerateExternalLicense()
      {
      }

      public virtual void CheckExternalLicense()
      {
      }

      public virtual void PreLoad(CancellationToken cancellationToken)
      {

      }

      public virtual void FatalError(Exception ex)
      {
         // Shows the full exception text, including the stack trace, in a modal dialog.
         MessageHelper.ShowMessageBox(ex.ToString(),"Fatal error",MessageBoxButtons.OK,MessageBoxIcon.Error);
      }

      /// <summary>
      /// By default startup is always allowed and errMsg is null.
      /// </summary>
      public virtual bool CheckCanStart(out string errMsg)
      {
         errMsg = null;
         return true;
      }
   }
}
