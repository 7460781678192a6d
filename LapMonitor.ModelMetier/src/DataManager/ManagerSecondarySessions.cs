/*
 * Tracks secondary sessions by integer index and creates one the first time an index is asked for.
 * Both GetManagerSecondarySession and the indexer return that same stored instance. GetSession
 * finds a session by its file path.
 */
using System.Collections.Generic;
using System.Linq;
using LapMonitor.IServices;

namespace LapMonitor.ModelMetier.DataManager
{
    public class ManagerSecondarySessions : IManagerSecondarySessions
    {
        private readonly Dictionary<int, ManagerSecondarySession> sessions;

        public ManagerSecondarySessions()
        {
            sessions = new Dictionary<int, ManagerSecondarySession>();
        }

        public Dictionary<int,ManagerSecondarySession> Sessions
        {
            get { return sessions; }
        }


        /// <summary>
        /// For example, reading index 3 for the first time adds a new session under 3, and later
        /// reads of 3 return that same object.
        /// </summary>
        public ManagerSecondarySession this[int index]
        {
            get
            {
                ManagerSecondarySession ret;

                if(!sessions.TryGetValue(index, out ret))
                {
                    ret = new ManagerSecondarySession();
                    sessions.Add(index, ret);
                }

                return ret;
            }
        }

        public IManagerSession GetManagerSecondarySession(int index)
        {
            return this[index];
        }

        public ManagerSecondarySession GetSession(string path)
        {
            // Returns the first session whose FilePath equals path using ordinal string equality,
            // or null when none matches.
            return sessions.Values.FirstOrDefault(s => s.FilePath == path);
        }


    }
}
