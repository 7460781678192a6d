namespace LapMonitor.IViews;

public enum MainViewMode
{
    /// <summary>
    /// NoProject is 0, so it is the default mode.
    /// </summary>
    NoProject,
    ProjectOpen,
    // The names ViewMainForm (Empty, Normal) and PresenterMainForm (Standard, Lapmonitor) use.
    Empty = NoProject,
    Normal = ProjectOpen,
    Standard = NoProject,
    Lapmonitor = ProjectOpen
}
