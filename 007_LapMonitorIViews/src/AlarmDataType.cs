namespace LapMonitor.IViews;

/// <summary>
/// Tells whether an AlarmNode is a group or a single alarm.
/// </summary>
public enum AlarmDataType
{
    AlarmGroup,
    Alarm
}
