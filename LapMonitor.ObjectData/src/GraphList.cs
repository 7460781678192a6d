/*
 * A serializable int-keyed collection of GraphItem entries whose Clone gives an independent copy.
 */
using System;
using System.Collections.Generic;
using Atom.Core;
using Atom.Core.Attributes;

namespace LapMonitor.ObjectData;

    [Serializable]
    public class GraphList:ICloneable
    {
        private SerializableDictionary<int, GraphItem> _graphItems;

        public GraphList()
        {
            _graphItems = new SerializableDictionary<int, GraphItem>();
        }

        public SerializableDictionary<int, GraphItem> GraphItems
        {
            get { return _graphItems; }
            set { _graphItems = value; }
        }

        /// <summary>
        /// Keeps each key and clones each item, so changing an item in the copy leaves the original
        /// untouched; e.g. key 3 maps to a new GraphItem with the same field values as the old one.
        /// </summary>
        public object Clone()
        {
            GraphList cloneList = new GraphList();
            foreach (KeyValuePair<int, GraphItem> pair in _graphItems)
            {
                int key = pair.Key;
                GraphItem value = (GraphItem) pair.Value.Clone();
                cloneList._graphItems.Add(key, value);
            }
            return cloneList;
        }
    }
