/*
 * Holds the settings of one lap-monitoring project. These are file and folder paths,
 * secondary-session paths and colours, lists of channel names and comment values, lap-ignore
 * rules, horizontal-scale limits and a few flags. Properties marked Browsable(true) carry
 * localized category, name and description attributes and an order number (1, 101–107, 201–205,
 * 301–305, 401), so a property grid can show them grouped. Properties marked Browsable(false) are
 * hidden from the grid. Clone builds a fresh instance and has the private copy helper fill it
 * field by field, giving the copy its own lists. The nested converter turns an "HH:MM" string into
 * a fraction of a day and back for the two time-scale limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Drawing;
using System.Linq;
using Atom.Core.Editors;
using Atom.Core.Attributes;
using LapMonitor.StaticData;
using System.Xml.Serialization;

namespace LapMonitor.ObjectData;

[Serializable]
[TypeConverter(typeof(PropertySorter))]
public class LapMonitorProject : ICloneable
{
    /// <summary>
    /// Default colours for secondary sessions are kept as ARGB ints rather than Color values,
    /// because ListSecondarySessionColor stores ints; Color.FromArgb turns one back into a Color.
    /// </summary>
    public static readonly int SecondarySession1DefaultColor = Color.Gray.ToArgb();

    public static readonly int SecondarySession2DefaultColor = Color.LightGray.ToArgb();

    public static readonly int SecondarySession3DefaultColor = Color.LightCyan.ToArgb();

    public static readonly int SecondarySession4DefaultColor = Color.LightGreen.ToArgb();

    private string _mainSessionFilePath;

    private string _alarmFilePath;

    private string _filtersFilePath;

    private string _printPresetsFilePath;

    private string _shareFilePath;

    /// <summary>
    /// One list of channel names per special-channel property below. Each list is created once in
    /// the constructor and exposed only through a getter, so callers and editors change its
    /// contents but never replace the instance.
    /// </summary>
    private List<string> _nameChannelAbsoluteLapDef;

    private List<string> _nameChannelRunDef;

    private List<string> _nameChannelLapInRunDef;

    private List<string> _nameChannelCommentDef;

    private List<string> _nameChannelTimeDef;

    private List<string> _commentBox;

    private List<string> _commentIn;

    private List<string> _commentOut;

    private List<string> _commentTest;

    /// <summary>
    /// Lap-ignore rules; Clone copies each entry through its own Clone rather than sharing the
    /// objects.
    /// </summary>
    private List<IgnoreChannelConfig> _ignoreLapsChannels;

    private List<string> _nameChannelDateTimeDef;

    private List<string> _nameChannelTagDef;

    /// <summary>
    /// Nullable so a scale limit can be left unset. The time pair holds a fraction of a day,
    /// converted for display by TimeTypeConverter; for example, 0.5 shows as "12:00".
    /// </summary>
    private double? _globalHScaleMin;

    private double? _globalHScaleMax;

    private double? _globalHScaleTimeMin;

    private double? _globalHScaleTimeMax;

    private bool _globalHScaleEnable;

    /// <summary>
    /// Serialized to XML under the element name "IsLocked" (see the property), so renaming the
    /// property does not change saved files.
    /// </summary>
    private bool _isSessionDataLocked;

    private bool _askUserToOpenAsReadOnly;

    private string _selectedAlarmSet;

    /// <summary>
    /// Allocates the lists that have no field initializer. The initializers at the end of the class
    /// run before this body, so after construction every list field is non-null and empty.
    /// XmlSerializer needs this public parameterless constructor, and it fills get-only collection
    /// properties by adding to these existing instances.
    /// </summary>
    public LapMonitorProject()
    {
        _nameChannelAbsoluteLapDef = new List<string>();
        _nameChannelRunDef = new List<string>();
        _nameChannelLapInRunDef = new List<string>();
        _nameChannelCommentDef = new List<string>();
        _nameChannelTimeDef = new List<string>();
        _nameChannelDateTimeDef = new List<string>();
        _nameChannelTagDef = new List<string>();
        _commentBox = new List<string>();
        _commentIn = new List<string>();
        _commentOut = new List<string>();
        _commentTest = new List<string>();
        _ignoreLapsChannels = new List<IgnoreChannelConfig>();
    }

    /// <summary>
    /// Properties marked Browsable(false) are kept out of the property grid but remain public, so
    /// XML serialization still writes and reads them.
    /// </summary>
    [Browsable(false)]
    public string ProjectVersion
    {
        get
        {
            return _projectVersion;
        }
        set
        {
            _projectVersion = value;
        }
    }

    [Browsable(false)]
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    [Browsable(false)]
    public string MainSessionFilePath
    {
        get
        {
            return _mainSessionFilePath;
        }
        set
        {
            _mainSessionFilePath = value;
        }
    }

    [Browsable(false)]
    public string AlarmFilePath
    {
        get
        {
            return _alarmFilePath;
        }
        set
        {
            _alarmFilePath = value;
        }
    }

    [Browsable(false)]
    public string FiltersFilePath
    {
        get
        {
            return _filtersFilePath;
        }
        set
        {
            _filtersFilePath = value;
        }
    }

    [Browsable(false)]
    public string PrintPresetsFilePath
    {
        get
        {
            return _printPresetsFilePath;
        }
        set
        {
            _printPresetsFilePath = value;
        }
    }

    [Browsable(false)]
    public string ShareFilePath
    {
        get
        {
            return _shareFilePath;
        }
        set
        {
            _shareFilePath = value;
        }
    }

    /// <summary>
    /// Defaults to the relative-looking string "\Layout" (see the field initializer); nothing here
    /// joins it to another path.
    /// </summary>
    [Browsable(false)]
    public string LayoutFolder
    {
        get
        {
            return _layoutFolder;
        }
        set
        {
            _layoutFolder = value;
        }
    }

    [Browsable(false)]
    public string ZonesFolder
    {
        get
        {
            return _zonesFolder;
        }
        set
        {
            _zonesFolder = value;
        }
    }

    /// <summary>
    /// Unlike the channel lists, this list has a setter and can be replaced wholesale. Clone
    /// iterates it, so it must not be null when Clone is called.
    /// </summary>
    [Browsable(false)]
    public List<string> ListSecondarySessionPath
    {
        get
        {
            return _listSecondarySessionPath;
        }
        set
        {
            _listSecondarySessionPath = value;
        }
    }

    /// <summary>
    /// Colours are ARGB ints, for example the static defaults above. This class does not check that
    /// this list has the same length as ListSecondarySessionPath.
    /// </summary>
    [Browsable(false)]
    public List<int> ListSecondarySessionColor
    {
        get
        {
            return _listSecondarySessionColor;
        }
        set
        {
            _listSecondarySessionColor = value;
        }
    }

    /// <summary>
    /// Order number 1 puts the telemetry file format ahead of every other visible property. The
    /// default value is set by the field initializer near the end of the class.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryProjectType")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ProjectTypeDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ProjectTypeName")]
    [Browsable(true)]
    [PropertyOrder(1)]
    public TelemetryFileFormat TelemetryFileFormat
    {
        get
        {
            return _telemetryFileFormat;
        }
        set
        {
            _telemetryFileFormat = value;
        }
    }

    /// <summary>
    /// Get-only list paired with the string collection editor, so the grid edits the existing list
    /// in place instead of assigning a new one. Only three of the seven channel-list properties
    /// also carry DesignerSerializationVisibility.Visible.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelAbsoluteLapDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelAbsoluteLapDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(101)]
    public List<string> NameChannelAbsoluteLapDef => _nameChannelAbsoluteLapDef;

    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelLapInRunDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelLapInRunDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(102)]
    public List<string> NameChannelLapInRunDef => _nameChannelLapInRunDef;

    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelRunDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelRunDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(103)]
    public List<string> NameChannelRunDef => _nameChannelRunDef;

    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelTimeDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelTimeDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(104)]
    public List<string> NameChannelTimeDef => _nameChannelTimeDef;

    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelCommentDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelCommentDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(105)]
    public List<string> NameChannelCommentDef => _nameChannelCommentDef;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelDateTimeDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelDateTimeDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(106)]
    public List<string> NameChannelDateTimeDef => _nameChannelDateTimeDef;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
    [DescriptionLocalized(typeof(LocalRes), "Config_ChannelTagDefDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_ChannelTagDefName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(107)]
    public List<string> NameChannelTagDef => _nameChannelTagDef;

    /// <summary>
    /// The four comment lists, ordered 201–204, hold string values grouped under the
    /// filter-special-value category; Clone copies them element by element into the new object's
    /// own lists.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryFilterSpecialValue")]
    [DescriptionLocalized(typeof(LocalRes), "Config_CommentInDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_CommentInName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(201)]
    public List<string> CommentIn => _commentIn;

    [CategoryLocalized(typeof(LocalRes), "Config_CategoryFilterSpecialValue")]
    [DescriptionLocalized(typeof(LocalRes), "Config_CommentOutDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_CommentOutName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(202)]
    public List<string> CommentOut => _commentOut;

    [CategoryLocalized(typeof(LocalRes), "Config_CategoryFilterSpecialValue")]
    [DescriptionLocalized(typeof(LocalRes), "Config_CommentBoxDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_CommentBoxName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(203)]
    public List<string> CommentBox => _commentBox;

    [CategoryLocalized(typeof(LocalRes), "Config_CategoryFilterSpecialValue")]
    [DescriptionLocalized(typeof(LocalRes), "Config_CommentTestDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_CommentTestName")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor,  System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Browsable(true)]
    [PropertyOrder(204)]
    public List<string> CommentTest => _commentTest;

    /// <summary>
    /// Shares the filter category with the comment lists but takes order 205 and has no Editor
    /// attribute. Its localized attributes are given literal English sentences where the other
    /// properties use resource keys.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryFilterSpecialValue")]
    [DescriptionLocalized(typeof(LocalRes), "Define a list of couples datasource/values allowing you to filter laps.")]
    [DisplayNameLocalized(typeof(LocalRes), "List of couples datasource/values allowing you to ignore laps")]
    [Browsable(true)]
    [PropertyOrder(205)]
    public List<IgnoreChannelConfig> IgnoreLapsChannels => _ignoreLapsChannels;

    /// <summary>
    /// The plain horizontal-scale limits have no converter, so the grid edits them as ordinary
    /// nullable doubles. An empty entry leaves them null.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryGlobalHScale")]
    [DescriptionLocalized(typeof(LocalRes), "Config_GlobalHScaleMinDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_GlobalHScaleMinName")]
    [Browsable(true)]
    [PropertyOrder(301)]
    public double? GlobalHScaleMin
    {
        get
        {
            return _globalHScaleMin;
        }
        set
        {
            _globalHScaleMin = value;
        }
    }

    [CategoryLocalized(typeof(LocalRes), "Config_CategoryGlobalHScale")]
    [DescriptionLocalized(typeof(LocalRes), "Config_GlobalHScaleMaxDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_GlobalHScaleMaxName")]
    [Browsable(true)]
    [PropertyOrder(302)]
    public double? GlobalHScaleMax
    {
        get
        {
            return _globalHScaleMax;
        }
        set
        {
            _globalHScaleMax = value;
        }
    }

    /// <summary>
    /// TimeTypeConverter lets the grid show and accept "HH:MM" while the stored value is a fraction
    /// of a day; for example, "06:30" is stored as about 0.2708.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryGlobalHScale")]
    [DescriptionLocalized(typeof(LocalRes), "Config_GlobalHScaleTimeMinDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_GlobalHScaleTimeMinName")]
    [Browsable(true)]
    [PropertyOrder(303)]
    [TypeConverter(typeof(TimeTypeConverter))]
    public double? GlobalHScaleTimeMin
    {
        get
        {
            return _globalHScaleTimeMin;
        }
        set
        {
            _globalHScaleTimeMin = value;
        }
    }

    [CategoryLocalized(typeof(LocalRes), "Config_CategoryGlobalHScale")]
    [DescriptionLocalized(typeof(LocalRes), "Config_GlobalHScaleTimeMaxDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_GlobalHScaleTimeMaxName")]
    [Browsable(true)]
    [PropertyOrder(304)]
    [TypeConverter(typeof(TimeTypeConverter))]
    public double? GlobalHScaleTimeMax
    {
        get
        {
            return _globalHScaleTimeMax;
        }
        set
        {
            _globalHScaleTimeMax = value;
        }
    }

    /// <summary>
    /// The on/off switch is stored separately from the four limits; setting it does not clear or
    /// validate them.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryGlobalHScale")]
    [DescriptionLocalized(typeof(LocalRes), "Config_GlobalHScaleEnableDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_GlobalHScaleEnableName")]
    [Browsable(true)]
    [PropertyOrder(305)]
    public bool GlobalHScaleEnable
    {
        get
        {
            return _globalHScaleEnable;
        }
        set
        {
            _globalHScaleEnable = value;
        }
    }

    /// <summary>
    /// XmlElement renames the element to "IsLocked" while the C# name stays IsSessionDataLocked.
    /// </summary>
    [Browsable(false)]
    [XmlElement(ElementName = "IsLocked")]
    public bool IsSessionDataLocked
    {
        get
        {
            return _isSessionDataLocked;
        }
        set
        {
            _isSessionDataLocked = value;
        }
    }

    /// <summary>
    /// Order 401 places this flag alone in the misc category, after the horizontal-scale group.
    /// </summary>
    [CategoryLocalized(typeof(LocalRes), "Config_CategoryMisc")]
    [DescriptionLocalized(typeof(LocalRes), "Config_AskUserToOpenAsReadOnlyDescription")]
    [DisplayNameLocalized(typeof(LocalRes), "Config_AskUserToOpenAsReadOnlyName")]
    [Browsable(true)]
    [PropertyOrder(401)]
    public bool AskUserToOpenAsReadOnly
    {
        get
        {
            return _askUserToOpenAsReadOnly;
        }
        set
        {
            _askUserToOpenAsReadOnly = value;
        }
    }

    [Browsable(false)]
    public string SelectedAlarmSet
    {
        get
        {
            return _selectedAlarmSet;
        }
        set
        {
            _selectedAlarmSet = value;
        }
    }

    /// <summary>
    /// Returns an object typed as object, as ICloneable requires; callers cast it back to
    /// LapMonitorProject. The new instance comes from the constructor, so all its lists start empty
    /// before the helper fills them.
    /// </summary>
    public object Clone()
    {
        LapMonitorProject obj = new LapMonitorProject();
        CopyPropertiesOnlyFromAtoB(this, ref obj);
        return obj;
    }

    /// <summary>
    /// Copies every instance field from dataA to dataB. Strings and value types are assigned
    /// directly, the secondary-session lists are rebuilt, the channel and comment lists are
    /// appended to, and lap-ignore rules are cloned one by one. The ref modifier is not used to
    /// reassign dataB.
    /// </summary>
    private static void CopyPropertiesOnlyFromAtoB(LapMonitorProject dataA, ref LapMonitorProject dataB)
    {
        // A null source leaves the target untouched. From Clone the source is always this, so this
        // branch is not taken there.
        if (dataA == null)
        {
            return;
        }
        // Strings are assigned by reference, which is enough because strings are immutable.
        dataB._projectVersion = dataA._projectVersion;
        dataB._alarmFilePath = dataA._alarmFilePath;
        dataB._filtersFilePath = dataA._filtersFilePath;
        dataB._printPresetsFilePath = dataA._printPresetsFilePath;
        dataB._layoutFolder = dataA._layoutFolder;
        dataB._zonesFolder = dataA._zonesFolder;
        dataB._shareFilePath = dataA._shareFilePath;
        // Fresh lists are built so that adding or removing a secondary session on the copy does
        // not affect the original. The foreach throws if the source list is null.
        dataB._listSecondarySessionPath = new List<string>();
        foreach (string item in dataA._listSecondarySessionPath)
        {
            dataB._listSecondarySessionPath.Add(item);
        }
        dataB._listSecondarySessionColor = new List<int>();
        foreach (int item2 in dataA._listSecondarySessionColor)
        {
            dataB._listSecondarySessionColor.Add(item2);
        }
        // Nullable and boolean fields further down are value types and are copied outright.
        dataB._mainSessionFilePath = dataA._mainSessionFilePath;
        dataB._name = dataA._name;
        dataB._telemetryFileFormat = dataA._telemetryFileFormat;
        // AddRange appends rather than replaces, so this relies on dataB being freshly constructed
        // with empty lists. A target that already held entries would end up with duplicates after
        // them, for example ["A"] plus ["A"] giving ["A","A"].
        dataB._nameChannelAbsoluteLapDef.AddRange(dataA._nameChannelAbsoluteLapDef);
        dataB._nameChannelCommentDef.AddRange(dataA._nameChannelCommentDef);
        dataB._nameChannelLapInRunDef.AddRange(dataA._nameChannelLapInRunDef);
        dataB._nameChannelRunDef.AddRange(dataA._nameChannelRunDef);
        dataB._nameChannelTimeDef.AddRange(dataA._nameChannelTimeDef);
        dataB._nameChannelDateTimeDef.AddRange(dataA._nameChannelDateTimeDef);
        dataB._nameChannelTagDef.AddRange(dataA._nameChannelTagDef);
        dataB._commentBox.AddRange(dataA._commentBox);
        dataB._commentIn.AddRange(dataA._commentIn);
        dataB._commentOut.AddRange(dataA._commentOut);
        dataB._commentTest.AddRange(dataA._commentTest);
        // Each rule is cloned, so editing a rule in the copy leaves the original's rule unchanged;
        // a null entry in the source list would throw here.
        dataB._ignoreLapsChannels.AddRange(dataA._ignoreLapsChannels.Select((IgnoreChannelConfig x) => (IgnoreChannelConfig)x.Clone()));
        dataB._isSessionDataLocked = dataA._isSessionDataLocked;
        dataB._globalHScaleMin = dataA._globalHScaleMin;
        dataB._globalHScaleMax = dataA._globalHScaleMax;
        dataB._globalHScaleTimeMin = dataA._globalHScaleTimeMin;
        dataB._globalHScaleTimeMax = dataA._globalHScaleTimeMax;
        dataB._globalHScaleEnable = dataA._globalHScaleEnable;
        dataB._askUserToOpenAsReadOnly = dataA._askUserToOpenAsReadOnly;
        dataB._selectedAlarmSet = dataA._selectedAlarmSet;
    }

    /// <summary>
    /// These initializers run before any constructor body, so every instance, including one built
    /// by Clone or the XML reader, starts with these defaults.
    /// </summary>
    private string _name = string.Empty;

    /// <summary>
    /// The string literal is a single backslash followed by the folder name, "\Layout"; "\Zones"
    /// below follows the same form.
    /// </summary>
    private string _layoutFolder = "\\Layout";

    private string _zonesFolder = "\\Zones";

    private List<string> _listSecondarySessionPath = new List<string>();

    private List<int> _listSecondarySessionColor = new List<int>();

    /// <summary>
    /// Default telemetry format for new projects; a loaded project overwrites it with the saved
    /// value.
    /// </summary>
    private TelemetryFileFormat _telemetryFileFormat = TelemetryFileFormat.MoTeC;

    private string _projectVersion = string.Empty;

    /// <summary>
    /// Converts between a fraction of a day stored as double and an "HH:MM" string for the grid. It
    /// is attached to the two time-scale properties only.
    /// </summary>
    internal class TimeTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as a source; base is not consulted, so every other source
            // type reports false.
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // Any string that is not exactly five characters, including an empty entry, yields
                // null and clears the nullable property.
                if (s.Length != 5)
                {
                    return null;
                }
                // Characters 0–1 are read as hours and 3–4 as minutes; character 2 is never
                // checked, so "06:30" and "06.30" read the same. Non-digit characters make
                // int.Parse throw a FormatException.
                double num = int.Parse(s.Substring(0, 2));
                double num2 = int.Parse(s.Substring(3, 2));
                // Hours divided by 24 plus minutes divided by 1440. For "06:30": 6/24 = 0.25 plus
                // 30/1440 ≈ 0.02083 gives ≈ 0.27083. Neither part is range-checked, so "30:90"
                // gives 1.25 + 0.0625 = 1.3125.
                return num / 24.0 + num2 / 24.0 / 60.0;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    // An unset value displays as a five-character placeholder of two spaces, a
                    // colon and two spaces.
                    return "  :  ";
                }
                // The unboxing cast requires value to be a boxed double; any other boxed type
                // throws InvalidCastException.
                double num = (double)value;
                // Whole hours are found by truncating the value times 24. For 0.27083, 6.5
                // truncates to 6. Values beyond a day keep counting, so 1.3125 gives 31.
                int num2 = (int)(num * 24.0);
                // Minutes are the total minutes minus those in the whole hours. For 0.27083 that
                // is 390 − 360 = 30, kept as a double with any floating-point residue.
                double arg = num * 24.0 * 60.0 - num2 * 60;
                // The "00" format pads to two digits and rounds the minute double, so a residue
                // such as 29.99999 still prints as "06:30".
                return $"{num2:00}:{arg:00}";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
