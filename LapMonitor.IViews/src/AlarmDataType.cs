namespace LapMonitor.IViews;

/// <summary>
/// Tells whether an AlarmNode is a group or a single alarm.
/// </summary>
public enum AlarmDataType
{
    AlarmGroup,
    Alarm,
    // The names the views (Folder) and PresenterAlarm (Group, Tag) use.
    Folder = AlarmGroup,
    Group = AlarmGroup,
    Tag = Alarm
}
