/*
 * Holds the lap filter settings for a whole view: flags that apply to all laps, a lap-time range,
 * an exclude-laps text and per-channel LapFilterItem entries keyed by string. The time range is
 * held as TimeSpan but goes through XML as text via the XmlMinTime and XmlMaxTime properties.
 * Clone builds a fully separate copy, while CopyFrom merges another instance into this one.
 */
using System;
using System.Xml.Serialization;
using Atom.Core;
using Atom.Core.Attributes;

namespace LapMonitor.ObjectData;

    [Serializable]
    public class LapFilters:ICloneable
    {
        public LapFilters()
        {
            _filters = new SerializableDictionary<string, LapFilterItem>();
        }

        private bool _excludeAllIn;
        private bool _excludeAllOut;
        private bool _excludeAllTest;
        private bool _excludeAllTime;
        private bool _excludeAllValue;
        private bool _oppositeAll;
        private TimeSpan _minTime;
        private TimeSpan _maxTime;
        private string _excludeAllLaps;
        private SerializableDictionary<string, LapFilterItem> _filters;

        public bool ExcludeAllIn
        {
            get { return _excludeAllIn; }
            set { _excludeAllIn = value; }
        }

        public bool ExcludeAllOut
        {
            get { return _excludeAllOut; }
            set { _excludeAllOut = value; }
        }

        public bool ExcludeAllTest
        {
            get { return _excludeAllTest; }
            set { _excludeAllTest = value; }
        }

        public bool ExcludeAllTime
        {
            get { return _excludeAllTime; }
            set { _excludeAllTime = value; }
        }

        public bool ExcludeAllValue
        {
            get { return _excludeAllValue; }
            set { _excludeAllValue = value; }
        }

        public bool OppositeAll
        {
            get { return _oppositeAll; }
            set { _oppositeAll = value; }
        }

        /// <summary>
        /// Ignored by XmlSerializer; XmlMinTime carries this value under the MinTime element
        /// instead.
        /// </summary>
        [XmlIgnore]
        public TimeSpan MinTime
        {
            get { return _minTime; }
            set { _minTime = value; }
        }

        /// <summary>
        /// Valeur sous forme de chaine de caractère pour la serialisation XML
        /// </summary>
        [XmlElement("MinTime")]
        [ValidValue("00:03:31.6000000")]
        public string XmlMinTime
        {
            // TimeSpan.ToString writes the constant format, e.g. 90.5 seconds becomes
            // '00:01:30.5000000', which TimeSpan.Parse reads back to the same value; text it
            // cannot parse makes the setter throw.
            get { return _minTime.ToString(); }
            set { _minTime = TimeSpan.Parse(value); }
        }

        [XmlIgnore]
        public TimeSpan MaxTime
        {
            get { return _maxTime; }
            set { _maxTime = value; }
        }

        /// <summary>
        /// Valeur sous forme de chaine de caractère pour la serialisation XML
        /// </summary>
        [XmlElement("MaxTime")]
        [ValidValue("00:03:32.6000000")]
        public string XmlMaxTime
        {
            get { return _maxTime.ToString(); }
            set { _maxTime = TimeSpan.Parse(value); }
        }


        public string ExcludeAllLaps
        {
            get { return _excludeAllLaps; }
            set { _excludeAllLaps = value; }
        }

        public SerializableDictionary<string, LapFilterItem> Filters
        {
            get { return _filters; }
            set { _filters = value; }
        }

        public object Clone()
        {
            var filters = new LapFilters();
            filters._excludeAllIn = _excludeAllIn;
            filters._excludeAllOut = _excludeAllOut;
            filters._excludeAllTest = _excludeAllTest;
            filters._excludeAllTime = _excludeAllTime;
            filters._excludeAllValue = _excludeAllValue;
            filters._oppositeAll = _oppositeAll;
            filters._minTime = _minTime;
            filters._maxTime = _maxTime;
            filters._excludeAllLaps = _excludeAllLaps;

            // Each per-channel filter is cloned under its key, so editing the copy's filters never
            // touches this instance.
            foreach (var pair in _filters)
            {
                var key = pair.Key;
                var value = (LapFilterItem) pair.Value.Clone();
                filters._filters.Add(key, value);
            }
            return filters;
        }

        /// <summary>
        /// sourceFilters must not be null. The scalar settings are overwritten and the filters are
        /// merged: a key present in both updates the existing item in place, a new key is added,
        /// and keys found only in this instance are kept.
        /// </summary>
        public void CopyFrom(LapFilters sourceFilters)
        {
            ExcludeAllIn = sourceFilters.ExcludeAllIn;
            ExcludeAllLaps = sourceFilters.ExcludeAllLaps;
            ExcludeAllOut = sourceFilters.ExcludeAllOut;
            ExcludeAllTest = sourceFilters.ExcludeAllTest;
            ExcludeAllTime = sourceFilters.ExcludeAllTime;
            ExcludeAllValue = sourceFilters.ExcludeAllValue;
            MaxTime = sourceFilters.MaxTime;
            MinTime = sourceFilters.MinTime;
            OppositeAll = sourceFilters.OppositeAll;
            // Nothing is merged when the source has no filters or this instance's dictionary is
            // null.
            if (!sourceFilters.Filters.IsNullOrEmpty() && Filters != null)
            {
                foreach (var pair in sourceFilters.Filters)
                {
                    LapFilterItem value;
                    if (Filters.TryGetValue(pair.Key, out  value))
                    {
                        // A key mapped to null here stays null; the source item is not copied in.
                        value?.CopyFrom(pair.Value);
                    }
                    else
                    {
                        // Adds the source's own instance, not a clone, so both LapFilters objects
                        // then share that item.
                        Filters.Add(pair.Key, pair.Value);
                    }
                }
            }
        }
    }
