/*
 * Permission names for the main window; the twelve members take values 0 to 11 in declaration
 * order.
 */
namespace LapMonitor.IViews;

public enum ViewMainFormPermission
{
    CanAccessAlarms,
    CanAccessFilters,
    CanAccessMonitoring,
    CanShareProjects,
    CanAccessTags,
    CanAccessReports,
    // Asked by PresenterMainForm.
    ModifyProjectConfig,
    QuickMenu,
    Print,
    NewAlarmAndGraph,
    NewSurveillance,
    ModifyAppConfig
}
