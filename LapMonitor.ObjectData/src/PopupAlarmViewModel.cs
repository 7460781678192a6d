/*
 * Mutable popup alarm entry holding an id, name, status and selection flag.
 */
namespace LapMonitor.ObjectData;

public class PopupAlarmViewModel
{
    public Guid AlarmId { get; set; }
    public string? AlarmName { get; set; }
    public ResultStatus AlarmStatus { get; set; }
    public bool IsSelected { get; set; }
}
