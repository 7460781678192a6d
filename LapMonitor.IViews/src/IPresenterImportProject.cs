/*
 * Presenter entry point for importing chosen parts of another project, given its path.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterImportProject : IPresenter
{
    void ViewAskImportProject(string projectPath, bool importChannels, bool importFilters,bool importTags);
}
