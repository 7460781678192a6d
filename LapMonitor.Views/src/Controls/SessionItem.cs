namespace LapMonitor.Views.Controls;
/// <summary>
/// Data for one session: its id, its name and its runs.
/// </summary>
public class SessionItem
{
    private readonly RunItemCollection _runItems;

    public SessionItem() => _runItems = new RunItemCollection();

    public RunItemCollection RunItems => _runItems;

    public Guid SessionId { get; set; }

    public string SessionName { get; set; }
}
