/*
 * Data contracts the web API exchanges for lap alarms and related lap and channel data. Alarm
 * holds one alarm's settings, grouped as range, moving-mean and linear-regression blocks, each
 * with warning and alert levels, lap counts and popup switches. Alarms can nest child alarms
 * through Items to form groups. Several setters normalise their input: lap counts are clamped, and
 * a channel name doubles as the alarm name while no real name is set. The smaller classes pair a
 * channel or a lap number with a tag, index or value, and AlarmSet attaches a name to an Alarm
 * configuration.
 */
namespace LapMonitor.WebApi.Model
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class Alarm
    {
        /// <summary>
        /// Child alarms. The constructor starts this as an empty list, and any entry in it makes
        /// IsGroup report true.
        /// </summary>
        private List<Alarm> _items;
        /// <summary>
        /// The four NbLap fields start at 1, and their setters never store less than 1.
        /// </summary>
        private int _rangeWarningNbLap = 1;
        private int _rangeAlertNbLap = 1;
        private int _movingMeanWarningNbLap = 1;
        private int _movingMeanAlertNbLap = 1;
        private bool _enabled = true;
        private string _name = string.Empty;
        private string _channelName = string.Empty;
        private string _channelNameX = string.Empty;
        /// <summary>
        /// Stays Guid.Empty until assigned, because nothing in this class generates an id.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Explicit group flag. IsGroup combines it with the child count.
        /// </summary>
        private bool _isGroup = false;
        private System.Guid _linkedLayoutId = System.Guid.Empty;
        /// <summary>
        /// Has no initializer and is not set in the constructor, so AlarmSets stays null until
        /// something assigns a list.
        /// </summary>
        private List<AlarmSet> _alarmSets;

        /// <summary>
        /// The fields from here on have no initializer and start at false or 0.
        /// </summary>
        private bool _rangeAlarmEnabled;
        private double _rangeWarningMin;
        private double _rangeWarningMax;
        private double _rangeAlertMin;
        private double _rangeAlertMax;
        private bool _rangeAlertPopupEnabled;
        private bool _rangeWarningPopupEnabled;
        private bool _movingMeanEnabled;
        private int _movingMeanSizeMean;
        private double _movingMeanDeltaMin;
        private double _movingMeanDeltaMax;
        private bool _movingMeanAlertPopupEnabled;
        private bool _movingMeanWarningPopupEnabled;
        private bool _linearRegressionEnabled;
        private int _linearRegressionCalculNbLap;
        private double _linearRegressionWarningRange;
        private double _linearRegressionRangeAlert;
        private int _linearRegressionNbLapMiniForCalculate;
        private bool _linearRegressionAlertPopupEnabled;
        private bool _linearRegressionWarningPopupEnabled;

        public Alarm()
        {
            _items = new List<Alarm>();
        }

        /// <summary>
        /// DataMember Order fixes where each member appears in serialized output. The numbers skip
        /// from 25 to 30, 32 to 35 and 37 to 39, which changes only ordering, not which members are
        /// written.
        /// </summary>
        [DataMember(Order = 1)]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }


        [DataMember(Order = 2)]
        public bool RangeAlarmEnabled
        {
            get { return _rangeAlarmEnabled; }
            set { _rangeAlarmEnabled = value; }
        }

        [DataMember(Order = 3)]
        public double RangeWarningMin
        {
            get { return _rangeWarningMin; }
            set { _rangeWarningMin = value; }
        }

        [DataMember(Order = 4)]
        public double RangeWarningMax
        {
            get { return _rangeWarningMax; }
            set { _rangeWarningMax = value; }
        }

        [DataMember(Order = 5)]
        public int RangeWarningNbLap
        {
            get { return _rangeWarningNbLap; }
            // Clamped to a minimum of 1: setting 0 or -5 stores 1, and setting 3 stores 3. The
            // other NbLap setters apply the same rule.
            set { _rangeWarningNbLap = Math.Max(1, value); }
        }

        [DataMember(Order = 6)]
        public double RangeAlertMin
        {
            get { return _rangeAlertMin; }
            set { _rangeAlertMin = value; }
        }

        [DataMember(Order = 7)]
        public double RangeAlertMax
        {
            get { return _rangeAlertMax; }
            set { _rangeAlertMax = value; }
        }

        [DataMember(Order = 8)]
        public int RangeAlertNbLap
        {
            get { return _rangeAlertNbLap; }
            set { _rangeAlertNbLap = Math.Max(1, value); }
        }

        [DataMember(Order = 9)]
        public bool RangeAlertPopupEnabled
        {
            get { return _rangeAlertPopupEnabled; }
            set { _rangeAlertPopupEnabled = value; }
        }

        [DataMember(Order = 10)]
        public bool RangeWarningPopupEnabled
        {
            get { return _rangeWarningPopupEnabled; }
            set { _rangeWarningPopupEnabled = value; }
        }

        [DataMember(Order = 11)]
        public bool MovingMeanEnabled
        {
            get { return _movingMeanEnabled; }
            set { _movingMeanEnabled = value; }
        }

        [DataMember(Order = 12)]
        public int MovingMeanSizeMean
        {
            get { return _movingMeanSizeMean; }
            // Not clamped, unlike the lap counts, so a size of 0 or less is stored as given.
            set { _movingMeanSizeMean = value; }
        }

        [DataMember(Order = 13)]
        public double MovingMeanDeltaMin
        {
            get { return _movingMeanDeltaMin; }
            set { _movingMeanDeltaMin = value; }
        }

        [DataMember(Order = 14)]
        public double MovingMeanDeltaMax
        {
            get { return _movingMeanDeltaMax; }
            set { _movingMeanDeltaMax = value; }
        }

        [DataMember(Order = 15)]
        public int MovingMeanWarningNbLap
        {
            get { return _movingMeanWarningNbLap; }
            set { _movingMeanWarningNbLap = Math.Max(1, value); }
        }

        [DataMember(Order = 16)]
        public int MovingMeanAlertNbLap
        {
            get { return _movingMeanAlertNbLap; }
            set { _movingMeanAlertNbLap = Math.Max(1, value); }
        }

        [DataMember(Order = 17)]
        public bool MovingMeanAlertPopupEnabled
        {
            get { return _movingMeanAlertPopupEnabled; }
            set { _movingMeanAlertPopupEnabled = value; }
        }

        [DataMember(Order = 18)]
        public bool MovingMeanWarningPopupEnabled
        {
            get { return _movingMeanWarningPopupEnabled; }
            set { _movingMeanWarningPopupEnabled = value; }
        }

        [DataMember(Order = 19)]
        public bool LinearRegressionEnabled
        {
            get { return _linearRegressionEnabled; }
            set { _linearRegressionEnabled = value; }
        }

        [DataMember(Order = 20)]
        public int LinearRegressionCalculNbLap
        {
            get { return _linearRegressionCalculNbLap; }
            // Values of 0 or less collapse to 0, not to 1 as the NbLap setters do: -2 stores 0,
            // and 5 stores 5.
            set
            {
                if (value <= 0)
                {
                    _linearRegressionCalculNbLap = 0;
                    return;
                }
                _linearRegressionCalculNbLap = value;
            }
        }

        /// <summary>
        /// The property is named RangeWarning, but it reads and writes the
        /// _linearRegressionWarningRange field.
        /// </summary>
        [DataMember(Order = 21)]
        public double LinearRegressionRangeWarning
        {
            get { return _linearRegressionWarningRange; }
            set { _linearRegressionWarningRange = value; }
        }

        [DataMember(Order = 22)]
        public double LinearRegressionRangeAlert
        {
            get { return _linearRegressionRangeAlert; }
            set { _linearRegressionRangeAlert = value; }
        }

        [DataMember(Order = 23)]
        public int LinearRegressionNbLapMiniForCalculate
        {
            get { return _linearRegressionNbLapMiniForCalculate; }
            // Follows the same rule as LinearRegressionCalculNbLap: any value of 0 or less is
            // stored as 0.
            set
            {
                if (value <= 0)
                {
                    _linearRegressionNbLapMiniForCalculate = 0;
                    return;
                }
                _linearRegressionNbLapMiniForCalculate = value;
            }
        }

        [DataMember(Order = 24)]
        public bool LinearRegressionAlertPopupEnabled
        {
            get { return _linearRegressionAlertPopupEnabled; }
            set { _linearRegressionAlertPopupEnabled = value; }
        }

        [DataMember(Order = 25)]
        public bool LinearRegressionWarningPopupEnabled
        {
            get { return _linearRegressionWarningPopupEnabled; }
            set { _linearRegressionWarningPopupEnabled = value; }
        }

        [DataMember(Order = 30)]
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Order = 31)]
        public bool IsGroup
        {
            // True when the flag is set or Items holds at least one alarm. Setting IsGroup to
            // false therefore has no visible effect while children exist.
            get { return _isGroup || _items.Count > 0; }
            set { _isGroup = value; }
        }

        [DataMember(Order = 32)]
        public List<Alarm> Items
        {
            // Returns the live list, so adding to it changes IsGroup at once. The setter replaces
            // the whole list reference.
            get { return _items; }
            set { _items = value; }
        }

        [DataMember(Order = 35)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Order = 36)]
        public string ChannelName
        {
            get { return _channelName; }
            set
            {
                _channelName = value;
                // When Name is null, empty or the placeholder "new", the channel name is copied
                // into it. For example, with Name "new", setting ChannelName to "Speed" makes Name
                // "Speed". Once Name holds any other value, later channel changes leave it alone,
                // and assigning Name afterwards overwrites the copy.
                if (string.IsNullOrEmpty(Name) || Name == "new")
                    _name = value;
            }
        }

        [DataMember(Order = 37)]
        public string ChannelNameX
        {
            get { return _channelNameX; }
            set { _channelNameX = value; }
        }

        [DataMember(Order = 39)]
        public Guid LinkedLayoutId
        {
            get { return _linkedLayoutId; }
            set
            {
                // Stores a Guid rebuilt from the value's 16 bytes, and the round trip yields a
                // Guid equal to the one passed in.
                _linkedLayoutId = new Guid(value.ToByteArray());
            }
        }

        [DataMember(Order = 40)]
        public List<AlarmSet> AlarmSets
        {
            get { return _alarmSets; }
            set { _alarmSets = value; }
        }
    }

    /// <summary>
    /// Pairs a channel name with a tag string.
    /// </summary>
    [DataContract]
    public class ChannelTag
    {
        [DataMember(Order = 1)]
        public string Channel { get; set; }
        [DataMember(Order = 2)]
        public string Tag { get; set; }
    }

    /// <summary>
    /// Pairs a channel name with an integer index.
    /// </summary>
    [DataContract]
    public class ChannelIndex
    {
        [DataMember(Order = 1)]
        public string Channel { get; set; }
        [DataMember(Order = 2)]
        public int Index { get; set; }
    }
    /// <summary>
    /// Pairs a group Guid with a display name.
    /// </summary>
    [DataContract]
    public class Group
    {

        [DataMember(Order=1)]
        public Guid GroupId
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public string GroupName
        {
            get; set;
        }
    }

    /// <summary>
    /// AlarmSetInfo is declared nullable, so a set can carry a name without an Alarm.
    /// </summary>
    [DataContract]
    public class AlarmSet
    {
        [DataMember(Order = 1)]
        public string AlarmSetName { get; set; }

        [DataMember(Order = 2)]
        public Alarm? AlarmSetInfo { get; set; }
    }

    /// <summary>
    /// Lists the values to ignore for one channel. Unlike its neighbours it has no DataContract
    /// attribute. The constructor starts IgnoreValues as an empty list, so adding to it needs no
    /// null check.
    /// </summary>
    public class IgnoreChannel
    {
        public IgnoreChannel() {

            IgnoreValues = new List<string>();
        }

        public string ChannelName { get; set; }
        public List<string> IgnoreValues { get; set; }
    }

    /// <summary>
    /// Attaches a string tag to a lap number.
    /// </summary>
    [DataContract]
    public class LapTag
    {
        [DataMember(Order = 1)]
        public int LapNumber { get; set; }

        [DataMember(Order = 2)]
        public string Tag { get; set; }
    }

    /// <summary>
    /// Pairs a lap number with a numeric value.
    /// </summary>
    [DataContract]
    public class LapValue
    {
        [DataMember(Order = 1)]
        public int LapNumber { get; set; }

        [DataMember(Order = 2)]
        public double Value { get; set; }
    }
}
