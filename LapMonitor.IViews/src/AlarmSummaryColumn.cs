/*
 * Grid column indexes, with Folder at 0 and FirstSetColumn at 5; ColumnsCountPerAlarmSet, 25, is a
 * count rather than a position.
 */
namespace LapMonitor.IViews;

public enum AlarmSummaryColumn
{
    Folder,
    Guid,
    Name,
    ChannelName,
    ChannelXName,
    FirstSetColumn, // ordinal
    ColumnsCountPerAlarmSet = 25
}
