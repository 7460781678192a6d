using Atom.Mvp;

namespace LapMonitor.IViews;

/// <summary>
/// Presenter of the import-tags screen: its view talks to it through the events of IViewImportTags.
/// </summary>
public interface IPresenterImportTags : IPresenter
{
}
