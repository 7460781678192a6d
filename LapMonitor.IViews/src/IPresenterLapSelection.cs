/*
 * Lets the lap selection view ask to edit one lap's tag.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterLapSelection : IPresenter
{
    void EditLapTag(int lapNumber);
}
