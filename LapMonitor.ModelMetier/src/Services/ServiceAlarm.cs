/*
 * Exposes the alarm tree to the rest of the application and computes each alarm's Warning or Alert
 * result from per-lap channel data. Most public members forward to the alarm, result, zone,
 * project and session objects reached through Mdl, and log and swallow any exception. Incoming
 * messages either restart a 200 ms one-shot timer that recomputes the whole tree under a lock, or
 * start a thread that recomputes one group and carries the worst status up through its parents.
 * Each leaf alarm runs range, moving-mean, linear-regression and zone checks into one AlarmResult.
 * GetAlarmPopupByStatus later reads those results to choose which laps to show in a popup.
 */
using Atom.Core;
using LapMonitor.IServices;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using T = Atom.Core.TranslationManager;

namespace LapMonitor.ModelMetier.Services
{
    /// <summary>
    /// Holds the selection state, which is the selected alarm id and the lap selection display
    /// mode. Every real change to either is broadcast by a message.
    /// </summary>
    public sealed class ServiceAlarm : Atom.Mvp.Service<AppModel>, IServiceAlarm
    {
        /// <summary>
        /// Serialises full-tree recomputations. Timer callbacks run on pool threads and can
        /// overlap.
        /// </summary>
        private readonly object _calculAlarmLock;
        private Guid _selectedAlarmId = Guid.Empty;
        private LapSelectionDisplayMode _selectionDisplayMode = LapSelectionDisplayMode.Automatic;
        /// <summary>
        /// Mode to restore when an alarm is selected again. Compass acts as "nothing to restore",
        /// because the setter never restores Compass and resets the record to it after each
        /// restore.
        /// </summary>
        private LapSelectionDisplayMode _selectionDisplayModeRecord;
        /// <summary>
        /// Set when the layout viewer opens. While true, the computation methods do not send
        /// MSG_SRVC_ALARM_COMPUTED.
        /// </summary>
        private bool _isCalculatesAlarmOnLoad;
        /// <summary>
        /// One-shot timer that runs CalculateAlarms. OnMvpMsgreceived and SetAlarmState2 arm it; it
        /// stays idle until then.
        /// </summary>
        private Timer _threadCalculateAlarmOnLoad;
        /// <summary>
        /// Read once, at construction. When false, SetAlarmState(Alarm) returns None for every
        /// alarm and writes no result.
        /// </summary>
        private bool _isValidLicense;
        public ServiceAlarm()
        {
            _calculAlarmLock = new object();
            // Created disarmed: both due time and period are Infinite, so nothing runs until
            // Change is called.
            _threadCalculateAlarmOnLoad = new Timer(ThreadCalculateAlarmOnLoad, null, Timeout.Infinite, Timeout.Infinite);
            _isValidLicense = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.ANALYSIS);

