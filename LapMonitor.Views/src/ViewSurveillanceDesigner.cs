using LapMonitor.IViews;

namespace LapMonitor.Views
{
    /// <summary>
    /// Empty base that fixes the presenter type for the monitoring view.
    /// </summary>
    public class ViewSurveillanceDesigner : ViewBase<IPresenterSurveillance>
    {
    }
}
