/*
 * Drives the alarm popup. Alarm tuples arrive as Infopanel message arguments and are stored in
 * Param, and Refresh turns them into one preselected row per alarm. The view's navigate or commit
 * actions then append laps to each chosen alarm's PopupAlarmVisualiezedLaps, save the alarm
 * through SrvAlarm, broadcast RefreshAlarm and close the popup. _alarms, filled by Refresh, is the
 * state the lap-recording step reads, so Refresh must have run for any lap to be recorded.
 */
using Atom.Core;
using Atom.Mvp;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LapMonitor.Presenters
{
    public sealed class PresenterPopupAlarm : PresenterApp<IViewPopupAlarm>, IPresenterPopupAlarm
    {
        #region fields
        /// <summary>
        /// Last alarm tuples taken from Param; null until Refresh sees a matching Param, and left
        /// unchanged when a later Param does not match.
        /// </summary>
        private List<Tuple<AlarmPopupData, ResultStatus>> _alarms;

        #endregion fields

        #region ctor

        public PresenterPopupAlarm(IViewPopupAlarm view)
            : base(view)
        {
            // Construction throws when the Base permission is missing, so no popup presenter
            // exists without it.
            if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Base))
                throw new Exception("Unable to run the view");
            SubscribeMvpMsg(MvpMessages.Infopanel, MsgPriority.High);
        }

        #endregion ctor

        public override void Refresh()
        {
            try
            {
                List<PopupAlarmViewModel> uiData = new List<PopupAlarmViewModel>();


                // When Param is not this tuple sequence, the view still receives an empty list.
                if (Param is IEnumerable<Tuple<AlarmPopupData, ResultStatus>> alarmElements)
                {
                    _alarms = new List<Tuple<AlarmPopupData, ResultStatus>>(alarmElements);
                    foreach (Tuple<AlarmPopupData, ResultStatus> data in alarmElements)
                    {
                        // Several tuples can share one alarm; only the first one's status is
                        // shown, e.g. tuples for alarm A with status X then status Y give a single
                        // row with X.
                        if (!uiData.Any(p => p.AlarmId == data.Item1.Alarm.Id))
                        {
                            PopupAlarmViewModel item = new PopupAlarmViewModel()
                            {
                                AlarmId = data.Item1.Alarm.Id,
                                AlarmName = data.Item1.Alarm.Name,
                                AlarmStatus = data.Item2,
                                IsSelected = true
                            };

                            uiData.Add(item);
                        }
                    }
                }

                View.SetAlarms(uiData);
            }
            catch (Exception ex)
            {
                Logger.Warn("Error loading data from Session:" + ex.Message);
            }
        }

        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                if (message == MvpMessages.Infopanel)
                {
                    // Only stores the arguments; the view content changes on the next Refresh.
                    Param = args;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Error loading data from Session:" + ex.Message);
            }
        }

        public void ViewAskNavigate(Guid idAlarm)
        {
            try
            {
                Alarm alarm = SetAlarmPopupAlarmVisualieztedLaps(idAlarm);
                if (alarm is not null && alarm.LinkedLayoutId != Guid.Empty)
                {
                    ViewManager.LayoutManager.LoadLayout(alarm.LinkedLayoutId);
                }
            }
            finally
            {
                // The popup closes even when lap recording or layout loading throws; such
                // exceptions are not caught here and reach the caller after closing.
                CloseView();
            }
        }

        public void CommitAlarms(List<Guid> alarmIds)
        {
            try
            {
                // A null or empty list records nothing, but the view still closes through finally.
                if (alarmIds.IsNullOrEmpty()) return;

                foreach (Guid alarmId in alarmIds)
                {
                    SetAlarmPopupAlarmVisualieztedLaps(alarmId);
                }
            }

            catch (Exception ex)
            {
                Logger.Warn("PresenterPopupAlarm::CommitAlarms failed:" + ex.Message);
            }
            finally
            {
                CloseView();
            }
        }

        private Alarm SetAlarmPopupAlarmVisualieztedLaps(Guid idAlarm)
        {
            if (idAlarm == Guid.Empty) return null;

            Alarm alarm = SrvAlarm.GetAlarm(idAlarm);
            if (alarm is null) return null;

            // Without tuples from Refresh, the alarm is returned unchanged and nothing is saved or
            // broadcast.
            if (_alarms is not null)
            {
                // Error laps of every tuple for this alarm are merged without duplicates, e.g.
                // {3,4} and {4,5} give 3, 4, 5.
                var errorLaps = _alarms.Where(p => p.Item1.Alarm.Id == idAlarm && p.Item1.LapsError is not null)
                                       .SelectMany(p => p.Item1.LapsError).Distinct().ToList();
                if (errorLaps.Count > 0)
                {
                    alarm.PopupAlarmVisualiezedLaps.AddRange(errorLaps);
                    // The alarm is saved before RefreshAlarm is sent, so listeners are notified
                    // after the store has the new laps.
                    SrvAlarm.SetAlarmValue(alarm, false, false);
                    SendMvpMsg(MvpMessages.RefreshAlarm, alarm);
                }
                else
                {
                    SessionData sessionData = SrvSession.MainSessionData;
                    if (sessionData is not null)
                    {
                        var lastLaps = new List<ReportDataItem>(sessionData.ChannelsData.Items.Values);
                        if (lastLaps is not null && lastLaps.Count > 0)
                        {
                            // With no error laps, the highest lap among the main session's channel
                            // items is recorded instead, e.g. items at laps 7, 9 and 8 record 9.
                            int lap = lastLaps.Max(p => p.Lap);
                            alarm.PopupAlarmVisualiezedLaps.Add(lap);
                            SrvAlarm.SetAlarmValue(alarm, false, false);
                            SendMvpMsg(MvpMessages.RefreshAlarm, alarm);
                        }
                    }
                }
            }
            return alarm;
        }


    }
}
