/*
 * Shows the laps of the main session in the lap selection view and routes the user's lap, run and
 * session ticks to SrvSession. The display mode comes from the alarm service. AllChannels lists
 * each lap's own used flag. ChannelMode and AlarmMode, when an alarm is selected, combine that
 * flag with a per-lap map for the alarm's channels, and AlarmMode also uses the alarm's enabled
 * laps. Refresh rebuilds the list in response to MVP messages, while the tick handlers only write
 * to the services and do not refresh the view themselves.
 */
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using System.Collections.Concurrent;

// ReSharper disable once CheckNamespace
namespace LapMonitor.Presenters
{
    /// <summary>
    /// Presenter for the lap selection
    /// </summary>
    public sealed class PresenterLapSelection : PresenterApp<IViewLapSelection>, IPresenterLapSelection
    {
        readonly IServiceAlarm m_SrvAlarm;
        readonly IServiceConfig m_SrvConfig;
        readonly IServiceSession m_SrvSession;
        /// <summary>
        /// Set only while OnMvpMsgreceived handles decode end, user information or data removal.
        /// Refresh then turns AlwaysShowLastLap off during the fill and restores the configured
        /// value afterwards.
        /// </summary>
        bool m_UpdateFocus;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">View to associate to this presenter</param>
        /// <param name="srvAlarm">Service alarm to use by this presenter</param>
        /// <param name="srvConfig">Service config to use by this presenter</param>
        /// <param name="srvSession">Service session to use by this presenter</param>
        public PresenterLapSelection(IViewLapSelection view, IServiceAlarm srvAlarm, IServiceConfig srvConfig, IServiceSession srvSession) : base(view)
        {
            m_SrvAlarm = srvAlarm;
            m_SrvConfig = srvConfig;
            m_SrvSession = srvSession;

            // Every subscription made here is released in Dispose through UnsubscribeForAllMvpMsg.
            SubscribeMvpMsg(Macros.SelectLapMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.UpdateUserInformationMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.DecodFileEndDecodeMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.OnDataAddedMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.OnDataRemovedMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.OnConfigUpdatedMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.ReComputeMsg, MsgPriority.High);
            SubscribeMvpMsg(Macros.DataAddedProcessedMsg, MsgPriority.High);

            View.LapChanged += View_LapChanged;
            View.RunChanged += View_RunChanged;
            View.SessionChanged += View_SessionChanged;
            View.ModeChanged += View_ModeChanged;
        }

