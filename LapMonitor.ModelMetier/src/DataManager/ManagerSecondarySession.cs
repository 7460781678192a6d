/*
 * A session manager flagged read-only, whose Reload re-reads its file through the inherited Read.
 */
using LapMonitor.IServices;

namespace LapMonitor.ModelMetier.DataManager
{
    public class ManagerSecondarySession : ManagerSession
    {
        public ManagerSecondarySession()
        {
            IsReadOnly = true;
        }

        /// <summary>
        /// Reads the session file again.
        /// </summary>
        public void Reload()
        {
            Read();
        }
    }
}
