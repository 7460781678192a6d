/*
 * Drives a chart view of alarm results. It keeps the set of displayed alarm ids with their latest
 * results and rebuilds the whole graph on demand. It answers point tool tips from the draw data
 * kept by the last rebuild. Most messages, view events and config changes end in Refresh: it is
 * called directly on background threads, or through Task.Run or a new thread from a foreground
 * one. Refresh holds _lockDrawing and sets _forceUpdatingModeBusy while it draws, so an
 * overlapping refresh is dropped and tool tips show raw coordinates. Window commands on the
 * selected alarm ask for confirmation before the session service changes lap usage.
 */
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using Atom.Mvp;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LapMonitor.IViews;
using AppConfig = LapMonitor.ObjectData.AppConfig;

namespace LapMonitor.Presenters
{
    public sealed class PresenterGraph : PresenterApp<IViewGraph>, IPresenterGraph
    {
        /// <summary>
        /// Alarm ids currently shown in the graph, each mapped to the last result read from
        /// SrvAlarm (the value may be null). The key set decides what Refresh draws and which
        /// messages are relevant.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, AlarmResult> _alarmResults;
        /// <summary>
        /// Serialises every full redraw, config application and tag redraw. Monitor locks are
        /// re-entrant, so ConfigHasChanged can call Refresh while already holding this lock on the
        /// same thread.
        /// </summary>
        private readonly object _lockDrawing;
        /// <summary>
        /// Draw data per alarm built by the last Refresh, cleared at its start. GetPointToolTip,
        /// DrawLapTags and GetDrawXValues read it. Alarms whose draw data came back null are
        /// absent.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, GraphDrawData> _graphDrawData;

        /// <summary>
        /// Used as a flag: 1 while Refresh is inside its drawing block, 0 otherwise. Changed with
        /// Interlocked so other threads read it without taking _lockDrawing.
        /// </summary>
        private int _forceUpdatingModeBusy;
        /// <summary>
        /// Set by DrawAlarmGraphChanged and ReloadViewLayout, cleared after a completed redraw. A
        /// later HighlightPointAllSessionsChanged then refreshes even if no alarm matched.
        /// </summary>
        private bool _alarmsDrawnNeedRefresh;
        /// <summary>
        /// Passed to ClearGraph on the next Refresh and then reset, so a removal or a
        /// DrawGraphChanged makes only one redraw a forced one.
        /// </summary>
        private bool _forceRedrawAlarms;

        /// <summary>
        /// Wires the view events and applies every visual config flag with userAction false, so no
        /// redraw happens yet. It then copies the lap selection mode and selected alarm from
        /// SrvAlarm and subscribes to the messages handled in OnMvpMsgreceived.
        /// </summary>
        public PresenterGraph(IViewGraph view) : base(view)
        {
            _alarmResults = new ConcurrentDictionary<Guid, AlarmResult>();
            _graphDrawData = new ConcurrentDictionary<Guid, GraphDrawData>();
            _lockDrawing = new object();

            base.View.AddAlarms += ViewAddAlarms;
            base.View.AlarmRemoved += ViewAlarmRemoved;
            base.View.AskSelectAlarm += ViewAskSelectAlarm;
            base.View.SetChannelLapNotUsedInWindowAsked += View_SetChannelLapNotUsedInWindowAsked;
            base.View.SetChannelLapNotUsedOutWindowAsked += View_SetChannelLapNotUsedOutWindowAsked;
            base.View.DisableAlarmInWindowAsked += View_DisableAlarmInWindowAsked;
            ConfigHasChanged(AppConfig.HasChanged._ALL, false);

            base.View.LapSelectionMode = SrvAlarm.LapSelectionMode;
            base.View.SelectedAlarmId = SrvAlarm.SelectedAlarmId;

            SubscribeMvpMsg(MvpMessage.DrawAlarmGraphChanged);
            SubscribeMvpMsg(MvpMessage.DrawGraphChanged);
            SubscribeMvpMsg(MvpMessage.HighlightPointAllSessionsChanged);
            SubscribeMvpMsg(MvpMessage.GraphUseGlobalHScaleChanged);
            SubscribeMvpMsg(MvpMessage.RefreshDrawAlarmGraph);
            SubscribeMvpMsg(MvpMessage.ConfigHasChanged);
            SubscribeMvpMsg(MvpMessage.ReloadViewAlarm);
            SubscribeMvpMsg(MvpMessage.ReloadViewLayout);
            SubscribeMvpMsg(MvpMessage.DataGridSelectedRowInvalidated);
            SubscribeMvpMsg(MvpMessage.ViewLapSelectionModeChanged);
            SubscribeMvpMsg(MvpMessage.RemoveViewAlarm);
        }

        public bool IsMainUniqueColorEnabled => SrvSession.IsMainUniqueColorEnabled();

        /// <summary>
        /// True only when the config asks to highlight on secondary sessions and at least one
        /// secondary session exists.
        /// </summary>
        public bool IsSecondarySessionHighlightEnabled =>
            SrvConfig.Config.HighlightSelectedOnSecondarySessions && SrvSession.HasSecondarySession();

        public override void Refresh()
        {
            // Plain refresh without saving the layout.
            Refresh(false);
        }

