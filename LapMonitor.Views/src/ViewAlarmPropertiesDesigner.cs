/*
 * Empty base class that fixes ViewBase's presenter type to IPresenterAlarmProperties.
 */
using System.Windows.Forms;


namespace LapMonitor.Views
{ 
    public class ViewAlarmPropertiesDesigner: ViewBase<LapMonitor.IViews.IPresenterAlarmProperties>
    {
    }
}
