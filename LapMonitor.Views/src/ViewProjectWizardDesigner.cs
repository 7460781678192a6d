/*
 * Empty base class that gives ViewBase its IPresenterProjectWizard type argument, with nothing
 * added.
 */
using LapMonitor.IViews;

namespace LapMonitor.Views
{
    public class ViewProjectWizardDesigner : ViewBase<IPresenterProjectWizard>
    {
    }
}