        /// <summary>
        /// Rebuilds the whole graph from the current alarm set. Persisted view options are loaded
        /// first and only once. Then, under the drawing lock, it clears the view, picks the axis,
        /// draws each alarm, sets scales and draws tags, run bounds and the status icon. With
        /// doSaveLayout it also saves the active layout.
        /// </summary>
        public void Refresh(bool doSaveLayout)
        {
            // CompareExchange with both values 1 never changes the field; it only reads it
            // atomically. A call made while another refresh is drawing is dropped, not queued.
            if (Interlocked.CompareExchange(ref _forceUpdatingModeBusy, 1, 1) == 1)
            {
                return;
            }

            // Param carries persisted options handed in from outside. It is nulled before loading
            // so a later Refresh does not reload them.
            var persistenceData = base.Param as AtomPersistenceData;
            if (persistenceData != null)
            {
                base.Param = null;
                base.View.LoadOptions(persistenceData);
            }

            lock (_lockDrawing)
            {
                // Set after taking the lock, so a caller blocked on the lock may still pass the
                // busy check above and then redraw right after the current one.
                Interlocked.Exchange(ref _forceUpdatingModeBusy, 1);
                try
                {
                    base.View.BeginUpdate();
                    // _forceRedrawAlarms is consumed here and reset, whatever the outcome of the
                    // drawing that follows.
                    base.View.ClearGraph(_forceRedrawAlarms);
                    _forceRedrawAlarms = false;

                    var config = SrvConfig.Config;
                    // The config axis is the default. Any XY alarm among the shown ones, or
                    // time-of-day mode without a time channel, switches the override to LapNumber.
                    base.View.AxisTypeOverride = config.AxisType;

                    foreach (var alarmId in _alarmResults.Keys)
                    {
                        var alarm = SrvAlarm.GetAlarm(alarmId);
                        if ((alarm != null) && alarm.IsXy)
                        {
                            base.View.AxisTypeOverride = AxisType.LapNumber;

                            break;
                        }
                    }

                    var timeChannelName = GetTimeChannelName();
                    // Both values are computed before the override fix below. A time-of-day
                    // request without a channel name falls back to lap numbers, and the global
                    // scale then uses the plain min and max.
                    bool isDrawingXyTimeOfTheDay = IsDrawingXyTimeOfTheDay();

                    if (isDrawingXyTimeOfTheDay && (timeChannelName == null))
                    {
                        base.View.AxisTypeOverride = AxisType.LapNumber;

                        isDrawingXyTimeOfTheDay = false;
                    }

                    // Cleared before the loop, so AddAlarmGraph for the first alarm gets no
                    // previous draw data. Later alarms receive whichever stored entry
                    // FirstOrDefault yields.
                    _graphDrawData.Clear();
                    var project = SrvProject.ProjectMng.GetValue();
                    foreach (var alarmId in _alarmResults.Keys)
                    {
                        AddAlarmGraph(alarmId, false, timeChannelName, config, project.GlobalHScaleEnable,
                            project.GlobalHScaleMin, project.GlobalHScaleMax);
                    }

                    // Time-of-day drawing uses the project's separate time bounds for the global
                    // horizontal scale; every other axis uses GlobalHScaleMin and GlobalHScaleMax.
                    base.View.SetGlobalHScale(isDrawingXyTimeOfTheDay ? project.GlobalHScaleTimeMin : project.GlobalHScaleMin,
                        isDrawingXyTimeOfTheDay ? project.GlobalHScaleTimeMax : project.GlobalHScaleMax,
                        project.GlobalHScaleEnable);
                    base.View.SetTimeOfTheDayAxis(isDrawingXyTimeOfTheDay);
                    base.View.SetScaleMode(config.UseAllSessionsForDefaultScale);
                    base.View.SetRunBoundsVisible(config.ShowRunBounds);
                    
                    // The scale is defined after all curves are drawn and before tags, run bounds
                    // and icon are placed on it.
                    base.View.DefineScale();

                    DrawLapTags();
                    DrawRunBounds();
                    DrawStatusIcon();
                    // Only reached when drawing did not throw. After an exception the flag keeps
                    // its value, and the next highlight message still forces a refresh.
                    _alarmsDrawnNeedRefresh = false;

                    if (doSaveLayout)
                    {
                        SaveCurrentLayout();
                    }
                }
                catch (Exception ex)
                {
                    // Drawing errors are logged as warnings and not rethrown. EndUpdate and the
                    // busy reset in finally still run.
                    Logger.Warn(Resources.UnexpectedError + ex.Message);
                }
                finally
                {
                    base.View.EndUpdate();
                    // Cleared inside the lock, so the next waiting caller sees 0 once it gets the
                    // lock.
                    Interlocked.Exchange(ref _forceUpdatingModeBusy, 0);
                }
            }
        }
        
