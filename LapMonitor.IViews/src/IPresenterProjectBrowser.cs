/*
 * Requests from the project browser view: adding and removing project folders, setting the current
 * project, managing named sets, reloading projects, and saving state and configuration.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterProjectBrowser : IPresenter
{
    void ViewAskAddFolder(string folder);

    void ViewAskRemoveFolder(string folder);

    void ViewAskSave();

    void ViewAskSetCurrentProject(string projectPath);

    void ViewAskSelectSet(string name);

    void ViewAskAddSet();

    void ViewAskRemoveSet(string name);

    void ViewAskReloadProjects();

    void ViewAskSaveConfig();
}
