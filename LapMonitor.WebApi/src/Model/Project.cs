/*
 * Holds a project's settings as a data contract: the project name and version, file paths for the
 * main session, alarms, filters, print presets and sharing, and layout and zone folder names. It
 * also keeps lists of channel names, comment lists, ignored-lap channels, horizontal-scale limits
 * and lock flags. Secondary sessions live in two parallel lists, one of path strings and one of
 * ARGB colour ints. Both lists are excluded from serialization and reach the contract only through
 * four indexed path properties and four indexed colour properties. Those indexed setters grow the
 * lists on demand and pad skipped slots, so any slot can be set first whatever the current list
 * length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using LapMonitor.ObjectData;

namespace LapMonitor.WebApi.Model
{
    [DataContract]
    public class Project
    {
        private string _name = string.Empty;
        /// <summary>
        /// The folder defaults begin with a backslash and are returned exactly as stored; this
        /// class does not join them to any base path.
        /// </summary>
        private string _layoutFolder = "\\Layout";
        private string _zonesFolder = "\\Zones";
        /// <summary>
        /// The file-path fields from here have no initializer, so they read as null until set,
        /// unlike _name and _projectVersion, which start as empty strings.
        /// </summary>
        private string _mainSessionFilePath;
        /// <summary>
        /// Slot i holds the path of secondary session i+1, so index 0 backs SecondarySession1Path;
        /// slots can hold empty strings written as padding by the later-slot setters.
        /// </summary>
        private List<string> _listSecondarySessionPath = new List<string>();
        /// <summary>
        /// Matches _listSecondarySessionPath by index and holds colours as ints from Color.ToArgb;
        /// padded slots get the LapMonitorProject default colour for their position, not zero.
        /// </summary>
        private List<int> _listSecondarySessionColor = new List<int>();
        private string _alarmFilePath;
        private string _filtersFilePath;
        private string _printPresetsFilePath;
        private string _shareFilePath;
        private string _suiviConsoFilePath = string.Empty;
        private string _projectVersion = string.Empty;
        private TelemetryFileFormat _telemetryFileFormat;
        private List<string> _nameChannelAbsoluteLapDef;
        private List<string> _nameChannelRunDef;
        private List<string> _nameChannelLapInRunDef;
        private List<string> _nameChannelCommentDef;
        private List<string> _nameChannelTimeDef;
        private List<string> _nameChannelConsoMapEngineMin;
        private List<string> _nameChannelConsoMapEngineMax;
        private List<string> _nameChannelConsoFuelConsumption;
        private List<string> _nameChannelConsoLevelTotalEnd;
        private List<string> _nameChannelConsoLapConso;
        private List<string> _commentBox;
        private List<string> _commentIn;
        private List<string> _commentOut;
        private List<string> _commentTest;
        private List<IgnoreChannel> _ignoreLapsChannels;
        private List<string> _nameChannelDateTimeDef;
        private List<string> _nameChannelTagDef;
        /// <summary>
        /// The scale limits are nullable, so an absent limit (null) stays distinct from a limit of
        /// zero; the bool flags below simply default to false.
        /// </summary>
        private double? _globalHScaleMin;
        private double? _globalHScaleMax;
        private double? _globalHScaleTimeMin;
        private double? _globalHScaleTimeMax;
        private bool _globalHScaleEnable;
        private bool _isLocked;
        private bool _askUserToOpenAsReadOnly;
        public Project()
        {
            // Every list field gets an empty instance here, so a freshly constructed project
            // exposes no null list; the secondary path and colour lists are covered by their field
            // initializers instead. Any property setter can still replace a list with null.
            _nameChannelAbsoluteLapDef = new List<string>();
            _nameChannelRunDef = new List<string>();
            _nameChannelLapInRunDef = new List<string>();
            _nameChannelCommentDef = new List<string>();
            _nameChannelTimeDef = new List<string>();
            _nameChannelDateTimeDef = new List<string>();
            _nameChannelTagDef = new List<string>();
            _nameChannelConsoFuelConsumption = new List<string>();
            _nameChannelConsoLapConso = new List<string>();
            _nameChannelConsoLevelTotalEnd = new List<string>();
            _nameChannelConsoMapEngineMax = new List<string>();
            _nameChannelConsoMapEngineMin = new List<string>();
            _commentBox = new List<string>();
            _commentIn = new List<string>();
            _commentOut = new List<string>();
            _commentTest = new List<string>();
            _ignoreLapsChannels = new List<IgnoreChannel>();
        }
        /// <summary>
        /// ProjectVersion has the lowest Order, so it is written first in the serialized form, and
        /// the remaining members follow by ascending Order.
        /// </summary>
        [DataMember(Order = 1)]
        public string ProjectVersion
        {
            get { return _projectVersion; }
            set { _projectVersion = value; }
        }

        [DataMember(Order = 2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Order = 3)]
        public string MainSessionFilePath
        {
            get { return _mainSessionFilePath; }
            set { _mainSessionFilePath = value; }
        }

        [DataMember(Order = 4)]
        public string AlarmFilePath
        {
            get { return _alarmFilePath; }
            set { _alarmFilePath = value; }
        }

        [DataMember(Order = 5)]
        public string FiltersFilePath
        {
            get { return _filtersFilePath; }
            set { _filtersFilePath = value; }
        }

        [DataMember(Order = 6)]
        public string PrintPresetsFilePath
        {
            get { return _printPresetsFilePath; }
            set { _printPresetsFilePath = value; }
        }

        [DataMember(Order = 7)]
        public string ShareFilePath
        {
            get { return _shareFilePath; }
            set { _shareFilePath = value; }
        }

        [DataMember(Order = 8)]
        public string LayoutFolder
        {
            get { return _layoutFolder; }
            set { _layoutFolder = value; }
        }

        [DataMember(Order = 9)]
        public string ZonesFolder
        {
            get { return _zonesFolder; }
            set { _zonesFolder = value; }
        }

        /// <summary>
        /// The getter reads slot 0 and gives an empty string when the list is null or empty. The
        /// setter creates the list if it is null, then overwrites slot 0, or appends when the list
        /// is empty; the first slot needs no padding.
        /// </summary>
        [DataMember(Order = 10)]
        public string SecondarySession1Path
        {
            get { return _listSecondarySessionPath!=null&&_listSecondarySessionPath.Count>0 ? _listSecondarySessionPath[0] : string.Empty; }
            // The null check covers a list that was replaced with null through
            // ListSecondarySessionPath. The same check guards every indexed setter below.
            set { if (_listSecondarySessionPath == null) 
                    _listSecondarySessionPath = new List<string>();
                  if (_listSecondarySessionPath.Count > 0) 
                      _listSecondarySessionPath[0] = value;
                  else
                      _listSecondarySessionPath.Add(value); 
                   }
        }

        [DataMember(Order = 11)]
        public string SecondarySession2Path
        {
            get { return _listSecondarySessionPath!=null&&_listSecondarySessionPath.Count>1 ? _listSecondarySessionPath[1] : string.Empty; }
            set {
                if (_listSecondarySessionPath == null) 
                    _listSecondarySessionPath = new List<string>();
                             
                // An existing slot 1 is overwritten. Otherwise an empty list first gets a blank
                // slot 0 so the value lands at index 1: on an empty list, setting "p2" gives ["",
                // "p2"], and on ["p1"] it gives ["p1", "p2"].
                if (_listSecondarySessionPath.Count > 1) 
                    _listSecondarySessionPath[1] = value;
                else
                {
                    if (_listSecondarySessionPath.Count == 0)
                        _listSecondarySessionPath.Add(string.Empty);
                     _listSecondarySessionPath.Add(value);
                } 
            }
        }

        [DataMember(Order = 12)]
        public string SecondarySession3Path
        {
            get { return _listSecondarySessionPath != null && _listSecondarySessionPath.Count > 2 ? _listSecondarySessionPath[2] : string.Empty; }
            set {
                if (_listSecondarySessionPath == null)
                    _listSecondarySessionPath = new List<string>();

                // Pads with empty strings to three entries, then writes index 2, so ["p1"] becomes
                // ["p1", "", "p3"]. Entries at index 3 and beyond are left untouched.
                while(_listSecondarySessionPath.Count <3)
                     _listSecondarySessionPath.Add(string.Empty);
                _listSecondarySessionPath[2] = value;
            }
        }

        [DataMember(Order = 13)]
        public string SecondarySession4Path
        {
            get { return _listSecondarySessionPath != null && _listSecondarySessionPath.Count > 3 ? _listSecondarySessionPath[3] : string.Empty; }
            set {
                if (_listSecondarySessionPath == null)
                    _listSecondarySessionPath = new List<string>();

                // Same padding taken to four entries, so setting only this property on an empty
                // list yields ["", "", "", value].
                while (_listSecondarySessionPath.Count < 4)
                    _listSecondarySessionPath.Add(string.Empty);
                _listSecondarySessionPath[3] = value;
            }
        }
        /// <summary>
        /// Excluded from the contract, so only indexes 0 to 3 are serialized, through the four
        /// SecondarySessionNPath properties; entries past the fourth are not written. Assigning
        /// here stores the caller's list reference itself.
        /// </summary>
        [IgnoreDataMember]
        public List<string> ListSecondarySessionPath
        {
            get { return _listSecondarySessionPath; }
            set { _listSecondarySessionPath = value; }
        }

        [DataMember(Order = 14)]
        public string SecondarySession1Color
        {
            get
            {
                // Each access builds a new ColorConverter. The getter turns the stored int back
                // into a Color and then into the converter's string form. With no slot 0, it
                // converts LapMonitorProject.SecondarySession1DefaultColor the same way and does
                // not store it.
                ColorConverter colorConverter = new ColorConverter();
                return _listSecondarySessionColor != null && _listSecondarySessionColor.Count > 0 ? colorConverter.ConvertToString(Color.FromArgb(_listSecondarySessionColor[0])) : colorConverter.ConvertToString(Color.FromArgb(LapMonitorProject.SecondarySession1DefaultColor));
            }

            set
            {
                ColorConverter colorConverter = new ColorConverter();
                if (_listSecondarySessionColor == null)
                    _listSecondarySessionColor = new List<int>();
                // The string is converted before the list is touched, so a value the converter
                // cannot parse throws and leaves the stored colours unchanged, apart from a null
                // list already having been replaced by an empty one.
                int colorArgb = ((Color) colorConverter.ConvertFromString(value)).ToArgb();
                if (_listSecondarySessionColor.Count > 0)
                    _listSecondarySessionColor[0] = colorArgb;
                else
                    _listSecondarySessionColor.Add(colorArgb);
            }
        }

        [DataMember(Order = 15)]
        public string SecondarySession2Color
        {
            get
            {
                ColorConverter colorConverter = new ColorConverter();
                return _listSecondarySessionColor != null && _listSecondarySessionColor.Count > 1 ? colorConverter.ConvertToString(Color.FromArgb(_listSecondarySessionColor[1])) : colorConverter.ConvertToString(Color.FromArgb(LapMonitorProject.SecondarySession2DefaultColor));
            }

            set
            {
                ColorConverter colorConverter = new ColorConverter();
                if (_listSecondarySessionColor == null)
                    _listSecondarySessionColor = new List<int>();
                int colorArgb = ((Color) colorConverter.ConvertFromString(value)).ToArgb();
                if (_listSecondarySessionColor.Count > 1)
                    _listSecondarySessionColor[1] = colorArgb;
                else
                {
                    // Unlike the path setters, a missing slot 0 is padded with the slot-1 default
                    // colour rather than a blank, so that entry reads back the same as the
                    // getter's fallback would.
                    if (_listSecondarySessionColor.Count == 0)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession1DefaultColor);
                    _listSecondarySessionColor.Add(colorArgb);
                }
            }
        }

        [DataMember(Order = 16)]
        public string SecondarySession3Color
        {
            get
            {
                ColorConverter colorConverter = new ColorConverter();
                return _listSecondarySessionColor != null && _listSecondarySessionColor.Count > 2 ? colorConverter.ConvertToString(Color.FromArgb(_listSecondarySessionColor[2])) : colorConverter.ConvertToString(Color.FromArgb(LapMonitorProject.SecondarySession3DefaultColor));
            }

            set
            {
                ColorConverter colorConverter = new ColorConverter();
                if (_listSecondarySessionColor == null)
                    _listSecondarySessionColor = new List<int>();
                int colorArgb = ((Color) colorConverter.ConvertFromString(value)).ToArgb();
                if (_listSecondarySessionColor.Count > 2)
                    _listSecondarySessionColor[2] = colorArgb;
                else
                {
                    // Each missing earlier slot is filled with its own default in turn. On an
                    // empty list, setting this gives [SecondarySession1DefaultColor,
                    // SecondarySession2DefaultColor, value]; on [c1] it gives [c1,
                    // SecondarySession2DefaultColor, value].
                    if (_listSecondarySessionColor.Count == 0)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession1DefaultColor);
                    if (_listSecondarySessionColor.Count == 1)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession2DefaultColor);
                    _listSecondarySessionColor.Add(colorArgb);
                }
            }
        }

        [DataMember(Order = 17)]
        public string SecondarySession4Color
        {
            get
            {
                ColorConverter colorConverter = new ColorConverter();
                return _listSecondarySessionColor != null && _listSecondarySessionColor.Count > 3 ? colorConverter.ConvertToString(Color.FromArgb(_listSecondarySessionColor[3])) : colorConverter.ConvertToString(Color.FromArgb(LapMonitorProject.SecondarySession4DefaultColor));
            }

            set
            {
                ColorConverter colorConverter = new ColorConverter();
                if (_listSecondarySessionColor == null)
                    _listSecondarySessionColor = new List<int>();
                int colorArgb = ((Color) colorConverter.ConvertFromString(value)).ToArgb();
                if (_listSecondarySessionColor.Count > 3)
                    _listSecondarySessionColor[3] = colorArgb;
                else
                {
                    // The same chain, extended to three pads, so a list of any length below four
                    // ends with the new value at index 3.
                    if (_listSecondarySessionColor.Count == 0)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession1DefaultColor);
                    if (_listSecondarySessionColor.Count == 1)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession2DefaultColor);
                    if (_listSecondarySessionColor.Count == 2)
                        _listSecondarySessionColor.Add(LapMonitorProject.SecondarySession3DefaultColor);
                    _listSecondarySessionColor.Add(colorArgb);
                }
            }
        }

        /// <summary>
        /// Excluded from the contract like the path list, so entries past index 3 are not
        /// serialized. A null assigned here is rebuilt as an empty list by the next indexed colour
        /// setter.
        /// </summary>
        [IgnoreDataMember]
        public List<int> ListSecondarySessionColor
        {
            get { return _listSecondarySessionColor; }
            set { _listSecondarySessionColor = value; }
        }

        [DataMember(Order = 19)]
        public TelemetryFileFormat TelemetryFileFormat
        {
            get { return _telemetryFileFormat; }
            set { _telemetryFileFormat = value; }
        }

       

        /// <summary>
        /// The channel-name lists are serialized whole, and their setters keep the given reference,
        /// including null.
        /// </summary>
        [DataMember(Order = 20)]
        public List<string> NameChannelAbsoluteLapDef
        {
            get { return _nameChannelAbsoluteLapDef; }
            set { _nameChannelAbsoluteLapDef = value; }
        }

        [DataMember(Order = 21)]
        public List<string> NameChannelRunDef
        {
            get { return _nameChannelRunDef; }
            set { _nameChannelRunDef = value; }
        }

        [DataMember(Order = 22)]
        public List<string> NameChannelLapInRunDef
        {
            get { return _nameChannelLapInRunDef; }
            set { _nameChannelLapInRunDef = value; }
        }

        [DataMember(Order = 23)]
        public List<string> NameChannelCommentDef
        {
            get { return _nameChannelCommentDef; }
            set { _nameChannelCommentDef = value; }
        }

        [DataMember(Order = 24)]
        public List<string> NameChannelTimeDef
        {
            get { return _nameChannelTimeDef; }
            set { _nameChannelTimeDef = value; }
        }

        [DataMember(Order = 25)]
        public List<string> NameChannelDateTimeDef
        {
            get { return _nameChannelDateTimeDef; }
            set { _nameChannelDateTimeDef = value; }
        }



        /// <summary>
        /// Order 38 makes NameChannelTagDef the last member written in the serialized form, even
        /// though it is declared before CommentBox (Order 26).
        /// </summary>
        [DataMember(Order = 38)]
        public List<string> NameChannelTagDef
        {
            get { return _nameChannelTagDef; }
            set { _nameChannelTagDef = value; }
        }

        [DataMember(Order = 26)]
        public List<string> CommentBox
        {
            get { return _commentBox; }
            set { _commentBox = value; }
        }

        [DataMember(Order = 27)]
        public List<string> CommentIn
        {
            get { return _commentIn; }
            set { _commentIn = value; }
        }

        [DataMember(Order = 28)]
        public List<string> CommentOut
        {
            get { return _commentOut; }
            set { _commentOut = value; }
        }

        [DataMember(Order = 29)]
        public List<string> CommentTest
        {
            get { return _commentTest; }
            set { _commentTest = value; }
        }

        [DataMember(Order = 30)]
        public List<IgnoreChannel> IgnoreLapsChannels
        {
            get { return _ignoreLapsChannels; }
            set { _ignoreLapsChannels = value; }
        }

        /// <summary>
        /// The four limits follow the same pattern: null means no value was given, which stays
        /// distinct from a limit of 0.
        /// </summary>
        [DataMember(Order = 31)]
        public double? GlobalHScaleMin { get => _globalHScaleMin; set => _globalHScaleMin = value; }

        [DataMember(Order = 32)]
        public double? GlobalHScaleMax { get => _globalHScaleMax; set => _globalHScaleMax = value; }

        [DataMember(Order = 33)]
        public double? GlobalHScaleTimeMin { get => _globalHScaleTimeMin; set => _globalHScaleTimeMin = value; }

        [DataMember(Order = 34)]
        public double? GlobalHScaleTimeMax { get => _globalHScaleTimeMax; set => _globalHScaleTimeMax = value; }

        [DataMember(Order = 35)]
        public bool GlobalHScaleEnable { get => _globalHScaleEnable; set => _globalHScaleEnable = value; }

        /// <summary>
        /// IsLocked and AskUserToOpenAsReadOnly are stored and serialized as given; nothing in this
        /// class acts on them.
        /// </summary>
        [DataMember(Order = 36)]
        public bool IsLocked { get => _isLocked; set => _isLocked = value; }

        [DataMember(Order = 37)]
        public bool AskUserToOpenAsReadOnly { get => _askUserToOpenAsReadOnly; set => _askUserToOpenAsReadOnly = value; }
    }
}