        /// <summary>
        /// Dispatches the subscribed messages. Any exception from a handler is logged and
        /// swallowed. Several cases return early when the message does not concern a shown alarm.
        /// </summary>
        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                switch (message)
                {
                    case MvpMessage.DrawAlarmGraphChanged:
                        // Only marks the graph stale; the redraw waits for the next highlight
                        // message or another refresh.
                        _alarmsDrawnNeedRefresh = true;
                        break;

                    case MvpMessage.DrawGraphChanged:
                        _forceRedrawAlarms = true;
                        RefreshAlarmGraph();
                        break;

                    case MvpMessage.HighlightPointAllSessionsChanged:
                        // With no shown alarms there is nothing to redraw, even if
                        // _alarmsDrawnNeedRefresh is set.
                        if (_alarmResults.IsNullOrEmpty())
                        {
                            return;
                        }

                        var forceRefresh = _alarmsDrawnNeedRefresh;

                        // A Guid argument limits the update to that alarm. Any other argument
                        // re-reads the results of every shown alarm. In either case a matching
                        // alarm forces a refresh, whether or not its status changed.
                        if (args is Guid)
                        {
                            var alarmId = (Guid)args;
                            if(_alarmResults.Keys.Contains(alarmId))
                            {
                                HasAlarmStatusChanged(alarmId);
                                forceRefresh = true;
                            }
                        }
                        else
                        {
                            // Writing to a ConcurrentDictionary while enumerating it does not
                            // throw, so HasAlarmStatusChanged may replace values inside this loop.
                            foreach (var (id, value) in _alarmResults)
                            {
                                HasAlarmStatusChanged(id);
                                forceRefresh = true;
                            }
                        }

                        if (forceRefresh)
                        {
                            RefreshAlarmGraph();
                        }
                        break;

                    case MvpMessage.ConfigHasChanged:
                        // A missing or foreign argument is treated as "everything changed".
                        var config = (args is AppConfig.HasChanged) ? (AppConfig.HasChanged)args : AppConfig.HasChanged._ALL;
                        // On a background thread the config is applied inline. Otherwise it runs
                        // on a new named thread, so the calling thread does not wait on
                        // _lockDrawing or on a redraw.
                        if (Thread.CurrentThread.IsBackground == true)
                        {
                            ConfigHasChanged(config, true);
                        }
                        else
                        {
                            var updateTask = new Thread(() => ConfigHasChanged(config, true)) { Name = "Config hasChanged" };
                            updateTask.Start();
                        }
                        break;

                    case MvpMessage.ReloadViewAlarm:
                        if (args is Guid)
                        {
                            var alarmId = (Guid)args;
                            // The selection is only updated when the graph shows alarms; an empty
                            // graph leaves the current selection as it is.
                            if (_alarmResults.IsNullOrEmpty())
                            {
                                return;
                            }

                            // Selects the alarm if it is drawn here, otherwise clears the
                            // selection with Guid.Empty.
                            base.View.SelectedAlarmId = _alarmResults.Keys.Contains(alarmId) ? alarmId : Guid.Empty;
                        }
                        break;

                    case MvpMessage.ReloadViewLayout:
                        _alarmsDrawnNeedRefresh = true;
                        break;

                    case MvpMessage.ViewLapSelectionModeChanged:
                        if (args is LapSelectionDisplayMode)
                        {
                            base.View.LapSelectionMode = (LapSelectionDisplayMode)args;
                        }

                        break;

                    case MvpMessage.GraphUseGlobalHScaleChanged:
                        // Only the lap tags are redrawn, inside BeginUpdate/EndUpdate with the
                        // drawing lock taken. The curves and scale stay as they are.
                        try
                        {
                            base.View.BeginUpdate();
                            lock (_lockDrawing)
                            {
                                DrawLapTags();
                            }
                        }
                        finally
                        {
                            base.View.EndUpdate();
                        }
                        break;

                    case MvpMessage.DataGridSelectedRowInvalidated:
                        if (args is Guid)
                        {
                            var alarmId = (Guid)args;
                            // The message only matters for an alarm shown in this graph; others
                            // are ignored without a redraw.
                            if (_alarmResults.IsNullOrEmpty())
                            {
                                return;
                            }

                            if (_alarmResults.Keys.Contains(alarmId) == false)
                            {
                                return;
                            }

                            AlarmResult oldAlarmResults;
                            // The alarm is dropped from the graph, the next clear is forced, and
                            // the layout is saved after the synchronous redraw.
                            _alarmResults.TryRemove(alarmId, out oldAlarmResults);
                            _forceRedrawAlarms = true;

                            Refresh(true);
                        }
                        break;

                    case MvpMessage.RemoveViewAlarm:
                        if (args is Guid)
                        {
                            var alarmId = (Guid)args;
                            // Same membership check as above, but this message redraws without
                            // saving the layout and leaves _alarmResults unchanged.
                            if (_alarmResults.IsNullOrEmpty())
                            {
                                return;
                            }
                            if (_alarmResults.Keys.Contains(alarmId) == false)
                            {
                                return;
                            }
                            Refresh(false);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(Resources.UnexpectedError + ex.Message);
            }
        }

        /// <summary>
        /// Skips saving while the view manager reports a layout switch in progress.
        /// </summary>
        public void SaveCurrentLayout()
        {
            if (ViewManager.IsSwithingLayout == false)
            {
                ViewManager.LayoutManager.SaveActiveLayout();
            }
        }

