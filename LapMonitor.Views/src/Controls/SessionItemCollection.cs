using Atom.Core;
namespace LapMonitor.Views.Controls;
/// <summary>
/// Sessions are found by id.
/// </summary>
public class SessionItemCollection : NotifiableCollection<SessionItem>
{
    /// <summary>
    /// Position of the session with this id, or -1 when none has it.
    /// </summary>
    public int GetSessionIndex(Guid sessionId)
    {
        int result = 0;
        foreach (SessionItem item in Items)
        {
            if (item.SessionId == sessionId)
            {
                return result;
            }
            result++;
        }
        return -1;
    }
}
