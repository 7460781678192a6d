/*
 * Lazily created, process-wide list of zone name strings; GetInstance creates the single instance
 * under a lock, but reads and writes of the list take no lock.
 */
using System.Collections.Generic;

namespace LapMonitor.ObjectData
{
    public class ZonesName
    {
        private static ZonesName _instance;
        private static readonly object Lock = new object();
        private readonly List<string> _zones;

        private ZonesName()
        {
            _zones = new List<string>();
        }
        public List<string> Zones => _zones;

        public static ZonesName GetInstance()
        {
            lock (Lock)
            {
                return  _instance ?? (_instance = new ZonesName());
            }
        }
    }
}
