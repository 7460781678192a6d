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
		}
	}
}
