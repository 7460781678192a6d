using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the alarm summary screen: its view talks to it through the events of IViewAlarmSummary.
/// </summary>
public interface IPresenterAlarmSummary : IPresenter
{
}