        /// <inheritdoc />
        public override void Refresh()
        {
            SessionData reportData = SrvSession.MainSessionData;

            // Does nothing until a project manager and a main session both exist, so messages
            // arriving before a session is loaded leave the view unchanged.
            if (SrvProject.ProjectMng != null && reportData != null)
            {
                Alarm alarm = m_SrvAlarm.SelectedAlarm;

                // The order of this list is the order in which laps are added to the view.
                List<ReportDataItem> items = new List<ReportDataItem>(reportData.ChannelsData.Items.Values);
                string chanName = String.Empty;
                Guid sessionId = reportData.SessionId;
                bool ignoreRuns = false;

                Dictionary<int, bool> isChannelUsedForAlarm = null;

                // The per-channel map is fetched only for an alarm in ChannelMode or AlarmMode;
                // otherwise it stays null, which sends the fill below to the flat list.
                if (alarm != null)
                {
                    if (m_SrvAlarm.LapSelectionMode is LapSelectionDisplayMode.ChannelMode or LapSelectionDisplayMode.AlarmMode)
                    {
                        isChannelUsedForAlarm = GetChanelAlarmLapUsed(alarm.Id);
                    }
                }

                List<int> rejectedLaps = [];

                // The pattern binds as alarm != null && (mode is ChannelMode or AlarmMode). A null
                // from the session service becomes an empty list, and with no alarm in those two
                // modes no lap is marked as rejected.
                if (alarm != null && m_SrvAlarm.LapSelectionMode is LapSelectionDisplayMode.ChannelMode or LapSelectionDisplayMode.AlarmMode)
                {
                    rejectedLaps = GetChanelAlarmRejectedLaps(alarm.Id) ?? [];
                }
                else if (m_SrvAlarm.LapSelectionMode == LapSelectionDisplayMode.AllChannels)
                {
                    rejectedLaps = SrvSession.GetRejectedLapForAll() ?? [];
                }

                LapSelectionDisplayMode displayMode = m_SrvAlarm.LapSelectionMode;

                // Asking for permission 0 yields keys 0 and 1 from GetPermissions, holding the
                // CustomAnalyse and Database licence checks.
                Dictionary<int, bool> permissions = GetPermissions(new[] { 0 }, null);
                View.SetPermissions(permissions);

                if (alarm != null)
                {
                    View.SelectedChannelName = alarm.Name;
                    View.SelectedDatasourceName = alarm.ChannelName;
                }
                else
                {
                    View.SelectedChannelName = String.Empty;
                    View.SelectedDatasourceName = String.Empty;
                }

                View.DisplayMode = displayMode;

                // All AddLap calls for this refresh sit between BeginUpdateCtrl and EndUpdateCtrl.
                View.BeginUpdateCtrl();

                if (m_SrvConfig.Config != null)
                {
                    // During a focus update the last-lap option is forced off while laps are
                    // added; the configured value is applied again after EndUpdateCtrl.
                    if (m_UpdateFocus)
                    {
                        View.AlwaysShowLastLap = false;
                    }
                    else
                    {
                        View.AlwaysShowLastLap = m_SrvConfig.Config.AlwaysShowLastLap;
                    }

                    ignoreRuns = m_SrvConfig.Config.IgnoreRuns;
                }

                // Flat list: no channel name, each lap's own IsUsed as the first flag and true as
                // the second.
                if (isChannelUsedForAlarm == null || alarm == null || displayMode == LapSelectionDisplayMode.AllChannels)
                {
                    foreach (ReportDataItem item in items)
                    {
                       View.AddLap(chanName, sessionId, item.AbsoluteRun, item.AbsoluteLap, item.Comment, item.Time, item.LapInRun, item.IsUsed, true, rejectedLaps.Contains(item.AbsoluteLap), ignoreRuns);
                    }
                }
                else
                {
                    // Here the map is not null, so its indexer must find every lap's absolute
                    // number; a missing lap throws, and when called from OnMvpMsgreceived that
                    // exception is logged there.
                    if (displayMode == LapSelectionDisplayMode.ChannelMode)
                    {
                        foreach (ReportDataItem item in items)
                        {
                            // In ChannelMode a lap is checked only when both the alarm's channels
                            // and the session use it, and its second flag is the session's IsUsed
                            // alone.
                            View.AddLap(alarm.ChannelName, sessionId, item.AbsoluteRun, item.AbsoluteLap, item.Comment, item.Time, item.LapInRun, isChannelUsedForAlarm[item.AbsoluteLap] && item.IsUsed, item.IsUsed, rejectedLaps.Contains(item.AbsoluteLap), ignoreRuns);
                        }
                    }
                    else if (displayMode == LapSelectionDisplayMode.AlarmMode)
                    {
                        foreach (ReportDataItem item in items)
                        {
                            // In AlarmMode the check also needs the alarm to enable the lap: for a
                            // lap that the session and its channels use but the alarm disables,
                            // the two flags are false and true.
                            View.AddLap(alarm.Name, sessionId, item.AbsoluteRun, item.AbsoluteLap, item.Comment, item.Time, item.LapInRun, 
                                        m_SrvAlarm.GetIfLapIsEnabledInAlarm(alarm.Id, item.AbsoluteLap) && isChannelUsedForAlarm[item.AbsoluteLap] && item.IsUsed, isChannelUsedForAlarm[item.AbsoluteLap] && item.IsUsed, rejectedLaps.Contains(item.AbsoluteLap), ignoreRuns);
                        }
                    }
                }

                View.EndUpdateCtrl();

                if (m_SrvConfig.Config != null && m_UpdateFocus)
                {
                    View.AlwaysShowLastLap = m_SrvConfig.Config.AlwaysShowLastLap;
                }
            }
        }

