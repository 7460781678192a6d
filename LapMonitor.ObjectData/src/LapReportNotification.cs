/*
 * Carries the time of the last report read and whether data changed, settable only during
 * initialization.
 */
namespace LapMonitor.ObjectData;

public sealed class LapReportNotification
{
    public LapReportNotification(TimeSpan lastReadTime, bool hasDataChanged)
    {
        LastReadTime = lastReadTime;
        HasDataChanged = hasDataChanged;
    }
    
    public TimeSpan LastReadTime { get; init; }
    
    public bool HasDataChanged { get; init; }
}
