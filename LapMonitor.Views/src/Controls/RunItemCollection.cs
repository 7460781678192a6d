/*
 * A notifying list of runs that keeps run numbers unique. InsertItem silently drops a run whose
 * number is already present, and GetRunIndex finds a run's position by its number.
 */
using Atom.Core;
namespace LapMonitor.Views.Controls;
public class RunItemCollection : NotifiableCollection<RunItem>
{
    /// <summary>
    /// Gets the RunIndex.
    /// </summary>
    /// <param name="runNumber">The run number.</param>
    /// <returns>Int.</returns>
    public int GetRunIndex(int runNumber)
    {
        int result = 0;
        foreach (RunItem item in Items)
        {
            if (item.RunNumber == runNumber)
            {
                return result;
            }
            result++;
        }
        // Returns -1 when no run has that number; for example, runs 4, 7 and 9 with number 7 give
        // 1.
        return -1;
    }

    protected override void InsertItem(int index, RunItem item)
    {
        if (!ContainsRunItem(item.RunNumber))
        {
            base.InsertItem(index, item);
        }
    }

    private bool ContainsRunItem(int runNumber)
    {
        foreach (RunItem item in Items)
        {
            if (item.RunNumber == runNumber)
            {
                return true;
            }
        }

        return false;
    }
}
