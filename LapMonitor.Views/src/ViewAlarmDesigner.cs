/*
 * Empty base class that fixes ViewBase's presenter type to IPresenterAlarm.
 */
using System.Windows.Forms;


namespace LapMonitor.Views
{ 
    public class ViewAlarmDesigner: ViewBase<LapMonitor.IViews.IPresenterAlarm>
    {
    }
}
