/*
 * Holds one process-wide list of channel names, created lazily under a lock on the first
 * GetInstance call. The lock guards only creation: Channels hands out the live list itself, so
 * every caller reads and changes the same list.
 */
using System.Collections.Generic;

namespace LapMonitor.ObjectData;

    public class ChannelsList
    {
        private static ChannelsList _instance;
        private static readonly object Lock = new object();

        private readonly List<string> _channels;

        private ChannelsList()
        {
            _channels = new List<string>();
        }


        public List<string> Channels
        {
            get { return _channels; }
        }

        public static ChannelsList GetInstance()
        {
            lock (Lock)
            {
                if (_instance == null)
                {
                    _instance = new ChannelsList();
                }
                return _instance;
            }
        }
    }
