namespace LapMonitor.IViews;

public enum MainViewMode
{
    /// <summary>
    /// NoProject is 0, so it is the default mode.
    /// </summary>
    NoProject,
    ProjectOpen
}
