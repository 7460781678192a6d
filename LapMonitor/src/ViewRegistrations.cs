using Atom.Mvp;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Views;

namespace LapMonitor
{
	/// <summary>
	/// Registers the screens in the MVP kernel as the view factory (ViewFactoryWin) asks for them:
	/// each presenter as IPresenter under its screen's key, built on its view, which the kernel
	/// supplies under the view interface the presenter takes. A new pair on each resolve, so a key
	/// can be opened more than once (graphs). Only the screens whose presenter and view are both
	/// in the build are registered. The program's InitIoc and the tests run it after
	/// ModelRegistrations.
	/// </summary>
	public static class ViewRegistrations
	{
		/// <summary>
		/// Key of the main form (ViewPopupAlarm finds its owner under it).
		/// </summary>
		public const string Main = "Main";

		public static void Register(IKernel kernel)
		{
			kernel.Register(
				Component.For<IViewMainForm>().ImplementedBy<ViewMainForm>().LifestyleTransient(),
				Component.For<IViewAlarm>().ImplementedBy<ViewAlarm>().LifestyleTransient(),
				Component.For<IViewGraph>().ImplementedBy<ViewGraph>().LifestyleTransient(),
				Component.For<IViewLapSelection>().ImplementedBy<ViewLapSelection>().LifestyleTransient(),
				Component.For<IViewProjectBrowser>().ImplementedBy<ViewProjectBrowser>().LifestyleTransient(),
				Component.For<IViewPopupAlarm>().ImplementedBy<ViewPopupAlarm>().LifestyleTransient());

			kernel.Register(
				Component.For<IPresenter>().ImplementedBy<PresenterMainForm>().Named(Main).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterAlarm>().Named(ViewEntryNames.Alarm).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterGraph>().Named(ViewEntryNames.AlarmGraphItem).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterLapSelection>().Named(ViewEntryNames.LapSelection).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterProjectBrowser>().Named(ViewEntryNames.ProjectBrowser).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterPopupAlarm>().Named(LabelView.AlarmPopup).LifestyleTransient());

			// New project, options, project properties, about, licence, import project and tags, recover file, lap filters.
			kernel.Register(
				Component.For<IViewProjectWizard>().ImplementedBy<ViewProjectWizard>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterProjectWizard>().Named(ViewEntryNames.ProjectWizard).LifestyleTransient(),
				// Named apart, so another screen on the properties window may register the view too.
				Component.For<Atom.Mvp.Form.Lib.PropertiesForm.IViewProperties>().ImplementedBy<Atom.Mvp.Form.Lib.PropertiesForm.ViewProperties>().Named("ViewProperties." + ViewEntryNames.Options).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterOptions>().Named(ViewEntryNames.Options).LifestyleTransient(),
				// File > Properties: the project and its main session on the same properties window.
				Component.For<Atom.Mvp.Form.Lib.PropertiesForm.IViewProperties>().ImplementedBy<Atom.Mvp.Form.Lib.PropertiesForm.ViewProperties>().Named("ViewProperties." + ViewEntryNames.AlarmSelection).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterPropertiesProject>().Named(ViewEntryNames.AlarmSelection).LifestyleTransient(),
				Component.For<Atom.Mvp.Form.Lib.AboutForm.IViewAbout>().ImplementedBy<ViewAbout>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<Atom.Mvp.Form.Lib.AboutForm.PresenterAbout>().Named(ViewEntryNames.About).LifestyleTransient(),
				Component.For<IViewLicense>().ImplementedBy<ViewLicense>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterLicense>().Named(ViewEntryNames.License).LifestyleTransient(),
				Component.For<IViewImportProject>().ImplementedBy<ViewImportProject>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterImportProject>().Named(ViewEntryNames.ImportProject).LifestyleTransient(),
				Component.For<IViewImportTags>().ImplementedBy<ViewImportTags>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterImportTags>().Named(LabelView.ImportTags).LifestyleTransient(),
				Component.For<IViewRecoverFile>().ImplementedBy<ViewRecoverFile>().LifestyleTransient(),
				// ServiceProject opens it under this key when the main session must be rebuilt.
				Component.For<IPresenter>().ImplementedBy<PresenterRecoverFile>().Named(LabelView.RecoverFile).LifestyleTransient(),
				Component.For<IViewLapFilter>().ImplementedBy<ViewLapFilter>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterLapFilter>().Named(ViewEntryNames.LapFilter).LifestyleTransient(),
				// The splash the wizard (and the project browser) and the tags import show while they
				// work, on the program's splash view.
				Component.For<IPresenter>().ImplementedBy<Atom.Mvp.Form.Lib.PresenterSplashScreen>().Named(Constants.SPLASH_ID_WAITING_LOADING_DATA).LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<Atom.Mvp.Form.Lib.PresenterSplashScreen>().Named("_M_SPLIMPORT").LifestyleTransient());

			// Monitor window, channel properties, print preview, channels summary.
			kernel.Register(
				Component.For<IViewSurveillance>().ImplementedBy<ViewSurveillance>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterSurveillance>().Named(ViewEntryNames.SurveillanceItem).LifestyleTransient(),
				Component.For<IViewAlarmProperties>().ImplementedBy<ViewAlarmProperties>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterAlarmProperties>().Named(ViewEntryNames.AlarmProperties).LifestyleTransient(),
				Component.For<IViewPrintPreview>().ImplementedBy<ViewPrintPreview>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterPrintPreview>().Named(ViewEntryNames.Print).LifestyleTransient(),
				Component.For<IViewAlarmSummary>().ImplementedBy<ViewAlarmSummary>().LifestyleTransient(),
				Component.For<IPresenter>().ImplementedBy<PresenterAlarmSummary>().Named(ViewEntryNames.AlarmSummary).LifestyleTransient());
		}
	}
}