        /// <inheritdoc />
        public override void OnMvpMsgreceived(string msg, object? args)
        {
            // Any exception from a handler is logged as a warning and not passed back to the
            // message sender.
            try
            {
                switch (msg)
                {
                    case Macros.SelectLapMsg:
                        Refresh();
                        break;

                    case Macros.OnDataAddedMsg:
                        object[] srgs = args as object[];

                        // Every OnDataAddedMsg refreshes, whether or not its arguments carry
                        // ReComputeReason.ReDecodeFiles.
                        if (srgs != null && srgs.Length == 3 && srgs[0] is ReComputeReason reason && reason == ReComputeReason.ReDecodeFiles)
                        {
                            Refresh();
                        }
                        else
                        {
                            Refresh();
                        }

                        break;

                    case Macros.DecodFileEndDecodeMsg:
                    case Macros.UpdateUserInformationMsg:
                    case Macros.OnDataRemovedMsg:
                        try
                        {
                            // The finally block resets m_UpdateFocus even when Refresh throws, so
                            // later refreshes keep the configured last-lap behaviour.
                            m_UpdateFocus = true;
                            Refresh();
                        }
                        finally
                        {
                            m_UpdateFocus = false;
                        }
                        break;

                    case Macros.OnConfigUpdatedMsg:
                        // Arguments that are not a HasChanged value count as Nothing. The bit test
                        // proceeds only when ReuseAlarmLapSelection is set, for example combined
                        // with other flags; the view is then cleared before it is rebuilt.
                        AppConfig.HasChanged hasChanged = args is AppConfig.HasChanged ? (AppConfig.HasChanged)args : AppConfig.HasChanged.Nothing;

                        if ((hasChanged & AppConfig.HasChanged.ReuseAlarmLapSelection) != AppConfig.HasChanged.ReuseAlarmLapSelection)
                        {
                            break;
                        }

                        View.ClearAll();
                        Refresh();
                        break;

                    case Macros.ReComputeMsg:
                        // Only a Guid matching the selected alarm's id triggers a refresh, and
                        // only in ChannelMode or AlarmMode; null arguments, as sent by the lap
                        // filter save, are ignored here.
                        if (args is Guid)
                        {
                            Guid id = (Guid)args;
                            Alarm alarm = m_SrvAlarm.SelectedAlarm;

                            if (alarm != null)
                            {
                                if (alarm.Id == id)
                                {
                                    if (m_SrvAlarm.LapSelectionMode is LapSelectionDisplayMode.ChannelMode or LapSelectionDisplayMode.AlarmMode)
                                    {
                                        Refresh();
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("OnMvpMsgreceived exception " + ex.Message);
            }
        }

        /// <inheritdoc />
        public override Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context)
        {
            Dictionary<int, bool> perm = new Dictionary<int, bool>();

            // A null or empty request returns an empty dictionary.
            if (EnumerableTools.IsNullOrEmpty(permissions))
            {
                return perm;
            }

            // Only id 0 is recognised and it fills two keys; other ids add nothing, and a repeated
            // 0 just overwrites the same entries.
            foreach (int i in permissions)
            {
                if (i == 0)
                {
                    perm[0] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CustomAnalyse);
                    perm[1] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Database);
                }
            }

            return perm;
        }

        /// <inheritdoc />
        public void EditLapTag(int lapNumber)
        {
            // Delegates straight to the session service passed to the constructor.
            m_SrvSession.EditLapTag(lapNumber);
        }

        /// <summary>
        /// Free the memory associated with this instance
        /// </summary>
        /// <param name="disposing">Indicates if data must be free from object's managed memory</param>
        protected override void Dispose(bool disposing)
        {
            // Message subscriptions and the four view handlers are removed before the base
            // dispose, so neither source calls back into this presenter afterwards.
            UnsubscribeForAllMvpMsg();

            if (View != null)
            {
                View.LapChanged -= View_LapChanged;
                View.RunChanged -= View_RunChanged;
                View.SessionChanged -= View_SessionChanged;
                View.ModeChanged -= View_ModeChanged;
            }

            base.Dispose(disposing);
        }

        void View_ModeChanged(object sender, EventArgsOneParameter<LapSelectionDisplayMode> e)
        {
            // Only stores the mode in the alarm service; the list is not rebuilt here.
            m_SrvAlarm.LapSelectionMode = e.Arg;
        }

        /// <summary>
        /// Resolves the alarm to its channel names and asks the session for a map from absolute lap
        /// number to whether those channels use the lap.
        /// </summary>
        Dictionary<int, bool> GetChanelAlarmLapUsed(Guid alarmId)
        {
            List<string> channelNames = m_SrvAlarm.GetChannelsName(alarmId);
            return SrvSession.GetChannelLapUsed(channelNames);
        }

        /// <summary>
        /// Same channel lookup, returning the absolute numbers of laps rejected for those channels;
        /// Refresh replaces a null result with an empty list.
        /// </summary>
        List<int> GetChanelAlarmRejectedLaps(Guid alarmId)
        {
            List<string> channelNames = m_SrvAlarm.GetChannelsName(alarmId);
            return SrvSession.GetRejectedLap(channelNames);
        }

        void View_LapChanged(string chanName, int lapAbsoluteNumber, bool actual)
        {
            // Laps unknown to the session are ignored. In ChannelMode or AlarmMode without a
            // selected alarm, the tick falls through to the session-wide lap flag.
            if (SrvSession.ContainsLap(lapAbsoluteNumber))
            {
                LapSelectionDisplayMode displayMode = m_SrvAlarm.LapSelectionMode;
                Alarm alarm = m_SrvAlarm.SelectedAlarm;

                if (displayMode == LapSelectionDisplayMode.ChannelMode && alarm != null)
                {
                    SrvSession.SetChannelLapUsed(alarm.Id, lapAbsoluteNumber, actual);
                }
                else if (displayMode == LapSelectionDisplayMode.AlarmMode && alarm != null)
                {
                    // In AlarmMode the new tick state chooses between the enable call and the
                    // disable call for this alarm.
                    if (actual)
                    {
                        SrvSession.EnableLap(alarm.Id, lapAbsoluteNumber);
                    }
                    else
                    {
                        SrvSession.DisableLap(alarm.Id, lapAbsoluteNumber);
                    }
                }
                else
                {
                    SrvSession.SetLapUsed(lapAbsoluteNumber, actual);
                }
            }
        }

        void View_RunChanged(object sender, EventArgsThreeParameters<string, int, bool> e)
        {
            // Uses the same routing as View_LapChanged, applied to runs; only the run number and
            // the new state are read from the arguments, not the channel name.
            int absoluteRunNumber = e.SecondArg;
            bool actual = e.ThirddArg;

            if (SrvSession.ContainsRun(absoluteRunNumber))
            {
                LapSelectionDisplayMode displayMode = m_SrvAlarm.LapSelectionMode;
                Alarm alarm = m_SrvAlarm.SelectedAlarm;

                if (displayMode == LapSelectionDisplayMode.ChannelMode && alarm != null)
                {
                    SrvSession.SetChannelRunUsed(alarm.Id, absoluteRunNumber, actual);
                }
                else if (displayMode == LapSelectionDisplayMode.AlarmMode && alarm != null)
                {
                    if (actual)
                    {
                        SrvSession.EnableRun(alarm.Id, absoluteRunNumber);
                    }
                    else
                    {
                        SrvSession.DisableRun(alarm.Id, absoluteRunNumber);
                    }
                }
                else
                {
                    // With IgnoreRuns set, a run tick toggles the whole session, matching Refresh
                    // passing ignoreRuns to every AddLap.
                    if (SrvConfig.Config.IgnoreRuns)
                    {
                        SrvSession.SetSessionUsed(actual);
                    }
                    else
                    {
                        SrvSession.SetRunUsed(absoluteRunNumber, actual);
                    }
                }
            }
        }

        void View_SessionChanged(object sender, EventArgsTwoParameters<string, bool> e)
        {
            // Unlike the lap and run handlers there is no containment check; routing follows the
            // same mode and alarm rules, with the session-wide flag as the fallback.
            bool actual = e.SecondArg;

            LapSelectionDisplayMode displayMode = m_SrvAlarm.LapSelectionMode;
            Alarm alarm = m_SrvAlarm.SelectedAlarm;

            if (displayMode == LapSelectionDisplayMode.ChannelMode && alarm != null)
            {
                SrvSession.SetChannelSessionUsed(alarm.Id, actual);
            }
            else if (displayMode == LapSelectionDisplayMode.AlarmMode && alarm != null)
            {
                if (actual)
                {
                    SrvSession.EnableSession(alarm.Id);
                }
                else
                {
                    SrvSession.DisableSession(alarm.Id);
                }
            }
            else
            {
                SrvSession.SetSessionUsed(actual);
            }
        }
    }
}
