/*
 * Lets the surveillance view ask its presenter to save the current layout.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterSurveillance : IPresenter
{
    void SaveCurrentLayout();
}
