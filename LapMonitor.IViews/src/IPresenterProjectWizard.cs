using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the project wizard screen: its view talks to it through the events of IViewProjectWizard.
/// </summary>
public interface IPresenterProjectWizard : IPresenter
{
}
