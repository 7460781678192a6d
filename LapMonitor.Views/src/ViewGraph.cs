/*
 * Shows alarm data as curves on a ZedGraph pane, with a separate legend control laid over it, and
 * keeps per-window and per-alarm display settings in a persistence object. The presenter calls
 * DrawAlarm and DrawSecondaryAlarm to add curves, then DefineScale to set the axes, and wraps
 * batches in BeginUpdate and EndUpdate. Each curve kind has its own dictionary keyed by alarm id,
 * and these dictionaries mirror the pane's CurveList; the visibility, recolouring, removal and
 * range code all walk them. Pane work is wrapped in a MethodInvoker handed to InvokeMethode or
 * InvokeMethodeAsync. Most legend events write into _persistenceData.ListAlarm and then either
 * restyle curves directly or start a presenter refresh and layout save on a worker task. Drawing
 * order comes from a numeric label prefix that RefreshGraph sorts on.
 */
namespace LapMonitor.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Atom.Core;
    using Atom.Core.EventArguments;
    using Atom.Core.Persistence;
    using Atom.Mvp;
    using Atom.Mvp.Form.Controls;
    using Atom.Mvp.Form.Themes;
    using DevExpress.XtraTreeList.Nodes;
    using LapMonitor.IViews;
    using LapMonitor.ObjectData;
    using LapMonitor.StaticData;
    using LapMonitor.Views.Controls;
    using ZedGraph;
    using AxisType = LapMonitor.StaticData.AxisType;

    /// <summary>
    ///     View for Graph managment.
    /// </summary>
    /// <seealso cref="IViewGraph" />
    public class ViewGraph : ViewGraphDesigner, IViewGraph
    {
        #region Constants

        /// <summary>
        /// Line widths in pixels before DPI correction. SetCurveProperties and HighlightCurve
        /// multiply only widths above LineWidthNormal by the DPI correction. For example, at a
        /// correction of 1.5 a selected line of 5 is drawn 7.5 wide, while a normal line stays at
        /// 1.
        /// </summary>
        private const int LineWidthNormal = 1;
        private const int LineWidthSelected = 5;
        private const int LineWidthTrendline = 2;
        /// <summary>
        /// Base font sizes in points for axis titles, lap tags and run bound labels. They are
        /// always multiplied by GetFontScaleFactor, either when a label is created or when
        /// Graph_Resize sees the pane scale change.
        /// </summary>
        private const int TitleTextSize = 11;
        private const int TagsTextSize = 11;
        private const int RunBoundsTextSize = 11;
        #endregion

        #region Fields

        /// <summary>
        /// Each of these dictionaries maps an alarm id to the single curve of one kind for that
        /// alarm. The same CurveItem also sits in the pane's CurveList, so curves are added through
        /// CreateCurve and removed through RemoveCurve to keep both sides in step. Visibility,
        /// colour and range code read the dictionaries, not the pane.
        /// </summary>
        private readonly Dictionary<Guid, CurveItem> _normalCurveList;
        private readonly Dictionary<Guid, CurveItem> _movemeanCurveList;
        private readonly Dictionary<Guid, CurveItem> _movemeanMinCurveList;
        private readonly Dictionary<Guid, CurveItem> _movemeanMaxCurveList;
        private readonly Dictionary<Guid, CurveItem> _warningCurveList;
        private readonly Dictionary<Guid, CurveItem> _minRangeWarningCurveList;
        private readonly Dictionary<Guid, CurveItem> _maxRangeWarningCurveList;
        private readonly Dictionary<Guid, CurveItem> _alertCurveList;
        private readonly Dictionary<Guid, CurveItem> _minRangeAlertCurveList;
        private readonly Dictionary<Guid, CurveItem> _maxRangeAlertCurveList;
        private readonly Dictionary<Guid, CurveItem> _linearRegressionNormal;
        private readonly Dictionary<Guid, CurveItem> _linearRegressionAlert;
        private readonly Dictionary<Guid, CurveItem> _linearRegressionWarning;
        private readonly Dictionary<Guid, CurveItem> _zoneWarnBottomCurves;
        private readonly Dictionary<Guid, CurveItem> _zoneWarnTopCurves;
        private readonly Dictionary<Guid, CurveItem> _zoneAlertBottomCurves;
        private readonly Dictionary<Guid, CurveItem> _zoneAlertTopCurves;
        private readonly Dictionary<Guid, CurveItem> _trendlineCurves;
        /// <summary>
        /// The outer key is the session index given to DrawSecondaryAlarm and the inner key is the
        /// alarm id. GetSecondarySessionCurveList creates inner dictionaries on demand, and
        /// ClearSecondarySessionCurveList empties them.
        /// </summary>
        private readonly Dictionary<int, Dictionary<Guid, CurveItem>> _secondarySessionCurveList;
        private readonly Dictionary<Guid, CurveItem> _notProcessedPointsList;
        /// <summary>
        /// Name of each alarm drawn so far, filled by AddCurveTolegend. Only the first name seen
        /// for an id is stored, and later draws with another name leave it unchanged.
        /// </summary>
        private readonly Dictionary<Guid, string> _alarmNameList;
        /// <summary>
        /// Text objects created by DrawLapTags, two for each tag: the lap number (Tag 0) and the
        /// rotated title (Tag 1). They also sit in the pane's GraphObjList. Graph_ZoomEvent
        /// repositions them and Graph_Resize resizes them through this list.
        /// </summary>
        private readonly List<TextObj> _lapTags;
        /// <summary>
        /// Vertical run bound lines, keyed by the run key from DrawRunBounds. DrawRunBounds looks
        /// up these values in the pane's CurveList to remove the old lines before drawing new ones.
        /// </summary>
        private readonly Dictionary<int, CurveItem> _runBoundsCurveList;
        /// <summary>
        /// Run bound labels (Tag 2). DrawRunBounds keeps them here so it can find and remove them,
        /// and Graph_Resize can resize them.
        /// </summary>
        private readonly List<TextObj> _runBoundsTextList;
        /// <summary>
        /// Records whether each alarm was drawn as an XY graph. DrawNormalCurve keeps the first
        /// value it sees for an id until ClearGraph runs or the alarm is removed. HaveOneXyGraph
        /// reads every value, and SetNormalCurveProperties needs the entry to exist.
        /// </summary>
        private readonly Dictionary<Guid, bool> _isXyGraph;
        /// <summary>
        /// Channel names for the axis titles. AddAxisTitle fills this on every DrawAlarm and
        /// DefineScale joins the names. Only ClearGraph and ReleaseMemory empty it.
        /// </summary>
        private readonly Dictionary<int, List<string>> _axisTitleList;
        /// <summary>
        /// Base sizes for the axis title and scale fonts, fixed in the constructor. Both start from
        /// TitleTextSize, and Graph_Resize multiplies them by the current font scale factor.
        /// </summary>
        private readonly float _titleFontSize;
        private readonly float _scaleFontSize;
        /// <summary>
        /// Extra context menu entry. It is built once in the constructor and inserted at the top of
        /// the ZedGraph menu each time Graph_ContextMenuBuilder runs.
        /// </summary>
        private readonly ToolStripMenuItem _menuCopyWithLegend;

        /// <summary>
        /// Colours used by the Draw helpers for new curves. ChangeMoveMeanColor, ChangeAlertColor
        /// and ChangeWarningColor update both these fields and the curves already drawn.
        /// </summary>
        private Color _moveMeanPointColor = Color.Blue;
        private Color _warningPointColor = Color.Orange;
        private Color _alertPointColor = Color.Red;
        /// <summary>
        /// GetDefaultColor returns this colour when neither the caller nor the persisted alarm
        /// supplies one. SetColorInformations replaces it without repainting curves that already
        /// exist.
        /// </summary>
        private Color _defaultColor = Color.FromArgb(255, 0, 255, 0); // Vert fluo

        /// <summary>
        /// Per-window settings plus one entry per alarm in ListAlarm. LoadOptions replaces the
        /// whole object and SaveOptions returns it. Most legend handlers write into it before
        /// asking the presenter to save the layout.
        /// </summary>
        private GraphFormPersistenceData _persistenceData;
        /// <summary>
        /// Global horizontal bounds passed to GraphHelper.DefineScaleX; null means no bound was
        /// given. SetGlobalHScale compares new input against these fields before doing any work.
        /// </summary>
        private double? _globalHScaleMin;
        private double? _globalHScaleMax;
        private bool _globalHScaleEnable;
        /// <summary>
        /// Run bounds are drawn when this flag, set by SetRunBoundsVisible, is true or when the
        /// persisted IsRunBoundsVisible toggled from the legend is true. DrawRunBounds and
        /// Graph_ZoomEvent both test the pair.
        /// </summary>
        private bool _isRunBoundsVisible;
        private bool _isTagsVisible;
        private bool _isTimeOfTheDayAxis;
        private bool _isLegendVisible;
        /// <summary>
        /// The stored axis type and an optional override. The AxisType getter returns the override
        /// whenever it is not None.
        /// </summary>
        private AxisType _axisType;
        private AxisType _axisTypeOverride;
        private bool _useAllSessionsForDefaultScale;
        /// <summary>
        /// Set by the worker task in LegendItemStyleChanged around Presenter.Refresh and read by
        /// DefineScale, which returns early while the flag is true. It is written off the UI
        /// thread.
        /// </summary>
        private bool _isRefreshingStyle;

        // Auto Screale
        private double maxScaleX = double.MinValue;
        /// <summary>
        /// Data extents of the visible curves. DefineRangeLimit rewrites them before each scale
        /// computation. They start at opposite extremes (max at MinValue, min at MaxValue) so the
        /// first real value replaces them, and they stay that way when no curve is visible.
        /// </summary>
        private double maxScaleY = double.MinValue;
        private double minScaleX = double.MaxValue;
        private double minScaleY = double.MaxValue;

        // Y2 Auto Screale
        private double maxScaleY2 = double.MinValue;
        /// <summary>
        /// The same extents for curves plotted on the right (Y2) axis.
        /// </summary>
        private double minScaleY2 = double.MaxValue;

        /// <summary>
        /// DefineRangeLimit sets these when at least one visible curve uses the axis. DefineScale
        /// hides an axis with no visible curve and switches to two-colour axes when both are in
        /// use.
        /// </summary>
        private bool _hasYAxis;
        private bool _hasY2Axis;
        /// <summary>
        /// The pane scale factor last applied to the fonts. Graph_Resize compares a fresh
        /// CalcScaleFactor against it, and GetFontScaleFactor derives the font multiplier from it.
        /// </summary>
        private float _scaleFactor;
        /// <summary>
        /// Global switch from SetNotProcessedPointsVisible. The legend handlers combine it with
        /// each alarm's own masks whenever they recompute the visibility of not processed points.
        /// </summary>
        private bool _showNotProcessedPoints = true;
        /// <summary>
        /// Set by SetLocked. AtomZedGraph1_DragEnter refuses drops while it is true.
        /// </summary>
        private bool _isLocked;
        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ViewGraph" /> class.
        /// </summary>
        public ViewGraph()
        {
            // InitializeComponent creates graph and legendControl, and every following statement
            // dereferences them, so it must run first.
            this.InitializeComponent();

            this.ActivateRenameCopyPasteMenuOnTabPage = true;

            // An empty persistence object is used until LoadOptions replaces it, so DrawAlarm can
            // add alarm entries before any layout is loaded.
            this._persistenceData = new GraphFormPersistenceData();

            // Normal alert zone
            this._normalCurveList = new Dictionary<Guid, CurveItem>();
            this._alertCurveList = new Dictionary<Guid, CurveItem>();

            // Threshold card
            this._maxRangeAlertCurveList = new Dictionary<Guid, CurveItem>();
            this._maxRangeWarningCurveList = new Dictionary<Guid, CurveItem>();
            this._minRangeAlertCurveList = new Dictionary<Guid, CurveItem>();
            this._minRangeWarningCurveList = new Dictionary<Guid, CurveItem>();

            // MeanMove alerting zone
            this._movemeanCurveList = new Dictionary<Guid, CurveItem>();
            this._movemeanMaxCurveList = new Dictionary<Guid, CurveItem>();
            this._movemeanMinCurveList = new Dictionary<Guid, CurveItem>();

            // Normal warning zone
            this._warningCurveList = new Dictionary<Guid, CurveItem>();

            // Regression Linear
            this._linearRegressionAlert = new Dictionary<Guid, CurveItem>();
            this._linearRegressionNormal = new Dictionary<Guid, CurveItem>();
            this._linearRegressionWarning = new Dictionary<Guid, CurveItem>();

            // Zones
            this._zoneWarnBottomCurves = new Dictionary<Guid, CurveItem>();
            this._zoneWarnTopCurves = new Dictionary<Guid, CurveItem>();
            this._zoneAlertBottomCurves = new Dictionary<Guid, CurveItem>();
            this._zoneAlertTopCurves = new Dictionary<Guid, CurveItem>();

            // Secondary session
            this._secondarySessionCurveList = new Dictionary<int, Dictionary<Guid, CurveItem>>();

            // Trendline
            this._trendlineCurves = new Dictionary<Guid, CurveItem>();

            // Normal zone without moveMean zone
            this._notProcessedPointsList = new Dictionary<Guid, CurveItem>();
            this._alarmNameList = new Dictionary<Guid, string>();

            // Lap tags
            this._lapTags = new List<TextObj>();

            // Run Bounds
            this._runBoundsCurveList = new Dictionary<int, CurveItem>();
            this._runBoundsTextList = new List<TextObj>();

            // Xy Axis
            this._isXyGraph = new Dictionary<Guid, bool>();

            // Axis title
            this._axisTitleList = new Dictionary<int, List<string>>();

            // Graph
            this.graph.ZedGraph.IsShowPointValues = true;
            // The built-in ZedGraph legend and title are hidden, and the separate legendControl
            // lists the curves instead. IsShowPointValues, set just above, makes ZedGraph raise
            // PointValueEvent, which Graph_PointValueEvent handles.
            this.graph.ZedGraph.GraphPane.Legend.IsVisible = false;
            this.graph.TitleIsVisible = false;
            this.graph.ZedGraph.GraphPane.XAxis.MinorTic.IsAllTics = false;
            this.graph.ZedGraph.GraphPane.YAxis.MinorTic.IsAllTics = false;
            this.graph.ZedGraph.GraphPane.Y2Axis.MinorTic.IsAllTics = false;
            this.graph.ZedGraph.GraphPane.XAxis.MinorGrid.IsVisible = false;
            this.graph.ZedGraph.GraphPane.YAxis.MinorGrid.IsVisible = false;
            this.graph.ZedGraph.GraphPane.Y2Axis.MinorGrid.IsVisible = false;
            this.graph.ZedGraph.GraphPane.Margin.Bottom = 3;
            this.graph.ZedGraph.GraphPane.Margin.Left = 3;
            this.graph.ZedGraph.GraphPane.Margin.Right = 3;
            this.graph.ZedGraph.GraphPane.Margin.Top = 8;
            // Title and scale fonts both start from TitleTextSize. The three axes share one size,
            // so Graph_Resize can update them together.
            this._titleFontSize = TitleTextSize;
            this.graph.ZedGraph.GraphPane.XAxis.Title.FontSpec.Size = this._titleFontSize;
            this.graph.ZedGraph.GraphPane.YAxis.Title.FontSpec.Size = this._titleFontSize;
            this.graph.ZedGraph.GraphPane.Y2Axis.Title.FontSpec.Size = this._titleFontSize;
            this._scaleFontSize = TitleTextSize;

            // Graph zoom
            this.graph.ZedGraph.GraphPane.XAxis.Scale.FontSpec.Size = this._scaleFontSize;
            this.graph.ZedGraph.GraphPane.YAxis.Scale.FontSpec.Size = this._scaleFontSize;
            this.graph.ZedGraph.GraphPane.Y2Axis.Scale.FontSpec.Size = this._scaleFontSize;
            // Baseline for Graph_Resize, which rescales fonts only once the pane's scale factor
            // moves more than 0.01 away from this value.
            this._scaleFactor = this.graph.ZedGraph.GraphPane.CalcScaleFactor();

            // Legend
            this.legendControl.LegendItemColorChanged += this.LegendItemColorChanged;
            // ReleaseMemory removes these same handlers one by one. A handler added here needs a
            // matching removal there, or it stays attached to the legend.
            this.legendControl.LegendItemSuppressionAsked += this.LegendItemSuppressionAsked;
            this.legendControl.RatioLocationChanged += this.LegendControlRatioLocationChanged;
            this.legendControl.LegendItemClick += this.LegendItemClick;
            this.legendControl.CurveVisibleChanged += this.OnCurveVisibleChanged;
            this.legendControl.RangeCurveVisibleChange += this.OnRangeCurveVisibleChange;
            this.legendControl.SecondaryCurveVisibleChange += this.OnSecondaryCurveVisibleChange;
            this.legendControl.AllPointsVisibleChanged += this.OnAllPointsVisibleChanged;
            this.legendControl.LegendItemReorganized += this.LegendItemReorganized;
            this.legendControl.BtDisableAlarmInWindowClick += this.LegendControlBtDisableAlarmInWindowClick;
            this.legendControl.BtSetLapNotUsedInWindowClick += this.LegendControlBtSetLapNotUsedInWindowClick;
            this.legendControl.BtSetLapNotUsedOutWindowClick += this.LegendControlBtSetLapNotUsedOutWindowClick;
            this.legendControl.ScaleMinMaxChanged += this.LegendControlScaleMinMaxChanged;
            this.legendControl.ZoomOutAll += this.LegendControlZoomOutAll;
            this.legendControl.LegendItemVisibleChanged += this.LegendControlLegendItemVisibleChanged;
            this.legendControl.BtShowRunBoundsClick += this.LegendControlBtShowRunBoundsClick;
            this.legendControl.BtSortDataClick += this.LegendControlBtSortDataClick;
            this.legendControl.LegendItemStyleChanged += this.LegendItemStyleChanged;
            this.legendControl.LegendItemAxisChanged += this.LegendItemAxisChanged;
            this.legendControl.LegendItemTrendlineChanged += this.LegendItemTrendlineChanged;
            // The legend takes its colours from the form's BackColor at construction time.
            this.legendControl.SetColors(this.BackColor);

            // Title
            this.AllowTitleRename = true;
            // Every title change is stored in the persistence data and saves the layout, including
            // the change made by LoadOptions.
            this.TextChanged += this.ViewGraph_TextChanged;

            // Copy
            this.AllowViewCopy = true;
            this.AllowViewPaste = true;

            // Shown
            this.Shown += this.ViewGraph_Shown;

            // Resize
            this.graph.Resize += this.Graph_Resize;

            // Copy graph
            this._menuCopyWithLegend = new ToolStripMenuItem();
            this._menuCopyWithLegend.Text = "Copy Image with legend";
            this._menuCopyWithLegend.Tag = "CopyWithLegend";
            this._menuCopyWithLegend.Name = "CopyWithLegend";
            // The item belongs to no menu yet; Graph_ContextMenuBuilder inserts it whenever the
            // graph menu opens.
            this._menuCopyWithLegend.Click += this.CopyImageWithLegendClick;
        }

        #endregion

        #region IViewGraph

        #region Events & Properties

        // Events
        public event EventHandler<EventArgsOneParameter<Guid>> AlarmRemoved;

        /// <summary>
        /// Raised with the alarm id when a legend item is clicked. The view does not change
        /// SelectedAlarmId itself.
        /// </summary>
        public event EventHandler<EventArgsOneParameter<Guid>> AskSelectAlarm;

        /// <summary>
        /// These three events are raised from the legend buttons. They carry the visible window
        /// bounds computed by InvokeEventHandlerWithMinMaxXY.
        /// </summary>
        public event DisableAlarmInWindowAskedEventHandler DisableAlarmInWindowAsked;

        public event SetChannelLapNotUsedInWindowAskedEventHandler SetChannelLapNotUsedInWindowAsked;

        public event SetChannelLapNotUsedOutWindowAskedEventHandler SetChannelLapNotUsedOutWindowAsked;

        /// <summary>
        /// The bool argument is false when LoadOptions restores saved alarms and true when alarms
        /// are dropped on the graph from the tree.
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<List<Guid>, bool>> AddAlarms;

        // Properties
        public LapSelectionDisplayMode LapSelectionMode
        {
            // The legend holds this state; the view only forwards it.
            get => this.legendControl.LapSelectionMode;

            set => this.legendControl.LapSelectionMode = value;
        }

        public Guid SelectedAlarmId
        {
            get => this.legendControl.SelectedAlarmID;

            set
            {
                // Setting the same id again does nothing, so HighlightCurve only runs when the
                // selection really changes.
                if (this.legendControl.SelectedAlarmID != value)
                {
                    this.legendControl.SelectedAlarmID = value;
                    this.HighlightCurve();
                }
            }
        }

        public AxisType AxisType
        {
            // A non-None override takes priority over the stored axis type.
            get => this._axisTypeOverride != AxisType.None ? this._axisTypeOverride : this._axisType;

            set
            {
                // Only the stored type is written. While an override is set, the getter keeps
                // returning the override even though the legend shows the stored type.
                this._axisType = value;
                this.legendControl.AxisType = this._axisType;
            }
        }

        public AxisType AxisTypeOverride
        {
            // The override is not passed to the legend; only the AxisType getter reads it.
            get => this._axisTypeOverride;

            set => this._axisTypeOverride = value;
        }

        public bool IsXAxisTitleVisible
        {
            get => this.graph.ZedGraph.GraphPane.XAxis.Title.IsVisible;

            set => this.graph.ZedGraph.GraphPane.XAxis.Title.IsVisible = value;
        }

        public bool IsYAxisTitleVisible
        {
            get => this.graph.ZedGraph.GraphPane.YAxis.Title.IsVisible;

            set
            {
                // The Y and Y2 titles share one visibility flag, and the getter reports only the
                // left axis.
                this.graph.ZedGraph.GraphPane.YAxis.Title.IsVisible = value;
                this.graph.ZedGraph.GraphPane.Y2Axis.Title.IsVisible = value;
            }
        }

        protected bool HaveOneXyGraph
        {
            get
            {
                // True as soon as one alarm has been drawn as XY. Lap tags, run bounds, the global
                // horizontal scale, the time-of-day axis and the sort button all check this flag
                // and are turned off while it is true.
                if (this._isXyGraph != null)
                {
                    foreach (bool isXy in this._isXyGraph.Values)
                    {
                        if (isXy)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        ///     Change graph icon.
        /// </summary>
        /// <param name="hasAlert">if set to <c>true</c> [has alert].</param>
        /// <param name="hasWarning">if set to <c>true</c> [has warning].</param>
        public void DrawIcon(bool hasAlert, bool hasWarning)
        {
            // The icon change goes through InvokeMethodeAsync, so this method can return before
            // the icon is updated.
            MethodInvoker method = () =>
            {
                // Alert takes priority over warning when both flags are true.
                if (hasAlert)
                {
                    this.IconOptions.SvgImage = Properties.Resources.Error;
                }
                else if (hasWarning)
                {
                    this.IconOptions.SvgImage = Properties.Resources.Warning;
                }
                else
                {
                    // With neither alert nor warning, the form Icon is set to the empty icon
                    // instead of setting IconOptions.SvgImage.
                    this.Icon = Properties.Resources.IcoEmpty;
                }

                // Appending a space and then trimming it changes TabText twice, which makes the
                // tab redraw with the new icon.
                this.TabText += " ";
                // TrimEnd removes only the trailing space added on the line above, so a title
                // ending in spaces would also lose those.
                this.TabText = this.TabText.TrimEnd();
            };
            this.InvokeMethodeAsync(method);
        }

        /// <summary>
        ///     Sets the scale mode.
        /// </summary>
        /// <param name="useAllSessionsForDefaultScale">if set to <c>true</c> [use all session for default scale].</param>
        public void SetScaleMode(bool useAllSessionsForDefaultScale)
        {
            // This only stores the mode. On the next DefineScale, DefineRangeLimit reads it to
            // include or leave out the secondary session curves from the automatic bounds.
            this._useAllSessionsForDefaultScale = useAllSessionsForDefaultScale;
        }

        /// <summary>
        ///     Gets the trendiline information.
        /// </summary>
        /// <param name="alarmId">The alarm id.</param>
        /// <returns>A regression type and the polynomiale order if apply.</returns>
        public Tuple<RegressionType, int> GetTrendlineInfo(Guid alarmId)
        {
            // Reads the persisted trendline settings that LegendItemTrendlineChanged writes.
            if (this._persistenceData.ListAlarm.ContainsKey(alarmId))
            {
                GraphFormPersistenceDataItem alarmInfo = this._persistenceData.ListAlarm[alarmId];
                return new Tuple<RegressionType, int>(alarmInfo.Trendline, alarmInfo.PolynomialOrder);
            }

            // An unknown alarm returns the default regression type and order 0.
            return new Tuple<RegressionType, int>(default(RegressionType), 0);
        }

        /// <summary>
        ///     Sets the graph in locked state.
        /// </summary>
        /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
        public void SetLocked(bool isLocked)
        {
            MethodInvoker method = () =>
            {
                // The flag and the legend's lock state are set together, so the legend and
                // drag-and-drop always agree.
                this._isLocked = isLocked;
                this.legendControl.SetLocked(isLocked);
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Permet de libérer la mémoire
        /// </summary>
        public void ReleaseMemory()
        {
            // Removes the handlers the constructor added to the form, the copy menu item and the
            // legend, plus the graph's ContextMenuBuilder and Resize handlers. It then disposes
            // the legend and empties every bookkeeping collection. Dispose calls it.
            this.TextChanged -= this.ViewGraph_TextChanged;
            this.Shown -= this.ViewGraph_Shown;
            this._menuCopyWithLegend.Click -= this.CopyImageWithLegendClick;

            if (this.legendControl != null)
            {
                this.legendControl.LegendItemColorChanged -= this.LegendItemColorChanged;
                this.legendControl.LegendItemSuppressionAsked -= this.LegendItemSuppressionAsked;
                this.legendControl.RatioLocationChanged -= this.LegendControlRatioLocationChanged;
                this.legendControl.LegendItemClick -= this.LegendItemClick;
                this.legendControl.CurveVisibleChanged -= this.OnCurveVisibleChanged;
                this.legendControl.RangeCurveVisibleChange -= this.OnRangeCurveVisibleChange;
                this.legendControl.SecondaryCurveVisibleChange -= this.OnSecondaryCurveVisibleChange;
                this.legendControl.AllPointsVisibleChanged -= this.OnAllPointsVisibleChanged;
                this.legendControl.LegendItemReorganized -= this.LegendItemReorganized;
                this.legendControl.BtDisableAlarmInWindowClick -= this.LegendControlBtDisableAlarmInWindowClick;
                this.legendControl.BtSetLapNotUsedInWindowClick -= this.LegendControlBtSetLapNotUsedInWindowClick;
                this.legendControl.BtSetLapNotUsedOutWindowClick -= this.LegendControlBtSetLapNotUsedOutWindowClick;
                this.legendControl.ScaleMinMaxChanged -= this.LegendControlScaleMinMaxChanged;
                this.legendControl.ZoomOutAll -= this.LegendControlZoomOutAll;
                this.legendControl.LegendItemVisibleChanged -= this.LegendControlLegendItemVisibleChanged;
                this.legendControl.BtShowRunBoundsClick -= this.LegendControlBtShowRunBoundsClick;
                this.legendControl.BtSortDataClick -= this.LegendControlBtSortDataClick;
                this.legendControl.LegendItemStyleChanged -= this.LegendItemStyleChanged;
                this.legendControl.LegendItemAxisChanged -= this.LegendItemAxisChanged;
                this.legendControl.LegendItemTrendlineChanged -= this.LegendItemTrendlineChanged;
                this.legendControl.Dispose();
            }


            if (this.graph != null)
            {
                // ContextMenuBuilder is attached in InitializeComponent and Resize in the
                // constructor; both are removed here.
                this.graph.ZedGraph.ContextMenuBuilder -= this.Graph_ContextMenuBuilder;
                this.graph.Resize -= this.Graph_Resize;
            }

            // The dictionaries are emptied, but the curves they pointed to are not removed from
            // the pane's CurveList here.
            if (this._normalCurveList != null)
            {
                this._normalCurveList.Clear();
            }

            if (this._alertCurveList != null)
            {
                this._alertCurveList.Clear();
            }

            if (this._maxRangeAlertCurveList != null)
            {
                this._maxRangeAlertCurveList.Clear();
            }

            if (this._maxRangeWarningCurveList != null)
            {
                this._maxRangeWarningCurveList.Clear();
            }

            if (this._minRangeAlertCurveList != null)
            {
                this._minRangeAlertCurveList.Clear();
            }

            if (this._minRangeWarningCurveList != null)
            {
                this._minRangeWarningCurveList.Clear();
            }

            if (this._movemeanCurveList != null)
            {
                this._movemeanCurveList.Clear();
            }

            if (this._movemeanMaxCurveList != null)
            {
                this._movemeanMaxCurveList.Clear();
            }

            if (this._movemeanMinCurveList != null)
            {
                this._movemeanMinCurveList.Clear();
            }

            if (this._warningCurveList != null)
            {
                this._warningCurveList.Clear();
            }

            if (this._linearRegressionAlert != null)
            {
                this._linearRegressionAlert.Clear();
            }

            if (this._linearRegressionNormal != null)
            {
                this._linearRegressionNormal.Clear();
            }

            if (this._linearRegressionWarning != null)
            {
                this._linearRegressionWarning.Clear();
            }

            if (this._zoneWarnBottomCurves != null)
            {
                this._zoneWarnBottomCurves.Clear();
            }

            if (this._zoneWarnTopCurves != null)
            {
                this._zoneWarnTopCurves.Clear();
            }

            if (this._zoneAlertBottomCurves != null)
            {
                this._zoneAlertBottomCurves.Clear();
            }

            if (this._zoneAlertTopCurves != null)
            {
                this._zoneAlertTopCurves.Clear();
            }

            if (this._secondarySessionCurveList != null)
            {
                // The helper is used so that each inner per-session dictionary is emptied as well
                // as the outer one.
                this.ClearSecondarySessionCurveList();
            }

            if (this._trendlineCurves != null)
            {
                this._trendlineCurves.Clear();
            }

            if (this._notProcessedPointsList != null)
            {
                this._notProcessedPointsList.Clear();
            }

            if (this._alarmNameList != null)
            {
                this._alarmNameList.Clear();
            }

            if (this._lapTags != null)
            {
                this._lapTags.Clear();
            }

            if (this._runBoundsCurveList != null)
            {
                this._runBoundsCurveList.Clear();
            }

            if (this._runBoundsTextList != null)
            {
                this._runBoundsTextList.Clear();
            }

            if (this._isXyGraph != null)
            {
                this._isXyGraph.Clear();
            }

            if (this._axisTitleList != null)
            {
                this._axisTitleList.Clear();
            }
        }

        /// <summary>
        ///     When overriden in a derived class, returns the view persistence data (position).
        /// </summary>
        /// <returns>An instance of <see cref="AtomPersistenceData" />.</returns>
        public override AtomPersistenceData SaveOptions()
        {
            // Axis title visibility is stored on the pane, so it is copied into the persistence
            // object just before the object is returned.
            this._persistenceData.IsXAxisTitleVisible = this.graph.ZedGraph.GraphPane.XAxis.Title.IsVisible;
            this._persistenceData.IsYAxisTitleVisible = this.graph.ZedGraph.GraphPane.YAxis.Title.IsVisible;
            return this._persistenceData;
        }

        /// <summary>
        ///     When overriden in a derived class, loads the view persistence data.
        /// </summary>
        /// <param name="data">An instance of <see cref="AtomPersistenceData" />.</param>
        public override void LoadOptions(AtomPersistenceData data)
        {
            // Any other persistence type is ignored, and the current settings stay as they are.
            GraphFormPersistenceData localData = data as GraphFormPersistenceData;

            if (localData != null)
            {
                // From here on the view writes into the loaded object itself, and SaveOptions
                // returns this same instance.
                this._persistenceData = localData;

                try
                {
                    // The legend is updated inside a BeginUpdate/EndUpdate pair, and finally keeps
                    // the pair balanced if a call throws.
                    this.legendControl.BeginUpdate();
                    // The horizontal bounds are shown as time values only when the current axis
                    // type is Time.
                    this.legendControl.SetManualScalingInformation(localData.IsManualScaleV, localData.ScaleMinV, localData.ScaleMaxV, localData.IsManualScaleH, localData.ScaleMinH, localData.ScaleMaxH, this.AxisType == AxisType.Time, localData.ScaleTimeMinH, localData.ScaleTimeMaxH, localData.ScaleMinV2, localData.ScaleMaxV2);
                    // The global scale flag comes from the view's current state; it is not part of
                    // the loaded data.
                    this.legendControl.SetGlobalScalingInformation(this._globalHScaleEnable);
                    // The run bounds button is enabled only when no XY alarm is drawn and
                    // SetRunBoundsVisible has not forced the bounds on.
                    this.legendControl.SetRunBoundsEnabled(!this.HaveOneXyGraph && !this._isRunBoundsVisible);
                    this.legendControl.SetRatioLocation(localData.LegendRatioLocationX, localData.LegendRatioLocationY);
                    this.legendControl.IsLegendItemVisible = this._persistenceData.IsLegendItemVisible;
                }
                finally
                {
                    this.legendControl.EndUpdate();
                }


                // The setter also passes the axis type on to the legend.
                this.AxisType = localData.AxisType;
                this.IsXAxisTitleVisible = localData.IsXAxisTitleVisible;
                this.IsYAxisTitleVisible = localData.IsYAxisTitleVisible;

                // Load alarm
                if (localData.ListAlarm != null && this.AddAlarms != null)
                {
                    List<Guid> alarmIds = new List<Guid>();
                    alarmIds.AddRange(localData.ListAlarm.Keys);
                    EventArgsTwoParameters<List<Guid>, bool> args = new EventArgsTwoParameters<List<Guid>, bool>(alarmIds, false);
                    this.AddAlarms.Invoke(this, args);
                }

                // Title
                if (this._persistenceData.TitleText != null)
                {
                    // Setting Text raises ViewGraph_TextChanged, which writes the title back into
                    // the persistence data and saves the layout.
                    this.Text = this._persistenceData.TitleText;
                    this.TabText = this._persistenceData.TitleText;
                }

                // The legend's axis type choice is disabled while any XY alarm is present.
                this.legendControl.SetAxisTypeEnabled(!this.HaveOneXyGraph);
            }
        }

        /// <summary>
        ///     Starts the update then the graph is drawing
        /// </summary>
        public void BeginUpdate()
        {
            // Blocks graph repaints and suspends the legend, so many curve changes are painted
            // once, at EndUpdate.
            MethodInvoker method = () =>
            {
                // Each BeginUpdate must be paired with EndUpdate. Callers wrap them in
                // try/finally.
                this.graph.BlockRefresh();
                this.legendControl.BeginUpdate();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Ends the update after the graph is drawn
        /// </summary>
        public void EndUpdate()
        {
            MethodInvoker method = () =>
            {
                // Resumes the legend first and the graph second, which is the reverse of the order
                // used in BeginUpdate.
                this.legendControl.EndUpdate();
                this.graph.AcceptRefresh();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Vide le graphe.
        /// </summary>
        /// <param name="clearLegend">if set to <c>true</c> [clear legend].</param>
        public void ClearGraph(bool clearLegend)
        {
            // The bookkeeping dictionaries are emptied on the calling thread, and the pane's
            // curves are cleared inside the invoker. Run bound curves leave the pane with
            // CurveList.Clear but stay in _runBoundsCurveList until DrawRunBounds runs. Lap tags
            // and labels in GraphObjList are not touched.
            this._alertCurveList.Clear();
            this._maxRangeAlertCurveList.Clear();
            this._maxRangeWarningCurveList.Clear();
            this._minRangeAlertCurveList.Clear();
            this._minRangeWarningCurveList.Clear();
            this._movemeanCurveList.Clear();
            this._movemeanMaxCurveList.Clear();
            this._movemeanMinCurveList.Clear();
            this._normalCurveList.Clear();
            this._warningCurveList.Clear();
            this._linearRegressionWarning.Clear();
            this._linearRegressionAlert.Clear();
            this._linearRegressionNormal.Clear();
            this._zoneWarnBottomCurves.Clear();
            this._zoneWarnTopCurves.Clear();
            this._zoneAlertBottomCurves.Clear();
            this._zoneAlertTopCurves.Clear();
            this._trendlineCurves.Clear();
            this.ClearSecondarySessionCurveList();
            this._notProcessedPointsList.Clear();
            this._alarmNameList.Clear();
            this._isXyGraph.Clear();
            this._axisTitleList.Clear();
            MethodInvoker method = () =>
            {
                // Clearing also resets the icon, so any alert or warning state has to be shown
                // again through DrawIcon.
                this.Icon = Properties.Resources.IcoEmpty;
                this.graph.ZedGraph.GraphPane.CurveList.Clear();
                // The axes are only recomputed when not zoomed, so the user's zoom survives a
                // clear.
                if (!this.graph.ZedGraph.GraphPane.IsZoomed)
                {
                    this.graph.ZedGraph.AxisChange();
                }

                this.graph.Refresh();
                // With clearLegend false the legend entries are kept, and a following DrawAlarm
                // calls AddCurve for the same ids.
                if (clearLegend)
                {
                    this.legendControl.ClearMain();
                    this.legendControl.ClearSecondary();
                }
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Set color informations to use for graph gurves.
        /// </summary>
        /// <param name="warningColor">The warning color.</param>
        /// <param name="alertColor">The alert color.</param>
        /// <param name="movemeanColor">The movemean color.</param>
        /// <param name="defaultColor">Color of the default.</param>
        public void SetColorInformations(Color warningColor, Color alertColor, Color movemeanColor, Color defaultColor)
        {
            MethodInvoker method = () =>
            {
                // Each Change method recolours existing curves only when the colour actually
                // differs. The new default colour affects only curves drawn later, through
                // GetDefaultColor. RefreshGraph then re-sorts and repaints.
                this.ChangeAlertColor(alertColor);
                this.ChangeWarningColor(warningColor);
                this.ChangeMoveMeanColor(movemeanColor);
                this._defaultColor = defaultColor;
                this.RefreshGraph();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Sets the not processed points visible.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetNotProcessedPointsVisible(bool visible)
        {
            MethodInvoker method = () =>
            {
                // The legend handlers reuse this stored switch whenever they recompute the
                // visibility of not processed points.
                this._showNotProcessedPoints = visible;

                foreach (KeyValuePair<Guid, CurveItem> pair in this._notProcessedPointsList)
                {
                    CurveItem curve = pair.Value;
                    Guid alarmId = pair.Key;
                    // This indexes ListAlarm directly. Every curve in this list was created by
                    // DrawAlarm, which always adds its entry first.
                    curve.IsVisible = visible && !this._persistenceData.ListAlarm[alarmId].NotProcessedPointsMasked && !this._persistenceData.ListAlarm[alarmId].Masked;
                }
            };

            // No rescale is done here. Not processed points never widen the automatic range in
            // DefineRangeLimit anyway.
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Sets the run bounds visible.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetRunBoundsVisible(bool visible)
        {
            MethodInvoker method = () =>
            {
                // Only the flag and the legend button change here. The bounds already drawn, or
                // missing, are updated on the next DrawRunBounds, which checks this flag.
                this._isRunBoundsVisible = visible;
                this.legendControl.SetRunBoundsEnabled(!this.HaveOneXyGraph && !this._isRunBoundsVisible);
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Sets the tags visible.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetTagsVisible(bool visible)
        {
            MethodInvoker method = () =>
            {
                // The flag is only stored. Tags already on the pane stay until DrawLapTags next
                // runs and reads it.
                this._isTagsVisible = visible;
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Set time of day axis.
        /// </summary>
        /// <param name="isTimeOfTheDayAxis">True if timeStamp, false if elapsedTime.</param>
        public void SetTimeOfTheDayAxis(bool isTimeOfTheDayAxis)
        {
            MethodInvoker method = () =>
            {
                // This holds the previous value, not a change flag. It is compared against the new
                // value below.
                bool hasChanged = this._isTimeOfTheDayAxis;
                // The time-of-day axis is forced on for Time axes and off for XY graphs. The axis
                // is only rebuilt when the effective value changes.
                this._isTimeOfTheDayAxis = !this.HaveOneXyGraph && (isTimeOfTheDayAxis || this.AxisType == AxisType.Time);
                // Example: with no XY alarm, AxisType Time and isTimeOfTheDayAxis false, the
                // effective value is still true, so a Time axis shows clock times. With any XY
                // alarm it is false whatever is passed. Only a change of the effective value
                // reconfigures the axis.
                if (hasChanged != this._isTimeOfTheDayAxis)
                {
                    if (this.AxisType == AxisType.Time && this._isTimeOfTheDayAxis)
                    {
                        this.graph.ZedGraph.GraphPane.XAxis.Type = ZedGraph.AxisType.Date;
                        // ZedGraph's Date axis reads X values as dates; "HH:mm" shows hours and
                        // minutes on a 24-hour clock.
                        this.graph.ZedGraph.GraphPane.XAxis.Scale.Format = "HH:mm";
                        this.graph.ZedGraph.GraphPane.XAxis.IsVisible = true;
                    }
                    else
                    {
                        this.graph.ZedGraph.GraphPane.XAxis.Type = ZedGraph.AxisType.Linear;
                        this.graph.ZedGraph.GraphPane.XAxis.Scale.Format = "g";
                        // A linear X axis is only shown for Lap. For other axis types its labels
                        // are hidden.
                        this.graph.ZedGraph.GraphPane.XAxis.IsVisible = this.AxisType == AxisType.Lap;
                    }

                    // The legend is told whether the horizontal bounds are clock times, using the
                    // effective flag computed above.
                    this.legendControl.SetManualScalingInformation(this._persistenceData.IsManualScaleV, this._persistenceData.ScaleMinV, this._persistenceData.ScaleMaxV, this._persistenceData.IsManualScaleH, this._persistenceData.ScaleMinH, this._persistenceData.ScaleMaxH, this._isTimeOfTheDayAxis, this._persistenceData.ScaleTimeMinH, this._persistenceData.ScaleTimeMaxH, this._persistenceData.ScaleMinV2, this._persistenceData.ScaleMaxV2);
                }
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Set legend visibility.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="isSecondaryAlwaysVisible">if set to <c>true</c> [is secondary always visible].</param>
        public void SetLegendVisible(bool visible, bool isSecondaryAlwaysVisible)
        {
            MethodInvoker method = () =>
            {
                this._isLegendVisible = visible;
                this.legendControl.Visible = visible;
                // The secondary section of the legend can stay shown independently of the main
                // visibility flag.
                this.legendControl.IsSecondaryAlwaysVisible = isSecondaryAlwaysVisible;
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Draws the secondary alarm.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="data">The data.</param>
        /// <param name="alarmId">The alarm id.</param>
        /// <param name="isGraphXy">if set to <c>true</c> [is graph xy].</param>
        /// <param name="doRefresh">if set to <c>true</c> [do refresh].</param>
        /// <param name="color">The color.</param>
        /// <param name="displayPoints">if set to <c>true</c> [display points].</param>
        /// <param name="displayLines">if set to <c>true</c> [display lines].</param>
        /// <param name="name">The name.</param>
        public void DrawSecondaryAlarm(int index, Dictionary<int, Atom.Core.PointD> data, Guid alarmId, bool isGraphXy, bool doRefresh, Color color, bool displayPoints, bool displayLines, string name)
        {
            // Null or empty data draws nothing and adds no legend entry.
            if (data != null && data.Count != 0)
            {
                // ListAlarm must already contain alarmId; DrawAlarm adds it. Otherwise this
                // indexer throws.
                GraphFormPersistenceDataItem alarmInfo = this._persistenceData.ListAlarm[alarmId];
                bool alarmIsMasked = alarmInfo.Masked;
                bool secondaryCurveIsMasked = alarmInfo.SecondaryCurveMasked;

                // Points are taken in the dictionary's enumeration order; the integer keys are not
                // used as X values.
                double[] x = new double[data.Count];
                double[] y = new double[data.Count];
                int iDataPoint = 0;
                foreach (var point in data)
                {
                    x[iDataPoint] = point.Value.X;
                    y[iDataPoint] = point.Value.Y;
                    iDataPoint++;
                }

                // The point list is built before the invoker, so only curve setup runs inside it.
                PointPairList secondaryPoints = new PointPairList(x, y);
                var method = new MethodInvoker(() =>
                {
                    // Secondary sessions are kept in a separate dictionary for each session index,
                    // so the same alarm can have one curve in every session.
                    LineItem curveSecond = this.CreateCurve(alarmId, "17", secondaryPoints, this.GetSecondarySessionCurveList(index));

                    // XY graphs always show symbols because their lines are hidden. Otherwise
                    // symbols follow displayPoints, and a size of 0 goes with no symbol.
                    GraphSymbolType pointType = displayPoints || isGraphXy ? alarmInfo.SymbolType : GraphSymbolType.None;
                    int symbolSize = displayPoints || isGraphXy ? alarmInfo.SymbolSize : 0;
                    // Only the selected alarm gets the wide line, and only when the presenter
                    // enables secondary highlighting. HighlightCurve applies the same rule when
                    // the selection changes later.
                    int lineSize = this.SelectedAlarmId == alarmId && this.Presenter.IsSecondarySessionHighlightEnabled ? LineWidthSelected : LineWidthNormal;
                    // Lines are never drawn for XY graphs, even when displayLines is true.
                    bool isLineVisible = displayLines & isGraphXy == false;
                    // The curve is visible only when neither the whole alarm nor its secondary
                    // curves are masked. It is plotted on the same Y axis as the alarm's main
                    // curve.
                    this.SetCurveProperties(curveSecond, color, pointType, symbolSize, false, DashStyle.Solid, lineSize, isLineVisible, !alarmIsMasked && !secondaryCurveIsMasked, alarmInfo.IsY2Axis);
                    // The tag holds true for XY graphs and the session index otherwise. It is
                    // passed unchanged to GetPointToolTip.
                    curveSecond.Tag = isGraphXy ? true : index;
                    if (!string.IsNullOrEmpty(name))
                    {
                        // AddSecondary is called once for each drawn alarm that has a name, so one
                        // session index can receive several legend calls.
                        this.legendControl.AddSecondary(index, name, color);
                    }

                    if (doRefresh)
                    {
                        this.DefineScale();
                    }
                });
                this.InvokeMethode(method);
            }
        }

        /// <summary>
        ///     Draws the alarm.
        /// </summary>
        /// <param name="drawData">The draw data.</param>
        /// <param name="showNotProcessedPoints">if set to <c>true</c> [show not processed points].</param>
        /// <param name="doRefresh">if set to <c>true</c> [do refresh].</param>
        /// <param name="color">The color.</param>
        public void DrawAlarm(GraphDrawData drawData, bool showNotProcessedPoints, bool doRefresh, Color color)
        {
            // Every point list is built from drawData on the calling thread. All curve kinds for
            // the alarm are then drawn inside one invoker, so the pane sees them together.
            Guid alarmId = drawData.Alarm.Id;
            string alarmName = drawData.Alarm.Name;

            StatusType curveStatus = StatusType.Ok;

            // An alarm seen for the first time gets a default persistence entry here. Later
            // helpers index ListAlarm directly and would throw without it.
            if (!this._persistenceData.ListAlarm.ContainsKey(alarmId))
            {
                GraphFormPersistenceDataItem alarmInfo = new GraphFormPersistenceDataItem();
                alarmInfo.ID = alarmId;
                this._persistenceData.ListAlarm.Add(alarmId, alarmInfo);
            }

            // This entry is shared by every Draw helper, by AddCurveTolegend and by AddAxisTitle.
            GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];

            // Not processed points are shown only when the caller asks for them and the alarm is
            // not masked in either way.
            showNotProcessedPoints = showNotProcessedPoints && !persistenceDataItem.NotProcessedPointsMasked && !persistenceDataItem.Masked;

            // Color.Empty means the caller gave no colour, so the stored colour, or the default
            // green, is used instead.
            if (color == Color.Empty)
            {
                color = this.GetDefaultColor(persistenceDataItem.Color);
            }

            // Alert takes priority over warning. Either one can come from the main points or from
            // the regression result. When neither is present, the status stays Ok.
            if ((drawData.PointAlert != null && drawData.PointAlert.Count != 0) || (drawData.AlarmResult != null && drawData.AlarmResult.AlarmResultLinearRegression.PointsAlert != null && drawData.AlarmResult.AlarmResultLinearRegression.PointsAlert.Count != 0))
            {
                // For example, one alert point together with five warning points gives Alert,
                // while regression warning points with no alert points give Warning.
                curveStatus = StatusType.Alert;
            }
            else if ((drawData.PointWarning != null && drawData.PointWarning.Count != 0) || (drawData.AlarmResult != null && drawData.AlarmResult.AlarmResultLinearRegression.PointsWarning != null && drawData.AlarmResult.AlarmResultLinearRegression.PointsWarning.Count != 0))
            {
                curveStatus = StatusType.Warning;
            }

            // The point lists are built before the UI invoke, so the work on the UI thread is only
            // curve setup.
            PointPairList normalPoints = new PointPairList(drawData.XNormalPoint, drawData.YNormalPoint);
            PointPairList notProcessedPoints = new PointPairList(drawData.XNotProcessedPoints, drawData.YNotProcessedPoints);
            PointPairList warningPoints = new PointPairList(drawData.XWarningPoint, drawData.YWarningPoint);
            PointPairList alertPoints = new PointPairList(drawData.XAlertPoint, drawData.YAlertPoint);
            PointPairList moveMeanPoints = new PointPairList(drawData.XMoveMeanPoint, drawData.YMoveMeanPoint);
            // The moving mean band uses the mean's X values, with separate min and max Y arrays.
            PointPairList minMoveMeanPoints = new PointPairList(drawData.XMoveMeanPoint, drawData.YMinMoveMeanPoint);
            PointPairList maxMoveMeanPoints = new PointPairList(drawData.XMoveMeanPoint, drawData.YMaxMoveMeanPoint);
            PointPairList linearRegNormalPoints = new PointPairList(drawData.XLinearRegNormalPoint, drawData.YLinearRegNormalPoint);
            PointPairList linearRegWarningPoints = new PointPairList(drawData.XLinearRegWarningPoint, drawData.YLinearRegWarningPoint);
            PointPairList linearRegAlertPoints = new PointPairList(drawData.XLinearRegAlertPoint, drawData.YLinearRegAlertPoint);

            // All four zone edges share XZoneValues.
            PointPairList zoneWarnBottomPoints = new PointPairList(drawData.XZoneValues, drawData.ZoneWarnBottomValues);
            PointPairList zoneWarnTopPoints = new PointPairList(drawData.XZoneValues, drawData.ZoneWarnTopValues);
            PointPairList zoneAlertBottomPoints = new PointPairList(drawData.XZoneValues, drawData.ZoneAlertBottomValues);
            PointPairList zoneAlertTopPoints = new PointPairList(drawData.XZoneValues, drawData.ZoneAlertTopValues);

            PointPairList trendlinePoints = new PointPairList(drawData.DataTrendlineX, drawData.DataTrendlineY);

            MethodInvoker method = () =>
            {
                // DrawNormalCurve runs first because it records the alarm in _isXyGraph, which
                // SetNormalCurveProperties and HaveOneXyGraph need. The legend entry and the axis
                // titles are added only after all the curves exist.
                this.DrawNormalCurve(alarmId, normalPoints, notProcessedPoints, warningPoints, alertPoints, drawData.IsGraphXy, showNotProcessedPoints, color);
                this.DrawThreshold(alarmId, drawData.Alarm.RangeAlarmEnabled, drawData.Alarm.RangeWarningMin, drawData.Alarm.RangeWarningMax, drawData.Alarm.RangeAlertMin,
                    drawData.Alarm.RangeAlertMax, drawData.XMin, drawData.XMax, drawData.IsGraphXy);
                this.DrawMoveMean(alarmId, drawData.Alarm.MovingMeanEnabled, moveMeanPoints, minMoveMeanPoints, maxMoveMeanPoints, drawData.IsGraphXy);
                this.DrawLinearReg(alarmId, drawData.Alarm.LinearRegressionEnabled, linearRegNormalPoints, linearRegWarningPoints, linearRegAlertPoints, drawData.IsGraphXy, color);
                this.DrawZones(alarmId, drawData.Alarm.ZoneAlarmEnabled, zoneWarnBottomPoints, zoneWarnTopPoints, zoneAlertBottomPoints, zoneAlertTopPoints, drawData.IsGraphXy);
                this.DrawTrendline(alarmId, trendlinePoints, color);
                this.AddCurveTolegend(alarmId, alarmName, curveStatus);
                // AddAxisTitle appends names on every call, so redrawing without ClearGraph
                // repeats channel names in the titles.
                this.AddAxisTitle(drawData.Alarm);

                if (doRefresh)
                {
                    // Callers that draw many alarms can pass false and call DefineScale once at
                    // the end.
                    this.DefineScale();
                }
            };

            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Sets the background color of the graph and the control.
        /// </summary>
        /// <param name="backgroundColor">Color of the background.</param>
        /// <param name="foreGroundColor">Color of the fore ground.</param>
        public void SetBackGroundColor(Color backgroundColor, Color foreGroundColor)
        {
        }

        /// <summary>
        ///     Defines the scale of graph.
        /// </summary>
        public void DefineScale()
        {
            // While a style refresh started from LegendItemStyleChanged is running, rescaling is
            // skipped so the current zoom is kept.
            if (this._isRefreshingStyle)
            {
                return;
            }

            // Recomputes the data extents, applies the scale rules for X, Y and Y2, recolours the
            // axes, replaces the sorted label and rebuilds the axis titles, then re-sorts and
            // repaints.
            MethodInvoker method = () =>
            {
                // The data extents must be recomputed before GraphHelper uses minScaleX and the
                // other bounds.
                this.DefineRangeLimit();

                // X
                double xScaleMin = this.graph.ZedGraph.GraphPane.XAxis.Scale.Min;
                double xScaleMax = this.graph.ZedGraph.GraphPane.XAxis.Scale.Max;

                // GraphHelper receives the current X scale by reference, together with the
                // persisted settings, the global bounds and the data extents. Whatever values it
                // leaves are written back to the pane below.
                GraphHelper.DefineScaleX(this._persistenceData, this._globalHScaleEnable, this._globalHScaleMin, this._globalHScaleMax, this.HaveOneXyGraph, this.minScaleX, this.maxScaleX, this._isTimeOfTheDayAxis, ref xScaleMin, ref xScaleMax, 0.05);

                this.graph.ZedGraph.GraphPane.XAxis.Scale.Min = xScaleMin;
                this.graph.ZedGraph.GraphPane.XAxis.Scale.Max = xScaleMax;

                // Y
                double yScaleMin = this.graph.ZedGraph.GraphPane.YAxis.Scale.Min;
                double yScaleMax = this.graph.ZedGraph.GraphPane.YAxis.Scale.Max;

                // The same helper serves both Y axes. It is called with false for the left axis
                // and with true for Y2 below.
                GraphHelper.DefineScaleY(this._persistenceData, this.minScaleY, this.maxScaleY, ref yScaleMin, ref yScaleMax, false, 0.05);

                this.graph.ZedGraph.GraphPane.YAxis.Scale.Min = yScaleMin;
                this.graph.ZedGraph.GraphPane.YAxis.Scale.Max = yScaleMax;
                // MagAuto is turned off so ZedGraph does not rescale the tick labels by a power of
                // ten.
                this.graph.ZedGraph.GraphPane.YAxis.Scale.MagAuto = false;
                // An axis with no visible curve is hidden.
                this.graph.ZedGraph.GraphPane.YAxis.IsVisible = this._hasYAxis;

                // Y2
                double y2ScaleMin = this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Min;
                double y2ScaleMax = this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Max;

                GraphHelper.DefineScaleY(this._persistenceData, this.minScaleY2, this.maxScaleY2, ref y2ScaleMin, ref y2ScaleMax, true, 0.05);

                this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Min = y2ScaleMin;
                this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Max = y2ScaleMax;
                this.graph.ZedGraph.GraphPane.Y2Axis.Scale.MagAuto = false;
                this.graph.ZedGraph.GraphPane.Y2Axis.IsVisible = this._hasY2Axis;

                // When both Y axes are in use, each one gets its own colour so the curves can be
                // matched to their axis. Major ticks are then drawn only on their own side.
                if (this._hasYAxis && this._hasY2Axis)
                {
                    // ControlPaint.Dark with 0.4 gives a darker shade of the same colour for the
                    // grid lines, and the tick marks and text keep the full colour.
                    this.graph.ZedGraph.GraphPane.YAxis.MajorGrid.Color = ControlPaint.Dark(Color.LightSalmon, 0.4F);
                    this.graph.ZedGraph.GraphPane.YAxis.MinorGrid.Color = ControlPaint.Dark(Color.LightSalmon, 0.4F);
                    this.graph.ZedGraph.GraphPane.YAxis.MajorTic.Color = Color.LightSalmon;
                    this.graph.ZedGraph.GraphPane.YAxis.MinorTic.Color = Color.LightSalmon;
                    this.graph.ZedGraph.GraphPane.YAxis.Title.FontSpec.FontColor = Color.LightSalmon;
                    this.graph.ZedGraph.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.LightSalmon;
                    this.graph.ZedGraph.GraphPane.YAxis.MajorTic.IsOpposite = false;

                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorGrid.Color = ControlPaint.Dark(Color.LightSkyBlue, 0.4F);
                    this.graph.ZedGraph.GraphPane.Y2Axis.MinorGrid.Color = ControlPaint.Dark(Color.LightSkyBlue, 0.4F);
                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorTic.Color = Color.LightSkyBlue;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MinorTic.Color = Color.LightSkyBlue;
                    this.graph.ZedGraph.GraphPane.Y2Axis.Title.FontSpec.FontColor = Color.LightSkyBlue;
                    this.graph.ZedGraph.GraphPane.Y2Axis.Scale.FontSpec.FontColor = Color.LightSkyBlue;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorTic.IsOpposite = false;
                }
                else
                {
                    this.graph.ZedGraph.GraphPane.YAxis.MajorGrid.Color = ColorVS2015Dark.DarkLightLight;
                    this.graph.ZedGraph.GraphPane.YAxis.MinorGrid.Color = ColorVS2015Dark.DarkLightLight;
                    this.graph.ZedGraph.GraphPane.YAxis.MajorTic.Color = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.YAxis.MinorTic.Color = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.YAxis.Title.FontSpec.FontColor = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.YAxis.Scale.FontSpec.FontColor = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.YAxis.MajorTic.IsOpposite = true;

                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorGrid.Color = ColorVS2015Dark.DarkLightLight;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MinorGrid.Color = ColorVS2015Dark.DarkLightLight;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorTic.Color = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MinorTic.Color = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.Y2Axis.Title.FontSpec.FontColor = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.Y2Axis.Scale.FontSpec.FontColor = ColorVS2015Dark.LightDark;
                    this.graph.ZedGraph.GraphPane.Y2Axis.MajorTic.IsOpposite = true;
                }

                foreach (GraphObj graphObj in this.graph.ZedGraph.GraphPane.GraphObjList)
                {
                    // The tag -1 marks the single "Sorted" label. It is removed before it is
                    // re-added below, so there is never more than one. The loop breaks right after
                    // Remove, which avoids changing the collection while it is still being
                    // enumerated.
                    if (graphObj is TextObj && graphObj.Tag is int && (int)graphObj.Tag == -1)
                    {
                        this.graph.ZedGraph.GraphPane.GraphObjList.Remove(graphObj);
                        break;
                    }
                }

                this.legendControl.SetAxisTypeEnabled(!this.HaveOneXyGraph);

                // An XY graph always behaves as a Lap axis, whatever axis type is stored.
                AxisType axisType = this.HaveOneXyGraph ? AxisType.Lap : this.AxisType;

                // Only the two sorted axis types get the label; Lap, Time and XY graphs do not.
                if (axisType == AxisType.Loop || axisType == AxisType.LoopLap)
                {
                    // The label is centred horizontally and placed 1% of the Y range above the
                    // bottom. For example, with Y from 0 to 200, it sits at y = 2.
                    double x = (xScaleMax - xScaleMin) / 2 + xScaleMin;
                    double y = ((yScaleMax - yScaleMin) * 0.01F) + yScaleMin;
                    TextObj epochObject = new TextObj(axisType == AxisType.Loop ? "Sorted (all laps)" : "Sorted (grouped by run)", x, y);
                    epochObject.Location.AlignH = AlignH.Center;
                    epochObject.Location.AlignV = AlignV.Bottom;
                    // The label uses the same font scaling as the other texts. Graph_Resize later
                    // finds it by its -1 tag to resize it.
                    epochObject.FontSpec.Size = this._titleFontSize * this.GetFontScaleFactor();
                    epochObject.FontSpec.FontColor = this.graph.ZedGraph.GraphPane.XAxis.Color;
                    epochObject.FontSpec.Fill = this.graph.ZedGraph.GraphPane.Fill;
                    epochObject.FontSpec.StringAlignment = StringAlignment.Center;
                    epochObject.FontSpec.Border = new Border(false, Color.Empty, 0f);
                    epochObject.Tag = -1;
                    this.graph.ZedGraph.GraphPane.GraphObjList.Add(epochObject);
                }

                // Titles start empty. An XY graph, or an axis type other than Lap and Time, has no
                // base X title, so only channel names appear.
                string xTitle = string.Empty;
                string leftYTitle = string.Empty;
                string rightYTitle = string.Empty;

                if (!this.HaveOneXyGraph)
                {
                    switch (axisType)
                    {
                        case AxisType.Lap:
                        {
                            xTitle = "Laps";
                            break;
                        }

                        case AxisType.Time:
                        {
                            xTitle = "Time";
                            break;
                        }
                    }
                }

                // Key 0 is the X axis, 1 is the left Y axis and 2 is the right Y axis, as filled
                // in by AddAxisTitle. Channel names are appended after the base "Laps" or "Time"
                // title, separated by " / ".
                foreach (var pair in this._axisTitleList)
                {
                    string value = string.Join(" / ", pair.Value);
                    switch (pair.Key)
                    {
                        case 0:
                        {
                            xTitle = xTitle + (!xTitle.IsNullOrEmpty() ? " / " : string.Empty) + value;
                            break;
                        }

                        case 1:
                        {
                            leftYTitle = leftYTitle + (!leftYTitle.IsNullOrEmpty() ? " / " : string.Empty) + value;
                            break;
                        }

                        case 2:
                        {
                            rightYTitle = rightYTitle + (!rightYTitle.IsNullOrEmpty() ? " / " : string.Empty) + value;
                            break;
                        }
                    }
                }

                // An empty string leaves that axis without a title.
                this.graph.ZedGraph.GraphPane.XAxis.Title.Text = xTitle;
                this.graph.ZedGraph.GraphPane.YAxis.Title.Text = leftYTitle;
                this.graph.ZedGraph.GraphPane.Y2Axis.Title.Text = rightYTitle;

                // RefreshGraph re-sorts the curves, recalculates the axes and repaints.
                this.RefreshGraph();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Draws the lap tags.
        /// </summary>
        /// <param name="tags">The tags.</param>
        public void DrawLapTags(IEnumerable<KeyValuePair<int, string>> tags, Dictionary<int, double> xAxis)
        {
            // Removes the previous tags. When allowed, it then adds a number label and a rotated
            // title label for each tag near the bottom of the current Y scale.
            MethodInvoker method = () =>
            {
                // Remove old tags
                List<int> tagIndex = new List<int>(this._lapTags.Count);
                // Indexes are gathered first and then removed from the end backwards, so the
                // positions still to be removed do not shift.
                int index = 0;
                foreach (GraphObj graphObj in this.graph.ZedGraph.GraphPane.GraphObjList)
                {
                    // Only objects recorded in _lapTags are collected, so the sorted label and the
                    // run bound labels stay.
                    if (graphObj is TextObj && this._lapTags.Contains((TextObj)graphObj))
                    {
                        tagIndex.Add(index);
                    }

                    index++;
                }

                // Removing from the back keeps the collected indexes valid.
                for (int i = tagIndex.Count - 1; i >= 0; i--)
                {
                    this.graph.ZedGraph.GraphPane.GraphObjList.RemoveAt(tagIndex[i]);
                }

                this._lapTags.Clear();

                // Add titlement
                if (!this.HaveOneXyGraph && this._isTagsVisible && tags != null)
                {
                    // Labels are placed as fractions of the current Y range. Example: with Y from
                    // 0 to 200, the number sits at y = 2 and the title at y = 15. Graph_ZoomEvent
                    // moves them when the zoom changes.
                    double scaleDiff = this.graph.ZedGraph.GraphPane.YAxis.Scale.Max - this.graph.ZedGraph.GraphPane.YAxis.Scale.Min;
                    // The font size is computed once and shared by every tag, which lets
                    // Graph_Resize check only the first one.
                    float scaleFactor = TagsTextSize * this.GetFontScaleFactor();

                    foreach (KeyValuePair<int, string> tag in tags)
                    {
                        // X
                        double x = tag.Key;

                        // When an X mapping is given, the lap number is replaced by its mapped X
                        // position. Otherwise the lap number itself is used as X.
                        if (xAxis != null && xAxis.ContainsKey(tag.Key))
                        {
                            x = xAxis[tag.Key];
                        }

                        // Y
                        TextObj numLabel = new TextObj(tag.Key.ToString(), x, (0.01F * scaleDiff) + this.graph.ZedGraph.GraphPane.YAxis.Scale.Min);
                        numLabel.Location.AlignH = AlignH.Center;
                        numLabel.Location.AlignV = AlignV.Bottom;
                        numLabel.FontSpec.Size = scaleFactor;
                        numLabel.FontSpec.FontColor = Color.Black;
                        numLabel.FontSpec.Fill = new Fill(Color.Orange);
                        numLabel.FontSpec.StringAlignment = StringAlignment.Near;
                        // Tag 0 tells Graph_ZoomEvent to put this label at the 1% height.
                        numLabel.Tag = 0;

                        this.graph.ZedGraph.GraphPane.GraphObjList.Add(numLabel);
                        this._lapTags.Add(numLabel);

                        // Y
                        TextObj titleLabel = new TextObj(tag.Value, x, (0.075F * scaleDiff) + this.graph.ZedGraph.GraphPane.YAxis.Scale.Min);
                        // The title is rotated 60 degrees and starts at the tag's X position, so
                        // long titles slant up and to the right.
                        titleLabel.FontSpec.Angle = 60;
                        titleLabel.Location.AlignH = AlignH.Left;
                        titleLabel.Location.AlignV = AlignV.Center;
                        titleLabel.FontSpec.Size = scaleFactor;
                        titleLabel.FontSpec.FontColor = Color.Orange;
                        titleLabel.FontSpec.Fill = new Fill(Color.FromArgb(128, ColorVS2015Dark.DarkDark));
                        titleLabel.FontSpec.Border.IsVisible = false;
                        titleLabel.FontSpec.StringAlignment = StringAlignment.Near;
                        // Tag 1 selects the 7.5% height in Graph_ZoomEvent.
                        titleLabel.Tag = 1;

                        this.graph.ZedGraph.GraphPane.GraphObjList.Add(titleLabel);
                        this._lapTags.Add(titleLabel);
                    }
                }

                // RefreshGraph re-sorts and repaints so the new labels appear.
                this.RefreshGraph();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Draws the run bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        public void DrawRunBounds(Dictionary<int, Tuple<int, int>> bounds, Dictionary<int, double> xAxis)
        {
            // Removes both the old lines and the old labels. When run bounds are shown and no XY
            // alarm is drawn, it then adds one line and one label for each bound.
            MethodInvoker method = () =>
            {
                // Remove old bounds
                List<int> boundsIndex = new List<int>(this._runBoundsCurveList.Count);
                int index = 0;
                foreach (CurveItem curveItem in this.graph.ZedGraph.GraphPane.CurveList)
                {
                    // ContainsValue compares each pane curve with the stored run bound curves, so
                    // only those curves are selected.
                    if (this._runBoundsCurveList.ContainsValue(curveItem))
                    {
                        boundsIndex.Add(index);
                    }

                    index++;
                }

                // Removing from the back keeps the collected indexes valid.
                for (int i = boundsIndex.Count - 1; i >= 0; i--)
                {
                    this.graph.ZedGraph.GraphPane.CurveList.RemoveAt(boundsIndex[i]);
                }

                this._runBoundsCurveList.Clear();

                boundsIndex = new List<int>(this._runBoundsTextList.Count);
                index = 0;
                foreach (GraphObj graphObj in this.graph.ZedGraph.GraphPane.GraphObjList)
                {
                    if (graphObj is TextObj && this._runBoundsTextList.Contains((TextObj)graphObj))
                    {
                        boundsIndex.Add(index);
                    }

                    index++;
                }

                for (int i = boundsIndex.Count - 1; i >= 0; i--)
                {
                    this.graph.ZedGraph.GraphPane.GraphObjList.RemoveAt(boundsIndex[i]);
                }

                this._runBoundsTextList.Clear();

                if (!this.HaveOneXyGraph)
                {
                    // Re-add bounds
                    if (this._persistenceData.IsRunBoundsVisible || this._isRunBoundsVisible)
                    {
                        if (bounds != null)
                        {
                            float scale = RunBoundsTextSize * this.GetFontScaleFactor();

                            foreach (KeyValuePair<int, Tuple<int, int>> bound in bounds)
                            {
                                // Create the line
                                double start = bound.Value.Item1;
                                // Only Item1 positions the bound. If the X mapping contains that
                                // value, the mapped position replaces it; otherwise the start
                                // value itself is used as X.
                                if (xAxis != null && xAxis.ContainsKey(bound.Value.Item1))
                                {
                                    start = xAxis[bound.Value.Item1];
                                }

                                double[] x = { start, start };
                                // The line spans the Y scale as it is at drawing time.
                                // Graph_ZoomEvent stretches it again after each zoom.
                                double[] y = { this.graph.ZedGraph.GraphPane.YAxis.Scale.Min, this.graph.ZedGraph.GraphPane.YAxis.Scale.Max };
                                // Each bound is a two-point vertical line that spans the current Y
                                // scale. Graph_ZoomEvent resets those Y values in pairs.
                                LineItem curve = this.graph.AddCurve(99999 + "_#" + bound.Key.ToString(), x, y, this.graph.ZedGraph.GraphPane.XAxis.Color, ZedGraph.SymbolType.None);
                                // The keys come from the bounds dictionary, so they are unique,
                                // and Add cannot collide after the Clear above.
                                this._runBoundsCurveList.Add(bound.Key, curve);

                                // Create text
                                float yObj = 0;
                                var textObj = new TextObj(bound.Key.ToString(), start, yObj);
                                // X is in data coordinates and Y is a chart fraction, so a Y of 0
                                // keeps the text pinned to the top edge whatever the zoom.
                                textObj.Location.CoordinateFrame = CoordType.XChartFractionY2Scale;
                                textObj.Location.AlignH = AlignH.Left;
                                textObj.Location.AlignV = AlignV.Top;
                                textObj.FontSpec.Size = scale;
                                // The text and fill colours are swapped against the pane, so the
                                // label appears as a filled tag in the axis colour.
                                textObj.FontSpec.FontColor = this.graph.ZedGraph.GraphPane.Fill.Color;
                                textObj.FontSpec.Fill = new Fill(this.graph.ZedGraph.GraphPane.XAxis.Color);
                                textObj.FontSpec.Border = new Border(false, Color.Transparent, 0f);
                                textObj.FontSpec.StringAlignment = StringAlignment.Near;
                                // Tag 2 marks run bound labels among the graph objects.
                                textObj.Tag = 2;
                                this.graph.ZedGraph.GraphPane.GraphObjList.Add(textObj);
                                this._runBoundsTextList.Add(textObj);
                            }
                        }
                    }
                }

                // This is only a repaint, with no sort and no axis change. The new lines stay at
                // the end of CurveList until the next RefreshGraph.
                this.graph.Refresh();
            };
            this.InvokeMethode(method);
        }

        /// <summary>
        ///     Sets the global horizontal scale.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void SetGlobalHScale(double? min, double? max, bool enable)
        {
            // A global horizontal scale never applies to XY graphs.
            enable = enable && !this.HaveOneXyGraph;

            // Unchanged input returns early, which avoids a rescale and a repaint.
            if (this._globalHScaleMin == min && this._globalHScaleMax == max && this._globalHScaleEnable == enable)
            {
                return;
            }

            MethodInvoker method = () =>
            {
                this._globalHScaleMin = min;
                this._globalHScaleMax = max;
                this._globalHScaleEnable = enable;
                // The legend is told whether the global scale is active before the scale is
                // recomputed.
                this.legendControl.SetGlobalScalingInformation(this._globalHScaleEnable);
                this.DefineScale();
            };
            this.InvokeMethode(method);
        }
        #endregion

        #endregion

        #region Overrides of AtomForm

        /// <summary>
        ///     Sets the theme Visual studio 2015 Dark.
        /// </summary>
        protected override void SetThemeVS2015Dark()
        {
            // The graph colours follow the dark theme palette; DefineScale applies its own colours
            // to the Y axes after this.
            base.SetThemeVS2015Dark();
            this.graph.BackGroundColor = ColorVS2015Dark.DarkDark;
            this.graph.ForeGroundColor = ColorVS2015Dark.LightDark;
            this.graph.GridColor = ColorVS2015Dark.DarkLightLight;
        }

        protected override void OnContextMenuOpening(ContextMenuStrip menuStrip, ref CancelEventArgs e)
        {
            // After the base class builds the tab menu, the item tagged "copy" is renamed.
            base.OnContextMenuOpening(menuStrip, ref e);

            foreach (ToolStripMenuItem menuItem in menuStrip.Items)
            {
                if ((string)menuItem.Tag == "copy")
                {
                    menuItem.Text = "Copy graph";
                }
            }
        }
        #endregion

        #region Privates

        #region Static

        /// <summary>
        ///     Permet de trier un graphique à l'envers (courbe warning et alert devant)
        /// </summary>
        /// <param name="curveA">The curve a.</param>
        /// <param name="curveB">The curve b.</param>
        /// <returns></returns>
        private static int CompareAlarmCurve(CurveItem curveA, CurveItem curveB)
        {
            // A null curve compares as smaller than any curve that is not null, and two nulls
            // compare as equal.
            if (curveA == null)
            {
                if (curveB == null)
                {
                    return 0;
                }

                return -1;
            }

            if (curveB == null)
            {
                return 1;
            }

            // A label with no underscore gets index 0, so it sorts together with the alert curves.
            // Run bound curves are labelled "99999_#n" and therefore sort last.
            int indexA = 0;
            // Example: "05_<guid>" gives 5 and "99999_#3" gives 99999, so a regression line sorts
            // before the run bounds. Curves with the same prefix compare equal, and List.Sort
            // keeps no fixed order between them.
            string labelA = curveA.Label.Text;
            if (labelA.Length > 0)
            {
                if (labelA.Contains("_"))
                {
                    // InvariantInfo makes the parse independent of the user's culture.
                    indexA = int.Parse(labelA.Substring(0, labelA.IndexOf('_')), NumberFormatInfo.InvariantInfo);
                }
            }

            int indexB = 0;
            string labelB = curveB.Label.Text;
            if (labelB.Length > 0)
            {
                if (labelB.Contains("_"))
                {
                    indexB = int.Parse(labelB.Substring(0, labelB.IndexOf('_')), NumberFormatInfo.InvariantInfo);
                }
            }

            return indexA.CompareTo(indexB);
        }

        /// <summary>
        ///     Creates the loop x.
        /// </summary>
        /// <param name="valuesX">The values x.</param>
        /// <returns></returns>
        private static double[] CreateLoopX(double[] valuesX)
        {
            // Null or empty input returns null.
            if (valuesX != null && valuesX.Length != 0)
            {
                double amplitude = GetAmplitude(valuesX) * 10;
                // Five points are appended so that the curve can be closed. The X values go out
                // past the last point by ten times the X spread, come back before the first point,
                // and end on the first point. For example, with X = {1, 3}: the spread is 2, the
                // amplitude is 20, and the result is {1, 3, 23, 23, -19, -19, 1}.
                double[] newValuesX = new double[valuesX.Length + 5];
                for (int i = 0; i < valuesX.Length; i++)
                {
                    newValuesX[i] = valuesX[i];
                }

                newValuesX[valuesX.Length] = valuesX[valuesX.Length - 1] + amplitude;
                newValuesX[valuesX.Length + 1] = valuesX[valuesX.Length - 1] + amplitude;
                newValuesX[valuesX.Length + 2] = valuesX[0] - amplitude;
                newValuesX[valuesX.Length + 3] = valuesX[0] - amplitude;
                newValuesX[valuesX.Length + 4] = valuesX[0];

                return newValuesX;
            }

            return null;
        }

        /// <summary>
        ///     Closes the curve.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="loopValue">The loop value.</param>
        /// <returns></returns>
        private static double[] LoopCurve(double[] values, double loopValue)
        {
            if (values != null && values.Length != 0)
            {
                // The Y values are padded to match CreateLoopX: last, last+loop, first+loop,
                // first, first. Each added point lines up with the added X at the same index.
                double[] newValues = new double[values.Length + 5];
                // Example: Y = {4, 6} with loopValue 10 gives {4, 6, 6, 16, 14, 4, 4}, which pairs
                // point by point with the X example in CreateLoopX.
                for (int i = 0; i < values.Length; i++)
                {
                    newValues[i] = values[i];
                }

                newValues[values.Length] = values[values.Length - 1];
                newValues[values.Length + 1] = values[values.Length - 1] + loopValue;
                newValues[values.Length + 2] = values[0] + loopValue;
                newValues[values.Length + 3] = values[0];
                newValues[values.Length + 4] = values[0];

                return newValues;
            }

            return null;
        }

        /// <summary>
        /// With a null or empty array this returns double.MinValue - double.MaxValue, which is
        /// negative infinity.
        /// </summary>
        private static double GetAmplitude(double[] values)
        {
            double minY = double.MaxValue;
            double maxY = double.MinValue;

            FindMinMax(values, ref minY, ref maxY);

            return maxY - minY;
        }

        /// <summary>
        /// The min and max values are only widened here, so callers must seed them with MaxValue
        /// and MinValue.
        /// </summary>
        private static void FindMinMax(double[] values, ref double min, ref double max)
        {
            // A null array leaves min and max unchanged.
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    double value = values[i];
                    if (value > max)
                    {
                        max = value;
                    }

                    if (value < min)
                    {
                        min = value;
                    }
                }
            }
        }

        private static void SetCurveVisible(Dictionary<Guid, CurveItem> curves, Guid alarmId, bool isVisible)
        {
            // A missing dictionary or alarm is ignored, so callers can toggle every curve kind
            // without checking which ones were drawn.
            if (curves != null && curves.ContainsKey(alarmId))
            {
                curves[alarmId].IsVisible = isVisible;
            }
        }
        #endregion


        private void SetCurveProperties(LineItem curve, Color color, GraphSymbolType pointType, int symbolSize, bool isPointFill, DashStyle lineStyle, int lineSize, bool isLineVisible, bool isVisible, bool isY2Axis)
        {
            // Applies colour, visibility, line, symbol and axis settings to one curve. Every Draw
            // helper calls it right after CreateCurve.
            curve.Color = color;
            curve.IsVisible = isVisible;

            curve.Line.IsVisible = isLineVisible;
            curve.Line.Style = lineStyle;
            // One DPI correction value serves both the line width and the symbol size below.
            var dpiCorrection = ControlHelper.GetDpiCorrection(this);
            // Only widths above the normal width get DPI correction, so normal 1-pixel lines stay
            // exactly 1 pixel wide.
            if (lineSize > LineWidthNormal)
            {
                curve.Line.Width = lineSize * dpiCorrection;
            }
            else
            {
                curve.Line.Width = lineSize;
            }

            switch (pointType)
            {
                case GraphSymbolType.None:
                {
                    curve.Symbol.Type = ZedGraph.SymbolType.None;
                    break;
                }

                case GraphSymbolType.Square:
                {
                    curve.Symbol.Type = ZedGraph.SymbolType.Square;
                    break;
                }

                case GraphSymbolType.Diamond:
                {
                    curve.Symbol.Type = ZedGraph.SymbolType.Diamond;
                    break;
                }

                case GraphSymbolType.Triangle:
                {
                    curve.Symbol.Type = ZedGraph.SymbolType.Triangle;
                    break;
                }

                // RegressionType values and any unlisted GraphSymbolType fall back to a circle.
                default:
                {
                    curve.Symbol.Type = ZedGraph.SymbolType.Circle;
                    break;
                }
            }

            // With isPointFill false the symbol fill is left as it was; it is not cleared.
            if (isPointFill)
            {
                curve.Symbol.Fill = new Fill(color);
            }

            // The symbol size is always corrected for DPI, unlike the line width.
            curve.Symbol.Size = symbolSize * dpiCorrection;

            // The axis flag decides which Y range the curve widens in DefineRangeLimitInCurveList.
            curve.IsY2Axis = isY2Axis;
        }

        private void LegendControlZoomOutAll(object sender, EventArgs e)
        {
            // Auto zoom
            this.graph.ZedGraph.ZoomOutAll(this.graph.ZedGraph.GraphPane);
            this.DefineScale();
        }

        /// <summary>
        /// Only visible curves count. Each curve widens the Y or Y2 range depending on its axis,
        /// and it also marks that axis as in use.
        /// </summary>
        private void DefineRangeLimitInCurveList(Dictionary<Guid, CurveItem> list, ref double xmin, ref double xmax, ref double ymin, ref double ymax, ref double y2min, ref double y2max, ref bool hasYAxis, ref bool hasY2Axis)
        {
            // Example: a visible curve with Y from 3 to 9 on Y2 lowers y2min to at most 3 and
            // raises y2max to at least 9. It leaves ymin, ymax and hasYAxis alone.
            foreach (CurveItem curveItem in list.Values)
            {
                if (curveItem.IsVisible)
                {
                    double dXMin;
                    double dXMax;
                    double dYMin;
                    double dYMax;
                    // GetRange reports the extents of this curve alone within the pane.
                    curveItem.GetRange(out dXMin, out dXMax, out dYMin, out dYMax, false, false, this.graph.ZedGraph.GraphPane);
                    xmin = Math.Min(xmin, dXMin);
                    xmax = Math.Max(xmax, dXMax);
                    if (curveItem.IsY2Axis)
                    {
                        y2min = Math.Min(y2min, dYMin);
                        y2max = Math.Max(y2max, dYMax);
                        hasY2Axis = true;
                    }
                    else
                    {
                        ymin = Math.Min(ymin, dYMin);
                        ymax = Math.Max(ymax, dYMax);
                        hasYAxis = true;
                    }
                }
            }
        }

        private void DefineRangeLimit()
        {
            double xMin = double.MaxValue;
            double xMax = double.MinValue;
            double yMin = double.MaxValue;
            double yMax = double.MinValue;
            double y2Min = double.MaxValue;
            double y2Max = double.MinValue;
            bool hasYAxis = false;
            bool hasY2Axis = false;
            // Trendline, not processed points and zone curves are not in this list, so they never
            // widen the automatic range. Secondary sessions are added only when enabled, below.
            var listCurve = new List<Dictionary<Guid, CurveItem>> { this._normalCurveList, this._movemeanCurveList, this._movemeanMinCurveList, this._movemeanMaxCurveList, this._warningCurveList, this._minRangeWarningCurveList, this._maxRangeWarningCurveList, this._alertCurveList, this._minRangeAlertCurveList, this._maxRangeAlertCurveList };
            // Regression lines only extend the range when the horizontal scale is automatic.
            if (!this._persistenceData.IsManualScaleH)
            {
                listCurve.Add(this._linearRegressionNormal);
                listCurve.Add(this._linearRegressionAlert);
                listCurve.Add(this._linearRegressionWarning);
            }

            // Secondary sessions only affect the auto scale when SetScaleMode has enabled it.
            if (this._useAllSessionsForDefaultScale)
            {
                foreach (var secondaryCurve in this._secondarySessionCurveList)
                {
                    listCurve.Add(secondaryCurve.Value);
                }
            }

            foreach (var curveList in listCurve)
            {
                this.DefineRangeLimitInCurveList(curveList, ref xMin, ref xMax, ref yMin, ref yMax, ref y2Min, ref y2Max, ref hasYAxis, ref hasY2Axis);
            }

            // If no curve is visible, the bounds stay at their sentinel values (MaxValue and
            // MinValue), and both axes are flagged as unused.
            this.minScaleX = xMin;
            this.maxScaleX = xMax;
            this.minScaleY = yMin;
            this.maxScaleY = yMax;
            this.minScaleY2 = y2Min;
            this.maxScaleY2 = y2Max;
            this._hasYAxis = hasYAxis;
            this._hasY2Axis = hasY2Axis;
        }

        private void LegendControlScaleMinMaxChanged(object sender, bool isManualScaleV, double scaleMinV, double scaleMaxV, bool isManualScaleH, double scaleMinH, double scaleMaxH, double scaleTimeMinH, double scaleTimeMaxH, double scaleMinV2, double scaleMaxV2)
        {
            // Stores every manual scale value from the legend. The refresh that applies them runs
            // later, through the presenter.
            this._persistenceData.IsManualScaleH = isManualScaleH;
            this._persistenceData.IsManualScaleV = isManualScaleV;
            this._persistenceData.ScaleMaxV = scaleMaxV;
            this._persistenceData.ScaleMinV = scaleMinV;
            this._persistenceData.ScaleMinH = scaleMinH;
            this._persistenceData.ScaleMaxH = scaleMaxH;
            this._persistenceData.ScaleTimeMinH = scaleTimeMinH;
            this._persistenceData.ScaleTimeMaxH = scaleTimeMaxH;
            this._persistenceData.ScaleMaxV2 = scaleMaxV2;
            this._persistenceData.ScaleMinV2 = scaleMinV2;

            // Refreshing and saving run on a worker thread, so the legend event returns right
            // away.
            Task.Run(() =>
            {
                this.Presenter.Refresh();
                this.Presenter.SaveCurrentLayout();
            });
        }

        private void DrawNormalCurve(Guid alarmId, PointPairList normalPoints, PointPairList notProcessedPoints, PointPairList warningPoints, PointPairList alertPoints, bool isXy, bool showNotProcessedPoints, Color color)
        {
            // Draws the four point curves of an alarm: normal, not processed, warning and alert.
            // ListAlarm must already hold the alarm.
            GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
            bool masked = persistenceDataItem.Masked;

            // The first XY value recorded for the alarm stays, even if a later draw passes another
            // value.
            if (!this._isXyGraph.ContainsKey(alarmId))
            {
                this._isXyGraph.Add(alarmId, isXy);
            }

            this.legendControl.SetAlarmIsXyGraph(alarmId, isXy);

            // Normal
            LineItem curve = this.CreateCurve(alarmId, "02", normalPoints, this._normalCurveList);
            // The normal curve is styled through SetNormalCurveProperties, which HighlightCurve
            // reuses, so selection and style follow one rule.
            this.SetNormalCurveProperties(alarmId, color);

            // The Tag, true or false, reaches Presenter.GetPointToolTip through
            // Graph_PointValueEvent.
            curve.Tag = isXy;

            // Not processed points
            curve = this.CreateCurve(alarmId, "19", notProcessedPoints, this._notProcessedPointsList);
            // Not processed points never show a line and use unfilled symbols in the alarm colour.
            this.SetCurveProperties(curve, color, persistenceDataItem.SymbolType, persistenceDataItem.SymbolSize, false, DashStyle.Solid, persistenceDataItem.LineSize, false, showNotProcessedPoints, persistenceDataItem.IsY2Axis);
            curve.Tag = isXy;

            // Warning
            curve = this.CreateCurve(alarmId, "01", warningPoints, this._warningCurveList);
            // Warning and alert points are filled symbols with no line, drawn in the shared
            // warning and alert colours.
            this.SetCurveProperties(curve, this._warningPointColor, persistenceDataItem.SymbolType, persistenceDataItem.SymbolSize, true, DashStyle.Solid, persistenceDataItem.LineSize, false, !masked, persistenceDataItem.IsY2Axis);
            curve.Tag = isXy;

            // Alert
            curve = this.CreateCurve(alarmId, "00", alertPoints, this._alertCurveList);
            this.SetCurveProperties(curve, this._alertPointColor, persistenceDataItem.SymbolType, persistenceDataItem.SymbolSize, true, DashStyle.Solid, persistenceDataItem.LineSize, false, !masked, persistenceDataItem.IsY2Axis);
            curve.Tag = isXy;
        }

        /// <summary>
        /// No lines are drawn when xMin or xMax is still at its sentinel, which means there is no X
        /// data, or for XY graphs. Example: with xMin 1, xMax 50 and warnMinRange 10, the first
        /// line runs from (1, 10) to (50, 10).
        /// </summary>
        private void DrawThreshold(Guid alarmId, bool rangeAlarmEnable, double warnMinRange, double warnMaxRange, double alertMinRange, double alertMaxRange, double xMin, double xMax, bool isXy)
        {
            // Threshold card
            if (rangeAlarmEnable && xMin != double.MaxValue && xMax != double.MinValue && !isXy)
            {
                GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
                bool masked = persistenceDataItem.Masked;
                bool rangeMasked = persistenceDataItem.RangeMasked;

                double[] valuesX = { xMin, xMax };
                double[] valuesY = { warnMinRange, warnMinRange };
                PointPairList list = new PointPairList(valuesX, valuesY);
                LineItem curve = this.CreateCurve(alarmId, "12", list, this._minRangeWarningCurveList);
                // Threshold lines are hidden by either the alarm mask or the range mask.
                this.SetCurveProperties(curve, this._warningPointColor, GraphSymbolType.None, 0, false, DashStyle.DashDot, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);

                // The same X and Y arrays are reused for each line. This relies on PointPairList
                // copying its values when it is constructed.
                valuesY[0] = valuesY[1] = warnMaxRange;
                list = new PointPairList(valuesX, valuesY);
                curve = this.CreateCurve(alarmId, "13", list, this._maxRangeWarningCurveList);
                this.SetCurveProperties(curve, this._warningPointColor, GraphSymbolType.None, 0, false, DashStyle.DashDot, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);

                valuesY[0] = valuesY[1] = alertMinRange;
                list = new PointPairList(valuesX, valuesY);
                curve = this.CreateCurve(alarmId, "10", list, this._minRangeAlertCurveList);
                this.SetCurveProperties(curve, this._alertPointColor, GraphSymbolType.None, 0, false, DashStyle.DashDot, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);

                valuesY[0] = valuesY[1] = alertMaxRange;
                list = new PointPairList(valuesX, valuesY);
                curve = this.CreateCurve(alarmId, "11", list, this._maxRangeAlertCurveList);
                this.SetCurveProperties(curve, this._alertPointColor, GraphSymbolType.None, 0, false, DashStyle.DashDot, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
            }
        }

        /// <summary>
        /// The mean line is hidden only by the alarm mask, while the min and max bands also follow
        /// the range mask.
        /// </summary>
        private void DrawMoveMean(Guid alarmId, bool moveMeanAlarmEnable, PointPairList moveMeanPoints, PointPairList minMoveMeanPoints, PointPairList maxMoveMeanPoints, bool isXy)
        {
            // MoveMean
            if (moveMeanAlarmEnable && !isXy)
            {
                GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
                bool masked = persistenceDataItem.Masked;
                bool rangeMasked = persistenceDataItem.RangeMasked;

                // Mean
                LineItem curve = this.CreateCurve(alarmId, "07", moveMeanPoints, this._movemeanCurveList);
                this.SetCurveProperties(curve, this._moveMeanPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, LineWidthTrendline, true, !masked, persistenceDataItem.IsY2Axis);

                // Min threshold mean
                curve = this.CreateCurve(alarmId, "08", minMoveMeanPoints, this._movemeanMinCurveList);
                this.SetCurveProperties(curve, this._moveMeanPointColor, GraphSymbolType.None, 0, false, DashStyle.Dash, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);

                // Max threshold mean
                curve = this.CreateCurve(alarmId, "09", maxMoveMeanPoints, this._movemeanMaxCurveList);
                this.SetCurveProperties(curve, this._moveMeanPointColor, GraphSymbolType.None, 0, false, DashStyle.Dash, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
            }
        }

        private void DrawLinearReg(Guid alarmId, bool linearRegAlarmEnable, PointPairList linearRegNormalPoints, PointPairList linearRegWarningPoints, PointPairList linearRegAlertPoints, bool isXy, Color color)
        {
            if (linearRegAlarmEnable && !isXy)
            {
                GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
                bool masked = persistenceDataItem.Masked;
                // An empty list skips its curve, so a regression curve drawn earlier for this
                // alarm stays as it was.
                if (linearRegNormalPoints.Count > 0)
                {
                    // Normal regression line
                    LineItem curve = this.CreateCurve(alarmId, "05", linearRegNormalPoints, this._linearRegressionNormal);
                    this.SetCurveProperties(curve, color, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked, persistenceDataItem.IsY2Axis);
                }

                if (linearRegWarningPoints.Count > 0)
                {
                    // Warning regression line
                    LineItem curve = this.CreateCurve(alarmId, "06", linearRegWarningPoints, this._linearRegressionWarning);
                    this.SetCurveProperties(curve, this._warningPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked, persistenceDataItem.IsY2Axis);
                }

                if (linearRegAlertPoints.Count > 0)
                {
                    // Alert regression line
                    LineItem curve = this.CreateCurve(alarmId, "04", linearRegAlertPoints, this._linearRegressionAlert);
                    this.SetCurveProperties(curve, this._alertPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked, persistenceDataItem.IsY2Axis);
                }
            }
        }

        private void DrawZones(Guid alarmId, bool zoneAlarmEnabled, PointPairList zoneWarnBottomPoints, PointPairList zoneWarnTopPoints, PointPairList zoneAlertBottomPoints, PointPairList zoneAlertTopPoints, bool isXy)
        {
            // Zones are drawn only for XY graphs, which is the opposite of the moving mean and
            // regression cases.
            if (zoneAlarmEnabled & isXy)
            {
                GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
                bool masked = persistenceDataItem.Masked;
                bool rangeMasked = persistenceDataItem.RangeMasked;
                // This changes the line type for the whole pane, not only for the zone curves.
                this.graph.ZedGraph.GraphPane.LineType = LineType.Normal;
                if (zoneWarnBottomPoints.Count > 0)
                {
                    // Warning bottom zone
                    LineItem curve = this.CreateCurve(alarmId, "16", zoneWarnBottomPoints, this._zoneWarnBottomCurves);
                    this.SetCurveProperties(curve, this._warningPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
                    // Line.Fill gives a translucent band in the warning colour, using the same RGB
                    // with a low alpha.
                    curve.Line.Fill = new Fill(Color.FromArgb(24 , this._warningPointColor.R, this._warningPointColor.G, this._warningPointColor.B));
                }

                if (zoneWarnTopPoints.Count > 0)
                {
                    // Warning top zone
                    LineItem curve = this.CreateCurve(alarmId, "14", zoneWarnTopPoints, this._zoneWarnTopCurves);
                    this.SetCurveProperties(curve, this._warningPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
                    curve.Line.Fill = new Fill(Color.FromArgb(24, this._warningPointColor.R, this._warningPointColor.G, this._warningPointColor.B));
                }

                if (zoneAlertBottomPoints.Count > 0)
                {
                    // Error bottom zone
                    LineItem curve = this.CreateCurve(alarmId, "18", zoneAlertBottomPoints, this._zoneAlertBottomCurves);
                    this.SetCurveProperties(curve, this._alertPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
                    curve.Line.Fill = new Fill(Color.FromArgb(24, this._alertPointColor.R, this._alertPointColor.G, this._alertPointColor.B));
                }

                if (zoneAlertTopPoints.Count > 0)
                {
                    // Error top zone
                    LineItem curve = this.CreateCurve(alarmId, "15", zoneAlertTopPoints, this._zoneAlertTopCurves);
                    this.SetCurveProperties(curve, this._alertPointColor, GraphSymbolType.None, 0, false, DashStyle.Solid, 1, true, !masked && !rangeMasked, persistenceDataItem.IsY2Axis);
                    curve.Line.Fill = new Fill(Color.FromArgb(24, this._alertPointColor.R, this._alertPointColor.G, this._alertPointColor.B));
                }
            }
        }

        private void DrawTrendline(Guid alarmId, PointPairList trendlinePoints, Color color)
        {
            // With no trendline points, no curve is created.
            if (trendlinePoints.Count == 0)
            {
                return;
            }

            GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
            bool masked = persistenceDataItem.Masked;
            // The trendline uses the same "02" prefix as the normal curve, so the two sort into
            // the same group.
            LineItem curve = this.CreateCurve(alarmId, "02", trendlinePoints, this._trendlineCurves);
            // The trendline is dotted, drawn at the trendline width in the alarm colour.
            this.SetCurveProperties(curve, color, GraphSymbolType.None, 0, false, DashStyle.Dot, LineWidthTrendline, true, !masked, persistenceDataItem.IsY2Axis);
        }

        private void AddCurveTolegend(Guid alarmId, string alarmName, StatusType curveStatus)
        {
            GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];

            bool masked = persistenceDataItem.Masked;
            bool rangeMasked = persistenceDataItem.RangeMasked;
            bool secondaryCurveMasked = persistenceDataItem.SecondaryCurveMasked;
            // The inverted flag is passed on, so the legend receives "visible" rather than
            // "masked".
            bool notProcessedPointsMasked = !persistenceDataItem.NotProcessedPointsMasked;

            if (!this._alarmNameList.ContainsKey(alarmId))
            {
                this._alarmNameList.Add(alarmId, alarmName);
            }

            // The legend receives the masks and the persisted style, axis, index and trendline
            // settings. The colour goes through GetDefaultColor, so an unset colour shows as the
            // view's default colour.
            this.legendControl.AddCurve(
                alarmId,
                alarmName,
                this.GetDefaultColor(persistenceDataItem.Color),
                curveStatus,
                masked,
                rangeMasked,
                secondaryCurveMasked,
                notProcessedPointsMasked,
                persistenceDataItem.LegendIndex,
                persistenceDataItem.LineStyle,
                persistenceDataItem.LineSize,
                persistenceDataItem.SymbolType,
                persistenceDataItem.SymbolSize,
                persistenceDataItem.IsY2Axis,
                persistenceDataItem.Trendline,
                persistenceDataItem.PolynomialOrder);
        }
        #endregion

        #region Curves

        /// <summary>
        /// Only one curve exists per alarm in each dictionary. A second call for the same alarm
        /// returns the existing curve and ignores the new points, so redrawn data has to go through
        /// ClearGraph or RemoveCurve first. The label has the form "&lt;layoutOrder&gt;_&lt;alarm
        /// guid&gt;", which CompareAlarmCurve and Graph_PointValueEvent both parse.
        /// </summary>
        private LineItem CreateCurve(Guid alarmId, string layoutOrder, PointPairList points, Dictionary<Guid, CurveItem> curveListToInsert)
        {
            LineItem curve;
            if (!curveListToInsert.ContainsKey(alarmId))
            {
                // New curves start white, and the caller sets the real colour right after.
                curve = this.graph.AddCurve(layoutOrder + "_" + alarmId.ToString(), points, Color.White);
                curveListToInsert.Add(alarmId, curve);
            }
            else
            {
                curve = (LineItem)curveListToInsert[alarmId];
            }

            return curve;
        }

        private void SetNormalCurveProperties(Guid alarmId, Color color)
        {
            // Does nothing unless both the curve and the XY entry exist. DrawNormalCurve makes
            // sure of both before calling it.
            if (this._normalCurveList.ContainsKey(alarmId) && this._isXyGraph.ContainsKey(alarmId))
            {
                GraphFormPersistenceDataItem persistenceDataItem = this._persistenceData.ListAlarm[alarmId];
                LineItem curve = (LineItem)this._normalCurveList[alarmId];
                DashStyle lineStyle = persistenceDataItem.LineStyle;
                // The selected alarm is drawn wider. XY curves never show a line, so selection
                // does not change them.
                int lineSize = this.SelectedAlarmId == alarmId ? LineWidthSelected : persistenceDataItem.LineSize;
                // DashStyle.Custom is used to mean "no line".
                bool isLineVisible = lineStyle != DashStyle.Custom;

                bool masked = persistenceDataItem.Masked;
                if (this._isXyGraph[alarmId])
                {
                    // XY curves get a hidden line of width 0 and filled symbols.
                    this.SetCurveProperties(curve, color, persistenceDataItem.SymbolType, persistenceDataItem.SymbolSize, true, DashStyle.Solid, 0, false, !masked, persistenceDataItem.IsY2Axis);
                }
                else
                {
                    this.SetCurveProperties(curve, color, persistenceDataItem.SymbolType, persistenceDataItem.SymbolSize, true, lineStyle, lineSize, isLineVisible, !masked, persistenceDataItem.IsY2Axis);
                }
            }
        }

        private void RefreshGraph()
        {
            // Curves are sorted by the numeric prefix of their label (the text before the first
            // underscore), so the prefix passed to CreateCurve decides the drawing order. Alert
            // points use "00" and warning points use "01", so they sort ahead of normal points
            // ("02"); secondary sessions ("17") and not processed points ("19") sort near the end.
            // A label whose prefix is not an integer makes int.Parse throw while sorting.
            this.graph.ZedGraph.GraphPane.CurveList.Sort(CompareAlarmCurve);
            this.graph.ZedGraph.AxisChange();
            this.graph.Refresh();
        }

        private Color GetDefaultColor(Color color)
        {
            // Color.Empty is the only value replaced.
            if (color == Color.Empty)
            {
                return this._defaultColor;
            }

            return color;
        }

        private void AddAxisTitle(Alarm alarm)
        {
            // The X channel name is appended on every call, even when it is already in the list.
            if (!string.IsNullOrEmpty(alarm.ChannelNameX))
            {
                if (!this._axisTitleList.ContainsKey(0))
                {
                    this._axisTitleList.Add(0, new List<string> { alarm.ChannelNameX });
                }
                else
                {
                    this._axisTitleList[0].Add(alarm.ChannelNameX);
                }
            }

            if (!string.IsNullOrEmpty(alarm.ChannelName))
            {
                // The title goes to the right axis (2) or the left axis (1), depending on the
                // alarm's Y2 setting. Duplicate names are appended again on each draw until
                // ClearGraph.
                int index = this._persistenceData.ListAlarm[alarm.Id].IsY2Axis ? 2 : 1;

                // The first name for an axis creates its list; later names are appended.
                if (!this._axisTitleList.ContainsKey(index))
                {
                    this._axisTitleList.Add(index, new List<string> { alarm.ChannelName });
                    return;
                }

                this._axisTitleList[index].Add(alarm.ChannelName);
            }
        }
        #endregion

        #region Curve events

        private void LegendControlLegendItemVisibleChanged(object sender, EventArgs e)
        {
            LegendControl legendControl = sender as LegendControl;
            if (legendControl != null)
            {
                // The legend item visibility is persisted and saved straight away, with no redraw.
                this._persistenceData.IsLegendItemVisible = legendControl.IsLegendItemVisible;
                this.Presenter.SaveCurrentLayout();
            }
        }

        private void ChangeMoveMeanColor(Color newColor)
        {
            // Recolours the mean line and both band curves, but only when the colour actually
            // changes.
            if (this._moveMeanPointColor != newColor)
            {
                this._moveMeanPointColor = newColor;

                foreach (CurveItem curveItem in this._movemeanCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._movemeanMaxCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._movemeanMinCurveList.Values)
                {
                    curveItem.Color = newColor;
                }
            }
        }

        private void ChangeAlertColor(Color newColor)
        {
            // Only curves already in these dictionaries are recoloured. Later draws read
            // _alertPointColor directly.
            if (this._alertPointColor != newColor)
            {
                this._alertPointColor = newColor;

                foreach (CurveItem curveItem in this._alertCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._linearRegressionAlert.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._maxRangeAlertCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._minRangeAlertCurveList.Values)
                {
                    curveItem.Color = newColor;
                }
            }
        }

        private void ChangeWarningColor(Color newColor)
        {
            if (this._warningPointColor != newColor)
            {
                // The warning zones are recoloured here as well, so their line colour follows;
                // their fill keeps the colour it was created with.
                this._warningPointColor = newColor;

                foreach (CurveItem curveItem in this._warningCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._linearRegressionWarning.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._maxRangeWarningCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._minRangeWarningCurveList.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._zoneWarnBottomCurves.Values)
                {
                    curveItem.Color = newColor;
                }

                foreach (CurveItem curveItem in this._zoneWarnTopCurves.Values)
                {
                    curveItem.Color = newColor;
                }
            }
        }

        private void LegendItemColorChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                // The colour is persisted even when the curves themselves are not recoloured
                // below.
                if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                {
                    this._persistenceData.ListAlarm[item.ID].Color = item.Color;
                }

                // When the presenter uses one colour for all main curves, the curves keep their
                // colour and only the persisted value changes.
                if (!this.Presenter.IsMainUniqueColorEnabled)
                {
                    try
                    {
                        this.BeginUpdate();
                        if (this._normalCurveList.ContainsKey(item.ID))
                        {
                            this._normalCurveList[item.ID].Color = item.Color;
                        }

                        if (this._linearRegressionNormal.ContainsKey(item.ID))
                        {
                            this._linearRegressionNormal[item.ID].Color = item.Color;
                        }

                        if (this._notProcessedPointsList.ContainsKey(item.ID))
                        {
                            this._notProcessedPointsList[item.ID].Color = item.Color;
                        }

                        this.RefreshGraph();
                    }
                    finally
                    {
                        this.EndUpdate();
                    }
                }

                // The layout is saved in both cases.
                this.Presenter.SaveCurrentLayout();
            }
        }

        private void OnRangeCurveVisibleChange(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                try
                {
                    this.BeginUpdate();
                    if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                    {
                        this._persistenceData.ListAlarm[item.ID].RangeMasked = item.RangeCurveAreMasked;
                    }

                    // The range curves stay hidden while the whole alarm is masked, even if their
                    // own mask is cleared.
                    this.SetRangeCurveVisible(item.ID, !item.RangeCurveAreMasked && !item.CurveIsMasked);
                    // DefineScale runs because hidden curves no longer count toward the automatic
                    // range.
                    this.DefineScale();
                }
                finally
                {
                    this.EndUpdate();
                }

                this.Presenter.SaveCurrentLayout();
            }
        }

        private void OnSecondaryCurveVisibleChange(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                try
                {
                    this.BeginUpdate();
                    if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                    {
                        this._persistenceData.ListAlarm[item.ID].SecondaryCurveMasked = item.SecondaryCurveIsMasked;
                    }

                    // The secondary curves follow their own mask combined with the main mask.
                    this.SetSecondaryCurveVisible(item.ID, !item.SecondaryCurveIsMasked && !item.CurveIsMasked);
                    this.DefineScale();
                }
                finally
                {
                    this.EndUpdate();
                }

                this.Presenter.SaveCurrentLayout();
            }
        }

        private void OnAllPointsVisibleChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                this.BeginUpdate();
                if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                {
                    // The legend reports visibility, so the value is inverted before it is stored
                    // as a mask.
                    this._persistenceData.ListAlarm[item.ID].NotProcessedPointsMasked = !item.AllPointsVisible;
                }

                // This handler has no try/finally, unlike the ones next to it, so an exception
                // would leave BeginUpdate unbalanced.
                this.SetAllPointsCurveVisible(item.ID, this._showNotProcessedPoints && (item.AllPointsVisible && !item.CurveIsMasked));
                this.DefineScale();
                this.EndUpdate();
                this.Presenter.SaveCurrentLayout();
            }
        }

        private void OnCurveVisibleChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                try
                {
                    this.BeginUpdate();
                    if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                    {
                        // The persisted mask is updated before the curves, so a save during the
                        // update sees the new value.
                        this._persistenceData.ListAlarm[item.ID].Masked = item.CurveIsMasked;
                    }

                    // Masking the main curve hides every dependent curve. Each group's own mask is
                    // combined with it.
                    this.SetNormalCurveVisible(item.ID, !item.CurveIsMasked);
                    this.SetRangeCurveVisible(item.ID, !item.CurveIsMasked && !item.RangeCurveAreMasked);
                    this.SetSecondaryCurveVisible(item.ID, !item.CurveIsMasked && !item.SecondaryCurveIsMasked);
                    this.SetAllPointsCurveVisible(item.ID, !item.CurveIsMasked && item.AllPointsVisible && this._showNotProcessedPoints);
                    this.SetTrendlineCurveVisible(item.ID, !item.CurveIsMasked);
                    this.DefineScale();
                }
                finally
                {
                    this.EndUpdate();
                }

                this.Presenter.SaveCurrentLayout();
            }
        }

        private void SetRangeCurveVisible(Guid alarmId, bool isVisible)
        {
            // Covers the threshold lines, the moving mean bands and the zones. The moving mean
            // line itself is handled by SetNormalCurveVisible.
            SetCurveVisible(this._maxRangeAlertCurveList, alarmId, isVisible);
            SetCurveVisible(this._maxRangeWarningCurveList, alarmId, isVisible);
            SetCurveVisible(this._minRangeAlertCurveList, alarmId, isVisible);
            SetCurveVisible(this._minRangeWarningCurveList, alarmId, isVisible);
            SetCurveVisible(this._movemeanMinCurveList, alarmId, isVisible);
            SetCurveVisible(this._movemeanMaxCurveList, alarmId, isVisible);
            SetCurveVisible(this._zoneWarnBottomCurves, alarmId, isVisible);
            SetCurveVisible(this._zoneWarnTopCurves, alarmId, isVisible);
            SetCurveVisible(this._zoneAlertBottomCurves, alarmId, isVisible);
            SetCurveVisible(this._zoneAlertTopCurves, alarmId, isVisible);
        }

        private void SetSecondaryCurveVisible(Guid alarmId, bool isVisible)
        {
            foreach (Dictionary<Guid, CurveItem> curveList in this._secondarySessionCurveList.Values)
            {
                SetCurveVisible(curveList, alarmId, isVisible);
            }
        }

        private void SetNormalCurveVisible(Guid alarmId, bool isVisible)
        {
            SetCurveVisible(this._normalCurveList, alarmId, isVisible);
            SetCurveVisible(this._alertCurveList, alarmId, isVisible);
            SetCurveVisible(this._warningCurveList, alarmId, isVisible);
            // Here the secondary curves get the main flag alone. OnCurveVisibleChanged then calls
            // SetSecondaryCurveVisible again with the secondary mask combined, so the later call
            // decides.
            this.SetSecondaryCurveVisible(alarmId, isVisible);
            SetCurveVisible(this._movemeanCurveList, alarmId, isVisible);
            SetCurveVisible(this._linearRegressionAlert, alarmId, isVisible);
            SetCurveVisible(this._linearRegressionNormal, alarmId, isVisible);
            SetCurveVisible(this._linearRegressionWarning, alarmId, isVisible);
        }

        private void SetAllPointsCurveVisible(Guid alarmId, bool isVisible)
        {
            SetCurveVisible(this._notProcessedPointsList, alarmId, isVisible);
        }

        private void SetTrendlineCurveVisible(Guid alarmId, bool isVisible)
        {
            SetCurveVisible(this._trendlineCurves, alarmId, isVisible);
        }

        /// <summary>
        /// Every curve for the alarm is removed from the pane and from its dictionary. The
        /// persistence entry is removed too, so the alarm is not reloaded.
        /// </summary>
        private void LegendItemSuppressionAsked(object sender, EventArgsOneParameter<Guid> e)
        {
            try
            {
                this.BeginUpdate();
                // Every curve kind, including each secondary session, is removed inside one update
                // bracket so the pane repaints once.
                Guid alarmId = e.Arg;

                // Normal
                this.RemoveCurve(alarmId, this._normalCurveList);
                this.RemoveCurve(alarmId, this._warningCurveList);
                this.RemoveCurve(alarmId, this._alertCurveList);
                this.RemoveCurve(alarmId, this._maxRangeAlertCurveList);
                this.RemoveCurve(alarmId, this._maxRangeWarningCurveList);
                this.RemoveCurve(alarmId, this._minRangeAlertCurveList);
                this.RemoveCurve(alarmId, this._minRangeWarningCurveList);
                this.RemoveCurve(alarmId, this._movemeanCurveList);
                this.RemoveCurve(alarmId, this._movemeanMaxCurveList);
                this.RemoveCurve(alarmId, this._movemeanMinCurveList);
                this.RemoveCurve(alarmId, this._linearRegressionNormal);
                this.RemoveCurve(alarmId, this._linearRegressionWarning);
                this.RemoveCurve(alarmId, this._linearRegressionAlert);
                this.RemoveCurve(alarmId, this._zoneWarnBottomCurves);
                this.RemoveCurve(alarmId, this._zoneWarnTopCurves);
                this.RemoveCurve(alarmId, this._zoneAlertBottomCurves);
                this.RemoveCurve(alarmId, this._zoneAlertTopCurves);
                this.RemoveCurve(alarmId, this._trendlineCurves);

                // Secondary session
                foreach (Dictionary<Guid, CurveItem> curveList in this._secondarySessionCurveList.Values)
                {
                    this.RemoveCurve(alarmId, curveList);
                }

                // Normal zone without moveMean zone
                this.RemoveCurve(alarmId, this._notProcessedPointsList);
                // Once the entry is gone and the layout is saved, LoadOptions no longer asks for
                // this alarm.
                if (this._persistenceData.ListAlarm.ContainsKey(alarmId))
                {
                    this._persistenceData.ListAlarm.Remove(alarmId);
                }

                // AlarmRemoved is raised inside the update bracket, before the XY flag is dropped.
                if (this.AlarmRemoved != null)
                {
                    this.AlarmRemoved(this, new EventArgsOneParameter<Guid>(alarmId));
                }

                if (this._isXyGraph.ContainsKey(alarmId))
                {
                    this._isXyGraph.Remove(alarmId);
                }
            }
            finally
            {
                this.EndUpdate();
            }

            // Saving happens after EndUpdate, and the refresh runs on a worker task.
            this.Presenter.SaveCurrentLayout();

            Task.Run(() =>
            {
                this.Presenter.Refresh();
            });
        }

        private void RemoveCurve(Guid alarmId, Dictionary<Guid, CurveItem> curves)
        {
            if (curves != null && curves.ContainsKey(alarmId))
            {
                // The pane and the dictionary must be updated together. Otherwise a later
                // CreateCurve would reuse a curve that is no longer drawn.
                this.graph.ZedGraph.GraphPane.CurveList.Remove(curves[alarmId]);
                curves.Remove(alarmId);
            }
        }

        private void LegendControlRatioLocationChanged(object sender, EventArgs e)
        {
            // The position is only stored here; it is written out with the next SaveCurrentLayout.
            this._persistenceData.LegendRatioLocationX = this.legendControl.RatioLocationX;
            this._persistenceData.LegendRatioLocationY = this.legendControl.RatioLocationY;
        }

        private void LegendItemClick(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            // Nothing happens when no handler is attached.
            if (item != null && this.AskSelectAlarm != null)
            {
                this.AskSelectAlarm.Invoke(this, new EventArgsOneParameter<Guid>(item.ID));
            }
        }

        private void LegendItemReorganized(object sender, EventArgsOneParameter<Dictionary<Guid, int>> e)
        {
            // Ids that are not in ListAlarm are ignored.
            foreach (var pair in e.Arg)
            {
                if (this._persistenceData.ListAlarm.ContainsKey(pair.Key))
                {
                    this._persistenceData.ListAlarm[pair.Key].LegendIndex = pair.Value;
                }
            }

            this.Presenter.SaveCurrentLayout();
        }

        private void LegendControlBtSetLapNotUsedOutWindowClick(object sender, EventArgs e)
        {
            this.InvokeEventHandlerWithMinMaxXY((minX, minY, maxX, maxY) => this.SetChannelLapNotUsedOutWindowAsked?.Invoke(this, minX, minY, maxX, maxY));
        }

        private void LegendControlBtSetLapNotUsedInWindowClick(object sender, EventArgs e)
        {
            this.InvokeEventHandlerWithMinMaxXY((minX, minY, maxX, maxY) => this.SetChannelLapNotUsedInWindowAsked?.Invoke(this, minX, minY, maxX, maxY));
        }

        private void LegendControlBtDisableAlarmInWindowClick(object sender, EventArgs e)
        {
            this.InvokeEventHandlerWithMinMaxXY((minX, minY, maxX, maxY) => this.DisableAlarmInWindowAsked?.Invoke(this, minX, minY, maxX, maxY));
        }

        private void InvokeEventHandlerWithMinMaxXY(Action<double, double, double, double> action)
        {
            // The window is the currently visible X and Y range, so the legend buttons act on the
            // area the user has zoomed into.
            double minX = this.graph.ZedGraph.GraphPane.XAxis.Scale.Min;
            double maxX = this.graph.ZedGraph.GraphPane.XAxis.Scale.Max;
            double minY = this.graph.ZedGraph.GraphPane.YAxis.Scale.Min;
            double maxY = this.graph.ZedGraph.GraphPane.YAxis.Scale.Max;
            // The window bounds use the Y2 scale when the selected alarm is plotted on the right
            // axis.
            if (this.SelectedAlarmId != Guid.Empty && this._persistenceData.ListAlarm.ContainsKey(this.SelectedAlarmId))
            {
                GraphFormPersistenceDataItem alarm = this._persistenceData.ListAlarm[this.SelectedAlarmId];
                if (alarm != null && alarm.IsY2Axis)
                {
                    minY = this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Min;
                    maxY = this.graph.ZedGraph.GraphPane.Y2Axis.Scale.Max;
                }
            }

            // The arguments are passed as minX, minY, maxX, maxY, matching the lambdas in the
            // three button handlers.
            action(minX, minY, maxX, maxY);
        }

        private void LegendControlBtShowRunBoundsClick(object sender, EventArgs e)
        {
            // Each click flips the persisted flag, and the presenter refresh then applies it.
            this._persistenceData.IsRunBoundsVisible = !this._persistenceData.IsRunBoundsVisible;

            Task.Run(() =>
            {
                this.Presenter.Refresh();
                this.Presenter.SaveCurrentLayout();
            });
        }

        private void HighlightCurve()
        {
            // Runs asynchronously. The normal curves are restyled with their current colours, so
            // only their line width follows the selection. Secondary curves get the same width
            // rule as DrawSecondaryAlarm.
            var method = new MethodInvoker(() =>
            {
                try
                {
                    this.BeginUpdate();

                    foreach (var curvePair in this._normalCurveList)
                    {
                        // Passing the curve's own colour keeps any recolouring done by
                        // LegendItemColorChanged.
                        this.SetNormalCurveProperties(curvePair.Key, curvePair.Value.Color);
                    }

                    var dpiCorrection = ControlHelper.GetDpiCorrection(this);
                    foreach (var secondaryCurveList in this._secondarySessionCurveList.Values)
                    {
                        foreach (var curvePair in secondaryCurveList)
                        {
                            Guid curveAlarmId = curvePair.Key;
                            LineItem curve = (LineItem)curvePair.Value;

                            // One DPI correction value, taken above, serves every secondary curve.
                            int lineSize = this.SelectedAlarmId == curveAlarmId && this.Presenter.IsSecondarySessionHighlightEnabled ? LineWidthSelected : LineWidthNormal;
                            if (lineSize > LineWidthNormal)
                            {
                                curve.Line.Width = lineSize * dpiCorrection;
                            }
                            else
                            {
                                curve.Line.Width = lineSize;
                            }
                        }
                    }

                    this.RefreshGraph();
                }
                finally
                {
                    this.EndUpdate();
                }
            });
            this.InvokeMethodeAsync(method);
        }

        private void LegendControlBtSortDataClick(object sender, EventArgs e)
        {
            // Sorting is refused while any XY alarm is drawn.
            if (this.HaveOneXyGraph)
            {
                return;
            }

            // The field is written directly rather than through the AxisType setter, since the
            // value already comes from the legend.
            this._axisType = this.legendControl.AxisType;
            this._persistenceData.AxisType = this._axisType;

            Task.Run(() =>
            {
                this.Presenter.Refresh();
                this.Presenter.SaveCurrentLayout();
            });
        }

        private void LegendItemStyleChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                {
                    // Only the style values are copied. The redraw that applies them comes from
                    // the presenter refresh below.
                    GraphFormPersistenceDataItem persistenceAlarm = this._persistenceData.ListAlarm[item.ID];
                    persistenceAlarm.LineStyle = item.LineStyle;
                    persistenceAlarm.LineSize = item.LineSize;
                    persistenceAlarm.SymbolType = item.SymbolType;
                    persistenceAlarm.SymbolSize = item.SymbolSize;
                }

                // The presenter refresh runs off the UI thread. Drawing comes back through
                // InvokeMethode.
                Task.Run(() =>
                {
                    // Rescaling is blocked for the whole refresh so that changing the style does
                    // not reset the zoom.
                    this._isRefreshingStyle = true;
                    try
                    {
                        this.Presenter.Refresh();
                    }
                    finally
                    {
                        this._isRefreshingStyle = false;
                    }
                    
                    this.Presenter.SaveCurrentLayout();
                });
            }
        }

        private void LegendItemAxisChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                {
                    // The Draw helpers and AddAxisTitle read IsY2Axis from this entry, so the
                    // change shows once the presenter refresh redraws.
                    this._persistenceData.ListAlarm[item.ID].IsY2Axis = item.IsY2Axis;
                }

                Task.Run(() =>
                {
                    this.Presenter.Refresh();
                    this.Presenter.SaveCurrentLayout();
                });
            }
        }

        private void LegendItemTrendlineChanged(object sender, EventArgs e)
        {
            LegendItemControl item = sender as LegendItemControl;
            if (item != null)
            {
                if (this._persistenceData.ListAlarm.ContainsKey(item.ID))
                {
                    GraphFormPersistenceDataItem persistenceAlarm = this._persistenceData.ListAlarm[item.ID];
                    // GetTrendlineInfo returns these values to its callers.
                    persistenceAlarm.Trendline = item.Trendline;
                    persistenceAlarm.PolynomialOrder = item.PolynomialOrder;
                }

                Task.Run(() =>
                {
                    this.Presenter.Refresh();
                    this.Presenter.SaveCurrentLayout();
                });
            }
        }
        #endregion

        #region Add alarm event

        /// <summary>
        /// The effect is reset first, so a locked graph, or data that is not an alarm node, refuses
        /// the drop.
        /// </summary>
        private void AtomZedGraph1_DragEnter(object sender, DragEventArgs e)
        {
            // Lock to prevent drag/drop alarm when locked
            e.Effect = DragDropEffects.None;

            if (this._isLocked)
            {
                return;
            }

            // Only a tree node whose data record is an alarm of type Alarm is accepted.
            if (e.Data.GetDataPresent(typeof(TreeListNode)))
            {
                TreeListNode source = (TreeListNode)e.Data.GetData(typeof(TreeListNode));
                if (source != null)
                {
                    AlarmNode alarmNode = source.TreeList.GetDataRecordByNode(source) as AlarmNode;
                    if (alarmNode != null && alarmNode.AlarmType == AlarmDataType.Alarm)
                    {
                        e.Effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll;
                    }
                }
            }
        }

        private void AtomZedGraph1_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeListNode)))
            {
                TreeListNode source = (TreeListNode)e.Data.GetData(typeof(TreeListNode));

                // The lock is not checked again here. A locked graph already set Effect to None in
                // DragEnter, and WinForms raises no DragDrop for a refused drop.
                List<Guid> alarmIds = new List<Guid>();
                // Every selected node is taken, not only the dragged one. Nodes that are not
                // alarms are skipped.
                foreach (TreeListNode node in source.TreeList.Selection)
                {
                    AlarmNode alarmNode = source.TreeList.GetDataRecordByNode(node) as AlarmNode;
                    if (alarmNode != null && alarmNode.AlarmType == AlarmDataType.Alarm)
                    {
                        alarmIds.Add(alarmNode.Id);
                    }
                }

                // The list can be empty when no selected node is an alarm; it is still passed on.
                if (this.AddAlarms != null)
                {
                    EventArgsTwoParameters<List<Guid>, bool> args = new EventArgsTwoParameters<List<Guid>, bool>(alarmIds, true);
                    this.AddAlarms.Invoke(this, args);
                }
            }
        }
        #endregion

        #region Context menu

        private void Graph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // Removes ZedGraph's "set_default" item, renames the copy item, then puts the legend
            // copy item first.
            foreach (ToolStripMenuItem menuItem in menuStrip.Items)
            {
                if ((string)menuItem.Tag == "set_default")
                {
                    // The loop breaks right after Remove, which keeps the enumeration valid.
                    menuStrip.Items.Remove(menuItem);
                    break;
                }
            }

            foreach (ToolStripMenuItem menuItem in menuStrip.Items)
            {
                if ((string)menuItem.Tag == "copy")
                {
                    menuItem.Text = "Copy image";
                    break;
                }
            }

            // The menu item is reused each time the menu opens, and it is inserted at the top.
            menuStrip.Items.Insert(0, this._menuCopyWithLegend);
        }

        private void CopyImageWithLegendClick(object sender, EventArgs e)
        {
            // Without a legend image, the graph image alone goes to the clipboard.
            Image image = this.graph.ZedGraph.GetImage();
            Image legend = this.legendControl.GetLegendImage();
            if (image != null && legend != null)
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    // The legend is drawn at its on-screen location, which assumes the image has
                    // the same size as the control.
                    g.DrawImage(legend, this.legendControl.Location.X, this.legendControl.Location.Y);
                }
            }

            if (image != null)
            {
                Clipboard.SetImage(image);
            }
        }

        #endregion

        #region Title

        private void ViewGraph_TextChanged(object sender, EventArgs e)
        {
            // The title is persisted and the layout saved on every change of Text.
            this._persistenceData.TitleText = this.Text;
            this.Presenter.SaveCurrentLayout();
        }
        #endregion

        #region ViewCopy

        protected override void OnViewCopy()
        {
            // Copying the view puts its persistence data on the clipboard, not an image.
            this._persistenceData.CopyToClipboard();
        }
        #endregion

        #region Graph

        /// <summary>
        /// Recomputes the label positions from the new scale. The 1% and 7.5% heights match
        /// DrawLapTags, and the centred sorted label matches DefineScale.
        /// </summary>
        private void Graph_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            // Lap tag position
            var xScaleMax = this.graph.ZedGraph.GraphPane.XAxis.Scale.Max;
            var xScaleMin = this.graph.ZedGraph.GraphPane.XAxis.Scale.Min;
            var yScaleMax = this.graph.ZedGraph.GraphPane.YAxis.Scale.Max;
            var yScaleMin = this.graph.ZedGraph.GraphPane.YAxis.Scale.Min;
            var yScaleDiff = yScaleMax - yScaleMin;
            var numYValue = (0.01F * yScaleDiff) + yScaleMin;
            var titleYValue = (0.075F * yScaleDiff) + yScaleMin;

            foreach (TextObj label in this._lapTags)
            {
                // The cast relies on every lap tag having an int Tag, which DrawLapTags sets.
                label.Location.Y = ((int)label.Tag == 0) ? numYValue : titleYValue;
            }

            foreach (GraphObj graphObj in this.graph.ZedGraph.GraphPane.GraphObjList)
            {
                if (graphObj is TextObj && graphObj.Tag is int && (int)graphObj.Tag == -1)
                {
                    // The sorted label is found by its -1 tag and moved to the centre of the new X
                    // range.
                    graphObj.Location.X = (xScaleMax - xScaleMin) / 2 + xScaleMin;
                    graphObj.Location.Y = (yScaleMax - yScaleMin) * 0.01F + yScaleMin;
                    break;
                }
            }

            // The lap tags and the sorted label are always repositioned. Run bounds are only
            // adjusted when they are shown.
            if (!this._persistenceData.IsRunBoundsVisible && !this._isRunBoundsVisible)
            {
                return;
            }

            // Run bounds vertical line
            foreach (CurveItem curveItem in this._runBoundsCurveList.Values)
            {
                // The points are taken in pairs (start, end), so a curve with an odd number of
                // points would index past the end.
                for (int i = 0; i < curveItem.Points.Count; i += 2)
                {
                    // Each even point is moved to the bottom and the next one to the top of the
                    // new Y scale.
                    curveItem.Points[i].Y = yScaleMin;
                    curveItem.Points[i + 1].Y = yScaleMax;
                }
            }
        }

        private void ClearSecondarySessionCurveList()
        {
            // The inner dictionaries are emptied before the outer one is cleared.
            foreach (var secondarySessionCurve in this._secondarySessionCurveList)
            {
                // Each inner dictionary is emptied before the outer one is cleared.
                secondarySessionCurve.Value.Clear();
            }

            this._secondarySessionCurveList.Clear();
        }

        private Dictionary<Guid, CurveItem> GetSecondarySessionCurveList(int index)
        {
            // A new session index gets its inner dictionary here, so DrawSecondaryAlarm can call
            // CreateCurve without checking.
            if (!this._secondarySessionCurveList.ContainsKey(index))
            {
                Dictionary<Guid, CurveItem> newList = new Dictionary<Guid, CurveItem>();
                this._secondarySessionCurveList.Add(index, newList);
                return newList;
            }

            return this._secondarySessionCurveList[index];
        }

        /// <summary>
        /// The alarm id is taken from the text after the first underscore in the curve label.
        /// Labels that are not of that form leave the id as Guid.Empty.
        /// </summary>
        private string Graph_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            Guid alarmId = Guid.Empty;
            string alarmName = curve.Label.Text;
            // Example: "02_<guid>" yields that guid. A run bound label "99999_#3" leaves "#3",
            // which fails TryParse, so the id stays Guid.Empty.
            int index = alarmName.IndexOf('_');

            if (alarmName.Length > 0 && index >= 0)
            {
                index++;
                alarmName = alarmName.Substring(index, alarmName.Length - index);

                Guid.TryParse(alarmName, out alarmId);
            }

            string text = string.Empty;
            // The tooltip text is filled in by an asynchronous invoke, so the value returned below
            // may still be the empty string when this method returns.
            this.InvokeMethodeAsync(new MethodInvoker(() =>
            {
                // curve.Tag is passed through unchanged: true or false for main curves, and the
                // session index or true for secondary curves.
                text = this.Presenter.GetPointToolTip(curve[iPt].X, curve[iPt].Y, curve.Tag, alarmId);
            }));

            return text;
        }
        #endregion

        #region Other events

        private void ViewGraph_Shown(object sender, EventArgs e)
        {
            // The legend starts auto-resizing only once the form is shown.
            this.legendControl.SetAutoResize();
        }

        private void Graph_Resize(object sender, EventArgs e)
        {
            // Example: when the factor moves from 1.0 to 1.3, the change is above 0.01, so the
            // fonts are resized. GetFontScaleFactor then gives about 0.77 before DPI correction.
            float scaleFactor = this.graph.ZedGraph.GraphPane.CalcScaleFactor();
            // Fonts are only recomputed when the pane scale changes by more than 0.01, which
            // avoids a rescale on every small resize.
            if (Math.Abs(scaleFactor - this._scaleFactor) > 0.01)
            {
                this._scaleFactor = scaleFactor;
                // From here on, scaleFactor holds the font multiplier rather than the pane factor.
                scaleFactor = this.GetFontScaleFactor();

                // Title X Y Y2
                float size = this._titleFontSize * scaleFactor;
                this.graph.ZedGraph.GraphPane.XAxis.Title.FontSpec.Size = size;
                this.graph.ZedGraph.GraphPane.YAxis.Title.FontSpec.Size = size;
                this.graph.ZedGraph.GraphPane.Y2Axis.Title.FontSpec.Size = size;

                // Scale X Y Y2
                size = this._scaleFontSize * scaleFactor;
                this.graph.ZedGraph.GraphPane.XAxis.Scale.FontSpec.Size = size;
                this.graph.ZedGraph.GraphPane.YAxis.Scale.FontSpec.Size = size;
                this.graph.ZedGraph.GraphPane.Y2Axis.Scale.FontSpec.Size = size;

                // Lap tags
                size = TagsTextSize * scaleFactor;

                // Only the first tag is checked, because every tag in the list always shares the
                // same font size.
                TextObj item = this._lapTags.FirstOrDefault();
                // A difference under 0.1 point is ignored.
                if (item != null && Math.Abs(item.FontSpec.Size - size) > 0.1)
                {
                    foreach (TextObj tag in this._lapTags)
                    {
                        tag.FontSpec.Size = size;
                    }
                }

                // Run tags
                size = RunBoundsTextSize * scaleFactor;

                item = this._runBoundsTextList.FirstOrDefault();
                if (item != null && Math.Abs(item.FontSpec.Size - size) > 0.1)
                {
                    foreach (TextObj tag in this._runBoundsTextList)
                    {
                        tag.FontSpec.Size = size;
                    }
                }

                // Graph title
                size = this._titleFontSize * scaleFactor;
                foreach (GraphObj graphObj in this.graph.ZedGraph.GraphPane.GraphObjList)
                {
                    TextObj obj = graphObj as TextObj;
                    // The sorted label is found by its -1 tag and gets the title font size.
                    if (obj != null && graphObj.Tag is int && (int)graphObj.Tag == -1)
                    {
                        obj.FontSpec.Size = size;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A pane scale above 1 is inverted, so a scale of 2 gives a factor of 0.5. A scale below
        /// 0.75 is boosted, so 0.5 gives 1.5. Scales from 0.75 to 1 give 1. The result is then
        /// multiplied by the DPI correction.
        /// </summary>
        private float GetFontScaleFactor()
        {
            float scaleFactor = this._scaleFactor;
            if (scaleFactor > 1)
            {
                scaleFactor = 1 / scaleFactor;
            }
            else if (scaleFactor < 0.75f)
            {
                scaleFactor = 0.75f / scaleFactor;
            }
            else
            {
                scaleFactor = 1;
            }

            // NaN, infinity or zero fall back to 1, so that no font size is ever set to an invalid
            // value.
            if (float.IsNaN(scaleFactor) || float.IsInfinity(scaleFactor) || scaleFactor == 0)
            {
                scaleFactor = 1;
            }

            // The DPI correction is applied after the range rules, so it also scales the fallback
            // value of 1.
            return scaleFactor * ControlHelper.GetDpiCorrection(this);
        }
        #endregion

        #region Désigner
        /// <summary>
        ///     Permet de libérer la mémoire
        /// </summary>
        /// <param name="disposing">True pour libérer la mémoire</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed cleanup runs when disposing; the base class handles the rest either
            // way.
            if (disposing)
            {
                this.ReleaseMemory();
                // ReleaseMemory runs before the components are disposed, so the handlers are
                // unhooked while the controls still exist.
                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Created in InitializeComponent. The graph fills the form, and the legend is added to
        /// Controls first, so it draws above the graph.
        /// </summary>
        private AtomZedGraph graph;
        private LegendControl legendControl;
        private IContainer components;

        /// <summary>
        ///     Méthode nécessaire pour la gestion du design - ne pas modifier le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(ViewGraph));
            this.graph = new AtomZedGraph();
            this.legendControl = new LegendControl();
            this.SuspendLayout();
            // 
            // graph
            // 
            this.graph.AllowDrop = true;
            this.graph.Dock = DockStyle.Fill;
            this.graph.Location = new System.Drawing.Point(0, 0);
            this.graph.Name = "graph";
            this.graph.ScrollGrace = 0D;
            this.graph.ScrollMaxX = 0D;
            this.graph.ScrollMaxY = 0D;
            this.graph.ScrollMaxY2 = 0D;
            this.graph.ScrollMinX = 0D;
            this.graph.ScrollMinY = 0D;
            this.graph.ScrollMinY2 = 0D;
            this.graph.Size = new System.Drawing.Size(636, 444);
            this.graph.TabIndex = 1;
            this.graph.TitleIsVisible = true;
            this.graph.TitleText = "Title";
            this.graph.ZedGraph.ContextMenuBuilder +=
                new ZedGraphControl.ContextMenuBuilderEventHandler(this.Graph_ContextMenuBuilder);
            this.graph.ZedGraph.ZoomEvent += new ZedGraphControl.ZoomEventHandler(this.Graph_ZoomEvent);
            this.graph.ZedGraph.PointValueEvent += new ZedGraphControl.PointValueHandler(this.Graph_PointValueEvent);
            this.graph.DragDrop += new DragEventHandler(this.AtomZedGraph1_DragDrop);
            this.graph.DragEnter += new DragEventHandler(this.AtomZedGraph1_DragEnter);
            // 
            // legendControl
            // 
            this.legendControl.AutoSize = true;
            this.legendControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.legendControl.AxisType = AxisType.None;
            this.legendControl.IsLegendItemVisible = true;
            this.legendControl.LapSelectionMode = LapSelectionDisplayMode.OnlyOneAlarm;
            this.legendControl.Location = new System.Drawing.Point(494, 9);
            this.legendControl.Margin = new Padding(0);
            this.legendControl.Name = "legendControl";
            this.legendControl.RatioLocationX = 0D;
            this.legendControl.RatioLocationY = 0D;
            this.legendControl.SelectedAlarmID = new Guid("00000000-0000-0000-0000-000000000000");
            this.legendControl.Size = new System.Drawing.Size(133, 184);
            this.legendControl.TabIndex = 2;
            // 
            // ViewGraph
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(636, 444);
            this.Controls.Add(this.legendControl);
            this.Controls.Add(this.graph);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ViewGraph";
            this.TabText = "Graph";
            this.Text = "Graph";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
