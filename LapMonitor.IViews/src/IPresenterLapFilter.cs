using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the lap filter screen: its view talks to it through the events of IViewLapFilter.
/// </summary>
public interface IPresenterLapFilter : IPresenter
{
}
