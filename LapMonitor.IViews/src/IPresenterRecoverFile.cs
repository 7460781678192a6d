/*
 * Outcome of the recover-file dialog: recover with the chosen file's view model, or cancel.
 */
using Atom.Mvp;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public interface IPresenterRecoverFile : IPresenter
{
    void ViewRecover(RecoverFileViewModel recoverFileViewModel);

    void ViewCancel();
}
