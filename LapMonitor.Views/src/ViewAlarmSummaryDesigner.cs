/*
 * Declares an empty form view bound to IPresenterAlarmSummary that adds no behavior of its own.
 */
using LapMonitor.IViews;

namespace LapMonitor.Views;

public class ViewAlarmSummaryDesigner : Atom.Mvp.Form.ViewWin<IPresenterAlarmSummary>
{
    public ViewAlarmSummaryDesigner()
    {
    }
}
