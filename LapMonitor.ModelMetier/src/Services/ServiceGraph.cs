/*
 * Builds everything needed to draw one alarm's graph. The main session's Y channel is paired with
 * an X series chosen by axis mode: lap keys, a second channel, time of day rebased past midnight,
 * or dense display indices for session views. The same is done for each secondary session, and
 * alarm results, moving mean, linear regression, zone polygons and an optional trendline are then
 * laid out as parallel X and Y arrays on a single GraphDrawData. All data comes through the
 * model's session, alarm and secondary-session services. GetDrawData runs the private helpers in a
 * fixed order: points are paired first, because SortPoints, SortMovingMean, SortLinearReg and
 * SortTrendline read the paired points or result.DataFilteredX.
 */
using Atom.Core;
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LapMonitor.ModelMetier.Services
{
    /// <summary>
    /// Holds no fields of its own. Each call reads the model's services again, and only the lap
    /// maps and time X data passed back in prevDrawData carry over between calls.
    /// </summary>
    public sealed class ServiceGraph : Service<AppModel>, IServiceGraph
    {
        public ServiceGraph()
        { }

        #region Methodes public

        /// <summary>
        /// Get max number of laps by run for all session.
        /// </summary>
        /// <returns> Dictionnary key: index of run; value: number of laps </returns>
        public Dictionary<int, int> GetNbLapMaxExpectedByRunForAllSession()
        {
            // Main session runs seed the map. Secondary sessions can then only raise a run's lap
            // count or add runs that the main session lacks.
            Dictionary<int, int> nbLapByRuns = new Dictionary<int, int>();
            int nbLaps;
            { //Main Session
                Dictionary<int, Tuple<int, int>> bounds = Mdl.SrvSession.GetRunBounds();
                if (!bounds.IsNullOrEmpty())
                {
                    // Bounds hold first and last lap numbers, inclusive at both ends. Math.Abs
                    // makes the count independent of their order. Example: bounds (5, 12) give 12
                    // - 5 + 1 = 8 laps. The dictionary built here replaces the empty one created
                    // above.
                    nbLapByRuns = bounds.ToDictionary(x => x.Key /*Run Index*/, x => Math.Abs(x.Value.Item2 - x.Value.Item1) + 1 /*Nb laps*/);
                }
            }
            { //Other Session
                foreach (KeyValuePair<int, ManagerSecondarySession> kvp in Mdl.MngSecondarySessions.Sessions)
                {
                    Dictionary<int, Tuple<int, int>> secondarySessionBounds = kvp.Value.GetRunBounds();
                    if (!secondarySessionBounds.IsNullOrEmpty())
                    {
                        foreach (KeyValuePair<int, Tuple<int, int>> itemSecondaryBounds in secondarySessionBounds)
                        {
                            // Same inclusive count, so bounds (3, 10) give 8 laps.
                            nbLaps = itemSecondaryBounds.Value.Item2 - itemSecondaryBounds.Value.Item1 + 1;
                            int tmp = -1;
                            // Keeps the largest count per run across all sessions. Example: main
                            // run 2 has 8 laps and a secondary run 2 has 10, so run 2 expects 10.
                            bool result = nbLapByRuns.TryGetValue(itemSecondaryBounds.Key, out tmp);
                            if (result)
                            {
                                if (tmp < nbLaps)
                                {
                                    nbLapByRuns[itemSecondaryBounds.Key] = nbLaps;
                                }
                            }
                            else
                            {
                                nbLapByRuns[itemSecondaryBounds.Key] = nbLaps;
                            }
                        }
                    }
                }
            }
            return nbLapByRuns;
        }

        /// <summary>
        /// Returns null only when the alarm id is unknown. Otherwise it returns a fully populated
        /// result. When prevDrawData is given, its lap maps and, in time mode, its X series are
        /// taken over rather than rebuilt.
        /// </summary>
        public GraphDrawData GetDrawData(Guid alarmId, string timeOfTheDayChannelName, AxisType axisType, bool showNotProcessedPoints,
            RegressionType trendline, int polynomialOrder, GraphDrawData prevDrawData = null, bool enableGlobalHScale = false,
            double? globalHScaleMin = null, double? globalHScaleMax = null)
        {
            GraphDrawData result = new GraphDrawData();
            result.Alarm = Mdl.SrvAlarm.GetAlarm(alarmId);
            if (result.Alarm == null)
            {
                return null;
            }
            // The integrate flag is applied only to Y channel fetches, for both main and secondary
            // sessions, and never to X or time channels.
            bool integrateValue = result.Alarm.IntegrateValue;
            Dictionary<int, int> nbLapMaxExpectedByRun = null;
            // Stays null for every other axis mode. SortLaps reads it only in SESSION_DIVIDE.
            if (axisType == AxisType.SESSION_DIVIDE)
            {
                nbLapMaxExpectedByRun = GetNbLapMaxExpectedByRunForAllSession();
            }

            bool hasChannelX = !string.IsNullOrEmpty(result.Alarm.ChannelNameX);
            // The global horizontal scale settings are forwarded only when the alarm has an X
            // channel. They are passed with the Y fetch as well.
            bool enableGlobalHScaleForX = (hasChannelX && enableGlobalHScale);
            // A null fetch becomes an empty map, so SortLaps and ComputeSensorData can iterate it.
            // The not-processed Y fetched next gets no such replacement.
            result.DataFilteredY = Mdl.SrvSession.GetDataFiltered(result.Alarm.ChannelName, integrateValue, enableGlobalHScaleForX,
                globalHScaleMin, globalHScaleMax) ?? new Dictionary<int, double>();
            result.DataNotProcessedY = Mdl.SrvSession.GetDataNotProcessed(result.Alarm.ChannelName);
            // These defaults describe plain lap mode. A null X makes ComputeSensorData use each
            // lap key as X.
            result.DataFilteredX = null;
            result.DataNotProcessedX = null;
            result.IsGraphXy = false;
            // A missing zone becomes an empty Zone, so SortZone can read its arrays without a null
            // check.
            result.Zone = Mdl.SrvAlarm.GetZone(result.Alarm.ZoneName) ?? new Zone();
            // A time axis needs a time-of-day channel. Without one the graph falls back to lap
            // numbers.
            if (axisType == AxisType.TIME && string.IsNullOrEmpty(timeOfTheDayChannelName))
            {
                axisType = AxisType.LAP;
            }
            // In both session modes, fresh X maps are filled by SortLaps, and the Y maps are
            // rewritten in place to dense display indices.
            if (axisType == AxisType.SESSION || axisType == AxisType.SESSION_DIVIDE)
            {
                Dictionary<int, Tuple<int, int>> bounds = Mdl.SrvSession.GetRunBounds();
                result.DataFilteredX = new Dictionary<int, double>();
                result.DataNotProcessedX = new Dictionary<int, double>();
                result.SortedLaps = new Dictionary<Guid, Dictionary<int, int>>();
                // The lap mapping from the previous draw is shared, not copied, so SortLaps adds
                // to the same dictionaries across alarms.
                if (prevDrawData != null && prevDrawData.SortedLaps != null)
                {
                    result.SortedLaps = prevDrawData.SortedLaps;
                }
                // Each alarm keeps its own display-index-to-lap map inside the shared outer
                // dictionary.
                if (!result.SortedLaps.ContainsKey(alarmId))
                {
                    result.SortedLaps.Add(alarmId, new Dictionary<int, int>());
                }

                // When not-processed points are hidden, SortLaps receives null for them.
                // DataNotProcessedX then stays empty, so ComputeSensorData finds no matching keys
                // and produces no not-processed points.
                SortLaps(axisType,
                    result.DataFilteredX,
                    result.DataNotProcessedX,
                    result.DataFilteredY,
                    showNotProcessedPoints == true ? result.DataNotProcessedY : null,
                    bounds,
                    result.SortedLaps[alarmId],
                    nbLapMaxExpectedByRun
                );
            }
            else if (axisType == AxisType.TIME)
            {
                // Time X data from the previous draw is reused as is. This avoids rebasing it a
                // second time.
                if (prevDrawData != null)
                {
                    result.DataFilteredX = prevDrawData.DataFilteredX;
                    result.DataNotProcessedX = prevDrawData.DataNotProcessedX;
                }
                else
                {
                    result.DataFilteredX = Mdl.SrvSession.GetDataFiltered(timeOfTheDayChannelName, false, enableGlobalHScaleForX,
                        globalHScaleMin, globalHScaleMax) ?? new Dictionary<int, double>();
                    result.DataNotProcessedX = Mdl.SrvSession.GetDataNotProcessed(timeOfTheDayChannelName);
                    RebaseAxisZeroToOne(result.DataFilteredX);
                    RebaseAxisZeroToOne(result.DataNotProcessedX);
                }
                // IsGraphXy follows whether the alarm has an X channel, even though X holds time
                // here. It decides whether SortTrendline sorts its points by X.
                result.IsGraphXy = hasChannelX;
            }
            else if (hasChannelX)
            {
                // Lap mode with an X channel plots Y against that second channel instead of
                // against lap numbers.
                result.DataFilteredX = Mdl.SrvSession.GetDataFiltered(result.Alarm.ChannelNameX, false, enableGlobalHScaleForX,
                        globalHScaleMin, globalHScaleMax) ?? new Dictionary<int, double>();
                result.DataNotProcessedX = Mdl.SrvSession.GetDataNotProcessed(result.Alarm.ChannelNameX);
                result.IsGraphXy = true;
            }
            // A point exists only for keys present in both X and Y. With a null X, the key itself
            // becomes X.
            result.DataFiltered = ComputeSensorData(result.Alarm, result.DataFilteredX, result.DataFilteredY);
            result.DataNotProcessed = ComputeSensorData(result.Alarm, result.DataNotProcessedX, result.DataNotProcessedY);

            // Every secondary map is keyed by the secondary session's key.
            result.SecondaryDataX = new Dictionary<int, Dictionary<int, double>>();
            result.SecondaryDataY = new Dictionary<int, Dictionary<int, double>>();
            result.SecondaryData = new Dictionary<int, Dictionary<int, PointD>>();
            result.SecondaryColor = new Dictionary<int, Color>();
            result.SecondaryName = new Dictionary<int, string>();

            result.SecondarySortedLaps = new Dictionary<int, Dictionary<Guid, Dictionary<int, int>>>();
            // Reused and shared in the same way as SortedLaps, so secondary lap maps persist
            // across draws.
            if (prevDrawData != null && prevDrawData.SecondarySortedLaps != null)
            {
                result.SecondarySortedLaps = prevDrawData.SecondarySortedLaps;
            }

            // Key 0 stands for the main session's colour. Secondary sessions must therefore use
            // keys other than 0, or the Add below throws.
            if (Mdl.SrvSession.IsMainUniqueColorEnabled())
            {
                result.SecondaryColor.Add(0, Mdl.SrvSession.GetSecondarySessionColor(0));
            }

            foreach (KeyValuePair<int, ManagerSecondarySession> kvp in Mdl.MngSecondarySessions.Sessions)
            {
                // Recomputed on every pass but always equal to hasChannelX && enableGlobalHScale.
                enableGlobalHScaleForX = (!string.IsNullOrEmpty(result.Alarm.ChannelNameX) && enableGlobalHScale);
                Dictionary<int, double> tmpData = Mdl.SrvSession.GetSecondaryChannelData(kvp.Key, result.Alarm.ChannelName, integrateValue,
                    enableGlobalHScaleForX, globalHScaleMin, globalHScaleMax);
                // A session with no data for this channel gets no entry in any secondary map,
                // including colour and name.
                if (tmpData != null)
                {
                    result.SecondaryDataY.Add(kvp.Key, tmpData);
                    Dictionary<int, double> data = null;
                    if (axisType == AxisType.SESSION || axisType == AxisType.SESSION_DIVIDE)
                    {
                        // Each secondary session uses its own run bounds but the shared expected
                        // lap counts, so in SESSION_DIVIDE the runs of all sessions line up at the
                        // same display indices.
                        var bounds = kvp.Value.GetRunBounds();
                        result.SecondaryDataX[kvp.Key] = new Dictionary<int, double>();
                        // Secondary not-processed points are passed only to take part in lap
                        // ordering. With a null not-processed X, those laps still take up display
                        // slots and get lap map entries, but are not plotted.
                        var tmpNotProc = (showNotProcessedPoints == true) ?
                            Mdl.SrvSession.GetSecondaryDataNotProcessed(kvp.Key, result.Alarm.ChannelName,
                            enableGlobalHScaleForX, globalHScaleMin, globalHScaleMax) :
                            null;

                        if (!result.SecondarySortedLaps.ContainsKey(kvp.Key))
                        {
                            result.SecondarySortedLaps.Add(kvp.Key, new Dictionary<Guid, Dictionary<int, int>>());
                        }
                        if (!result.SecondarySortedLaps[kvp.Key].ContainsKey(alarmId))
                        {
                            result.SecondarySortedLaps[kvp.Key].Add(alarmId, new Dictionary<int, int>());
                        }

                        // data stays null in session modes. The Y keys are rewritten to dense
                        // indices, so using the key as X at the ComputeSensorData call below gives
                        // the same X values stored in SecondaryDataX.
                        SortLaps(axisType,
                            result.SecondaryDataX[kvp.Key],
                            null,
                            result.SecondaryDataY[kvp.Key],
                            tmpNotProc,
                            bounds,
                            result.SecondarySortedLaps[kvp.Key][alarmId],
                            nbLapMaxExpectedByRun
                        );
                    }
                    else if (axisType == AxisType.TIME)
                    {
                        // In time mode this assumes prevDrawData.SecondaryDataX is not null.
                        if (prevDrawData != null && prevDrawData.SecondaryDataX.ContainsKey(kvp.Key))
                        {
                            // The reused series already carries the rebase and the time offset, so
                            // neither is applied again.
                            data = prevDrawData.SecondaryDataX[kvp.Key];
                        }
                        else
                        {
                            data = Mdl.SrvSession.GetSecondaryChannelData(kvp.Key, timeOfTheDayChannelName, false, enableGlobalHScaleForX,
                                globalHScaleMin, globalHScaleMax);
                            // Rebasing runs before the offset is added, so midnight-wrap detection
                            // sees the raw time-of-day values.
                            RebaseAxisZeroToOne(data);
                            // The secondary session's time offset is added in days. This matches a
                            // time-of-day axis expressed as a fraction of a day, where 1 is 24
                            // hours.
                            TimeSpan offsetTime = Mdl.SrvSession.GetSecondarySessionOffsetTime(kvp.Key);
                            if (offsetTime != TimeSpan.Zero && data != null)
                            {
                                // Assigning through the existing key does not change the key set,
                                // so indexing by ElementAt stays valid during the loop. Each step
                                // is a linear scan, so the loop is quadratic in the number of
                                // laps.
                                for (int i = 0; i < data.Count; i++)
                                {
                                    KeyValuePair<int, double> tmp = data.ElementAt(i);
                                    data[tmp.Key] += offsetTime.TotalDays;
                                }
                            }
                        }
                        // data may be null if the time fetch returned null. The null is stored,
                        // and ComputeSensorData then falls back to the keys as X.
                        result.SecondaryDataX.Add(kvp.Key, data);
                    }
                    else if (hasChannelX)
                    {
                        data = Mdl.SrvSession.GetSecondaryChannelData(kvp.Key, result.Alarm.ChannelNameX, false, enableGlobalHScaleForX,
                                globalHScaleMin, globalHScaleMax);
                        result.SecondaryDataX.Add(kvp.Key, data);
                    }
                    else if (Mdl.SrvSession.IsOffsetEnabled())
                    {
                        // Shifts the secondary session along the lap axis. Example: lap key 5 with
                        // an offset of 2 is drawn at X = 7. With a zero offset, or with offsets
                        // disabled, data stays null and X equals the lap key.
                        int offsetLap = Mdl.SrvSession.GetSecondarySessionOffsetLaps(kvp.Key);
                        if (offsetLap != 0)
                        {
                            data = new Dictionary<int, double>();
                            foreach (KeyValuePair<int, double> item in tmpData)
                            {
                                data.Add(item.Key, item.Key + offsetLap);
                            }
                        }
                    }
                    // Pairs this session's X and Y with the same rules as the main session.
                    result.SecondaryData.Add(kvp.Key, ComputeSensorData(result.Alarm, data, tmpData));
                    result.SecondaryColor.Add(kvp.Key, Mdl.SrvSession.GetSecondarySessionColor(kvp.Key));
                    result.SecondaryName.Add(kvp.Key, Mdl.SrvSession.GetSecondarySessionName(kvp.Key));
                }
            }

            // May be null, for example before the alarm has been evaluated. Every later use checks
            // it first.
            result.AlarmResult = Mdl.SrvAlarm.GetResultAlarm(alarmId);
            // Without the alarm-tool permission, range alarm display is switched off on the alarm
            // object itself, and no warning or alert points are built.
            bool canDisplayAlert = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.AlarmTool);
            if (!canDisplayAlert)
            {
                result.Alarm.RangeAlarmEnabled = false;
            }
            if (canDisplayAlert && result.AlarmResult != null)
            {
                // Merges the range, moving-mean and zone alert points. Each source is used only
                // when its alarm kind is enabled.
                result.PointAlert = ComputeSensorData(result.Alarm, result.AlarmResult.AlarmResultRange.PointsAlert,
                result.AlarmResult.AlarmResultMovingMean.PointsAlert, result.AlarmResult.AlarmResultZone.PointsAlert);
                result.PointWarning = ComputeSensorData(result.Alarm, result.AlarmResult.AlarmResultRange.PointsWarning,
                result.AlarmResult.AlarmResultMovingMean.PointsWarning, result.AlarmResult.AlarmResultZone.PointsWarning);
            }

            // PointWarning and PointAlert stay null without permission or results. SortPoints
            // turns null into empty maps. The XMin and XMax folding starts from whatever values
            // GraphDrawData already holds.
            SortPoints(result.DataFiltered, result.DataNotProcessed, result.PointWarning, result.PointAlert, ref result);
            // In both session modes, the moving-mean and linear-regression arrays are not assigned
            // by this method.
            if (axisType == AxisType.LAP || axisType == AxisType.TIME)
            {
                SortMovingMean(canDisplayAlert && result.Alarm.MovingMeanEnabled,
                    result.AlarmResult == null ? null : result.AlarmResult.AlarmResultMovingMean.MovingMean,
                    result.Alarm.MovingMeanDeltaMin, result.Alarm.MovingMeanDeltaMax, ref result);
            }
            // Regression points carry lap numbers as X, which SortLinearReg looks up in
            // DataFilteredX. That lookup only makes sense when keys are still lap numbers.
            if (axisType == AxisType.LAP)
            {
                SortLinearReg(canDisplayAlert && result.Alarm.LinearRegressionEnabled,
                    result.AlarmResult == null ? null : result.AlarmResult.AlarmResultLinearRegression.NormalPointsLinearReg,
                    result.AlarmResult == null ? null : result.AlarmResult.AlarmResultLinearRegression.PointsWarning,
                    result.AlarmResult == null ? null : result.AlarmResult.AlarmResultLinearRegression.PointsAlert,
                    ref result);
            }
            // Always called. A disabled zone or missing permission gives empty zone arrays.
            SortZone(canDisplayAlert && result.Alarm.ZoneAlarmEnabled,
                result.Zone.ZoneWarnBottom, result.Zone.ZoneWarnTop, result.Zone.ZoneAlertBottom, result.Zone.ZoneAlertTop, result.Zone.ZoneX, ref result);
            // The trendline is fitted on the main session's filtered points only.
            SortTrendline(trendline, polynomialOrder, result.DataFiltered, ref result);
            return result;
        }

        #endregion

        #region Methodes private

        /// <summary>
        /// Merges up to three keyed point sets. The range set has priority, then moving mean, then
        /// zone. For a key that appears in several sets, the first enabled set to contain it
        /// supplies the point.
        /// </summary>
        private static Dictionary<int, PointD> ComputeSensorData(Alarm alarm, Dictionary<int, PointD> dataRg,
            Dictionary<int, PointD> dataMm, Dictionary<int, PointD> dataZn)
        {
            Dictionary<int, PointD> result = new Dictionary<int, PointD>();
            if (alarm.RangeAlarmEnabled)
            {
                foreach (KeyValuePair<int, PointD> item in dataRg)
                {
                    result.Add(item.Key, item.Value);
                }
            }
            if (alarm.MovingMeanEnabled)
            {
                foreach (KeyValuePair<int, PointD> item in dataMm)
                {
                    if (!result.ContainsKey(item.Key))
                    {
                        result.Add(item.Key, item.Value);
                    }
                }
            }
            if (alarm.ZoneAlarmEnabled)
            {
                foreach (KeyValuePair<int, PointD> item in dataZn)
                {
                    if (!result.ContainsKey(item.Key))
                    {
                        result.Add(item.Key, item.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs X and Y by key. When X is given, Y keys missing from it are dropped. When X is
        /// null, the key becomes X. When Y is null, the result is empty. Example: Y {3: 1.5} with X
        /// {3: 0.7} gives point 3 = (0.7, 1.5).
        /// </summary>
        private static Dictionary<int, PointD> ComputeSensorData(Alarm alarm, Dictionary<int, double> dataX, Dictionary<int, double> dataY)
        {
            Dictionary<int, PointD> result = new Dictionary<int, PointD>();
            if (dataX != null && dataY != null)
            {
                foreach (KeyValuePair<int, double> item in dataY)
                {
                    if (dataX.ContainsKey(item.Key))
                    {
                        PointD point = new PointD(dataX[item.Key], item.Value);
                        result.Add(item.Key, point);
                    }
                }
            }
            else if (dataY != null)
            {
                foreach (KeyValuePair<int, double> item in dataY)
                {
                    PointD point = new PointD(item.Key, item.Value);
                    result.Add(item.Key, point);
                }
            }
            return result;
        }

        /// <summary>
        /// The band around each mean point is asymmetric: mean - deltaMin up to mean + deltaMax. X
        /// comes from the filtered X axis when that key exists there, otherwise from the key
        /// itself.
        /// </summary>
        private void SortMovingMean(bool showMovingMean, Dictionary<int, double> pointsMovingMean, double movingMeanDeltaMin, double movingMeanDeltaMax, ref GraphDrawData result)
        {
            // The four arrays are parallel and follow the dictionary's enumeration order. Example:
            // mean 10 with deltaMin 1 and deltaMax 3 gives a band from 9 to 13.
            if (showMovingMean && pointsMovingMean != null && pointsMovingMean.Count > 0)
            {
                result.XMoveMeanPoint = new double[pointsMovingMean.Count];
                result.YMoveMeanPoint = new double[pointsMovingMean.Count];
                result.YMinMoveMeanPoint = new double[pointsMovingMean.Count];
                result.YMaxMoveMeanPoint = new double[pointsMovingMean.Count];
                int index = 0;
                foreach (KeyValuePair<int, double> item in pointsMovingMean)
                {
                    if (result.DataFilteredX != null && result.DataFilteredX.ContainsKey(item.Key))
                    {
                        result.XMoveMeanPoint[index] = result.DataFilteredX[item.Key];
                    }
                    else
                    {
                        result.XMoveMeanPoint[index] = Convert.ToDouble(item.Key);
                    }
                    result.YMoveMeanPoint[index] = item.Value;
                    result.YMinMoveMeanPoint[index] = item.Value - movingMeanDeltaMin;
                    result.YMaxMoveMeanPoint[index] = item.Value + movingMeanDeltaMax;
                    index++;
                }
            }
            else
            {
                // Callers always get arrays, never null, whether the feature is off, has no data
                // or has no permission.
                result.XMoveMeanPoint = new double[0];
                result.YMoveMeanPoint = new double[0];
                result.YMinMoveMeanPoint = new double[0];
                result.YMaxMoveMeanPoint = new double[0];
            }
        }

        private void SortLinearReg(bool showLinearReg, Dictionary<int, PointD> pointsLinearRegNormal,
            Dictionary<int, PointD> pointsLinearRegWarning, Dictionary<int, PointD> pointsLinearRegAlert, ref GraphDrawData result)
        {
            // The warning and alert maps are read only inside this branch, once normal points
            // exist.
            if (showLinearReg && pointsLinearRegNormal != null && pointsLinearRegNormal.Count > 0)
            {
                result.XLinearRegNormalPoint = new double[pointsLinearRegNormal.Count];
                result.YLinearRegNormalPoint = new double[pointsLinearRegNormal.Count];
                int index = 0;
                foreach (KeyValuePair<int, PointD> item in pointsLinearRegNormal)
                {
                    // Normal regression points hold a lap number in X, truncated to int to find
                    // its plotted X. Without a match, the raw X is used.
                    if (result.DataFilteredX != null && result.DataFilteredX.ContainsKey((int)item.Value.X))
                    {
                        result.XLinearRegNormalPoint[index] = result.DataFilteredX[(int)item.Value.X];
                    }
                    else
                    {
                        result.XLinearRegNormalPoint[index] = item.Value.X;
                    }
                    result.YLinearRegNormalPoint[index] = item.Value.Y;
                    index++;
                }

                // Warning and alert regression points are copied as given, without the X lookup
                // used for normal points.
                result.XLinearRegWarningPoint = new double[pointsLinearRegWarning.Count];
                result.YLinearRegWarningPoint = new double[pointsLinearRegWarning.Count];
                index = 0;
                foreach (KeyValuePair<int, PointD> item in pointsLinearRegWarning)
                {
                    result.XLinearRegWarningPoint[index] = item.Value.X;
                    result.YLinearRegWarningPoint[index] = item.Value.Y;
                    index++;
                }

                result.XLinearRegAlertPoint = new double[pointsLinearRegAlert.Count];
                result.YLinearRegAlertPoint = new double[pointsLinearRegAlert.Count];
                index = 0;
                foreach (KeyValuePair<int, PointD> item in pointsLinearRegAlert)
                {
                    result.XLinearRegAlertPoint[index] = item.Value.X;
                    result.YLinearRegAlertPoint[index] = item.Value.Y;
                    index++;
                }
            }
            else
            {
                result.XLinearRegNormalPoint = new double[0];
                result.YLinearRegNormalPoint = new double[0];
                result.XLinearRegWarningPoint = new double[0];
                result.YLinearRegWarningPoint = new double[0];
                result.XLinearRegAlertPoint = new double[0];
                result.YLinearRegAlertPoint = new double[0];
            }
        }

        /// <summary>
        /// Warning and alert points are kept only when their key is also among the filtered points.
        /// This is why the temporary arrays are sized to the maximum and then trimmed.
        /// </summary>
        private void SortPoints(Dictionary<int, PointD> dataFiltered, Dictionary<int, PointD> dataNotProcessed,
            Dictionary<int, PointD> pointsWarning, Dictionary<int, PointD> pointsAlert, ref GraphDrawData result)
        {
            if (pointsAlert == null)
            {
                pointsAlert = new Dictionary<int, PointD>();
            }
            if (pointsWarning == null)
            {
                pointsWarning = new Dictionary<int, PointD>();
            }
            if (dataNotProcessed == null)
            {
                dataNotProcessed = new Dictionary<int, PointD>();
            }
            // Normal and not-processed arrays are sized exactly to their sources. Warning and
            // alert arrays are sized to their full maps, then trimmed after filtering.
            result.XNormalPoint = new double[dataFiltered.Count];
            result.YNormalPoint = new double[dataFiltered.Count];
            result.XNotProcessedPoints = new double[dataNotProcessed.Count];
            result.YNotProcessedPoints = new double[dataNotProcessed.Count];

            double[] tmpXWarning = new double[pointsWarning.Count];
            double[] tmpYWarning = new double[pointsWarning.Count];
            double[] tmpXAlert = new double[pointsAlert.Count];
            double[] tmpYAlert = new double[pointsAlert.Count];
            int indexNormal = 0;
            int indexNotProcessed = 0;
            int nbWarning = 0;
            int nbAlert = 0;
            foreach (KeyValuePair<int, PointD> item in dataFiltered)
            {
                result.XNormalPoint[indexNormal] = item.Value.X;
                result.YNormalPoint[indexNormal] = item.Value.Y;
                // A key can be in both the warning and alert sets, so the same point can appear in
                // both arrays.
                if (pointsWarning.ContainsKey(item.Key))
                {
                    tmpXWarning[nbWarning] = item.Value.X;
                    tmpYWarning[nbWarning] = item.Value.Y;
                    nbWarning++;
                }
                if (pointsAlert.ContainsKey(item.Key))
                {
                    tmpXAlert[nbAlert] = item.Value.X;
                    tmpYAlert[nbAlert] = item.Value.Y;
                    nbAlert++;
                }
                // XMin and XMax are folded with the values already in result, so their starting
                // values must already be set as the identity for min and max.
                result.XMin = Math.Min(result.XMin, item.Value.X);
                result.XMax = Math.Max(result.XMax, item.Value.X);
                indexNormal++;
            }

            // Only the filled prefix is kept. Example: 4 warning keys, of which 3 are among the
            // filtered points, give arrays of length 3.
            result.XWarningPoint = new double[nbWarning];
            Array.Copy(tmpXWarning, result.XWarningPoint, nbWarning);
            result.YWarningPoint = new double[nbWarning];
            Array.Copy(tmpYWarning, result.YWarningPoint, nbWarning);
            result.XAlertPoint = new double[nbAlert];
            Array.Copy(tmpXAlert, result.XAlertPoint, nbAlert);
            result.YAlertPoint = new double[nbAlert];
            Array.Copy(tmpYAlert, result.YAlertPoint, nbAlert);

            // Not-processed points are copied as they are and do not widen XMin or XMax.
            foreach (KeyValuePair<int, PointD> item in dataNotProcessed)
            {
                result.XNotProcessedPoints[indexNotProcessed] = item.Value.X;
                result.YNotProcessedPoints[indexNotProcessed] = item.Value.Y;
                indexNotProcessed++;
            }
        }

        /// <summary>
        /// Fills each zone band toward a far edge set at 10 times the full span of all zone limits.
        /// Example: limits spanning 2 to 5 give a delta of 30, so bottoms extend to -30 and tops to
        /// +30.
        /// </summary>
        private void SortZone(bool showZone, double[] zoneWarnBottom, double[] zoneWarnTop, double[] zoneAlertBottom,
            double[] zoneAlertTop, double[] zoneX, ref GraphDrawData result)
        {
            if (showZone)
            {
                // The X outline uses its own spread, taken from ZoneX alone, rather than the Y
                // delta computed below.
                result.XZoneValues = ComputeZoneArray(zoneX);

                double min = double.MaxValue;
                double max = double.MinValue;
                CalculMinMax(zoneWarnBottom, ref min, ref max);
                CalculMinMax(zoneWarnTop, ref min, ref max);
                CalculMinMax(zoneAlertBottom, ref min, ref max);
                CalculMinMax(zoneAlertTop, ref min, ref max);
                // All four Y limit arrays share one delta, so every band extends by the same
                // amount.
                double delta = 10 * (max - min);
                result.ZoneWarnBottomValues = ComputeZoneArray(zoneWarnBottom, -delta);
                result.ZoneWarnTopValues = ComputeZoneArray(zoneWarnTop, delta);
                result.ZoneAlertBottomValues = ComputeZoneArray(zoneAlertBottom, -delta);
                result.ZoneAlertTopValues = ComputeZoneArray(zoneAlertTop, delta);
            }
            else
            {
                result.XZoneValues = new double[0];
                result.ZoneWarnBottomValues = new double[0];
                result.ZoneWarnTopValues = new double[0];
                result.ZoneAlertBottomValues = new double[0];
                result.ZoneAlertTopValues = new double[0];
            }
        }

        /// <summary>
        /// Extends an X array into a closed polygon outline. It goes past the last X by ten times
        /// the X span, back past the first X by the same amount, then closes on the first X.
        /// Example: [0, 10] gives [0, 10, 110, 110, -100, -100, 0]. Returns null on null or empty
        /// input.
        /// </summary>
        private double[] ComputeZoneArray(double[] inputArray)
        {
            double[] result = null;
            if (inputArray != null && inputArray.Length > 0)
            {
                double delta = 10 * FindDeltaMinMax(inputArray);
                result = new double[inputArray.Length + 5];
                for (int x = 0; x < inputArray.Length; x++)
                {
                    result[x] = inputArray[x];
                }
                result[inputArray.Length + 0] = inputArray[inputArray.Length - 1] + delta;
                result[inputArray.Length + 1] = inputArray[inputArray.Length - 1] + delta;
                result[inputArray.Length + 2] = inputArray[0] - delta;
                result[inputArray.Length + 3] = inputArray[0] - delta;
                result[inputArray.Length + 4] = inputArray[0];
            }
            return result;
        }

        /// <summary>
        /// Y counterpart of the X overload, with the same length of input + 5. Example: bottoms [2,
        /// 3] with deltaP -30 give [2, 3, 3, -27, -28, 2, 2]. Paired with the X example, this
        /// traces the area below the limit line.
        /// </summary>
        private double[] ComputeZoneArray(double[] inputArray, double deltaP)
        {
            double[] result = null;
            if (inputArray != null && inputArray.Length > 0)
            {
                result = new double[inputArray.Length + 5];
                for (int x = 0; x < inputArray.Length; x++)
                {
                    result[x] = inputArray[x];
                }
                result[inputArray.Length + 0] = inputArray[inputArray.Length - 1] + 0;
                result[inputArray.Length + 1] = inputArray[inputArray.Length - 1] + deltaP;
                result[inputArray.Length + 2] = inputArray[0] + deltaP;
                result[inputArray.Length + 3] = inputArray[0] + 0;
                result[inputArray.Length + 4] = inputArray[0];
            }
            return result;
        }

        /// <summary>
        /// Returns the span of the array, max minus min.
        /// </summary>
        private double FindDeltaMinMax(double[] dataArray)
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            CalculMinMax(dataArray, ref min, ref max);
            return max - min;
        }

        /// <summary>
        /// Widens min and max in place. A null array leaves them untouched, so FindDeltaMinMax on
        /// empty input gives MinValue - MaxValue.
        /// </summary>
        private void CalculMinMax(double[] dataArray, ref double min, ref double max)
        {
            if (dataArray != null)
            {
                for (int index = 0; index < dataArray.Length; index++)
                {
                    double value = dataArray[index];
                    // The two checks are independent, so a single value can set both min and max.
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

        /// <summary>
        /// Time of day wraps at midnight. From the first value lower than the one before it, values
        /// get 1 day added.
        /// Only a single wrap is handled, and the comparison uses the original value, not the
        /// adjusted one. Example: 0.98 followed by 0.02 gives 1.02.
        /// </summary>
        private void RebaseAxisZeroToOne(Dictionary<int, double> axisData)
        {
            if (axisData == null)
            {
                return;
            }
            // Starting from 0 means the first value never counts as a wrap unless it is negative.
            double prevValue = 0;
            double dayOffset = 0;
            // Iterates over a snapshot, because assigning through a key while enumerating the
            // dictionary itself would throw.
            foreach (KeyValuePair<int, double> item in axisData.ToArray())
            {
                if (item.Value < prevValue)
                {
                    dayOffset = 1;
                }
                axisData[item.Key] = item.Value + dayOffset;
                prevValue = item.Value;
            }
        }

        /// <summary>
        /// Reorders laps for session views. Y, and not-processed Y when given, are rewritten in
        /// place to dense display indices, X maps get the same indices, and sortedLaps records
        /// index to lap. SESSION keeps only the lap order, while SESSION_DIVIDE also pads each run
        /// with NaN to its expected length.
        /// </summary>
        private void SortLaps(AxisType axisType, Dictionary<int, double> dataFilteredX, Dictionary<int, double> dataNotProcessedX,
            Dictionary<int, double> dataFilteredY, Dictionary<int, double> dataNotProcessedY, Dictionary<int, Tuple<int, int>> bounds,
            Dictionary<int, int> sortedLaps, Dictionary<int, int> nbLapMaxExpectedByRun)
        {
            List<int> tmpKeyNotProc = null;
            List<KeyValuePair<int, double>> data;
            Dictionary<int, Tuple<int, int>> newBounds;
            if (dataNotProcessedY != null)
            {
                // Keys of the not-processed set are captured before the set is cleared. They
                // decide which rebuilt entries go back into it.
                tmpKeyNotProc = dataNotProcessedY.Keys.ToList();
                // Union merges both sets. A key present in both with different values appears
                // twice, and is then written once per occurrence. Ordering as double keeps laps in
                // ascending order.
                data = dataFilteredY.Union(dataNotProcessedY).OrderBy(x => x.Key * 1d).ToList();
                dataNotProcessedY.Clear();
            }
            else
            {
                data = dataFilteredY.OrderBy(x => x.Key * 1d).ToList();
            }
            if (axisType == AxisType.SESSION_DIVIDE)
            {
                newBounds = new Dictionary<int, Tuple<int, int>>();
                if (!nbLapMaxExpectedByRun.IsNullOrEmpty())
                {
                    Tuple<int, int> foundValue;
                    foreach (KeyValuePair<int, int> nbLapMaxExpected in nbLapMaxExpectedByRun)
                    {
                        foundValue = null;
                        if (bounds.TryGetValue(nbLapMaxExpected.Key, out foundValue))
                        {
                            newBounds[nbLapMaxExpected.Key] = foundValue;
                        }
                        else
                        {
                            // A run known only from another session gets bounds (-1, -1). No lap
                            // key falls inside them, so the run is made entirely of NaN padding.
                            newBounds[nbLapMaxExpected.Key] = new Tuple<int, int>(-1 /*TopTime : invalid*/, -1 /*BottomTime : invalid*/);
                        }
                    }
                }
                else
                {
                    newBounds = bounds;
                }

                List<KeyValuePair<int, double>> newDataY = new List<KeyValuePair<int, double>>();
                int runNumber = 1;
                foreach (KeyValuePair<int, Tuple<int, int>> item in newBounds)
                {
                    // Selects the laps whose keys lie inside the run's inclusive bounds, in
                    // ascending order.
                    var tmpData = data.Where(x => (x.Key >= item.Value.Item1 && x.Key <= item.Value.Item2)).OrderBy(x => x.Key * 1d);
                    // Padding starts after the real laps and runs while index <= the expected
                    // count. Example: 5 laps out of 8 expected add NaN at 5, 6, 7 and 8. That
                    // makes 9 slots, one more than expected, and the extra slot acts as a gap
                    // between runs.
                    int index = tmpData.Count();
                    if (index > 0)
                    {
                        newDataY.AddRange(tmpData);
                    }
                    // nbLapMaxExpectedByRun must contain every key of newBounds. When bounds are
                    // used unchanged (empty expected map), that lookup throws if the map is null
                    // or lacks the run.
                    int offsetNbLap = nbLapMaxExpectedByRun[item.Key];
                    for (; index <= offsetNbLap; index++)
                    {
                        // The keys of NaN entries are never read afterwards, because the NaN
                        // branch below ignores the key.
                        newDataY.Add(new KeyValuePair<int, double>(index + runNumber, Double.NaN));
                    }
                    // Advances by the expected count, not by the number of slots actually added.
                    runNumber += offsetNbLap;
                }
                if (newDataY.Count > 0)
                {
                    // Removes the final NaN so the chart does not end on an empty slot after the
                    // last run.
                    newDataY.RemoveAt(newDataY.Count - 1);
                }
                data = newDataY;
            }

            // The caller's dictionaries are cleared and refilled in place, keyed by a dense
            // 0-based index. That index is also used as X, so the chart spaces laps evenly instead
            // of by lap number.
            List<int> tmpKeyFiltered = dataFilteredY.Keys.ToList();
            dataFilteredY.Clear();
            int dataIndex = 0;
            foreach (KeyValuePair<int, double> item in data)
            {
                // NaN slots go into the filtered series so the chart breaks the line there. They
                // get no lap map entry.
                if (Double.IsNaN(item.Value))
                {
                    dataFilteredY.Add(dataIndex, item.Value);
                    dataFilteredX.Add(dataIndex, dataIndex);
                }
                else
                {
                    // Only keys that were originally filtered go back into the filtered series.
                    // Laps that exist only as not-processed still use up an index.
                    if (tmpKeyFiltered.Contains(item.Key))
                    {
                        dataFilteredY.Add(dataIndex, item.Value);
                        dataFilteredX.Add(dataIndex, dataIndex);
                    }
                    if (dataNotProcessedX != null && tmpKeyNotProc != null && tmpKeyNotProc.Contains(item.Key))
                    {
                        dataNotProcessedY.Add(dataIndex, item.Value);
                        dataNotProcessedX.Add(dataIndex, dataIndex);
                    }
                    // sortedLaps maps the display index back to the real lap number. An existing
                    // entry is kept, so a map reused from a previous draw keeps its first
                    // assignment.
                    if (sortedLaps != null && !sortedLaps.ContainsKey(dataIndex))
                    {
                        sortedLaps.Add(dataIndex, item.Key);
                    }
                }
                dataIndex++;
            }
        }

        /// <summary>
        /// A linear fit needs at least 2 points. A polynomial fit needs more points than its order.
        /// For an XY graph the points are sorted by X, so the linear segment runs from the smallest
        /// X to the largest.
        /// </summary>
        private void SortTrendline(RegressionType trendline, int polynomialOrder, Dictionary<int, PointD> data, ref GraphDrawData result)
        {
            if ((trendline == RegressionType.LINEAR && data.Count > 1) ||
                (trendline == RegressionType.POLYNOMIAL && data.Count > polynomialOrder))
            {
                double[] tmpX = new double[data.Count];
                double[] tmpY = new double[data.Count];
                // For a non-XY graph the points keep the dictionary's enumeration order.
                PointD[] tmpData = data.Values.ToArray();
                if (result.IsGraphXy == true)
                {
                    tmpData = tmpData.OrderBy(x => x.X).ToArray();
                }
                for (int index = 0; index < tmpData.Length; index++)
                {
                    tmpX[index] = tmpData[index].X;
                    tmpY[index] = tmpData[index].Y;
                }
                if (trendline == RegressionType.LINEAR)
                {
                    var tmpTrendlineCalc = MathNet.Numerics.Fit.Line(tmpX, tmpY);
                    // The line is drawn from the first to the last point after ordering.
                    result.DataTrendlineX = new double[2];
                    result.DataTrendlineY = new double[2];
                    var firstValue = tmpData.First();
                    result.DataTrendlineX[0] = firstValue.X;
                    // Fit.Line returns (intercept, slope). Only the two end points are drawn
                    // because the result is a straight line.
                    result.DataTrendlineY[0] = tmpTrendlineCalc.Item1 + firstValue.X * tmpTrendlineCalc.Item2;
                    var lastValue = tmpData.Last();
                    result.DataTrendlineX[1] = lastValue.X;
                    result.DataTrendlineY[1] = tmpTrendlineCalc.Item1 + lastValue.X * tmpTrendlineCalc.Item2;
                }
                else if (trendline == RegressionType.POLYNOMIAL)
                {
                    // Coefficients come in ascending powers, so y is the sum of c[k] times x to
                    // the power k.
                    double[] tmpTrendlineCalc = MathNet.Numerics.Fit.Polynomial(tmpX, tmpY, polynomialOrder);
                    // Gives one trendline point per data point, evaluated at that point's X.
                    // Example: coefficients [1, 2, 3] at x = 2 give 1 + 4 + 12 = 17.
                    result.DataTrendlineX = new double[data.Count];
                    result.DataTrendlineY = new double[data.Count];
                    double x;
                    for (int index = 0; index < tmpData.Length; index++)
                    {
                        x = tmpData[index].X;
                        result.DataTrendlineX[index] = x;
                        double y = 0;
                        double xPower = 1;
                        foreach (double coefficient in tmpTrendlineCalc)
                        {
                            y += coefficient * xPower;
                            xPower *= x;  // increment x^2 to x^3, etc.
                        }
                        result.DataTrendlineY[index] = y;
                    }
                }
            }
            else
            {
                // Callers always get arrays, never null, when no trendline is requested or there
                // are too few points.
                result.DataTrendlineX = new double[0];
                result.DataTrendlineY = new double[0];
            }
        }

        #endregion
    }
}
