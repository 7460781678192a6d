/*
 * Holds one alarm definition and shows it in a property grid: threshold, moving-average,
 * linear-regression and zone settings for one channel or an X-Y channel pair. Most alarm settings
 * are not stored on the Alarm itself. They forward to SelectedAlarmSet, which is either this
 * instance (through its AlarmBase part) or a named AlarmBase in AlarmSets, chosen by
 * SelectedAlarmSetName. Name, channels, zone name, layout link and IntegrateValue live in Alarm's
 * own fields, so every alarm set shares them. Alarms nest through Items to form groups. Clone
 * copies the whole subtree, while GetProperties and SetProperties copy only one node's own data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using Atom.Core;
using Atom.Core.Editors;

namespace LapMonitor.ObjectData;

/// <summary>
/// Alarm definition for a channel value, X-Y comparison, or layout-linked signal.
/// </summary>
[Serializable]
[TypeConverter(typeof(PropertySorter))]
public class Alarm : AlarmBase, IComparable, ICloneable
{
    /// <summary>
    /// Starts with a fresh Id and no children, and points SelectedAlarmSet at this instance, so the
    /// forwarding properties read and write this object's own AlarmBase values until a set name is
    /// chosen.
    /// </summary>
    public Alarm()
    {
        _id = Guid.NewGuid();
        _items = new List<Alarm>();
        _selectedAlarmSet = this;
    }

    #region Property basic

    /// <summary>
    /// Clone and the property copies carry this value over, so a copied alarm has the same Id as
    /// its source.
    /// </summary>
    [Browsable(false)]
    public Guid Id
    {
        get => _id;
        set => _id = value;
    }

    /// <summary>
    /// Derived from ChannelNameX, where both null and empty mean a single-channel alarm; it is not
    /// serialized because it can always be recomputed.
    /// </summary>
    [Browsable(false)]
    [XmlIgnore]
    public bool IsXy => !string.IsNullOrEmpty(ChannelNameX);

    /// <summary>
    /// Reads true when the flag is set or any child exists. The setter only changes the flag, so
    /// setting false on an alarm that has children still reads true.
    /// </summary>
    [Browsable(false)]
    public bool IsGroup
    {
        get => _isGroup || _items.Count > 0;
        set => _isGroup = value;
    }

    /// <summary>
    /// Has no setter and returns the live list, so callers add and remove children on the returned
    /// list directly.
    /// </summary>
    [Browsable(false)]
    public List<Alarm> Items => _items;

    /// <summary>
    /// Assigning the current value does nothing. A new name reselects through SetSelectedAlarmSet,
    /// and null or empty falls back to this instance. The name is XmlIgnore, so a deserialized
    /// alarm keeps the constructor's selection of itself.
    /// </summary>
    [Browsable(false)]
    [XmlIgnore]
    public string SelectedAlarmSetName
    {
        get => _selectedAlarmSetName;
        set
        {
            if (_selectedAlarmSetName == value)
                return;
            _selectedAlarmSetName = value;
            SetSelectedAlarmSet();
        }
    }

    /// <summary>
    /// Target of every forwarding property below; it is set by the constructor, SetSelectedAlarmSet
    /// and the property copy.
    /// </summary>
    [Browsable(false)]
    [XmlIgnore]
    public AlarmBase SelectedAlarmSet => _selectedAlarmSet;

    #endregion

    #region Channel

    [Category("Channel description")]
    [Description("Channel name")]
    [DisplayName("Name")]
    [PropertyOrder(0)]
    [Browsable(true)]
    public string Name
    {
        get => _name;
        set => _name = value;
    }

    /// <summary>
    /// Copies the channel into Name only while Name is null, empty or "new". For example, with Name
    /// "new", setting ChannelName to "Speed" also sets Name to "Speed". A later change to "Rpm"
    /// leaves Name as "Speed".
    /// </summary>
    [Category("Channel description")]
    [Editor("LapMonitor.ObjectData.ChannelEditor, LapMonitor.ObjectData", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Description("Datasource name associated with the channel")]
    [DisplayName("Datasource")]
    [PropertyOrder(1)]
    [Browsable(true)]
    public string ChannelName
    {
        get => _channelName;
        set
        {
            _channelName = value;

            if (string.IsNullOrEmpty(Name) || Name == "new")
                _name = value;
        }
    }

    /// <summary>
    /// A non-empty value turns the alarm into an X-Y comparison through IsXy.
    /// </summary>
    [Category("Channel description")]
    [Editor("LapMonitor.ObjectData.ChannelEditor, LapMonitor.ObjectData", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Description("Datasource name on the abscissa")]
    [DisplayName("Datasource X")]
    [PropertyOrder(2)]
    [Browsable(true)]
    public string ChannelNameX
    {
        get => _channelNameX;
        set => _channelNameX = value;
    }

    /// <summary>
    /// Forwards to the selected set like the settings below, but it is hidden from the grid with
    /// Browsable(false).
    /// </summary>
    [Category("Channel description")]
    [Description("Indicates whether the channel is active")]
    [DisplayName("Enabled")]
    [PropertyOrder(3)]
    [Browsable(false)]
    [XmlIgnore]
    public bool Enabled
    {
        get => SelectedAlarmSet.EnabledBase;
        set => SelectedAlarmSet.EnabledBase = value;
    }

    /// <summary>
    /// Stores a Guid rebuilt from the given value's bytes, which equals the value passed in.
    /// </summary>
    [Browsable(false)]
    public Guid LinkedLayoutId
    {
        get => _linkedLayoutId;
        set => _linkedLayoutId = new Guid(value.ToByteArray());
    }

    /// <summary>
    /// Kept in Alarm's own field, not forwarded, so the same value applies whichever alarm set is
    /// selected.
    /// </summary>
    [Category("Channel description")]
    [Description("Compute the integrate value")]
    [DisplayName("Integrate value")]
    [PropertyOrder(4)]
    [Browsable(true)]
    public bool IntegrateValue
    {
        get => _integrateValue;
        set => _integrateValue = value;
    }

    #endregion

    #region Thresholds

    /// <summary>
    /// Each threshold property reads and writes the selected set. When a named set is selected,
    /// edits change only that set and leave this instance's own values unchanged.
    /// </summary>
    [Category("Threshold alarm")]
    [Description("Enables or disables the alarm threshold")]
    [DisplayName("Enabled")]
    [PropertyOrder(4)]
    [Browsable(true)]
    [XmlIgnore]
    public bool RangeAlarmEnabled
    {
        get => SelectedAlarmSet.RangeAlarmEnabledBase;
        set => SelectedAlarmSet.RangeAlarmEnabledBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Minimum threshold triggering an alarm of warning level")]
    [DisplayName("Warning threshold min")]
    [PropertyOrder(6)]
    [Browsable(true)]
    [XmlIgnore]
    public double RangeWarningMin
    {
        get => SelectedAlarmSet.RangeWarningMinBase;
        set => SelectedAlarmSet.RangeWarningMinBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Maximum threshold triggering an alarm of warning level")]
    [DisplayName("Warning threshold max")]
    [PropertyOrder(7)]
    [Browsable(true)]
    [XmlIgnore]
    public double RangeWarningMax
    {
        get => SelectedAlarmSet.RangeWarningMaxBase;
        set => SelectedAlarmSet.RangeWarningMaxBase = value;
    }

    /// <summary>
    /// PropertyOrder places the count (5) ahead of the min/max pair (6, 7) in the grid. The alert
    /// group follows the same pattern with 8 before 9 and 10.
    /// </summary>
    [Category("Threshold alarm")]
    [Description("Number of laps outside the warning range triggering an alarm")]
    [DisplayName("Warning count")]
    [PropertyOrder(5)]
    [Browsable(true)]
    [XmlIgnore]
    public int RangeWarningNbLap
    {
        get => SelectedAlarmSet.RangeWarningNbLapBase;
        set => SelectedAlarmSet.RangeWarningNbLapBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Minimum threshold triggering an alarm of alert level")]
    [DisplayName("Alert threshold min")]
    [PropertyOrder(9)]
    [Browsable(true)]
    [XmlIgnore]
    public double RangeAlertMin
    {
        get => SelectedAlarmSet.RangeAlertMinBase;
        set => SelectedAlarmSet.RangeAlertMinBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Maximum threshold triggering an alarm of alert level")]
    [DisplayName("Alert threshold max")]
    [PropertyOrder(10)]
    [Browsable(true)]
    [XmlIgnore]
    public double RangeAlertMax
    {
        get => SelectedAlarmSet.RangeAlertMaxBase;
        set => SelectedAlarmSet.RangeAlertMaxBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Number of laps outside the alert range triggering an alarm")]
    [DisplayName("Alert count")]
    [PropertyOrder(8)]
    [Browsable(true)]
    [XmlIgnore]
    public int RangeAlertNbLap
    {
        get => SelectedAlarmSet.RangeAlertNbLapBase;
        set => SelectedAlarmSet.RangeAlertNbLapBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Alert enabled")]
    [PropertyOrder(12)]
    [Browsable(true)]
    [XmlIgnore]
    public bool RangeAlertPopupEnabled
    {
        get => SelectedAlarmSet.RangeAlertPopupEnabledBase;
        set => SelectedAlarmSet.RangeAlertPopupEnabledBase = value;
    }

    [Category("Threshold alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Warning enabled")]
    [PropertyOrder(11)]
    [Browsable(true)]
    [XmlIgnore]
    public bool RangeWarningPopupEnabled
    {
        get => SelectedAlarmSet.RangeWarningPopupEnabledBase;
        set => SelectedAlarmSet.RangeWarningPopupEnabledBase = value;
    }

    #endregion

    #region Moving average

    /// <summary>
    /// Moving-average settings forward to the selected set in the same way as the thresholds.
    /// </summary>
    [Category("Moving average alarm")]
    [Description("Enables or disables the moving average alarm")]
    [DisplayName("Enabled")]
    [PropertyOrder(13)]
    [Browsable(true)]
    [XmlIgnore]
    public bool MovingMeanEnabled
    {
        get => SelectedAlarmSet.MovingMeanEnabledBase;
        set => SelectedAlarmSet.MovingMeanEnabledBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Number of laps of the moving average")]
    [DisplayName("Size")]
    [PropertyOrder(14)]
    [Browsable(true)]
    [XmlIgnore]
    public int MovingMeanSizeMean
    {
        get => SelectedAlarmSet.MovingMeanSizeMeanBase;
        set => SelectedAlarmSet.MovingMeanSizeMeanBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Lower deviation tolerated relative to the rolling average")]
    [DisplayName("Lower deviation")]
    [PropertyOrder(15)]
    [Browsable(true)]
    [XmlIgnore]
    public double MovingMeanDeltaMin
    {
        get => SelectedAlarmSet.MovingMeanDeltaMinBase;
        set => SelectedAlarmSet.MovingMeanDeltaMinBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Upper deviation tolerated relative to the rolling average")]
    [DisplayName("Upper deviation")]
    [PropertyOrder(16)]
    [Browsable(true)]
    [XmlIgnore]
    public double MovingMeanDeltaMax
    {
        get => SelectedAlarmSet.MovingMeanDeltaMaxBase;
        set => SelectedAlarmSet.MovingMeanDeltaMaxBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Number of laps outside the moving average triggering a warning alarm")]
    [DisplayName("Warning count")]
    [PropertyOrder(17)]
    [Browsable(true)]
    [XmlIgnore]
    public int MovingMeanWarningNbLap
    {
        get => SelectedAlarmSet.MovingMeanWarningNbLapBase;
        set => SelectedAlarmSet.MovingMeanWarningNbLapBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Number of laps outside the moving average triggering an alert alarm")]
    [DisplayName("Alert count")]
    [PropertyOrder(18)]
    [Browsable(true)]
    [XmlIgnore]
    public int MovingMeanAlertNbLap
    {
        get => SelectedAlarmSet.MovingMeanAlertNbLapBase;
        set => SelectedAlarmSet.MovingMeanAlertNbLapBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Alert enabled")]
    [PropertyOrder(20)]
    [Browsable(true)]
    [XmlIgnore]
    public bool MovingMeanAlertPopupEnabled
    {
        get => SelectedAlarmSet.MovingMeanAlertPopupEnabledBase;
        set => SelectedAlarmSet.MovingMeanAlertPopupEnabledBase = value;
    }

    [Category("Moving average alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Warning enabled")]
    [PropertyOrder(19)]
    [Browsable(true)]
    [XmlIgnore]
    public bool MovingMeanWarningPopupEnabled
    {
        get => SelectedAlarmSet.MovingMeanWarningPopupEnabledBase;
        set => SelectedAlarmSet.MovingMeanWarningPopupEnabledBase = value;
    }

    #endregion

    #region Linear regression

    /// <summary>
    /// Linear-regression settings forward to the selected set. The Laps count, Min laps and
    /// threshold values are each stored separately there.
    /// </summary>
    [Category("Linear regression alarm")]
    [Description("Enables or disables the linear regression alarm")]
    [DisplayName("Enabled")]
    [PropertyOrder(21)]
    [Browsable(true)]
    [XmlIgnore]
    public bool LinearRegressionEnabled
    {
        get => SelectedAlarmSet.LinearRegressionEnabledBase;
        set => SelectedAlarmSet.LinearRegressionEnabledBase = value;
    }

    [Category("Linear regression alarm")]
    [Description(
        "last X number of laps that will be used to calculate the linear regression"
    )]
    [DisplayName("Laps count")]
    [PropertyOrder(22)]
    [Browsable(true)]
    [XmlIgnore]
    public int LinearRegressionCalculNbLap
    {
        get => SelectedAlarmSet.LinearRegressionCalculNbLapBase;
        set => SelectedAlarmSet.LinearRegressionCalculNbLapBase = value;
    }

    [Category("Linear regression alarm")]
    [Description("Warning threshold of the Linear regression")]
    [DisplayName("Warning threshold")]
    [PropertyOrder(24)]
    [Browsable(true)]
    [XmlIgnore]
    public double LinearRegressionRangeWarning
    {
        get => SelectedAlarmSet.LinearRegressionRangeWarningBase;
        set => SelectedAlarmSet.LinearRegressionRangeWarningBase = value;
    }

    [Category("Linear regression alarm")]
    [Description("Alert threshold of the Linear regression")]
    [DisplayName("Alert threshold")]
    [PropertyOrder(25)]
    [Browsable(true)]
    [XmlIgnore]
    public double LinearRegressionRangeAlert
    {
        get => SelectedAlarmSet.LinearRegressionRangeAlertBase;
        set => SelectedAlarmSet.LinearRegressionRangeAlertBase = value;
    }

    [Category("Linear regression alarm")]
    [Description("Minimum number of lap to start the linear regression")]
    [DisplayName("Min laps")]
    [PropertyOrder(23)]
    [Browsable(true)]
    [XmlIgnore]
    public int LinearRegressionNbLapMiniForCalculate
    {
        get => SelectedAlarmSet.LinearRegressionNbLapMiniForCalculateBase;
        set => SelectedAlarmSet.LinearRegressionNbLapMiniForCalculateBase = value;
    }

    [Category("Linear regression alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Alert enabled")]
    [PropertyOrder(27)]
    [Browsable(true)]
    [XmlIgnore]
    public bool LinearRegressionAlertPopupEnabled
    {
        get => SelectedAlarmSet.LinearRegressionAlertPopupEnabledBase;
        set => SelectedAlarmSet.LinearRegressionAlertPopupEnabledBase = value;
    }

    [Category("Linear regression alarm")]
    [Description("Display a popup when an alarm is triggered")]
    [DisplayName("Popup Warning enabled")]
    [PropertyOrder(26)]
    [Browsable(true)]
    [XmlIgnore]
    public bool LinearRegressionWarningPopupEnabled
    {
        get => SelectedAlarmSet.LinearRegressionWarningPopupEnabledBase;
        set => SelectedAlarmSet.LinearRegressionWarningPopupEnabledBase = value;
    }

    #endregion

    #region Zone

    /// <summary>
    /// The enable flag and counts are per alarm set, but ZoneName below uses Alarm's own field, so
    /// every set shares one zone.
    /// </summary>
    [Category("Zone alarm")]
    [Description("Enables or disables the alarm zone")]
    [DisplayName("Enabled")]
    [PropertyOrder(28)]
    [Browsable(true)]
    [XmlIgnore]
    public bool ZoneAlarmEnabled
    {
        get => SelectedAlarmSet.ZoneAlarmEnabledBase;
        set => SelectedAlarmSet.ZoneAlarmEnabledBase = value;
    }

    [Category("Zone alarm")]
    [Description("Total lap outside the warning zone triggering an alarm")]
    [DisplayName("Warning count")]
    [PropertyOrder(30)]
    [Browsable(true)]
    [XmlIgnore]
    public int ZoneWarnNbLap
    {
        get => SelectedAlarmSet.ZoneWarnNbLapBase;
        set => SelectedAlarmSet.ZoneWarnNbLapBase = value;
    }

    [Category("Zone alarm")]
    [Description("Total lap outside the alert zone triggering an alarm")]
    [DisplayName("Alert count")]
    [PropertyOrder(31)]
    [Browsable(true)]
    [XmlIgnore]
    public int ZoneAlertNbLap
    {
        get => SelectedAlarmSet.ZoneAlertNbLapBase;
        set => SelectedAlarmSet.ZoneAlertNbLapBase = value;
    }

    /// <summary>
    /// Kept in Alarm's own field and picked in the grid with the zone editor named in the
    /// attribute; it is not part of the selected set.
    /// </summary>
    [Category("Zone alarm")]
    [Editor("LapMonitor.ObjectData.ZoneEditor, LapMonitor.ObjectData", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Description("Zone name to be used")]
    [DisplayName("Zone name")]
    [PropertyOrder(29)]
    [Browsable(true)]
    public string ZoneName
    {
        get => _zoneName;
        set => _zoneName = value;
    }

    #endregion

    #region Alarm sets

    /// <summary>
    /// May be null until SetSelectedAlarmSet or a copy creates it. Assigning a new dictionary does
    /// not reselect, so SelectedAlarmSet can keep pointing at an entry of the previous dictionary
    /// until the name changes.
    /// </summary>
    [Browsable(false)]
    public SerializableDictionary<string, AlarmBase> AlarmSets
    {
        get => _alarmSets;
        set => _alarmSets = value;
    }

    #endregion

    /// <summary>
    /// Orders by Name with string.Compare, which is culture-sensitive and sorts null before any
    /// string. The cast throws if obj is not an Alarm, and a null obj fails when its Name is read.
    /// </summary>
    public int CompareTo(object obj)
    {
        var a = (Alarm)obj;
        return string.Compare(Name, a.Name);
    }

    /// <summary>
    /// Copies this node's own data, then clones each child recursively into the copy's list, so the
    /// whole subtree is duplicated with the same Ids.
    /// </summary>
    public object Clone()
    {
        var a = new Alarm();
        CopyPropertiesOnlyFromAToB(this, a);

        for (var i = 0; i < _items.Count; i++)
        {
            var child = (Alarm)_items[i].Clone();
            a._items.Add(child);
        }

        return a;
    }

    /// <summary>
    /// Overwrites this alarm's own data and alarm sets from a. Items is not touched, so existing
    /// children stay.
    /// </summary>
    public void SetProperties(Alarm a)
    {
        CopyPropertiesOnlyFromAToB(a, this);
    }

    /// <summary>
    /// Returns a copy of this node alone, with an empty Items list, unlike Clone.
    /// </summary>
    public Alarm GetProperties()
    {
        var a = new Alarm();
        CopyPropertiesOnlyFromAToB(this, a);
        return a;
    }

    /// <summary>
    /// Shared by Clone, SetProperties and GetProperties.
    /// </summary>
    void CopyPropertiesOnlyFromAToB(Alarm alarmA, Alarm alarmB)
    {
        // Runs the base copy before the null check, so the base part is handled even when alarmA
        // is null.
        CopyBasePropertiesOnlyFromAToB(alarmA, alarmB);

        if (alarmA == null)
            return;

        alarmB._channelName = alarmA._channelName;
        alarmB._channelNameX = alarmA._channelNameX;
        alarmB._id = alarmA._id;
        alarmB._isGroup = alarmA._isGroup;
        alarmB._name = alarmA._name;
        alarmB._zoneName = alarmA._zoneName;
        alarmB._linkedLayoutId = new Guid(alarmA._linkedLayoutId.ToByteArray());
        alarmB._integrateValue = alarmA._integrateValue;

        // When the source has no dictionary, the target keeps whatever dictionary it already had,
        // rather than losing it.
        if (alarmA._alarmSets != null)
            alarmB._alarmSets = (SerializableDictionary<string, AlarmBase>)alarmA._alarmSets.Clone();

        // Must follow the dictionary copy. Reselecting here points alarmB's SelectedAlarmSet at an
        // entry of alarmB's own dictionary (or at alarmB itself), not at alarmA's set, so later
        // edits on the copy stay in the copy.
        alarmB._selectedAlarmSetName = alarmA._selectedAlarmSetName;
        alarmB.SetSelectedAlarmSet();
    }

    /// <summary>
    /// Resolves _selectedAlarmSetName to the object the forwarding properties use, creating the
    /// dictionary and the entry when missing. For example, selecting "Wet" on an alarm with no sets
    /// creates the dictionary, adds "Wet" with a new default AlarmBase, and selects it. So choosing
    /// an unknown name adds a set that is stored in AlarmSets.
    /// </summary>
    void SetSelectedAlarmSet()
    {
        if (string.IsNullOrEmpty(_selectedAlarmSetName))
        {
            _selectedAlarmSet = this;
            return;
        }

        _alarmSets ??= new SerializableDictionary<string, AlarmBase>();

        if (!_alarmSets.ContainsKey(_selectedAlarmSetName))
            _alarmSets.Add(_selectedAlarmSetName, new AlarmBase());

        _selectedAlarmSet = _alarmSets[_selectedAlarmSetName];
    }

    /// <summary>
    /// The list object never changes after construction; only its contents do, through Items and
    /// Clone.
    /// </summary>
    readonly List<Alarm> _items;

    Guid _id;
    bool _isGroup;
    bool _integrateValue;
    /// <summary>
    /// Starts null, which selects this instance; it is only changed through SelectedAlarmSetName or
    /// the property copy.
    /// </summary>
    string _selectedAlarmSetName;
    AlarmBase _selectedAlarmSet;
    SerializableDictionary<string, AlarmBase> _alarmSets;

    /// <summary>
    /// Text fields start as empty strings rather than null, so the ChannelName setter renames a new
    /// alarm on its first channel assignment.
    /// </summary>
    string _name = string.Empty;
    string _channelName = string.Empty;
    string _channelNameX = string.Empty;

    Guid _linkedLayoutId = Guid.Empty;
    string _zoneName = string.Empty;
}