        /// <summary>
        /// Builds the tool tip for a chart point. The curve tag tells the kind: an int is a
        /// secondary session index, a bool true means match points by exact X and Y, anything else
        /// means map X to a lap through the axis type. If a refresh is running, nothing is found,
        /// or an exception occurs, it returns "X=…, Y=…".
        /// </summary>
        public string GetPointToolTip(double xVal, double yVal, object curveTag, Guid alarmId)
        {
            try
            {
                // During a redraw _graphDrawData is being rebuilt, so only the raw coordinates are
                // shown.
                if (Interlocked.CompareExchange(ref _forceUpdatingModeBusy, 1, 1) == 1)
                {
                    return "X=" + xVal + ", Y=" + yVal;
                }

                var framIndex = -1;
                var lap = -1;
                var eventIndex = -1;
                var useTagAsBool = false;
                
                if(curveTag is int)
                {
                    eventIndex = (int)curveTag;
                }
                else if (curveTag is bool)
                {
                    useTagAsBool = (bool)curveTag;
                }

                // Alarms without stored draw data, such as ones whose GetDrawData returned null,
                // go straight to the raw-coordinate text.
                if (_graphDrawData.ContainsKey(alarmId))
                {
                    var graphDrawData = _graphDrawData[alarmId];
                    if (useTagAsBool)
                    {
                        var dataPointByName = new List<KeyValuePair<int, PointD>>();
                        var dataFiltered = graphDrawData?.DataFiltered;
                        if (dataFiltered != null)
                        {
                            // Points are matched by exact double equality on both coordinates, in
                            // the filtered and the not-processed data. The matched keys are lap
                            // indices passed to the session lookups below.
                            dataPointByName.AddRange(dataFiltered.Where(entry => (entry.Value.X == xVal) && (entry.Value.Y == yVal)));
                        }

                        var dataNotProcessed = graphDrawData?.DataNotProcessed;
                        if (dataNotProcessed != null)
                        {
                            dataPointByName.AddRange(dataNotProcessed.Where(entry => (entry.Value.X == xVal) && (entry.Value.Y == yVal)));
                        }

                        if (!dataPointByName.IsNullOrEmpty())
                        {
                            var toolTip = string.Empty;
                            foreach (var item in dataPointByName)
                            {
                                // A non-negative event index looks the lap up in that secondary
                                // session; otherwise the main session is used.
                                var localValue = (eventIndex >= 0) ?
                                                  SrvSession.GetSecondaryLapValue(eventIndex, item.Key) :
                                                  SrvSession.GetLapValue(item.Key);
                                if (localValue != null)
                                {
                                    lap = localValue.AbsoluteLap;
                                    framIndex = localValue.AbsoluteRun;
                                }

                                // Each matched point with a valid run and lap adds one line, so
                                // points sharing the same X and Y produce a multi-line tool tip.
                                if (lap >= 0 && framIndex >= 0)
                                {
                                    if (toolTip != string.Empty)
                                    {
                                        toolTip += Environment.NewLine;
                                    }

                                    toolTip +=
                                        $"{Resources.ToolTipLabelRun} : {framIndex}, {Resources.ToolTipLabelLap} : {lap}, X : {xVal}, Y : {yVal}";
                                }
                            }

                            if (toolTip != string.Empty)
                            {
                                return toolTip;
                            }
                        }
                    }
                    else
                    {
                        switch (base.View.AxisType)
                        {
                            case AxisType.Time:
                            case AxisType.XY:
                                // In Time and XY modes X is a position on the axis. SortedLaps
                                // maps it back to a lap, per alarm, and per session index for
                                // secondary sessions. For example, a SortedLaps[alarmId] of {7: 3}
                                // turns X 7.4 (truncated to 7) into lap 3. Any missing level
                                // leaves lap at -1.
                                if (eventIndex >= 0)
                                {
                                    if ((graphDrawData?.SecondarySortedLaps == null) ||
                                        !graphDrawData.SecondarySortedLaps.ContainsKey(eventIndex) ||
                                        !graphDrawData.SecondarySortedLaps[eventIndex].ContainsKey(alarmId) ||
                                        !graphDrawData.SecondarySortedLaps[eventIndex][alarmId].ContainsKey((int)xVal))
                                    {
                                        break;
                                    }

                                    lap = graphDrawData.SecondarySortedLaps[eventIndex][alarmId][(int)xVal];
                                }
                                else
                                {
                                    if ((graphDrawData?.SortedLaps == null) || !graphDrawData.SortedLaps.ContainsKey(alarmId) ||
                                        !graphDrawData.SortedLaps[alarmId].ContainsKey((int)xVal))
                                    {
                                        break;
                                    }

                                    lap = graphDrawData.SortedLaps[alarmId][(int)xVal];
                                }

                                break;
                            case AxisType.XYTimeOfTheDay:
                                // Time-of-day mode does a reverse lookup: the first entry whose X
                                // equals xVal gives the lap as its key, searched first in filtered
                                // and then in not-processed data. An entry equal to the default
                                // pair counts as not found.
                                KeyValuePair<int, double> item;
                                if (graphDrawData?.DataFilteredX != null)
                                {
                                    item = graphDrawData.DataFilteredX.FirstOrDefault(entry => entry.Value == xVal);
                                }
                                else
                                {
                                    item = default(KeyValuePair<int, double>);
                                }

                                if (item.Equals(default(KeyValuePair<int, double>)))
                                {
                                    KeyValuePair<int, double> keyValuePair;
                                    if (graphDrawData?.DataNotProcessedX != null)
                                    {
                                        keyValuePair = graphDrawData.DataNotProcessedX.FirstOrDefault(entry => entry.Value == xVal);
                                    }
                                    else
                                    {
                                        keyValuePair = default(KeyValuePair<int, double>);
                                    }

                                    item = keyValuePair;
                                }

                                if (item.Equals(default(KeyValuePair<int, double>)) == false)
                                {
                                    lap = item.Key;
                                }
                                break;
                            default:
                                // In lap-number mode X itself is the lap, truncated; for example,
                                // 12.9 gives lap 12.
                                lap = (int)xVal;
                                break;
                        }

                        // Only the run is read from the session value here, since the lap is
                        // already known from the axis.
                        if (lap >= 0)
                        {
                            var localValue = (eventIndex >= 0) ?
                                                  SrvSession.GetSecondaryLapValue(eventIndex, lap) :
                                                  SrvSession.GetLapValue(lap);
                            if (localValue != null)
                            {
                                framIndex = localValue.AbsoluteRun;
                            }
                        }

                        if (lap >= 0 && framIndex >= 0)
                        {
                            // X is omitted here because, in these axes, it only encodes the lap
                            // shown alongside.
                            return $"{Resources.ToolTipLabelRun} : {framIndex}, {Resources.ToolTipLabelLap} : {lap}, Y : {yVal}";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // keep the default message
            }

            return "X=" + xVal + ", Y=" + yVal;
        }

        /// <summary>
        /// Unsubscribes from all messages and detaches every view handler attached in the
        /// constructor, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnsubscribeForAllMvpMsg();
            if (base.View != null)
            {
                base.View.AddAlarms -= ViewAddAlarms;
                base.View.AlarmRemoved -= ViewAlarmRemoved;
                base.View.AskSelectAlarm -= ViewAskSelectAlarm;
                base.View.SetChannelLapNotUsedInWindowAsked -= View_SetChannelLapNotUsedInWindowAsked;
                base.View.SetChannelLapNotUsedOutWindowAsked -= View_SetChannelLapNotUsedOutWindowAsked;
                base.View.DisableAlarmInWindowAsked -= View_DisableAlarmInWindowAsked;
            }

            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Adds the listed alarms with their current results, skipping Guid.Empty and ids already
        /// shown. When the second argument is true, a background refresh is started without
        /// awaiting it.
        /// </summary>
        private void ViewAddAlarms(object sender, EventArgsTwoParameters<List<Guid>, bool> e)
        {
            foreach (var alarmId in e.FirstArg)
            {
                if (alarmId == Guid.Empty)
                {
                    continue;
                }

                if (_alarmResults.Keys.Contains(alarmId))
                {
                    continue;
                }

                // TryAdd keeps the first entry if another thread added the same id between the
                // check and here.
                _alarmResults.TryAdd(alarmId, SrvAlarm.GetResultAlarm(alarmId));
            }

            if (e.SecondArg)
            {
                var updateTask = Task.Run(() => UpdateLayoutContent());
            }
        }

        /// <summary>
        /// Removes a shown alarm and forces the next clear. No redraw is started here, so the curve
        /// stays until the next refresh.
        /// </summary>
        private void ViewAlarmRemoved(object sender, EventArgsOneParameter<Guid> e)
        {
            var alarmId = e.Arg;
            if (alarmId == Guid.Empty)
            {
                return;
            }
            if (_alarmResults.Keys.Contains(alarmId) == false)
            {
                return;
            }

            _alarmResults.TryRemove(alarmId, out var oldAlarmResults);
            _forceRedrawAlarms = true;
        }

        /// <summary>
        /// Toggles the selection: asking for the already selected alarm clears it, any other id
        /// becomes the selection.
        /// </summary>
        private void ViewAskSelectAlarm(object sender, EventArgsOneParameter<Guid> e)
        {
            if (SrvAlarm.SelectedAlarmId == e.Arg)
            {
                SrvAlarm.SelectedAlarmId = Guid.Empty;
            }
            else
            {
                SrvAlarm.SelectedAlarmId = e.Arg;
            }
        }

        /// <summary>
        /// Asks SrvGraph for the draw data of one alarm and draws the main curve and each secondary
        /// session curve. The data is stored for tool tips and tag drawing only when it exists and
        /// carries an alarm.
        /// </summary>
        private void AddAlarmGraph(Guid alarmId, bool doRefreshLayout, string timeOfTheDayName, AppConfig config, bool globalHScaleEnabled, double? globalHScaleMin, double? globalHScaleMax)
        {
            // The view holds the trendline choice per alarm: regression type first, then its
            // order.
            var trendlineInfo = base.View.GetTrendlineInfo(alarmId);
            var regressionType = trendlineInfo.Item1;
            var order = trendlineInfo.Item2;
            var graphDrawData = SrvGraph.GetDrawData(alarmId, timeOfTheDayName, base.View.AxisType,
                                                    config.ShowNotProcessedPoints, regressionType, order, _graphDrawData.Values.FirstOrDefault(), globalHScaleEnabled,
                                                    globalHScaleMin, globalHScaleMax);
            if((graphDrawData == null) || (graphDrawData.Alarm == null))
            {
                return;
            }

            // current session is displayed
            if (graphDrawData.DataFiltered != null)
            {
                // Colour key 0 holds the main session colour; without it, Color.Empty is passed
                // and the view picks its own.
                var mainColor = graphDrawData.SecondaryColor.ContainsKey(0) ? graphDrawData.SecondaryColor[0] : System.Drawing.Color.Empty;
                base.View.DrawAlarm(graphDrawData, config.ShowNotProcessedPoints, doRefreshLayout, mainColor);
            }

            // secondary session is displayed
            if (graphDrawData.SecondaryData != null)
            {
                foreach (var graphItem in graphDrawData.SecondaryData)
                {
                    if (graphItem.Value != null)
                    {
                        // Secondary sessions missing from the colour map are drawn grey. A missing
                        // name gives an empty legend label. Names are file paths reduced to the
                        // file name without extension, for example "C:\runs\test.ses" gives
                        // "test".
                        var color = graphDrawData.SecondaryColor.ContainsKey(graphItem.Key)
                            ? graphDrawData.SecondaryColor[graphItem.Key]
                            : System.Drawing.Color.Gray;

                        var name = graphDrawData.SecondaryName.ContainsKey(graphItem.Key)
                            ? Path.GetFileNameWithoutExtension(graphDrawData.SecondaryName[graphItem.Key])
                            : string.Empty;

                        base.View.DrawSecondaryAlarm(graphItem.Key, graphItem.Value, graphDrawData.Alarm.Id, graphDrawData.IsGraphXy,
                            doRefreshLayout, color, config.DisplayPointsOnSecondarySessions,
                            config.DisplayLinesOnSecondarySessions, name);
                    }
                }
            }

            // Stored last, so the entry only exists once the curves have been handed to the view.
            _graphDrawData[alarmId] = graphDrawData;
        }

        /// <summary>
        /// Draws lap tags for the channels of the shown non-group alarms. It needs the Tag
        /// permission. In Time and XY modes it needs exactly one channel and that alarm's own
        /// SortedLaps; otherwise it passes null so no tags are drawn.
        /// </summary>
        private void DrawLapTags()
        {
            if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Tag))
            {
                return;
            }

            var channelsName = new List<string>(_alarmResults.Count);
            foreach (var alarmId in _alarmResults.Keys)
            {
                var alarm = SrvAlarm.GetAlarm(alarmId);
                if ((alarm != null) && (alarm.IsGroup == false))
                {
                    channelsName.Add(alarm.ChannelName);
                }
            }

            // Null unless the graph is in time-of-day mode; see GetDrawXValues.
            var sortedLaps = GetDrawXValues();

            var allTags = SrvSession.MngMainSession.GetAllTags(channelsName);
            if ((base.View.AxisType == AxisType.Time) || (base.View.AxisType == AxisType.XY))
            {
                // Picks one arbitrary key of _alarmResults; the check below then requires that
                // this alarm has stored draw data with SortedLaps for itself.
                var alarmId = _alarmResults.Keys.FirstOrDefault();
                if ((channelsName.Count == 1) && _graphDrawData.ContainsKey(alarmId) && (_graphDrawData[alarmId].SortedLaps != null) && _graphDrawData[alarmId].SortedLaps.ContainsKey(alarmId))
                {
                    // when only one alarm graph is displayed, we apply the real lap numbering to the annotations
                    sortedLaps = _graphDrawData[alarmId].SortedLaps[alarmId].GroupBy(entry => entry.Value).Select(g => g.First()).ToDictionary(entry => entry.Value, entry => (double)entry.Key);
                }
                else
                {
                    // else : no needs to display annotations : presence of several alarm graphics are ambiguous
                    sortedLaps = null;
                    allTags = null;
                }
            }

            base.View.DrawLapTags(allTags, sortedLaps);
        }

        /// <summary>
        /// Passes run bounds to the view. Time mode passes null. Lap-number and time-of-day modes
        /// use the session's bounds as they are. XY mode rebuilds them as consecutive ranges from
        /// 0.
        /// </summary>
        private void DrawRunBounds()
        {
            Dictionary<int, Tuple<int, int>> runBounds = null;
            if (base.View.AxisType != AxisType.Time)
            {
                // if axisType is LapNumber or XY or XYTimeOfTheDay
                runBounds = SrvSession.GetRunBounds();

                    // in XY : does not display bounds, but displays line to separate runs
                    if (base.View.AxisType == AxisType.XY)
                {
                    // With expected lap counts per run, each run spans length laps and the next
                    // starts one past its end. For example, {1: 10, 2: 5} gives run 1 = (0, 10)
                    // and run 2 = (11, 16).
                    var lapCountByRun = SrvGraph.GetNbLapMaxExpectedByRunForAllSession();
                    var runBoundsXy = new Dictionary<int, Tuple<int, int>>();
                    var lapNumberBase = 0;
                    if (lapCountByRun.IsNullOrEmpty() == false)
                    {
                        foreach (var entry in lapCountByRun)
                        {
                            var length = entry.Value;
                            runBoundsXy[entry.Key] = new Tuple<int, int>(lapNumberBase, lapNumberBase + length);
                            lapNumberBase += length + 1;
                        }
                    }
                    else
                    {
                        // Without expected counts, session bounds are shifted to start at 0, with
                        // the next run two past the previous end. For example, {1: (3, 7)} gives
                        // (0, 4) and the next run starts at 6.
                        foreach (var entry in runBounds)
                        {
                            var length = entry.Value.Item2 - entry.Value.Item1;
                            runBoundsXy.Add(entry.Key, new Tuple<int, int>(lapNumberBase, lapNumberBase + length));
                            lapNumberBase += length + 2;
                        }
                    }

                    runBounds = runBoundsXy;
                }
            }

            var xValues = GetDrawXValues();
            base.View.DrawRunBounds(runBounds, xValues);
        }

        /// <summary>
        /// Needs the Alarm permission. It scans the stored results for error and warning statuses
        /// and passes two flags to the view icon; null results are skipped.
        /// </summary>
        private void DrawStatusIcon()
        {
            if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Alarm))
            {
                return;
            }

