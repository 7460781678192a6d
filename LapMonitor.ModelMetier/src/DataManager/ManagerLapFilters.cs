/*
 * Keeps per-channel lap filters in a dictionary keyed by the upper-cased channel name, and exposes
 * the global exclusion flags and time bounds under the shared Lock. UpdateFiltersName syncs that
 * dictionary with a current channel list and saves asynchronously only when something changed.
 * GetFilter finds a filter regardless of case, because it applies the same upper-casing to its
 * argument.
 */
using System;
using System.Collections.Generic;
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier.DataManager
{
    public class ManagerLapFilters : DataManagerXml<LapFilters>, ILapFiltersManager
    {
        public ManagerLapFilters()
        {
        }

        public bool ExcludeAllIn
        {
            get { lock (Lock) { return Value.ExcludeAllIn; } }
        }

        public bool ExcludeAllOut
        {
            get { lock (Lock) { return Value.ExcludeAllOut; } }
        }

        public bool ExcludeAllTime
        {
            get { lock (Lock) { return Value.ExcludeAllTime; } }
        }

        public bool ExcludeAllTest
        {
            get { lock (Lock) { return Value.ExcludeAllTest; } }
        }

        public bool ExcludeAllValue
        {
            get { lock (Lock) { return Value.ExcludeAllValue; } }
        }

        public string ExcludeAllLaps
        {
            get { lock (Lock) { return Value.ExcludeAllLaps; } }
        }

        public bool OppositeAll
        {
            get { lock (Lock) { return Value.OppositeAll; } }
        }

        public TimeSpan MinTime
        {
            get { lock (Lock) { return Value.MinTime; } }
        }

        public TimeSpan MaxTime
        {
            get { lock (Lock) { return Value.MaxTime; } }
        }

        /// <summary>
        /// This swaps in a fresh LapFilters under the lock and does not start a save itself.
        /// </summary>
        public void ResetFilter()
        {
            lock (Lock)
                Value = new LapFilters();
        }

        /// <summary>
        /// msgsch runs parallel to channels by index: msgsch[i] is the key for channels[i].
        /// </summary>
        public void UpdateFiltersName(List<string> channels, bool removeOldChannel)
        {
            List<string> msgsch = new List<string>();

            foreach (string ch in channels)
                msgsch.Add(ch.ToUpperInvariant());

            bool write = false;

            lock (Lock)
            {
                // Keys to drop are collected first, because removing entries from a Dictionary
                // while enumerating it throws.
                if (removeOldChannel)
                {
                    List<string> remove = new List<string>();
                    foreach (KeyValuePair<string, LapFilterItem> kv in Value.Filters)
                    {
                        if (!msgsch.Contains(kv.Key))
                            remove.Add(kv.Key);
                    }

                    foreach (string ch in remove)
                    {
                        Value.Filters.Remove(ch);
                        write = true;
                    }

                }

                // For example, channel "Speed" maps to key "SPEED", and an existing item named
                // "speed" is renamed to "Speed". With ["Speed","SPEED"], the second entry finds
                // the key made by the first, so the item's ChannelName ends as "SPEED".
                for (int i = 0; i < channels.Count; i++)
                {
                    string ch = msgsch[i];
                    if (Value.Filters.ContainsKey(ch))
                    {
                        if(Value.Filters[ch].ChannelName != channels[i])
                        {
                            Value.Filters[ch].ChannelName = channels[i];
                            write = true;
                        }
                    }
                    else
                    {
                        LapFilterItem itm = new LapFilterItem();
                        itm.ChannelName = channels[i];
                        Value.Filters.Add(ch, itm);
                        write = true;
                    }
                }
            }

            // The save is requested after the lock is released.
            if(write)
                WriteAsynchrone();

        }

        /// <summary>
        /// This returns the stored item's Clone() result, or null when no filter exists for the
        /// channel.
        /// </summary>
        public LapFilterItem GetFilter(string channelName)
        {
            string ch = channelName.ToUpperInvariant();

            lock (Lock)
            {
                if (Value.Filters.ContainsKey(ch))
                    return (LapFilterItem)Value.Filters[ch].Clone();
            }

            return null;
        }


    }
}
