/*
 * Builds a printable report preview of the graphs stored in every layout, and manages the named
 * print presets the user can load, save, rename or delete. The preset stored under an empty key
 * holds the working settings. MakeReportPreview(bool) fills the view's graph list and option
 * controls from it, and UpdatePresets writes the view's choices back into it. The
 * ReportPreviewAsked handler then walks the preset's graph items in key order, asks SrvGraph for
 * draw data per selected alarm, and turns each series into GraphDataItem rows through
 * AddGraphPoint, which also widens shared min/max fields. DefineScaleCalibration then settles that
 * graph's axes, SetGraphTitle stamps them on all its rows, and the combined rows go to the view at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Atom.Core;
using Atom.Mvp;
using NLog;
using Atom.Core.Collection;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using LapMonitor.Views;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// Most fields at the end are scratch state for one preview pass. They are reset per request or
    /// per graph and read by the helper methods, so those helpers give meaningful output only when
    /// called from within that pass.
    /// </summary>
    public class PresenterPrintPreview : PresenterApp<IViewPrintPreview>, IPresenterPrintPreview
    {

        /// <summary>
        /// Throws before any view event is subscribed when the license lacks the print-view
        /// permission, so a presenter that fails to build leaves no handler on the view.
        /// </summary>
        public PresenterPrintPreview(IViewPrintPreview view)
            : base(view)
        {
            if(!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.PrintView))
            {
                throw new Exception("loading this view isn't allowed with current license version");
            }

            // Wire listener
            view.ReportPreviewAsked += MakeReportPreview;
            view.ReportPresetOperationAsked += PerformReportPresetOperation;
        }

        /// <summary>
        /// Uses the initialising variant, which reopens the presets file and reloads tag, run, axis
        /// and scale options from project and config before filling the view.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            MakeReportPreview(true);
        }

        /// <summary>
        /// Detaches the two handlers attached in the constructor before the base class disposes, so
        /// the view stops calling into this presenter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.View.ReportPreviewAsked -= MakeReportPreview;
            base.View.ReportPresetOperationAsked -= PerformReportPresetOperation;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the view's graph list, option controls and named-preset list from the working
        /// preset; it never builds report rows. With initView false the stored options are shown as
        /// they are. With true they are first overwritten from the project and config.
        /// </summary>
        private void MakeReportPreview(bool initView)
        {
            if (initView)
            {
                // Auto-open print presets file
                SrvProject.OpenPrintPresetsFile();
            }

            // Get presets
            var presets = SrvProject.MngPrintPresets.GetValue();
            // The preset under a null or empty key is the working one; named entries are saved
            // copies. FirstOrDefault on the dictionary yields a default pair with a null Value
            // when no working preset exists.
            var preset = presets.Presets.FirstOrDefault(x => string.IsNullOrEmpty(x.Key)).Value;

            if (preset == null)
            {
                // These defaults only feed the view; nothing in this method stores them through
                // SetValue.
                preset = new PrintPreset
                {
                    ShowTags = true,
                    ShowRuns = false,
                    EnableAxesRounding = true
                };
            }

            // Options are changed on the preset object returned by the manager. This method never
            // calls SetValue, so the changes are stored only when UpdatePresets runs.
            if (initView)
            {
                // Set options
                var lapMonitorProject = SrvProject.ProjectMng.GetValue();
                preset.EnableGlobalHScale = lapMonitorProject.GlobalHScaleEnable;
                preset.GlobalHScaleMin = lapMonitorProject.GlobalHScaleMin;
                preset.GlobalHScaleMax = lapMonitorProject.GlobalHScaleMax;
                preset.GlobalHScaleTimeMin = lapMonitorProject.GlobalHScaleTimeMin;
                preset.GlobalHScaleTimeMax = lapMonitorProject.GlobalHScaleTimeMax;
                preset.ShowRuns = SrvConfig.Config.ShowRunBounds;
                preset.ShowTags = SrvConfig.Config.ShowTags;
                preset.AxisType = SrvConfig.Config.AxisType;
                base.View.SetReadOnly(SrvProject.ProjectMng.IsReadOnly);
            }

            // List graphs
            var graphList = new GraphList();
            int graphKey = 0;
            if(preset.GraphList.GraphItems.Count > 0)
            {
                // Fresh keys start one past the largest preset key, so moving matched graphs to
                // their preset keys below cannot clash with a fresh key. Example: preset keys 0
                // and 4 make the layout graphs 5, 6, 7 and so on.
                graphKey = preset.GraphList.GraphItems.Max(s => s.Key) + 1;
            }

            // Recover all graphs
            foreach (var keyValuePair in ViewManager.LayoutManager.ListLayoutDisplayName)
            {
                var layoutId = keyValuePair.Key;
                var layoutName = keyValuePair.Value;
                // Only layout entries holding GraphFormPersistenceData count as graphs; other
                // persisted items in a layout are skipped.
                foreach (var graphKeyValue in ViewManager.LayoutManager
                                                        .GetLayoutData(layoutId)
                                                        .ListValue
                                                        .Where(x => x.Value is GraphFormPersistenceData))
                {
                    var graphId = graphKeyValue.Key;
                    var p = (GraphFormPersistenceData)graphKeyValue.Value;
                    // A null title gives a name ending in " - ", such as "Main - " for a layout
                    // named Main.
                    string titleComment = p.TitleText ?? "";
                    graphList.GraphItems.Add(graphKey++, new GraphItem()
                    {
                        LayoutId = layoutId,
                        GraphId = graphId,
                        GraphName = layoutName + " - " + titleComment,
                        IsSelected = false
                    });
                }
            }

            // Add presets item
            foreach (var key in preset.GraphList.GraphItems.OrderBy(x => x.Key).ToList())
            {
                // find item
                var item = graphList.GraphItems.FirstOrDefault(s => s.Value.LayoutId == key.Value.LayoutId &&
                                                                    s.Value.GraphId == key.Value.GraphId);
                // A preset graph no longer found in any layout is dropped. A matched graph moves
                // from its fresh key to the preset's key and takes the preset's selection. Preset
                // keys are all below the fresh ones, so in key order saved graphs come first, in
                // saved order. Example: preset {0: B} with fresh {2: A, 3: B} becomes {0: B, 2:
                // A}.
                if (item.Value != null)
                {
                    graphList.GraphItems.Remove(item.Key);
                    graphList.GraphItems.Add(key.Key, item.Value);
                    item.Value.IsSelected = key.Value.IsSelected;
                }
            }
            base.View.SetGraphList(graphList);

            // Display preset
            var hasTimeOfTheDay = SrvProject.GetTimeOfTheDayChannelName() != null;
            // hasTimeOfTheDay tells the view whether the project has a time-of-the-day channel at
            // all, whatever the axis type.
            base.View.SetOptions(preset.ShowTags, preset.ShowRuns, preset.EnableGlobalHScale, preset.GlobalHScaleMin,
                                    preset.GlobalHScaleMax, hasTimeOfTheDay, preset.AxisType, preset.GlobalHScaleTimeMin,
                                    preset.GlobalHScaleTimeMax, preset.Landscape, preset.EnableAxesRounding);

            //preset list
            base.View.SetPresetList(presets
                .Presets.Select(p => p.Key)
                .Where(x => !string.IsNullOrEmpty(x)));
        }
        /// <summary>
        /// Handles a preview request. It stores the view's settings as the working preset,
        /// refreshes the view's lists from it, then rebuilds _graphData from scratch for every
        /// graph item of that preset and hands it to the report. A failing graph is logged and the
        /// others still render.
        /// </summary>
        private void MakeReportPreview(object sender, ReportPreviewAskedEventArgs e)
        {
            // Auto open preset file
            if (SrvProject.ProjectMng.IsReadOnly)
            {
                // In a read-only project the presets file is opened before the presets are
                // written.
                SrvProject.OpenPrintPresetsFile();
            }

            // Update presets
            var preset = UpdatePresets(e.Preset);

            // Called with false so the view reflects the stored preset without project and config
            // options overwriting what the user just chose.
            MakeReportPreview(false);

            // Prepare data
            bool showNotProcessedPoints = true;
            // Not-processed points are shown by default when no config is available.
            if (SrvConfig != null && SrvConfig.Config != null)
            {
                showNotProcessedPoints = SrvConfig.Config.ShowNotProcessedPoints;
            }
            // The helper methods read these settings from fields rather than from the preset, so
            // they are copied here once per request.
            _enableHScale = preset.EnableGlobalHScale;
            _hScaleMin = preset.GlobalHScaleMin;
            _hScaleMax = preset.GlobalHScaleMax;
            _hScaleTimeMin = preset.GlobalHScaleTimeMin;
            _hScaleTimeMax = preset.GlobalHScaleTimeMax;
            _roundAxes = preset.EnableAxesRounding;
            _axisType = preset.AxisType;
            // Per-request reset: out-of-bounds findings, the row collection, colour strings, and
            // the graph counter that names each graph's series S0, S1 and so on.
            _hasOutOfBoundsItems = false;
            _failList.Clear();
            _graphData = new GraphData();
            _colorMain = GraphHelper.GetColorString(Color.Black, 1f);
            _bColorAlpha = GraphHelper.GetColorString(Color.Orange, 1f);
            _pointLabelBackgroundAlpha = GraphHelper.GetColorString(Color.LightGray, 1f);
            _pointLabelBackground = GraphHelper.GetColorString(Color.White, 1f);
            _graphNumIndex = 0;

            // Loop all graph
            foreach (var graphItem in preset.GraphList.GraphItems.OrderBy(s => s.Key).Select(s => s.Value))
            {
                try
                {
                    var tagAlarmChannelNames = new List<string>();
                    // A graph item whose id is absent from the layout, or whose entry is not a
                    // graph, still advances _graphNumIndex. Series names and page numbers
                    // therefore keep matching each item's position.
                    var graph = ViewManager.LayoutManager
                                    .GetLayoutData(graphItem.LayoutId)
                                    .ListValue
                                    .FirstOrDefault(x => x.Key == graphItem.GraphId)
                                    .Value as GraphFormPersistenceData;
                    if(graph == null)
                    {
                        _graphNumIndex++;
                        continue;
                    }

                    // Get data graph
                    _seriesCount = 0;
                    // Bounds start inverted, with minima at double.MaxValue and maxima at
                    // double.MinValue, so the first counted point sets both and AddGraphPoint only
                    // ever widens them.
                    _maxXValue = double.MinValue;
                    _maxYValue = double.MinValue;
                    _y2MaxValue = double.MinValue;
                    _minXValue = double.MaxValue;
                    _minYValue = double.MaxValue;
                    _y2MinValue = double.MaxValue;

                    // Only selected alarms count. When both flags are true AddTtlGraph prefixes
                    // legend names with Y1 or Y2, and without a Y1 alarm DefineScaleCalibration
                    // fixes Y1 to 0..1 and SetGraphTitle hides that axis.
                    _hasY1Alarms = graph.ListAlarm.Where(x => x.Value.IsSelected).Any(x => !x.Value.IsY2Axis);

                    _hasY2Alarms = graph.ListAlarm.Where(x => x.Value.IsSelected).Any(x => x.Value.IsY2Axis);
                    _isXy = false;

                    string timeOfTheDayChannelName = GetGraphTimeOfTheDayChannelName(graph);
                    GraphDrawData graphData = null;
                    // A preset axis type overrides each graph's own, and AxisType.None means use
                    // the graph's. DefineScaleCalibration, SetGraphTitle and
                    // GetGraphTimeOfTheDayChannelName apply the same rule.
                    AxisType axis_t = _axisType == AxisType.None ? graph.AxisType : _axisType;

                    // Draw data by alarm
                    foreach (KeyValuePair<Guid, GraphFormPersistenceDataItem> alarmKeyValue in graph.ListAlarm.Where(x => x.Value.IsSelected)
                                                                                                .OrderByDescending(x => x.Value.ZIndex))
                    {
                        // Alarms run from highest ZIndex to lowest. graphData keeps the last alarm
                        // that returned draw data, and that alarm drives axis calibration, run
                        // positions and tag positions below.
                        var key = alarmKeyValue.Key;
                        var alarm = alarmKeyValue.Value;

                        var drawData = SrvGraph.GetDrawData(key, timeOfTheDayChannelName, axis_t, showNotProcessedPoints, alarm.Trendline, alarm.PolynomialOrder,
                                                null, _enableHScale, _hScaleMin, _hScaleMax);
                        // An alarm without draw data, or whose draw data has no alarm, adds
                        // nothing and leaves graphData as it was.
                        if (drawData?.Alarm == null)
                        {
                            continue;
                        }

                        graphData = drawData;
                        // _isXy stays true once any alarm of the graph is XY, and tags are then
                        // skipped for the whole graph.
                        _isXy |= graphData.IsGraphXy;

                        // Series color
                        var trendlineColor = graphData.SecondaryColor.ContainsKey((int)SessionType.Main) ? 
                                            graphData.SecondaryColor[(int)SessionType.Main] : Color.Empty;
                        // Colour precedence is the main session's secondary colour, then the alarm
                        // definition's colour, then the configured default through CustomizeColor.
                        // A main-session entry holding Color.Empty falls through like a missing
                        // one.
                        if (trendlineColor == Color.Empty)
                        {
                            var alarmDefinition = graph.ListAlarm[graphData.Alarm.Id];
                            trendlineColor = CustomizeColor(alarmDefinition.Color);
                        }

                        // Points
                        AddTtlGraph(graphItem, graphData, graph, showNotProcessedPoints, trendlineColor);

                        // Draw range lines
                        AddRangeLines(graphItem, graphData, graph);

                        // Draw moving mean
                        AddMovingMean(graphItem, graphData, graph);

                        // Linear regression
                        AddLinearRegression(graphItem, graphData, graph, trendlineColor);

                        // Draw warning zone
                        AddWarningZone(graphItem, graphData, graph);

                        // Draw secondary sessions
                        AddSecondarySession(graphItem, graphData, graph);

                        // Draw trendline
                        AddDataTrendline(graphItem, graphData, graph, trendlineColor);

                        // Add channel for tags
                        if (graphData.Alarm != null && !graphData.Alarm.IsGroup && !_isXy)
                        {
                            // Only plain, non-group alarms on non-XY graphs provide channels for
                            // the tag lookup.
                            tagAlarmChannelNames.Add(graphData.Alarm.ChannelName);
                        }
                    }

                    // Default dots
                    if (graph.ListAlarm.Count == 0)
                    {
                        // A graph with no alarms still gets one transparent, unnamed row carrying
                        // its graph name at (0,0), with bounds fixed to 0..1. _graphNumIndex is
                        // advanced here because graphData stays null and the loop continues before
                        // the normal increment.
                        GraphDataItem graphDataItem = new GraphDataItem(GetSerieName(),
                            graphItem.GraphName, string.Empty, string.Empty, 0, 0,
                            "Transparent") { HideName = true };
                        _graphData.Add(graphDataItem);
                        _maxXValue = 1;
                        _maxYValue = 1;
                        _y2MaxValue = 1;
                        _minXValue = 0;
                        _minYValue = 0;
                        _y2MinValue = 0;
                        _graphNumIndex++;
                    }

                    // graphData is also null when alarms exist but none is selected or none
                    // returned draw data. That path adds no rows and does not advance
                    // _graphNumIndex, so the next graph reuses this series name.
                    if (graphData == null)
                    {
                        continue;
                    }

                    // Define axis format
                    DefineScaleCalibration(graph, graphData.IsGraphXy);

                    // Create x values by index for tags and runs
                    var tagXValues = GetChannelTagXValues(graphData);

                    // Add Run bounds
                    if ((graph.IsRunBoundsVisible || preset.ShowRuns))
                    {
                        // Run bounds are never drawn on a CrossTime axis.
                        if (axis_t != AxisType.CrossTime)
                        {
                            var runBounds = SrvSession.GetRunBounds();
                            if (runBounds != null)
                            {
                                if (axis_t == AxisType.CrossLap)
                                {
                                    // Need to recalculate with nb lap 
                                    var newLapBounds = new Dictionary<int, Tuple<int, int>>();
                                    var lapCounter = 0;

                                    // On CrossLap, runs are laid end to end on a lap counter.
                                    // Without expected lap counts each run spans Item2 - Item1
                                    // laps and the next starts two further on: (0,5) and (6,9)
                                    // become (0,5) and (7,10). With expected counts 5 and 3, the
                                    // next starts one further on: (0,5) and (6,9).
                                    var lapSessionNbLapsByRun = SrvGraph.GetNbLapMaxExpectedByRunForAllSession();
                                    if (lapSessionNbLapsByRun.IsNullOrEmpty())
                                    {
                                        // No expected lap count: use run bounds
                                        foreach (var runLapsBounds in runBounds)
                                        {
                                            var nbLaps = runLapsBounds.Value.Item2 - runLapsBounds.Value.Item1;
                                            newLapBounds.Add(runLapsBounds.Key,
                                                new Tuple<int, int>(lapCounter, lapCounter + nbLaps));
                                            lapCounter += nbLaps + 2;
                                        }
                                    }
                                    else
                                    {

                                        foreach (var lapSessionNbLap in lapSessionNbLapsByRun)
                                        {
                                            var nbLaps = lapSessionNbLap.Value;
                                            newLapBounds[lapSessionNbLap.Key] = new Tuple<int, int>(lapCounter, lapCounter + nbLaps);
                                            lapCounter += nbLaps + 1;
                                        }
                                    }

                                    runBounds = newLapBounds;
                                }
                                // Runs are added in descending key order. Only each run's start is
                                // drawn, as a vertical line labelled with the run number.
                                foreach (var runKeyValue in runBounds
                                    .OrderByDescending(x => x.Key))
                                {
                                    double min = runKeyValue.Value.Item1;

                                    // Need to recalculate in case of cross time
                                    if (tagXValues != null && tagXValues.ContainsKey(runKeyValue.Value.Item1))
                                    {
                                        // When the run's start is a key of tagXValues, the line
                                        // sits at the mapped x value instead of the raw start.
                                        min = tagXValues[runKeyValue.Value.Item1];
                                    }

                                    // DefineScaleCalibration has already run, so AddRun checks x
                                    // against the final axis range and drops runs outside it.
                                    AddRun(min, runKeyValue.Key);
                                }
                            }
                        }
                    }

                    // Show tag if needed
                    if (preset.ShowTags)
                    {
                        // Tags need a non-XY graph and at least one plain alarm channel;
                        // GetAllTags then returns key/label pairs for those channels.
                        if(!_isXy)
                        {
                            if( tagAlarmChannelNames.Count > 0)
                            {
                                IEnumerable<KeyValuePair<int, string>> timestamps;
                                timestamps = SrvSession.MngMainSession
                                                .GetAllTags(tagAlarmChannelNames);
                                if (axis_t == AxisType.CrossTime || axis_t == AxisType.CrossLap)
                                {
                                    // Example for the rebuild below: SortedLaps {0: lap 1, 1: lap
                                    // 1, 2: lap 2} gives tagXValues {1: 0, 2: 2}, so the tag keyed
                                    // 2 is drawn at x = 2. The key tested is that of the graph's
                                    // first alarm, selected or not.
                                    var alarmKey = graph.ListAlarm.FirstOrDefault();
                                    // need to update t/s2
                                    if (tagAlarmChannelNames.Count == 1 && graphData.SortedLaps !=null &&
                                        graphData.SortedLaps.ContainsKey(alarmKey.Key))
                                    {
                                        // Grouping by lap and keeping its first x position leaves
                                        // one x position per lap, where the lap's tag is drawn.
                                        tagXValues = graphData.SortedLaps[alarmKey.Key]
                                                           .GroupBy(s => s.Value)
                                                           .Select(x => x.First())
                                                           .ToDictionary(s => s.Value, s => (double)s.Key);
                                    }
                                    else
                                    {
                                        // Flush all tags if multiple channel one selected or no lap sorted 
                                        timestamps = new List<KeyValuePair<int, string>>();
                                    }
                                    
                                }

                                // Tags are drawn in descending key order. Keys found in tagXValues
                                // move to their mapped x, other keys are used as x directly, and
                                // AddTag drops any that fall outside the calibrated X range.
                                foreach (KeyValuePair<int, string> timestamp in timestamps
                                            .OrderByDescending(x => x.Key))
                                {
                                    double xValue = timestamp.Key;
                                    if (tagXValues != null && tagXValues.ContainsKey(timestamp.Key))
                                    {
                                        xValue = tagXValues[timestamp.Key];
                                    }
                                    AddTag(xValue, timestamp.Key, timestamp.Value);
                                }
                            }
                        }
                    }

                    // Example: with X calibrated to 0..10 and Y to 0..50 the point lands at x = 5,
                    // y = 1. Its label is "0" on CrossTime and "1" on CrossLap.
                    if (axis_t == AxisType.CrossTime || axis_t == AxisType.CrossLap)
                    {
                        // Add DUMMY point to ensure that Y min max cannot be changed by other data points
                        var x = (this._maxXValue - this._minXValue) / 2.0 + this._minXValue;
                        var y = (this._maxYValue - this._minYValue) * 0.02 + this._minYValue;
                        AddGraphData(GetSerieName(),
                            x, y, 0, X_MARK, axis_t == AxisType.CrossTime ? "0" : "1", "None", string.Empty,
                            _colorMain, _pointLabelBackground);
                    }

                    // Set titles
                    SetGraphTitle(graphItem, graph);

                    // Advanced only after SetGraphTitle, which picks this graph's rows by the
                    // current series name.
                    _graphNumIndex++;
                }
                catch (Exception ex)
                {
                    // A failure keeps any rows already added for this graph in _graphData and does
                    // not advance _graphNumIndex.
                    this.Logger.Warn("An error occurred while previewing the '" + graphItem.GraphName + "' graph print: " + ex.Message);
                }
            }

            // Draw graph
            base.View.SetReportDataSource(_graphData);
            base.View.RefreshReport();

            //information box
            if (_hasOutOfBoundsItems)
            {
                string a = "";
                int index = 0;
                foreach (var tuple in _failList)
                {
                    // Portrait pages hold two graph indices each, landscape pages one. Example:
                    // index 3 gives page 2 in portrait (3 / 2 + 1) and page 4 in landscape.
                    int vv = (preset.Landscape ? tuple.Item2 : tuple.Item2 / 2) + 1; 
                    a += Environment.NewLine + "Page " + vv.ToString() + " - " + tuple.Item1 + " - ";
                    index++;
                    // index counts entries already written, so after the 26th entry "more..." is
                    // appended and the loop stops.
                    if(index > 25)
                    {
                        a += "more..." + Environment.NewLine;
                        break;
                    }
                }
                // Shown only when SetGraphTitle found a visible row outside its graph's axes in at
                // least one graph.
                View.DisplayMessage("Print export", "These graphs are missing alarms (can only contain xy alarms or normal alarms, not both):" + a,
                    ViewMessageType.Information);
            }
        }
        /// <summary>
        /// Applies a preset operation from the view, makes the resulting preset the working one and
        /// refreshes the view's lists. Default loads a named preset, Save stores the view's preset
        /// under a name, Rename moves one, and Delete removes one.
        /// </summary>
        private void PerformReportPresetOperation(object sender, ReportPresetOperationAskedEventArgs e)
        {
            // Open preset file
            if (SrvProject.ProjectMng.IsReadOnly)
            {
                SrvProject.OpenPrintPresetsFile();
            }

            var presets = SrvProject.MngPrintPresets.GetValue();

            var presetFile = e.Preset;
            switch (e.Operation)
            {
                case ReportPresetOperationAskedEventArgs.ReportPresetOperation.Default:
                    // The named preset becomes the one applied below. The working entry is removed
                    // so UpdatePresets recreates it. If no preset has that name, presetFile is
                    // null and UpdatePresets returns without storing anything.
                    presetFile = presets.Presets.FirstOrDefault(x => x.Key == e.PresetName).Value;
                    presets.Presets.Remove(string.Empty);
                    break;
                case ReportPresetOperationAskedEventArgs.ReportPresetOperation.Save:
                    presets.Presets.Remove(e.PresetName);
                    // Stores a Clone() of the view's preset rather than that instance, replacing
                    // any preset of the same name.
                    presets.Presets.Add(e.PresetName, (PrintPreset) presetFile.Clone());
                    SrvProject.MngPrintPresets.SetValue(presets);
                    break;
                case ReportPresetOperationAskedEventArgs.ReportPresetOperation.Rename:
                    var pres = presets.Presets.FirstOrDefault(x => x.Key == e.PresetName).Value;
                    presets.Presets.Remove(e.PresetName);
                    // The indexer overwrites any preset already named NewPresetName.
                    presets.Presets[e.NewPresetName] = pres;
                    SrvProject.MngPrintPresets.SetValue(presets);
                    break;
                case ReportPresetOperationAskedEventArgs.ReportPresetOperation.Delete:
                    presets.Presets.Remove(e.PresetName);
                    SrvProject.MngPrintPresets.SetValue(presets);
                    break;
            }

            // For Save, Rename and Delete the view's own preset becomes the working one.
            UpdatePresets(presetFile);
            MakeReportPreview(false);
        }
        /// <summary>
        /// Copies every option and the graph list of showPreset into the working preset under the
        /// empty key, creating that entry if absent, then stores the whole collection with
        /// SetValue. Returns null without storing when showPreset is null.
        /// </summary>
        private PrintPreset UpdatePresets(PrintPreset showPreset)
        {
            if (showPreset == null)
                return null;

            var presets = SrvProject.MngPrintPresets.GetValue();
            var preset = presets.Presets.FirstOrDefault(x => string.IsNullOrEmpty(x.Key)).Value;
            if (preset == null)
            {
                preset = new PrintPreset();
                presets.Presets.Add(string.Empty, preset);
            }

            preset.ShowTags = showPreset.ShowTags;
            preset.ShowRuns = showPreset.ShowRuns;
            preset.EnableGlobalHScale = showPreset.EnableGlobalHScale;
            preset.GlobalHScaleMin = showPreset.GlobalHScaleMin;
            preset.GlobalHScaleMax = showPreset.GlobalHScaleMax;
            preset.GlobalHScaleTimeMin = showPreset.GlobalHScaleTimeMin;
            preset.GlobalHScaleTimeMax = showPreset.GlobalHScaleTimeMax;
            preset.Landscape = showPreset.Landscape;
            preset.EnableAxesRounding = showPreset.EnableAxesRounding;
            preset.AxisType = showPreset.AxisType;
            // The graph list is replaced, not merged, and its GraphItem objects are the same
            // instances as in showPreset.
            preset.GraphList.GraphItems.Clear();
            foreach (var item in showPreset.GraphList.GraphItems)
            {
                preset.GraphList.GraphItems.Add(item.Key, item.Value);
            }
            SrvProject.MngPrintPresets.SetValue(presets);


            return preset;
        }
        /// <summary>
        /// Adds the alarm's own points as up to four series. Normal points (order 1) use the
        /// alarm's line style and count in the bounds. Not-processed points (2) are hollow,
        /// unlinked and left out of the bounds. Warning (3) and alert (4) points are unlinked marks
        /// in the configured colours and do count. A masked alarm keeps only the normal series.
        /// </summary>
        private void AddTtlGraph(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph, 
                                 bool showNotProcessedPoints, Color trendlineColor)
        {
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            string name = graphData.Alarm.Name;
            // Example: with alarms on both axes, an alarm named Oil on Y2 appears in the legend as
            // "Y2 - Oil".
            if (_hasY1Alarms && _hasY2Alarms)
            {
                name = (alarm.IsY2Axis ? "Y2" : "Y1") + " - " + name;
            }

            // Normal points
            AddGraphPoint(graphItem.GraphName, "1", name, graphData.XNormalPoint, graphData.YNormalPoint, trendlineColor,
                false, graphData.IsGraphXy, false, false, alarm.LineStyle, alarm.LineSize, alarm.SymbolType, alarm.SymbolSize,
                alarm.IsY2Axis);

            // Not processed points
            if (showNotProcessedPoints && !alarm.NotProcessedPointsMasked && !alarm.Masked)
            {
                AddGraphPoint(graphItem.GraphName, "2", string.Empty, graphData.XNotProcessedPoints, graphData.YNotProcessedPoints,
                    trendlineColor, true, true, true, true, DashStyle.Solid, 1, alarm.SymbolType, alarm.SymbolSize,
                    alarm.IsY2Axis);
            }

            // Warning and alert points
            if (!alarm.Masked)
            {
                AddGraphPoint(graphItem.GraphName, "3", string.Empty, graphData.XWarningPoint, graphData.YWarningPoint,
                    SrvConfig.Config.WarningColor, true, true, false, false, DashStyle.Solid, 1, alarm.SymbolType,
                    alarm.SymbolSize, alarm.IsY2Axis);
                AddGraphPoint(graphItem.GraphName, "4", string.Empty, graphData.XAlertPoint, graphData.YAlertPoint,
                    SrvConfig.Config.AlertColor, true, true, false, false, DashStyle.Solid, 1, alarm.SymbolType,
                    alarm.SymbolSize, alarm.IsY2Axis);
            }
        }
        /// <summary>
        /// Draws the warning and alert minimum and maximum as four horizontal dash-dot lines across
        /// XMin..XMax. Each is a two-point series that counts in the bounds.
        /// </summary>
        private void AddRangeLines(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph)
        {
            var alarm = graph.ListAlarm[graphData.Alarm.Id];

            if (!graphData.Alarm.RangeAlarmEnabled || alarm.RangeMasked)
            {
                return;
            }

            // Skipped for XY graphs and while XMin or XMax still holds the sentinel
            // double.MaxValue or double.MinValue.
            if(graphData.XMin != double.MaxValue && graphData.XMax != double.MinValue && !graphData.IsGraphXy)
            {
                var xValues = new double[2];
                var yValues = new double[2];
                xValues[0] = graphData.XMin;
                xValues[1] = graphData.XMax;
                // Reusing both arrays across the four calls is fine, because AddGraphPoint reads
                // the doubles into new rows before it returns.
                yValues[0] = yValues[1] = graphData.Alarm.RangeWarningMin;
                AddGraphPoint(graphItem.GraphName, "5", string.Empty, xValues, yValues, SrvConfig.Config.WarningColor,
                                true, false, false, false,
                                DashStyle.DashDot, 1, GraphSymbolType.Dot, 4, 
                                alarm.IsY2Axis);
                yValues[0] = yValues[1] = graphData.Alarm.RangeWarningMax;
                AddGraphPoint(graphItem.GraphName, "6", string.Empty, xValues, yValues, SrvConfig.Config.WarningColor,
                                true, false, false, false,
                                DashStyle.DashDot, 1, GraphSymbolType.Dot, 4, 
                                alarm.IsY2Axis);
                yValues[0] = yValues[1] = graphData.Alarm.RangeAlertMin;
                AddGraphPoint(graphItem.GraphName, "7", string.Empty, xValues, yValues, SrvConfig.Config.AlertColor,
                                true, false, false, false,
                                DashStyle.DashDot, 1, GraphSymbolType.Dot, 4, 
                                alarm.IsY2Axis);
                yValues[0] = yValues[1] = graphData.Alarm.RangeAlertMax;
                AddGraphPoint(graphItem.GraphName, "8", string.Empty, xValues, yValues, SrvConfig.Config.AlertColor,
                                true, false, false, false,
                                DashStyle.DashDot, 1, GraphSymbolType.Dot, 4, 
                                alarm.IsY2Axis);
            }
        }
        private void AddMovingMean(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph)
        {
            // Skipped for XY graphs and alarms without a moving mean. The mean line and, unless
            // the range is masked, its dashed min and max lines all count in the bounds.
            if (!graphData.Alarm.MovingMeanEnabled || graphData.IsGraphXy)
            {
                return;
            }

            // Moving mean
            AddGraphPoint(graphItem.GraphName, "9", string.Empty, graphData.XMoveMeanPoint, graphData.YMoveMeanPoint, SrvConfig.Config.MoveMeanColor,
                true, false, false, false, DashStyle.Solid, 1, 
                GraphSymbolType.Dot, 4, false);

            // Display range
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            if (!alarm.RangeMasked)
            {
                //moving mean min
                AddGraphPoint(graphItem.GraphName, "10", string.Empty, graphData.XMoveMeanPoint, graphData.YMinMoveMeanPoint, SrvConfig.Config.MoveMeanColor,
                    true, false, false, false, DashStyle.Dash, 1, 
                    GraphSymbolType.Dot, 4, alarm.IsY2Axis);

                //moving mean max
                AddGraphPoint(graphItem.GraphName, "11", string.Empty, graphData.XMoveMeanPoint, graphData.YMaxMoveMeanPoint, SrvConfig.Config.MoveMeanColor,
                    true, false, false, false, DashStyle.Dash, 1, 
                    GraphSymbolType.Dot, 4, alarm.IsY2Axis);
            }

        }
        /// <summary>
        /// Draws the regression segments for normal, warning and alert points in the trendline,
        /// warning and alert colours. They are left out of the bounds when the graph uses a manual
        /// horizontal scale.
        /// </summary>
        private void AddLinearRegression(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph, Color color)
        {
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            if (!graphData.Alarm.LinearRegressionEnabled || graphData.IsGraphXy || alarm.Masked)
            {
                return;
            }

            AddGraphPoint(graphItem.GraphName, "12", string.Empty, graphData.XLinearRegNormalPoint,
                graphData.YLinearRegNormalPoint, color, true, false, false, graph.IsManualScaleH,
                DashStyle.Solid, 1,
                GraphSymbolType.Dot, 4, alarm.IsY2Axis);

            AddGraphPoint(graphItem.GraphName, "13", string.Empty, graphData.XLinearRegWarningPoint,
                graphData.YLinearRegWarningPoint, SrvConfig.Config.WarningColor, true, false, false, graph.IsManualScaleH,
                DashStyle.Solid, 1,
                GraphSymbolType.Dot, 4, alarm.IsY2Axis);

            AddGraphPoint(graphItem.GraphName, "14", string.Empty, graphData.XLinearRegAlertPoint,
                graphData.YLinearRegAlertPoint, SrvConfig.Config.AlertColor, true, false, false, graph.IsManualScaleH,
                DashStyle.Solid, 1,
                GraphSymbolType.Dot, 4, alarm.IsY2Axis);
        }
        private void AddWarningZone(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph)
        {
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            if (!graphData.Alarm.ZoneAlarmEnabled || graphData.IsGraphXy ||
                alarm.Masked || alarm.RangeMasked)
            {
                return;
            }

            // Alpha 24 out of 255 makes the zone colours about 9% opaque.
            var colorWarning = Color.FromArgb(24, SrvConfig.Config.WarningColor.R,
                                            SrvConfig.Config.WarningColor.G,
                                            SrvConfig.Config.WarningColor.B);
            var colorAlert = Color.FromArgb(24, SrvConfig.Config.AlertColor.R,
                                            SrvConfig.Config.AlertColor.G,
                                            SrvConfig.Config.AlertColor.B);

            // The four zone series (orders 15 to 18) share XZoneValues and never widen the bounds.
            AddGraphPoint(graphItem.GraphName, "15", string.Empty, graphData.XZoneValues,
                graphData.ZoneWarnBottomValues, colorWarning, true, false, false, true,
                DashStyle.Solid, 1, GraphSymbolType.Dot, 4,
                alarm.IsY2Axis);
            AddGraphPoint(graphItem.GraphName, "16", string.Empty, graphData.XZoneValues,
                graphData.ZoneWarnTopValues, colorWarning, true, false, false, true,
                DashStyle.Solid, 1, GraphSymbolType.Dot, 4,
                alarm.IsY2Axis);
            AddGraphPoint(graphItem.GraphName, "17", string.Empty, graphData.XZoneValues,
                graphData.ZoneAlertBottomValues, colorAlert, true, false, false, true,
                DashStyle.Solid, 1, GraphSymbolType.Dot, 4,
                alarm.IsY2Axis);
            AddGraphPoint(graphItem.GraphName, "18", string.Empty, graphData.XZoneValues,
                graphData.ZoneAlertTopValues, colorAlert, true, false, false, true,
                DashStyle.Solid, 1, GraphSymbolType.Dot, 4,
                alarm.IsY2Axis);
        }
        /// <summary>
        /// Draws one series per secondary session, in that session's colour with hollow marks, when
        /// the alarm, its secondary curve and the draw data allow it.
        /// </summary>
        private void AddSecondarySession(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph)
        {
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            if (graphData.SecondaryData != null && !alarm.Masked && !alarm.SecondaryCurveMasked)
            {
                // Display secondary usage
                var showLinesWithoutPoints = true;
                var showPointsWithoutLines = false;
                var excludeFromScale = true;
                // Without config, lines are shown, points are not, and the series stay out of the
                // bounds. With config, both display flags off means nothing is drawn, and
                // UseAllSessionsForDefaultScale lets these series widen the bounds.
                if(SrvConfig != null)
                {
                    var config = SrvConfig.Config;
                    if(config != null)
                    {
                        showLinesWithoutPoints = config.DisplayLinesOnSecondarySessions;
                        showPointsWithoutLines = config.DisplayPointsOnSecondarySessions;
                        if(!showLinesWithoutPoints && !showPointsWithoutLines)
                        {
                            return;
                        }
                        excludeFromScale = !config.UseAllSessionsForDefaultScale;
                    }
                }

                // Multiple session
                var secondarySessionValues = graphData.SecondaryData;
                foreach (var sessionData in secondarySessionValues)
                {
                    var sessionColor = graphData.SecondaryColor[sessionData.Key];
                    // A session whose colour is empty is skipped.
                    if (sessionColor.IsEmpty)
                    {
                        continue;
                    }
                    var xValues = new double[sessionData.Value.Count];
                    var yValues = new double[sessionData.Value.Count];
                    int i = 0;
                    foreach (var pointsInSession in sessionData.Value)
                    {
                        xValues[i] = pointsInSession.Value.X;
                        yValues[i] = pointsInSession.Value.Y;
                        i++;
                    }

                    // XY graphs always show symbols and never link points. Otherwise lines follow
                    // the config flag, and symbols appear only when points are enabled, with size
                    // 0 when they are not.
                    var displaySymbol = showPointsWithoutLines || graphData.IsGraphXy;
                    var symbolType = displaySymbol? alarm.SymbolType : GraphSymbolType.Dot;
                    var symbolSize = displaySymbol? alarm.SymbolSize : 0;
                    var showPointline = showLinesWithoutPoints && !graphData.IsGraphXy;
                    // pointsOnly is passed as !showPointline, so with lines off each point gets
                    // its own channel and no line joins them.
                    AddGraphPoint(graphItem.GraphName, "19", string.Empty, xValues, yValues, sessionColor,
                        true, !showPointline, true, excludeFromScale, DashStyle.Solid, 1,
                        symbolType, symbolSize, alarm.IsY2Axis);
                }
            }
        }
        /// <summary>
        /// Draws the data trendline as a dashed series with order "1", the same order as the normal
        /// points, so its channel names share their AxisChannel98 prefix.
        /// </summary>
        private void AddDataTrendline(GraphItem graphItem, GraphDrawData graphData, GraphFormPersistenceData graph, Color color)
        {
            if(graphData.DataTrendlineX.Length == 0)
            {
                return;
            }
            var alarm = graph.ListAlarm[graphData.Alarm.Id];
            AddGraphPoint(graphItem.GraphName, "1", string.Empty, graphData.DataTrendlineX,
                graphData.DataTrendlineY, color, true, false, false, false,
                DashStyle.Dash, 1,
                GraphSymbolType.Dot, 4, alarm.IsY2Axis);
        }

        /// <summary>
        /// Skips tags outside the calibrated X range. Otherwise it draws a bar at 2% of the Y span
        /// and a label rotated -60 degrees at 2.5% of the Y span, shifted left by 1.5% of the X
        /// span but never past the X minimum. Example: with X 0..100, a tag at x = 1 has its label
        /// at x = 0.
        /// </summary>
        private void AddTag(double x, int timestamp, string calibration)
        {
            if (x < this._minXValue || x > this._maxXValue)
                return;

            //calibration bar
            var minYLabel = this._minYValue + (this._maxYValue - this._minYValue) * 0.02;
            AddGraphData(GetSerieName(),
                x, minYLabel, 0,
                X_MARK, timestamp.ToString(), GRAPH_STYLE_LINE,
                _colorMain, _colorMain, _bColorAlpha);

            //calibration
            double xLabel = Math.Max((x - (this._maxXValue - this._minXValue) * 0.015), this._minXValue);
            minYLabel = this._minYValue + (this._maxYValue - this._minYValue) * 0.025;
            AddGraphData(GetSerieName(),
                xLabel, minYLabel, -60,
                X_MARK_WITH_INTENSITY, calibration,
                "None", string.Empty,
                _bColorAlpha, string.Empty);
        }
        /// <summary>
        /// Skips runs outside the calibrated X range. Otherwise it draws a vertical line from the Y
        /// minimum to the Y maximum plus a run-number label near the top.
        /// </summary>
        private void AddRun(double x, int run)
        {
            if (x < this._minXValue || x > this._maxXValue)
                return;
            
            // Both ends of the line are built with the same _seriesCount and so share one channel,
            // which joins them. The second point sits 0.000001 further right.
            _seriesCount++;
            var graphDataItem = new GraphDataItem(GetSerieName(), string.Empty, GetAxisChannelName("4"),
                string.Empty, x, this._minYValue,
                _pointLabelBackgroundAlpha) { HideName = true, Style = GRAPH_STYLE_LINE, MarkType = "None"};
            _graphData.Add(graphDataItem);

            graphDataItem = new GraphDataItem(GetSerieName(), string.Empty, GetAxisChannelName("4"),
                string.Empty, x+0.000001, this._maxYValue,
                _pointLabelBackgroundAlpha) { HideName = true, Style = GRAPH_STYLE_LINE, MarkType = "None"};
            _graphData.Add(graphDataItem);

            // Example: with X 0..100, Y 0..200 and a run at x = 50, the label sits at x = 49.4, y
            // = 197.
            double xLabel = Math.Max((x - (this._maxXValue - this._minXValue) * 0.006), this._minXValue);
            double y = this._maxYValue - (this._maxYValue - this._minYValue) * 0.015;
            AddGraphData(GetSerieName(),
                xLabel, y, 0,
                X_MARK_WITH_INTENSITY, run.ToString(),
                GRAPH_STYLE_LINE, 
                _colorMain, _colorMain, _pointLabelBackgroundAlpha);
        }

        /// <summary>
        /// Adds one label row with its name hidden. _seriesCount is bumped first so its channel
        /// name differs from the previous row's.
        /// </summary>
        private void AddGraphData(string serieName, double x, double y, double labelRotation, string labelPosition,
                                  string label, string style, string color, string labelColor, string labelBackground)
        {
            _seriesCount++;
            var graphDataItem = new GraphDataItem(serieName, string.Empty, GetAxisChannelName(GRAPH_LABEL_COLOR),
                string.Empty, x, y, labelColor)
            {
                HideName = true,
                Label = label,
                LabelRotation = labelRotation,
                LabelPosition = labelPosition,
                Style = style,
                Color = color,
                LabelColor = labelColor,
                LabelBackground = labelBackground
            };
            _graphData.Add(graphDataItem);
        }

        /// <summary>
        /// Turns one x/y array pair into GraphDataItem rows in _graphData, pairing values up to the
        /// shorter array's length. It maps the dash, symbol and size settings to report strings and
        /// widens the shared bounds unless excludeFromScale is set.
        /// </summary>
        private void AddGraphPoint(string graphName, string order, string description, double[] xValues, double[] yValues,
                                   Color color, bool hideName, bool pointsOnly, bool hollowMarks, bool excludeFromScale,
                                   DashStyle dashStyle, int lineSize, GraphSymbolType symbolType, int symbolSize, bool isY2Axis)
        {
            // Null arrays add nothing and leave _seriesCount unchanged.
            if (xValues == null || yValues == null)
            {
                return;
            }

            _seriesCount++;
            string colorString = GraphHelper.GetColorString(color, 0.7f);
            string serieName = GetSerieName();

            // Reverse numeric order so that first series are drawn on top
            int orderValue;
            // Example: order "1" becomes "98" and "19" becomes "80"; an order that is not a number
            // is used as given.
            if (int.TryParse(order, out orderValue))
            {
                order = (99 - orderValue).ToString();
            }
            // Example: order "98" with _seriesCount 3 gives channel AxisChannel983.
            string axisChannelName = GetAxisChannelName(order);

            // An empty series adds a single transparent row at (0,0) with its name hidden and
            // leaves the bounds unchanged.
            if (xValues.Length == 0)
            {
                var emptyItem = new GraphDataItem(serieName, graphName, axisChannelName, description, 0, 0,
                    "Transparent") { HideName = true };
                _graphData.Add(emptyItem);
                return;
            }

            string style = "None";
            // Dash styles not listed, such as DashDotDot or Custom, map to "None".
            switch (dashStyle)
            {
                case DashStyle.Solid:
                    style = GRAPH_STYLE_LINE;
                    break;
                case DashStyle.Dash:
                    style = GRAPH_STYLE_DASH;
                    break;
                case DashStyle.Dot:
                    style = GRAPH_STYLE_DOT;
                    break;
                case DashStyle.DashDot:
                    style = "DashDot";
                    break;
            }

            string lineSizeText = $"{lineSize}px";

            string markType = "None";
            switch (symbolType)
            {
                case GraphSymbolType.Circle:
                    markType = "Circle";
                    break;
                case GraphSymbolType.Square:
                    markType = "Square";
                    break;
                case GraphSymbolType.Triangle:
                    markType = "Triangle";
                    break;
                case GraphSymbolType.Diamond:
                    markType = "Diamond";
                    break;
            }

            string markSize = "Medium";
            // Sizes 3, 5 and 7 map to named sizes, and any other size, 0 and 4 included, falls
            // back to "Medium".
            switch (symbolSize)
            {
                case 3:
                    markSize = "Small";
                    break;
                case 5:
                    markSize = "Medium";
                    break;
                case 7:
                    markSize = "Large";
                    break;
            }

            string markColor = hollowMarks ? "Transparent" : colorString;

            for (int i = 0; i < xValues.Length && i < yValues.Length; i++)
            {
                // Rows store the FixValue results, with NaN as fallback, while the bounds below
                // use the raw values.
                var graphDataItem = new GraphDataItem(serieName, graphName, axisChannelName, description,
                    GraphHelper.FixValue(xValues[i], double.NaN), GraphHelper.FixValue(yValues[i], double.NaN), colorString)
                {
                    HideName = hideName,
                    Style = style,
                    LineSize = lineSizeText,
                    MarkType = markType,
                    MarkSize = markSize,
                    MarkColor = markColor,
                    IsY2Axis = isY2Axis
                };
                _graphData.Add(graphDataItem);

                // One channel per point when points are not linked
                if (pointsOnly)
                {
                    // For unlinked points each following point gets a fresh channel name, and only
                    // the first keeps the description and legend visibility.
                    _seriesCount++;
                    axisChannelName = GetAxisChannelName(order);
                    hideName = true;
                    description = string.Empty;
                }

                // Update graph bounds
                if (!excludeFromScale)
                {
                    // NaN values never touch the bounds. X always widens the shared X pair, and Y
                    // widens the Y2 pair or the Y1 pair depending on isY2Axis.
                    if (!double.IsNaN(xValues[i]))
                    {
                        this._minXValue = Math.Min(this._minXValue, xValues[i]);
                        this._maxXValue = Math.Max(this._maxXValue, xValues[i]);
                    }
                    if (!double.IsNaN(yValues[i]))
                    {
                        if (isY2Axis)
                        {
                            this._y2MinValue = Math.Min(this._y2MinValue, yValues[i]);
                            this._y2MaxValue = Math.Max(this._y2MaxValue, yValues[i]);
                        }
                        else
                        {
                            this._minYValue = Math.Min(this._minYValue, yValues[i]);
                            this._maxYValue = Math.Max(this._maxYValue, yValues[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every row of one graph shares this name, which is how SetGraphTitle finds them. It
        /// changes only when _graphNumIndex advances.
        /// </summary>
        private string GetSerieName()
        {
            return string.Format("S{0}", _graphNumIndex);
        }

        private string GetAxisChannelName(string name)
        {
            return string.Format("AxisChannel{0}{1}", name, _seriesCount);
        }

        /// <summary>
        /// Turns the raw bounds gathered for the current graph into final axis ranges, intervals
        /// and label formats. The ranges are written back into the bound fields that AddTag,
        /// AddRun, the cross-axis point and SetGraphTitle read afterwards.
        /// </summary>
        private void DefineScaleCalibration(GraphFormPersistenceData item, bool isGraphXy)
        {
            double minX, maxX;
            double minY, maxY;

            minX = _minXValue;
            maxX = _maxXValue;

            var isTimeOfTheDayAxis = (_axisType == AxisType.None ? item.AxisType : _axisType) == AxisType.CrossTimeOfTheDay;
            // The preset's manual horizontal scale applies only to non-XY graphs, and
            // time-of-the-day axes take the time limits instead of the plain ones.
            var isManualScale = !isGraphXy && _enableHScale;
            GraphHelper.DefineScaleX(item, isManualScale,
                isTimeOfTheDayAxis ? _hScaleTimeMin : _hScaleMin,
                isTimeOfTheDayAxis ? _hScaleTimeMax : _hScaleMax,
                _isXy, _minXValue, _maxXValue, isTimeOfTheDayAxis, ref minX, ref maxX, 0);

            _xInterval = GraphHelper.CalcInterval(ref minX, ref maxX, 10, 25, _roundAxes);
            _xLabelFormat = GraphHelper.GetAxisLabelFormat(minX, maxX, _xInterval);

            if (!double.IsNaN(minX) && !double.IsNaN(maxX))
            {
                var dMin = minX.ToString(_xLabelFormat);
                var dMax = maxX.ToString(_xLabelFormat);
                // When either bound, printed in the chosen format, is longer than five characters,
                // the interval is recomputed with 12 in place of 25 and the format derived again.
                // Example: a maximum printed as "1234.5" has six characters and triggers this.
                if (dMin.Length > 5 || dMax.Length > 5)
                {
                    _xInterval = GraphHelper.CalcInterval(ref minX, ref maxX, 10, 12, _roundAxes);
                    _xLabelFormat = GraphHelper.GetAxisLabelFormat(minX, maxX, _xInterval);
                }
            }

            minY = this._minYValue;
            maxY = this._maxYValue;

            // Y1
            if (_hasY1Alarms)
            {
                GraphHelper.DefineScaleY(item, this._minYValue, this._maxYValue, ref minY, ref maxY, false, 0);
                _yInterval = GraphHelper.CalcInterval(ref minY, ref maxY, 10, 20, _roundAxes);
            }
            else
            {
                // With no selected Y1 alarm the Y1 axis is fixed to 0..1 with interval 1, whatever
                // points were gathered.
                this._minYValue = 0;
                this._maxYValue = 1;
                _yInterval = 1;
                minY = 0;
                maxY = 1;
            }
            _yLabelFormat = GraphHelper.GetAxisLabelFormat(minY, maxY, _yInterval);

            // Y2
            double minY2 = this._y2MinValue;
            double maxY2 = this._y2MaxValue;
            // Y2 is calibrated even without a Y2 alarm, in which case it starts from the inverted
            // sentinel bounds.
            GraphHelper.DefineScaleY(item, this._y2MinValue, this._y2MaxValue, ref minY2, ref maxY2, true, 0);
            _y2Interval = GraphHelper.CalcInterval(ref minY2, ref maxY2, 10, 20, _roundAxes);
            _y2LabelFormat = GraphHelper.GetAxisLabelFormat(minY2, maxY2, _y2Interval);

            // Graph boundary
            this._minXValue = GraphHelper.FixValue(minX, 0);
            this._maxXValue = GraphHelper.FixValue(maxX, 1);
            this._minYValue = GraphHelper.FixValue(minY, 0);
            this._maxYValue = GraphHelper.FixValue(maxY, 1);
            this._y2MinValue = GraphHelper.FixValue(minY2, 0);
            this._y2MaxValue = GraphHelper.FixValue(maxY2, 1);

            // Axes legend boundaries
            _xInterval = GraphHelper.FixValue(_xInterval, 1);
            _yInterval = GraphHelper.FixValue(_yInterval, 1);
            _y2Interval = GraphHelper.FixValue(_y2Interval, 1);
        }

        /// <summary>
        /// Sets axis titles, ranges, intervals and formats on every row of the current graph, and
        /// records the graph in _failList when a visible row falls outside its axes.
        /// </summary>
        private void SetGraphTitle(GraphItem graphItem, GraphFormPersistenceData pReportData)
        {
            string uniqueGraphId = GetSerieName();
            Alarm alarmData;
            var axisType = _axisType == AxisType.None ? pReportData.AxisType : _axisType;
            var isTimeOfTheDayAxis = axisType == AxisType.CrossTimeOfTheDay;
            bool hasElementNotWithinBounds = false;
            Func<GraphDataItem, bool> filter = x => x.SerieName == uniqueGraphId;

            // Set title of each channel
            string channelsXlabel = string.Empty, channelsY1Label = string.Empty, channelsY2Label = string.Empty;
            // Only Timestamp and CrossTimeOfTheDay axes get a fixed X title; other axes start
            // empty and may gain channel names below.
            if (pReportData.IsXAxisTitleVisible)
            {
                switch (axisType)
                {
                    case AxisType.Timestamp:
                        channelsXlabel = "Timestamp";
                        break;
                    case AxisType.CrossTimeOfTheDay:
                        channelsXlabel = "Time of the day";
                        break;
                }
            }

            if (pReportData.IsXAxisTitleVisible || pReportData.IsYAxisTitleVisible)
            {
                // Titles use every alarm of the graph, selected or not, looked up through
                // SrvAlarm. Names are joined with " - ", so Y1 channels Speed and then Rpm give
                // "Speed - Rpm".
                foreach (var alarmKeyValue in pReportData.ListAlarm)
                {
                    // Get persisted alarm
                    alarmData = SrvAlarm.GetAlarm(alarmKeyValue.Value.ID);
                    if (alarmData == null)
                    {
                        continue;
                    }

                    if (pReportData.IsXAxisTitleVisible && !string.IsNullOrEmpty(alarmData.ChannelNameX))
                    {
                        channelsXlabel += (!channelsXlabel.IsNullOrEmpty() ? " - " : string.Empty) + alarmData.ChannelNameX;
                    }

                    if (pReportData.IsYAxisTitleVisible && !string.IsNullOrEmpty(alarmData.ChannelName))
                    {
                        if(!alarmKeyValue.Value.IsY2Axis)
                        {
                            channelsY1Label += (!channelsY1Label.IsNullOrEmpty() ? " - " : string.Empty) + alarmData.ChannelName;
                        }
                        else
                        {
                            channelsY2Label += (!channelsY2Label.IsNullOrEmpty() ? " - " : string.Empty) + alarmData.ChannelName;
                        }
                    }
                }
            }

            foreach (GraphDataItem item in _graphData.Where(filter))
            {
                // Only rows with a visible name are checked, each against the Y axis it belongs
                // to, and checking stops after the first hit. Hidden rows such as tags, runs and
                // labels are never tested.
                if (!hasElementNotWithinBounds && !item.HideName)
                {
                    //check item out of bounds
                    if (item.XValue < this._minXValue || item.XValue > this._maxXValue || 
                        !item.IsY2Axis && item.YValue < this._minYValue || !item.IsY2Axis &&
                        item.YValue > this._maxYValue || item.IsY2Axis && item.YValue < this._y2MinValue || 
                        item.IsY2Axis && item.YValue > this._y2MaxValue)
                    {
                        hasElementNotWithinBounds = true;
                    }
                }

                // Every row of the graph, hidden or not, receives the same final axis settings.
                item.XAxisMin = this._minXValue;
                item.XAxisMax = this._maxXValue;
                item.YAxisMin = this._minYValue;
                item.YAxisMax = this._maxYValue;
                item.Y2AxisMin = this._y2MinValue;
                item.Y2AxisMax = this._y2MaxValue;
                item.XAxisInterval = _xInterval;
                item.XAxisLabelFormat = _xLabelFormat;
                item.YAxisInterval = _yInterval;
                item.Y2AxisInterval = _y2Interval;
                item.YAxisLabelFormat = _yLabelFormat;
                item.Y2AxisLabelFormat = _y2LabelFormat;
                item.IsTimeOfTheDayAxis = isTimeOfTheDayAxis;

                if (isTimeOfTheDayAxis)
                {
                    // On time-of-the-day axes X values are OLE Automation dates, so FromOADate
                    // turns them into DateTime values.
                    item.XValueTime = DateTime.FromOADate(item.XValue);
                    item.XAxisTimeMin = DateTime.FromOADate(item.XAxisMin);
                    item.XAxisTimeMax = DateTime.FromOADate(item.XAxisMax);
                }

                // X axis labels are hidden on CrossTime and CrossLap axes.
                item.HideXAxisLabel = axisType == AxisType.CrossTime || axisType == AxisType.CrossLap;
                item.HideY1Axis = !this._hasY1Alarms;

                item.XAxisTitle = channelsXlabel;
                item.YAxisTitle = channelsY1Label;
                item.Y2AxisTitle = channelsY2Label;
            }

            if (hasElementNotWithinBounds)
            {
                _hasOutOfBoundsItems = true;
                // _graphNumIndex is still this graph's index here; it later gives the page number
                // in the information box.
                _failList.Add(new Tuple<string,int>(graphItem.GraphName, _graphNumIndex));
            }
        }

        /// <summary>
        /// Returns the project's time-of-the-day channel only when the effective axis type is
        /// CrossTimeOfTheDay, and null otherwise. The result is passed on to SrvGraph.GetDrawData.
        /// </summary>
        private string GetGraphTimeOfTheDayChannelName(GraphFormPersistenceData p)
        {
            var axisType = _axisType == AxisType.None ? p.AxisType : _axisType;
            return axisType == AxisType.CrossTimeOfTheDay ? SrvProject.GetTimeOfTheDayChannelName() : null;
        }

        #region MyRegion


        /// <summary>
        /// Merges the filtered and not-processed X maps into one lookup that places runs and tags.
        /// ToDictionary throws when a key appears in both, and that exception ends the graph in the
        /// per-graph catch. Returns null without filtered X data.
        /// </summary>
        private Dictionary<int, double> GetChannelTagXValues(GraphDrawData graphData)
        {
            Dictionary<int, double> tagXValues = null;
            if (graphData != null && graphData.DataFilteredX != null)
            {
                tagXValues = graphData.DataFilteredX.Concat(graphData.DataNotProcessedX ?? new Dictionary<int, double>())
                                   .ToDictionary(s => s.Key, s => s.Value);
            }

            return tagXValues;
        }
        /// <summary>
        /// Returns the alarm colour, or the configured default when it is Color.Empty.
        /// </summary>
        private Color CustomizeColor(Color pColor)
        {
            if (pColor != Color.Empty)
            {
                return pColor;
            }

            return SrvConfig.Config.DefaultColor;
        }

        #endregion

        /// <summary>
        /// Rows for every graph of one preview, replaced at the start of each request.
        /// </summary>
        private GraphData _graphData;
        /// <summary>
        /// Position of the current graph item; it names the item's series and gives its page
        /// number.
        /// </summary>
        private int _graphNumIndex;
        /// <summary>
        /// Reset per graph and bumped per series, or per point for unlinked points, so channel
        /// names differ.
        /// </summary>
        private int _seriesCount;
        /// <summary>
        /// Raw extents while series are added, and final calibrated ranges after
        /// DefineScaleCalibration.
        /// </summary>
        private double _maxXValue;
        private double _maxYValue;
        private double _y2MaxValue;
        private double _minXValue;
        private double _minYValue;
        private double _y2MinValue;
        /// <summary>
        /// Set by DefineScaleCalibration and copied onto every row of the graph by SetGraphTitle.
        /// </summary>
        private double _xInterval;
        private string _xLabelFormat;
        private double _yInterval;
        private double _y2Interval;
        private string _yLabelFormat;
        private string _y2LabelFormat;
        /// <summary>
        /// Scale limits copied from the preset per request; null is passed through unchanged.
        /// </summary>
        private double? _hScaleMin;
        private double? _hScaleMax;
        private bool _enableHScale;
        private double? _hScaleTimeMin;
        private double? _hScaleTimeMax;
        /// <summary>
        /// Axis type from the preset; None defers to each graph's own axis type.
        /// </summary>
        private AxisType _axisType;
        private bool _isXy;
        private string _colorMain;
        private string _bColorAlpha;
        private string _pointLabelBackgroundAlpha;
        private bool _roundAxes;
        private bool _hasOutOfBoundsItems;
        private string _pointLabelBackground;
        private bool _hasY1Alarms;
        private bool _hasY2Alarms;
        /// <summary>
        /// Graph name and graph index for each graph with out-of-bounds rows, cleared per request.
        /// </summary>
        private List<Tuple<string,int>> _failList = new List<Tuple<string,int>>();
    }
}
