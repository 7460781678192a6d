/*
 * Lets the alarm properties view ask its presenter to save the alarm being edited.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterAlarmProperties : IPresenter
{
    void SaveCurrentAlarmValue();
}
