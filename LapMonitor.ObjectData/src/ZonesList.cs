/*
 * Serializable dictionary of zones keyed by name; Clone builds a new list whose Zone values are
 * deep clones, so the copy shares no arrays with the original.
 */
using System;
using Atom.Core;

namespace LapMonitor.ObjectData
{
    [Serializable]
    public class ZonesList: ICloneable
    {
        private readonly SerializableDictionary<string, Zone> _items;

        public ZonesList()
        {
            _items = new SerializableDictionary<string, Zone>();
        }

        public SerializableDictionary<string, Zone> Items => _items;

        public object Clone()
        {
            var newZonesList = new ZonesList();
            foreach (var key in Items)
            {
                newZonesList.Items.Add((string)key.Key.Clone(), (Zone)key.Value.Clone());
            }

            return newZonesList;
        }

    }
}