            // search error or warning
            var warning = false;
            var error = false;
            foreach (var entry in _alarmResults)
            {
                var result = entry.Value;
                if (result != null)
                {
                    if (result.Status == ResultStatus.Error)
                    {
                        warning = true;
                    }
                    else if (result.Status == ResultStatus.Warning)
                    {
                        error = true;
                    }
                }
            }

            // draw in view
            base.View.DrawIcon(warning, error);
        }

        /// <summary>
        /// Returns X positions by lap only in time-of-day mode, taken from the first stored XY
        /// alarm with filtered X data. Not-processed X values are merged in. A lap key present in
        /// both sets makes ToDictionary throw ArgumentException.
        /// </summary>
        private Dictionary<int, double> GetDrawXValues()
        {
            Dictionary<int, double> dico = null;
            if (IsDrawingXyTimeOfTheDay())
            {
                var graphDrawData = _graphDrawData.Values.FirstOrDefault(entry => entry.Alarm.IsXy);
                if ((graphDrawData != null) && (graphDrawData.DataFilteredX != null))
                {
                    dico = graphDrawData.DataFilteredX.Concat(graphDrawData.DataNotProcessedX ?? new Dictionary<int, double>()).ToDictionary(entry => entry.Key, entry => entry.Value);
                }
            }
            return dico;
        }

