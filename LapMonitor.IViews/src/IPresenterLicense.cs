using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the licence screen (IViewLicense).
/// </summary>
public interface IPresenterLicense : IPresenter
{
}
