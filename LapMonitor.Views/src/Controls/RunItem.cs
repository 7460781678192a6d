/*
 * Plain data for one run: a number, an active flag that starts true, and a lap collection created
 * once and never replaced.
 */
namespace LapMonitor.Views.Controls;
public class RunItem
{
    private readonly LapItemCollection _lapItems;
    private int _runNumber;
    private bool _isActive = true;

    public RunItem() => _lapItems = new LapItemCollection();

    public LapItemCollection LapItems => _lapItems;

    public int RunNumber
    {
        get => _runNumber;
        set => _runNumber = value;
    }

    public bool IsActive
    {
        get => _isActive;
        set => _isActive = value;
    }
}