        /// <summary>
        /// Applies the flagged visual settings to the view under the drawing lock. Colours,
        /// not-processed points, run bounds, tags and legend each have their own flag. When the
        /// change comes from the user and touches data-related flags, the graph is also redrawn.
        /// </summary>
        private void ConfigHasChanged(AppConfig.HasChanged hasChanged, bool userAction)
        {
            // Before a config is loaded there is nothing to apply, so the whole call is skipped.
            if (SrvConfig.Config == null)
            {
                return;
            }

            lock (_lockDrawing)
            {
                if ((hasChanged & AppConfig.HasChanged.Colors) == AppConfig.HasChanged.Colors)
                {
                    base.View.SetColorInformations(SrvConfig.Config.WarningColor, SrvConfig.Config.AlertColor, SrvConfig.Config.MoveMeanColor, SrvConfig.Config.DefaultColor);
                }

                if ((hasChanged & AppConfig.HasChanged.ShowNotProcessedPoints) == AppConfig.HasChanged.ShowNotProcessedPoints)
                {
                    base.View.SetNotProcessedPointsVisible(SrvConfig.Config.ShowNotProcessedPoints);
                }

                if ((hasChanged & AppConfig.HasChanged.ShowRunBounds) == AppConfig.HasChanged.ShowRunBounds)
                {
                    base.View.SetRunBoundsVisible(SrvConfig.Config.ShowRunBounds);
                }
                
                if ((hasChanged & AppConfig.HasChanged.ShowTags) == AppConfig.HasChanged.ShowTags)
                {
                    base.View.SetTagsVisible(SrvConfig.Config.ShowTags);
                }
                
                if ((hasChanged & AppConfig.HasChanged.ShowGraphLegend) == AppConfig.HasChanged.ShowGraphLegend)
                {
                    base.View.SetLegendVisible(SrvConfig.Config.ShowGraphLegend, false);
                }

                // The constructor passes false, so building the presenter never triggers a redraw.
                // Colour and legend changes alone never redraw either.
                if (userAction)
                {
                    if (((hasChanged & AppConfig.HasChanged.ShowNotProcessedPoints) == AppConfig.HasChanged.ShowNotProcessedPoints) ||
                        ((hasChanged & AppConfig.HasChanged.ShowRunBounds) == AppConfig.HasChanged.ShowRunBounds) ||
                        ((hasChanged & AppConfig.HasChanged.ShowTags) == AppConfig.HasChanged.ShowTags) ||
                        ((hasChanged & AppConfig.HasChanged.ShowCalibratedValues) == AppConfig.HasChanged.ShowCalibratedValues) ||
                        ((hasChanged & AppConfig.HasChanged.ApplyScale) == AppConfig.HasChanged.ApplyScale) ||
                        ((hasChanged & AppConfig.HasChanged.SelectedTrendlineRegression) == AppConfig.HasChanged.SelectedTrendlineRegression) ||
                        ((hasChanged & AppConfig.HasChanged.SelectedTrendlineOrder) == AppConfig.HasChanged.SelectedTrendlineOrder) ||
                        ((hasChanged & AppConfig.HasChanged.AxisType) == AppConfig.HasChanged.AxisType) ||
                        ((hasChanged & AppConfig.HasChanged.ProjectConfigPreferences) == AppConfig.HasChanged.ProjectConfigPreferences)
                    )
                    {
                        // Runs while _lockDrawing is held; Refresh takes the same lock again
                        // without blocking on this thread.
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Disables laps inside the dragged window [x1, x2] × [y1, y2] for the selected alarm after
        /// confirmation. Group alarms and an empty selection are ignored.
        /// </summary>
        private void View_DisableAlarmInWindowAsked(object sender, double x1, double x2, double y1, double y2)
        {
            var alarm = SrvAlarm.SelectedAlarm;
            if (alarm is null || alarm.IsGroup)
            {
                return;
            }

            if (MessageBox.Show($"{Resources.DisplaySelectLapsWarning}{alarm.Name}{Resources.DisplaySelectLapsWarningDisable}", Resources.DisableLaps, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                SrvSession.DisableLapInWindow(alarm, x1, x2, y1, y2);
            }
        }

        /// <summary>
        /// After confirmation, marks the selected alarm's channel as not used for laps outside the
        /// window. Group alarms and an empty selection are ignored.
        /// </summary>
        private void View_SetChannelLapNotUsedOutWindowAsked(object sender, double x1, double x2, double y1, double y2)
        {
            var alarm = SrvAlarm.SelectedAlarm;
            if (alarm is null || alarm.IsGroup)
            {
                return;
            }

            if (MessageBox.Show($"{Resources.UseChannelForAllLaps}{alarm.ChannelName}{Resources.UseChannelForLaps}", Resources.UseChannelForLapsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                SrvSession.SetChannelLapNotUsedOutWindow(alarm, x1, x2, y1, y2);
            }
        }

        /// <summary>
        /// After confirmation, marks the selected alarm's channel as not used for laps inside the
        /// window. Group alarms and an empty selection are ignored.
        /// </summary>
        private void View_SetChannelLapNotUsedInWindowAsked(object sender, double x1, double x2, double y1, double y2)
        {
            var alarm = SrvAlarm.SelectedAlarm;

            if (alarm is null || alarm.IsGroup)
            {
                return;
            }

            if (MessageBox.Show($"{Resources.UseChannelForAllLaps}{alarm.ChannelName}{Resources.UseChannelForLapsWithoutDeselect}", Resources.UseChannelForLapsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                SrvSession.SetChannelLapNotUsedInWindow(alarm, x1, x2, y1, y2);
            }
        }

        private bool IsDrawingXyTimeOfTheDay()
        {
            // True if either the view's current axis or the configured axis is time of day, so a
            // pending config change already counts.
            return (base.View.AxisType == AxisType.XYTimeOfTheDay) ||
                   (SrvConfig.Config.AxisType == AxisType.XYTimeOfTheDay);
        }

        /// <summary>
        /// Returns the project's time-of-day channel only in time-of-day mode and only when no
        /// shown alarm is XY; otherwise it returns null, which Refresh turns into the LapNumber
        /// fallback.
        /// </summary>
        private string GetTimeChannelName()
        {
            if (IsDrawingXyTimeOfTheDay())
            {
                foreach (var alarmId in _alarmResults.Keys)
                {
                    var alarm = SrvAlarm.GetAlarm(alarmId);
                    if ((alarm != null) && alarm.IsXy)
                    {
                        // in XY : no time of the day
                        return null;
                    }
                }

                return SrvProject.GetTimeOfTheDayChannelName();
            }
            return null;
        }

        /// <summary>
        /// Replaces the stored result with a fresh one from SrvAlarm and reports whether the status
        /// differs. Undefined or missing results count as OK, so Undefined to OK is no change,
        /// while OK to Warning is. The indexer throws if the id is not shown, so callers check
        /// membership first.
        /// </summary>
        private bool HasAlarmStatusChanged(Guid alarmId)
        {
            var hasChanged = false;

            var oldAlarmResult = SrvAlarm.GetResultAlarm(alarmId);
            var oldResultStatus = _alarmResults[alarmId]?.Status ?? ResultStatus.Undefined;
            var newResultStatus = oldAlarmResult?.Status ?? ResultStatus.Undefined;

            _alarmResults[alarmId] = oldAlarmResult;

            if (oldResultStatus == ResultStatus.Undefined)
            {
                oldResultStatus = ResultStatus.OK;
            }

            if (newResultStatus == ResultStatus.Undefined)
            {
                newResultStatus = ResultStatus.OK;
            }

            if (newResultStatus != oldResultStatus)
            {
                hasChanged = true;
            }
            return hasChanged;
        }

        /// <summary>
        /// A background thread redraws inline; a foreground thread queues the redraw on the thread
        /// pool and returns at once.
        /// </summary>
        private void RefreshAlarmGraph()
        {
            if (Thread.CurrentThread.IsBackground == true)
            {
                Refresh();
            }
            else
            {
                Task.Run(() => UpdateLayoutContent());
            }
        }

        /// <summary>
        /// Thread-pool entry point for the queued redraws, without saving the layout.
        /// </summary>
        private void UpdateLayoutContent()
        {
            Refresh();
        }
    }
}
