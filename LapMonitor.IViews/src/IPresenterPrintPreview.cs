using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the print preview screen: its view talks to it through the events of IViewPrintPreview.
/// </summary>
public interface IPresenterPrintPreview : IPresenter
{
}
