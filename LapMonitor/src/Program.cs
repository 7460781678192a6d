using System;
using System.Threading;
using System.Windows.Forms;
using Atom.Core;
using Atom.Mvp;
using Atom.Mvp.Factory;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Lib;
using Atom.Mvp.Form.Base;
using Atom.Mvp.Form.Lib.ChangeLogForm;
using Atom.Mvp.Form.Lib.NLog;
using Castle.MicroKernel.Registration;
using LapMonitor.IServices;
using LapMonitor.ModelMetier;
using LapMonitor.Presenters;
using LapMonitor.StaticData;
using LapMonitor.Views;

namespace LapMonitor
{
	/// <summary>
	/// The program: keeps the arguments (AppModel opens the first one when it is a .01K project
	/// file), builds the container, shows the splash while the model starts, then runs the main
	/// window until it closes.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			// The view factory runs the work of the thread of this name directly, without marshalling
			// it through the main form: this thread is the interface thread.
			Thread.CurrentThread.Name = "WorkedThread";
			MvpArgs.GetInstance().Args = args;
			var app = new LapMonitorApp();
			try
			{
				app.InitIoc();
				app.SetTheme();
				app.DisplaySplashScreen();
				app.InitModel();
				app.DisplayMainForm();
			}
			catch (Exception ex)
			{
				app.FatalError(ex);
			}
			finally
			{
				if (app.Kernel.HasComponent(typeof(AppModel)))
					app.Kernel.Resolve<AppModel>().StopWebApiServer();
				app.CloseApp();
			}
		}
	}

	/// <summary>
	/// The application class: its identity, and the container filled with the model and the
	/// screens under the keys the code opens them by.
	/// </summary>
	public sealed class LapMonitorApp : AppWinBase
	{
		/// <summary>
		/// Key of the splash screen (AppWinBase.DisplaySplashScreen).
		/// </summary>
		public const string SplashScreen = "Atom.Mvp.Form.Lib.SplashScreenWin.ViewWinSplashScreen";

		/// <summary>
		/// Key of the main form (AppWinBase.DisplayMainForm).
		/// </summary>
		public const string MainRibbon = "Atom.Mvp.Form.Lib.Mainform.ViewMainRibbon";

		public LapMonitorApp()
		{
			Infos = new AppData { AppId = "LapMonitor", Name = LocalRes.AppName, Manufacturer = "LapMonitor", AppDataDirectory = AppDataDirectoryType.Local };
		}

		public override void InitIoc()
		{
			InitIocBase();
			ModelRegistrations.Register(Kernel);
			ViewRegistrations.Register(Kernel);
			Kernel.Register(
				Component.For<IViewSplashScreen>().ImplementedBy<ViewSplashScreen>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterSplashScreen>().Named(SplashScreen).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterSplashScreen>().Named(ViewEntryNames.Progress).LifestyleTransient(),
				Component.For<IViewNLog>().ImplementedBy<ViewNLog>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterNLog>().Named(ViewEntryNames.Log).LifestyleTransient(),
				Component.For<IViewChangeLog>().ImplementedBy<ViewChangeLog>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterChangeLog>().Named(ViewEntryNames.ChangeLog).LifestyleTransient(),
				// The main form is opened under ViewRegistrations.Main and its presenter handed on, so
				// both keys name the one main window; the main presenter is also the window the model
				// shows its messages in.
				Component.For<IPresenter>().UsingFactoryMethod(k => ((ViewMainForm)k.Resolve<IViewFactory>().GetView(ViewRegistrations.Main)).Presenter, managedExternally: true).Named(MainRibbon).LifestyleTransient(),
				Component.For<IServiceWindow>().UsingFactoryMethod(k => (IServiceWindow)k.Resolve<IViewFactory>().MainPresenter, managedExternally: true).LifestyleTransient());
		}

		/// <summary>
		/// Starts the model (AppModel.Init: config, services, the project of the arguments or the
		/// last one) behind the splash screen, then closes the splash.
		/// </summary>
		public AppModel InitModel()
		{
			var model = Kernel.Resolve<AppModel>();
			if (ViewManager.GetView(SplashScreen) is IViewSplashScreen splash)
				splash.LoadingMessage = "Opening the project...";
			Application.DoEvents();
			model.Init();
			ViewManager.CloseView(SplashScreen);
			return model;
		}

		/// <summary>
		/// The screens are drawn dark (the views override the VS2015 dark theme): the factory gives
		/// each new view that theme.
		/// </summary>
		public override void SetTheme()
		{
			((ViewFactoryWinForm)ViewManager).Theme = ThemeStyle.VS2015Dark;
		}

		public override void InitOpenSourceList()
		{
		}
	}
}
