/*
 * Holds one channel's lap-filter settings: which kinds of laps to exclude, a value range, an
 * opposite flag and an exclude-laps text. Clone makes a new instance and CopyFrom overwrites this
 * one in place, each by copying all ten fields, so a field added here must be added to both.
 */
using System;

namespace LapMonitor.ObjectData;

    [Serializable]
    public class LapFilterItem:ICloneable
    {
        /// <summary>
        /// Defaults for a new filter are an empty channel name, all exclusion flags and Opposite
        /// false, a range of 0 to 100, and a null exclude-laps text.
        /// </summary>
        private string _channelName = string.Empty;
        private bool _excludeIn;
        private bool _excludeOut;
        private bool _excludeTest;
        private bool _excludeTime;
        private bool _excludeValue;
        private double _minValue;
        private double _maxValue = 100;
        private bool _opposite;
        private string _excludeLaps;

        public bool ExcludeIn
        {
            get { return _excludeIn; }
            set { _excludeIn = value; }
        }

        public bool ExcludeOut
        {
            get { return _excludeOut; }
            set { _excludeOut = value; }
        }

        public bool ExcludeTest
        {
            get { return _excludeTest; }
            set { _excludeTest = value; }
        }

        public bool ExcludeTime
        {
            get { return _excludeTime; }
            set { _excludeTime = value; }
        }

        public bool ExcludeValue
        {
            get { return _excludeValue; }
            set { _excludeValue = value; }
        }

        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public double Maxvalue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// Channel Name to filter laps
        /// </summary>
        public string ChannelName
        {
            get { return _channelName; }
            set { _channelName = value; }
        }


        public bool Opposite
        {
            get { return _opposite; }
            set { _opposite = value; }
        }

        /// <summary>
        /// Kept as free text; nothing here parses or checks it.
        /// </summary>
        public string ExcludeLaps
        {
            get { return _excludeLaps; }
            set { _excludeLaps = value; }
        }

        public object Clone()
        {
            // All fields are values or strings, so the copy is fully independent of the original.
            return new LapFilterItem
               {
                   _channelName = _channelName,
                   _excludeIn = _excludeIn,
                   _excludeOut = _excludeOut,
                   _excludeTest = _excludeTest,
                   _excludeTime = _excludeTime,
                   _excludeValue = _excludeValue,
                   _minValue = _minValue,
                   _maxValue = _maxValue,
                   _opposite = _opposite,
                   _excludeLaps = _excludeLaps
               };
        }

        /// <summary>
        /// Updates this instance in place, so anything already holding it sees the new settings; a
        /// null source leaves it unchanged.
        /// </summary>
        public void CopyFrom(LapFilterItem lapFilter)
        {
            if (lapFilter == null)
            {
                return;
            }

            _channelName = lapFilter._channelName;
            _excludeIn = lapFilter._excludeIn;
            _excludeOut = lapFilter._excludeOut;
            _excludeTest = lapFilter._excludeTest;
            _excludeTime = lapFilter._excludeTime;
            _excludeValue = lapFilter._excludeValue;
            _minValue = lapFilter._minValue;
            _maxValue = lapFilter._maxValue;
            _opposite = lapFilter._opposite;
            _excludeLaps = lapFilter._excludeLaps;
        }
    }
