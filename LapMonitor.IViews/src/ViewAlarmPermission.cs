/*
 * Permission names checked for the alarm view; it has a single member.
 */
namespace LapMonitor.IViews;

public enum ViewAlarmPermission
{
    CanAccessAlarms
}