            SubscribeMvpMsg(AppModel.MSG_MNGR_PROJECT_CURRENT_PROJECT_CHANGED, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(Message.NewReportLoaded, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(LabelMvpMsg.ReComputeAllAlarms, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_SRVC_SEL_DISP_MODE_COMPASSE, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_MNGR_ALARMS_CHANGED, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_MNGR_ALARM_MOVE_ALARM, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_SRVC_LAYOUT_VIEWER_OPENED, Atom.Mvp.MsgPriority.High);
            SubscribeMvpMsg(AppModel.MSG_MNGR_ALARM_ID_CHANGED, Atom.Mvp.MsgPriority.Normal);
            SubscribeMvpMsg(AppModel.MSG_MNGR_ALARM_ADD_ALARM_INSTANCE, Atom.Mvp.MsgPriority.Normal);
        }

        public Alarm AlarmsTree => Mdl.MngAlarms.AlarmsTree;

        /// <summary>
        /// Changing the id also adjusts LapSelectionMode. Deselecting saves the current mode and
        /// forces Automatic, and selecting an alarm may restore the saved mode. Setting the same id
        /// does nothing.
        /// </summary>
        public Guid SelectedAlarmId
        {
            get => _selectedAlarmId;
            set
            {
                if (_selectedAlarmId != value)
                {
                    if (value == Guid.Empty)
                    {
                        // Saves the outgoing mode only when an alarm was selected and the mode was
                        // not Automatic. Otherwise it stores Compass, so nothing is restored
                        // later.
                        if (_selectedAlarmId != Guid.Empty && _selectionDisplayMode != LapSelectionDisplayMode.Automatic)
                            _selectionDisplayModeRecord = _selectionDisplayMode;
                        else
                            _selectionDisplayModeRecord = LapSelectionDisplayMode.Compass;
                        // Automatic is always accepted by the LapSelectionMode setter, even while
                        // the old id is still set.
                        LapSelectionMode = LapSelectionDisplayMode.Automatic;
                    }

                    // The id must be stored before any mode is restored. The LapSelectionMode
                    // setter turns any non-Automatic value into Automatic while SelectedAlarm is
                    // null.
                    _selectedAlarmId = value;
                    SendMvpMsg(AppModel.MSG_SRVC_ALARM_ID_CHANGED, value);
                    if (value != Guid.Empty)
                    {
                        bool isSet = false;
                        Alarm? alarm = SelectedAlarm;

                        // An alarm with no ChannelName cannot keep Zone mode. A current Zone mode
                        // is saved and replaced by Automatic, and a saved Zone or Compass mode is
                        // not restored.
                        if (alarm != null && alarm.ChannelName.IsNullOrEmpty())
                        {
                            if (LapSelectionMode == LapSelectionDisplayMode.Zone)
                            {
                                _selectionDisplayModeRecord = _selectionDisplayMode;
                                LapSelectionMode = LapSelectionDisplayMode.Automatic;
                            }
                            // Example: the saved mode is Zone and the new alarm has no
                            // ChannelName, so isSet stays false and the mode stays Automatic.
                            if (_selectionDisplayModeRecord != LapSelectionDisplayMode.Compass && _selectionDisplayModeRecord != LapSelectionDisplayMode.Zone)
                                isSet = true;
                        }
                        else if (_selectionDisplayModeRecord != LapSelectionDisplayMode.Compass)
                            isSet = true;

                        // After a restore the record goes back to Compass, so the same mode is not
                        // restored twice.
                        if (isSet)
                        {
                            LapSelectionMode = _selectionDisplayModeRecord;
                            _selectionDisplayModeRecord = LapSelectionDisplayMode.Compass;
                        }
                    }
                }
            }
        }
        public LapSelectionDisplayMode LapSelectionMode
        {
            get => _selectionDisplayMode;
            set
            {
                LapSelectionDisplayMode validatedValue = value;
                // Without a resolvable selected alarm, only Automatic is allowed. Any other value
                // is changed to Automatic before the comparison.
                if ((SelectedAlarm == null) && value != LapSelectionDisplayMode.Automatic)
                {
                    validatedValue = LapSelectionDisplayMode.Automatic;
                }
                // The message is sent only on a real change, so setting the current value twice in
                // a row notifies once.
                if (_selectionDisplayMode != validatedValue)
                {
                    _selectionDisplayMode = validatedValue;
                    SendMvpMsg(AppModel.MSG_SRVC_LAP_SELEC_DIS_MOD_CHANGED, validatedValue);
                }
            }
        }


        public Alarm? SelectedAlarm
        {
            get { return GetAlarm(SelectedAlarmId); }
        }

        /// <summary>
        /// The project stores the base set as its translated name. The alarm manager uses null for
        /// the base set, so the two sides are mapped on each get and set.
        /// </summary>
        public string SelectedAlarmSet
        {
            get
            {
                LapMonitorProject project = Mdl.MngProject.GetValue();
                if (!string.IsNullOrEmpty(project.SelectedAlarmSet))
                {
                    return project.SelectedAlarmSet;
                }
                return T.Translate("#srvc#alarm_fltr_base");
            }
            set
            {
                // Both the translated base name and an empty value map to null, which the alarm
                // manager treats as the base set.
                string? alarmSetName = value == T.Translate("#srvc#alarm_fltr_base") || string.IsNullOrEmpty(value) ? null : value;
                if (Mdl.MngAlarms.AlarmsTree.SelectedAlarmSetName != alarmSetName)
                {
                    LapMonitorProject project = Mdl.MngProject.GetValue();
                    // Compares the project's stored string with the raw value. If the value is
                    // empty, the project receives the translated base name instead.
                    if (project.SelectedAlarmSet != value)
                    {
                        project.SelectedAlarmSet = string.IsNullOrEmpty(value) ? T.Translate("#srvc#alarm_fltr_base") : value;
                        Mdl.MngProject.SetValue(project);
                    }
                    // The set is switched before the two messages are sent, so listeners that
                    // react to them read the new set's alarms and the current selection.
                    Mdl.MngAlarms.SetCurrentAlarmSet(alarmSetName);
                    SendMvpMsg(AppModel.MSG_MNGR_ALARMS_CHANGED);
                    SendMvpMsg(AppModel.MSG_SRVC_ALARM_ID_CHANGED, SelectedAlarmId);
                }
            }
        }

        public bool IsAlarmComputedOnce
        {
            get { return Mdl.MngAlarms.IsAlarmComputedOnce; }
        }

        /// <summary>
        /// Returns null instead of throwing when the alarm manager fails. SelectedAlarm and the
        /// selection setters rely on this.
        /// </summary>
        public Alarm? GetAlarm(Guid alarmId)
        {
            try
            {
                return Mdl.MngAlarms.GetAlarm(alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetAlarm : Can't get alarm : {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Gathers the channel names under a group or one alarm, without duplicates. Returns an
        /// empty list on failure.
        /// </summary>
        public List<string> GetChannelsName(Guid alarmId)
        {
            try
            {
                Alarm? alarm = Mdl.MngAlarms.GetAlarm(alarmId);
                return GetChannelsName(alarm);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetChannelsName : Can't get channel name : {ex.Message}");
                return new List<string>();
            }
        }

        public void SetAlarmValue(Alarm anAlarm, bool writeSynchrone, bool withNotification = true)
        {
            try
            {
                // An alarm with an X channel, which is an XY alarm, always has IntegrateValue
                // turned off before it is saved.
                if (anAlarm != null && !string.IsNullOrWhiteSpace(anAlarm.ChannelNameX))
                {
                    anAlarm.IntegrateValue = false;
                }
                Mdl.MngAlarms.SetAlarmValue(anAlarm, writeSynchrone, withNotification);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ModelMetier.ServiceAlarm.SetAlarmValue : Can't set alarm value : {ex.Message}");
            }
        }

        public AlarmResult? GetResultAlarm(Guid alarmId)
        {
            try
            {
                return Mdl.MngResult.GetResultAlarm(alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetAlarmResult : Can't get alarm's result : {ex.Message}");
                return null;
            }
        }

        public void DeleteAlarm(Guid alarmId, bool writeSynchrone = false)
        {
            try
            {
                Mdl.MngAlarms.DeleteAlarm(alarmId, writeSynchrone);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.DeleteAlarm : Can't delete alarm : {ex.Message}");
            }

        }

        public void CreateAlarm(Guid groupId)
        {
            try
            {
                Mdl.MngAlarms.AddAlarm(groupId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.CreateAlarm : Can't create alarm : {ex.Message}");
            }
        }

        public void AddAllChannels(Guid groupId)
        {
            try
            {
                Mdl.MngAlarms.AddAllChannels(groupId, Mdl.MngMainSession.ChannelsList);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.AddAllChannels : Can't add all channels : {ex.Message}");
            }
        }

        public void AddGroup(Guid parentGroupId)
        {
            try
            {
                Mdl.MngAlarms.AddGroup(parentGroupId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.CreateAlarm : Can't create group : {ex.Message}");
            }
        }

        /// <summary>
        /// Toggles the enabled flag and reloads the alarm to read its new state. Disabling drops
        /// any stored result, and parents are then recomputed from their remaining children.
        /// </summary>
        public void ChangeAlarmEnable(Guid alarmId)
        {
            try
            {
                Mdl.MngAlarms.ToggleAlarmEnable(alarmId);
                Alarm? alarm = Mdl.MngAlarms.GetAlarm(alarmId);
                if (alarm != null)
                {
                    if (!alarm.Enabled)
                    {
                        // The result is deleted before SetAlarmParentResult runs. The disabled
                        // alarm then counts as having no status when the parent's worst status is
                        // found.
                        if (GetResultAlarm(alarm.Id) != null)
                        {
                            Mdl.MngResult.DeleteResultAlarm(alarm.Id);
                            SetAlarmParentResult(alarm);
                        }
                    }
                }
                // This message returns to this service through OnMvpMsgreceived, which recomputes
                // the toggled alarm on a background thread.
                SendMvpMsg(AppModel.MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.ChangeAlarmEnable : can't change alarm enable : {ex.Message}");
            }
        }
        public void RenameItem(Guid itemId, string newName)
        {
            try
            {
                Mdl.MngAlarms.RenameItem(itemId, newName);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.RenameItem : can't rename item : {ex.Message}");
            }
        }

        public void ChangeAlarmLayoutLink(Guid alarmId, Guid layoutId)
        {
            try
            {
                Mdl.MngAlarms.ChangeAlarmLayoutLink(alarmId, layoutId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.ChangeAlarmLayoutLink : can't change alarm layout link : {ex.Message}");
            }
        }

        public void MoveAlarm(Guid alarmId, Guid parentId, bool writeSynchrone = false)
        {
            try
            {
                // The old parent must be read before the move. Afterwards GetParent returns the
                // new one, and the old group's status would be left stale.
                Alarm? oldParent = Mdl.MngAlarms.GetParent(alarmId);
                Mdl.MngAlarms.MoveAlarm(alarmId, parentId, writeSynchrone);
                SendMvpMsg(AppModel.MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR, alarmId);
                if (oldParent != null)
                {
                    SendMvpMsg(AppModel.MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR, oldParent.Id);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.MoveAlarm : can't move alarm : {ex.Message}");
            }
        }

        public bool GetIfLapIsEnabledInAlarm(Guid alarmId, int lapNumber)
        {
            try
            {
                // Expands groups into leaf alarm ids, because the session answers only for leaf
                // alarms.
                List<Guid> subAlarms = GetSubAlarmId(alarmId);
                return Mdl.SrvSession.GetIfLapIsEnableInGroupAlarm(subAlarms, lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetLapsNumber : can't get if lap is enabled in alarm : {ex.Message}");
                return false;
            }

        }

        /// <summary>
        /// Collects leaf ids only, since groups are expanded and not listed. Returns an empty list
        /// on failure.
        /// </summary>
        public List<Guid> GetSubAlarmId(Guid alarmId)
        {
            try
            {
                Alarm? alarm = Mdl.MngAlarms.GetAlarm(alarmId);
                return GetSubAlarmIdRec(alarm);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetSubAlarmId : can't get sub alarm ids : {ex.Message}");
                return new List<Guid>();
            }
        }

        public Zone? GetZone(string zoneName)
        {
            try
            {
                return Mdl.MngZones.GetZone(zoneName);
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetZone : can't get zone : {ex.Message}");
                return null;
            }
        }

        public List<string> GetAlarmSets()
        {
            // The translated base set is always the first entry, and user sets follow in sorted
            // order. On failure the list still holds the base entry.
            List<string> result = new() { T.Translate("#srvc#alarm_fltr_base") };
            try
            {
                if (Mdl.MngAlarms.AlarmsTree.AlarmSets != null)
                    result.AddRange(Mdl.MngAlarms.AlarmsTree.AlarmSets.Keys.OrderBy(c => c));
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetAlarmSets : can't get alarm sets : {ex.Message}");
            }
            return result;
        }

        public bool AddAlarmSet(string name, bool duplicateCurrent, bool writeSynchrone = false)
        {
            // The base set is built in and cannot be added again, and an empty name is refused. A
            // false return tells the caller nothing was created.
            if (string.IsNullOrEmpty(name) || IsMainAlarmSet(name))
            {
                return false;
            }
            Mdl.MngAlarms.AddAlarmSet(name, duplicateCurrent, writeSynchrone);

            return true;
        }

        public void RemoveAlarmSet(string name, bool writeSynchrone = false)
        {
            if (string.IsNullOrEmpty(name) || IsMainAlarmSet(name))
            {
                return;
            }
            // Removing the current set first switches the selection back to the base set, so the
            // project never points to a set that no longer exists.
            if (name.Equals(SelectedAlarmSet, StringComparison.InvariantCultureIgnoreCase))
            {
                SelectedAlarmSet = T.Translate("#srvc#alarm_fltr_base");
            }

            Mdl.MngAlarms.RemoveAlarmSet(name, writeSynchrone);
        }

        public bool IsMainAlarmSet(string name)
        {
            // Exact, case-sensitive comparison with the translated name of the base set.
            return name == T.Translate("#srvc#alarm_fltr_base");
        }

        /// <summary>
        /// Lists, for each alarm whose stored result has the given status, the laps whose popup
        /// should be shown. Laps are scanned from highest to lowest. Each unbroken run of flagged
        /// laps in that order adds its highest lap, unless any lap in the run is already in
        /// PopupAlarmVisualiezedLaps.
        /// </summary>
        public IEnumerable<AlarmPopupData> GetAlarmPopupByStatus(List<ReportDataItem> lapValues, ResultStatus status)
        {
            List<AlarmPopupData> result = new List<AlarmPopupData>();
            // Without lap data there is nothing to report, so an empty list is returned before any
            // result is read.
            if (lapValues.IsNullOrEmpty())
                return result;
            SerializableDictionary<Guid, AlarmResult> results = Mdl.MngResult.GetValue();
            if (!results.IsNullOrEmpty())
            {
                foreach (KeyValuePair<Guid, AlarmResult> val in results)
                {
                    if (val.Value.Status == status)
                    {
                        Alarm? alarm = Mdl.MngAlarms.GetAlarm(val.Key);
                        if (alarm != null)
                        {
                            switch (status)
                            {
                                case ResultStatus.Alert:
                                    List<int> lapsAlert = [];
                                    List<int> saveLapStatut = [];
                                    bool firstVal = false;
                                    // Example: laps 1 to 6, with 6, 5 and 3 flagged and none
                                    // visualised. Run 6,5 gives 6 and run 3 gives 3, so LapsError
                                    // is [6, 3].
                                    foreach (int lap in lapValues.Select(c => c.Lap).OrderByDescending(c => c))
                                    {
                                        // A lap is flagged when at least one check both has its
                                        // alert popup enabled and holds an alert point at that
                                        // lap.
                                        if ((alarm.LinearRegressionAlertPopupEnabled && val.Value.AlarmResultLinearRegression != null && val.Value.AlarmResultLinearRegression.PointsAlert.Keys.Contains(lap)) ||
                                            (alarm.MovingMeanAlertPopupEnabled && val.Value.AlarmResultMovingMean != null && val.Value.AlarmResultMovingMean.PointsAlert.Keys.Contains(lap)) ||
                                            (alarm.RangeAlertPopupEnabled && val.Value.AlarmResultRange != null && val.Value.AlarmResultRange.PointsAlert.Keys.Contains(lap)))
                                        {
                                            // A visualised lap empties the saved run and blocks
                                            // the rest of it. So 10,9,8 flagged with 9 visualised
                                            // reports nothing for that run.
                                            if (!firstVal)
                                            {
                                                if (alarm.PopupAlarmVisualiezedLaps.Contains(lap))
                                                {
                                                    firstVal = true;
                                                    saveLapStatut.Clear();
                                                }
                                                else
                                                    saveLapStatut.Add(lap);
                                            }
                                        }
                                        else
                                        {
                                            // An unflagged lap closes the run. The first saved
                                            // lap, which is the highest, is kept, and blocking is
                                            // lifted for the next run.
                                            if (saveLapStatut.Count > 0)
                                                lapsAlert.Add(saveLapStatut.First());
                                            saveLapStatut.Clear();
                                            firstVal = false;
                                        }
                                    }

                                    // Closes a run that is still open after the lowest lap.
                                    if (!saveLapStatut.IsNullOrEmpty())
                                        lapsAlert.Add(saveLapStatut.First());

                                    // Skips alarms with nothing to show. Here continue moves on to
                                    // the next stored result.
                                    if (lapsAlert.Count == 0)
                                        continue;
                                    result.Add(new AlarmPopupData() { Alarm = alarm, LapsError = lapsAlert.ToList() });
                                    break;
                                // Same run logic as the Alert case, but using the warning popup
                                // flags and the warning point sets.
                                case ResultStatus.Warning:
                                    List<int> lapsWarn = [];
                                    List<int> saveLapStatut2 = [];
                                    bool firstVal2 = false;
                                    foreach (int lap in lapValues.Select(c => c.Lap).OrderByDescending(c => c))
                                    {
                                        if ((alarm.LinearRegressionWarningPopupEnabled && val.Value.AlarmResultLinearRegression != null && val.Value.AlarmResultLinearRegression.PointsWarning.Keys.Contains(lap)) ||
                                           (alarm.MovingMeanWarningPopupEnabled && val.Value.AlarmResultMovingMean != null && val.Value.AlarmResultMovingMean.PointsWarning.Keys.Contains(lap)) ||
                                           (alarm.RangeWarningPopupEnabled && val.Value.AlarmResultRange != null && val.Value.AlarmResultRange.PointsWarning.Keys.Contains(lap)))
                                        {
                                            if (!firstVal2)
                                            {
                                                if (alarm.PopupAlarmVisualiezedLaps.Contains(lap))
                                                {
                                                    firstVal2 = true;
                                                    saveLapStatut2.Clear();
                                                }
                                                else
                                                    saveLapStatut2.Add(lap);
                                            }
                                        }
                                        else
                                        {
                                            if (saveLapStatut2.Count > 0)
                                                lapsWarn.Add(saveLapStatut2.First());
                                            saveLapStatut2.Clear();
                                            firstVal2 = false;
                                        }
                                    }
                                    if (!saveLapStatut2.IsNullOrEmpty())
                                        lapsWarn.Add(saveLapStatut2.First());
                                    if (lapsWarn.Count != 0)
                                        result.Add(new AlarmPopupData() { Alarm = alarm, LapsError = lapsWarn.ToList() });
                                    break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public void OpenAlarmFile(string filePath)
        {
            try
            {
                // The path is set before reading or writing, because Read and Write both use it.
                Mdl.MngAlarms.FilePath = filePath;
                // A missing file is created by writing an empty alarm tree to it. An existing file
                // is loaded.
                if (!new System.IO.FileInfo(filePath).Exists)
                {
                    Mdl.MngAlarms.ClearAlarms();
                    Mdl.MngAlarms.Write();
                }
                else
                    Mdl.MngAlarms.Read();
                Logger.Info($"AlarmService.OpenAlarmFile : loaded \"{filePath}\" in memory");
            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.OpenAlarmFile : can't manage external file : {ex.Message}");
            }
        }

        /// <summary>
        /// Tree and data changes restart the debounce timer. Group changes start a one-off thread.
        /// Opening the layout viewer turns off the computed notifications.
        /// </summary>
        public override void OnMvpMsgreceived(string message, object? args)
        {
            try
            {
                switch (message)
                {
                    case AppModel.MSG_MNGR_PROJECT_CURRENT_PROJECT_CHANGED:
                    case Message.NewReportLoaded:
                    case LabelMvpMsg.ReComputeAllAlarms:
                    case AppModel.MSG_MNGR_ALARMS_CHANGED:
                    case AppModel.MSG_MNGR_ALARM_ID_CHANGED:
                    case AppModel.MSG_MNGR_ALARM_ADD_ALARM_INSTANCE:
                        // While a project is loading, recomputation requests are ignored, except
                        // MSG_MNGR_ALARM_ID_CHANGED.
                        if (Mdl.SrvProjectData.IsLoading && message != AppModel.MSG_MNGR_ALARM_ID_CHANGED)
                            break;
                        // Each message pushes the single run back to 200 ms, so a burst of
                        // messages triggers one full recomputation.
                        _threadCalculateAlarmOnLoad.Change(200, Timeout.Infinite);
                        break;
                    case AppModel.MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR:
                    case AppModel.MSG_MNGR_ALARM_MOVE_ALARM:
                        // Each group change gets its own thread. A large group gives the work back
                        // to the timer in SetAlarmState2.
                        Thread thr = new(new ParameterizedThreadStart(SetAlarmState2))
                        {
                            Name = "Thread de calcul des alarmes du groupe "
                        };
                        // AlarmItemMoved carries (moved alarm, drop target): the group recomputed is
                        // the one the alarm moved into.
                        thr.Start(args is Tuple<Guid, Guid> moved ? Mdl.MngAlarms.GetParent(moved.Item1).Id : args);
                        break;
                    case AppModel.MSG_SRVC_LAYOUT_VIEWER_OPENED:
                        // From here on, computations store their results without sending
                        // MSG_SRVC_ALARM_COMPUTED.
                        _isCalculatesAlarmOnLoad = true;
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.Warn($"AlarmService.GetLaps : can't get result laps : {ex.Message}");
            }
        }

        /// <summary>
        /// Empties every alarm's list of visualised popup laps. Each alarm is updated without a
        /// write or notification, and the file is written once at the end.
        /// </summary>
        public void ResetPopupAlarmVisualizedLaps()
        {
            Alarm? rootAlarm = Mdl.MngAlarms.AlarmsTree;
            if (rootAlarm is not null && rootAlarm.Items is not null)
            {
                IEnumerable<Alarm>? allAlarms = rootAlarm.Items.Flatten(x => x.Items); // flatten the tree into a list

                if (allAlarms != null)
                {
                    foreach (Alarm alarm in allAlarms)
                    {
                        alarm.PopupAlarmVisualiezedLaps.Clear();
                        // The three false flags skip the per-alarm write and notification. The
                        // single Write below persists them all.
                        Mdl.MngAlarms.SetAlarmValue(alarm, false, false, false);
                    }

                    Mdl.MngAlarms.Write();
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Trailing moving average over the dictionary's enumeration order. Each output is keyed by
        /// the last key of its window. Example: {1:10, 2:20, 3:30} with mean 2 gives {2:15, 3:25}.
        /// </summary>
        private static Dictionary<int, double> MovingMean(Dictionary<int, double> inputs, int mean)
        {
            double sum;
            int index = 0;
            int idx;
            Dictionary<int, double> outputs = new();
            double[] arrValues = new double[inputs.Values.Count];
            inputs.Values.CopyTo(arrValues, 0);
            foreach (int key in inputs.Keys)
            {
                // The first mean-1 entries have no full window, so no output is produced for them.
                if (index >= mean - 1)
                {
                    sum = 0;
                    for (idx = 0; idx < mean; idx++)
                    {
                        sum += arrValues[index - idx];
                    }
                    sum /= mean;

                    outputs.Add(key, sum);
                }
                index++;
            }

            return outputs;
        }

        /// <summary>
        /// Least-squares line y = a*x + b, fitted to up to lapCalcul of the last non-NaN values,
        /// with keys used as x. minIndex is the smallest key used. Example: {1:2, 2:4, 3:6} gives
        /// a=2, b=0 and minIndex=1.
        /// </summary>
        private static bool GetA_B(Dictionary<int, double> keyValues, int lapCalcul, int lapMini, out double a, out double b, out int minIndex)
        {
            a = 0;
            b = 0;
            minIndex = 0;
            // Returns false when there are no values, or fewer values than lapMini, NaN values
            // included. The caller then clears its regression result.
            if (keyValues.Count == 0) return false;
            if (keyValues.Count < lapMini) return false;
            double moyX;
            double moyY;
            int i, j;
            int index;
            double sumXY = 0, sumX2 = 0;
            Dictionary<int, double> retDic = new();

            // Zero, a negative count or a count larger than the data means the fit uses all
            // values.
            if (lapCalcul <= 0 || lapCalcul > keyValues.Count) lapCalcul = keyValues.Count;
            moyX = 0;
            moyY = 0;

            j = 0;

            i = keyValues.Count - 1;
            int[] keys = new int[keyValues.Count];
            keyValues.Keys.CopyTo(keys, 0);
            int minIndice = int.MaxValue;

            // Walks the keys from last to first and counts only non-NaN values. NaN values do not
            // use up the lapCalcul budget.
            for (; j < lapCalcul && i >= 0; i--)
            {
                index = keys[i];
                double value = keyValues[index];
                if (!double.IsNaN(value))
                {
                    minIndice = Math.Min(minIndice, index);
                    retDic.Add(index, value);
                    moyX += index;
                    moyY += value;
                    j++;
                }
            }

            // Stays 0 when every value was NaN.
            if (minIndice != int.MaxValue)
                minIndex = minIndice;

            if (j != 0)
            {
                moyX /= j;
                moyY /= j;
            }

            foreach (KeyValuePair<int, double> kp in retDic)
            {
                sumXY += ((kp.Key - moyX) * (kp.Value - moyY));
                sumX2 += Math.Pow(kp.Key - moyX, 2);
            }

            // When all the x values are equal, sumX2 is 0. The slope is then left at 0 and b
            // becomes the mean of the values.
            if (sumX2 != 0)
                a = sumXY / sumX2;
            // Through the mean point: with the example above, b = 4 - 2*2 = 0.
            b = moyY - (a * moyX);

            return true;
        }

        /// <summary>
        /// Tests point (x, y) against the zone's warning and alert borders. A point counts as out
        /// when it lies below the bottom border or above the top border at that x. A null zone
        /// gives neither a warning nor an alert.
        /// </summary>
        private static void WarningAndAlarmTest(double x, double y, Zone? LZoneUsed, out bool Lwarning, out bool alerte)
        {
            if (LZoneUsed == null)
            {
                Lwarning = false;
                alerte = false;
                return;
            }

            int debZone = 0;
            // Finds the first border index whose ZoneX exceeds x. If none does, the index stays at
            // the last one.
            for (int i = 0; i < LZoneUsed.ZoneX.Length; i++)
            {
                debZone = i;
                if (LZoneUsed.ZoneX[i] > x)
                {
                    break;
                }
            }

            var mini = CalculeDif(debZone, x, y, LZoneUsed.ZoneX, LZoneUsed.ZoneWarnBottom);
            var maxi = CalculeDif(debZone, x, y, LZoneUsed.ZoneX, LZoneUsed.ZoneWarnTop);

            // CalculeDif returns y minus the border value. A negative result against the bottom
            // border or a positive one against the top border means the point is outside.
            Lwarning = mini < 0 || maxi > 0;

            mini = CalculeDif(debZone, x, y, LZoneUsed.ZoneX, LZoneUsed.ZoneAlertBottom);
            maxi = CalculeDif(debZone, x, y, LZoneUsed.ZoneX, LZoneUsed.ZoneAlertTop);
            alerte = mini < 0 || maxi > 0;
        }

        /// <summary>
        /// Returns valueX minus the border's y at lapX, linearly interpolated between ZoneX points
        /// debZone-1 and debZone. Example: ZoneX {0,10}, border {5,15}, lapX 4, debZone 1 gives
        /// slope 1 and border 9, so the result is valueX - 9. Empty arrays return 0.
        /// </summary>
        private static double CalculeDif(int debZone, double lapX, double valueX, double[] valueListX, double[] valueListXBorder)
        {
            if (valueListX.Length != 0 && valueListXBorder.Length != 0)
            {
                double valX2, valY1, valY2, A;

                // When x lies before the first ZoneX point, the first border value is used as is,
                // with no extrapolation.
                if (debZone == 0)
                {
                    valY2 = valueListXBorder[0];

                    return valueX - valY2;
                }
                else if (debZone >= valueListX.Length)
                {
                    valY1 = valueListXBorder[valueListXBorder.Length];

                    return valueX - valY1;
                }
                else
                {
                    // The segment runs from point debZone-1 to point debZone.
                    valX2 = valueListX[debZone - 1];
                    double valX1b = valueListX[debZone];

                    valY1 = valueListXBorder[debZone - 1];
                    valY2 = valueListXBorder[debZone];

                    if (valY1 != valY2)
                    {
                        A = (valY2 - valY1) / (valX1b - valX2);
                    }
                    else
                    {
                        A = 0.0;
                    }

                    double B = valY1;
                    // Line through (valX2, valY1) with slope A, evaluated at lapX.
                    double diffY = A * (lapX - valX2) + B;

                    return valueX - diffY;
                }
            }
            return 0.0;
        }
        /// <summary>
        /// Depth-first list of leaf alarm ids in tree order. Group ids themselves are never
        /// included.
        /// </summary>
        private List<Guid> GetSubAlarmIdRec(Alarm? alarm)
        {
            List<Guid> listAlarm = [];

            if (alarm != null)
            {
                if (alarm.IsGroup)
                {
                    foreach (Alarm item in alarm.Items!)
                        listAlarm.AddRange(GetSubAlarmIdRec(item));
                }
                else
                {
                    listAlarm.Add(alarm.Id);
                }
            }
            return listAlarm;
        }
        /// <summary>
        /// Depth-first channel names of the leaf alarms. The first occurrence order is kept, and
        /// empty names are skipped.
        /// </summary>
        private List<string> GetChannelsName(Alarm? alarm)
        {
            List<string> channelName = new List<string>();
            if (alarm != null)
            {
                if (alarm.IsGroup)
                {
                    foreach (Alarm subAlarm in alarm.Items!)
                    {
                        List<string> newChannelName = [];
                        newChannelName.AddRange(GetChannelsName(subAlarm));
                        foreach (string s in newChannelName)
                        {
                            // Removes repeated names when several leaves share a channel.
                            if (!channelName.Contains(s))
                                channelName.Add(s);
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(alarm.ChannelName))
                    {
                        channelName.Add(alarm.ChannelName);
                    }
                }
            }
            return channelName;
        }
        /// <summary>
        /// Thread entry for recomputing one group or alarm. The work is handed to the full
        /// recomputation instead when the group holds more than a tenth of all alarms.
        /// </summary>
        private void SetAlarmState2(object? alarmId)
        {
            // Both counts flatten nested groups, so groups and leaves are both counted.
            IEnumerable<Alarm>? alarms = GetAlarm((Guid)alarmId!)!.Items!.Flatten(c => c.Items!) ?? [];
            IEnumerable<Alarm>? all = Mdl.MngAlarms.AlarmsTree.Items!.Flatten(c => c.Items!) ?? [];

            // Example: 200 alarms in the tree and 25 under this group. 25 > 20, so the debounced
            // full recomputation is armed instead.
            if (alarms.Count() > all.Count() / 10)
            {
                _threadCalculateAlarmOnLoad.Change(200, Timeout.Infinite);

                return;
            }

            SetAlarmState(alarmId);
            // Marks alarms as computed at least once, which IsAlarmComputedOnce reports.
            Mdl.MngAlarms.SetIsAlarmComputedOnceTrue();
            if (!_isCalculatesAlarmOnLoad)
                SendMvpMsg(AppModel.MSG_SRVC_ALARM_COMPUTED, (Guid)alarmId!);
        }
        /// <summary>
        /// Recomputes one alarm or, recursively, every member of a group. Each leaf updates its
        /// ancestors through SetAlarmParentResult.
        /// </summary>
        private void SetAlarmState(object? alarmId)
        {
            Alarm? alarm = GetAlarm((Guid)alarmId!);
            if (alarm != null && alarm.Id != Guid.Empty)
            {
                if (alarm.IsGroup)
                {
                    // An empty group has nothing to compute. Its stored result, if any, is reset
                    // to None and the ancestors are updated.
                    if (!alarm.Items!.IsNullOrEmpty())
                    {
                        IEnumerable<Alarm>? sub = alarm.Items ?? [];
                        foreach (Alarm subAlarm in sub)
                        {
                            SetAlarmState(subAlarm.Id);
                        }
                    }
                    else
                    {
                        AlarmResult? result = GetResultAlarm(alarm.Id);
                        if (result != null)
                        {
                            result.SetStatus(ResultStatus.None);
                            Mdl.MngResult.SetResultAlarm(alarm.Id, result);
                            SetAlarmParentResult(alarm);
                            if (!_isCalculatesAlarmOnLoad)
                                SendMvpMsg(AppModel.MSG_SRVC_ALARM_COMPUTED, alarm.Id);
                        }
                    }
                }
                else
                {
                    // Computes and stores the leaf's result, then carries the new status up
                    // through every ancestor.
                    SetAlarmState(alarm);
                    SetAlarmParentResult(alarm);
                }
            }
        }

        /// <summary>
        /// Sets each ancestor's status to the highest status among its direct children, using the
        /// enum order, and walks up to the root. A missing child result counts as None.
        /// </summary>
        private void SetAlarmParentResult(Alarm? alarm)
        {
            if (alarm is not null)
            {
                Alarm? parent = Mdl.MngAlarms.GetParent(alarm.Id);
                if (parent != null && parent.IsGroup)
                {
                    AlarmResult? resultParent = GetResultAlarm(parent.Id);
                    if (resultParent == null)
                        resultParent = new AlarmResult();
                    ResultStatus currentStatus = ResultStatus.None;
                    // Only the stored results of direct children are compared. Deeper levels were
                    // already folded into those children by the earlier recursion.
                    foreach (Alarm subAlarm in parent.Items!)
                    {
                        AlarmResult? subAlarmResult = GetResultAlarm(subAlarm.Id);
                        if (subAlarmResult != null)
                        {
                            if (subAlarmResult.Status > currentStatus)
                            {
                                currentStatus = subAlarmResult.Status;
                            }
                        }
                    }
                    // Writes and notifies only when the status changed. The climb continues either
                    // way, because a higher ancestor may still hold a stale status.
                    if (resultParent.Status != currentStatus)
                    {
                        resultParent.SetStatus(currentStatus);
                        Mdl.MngResult.SetResultAlarm(parent.Id, resultParent);
                        if (!_isCalculatesAlarmOnLoad)
                            SendMvpMsg(AppModel.MSG_SRVC_ALARM_COMPUTED, parent.Id);
                    }
                    SetAlarmParentResult(parent);
                }
            }
        }

        /// <summary>
        /// Timer callback body. It recomputes the whole tree when the session has at least one lap,
        /// and notifies once afterwards with a default argument.
        /// </summary>
        private void CalculateAlarms()
        {
            // Disarms any pending run, since -1 equals Timeout.Infinite, so a message received
            // during this computation schedules exactly one more run.
            _threadCalculateAlarmOnLoad.Change(-1, Timeout.Infinite);
            bool needNotification = false;
            // Only one full recomputation runs at a time. An overlapping timer callback waits
            // here.
            lock (_calculAlarmLock)
            {
                if (Mdl.SrvSession.ContainsAtLeastOneLap())
                {
                    Alarm? tree = Mdl.MngAlarms.AlarmsTree;
                    _ = CalculateAlarmStatus(tree);
                    Mdl.MngAlarms.SetIsAlarmComputedOnceTrue();
                    needNotification = !_isCalculatesAlarmOnLoad;
                }
            }

            // The message is sent outside the lock, so a listener that calls back into this
            // service does not hold up other computations.
            if (needNotification)
                SendMvpMsg(AppModel.MSG_SRVC_ALARM_COMPUTED, default!);
        }

        /// <summary>
        /// Bottom-up pass over the tree. Each leaf stores its own result, and each group stores a
        /// new result holding the highest status of its children. Returns that status to the
        /// caller.
        /// </summary>
        private ResultStatus CalculateAlarmStatus(Alarm alarm)
        {
            ResultStatus currentStatus = ResultStatus.None;

            if (alarm.IsGroup)
            {
                foreach (Alarm subAlarm in alarm.Items!)
                {
                    ResultStatus subAlarmStatus = CalculateAlarmStatus(subAlarm);
                    if (subAlarmStatus > currentStatus)
                    {
                        currentStatus = subAlarmStatus;
                    }
                }
                // A new result replaces the group's old one, so only the status remains on groups
                // after a full pass.
                AlarmResult result = new();
                result.SetStatus(currentStatus);
                Mdl.MngResult.SetResultAlarm(alarm.Id, result);
            }
            else
            {
                ResultStatus alarmResult = SetAlarmState(alarm);
                if (alarmResult > currentStatus)
                {
                    currentStatus = alarmResult;
                }
            }

            return currentStatus;
        }

        /// <summary>
        /// Runs every check for one enabled leaf alarm and stores the combined result. Returns
        /// None, without storing anything, for groups, without a valid license, or when the Y
        /// channel has no data.
        /// </summary>
        private ResultStatus SetAlarmState(Alarm alarm)
        {
            if (!alarm.IsGroup && _isValidLicense)
            {
                // A disabled alarm still gets a stored None result, which clears any earlier
                // warning or alert.
                if (!alarm.Enabled)
                {
                    AlarmResult result = new();
                    result.SetStatus(ResultStatus.None);
                    Mdl.MngResult.SetResultAlarm(alarm.Id, result);
                    return result.Status;
                }

                // Per-lap values keyed by lap. The X series is used only by the zone check, which
                // falls back to the lap number when it is null.
                Dictionary<int, double>? dictionnary = Mdl.SrvSession.GetDataFiltered(alarm.ChannelName, alarm.IntegrateValue, false);
                Dictionary<int, double>? dictionnaryX = Mdl.SrvSession.GetDataFiltered(alarm.ChannelNameX, alarm.IntegrateValue, false);

                if (dictionnary != null)
                {
                    AlarmResult result = new();

                    // The four checks fill separate parts of one result. Each one decides for
                    // itself, from IsXy, whether it applies.
                    CalculateRangeAlarm(alarm, dictionnary, ref result);
                    CalculateMovingMeanAlarm(alarm, dictionnary, ref result);
                    CalculateLinearRegressionAlarm(alarm, dictionnary, ref result);
                    CalculateZoneAlarm(alarm, dictionnary, dictionnaryX, ref result);
                    Mdl.MngResult.SetResultAlarm(alarm.Id, result);
                    return result.Status;
                }
            }
            return ResultStatus.None;
        }

        /// <summary>
        /// Flags laps once enough consecutive laps are outside the limits. nbIntervalGlob counts
        /// consecutive laps outside the alert limits, and nbIntervalWs counts consecutive laps
        /// outside the warning or alert limits.
        /// </summary>
        private void CalculateRangeAlarm(Alarm alarm, Dictionary<int, double>? dictionnary, ref AlarmResult result)
        {
            if (alarm.RangeAlarmEnabled && !alarm.IsXy)
            {
                int nbIntervalWs = 0;
                double value;
                int key;
                int nbIntervalGlob;
                // Required run lengths. A value of 1 flags the first lap that is out.
                int alertInterval = alarm.RangeAlertNbLap;
                int warningInterval = alarm.RangeWarningNbLap;
                nbIntervalGlob = 0;
                nbIntervalWs = 0;

                foreach (KeyValuePair<int, double> kvp in dictionnary!)
                {
                    value = kvp.Value;
                    key = kvp.Key;
                    if (value > alarm.RangeAlertMax || value < alarm.RangeAlertMin)
                    {
                        nbIntervalWs++;
                        nbIntervalGlob++;
                    }
                    else if (value > alarm.RangeWarningMax || value < alarm.RangeWarningMin)
                    {
                        // A warning-only lap breaks the alert run but extends the warning run.
                        nbIntervalGlob = 0;
                        nbIntervalWs++;
                    }
                    else
                    {
                        nbIntervalGlob = 0;
                        nbIntervalWs = 0;
                    }

                    // Alert is checked first, so a lap gets at most one point. Example: alert
                    // length 2 with two alert laps in a row flags the second lap as alert.
                    // Disabled laps are never flagged, but they still count toward the runs.
                    if (alertInterval <= nbIntervalGlob && IsLapEnabled(alarm.Id, key))
                    {
                        result.AlarmResultRange.IsAlertAlarmRaised = true;
                        result.AlarmResultRange.PointsAlert.Add(key, new PointD(key, value));
                    }
                    else if (warningInterval <= nbIntervalWs && IsLapEnabled(alarm.Id, key))
                    {
                        result.AlarmResultRange.IsWarningAlarmRaised = true;
                        result.AlarmResultRange.PointsWarning.Add(key, new PointD(key, value));
                    }
                }
            }
        }

        /// <summary>
        /// Compares each lap with the trailing moving mean of its channel. A lap is flagged when
        /// every delta in the required window falls outside the range from -MovingMeanDeltaMin to
        /// MovingMeanDeltaMax.
        /// </summary>
        private void CalculateMovingMeanAlarm(Alarm alarm, Dictionary<int, double>? dictionnary, ref AlarmResult result)
        {
            if (alarm.MovingMeanEnabled && !alarm.IsXy)
            {
                // The mean series is also stored on the result along with the points.
                Dictionary<int, double> mobileMean = MovingMean(dictionnary!, alarm.MovingMeanSizeMean);
                result.AlarmResultMovingMean.MovingMean = mobileMean;
                Dictionary<int, double> dictionnaryDelta = new();

                foreach (KeyValuePair<int, double> kvp in dictionnary!)
                {
                    double value = kvp.Value;
                    int key = kvp.Key;
                    // Laps before the first full mean window have no delta, so the delta series
                    // starts later than the data.
                    if (mobileMean.ContainsKey(key))
                    {
                        double mobileMeanValue = mobileMean[key];
                        double delta = value - mobileMeanValue;
                        dictionnaryDelta.Add(key, delta);
                    }
                }

                double[] values = new double[dictionnaryDelta.Count];
                dictionnaryDelta.Values.CopyTo(values, 0);
                // DeltaMin is stored as a positive size, and its negation becomes the lower bound.
                double deltaMin = alarm.MovingMeanDeltaMin * -1;
                int index = 0;
                foreach (KeyValuePair<int, double> kvp in dictionnaryDelta!)
                {
                    int key = kvp.Key;
                    // index counts positions in the delta series. The window of values index-i
                    // covers the last N deltas up to the current lap.
                    if (index >= (alarm.MovingMeanAlertNbLap - 1))
                    {
                        bool testAlertError = true;
                        for (int i = 0; i < alarm.MovingMeanAlertNbLap; i++)
                        {
                            // One delta inside the band is enough to clear the window.
                            if (values[index - i] <= alarm.MovingMeanDeltaMax && values[index - i] >= deltaMin)
                            {
                                testAlertError = false;
                            }
                        }
                        if (testAlertError && IsLapEnabled(alarm.Id, key))
                        {
                            result.AlarmResultMovingMean.IsAlertAlarmRaised = true;
                            result.AlarmResultMovingMean.PointsAlert.Add(key, new PointD(key, dictionnary![key]));
                        }
                        else if (index >= (alarm.MovingMeanWarningNbLap - 1))
                        {
                            bool testWarningError = true;
                            for (int i = 0; i < alarm.MovingMeanWarningNbLap; i++)
                            {
                                if (values[index - i] <= alarm.MovingMeanDeltaMax && values[index - i] >= deltaMin)
                                {
                                    testWarningError = false;
                                }
                            }
                            if (testWarningError && IsLapEnabled(alarm.Id, key))
                            {
                                result.AlarmResultMovingMean.IsWarningAlarmRaised = true;
                                result.AlarmResultMovingMean.PointsWarning.Add(key, new PointD(key, dictionnary![key]));
                            }
                        }
                    }
                    else if (index >= (alarm.MovingMeanWarningNbLap - 1))
                    {
                        // Used when the alert window is longer than the number of deltas seen so
                        // far, but the warning window fits.
                        bool testWarningError = true;
                        for (int i = 0; i < alarm.MovingMeanWarningNbLap; i++)
                        {
                            if (values[index - i] <= alarm.MovingMeanDeltaMax && values[index - i] >= deltaMin)
                            {
                                testWarningError = false;
                            }
                        }
                        if (testWarningError && IsLapEnabled(alarm.Id, key))
                        {
                            result.AlarmResultMovingMean.IsWarningAlarmRaised = true;
                            result.AlarmResultMovingMean.PointsWarning.Add(key, new PointD(key, dictionnary![key]));
                        }
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Fits a line to the channel and finds the laps where it crosses the warning and alert
        /// levels. A crossing counts when it lies after the first fitted lap and before the
        /// session's lap count. The point sets hold the segments to draw.
        /// </summary>
        private void CalculateLinearRegressionAlarm(Alarm alarm, Dictionary<int, double>? dictionnary, ref AlarmResult result)
        {
            if (alarm.LinearRegressionEnabled && !alarm.IsXy)
            {
                // Total session laps, which is the far end of the projected line.
                int lapNumber = Mdl.MngMainSession.NbTotalLapSession;
                if (GetA_B(dictionnary!, alarm.LinearRegressionCalculNbLap, alarm.LinearRegressionNbLapMiniForCalculate, out double A, out double B, out int minIndex))
                {
                    result.AlarmResultLinearRegression.A = A;
                    result.AlarmResultLinearRegression.B = B;

                    if (A != 0)
                    {
                        // Solves A*x + B = level for x and rounds down. Example: A=2, B=0 and
                        // warning level 10 give xWarn 5. Alert level 20 gives xAlert 10.
                        double xWarn = Math.Floor((alarm.LinearRegressionRangeWarning - B) / A);
                        double xAlert = Math.Floor((alarm.LinearRegressionRangeAlert - B) / A);

                        // Projected value at the last session lap. With the example and 15 laps it
                        // is 30.
                        double yVal = (A * lapNumber) + B;
                        double? warnVal = double.NaN;
                        double? alertVal = double.NaN;
                        // With the example (minIndex 1, 15 laps), the alert crossing 10 is in
                        // range. PointsAlert becomes {10:20, 15:30}.
                        if (xAlert > minIndex && xAlert < lapNumber)
                        {
                            xAlert = Math.Floor(xAlert);
                            double tmpAlertVal = (A * xAlert) + B;
                            alertVal = tmpAlertVal;
                            result.AlarmResultLinearRegression.IsAlertAlarmRaised = true;
                            if (!result.AlarmResultLinearRegression.PointsAlert.ContainsKey(Convert.ToInt32(xAlert)))
                                result.AlarmResultLinearRegression.PointsAlert.Add(Convert.ToInt32(xAlert), new PointD(Convert.ToInt32(xAlert), tmpAlertVal));
                            if (!result.AlarmResultLinearRegression.PointsAlert.ContainsKey(lapNumber))
                                result.AlarmResultLinearRegression.PointsAlert.Add(lapNumber, new PointD(lapNumber, yVal));
                        }

                        // A warning counts only when it is crossed before the alert. With the
                        // example, PointsWarning becomes {5:10, 10:20}.
                        if (xWarn < xAlert && xWarn > minIndex && xWarn <= lapNumber)
                        {
                            xWarn = Math.Floor(xWarn);
                            double tmpWarnVal = (A * xWarn) + B;
                            warnVal = tmpWarnVal;

                            result.AlarmResultLinearRegression.IsWarningAlarmRaised = true;
                            if (!result.AlarmResultLinearRegression.PointsWarning.ContainsKey(Convert.ToInt32(xWarn)))
                                result.AlarmResultLinearRegression.PointsWarning.Add(Convert.ToInt32(xWarn), new PointD(Convert.ToInt32(xWarn), tmpWarnVal));
                            // double.Equals treats NaN as equal to NaN, unlike ==. This test
                            // therefore tells whether an alert crossing was found, and the warning
                            // segment ends there or at the last lap.
                            if (!alertVal.Value.Equals(double.NaN))
                            {
                                if (!result.AlarmResultLinearRegression.PointsWarning.ContainsKey(Convert.ToInt32(xAlert)))
                                    result.AlarmResultLinearRegression.PointsWarning.Add(Convert.ToInt32(xAlert), new PointD(Convert.ToInt32(xAlert), alertVal.Value));
                            }
                            else
                            {
                                if (!result.AlarmResultLinearRegression.PointsWarning.ContainsKey(lapNumber))
                                    result.AlarmResultLinearRegression.PointsWarning.Add(lapNumber, new PointD(lapNumber, yVal));
                            }
                        }
                        // The normal segment runs from the first fitted lap to the first crossing,
                        // or to the last lap when nothing is crossed. With the example it is {1:2,
                        // 5:10}.
                        result.AlarmResultLinearRegression.NormalPointsLinearReg.Add(minIndex, new PointD(minIndex, A * minIndex + B));
                        if (!warnVal.Value.Equals(double.NaN))
                        {
                            if (!result.AlarmResultLinearRegression.NormalPointsLinearReg.ContainsKey(Convert.ToInt32(xWarn)))
                                result.AlarmResultLinearRegression.NormalPointsLinearReg.Add(Convert.ToInt32(xWarn), new PointD(Convert.ToInt32(xWarn), warnVal.Value));
                        }
                        else if (!alertVal.Value.Equals(double.NaN))
                        {
                            if (!result.AlarmResultLinearRegression.NormalPointsLinearReg.ContainsKey(Convert.ToInt32(xAlert)))
                                result.AlarmResultLinearRegression.NormalPointsLinearReg.Add(Convert.ToInt32(xAlert), new PointD(Convert.ToInt32(xAlert), alertVal.Value));
                        }
                        else
                        {
                            if (!result.AlarmResultLinearRegression.NormalPointsLinearReg.ContainsKey(lapNumber))
                                result.AlarmResultLinearRegression.NormalPointsLinearReg.Add(lapNumber, new PointD(lapNumber, yVal));
                        }
                    }
                    else
                    {
                        // A flat line never crosses a level, so no flags are raised. Only the
                        // constant value B is recorded at both ends.
                        result.AlarmResultLinearRegression.IsAlertAlarmRaised = false;
                        result.AlarmResultLinearRegression.IsWarningAlarmRaised = false;
                        result.AlarmResultLinearRegression.NormalPointsLinearReg.Add(minIndex, new PointD(minIndex, B));
                        result.AlarmResultLinearRegression.PointsWarning.Add(lapNumber, new PointD(lapNumber, B));
                    }
                }
                else
                {
                    // Not enough data to fit a line, so every flag and point set is emptied.
                    result.AlarmResultLinearRegression.IsAlertAlarmRaised = false;
                    result.AlarmResultLinearRegression.IsWarningAlarmRaised = false;
                    result.AlarmResultLinearRegression.NormalPointsLinearReg.Clear();
                    result.AlarmResultLinearRegression.PointsAlert.Clear();
                    result.AlarmResultLinearRegression.PointsWarning.Clear();
                }
            }
        }

        /// <summary>
        /// XY alarm check against a named zone. Each lap's point is the X channel value, or the lap
        /// number when there is no X series, plotted against the Y value. Flagging needs a run of
        /// consecutive laps outside the borders.
        /// </summary>
        private void CalculateZoneAlarm(Alarm alarm, Dictionary<int, double>? dictionnary, Dictionary<int, double>? dictionnaryX, ref AlarmResult result)
        {
            if (alarm.ZoneAlarmEnabled && alarm.IsXy)
            {

                int nbIntervalWs;
                int nbIntervalGlob;
                int alertInterval = alarm.ZoneAlertNbLap;
                int warningInterval = alarm.ZoneWarnNbLap;
                nbIntervalGlob = 0;
                nbIntervalWs = 0;

                // A missing zone is only logged. The zone part of the result stays unset.
                Zone? uZone = Mdl.MngZones.GetZone(alarm.ZoneName);
                if (uZone == null)
                {
                    Logger.Warn($"ModelMetier.ServiceAlarm.CalculateZoneAlarm : Zone <{alarm.ZoneName}> not found. This zone was deleted from alarm \"{alarm.Name}\"");
                    return;
                }
                foreach (KeyValuePair<int, double> kvp in dictionnary!)
                {
                    double dicValue = kvp.Value;
                    int key = kvp.Key;
                    double dicValueX = double.NaN;
                    // Laps with no X value are skipped without touching the run counters.
                    if (dictionnaryX != null)
                    {
                        if (!dictionnaryX.ContainsKey(key))
                            continue;
                        dicValueX = dictionnaryX[key];
                    }
                    else
                    {
                        dicValueX = key;
                    }
                    WarningAndAlarmTest(dicValueX, dicValue, uZone, out bool LWarn, out bool alertVal);
                    // nbIntervalWs counts consecutive alert laps. nbIntervalGlob counts
                    // consecutive laps outside at least the warning borders.
                    if (alertVal)
                    {
                        nbIntervalGlob++;
                        nbIntervalWs++;
                    }
                    else if (LWarn)
                    {
                        nbIntervalWs = 0;
                        nbIntervalGlob++;
                    }
                    else
                    {
                        nbIntervalWs = 0;
                        nbIntervalGlob = 0;
                    }

                    // Alert takes priority, so a lap gets at most one point. Points are stored as
                    // (X, Y) and not (lap, value).
                    if (alertInterval <= nbIntervalWs && IsLapEnabled(alarm.Id, key))
                    {
                        result.AlarmResultZone.IsAlertAlarmRaised = true;
                        result.AlarmResultZone.PointsAlert.Add(key, new PointD(dicValueX, dicValue));
                    }
                    else if (warningInterval <= nbIntervalGlob && IsLapEnabled(alarm.Id, key))
                    {
                        result.AlarmResultZone.IsWarningAlarmRaised = true;
                        result.AlarmResultZone.PointsWarning.Add(key, new PointD(dicValueX, dicValue));
                    }
                }
            }
        }

        /// <summary>
        /// Per-alarm lap exclusion, as held by the session.
        /// </summary>
        private bool IsLapEnabled(Guid alarmId, int lapNumber)
        {
            return Mdl.SrvSession.GetIfLapIsEnabledInAlarm(alarmId, lapNumber);
        }
        #endregion Private methods

        /// <summary>
        /// Timer callback. The state argument is unused.
        /// </summary>
        private void ThreadCalculateAlarmOnLoad(object? state)
        {
            CalculateAlarms();
        }
    }
}
