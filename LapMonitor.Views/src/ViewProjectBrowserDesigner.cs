/*
 * Base class that gives ViewBase its IPresenterProjectBrowser type argument; its constructor does
 * nothing.
 */
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    public class ViewProjectBrowserDesigner : ViewBase<IPresenterProjectBrowser>
    {
        public ViewProjectBrowserDesigner()
        {
        }
    }
}
