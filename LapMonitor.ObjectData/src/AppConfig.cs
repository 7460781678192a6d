/*
 * Holds the application's settings as one mutable object that a property grid can show and edit,
 * XmlSerializer can save and load, and the rest of the program can watch for changes. Most
 * display-related setters compare the new value with the stored one. On a difference they OR a
 * HasChanged bit into a private accumulator. Several setters share one bit, and some settings
 * raise none. Readers inspect ChangedFields after edits, react to the bits set, then call
 * ClearChangedFields, while SetChangedField lets outside code force a bit. Clone makes a copy with
 * its own lists and browser dictionary and no change bits set.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Design;
using Atom.Core.Attributes;
using Atom.Core.Editors;
using Atom.Core;
using LapMonitor.StaticData;

namespace LapMonitor.ObjectData
{
	/// <summary>
	/// The PropertyOrder numbers on the properties are spaced by category: 1–11 for graphics,
	/// 100–102 for secondary sessions, 200–208 for miscellaneous settings and 300–302 for the web
	/// API. Properties marked Browsable(false) stay out of the grid but are still public for code
	/// and serialization.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( PropertySorter ) )]
	public class AppConfig : ICloneable
    {
		#region Nested Typedef

		/// <summary>
		/// Each group bit is a distinct power of two, so several can be ORed into one value. For
		/// example, changing ShowTags and then IgnoreRuns leaves 0x0010 | 0x0100 = 0x0110. Of the
		/// group bits, no setter in this class raises GlobalHScale or RecentFileList; those arrive
		/// only through SetChangedField.
		/// </summary>
		[Flags]
		public enum HasChanged
		{
            /// <summary>
            /// Zero, so ORing it changes nothing, and an accumulator equal to it means no tracked
            /// change. ClearChangedFields resets to it.
            /// </summary>
            Other                                = 0x0000,
            Colors                               = 0x0001,
            ShowNotProcessedPoints               = 0x0002,
            GlobalHScale                         = 0x0004,
            ShowRunBounds                        = 0x0008,
			ShowTags                             = 0x0010,
			AxisType                             = 0x0020,
            TopBar                               = 0x0040,
			ShowGraphLegend                      = 0x0080,
			LapSelection                         = 0x0100,
			RecentFileList                       = 0x0200,
			ShowSecondarySession                 = 0x0400,
			ScaleMode                            = 0x0800,
			LapReportDataUpdateAnomalyDetection  = 0x1000,
			HighligthSecondarySession            = 0x2000,
			// The names the presenters (LapMonitor.Presenters) use: the groups above under their
			// names, and the graph options that no setter of this version raises (only All carries
			// them).
			_ALL                                 = All,
			Nothing                              = Other,
			none                                 = Other,
			/// <summary>
			/// An alias has the same bits as its target, so a test for ProjectConfigPreferences,
			/// TelemetryChanged or GlobalHScale is one and the same test.
			/// </summary>
			ProjectConfigPreferences             = GlobalHScale,
			TelemetryChanged                     = GlobalHScale,
			AlwaysShowLastLap                    = LapSelection,
			Bars                                 = TopBar,
			LegendOption                         = ShowGraphLegend,
			AllSessionForDefaultScale            = ScaleMode,
			LapReportAnomalyDetection            = LapReportDataUpdateAnomalyDetection,
			ProjectBrowserSelectedHighlighted    = HighligthSecondarySession,
			ShowCalibratedValues                 = 0x4000,
			ApplyScale                           = 0x8000,
			SelectedTrendlineRegression          = 0x10000,
			SelectedTrendlineOrder               = 0x20000,
			ReuseAlarmLapSelection               = 0x40000,
            /// <summary>
            /// -1 in two's complement sets all 32 bits, so (value &amp; X) != 0 holds against All
            /// for every X, aliases included.
            /// </summary>
            All                                  = (-1)
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Created once in the constructor and never replaced, because the fields are readonly.
		/// Callers and the serializer fill them through the getters, so the list properties never
		/// return null.
		/// </summary>
		private readonly List<String> _nameChannelAbsoluteLapDef;
        private readonly List<String> _nameChannelRunDef;
        private readonly List<String> _nameChannelLapInRunDef;
        private readonly List<String> _nameChannelCommentDef;
		private readonly List<String> _nameChannelTimeDef;
		private readonly List<String> _nameChannelTagDef;

		/// <summary>
		/// Starts empty rather than null; the CurrentProject setter does accept null, though.
		/// </summary>
		private String	_currentProject		= string.Empty;
		private bool _isNightColorMode = true;
		/// <summary>
		/// Colors are kept as packed ARGB integers, and the Color properties rebuild a Color on
		/// every get.
		/// </summary>
		private int		_warningColorArgb	= Color.Orange.ToArgb();
		private int		_alertColorArgb		= Color.Red.ToArgb();
		private int		_movemeanColorArgb  = Color.Blue.ToArgb();
		/// <summary>
		/// FromArgb(alpha, red, green, blue): fully opaque, red and blue off, green at full.
		/// </summary>
		private int		_defaultColorArgb	= Color.FromArgb( 0xFF, 0x00, 0xFF, 0x00 ).ToArgb();
		private bool	_alwaysShowLastLap	= false;
		private	bool	_showNotProcessedPoints = true;
		private bool	_ignoreRuns			= false;
		private bool	_showRunBounds		= false;
		private bool	_showTags			= true;
		private bool	_isTimeOfTheDayAxis = false;
		private bool	_isTopBarVisible	= true;
		private bool	_isStatusBarVisible = true;
		private bool	_showGraphLegend	= true;
		private bool	_displayLinesOnSecondarySessions	= true;
		private bool	_displayPointsOnSecondarySessions	= false;
		private bool	_highlightSelectedOnSecondarySessions	= false;
		/// <summary>
		/// Has no initializer, so it starts as the AxisType value numbered zero.
		/// </summary>
		private AxisType _axisType;
		private bool	_alertPopupEnabled	= false; 
		private bool	_warningPopupEnabled	= false;
		private readonly List<String> _recentFileList;
		private bool	_useAllSessionsForDefaultScale = false;
        private bool _isSecondaryAlwaysVisibleInGraphLegend = false;
		private bool	_autoLoadLapReport = true;
		/// <summary>
		/// Off by default. The address and port below only shape WebApiHostUrls.
		/// </summary>
		private bool _webApiEnabled = false;
		private String _webApiHostAddress = "localhost";
		private int _webApiHostPort = 9002;
		bool _lapReportDataUpdateAnomalyDetectionEnabled = false;
		/// <summary>
		/// The default is five minutes. The property setter raises anything under 60 to 60.
		/// </summary>
		int _lapReportDataUpdateAnomalyDetectionInterval = 300;			// seconds
		String _mainSessionDataExportPath;
		/// <summary>
		/// Created at declaration. The ProjectBrowsers setter can replace it with another instance.
		/// </summary>
		SerializableDictionary<String, ProjectBrowser> _projectBrowsers = new SerializableDictionary<String, ProjectBrowser>();
		String _currentProjectBrowser;

		/// <summary>
		/// Collects HasChanged bits from the setters and SetChangedField until ClearChangedFields
		/// runs. It starts at zero (Other), and Clone does not copy it.
		/// </summary>
		HasChanged _changedFields;
		String _lastDisplayedChangeLogVersion;

		#endregion

		#region Construction

		/// <summary>
		/// Only the collections need creating here; every scalar field takes its default from its
		/// initializer.
		/// </summary>
		public AppConfig()
		{
			_nameChannelAbsoluteLapDef	= new List<String>();
			_nameChannelRunDef			= new List<String>();
            _nameChannelLapInRunDef     = new List<String>();
            _nameChannelCommentDef      = new List<String>();
            _nameChannelTimeDef			= new List<String>();
			_nameChannelTagDef			= new List<String>();
			_recentFileList				= new List<String>();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The property grid edits this Color form, and XML serialization skips it because of
		/// XmlIgnore. Its hidden Int32 twin, WarningColorArgb, is what gets saved and restored.
		/// Both write the same field and raise the same Colors bit.
		/// </summary>
		[XmlIgnore]
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_WarningColorDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_WarningColorName")]
		[Browsable(true)]
		[PropertyOrder(1)]
		public Color WarningColor
		{
            // Color.FromArgb(int) builds an unnamed color, so what this returns has IsNamedColor
            // false even right after Color.Orange was assigned.
            get { return Color.FromArgb(_warningColorArgb); }
            set
            {
                // Values are compared as ARGB integers rather than Color values. That way,
                // assigning a named color whose ARGB equals the stored one counts as no change and
                // raises no bit, whereas Color equality would tell the named and unnamed forms
                // apart.
                if (_warningColorArgb != value.ToArgb())
                {
					_warningColorArgb = value.ToArgb();
					_changedFields |= HasChanged.Colors;
				}
			}
		}
		
		/// <summary>
		/// Browsable(false) keeps it out of the grid. Being public, read-write and not XmlIgnore,
		/// it is written by XmlSerializer. Assigning it during load goes through the same change
		/// check, so a freshly loaded instance whose saved color differs from the default already
		/// carries the Colors bit.
		/// </summary>
		[Browsable( false )]
		public Int32 WarningColorArgb
		{
			get { return( _warningColorArgb ); }
			set
			{
				if ( _warningColorArgb != value )
				{
					_warningColorArgb = value;
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		[XmlIgnore]
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_AlertColorDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_AlertColorName")]
		[Browsable(true)]
		[PropertyOrder(2)]
		public Color AlertColor
		{
			get { return Color.FromArgb( _alertColorArgb ); }
			set
			{
				if ( _alertColorArgb != value.ToArgb() )
				{
					_alertColorArgb = value.ToArgb();
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		/// <summary>
		/// Same pattern as WarningColorArgb. XmlSerializer takes the element name from the property
		/// name as written, so renaming this property changes which element saved files must hold.
		/// </summary>
		[Browsable( false )]
		public Int32 AlertColorArg
		{
			get { return( _alertColorArgb ); }
			set
			{
				if ( _alertColorArgb != value )
				{
					_alertColorArgb = value;
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		[XmlIgnore]
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_MoveMeanColorDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_MoveMeanColorName")]
		[Browsable(true)]
		[PropertyOrder(3)]
		public Color MoveMeanColor
		{
			get { return Color.FromArgb( _movemeanColorArgb ); }
			set
			{
				if ( _movemeanColorArgb != value.ToArgb() )
				{
					_movemeanColorArgb = value.ToArgb();
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		[Browsable( false )]
		public Int32 MoveMeanColorArg
		{
			get { return( _movemeanColorArgb ); }
			set
			{
				if ( _movemeanColorArgb != value )
				{
					_movemeanColorArgb = value;
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		[XmlIgnore]
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_DefaultColorDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_DefaultColorName")]
		[Browsable(true)]
		[PropertyOrder(4)]
		public Color DefaultColor
		{
			get { return Color.FromArgb( _defaultColorArgb ); }
			set
			{
				if ( _defaultColorArgb != value.ToArgb() )
				{
					_defaultColorArgb = value.ToArgb();
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		[Browsable( false )]
		public Int32 DefaultColorArgb
		{
			get { return( _defaultColorArgb ); }
			set
			{
				if ( _defaultColorArgb != value )
				{
					_defaultColorArgb = value;
					_changedFields |= HasChanged.Colors;
				}
			}
		}

		/// <summary>
		/// The display setters from here on mostly follow one rule: they write and raise their bit
		/// only when the value really differs. Reassigning the current value leaves ChangedFields
		/// untouched.
		/// </summary>
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_ShowNotProcessedPointsDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_ShowNotProcessedPointsName")]
		[Browsable(true)]
		[PropertyOrder(5)]
		public bool ShowNotProcessedPoints
		{
			get { return _showNotProcessedPoints; }
			set
			{
				if ( _showNotProcessedPoints != value )
				{
					_showNotProcessedPoints = value;
					_changedFields |= HasChanged.ShowNotProcessedPoints;
				}
			}
		}

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_ShowRunsDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_ShowRunsName")]
		[Browsable(true)]
		[PropertyOrder(6)]
        public bool ShowRunBounds
        {
			get { return _showRunBounds; }
            set
            {
                if ( _showRunBounds != value )
                {
                    _showRunBounds = value;
                    _changedFields |= HasChanged.ShowRunBounds;
                }
            }
        }

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_ShowTagsDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_ShowTagsName")]
		[Browsable(true)]
		[PropertyOrder(7)]
		public bool ShowTags
        {
			get { return _showTags; }
            set
            {
                if ( _showTags != value )
                {
                    _showTags = value;
                    _changedFields |= HasChanged.ShowTags;
                }
            }
        }

		/// <summary>
		/// Hidden from the grid but still saved. It shares the AxisType bit with the AxisType
		/// property, and Clone uses it to override the copied axis type.
		/// </summary>
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_TimeOfTheDayAxisDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_TimeOfTheDayAxisName")]
		[Browsable(false)]
		[PropertyOrder(8)]
		public bool IsTimeOfTheDayAxis
		{
			get { return _isTimeOfTheDayAxis; }
			set
			{
				if ( _isTimeOfTheDayAxis != value )
				{
					_isTimeOfTheDayAxis = value;
					_changedFields |= HasChanged.AxisType;
				}
			}
		}

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_ShowGraphLegendsDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_ShowGraphLegendsName")]
		[Browsable(true)]
		[PropertyOrder(9)]
		public bool ShowGraphLegend
		{
			get { return _showGraphLegend; }
			set
			{
				if ( _showGraphLegend != value )
				{
					_showGraphLegend = value;
					_changedFields |= HasChanged.ShowGraphLegend;
				}
			}
		}

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_AxisTypeDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_AxisTypeName")]
		[Browsable(true)]
		[PropertyOrder(10)]
		public AxisType AxisType
		{
			get { return _axisType; }
			set
			{
				if ( _axisType != value )
				{
					_axisType = value;
					// Shares the AxisType bit with IsTimeOfTheDayAxis, so that bit alone does not
					// say which of the two changed.
					_changedFields |= HasChanged.AxisType;
				}
			}
		}

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryGraphic")]
		[DescriptionLocalized(typeof(LocalRes), "Config_UseAllSessionsForDefaultScaleDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_UseAllSessionsForDefaultScaleName")]
		[Browsable(true)]
		[PropertyOrder(11)]
        public bool UseAllSessionsForDefaultScale
        {
			get { return _useAllSessionsForDefaultScale; }
            set
            {
                if ( _useAllSessionsForDefaultScale != value )
                {
					_useAllSessionsForDefaultScale = value;
					// Raises ScaleMode, which the presenters also test as
					// AllSessionForDefaultScale.
					_changedFields |= HasChanged.ScaleMode;
				}
            }
        }

		// **********************************************************************

        [CategoryLocalized( typeof( LocalRes ), "Config_CategorySecondarySessions" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_DisplayPointsOnSecondarySessionsDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_DisplayPointsOnSecondarySessionsName" )]
		[Browsable( true )]
		[PropertyOrder( 100 )]
		public Boolean DisplayPointsOnSecondarySessions 
		{
			get { return _displayPointsOnSecondarySessions; }
			set 
			{
				// There is no equality check here, so every assignment, even of the current value,
				// raises ShowSecondarySession. That bit is shared with
				// DisplayLinesOnSecondarySessions.
				_displayPointsOnSecondarySessions = value; 
				_changedFields |= HasChanged.ShowSecondarySession;
			}
		}

        // **********************************************************************

        [CategoryLocalized( typeof( LocalRes ), "Config_CategorySecondarySessions" )]
        [DescriptionLocalized( typeof( LocalRes ), "Config_DisplayLinesOnSecondarySessionsDescription" )]
        [DisplayNameLocalized( typeof( LocalRes ), "Config_DisplayLinesOnSecondarySessionsName" )]
        [Browsable( true )]
		[PropertyOrder( 101 )]
        public Boolean DisplayLinesOnSecondarySessions
        {
            get { return _displayLinesOnSecondarySessions; }
            set
            {
                _displayLinesOnSecondarySessions = value;
                _changedFields |= HasChanged.ShowSecondarySession;
            }
        }
        
        // **********************************************************************

        [CategoryLocalized( typeof( LocalRes ), "Config_CategorySecondarySessions" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_HighlightSelectedOnSecondarySessionsDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_HighlightSelectedOnSecondarySessionsName" )]
		[PropertyOrder( 102 )]
		[Browsable( true )]
		public Boolean HighlightSelectedOnSecondarySessions 
		{
			get { return _highlightSelectedOnSecondarySessions; }
			set 
			{
				_highlightSelectedOnSecondarySessions = value; 
				// Also unconditional, but it raises its own HighligthSecondarySession bit rather
				// than ShowSecondarySession.
				_changedFields |= HasChanged.HighligthSecondarySession;
			}
		}

		// **********************************************************************
		
		[CategoryLocalized(typeof(LocalRes), "Config_CategoryMisc")]
        [Description("True, to load automatically the lap report file when it is modified")]
        [DisplayName("Auto load lap report")]
		[PropertyOrder(200)]
		[Browsable(true)]
		public bool AutoLoadLapReport
		{
			get { return _autoLoadLapReport; }
			set
			{
				// Raises no HasChanged bit, so watchers of ChangedFields do not see edits to this
				// setting. The same holds for CurrentProject, both popup switches and the three
				// web API settings.
				_autoLoadLapReport = value;
			}
		}

		[CategoryLocalized(typeof(LocalRes), "Config_CategoryMisc")]
		[DescriptionLocalized(typeof(LocalRes), "Config_AlwaysShowLastLapDescription")]
		[DisplayNameLocalized(typeof(LocalRes), "Config_AlwaysShowLastLapName")]
		[PropertyOrder(201)]
		[Browsable(true)]
		public bool AlwaysShowLastLap
		{
			get { return _alwaysShowLastLap; }
			set
			{
				if ( _alwaysShowLastLap != value )
				{
					_alwaysShowLastLap = value;
					// Shares LapSelection with IgnoreRuns, so a reader that sees that bit cannot
					// tell which of the two changed.
					_changedFields |= HasChanged.LapSelection;
				}
			}
		}

		// **********************************************************************

		[Editor( "LapMonitor.StaticData.HmrFileEditor, LapMonitor.StaticData", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_CurrentProjectDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_CurrentProjectName" )]
		[PropertyOrder( 202 )]
		[Browsable( true )]
		public String CurrentProject
		{
			get { return _currentProject; }
			set { _currentProject = value; }
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_LanguageDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_LanguageName" )]
		[PropertyOrder( 203 )]
		[Browsable( false )]
		[Editor( "Atom.Core.Editors.LanguagetEditor, Atom.Core", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public LanguageApp Language
		{
			// Fixed at English, with no setter and no backing field. XmlSerializer skips get-only
			// properties that are not collections, so it is never saved.
			get { return( LanguageApp.English ); }
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_IgnoreRunsDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_IgnoreRunsName" )]
		[PropertyOrder( 204 )]
		[Browsable( true )]
		public Boolean IgnoreRuns
		{
			get { return _ignoreRuns; }
			set 
			{
				if ( _ignoreRuns != value )
				{
					_ignoreRuns = value;
					_changedFields |= HasChanged.LapSelection;
				}
			}
		}

		// **********************************************************************
		
		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_AlertPopupEnabledDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_AlertPopupEnabledName" )]
		[PropertyOrder( 205 )]
		[Browsable( true )]
		public Boolean AlertPopupEnabled 
		{
			get { return _alertPopupEnabled; }
			set { _alertPopupEnabled = value; }
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_WarningPopupEnabledDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_WarningPopupEnabledName" )]
		[PropertyOrder( 206 )]
		[Browsable( true )]
		public Boolean WarningPopupEnabled 
		{
			get { return _warningPopupEnabled; }
			set { _warningPopupEnabled = value; }
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_LapReportDataUpdateAnomalyDetectionEnabledDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_LapReportDataUpdateAnomalyDetectionEnabledName" )]
		[PropertyOrder( 207 )]
		[Browsable( true )]
		public Boolean LapReportDataUpdateAnomalyDetectionEnabled
		{
			get { return _lapReportDataUpdateAnomalyDetectionEnabled; }
			set 
			{ 
				if ( _lapReportDataUpdateAnomalyDetectionEnabled != value )
				{
					_lapReportDataUpdateAnomalyDetectionEnabled = value;
					_changedFields |= HasChanged.LapReportDataUpdateAnomalyDetection;
				}
			}
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategoryMisc" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_LapReportDataUpdateAnomalyDetectionIntervalDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_LapReportDataUpdateAnomalyDetectionIntervalName" )]
		[PropertyOrder( 208 )]
		[Browsable( true )]
		public Int32 LapReportDataUpdateAnomalyDetectionInterval
		{
			get { return _lapReportDataUpdateAnomalyDetectionInterval; }
			set 
			{ 
				// The comparison uses the raw value before clamping. From 300, setting 10 stores
				// 60 and raises the bit. From 60, setting 30 also passes the check, stores 60
				// again and raises the bit, though the stored value did not change.
				if ( _lapReportDataUpdateAnomalyDetectionInterval != value )
				{
					// A floor of 60 seconds: any smaller request, zero or negative included,
					// becomes 60.
					if ( value < 60 )
					{
						value = 60;
					}
					_lapReportDataUpdateAnomalyDetectionInterval = value;
					_changedFields |= HasChanged.LapReportDataUpdateAnomalyDetection;
				}
			}
		}

		// **********************************************************************

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		[CategoryLocalized( typeof( LocalRes ), "Config_CategorySpecialChannels" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelAbsoluteLapDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelAbsoluteLapDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelAbsoluteLapDef
        {
            // Get-only, so the list itself is the setting and callers edit it in place. In-place
            // edits raise no change bit. On load, XmlSerializer adds items to a get-only
            // collection through its getter, which works because the constructor already created
            // the list.
            get { return( _nameChannelAbsoluteLapDef ); }
        }

        // **********************************************************************

        [CategoryLocalized( typeof( LocalRes ), "Config_CategorySpecialChannels" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelRunDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelRunDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelRunDef
		{
			// Like the other channel-name lists, its reference cannot change but its contents can.
			// Clone copies its items into the copy's own list.
			get { return( _nameChannelRunDef ); }
		}

        // **********************************************************************

        [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelLapInRunDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelLapInRunDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelLapInRunDef
        {
            get { return( _nameChannelLapInRunDef ); }
        }

        // **********************************************************************
        
        [CategoryLocalized(typeof(LocalRes), "Config_CategorySpecialChannels")]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelCommentDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelCommentDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelCommentDef
        {
            get { return( _nameChannelCommentDef ); }
        }

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategorySpecialChannels" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelTimeDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelTimeDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelTimeDef
		{
			get { return( _nameChannelTimeDef ); }
		}

		// **********************************************************************

		[CategoryLocalized( typeof( LocalRes ), "Config_CategorySpecialChannels" )]
		[DescriptionLocalized( typeof( LocalRes ), "Config_ChannelTagDefDescription" )]
		[DisplayNameLocalized( typeof( LocalRes ), "Config_ChannelTagDefName" )]
		[Editor( "System.Windows.Forms.Design.StringCollectionEditor, " +
				 " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
		   "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable( false )]
		public List<String> NameChannelTagDef
		{
			get { return( _nameChannelTagDef ); }
		}

		// **********************************************************************

        [Browsable(false)]
		public bool IsTopBarVisible
        {
			get { return _isTopBarVisible; }
            set
            {
                if ( _isTopBarVisible != value )
                {
                    _isTopBarVisible = value;
                    // TopBar is shared with IsStatusBarVisible below, so one bit stands for either
                    // bar.
                    _changedFields |= HasChanged.TopBar;
                }
            }
        }

        [Browsable(false)]
		public bool IsStatusBarVisible
        {
			get { return _isStatusBarVisible; }
            set
            {
                if ( _isStatusBarVisible != value )
                {
                    _isStatusBarVisible = value;
                    _changedFields |= HasChanged.TopBar;
                }
            }
        }

        [Browsable(false)]
		public List<String> RecentFileList
		{
			// Has no setter and no change bit of its own. Edits made to the list in place are not
			// tracked, and HasChanged.RecentFileList is raised only through SetChangedField.
			get { return _recentFileList; }
		}

		[Browsable(false)]
		public SerializableDictionary<String, ProjectBrowser> ProjectBrowsers
		{
			get { return _projectBrowsers; }
			// Stores the assigned instance itself, so later changes made through other references
			// to that dictionary show here too.
			set { _projectBrowsers = value; }
		}

		[Browsable(false)]
		public String CurrentProjectBrowser
		{ 
			get { return _currentProjectBrowser; }
			set { _currentProjectBrowser = value; }
		}
		
		[Browsable(false)]
		public HasChanged ChangedFields
		{
			// No setter, and XmlSerializer skips get-only properties that are not collections, so
			// change bits never reach saved files.
			get { return _changedFields; }
		}

		[Description( "Enable the web API server." )]
		[Category( "Web API" )]
		[DisplayName( "Enabled web API" )]
		[PropertyOrder( 300 )]
		[Browsable( true )]
		public bool WebApiEnabled
		{
			get { return _webApiEnabled; }
			set { _webApiEnabled = value; }
		}

		[Description( "The web API server host address. Set it to 'localhost' to access the API only from the local computer. Set it to '*' to access the API from any computer. In this case you have to run this command in a Dos cmd as administrator. netsh http add urlacl http://*:9002/ user = Everyone" )]
		[Category( "Web API" )]
		[DisplayName( "Web API host address" )]
		[PropertyOrder( 301 )]
		[Browsable( true )]
		public String WebApiHostAddress
		{
			get { return _webApiHostAddress; }
			set { _webApiHostAddress = value; }
		}

		[Description( "The web API server host port." )]
		[Category( "Web API" )]
		[DisplayName( "Web API host port" )]
		[PropertyOrder( 302 )]
		[Browsable( true )]
		public int WebApiHostPort
		{
			get { return _webApiHostPort; }
			set
			{
				// Zero and negative ports are dropped silently, and the previous value stays (9002
				// by default).
				if ( value <= 0 ) return;
				_webApiHostPort = value;
			}
		}

		[Browsable( false )]
		public String WebApiHostUrls => "http://" + _webApiHostAddress + ":" + _webApiHostPort;

		[Browsable( false )]
		public int WebApiMiniutePeriodBeforeDelete { get; set; } = 60;

		[Browsable(false)]
		public String LastDisplayedChangeLogVersion
		{
			get { return _lastDisplayedChangeLogVersion; }
			set { _lastDisplayedChangeLogVersion = value; }
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Builds a fresh instance, then assigns its fields directly, so no setter runs and the
		/// copy starts with no change bits. Every field except the change accumulator is carried
		/// over. The lists are new instances holding the same strings, and the browser dictionary
		/// is new but holds the same entry values.
		/// </summary>
		public Object Clone()
		{
			AppConfig cloned = new AppConfig();

			cloned._currentProject				= _currentProject;
			cloned._isNightColorMode			= _isNightColorMode;
			cloned._alertColorArgb				= _alertColorArgb;
			cloned._warningColorArgb			= _warningColorArgb;
			cloned._movemeanColorArgb			= _movemeanColorArgb;
			cloned._defaultColorArgb			= _defaultColorArgb;
			cloned._alwaysShowLastLap			= _alwaysShowLastLap;
			cloned._showNotProcessedPoints		= _showNotProcessedPoints;
			
			// AddRange fills the lists the constructor created. The readonly fields of the copy
			// cannot be pointed at the source lists from here, and filling separate lists keeps
			// in-place edits on one config out of the other.
			cloned._nameChannelAbsoluteLapDef.AddRange( _nameChannelAbsoluteLapDef );
            cloned._nameChannelCommentDef.AddRange( _nameChannelCommentDef );
            cloned._nameChannelLapInRunDef.AddRange( _nameChannelLapInRunDef );
			cloned._nameChannelRunDef.AddRange( _nameChannelRunDef );
			cloned._nameChannelTimeDef.AddRange( _nameChannelTimeDef );
			cloned._nameChannelTagDef.AddRange( _nameChannelTagDef );

			cloned._ignoreRuns					= _ignoreRuns;
			cloned._showRunBounds				= _showRunBounds;
			cloned._showTags					= _showTags;
			cloned._isTimeOfTheDayAxis			= _isTimeOfTheDayAxis;
			cloned._isTopBarVisible				= _isTopBarVisible;
			cloned._isStatusBarVisible			= _isStatusBarVisible;
			cloned._recentFileList.AddRange( _recentFileList );
			cloned._showGraphLegend				= _showGraphLegend;
			cloned._displayLinesOnSecondarySessions = _displayLinesOnSecondarySessions;
			cloned._displayPointsOnSecondarySessions = _displayPointsOnSecondarySessions;
			cloned._highlightSelectedOnSecondarySessions = _highlightSelectedOnSecondarySessions;
			cloned._axisType					= _axisType;
			// When the time-of-day flag is set, the copy's axis type is forced to
			// XMilliSecondFromFileBorn, whatever the source held. The source keeps its own value,
			// so source and copy can differ on AxisType.
			if ( cloned._isTimeOfTheDayAxis )
			{
				cloned._axisType				= AxisType.XMilliSecondFromFileBorn;
			}
			cloned._alertPopupEnabled			= _alertPopupEnabled;
			cloned._warningPopupEnabled			= _warningPopupEnabled;
			cloned._lapReportDataUpdateAnomalyDetectionEnabled = _lapReportDataUpdateAnomalyDetectionEnabled;
			cloned._lapReportDataUpdateAnomalyDetectionInterval = _lapReportDataUpdateAnomalyDetectionInterval;

			cloned._mainSessionDataExportPath	= _mainSessionDataExportPath;
			// Entries are copied one at a time with Add. The keys come from a dictionary, so no
			// duplicate key can arise.
			foreach ( var entry in _projectBrowsers )
			{
				cloned._projectBrowsers.Add( entry.Key, entry.Value );
			}
			cloned._currentProjectBrowser		= _currentProjectBrowser;
			cloned._useAllSessionsForDefaultScale = _useAllSessionsForDefaultScale;
			cloned._autoLoadLapReport			= _autoLoadLapReport;
			cloned._isSecondaryAlwaysVisibleInGraphLegend = _isSecondaryAlwaysVisibleInGraphLegend;
			cloned._webApiEnabled				= _webApiEnabled;
			cloned._webApiHostAddress			= _webApiHostAddress;
			cloned._webApiHostPort				= _webApiHostPort;
			// Copied through the auto-property, because its backing field cannot be named.
			cloned.WebApiMiniutePeriodBeforeDelete = WebApiMiniutePeriodBeforeDelete;

			cloned._lastDisplayedChangeLogVersion = _lastDisplayedChangeLogVersion;

			return cloned;
		}

		/// <summary>
		/// Resets to Other, which is zero. Call it after handling the bits so the next round of
		/// edits starts from nothing.
		/// </summary>
		public void ClearChangedFields()
		{
			_changedFields = HasChanged.Other;
		}

		/// <summary>
		/// ORs the given bits in without clearing, so repeated calls build up. Passing All marks
		/// every bit, and passing Other does nothing.
		/// </summary>
		public void SetChangedField( HasChanged field )
		{
			_changedFields |= field;
		}

		#endregion
	}
}
