/*
 * Serves the session data held by Mdl: it forwards lap, run and channel queries and edits to the
 * main session manager, filters channel values through the lap filters, imports lap report rows
 * into the main session, and loads secondary sessions with their colors and lap or time offsets.
 * File watchers only call WatchAndNotifyPipeFile, which sets pending reload flags under reloadLock
 * and re-arms a one-shot timer. ReolAllFilesMethod later reloads the flagged files in a fixed
 * order and sends one refresh message. Edits write the session and then send an MVP message so
 * views refresh. Many public methods log exceptions and return null, false or a default.
 */
using Atom.Core;
using Atom.Core.FileWatcher;
using Atom.IO.LapReportFiles;
using Atom.Mvp;
using Atom.Mvp.Form;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LapMonitor.ModelMetier.Services
{
    public sealed class ServiceSession : Service<AppModel>, IServiceSession, IDisposable
    {
        /// <summary>
        /// Only used to draw the debounce delay of 3000 to 4499 ms in WatchAndNotifyPipeFile. It is
        /// read under reloadLock, so watcher threads calling it do not use it at the same time.
        /// </summary>
        private readonly Random rnd = new Random();
        /// <summary>
        /// Watches the lap report file. Unlike the other watchers, it is started only when the
        /// project is not read-only. Its changes run LoadReport directly instead of going through
        /// the debounce, and its start failures are reported through ErrorWatchReportFile or kept
        /// in startingAppErrorMessage.
        /// </summary>
        private readonly WatchFileChangedWithPolling watchWatchReportFileChanged;
        private readonly WatchFileChangedWithPolling watchProjectChanged;
        private readonly WatchFileChangedWithPolling watchMainSessionChanged;
        private readonly WatchFileChangedWithPolling watchFiltersChanged;
        /// <summary>
        /// Holds one watcher per secondary session file. StartSecondarySessionWatcher rebuilds the
        /// list and StopSecondarySessionWatcher disposes and empties it.
        /// OnFileWatcherSecondarySessionChanged searches it to find which file raised a change.
        /// </summary>
        private readonly List<WatchFileChangedWithPolling> watchSecondarySessionChanged;
        private readonly WatchFileChangedWithPolling watchAlarmChanged;
        private readonly WatchFileChangedWithPolling watchLayoutChanged;
        /// <summary>
        /// Reader of the report file, assigned on each LoadReport. The warning in the suffix-aware
        /// TryGetChannelNameOnReportByChannelName reads its FilePath, so that overload needs this
        /// field already set.
        /// </summary>
        private IFileLapReport ifileLapReport;
        /// <summary>
        /// Holds distinct descriptions of report laps whose time differs from the stored lap, each
        /// as 'lap - time', so a repeated mismatch is not counted twice. It is replaced with an
        /// empty set when the main session is opened or reloaded, and its Count is sent with
        /// LapErrorsChanged.
        /// </summary>
        private HashSet<string> lapErrors;
        /// <summary>
        /// One-shot timer that runs ReolAllFilesMethod on a thread-pool thread. It is created with
        /// an infinite due time and period, so nothing runs until WatchAndNotifyPipeFile calls
        /// Change.
        /// </summary>
        private System.Threading.Timer fileModifiedTimer;
        /// <summary>
        /// Flags for pending reload work. WatchAndNotifyPipeFile only sets them and
        /// ReolAllFilesMethod only clears the ones whose reload succeeded, both while holding
        /// reloadLock, so a failed reload stays pending and is queued again.
        /// </summary>
        private bool reloadProject;
        private bool reloadMainSession;
        private bool reloadAlarm;
        private bool reloadFilters;
        private bool reloadSecondarySession;
        private bool reloadLayout;
        /// <summary>
        /// True while ReolAllFilesMethod is reloading. WatchAndNotifyPipeFile polls it before
        /// taking reloadLock, so a watcher event arriving during a reload waits until that reload
        /// ends.
        /// </summary>
        private bool reloadingAllFiles;
        private readonly object reloadLock = new object();
        /// <summary>
        /// Copied from the project browser's EnableOffsets by OpenSecondarySessionsFiles and
        /// returned by IsOffsetEnabled. alignFirstLaps and enableMainUniqueColor come from the same
        /// browser settings.
        /// </summary>
        private bool writeTimes;
        private bool alignFirstLaps;
        private bool enableMainUniqueColor;
        private string startingAppErrorMessage;
        /// <summary>
        /// Secondary session paths waiting for a reload, with no duplicates. A path leaves the list
        /// only when ReloadSecondarySessionFile returns true for it.
        /// </summary>
        private List<string> fileToReload = new();
        /// <summary>
        /// These four maps are keyed by session index: 0 for the main project when it appears among
        /// the secondary projects, and (key + 1) * 1000 for a secondary project, so the project
        /// with key 2 uses index 3000. OpenSecondarySessionsFiles clears and refills them.
        /// </summary>
        private Dictionary<int, Color> ColorsBySecondarySessionIndex = new();
        private Dictionary<int, int> OffsetsLapBySecondarySessionIndex = new();
        private Dictionary<int, TimeSpan> OffsetsTimeBySecondarySessionIndex = new();
        private Dictionary<int, string> nameBySecondarySessionIndex = new();

        public ServiceSession()
        {
            lapErrors = new HashSet<string>();
            watchWatchReportFileChanged = new WatchFileChangedWithPolling(10000);
            watchWatchReportFileChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherReportChanged));
            watchWatchReportFileChanged.OnIsAliveError += OnWatchReportFileIsAliveError;

            watchProjectChanged = new WatchFileChangedWithPolling(10000);
            watchProjectChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherProjectChanged));

            watchMainSessionChanged = new WatchFileChangedWithPolling(10000);
            watchMainSessionChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherMainSessionChanged));

            watchFiltersChanged = new WatchFileChangedWithPolling(10000);
            watchFiltersChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherFiltersChanged));

            watchSecondarySessionChanged = new List<WatchFileChangedWithPolling>();

            watchAlarmChanged = new WatchFileChangedWithPolling(10000);
            watchAlarmChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherAlarmChanged));

            watchLayoutChanged = new WatchFileChangedWithPolling(10000);
            watchLayoutChanged.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherLayoutChanged));

            fileModifiedTimer = new System.Threading.Timer(ReolAllFilesMethod, null, Timeout.Infinite, Timeout.Infinite);
            // Background writes of the main session are turned into FileWatcherReloaded messages
            // through PostFileWatcher. A completed write sends the time of day and a failed one
            // sends TimeSpan.Zero.
            Mdl.MngMainSession.WriteCompleted += MngMainSession_WriteCompleted;
            Mdl.MngMainSession.WriteErrorOccurred += MngMainSession_WriteErrorOccurred;
            // OnMvpMsgreceived handles only UnloadCurrentProject, where it stops the report, main
            // session and secondary watchers.
            SubscribeMvpMsg(Message.UnloadCurrentProject, MsgPriority.Normal);
        }

        public SessionData MainSessionProperties
        {
            get
            {
                return Mdl.MngMainSession.Properties;
            }
        }

        public SessionData MainSessionData
        {
            get
            {
                return Mdl.MngMainSession.GetValue();
            }
        }
        public IManagerSession MngMainSession
        {
            get
            {
                return Mdl.MngMainSession;
            }
        }

        public IManagerSecondarySessions MngSecondarySessions
        {
            get
            {
                return Mdl.MngSecondarySessions;
            }
        }
        public string StartingAppErrorMessage
        {
            get
            {
                return startingAppErrorMessage;
            }
        }

        /// <summary>
        /// Stores a report watcher error raised before the main presenter exists, so it can be read
        /// later through StartingAppErrorMessage. Passing null clears it, as
        /// ResetStartingAppErrorMessage does.
        /// </summary>
        private void WatchWatchReportFileChanged(string message)
        {
            startingAppErrorMessage = message;
        }

        #region public method

        /// <summary>
        /// Marks a main session lap used or not, then saves the session with Write or
        /// WriteAsynchrone as writeSynchrone selects. It then sends RefreshGraphType with the
        /// reason, the lap number and the new state. If any step throws, the error is logged and no
        /// refresh message is sent.
        /// </summary>
        public void SetLapUsed(int lapNumber, bool isUsed, bool writeSynchrone = false)
        {
            try
            {
                Mdl.MngMainSession.SetLapUsed(lapNumber, isUsed);
                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.LapUsedByUser, lapNumber, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetLapUsed:{ex.Message}");
            }
        }

        /// <summary>
        /// Same sequence as SetLapUsed for a whole run; the RefreshGraphType arguments carry the
        /// run number in place of a lap number.
        /// </summary>
        public void SetRunUsed(int runNumber, bool isUsed, bool writeSynchrone = false)
        {
            try
            {
                Mdl.MngMainSession.SetRunUsed(runNumber, isUsed);
                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.RunUsedByUser, runNumber, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetRunUsed:{ex.Message}");
            }
        }

        /// <summary>
        /// Applies the state to every run through SetAllRunUsed. The refresh message carries 0
        /// where a lap or run number would be.
        /// </summary>
        public void SetSessionUsed(bool isUsed, bool writeSynchrone = false)
        {
            try
            {
                Mdl.MngMainSession.SetAllRunUsed(isUsed);
                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.SessionUsedByUser, 0, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetSessionUsed:{ex.Message}");
            }
        }

        /// <summary>
        /// Unlike the other setters, this hands the write mode to the manager and sends no refresh
        /// message.
        /// </summary>
        public void SetProperties(SessionData data, bool writeSynchrone = false)
        {
            try
            {
                Mdl.MngMainSession.SetProperties(data, writeSynchrone);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetProperties:{ex.Message}");
            }
        }

        /// <summary>
        /// Returns null when the call throws. CheckLapColumnDataLap treats a null result as a time
        /// mismatch.
        /// </summary>
        public ReportDataItem GetLapValue(int lapNumber)
        {
            try
            {
                return Mdl.MngMainSession.GetLapValue(lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetLapValue:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// The session index is the key used by the color and offset maps, for example 1000 for
        /// secondary project key 0. Any exception from the lookup is logged and null is returned.
        /// </summary>
        public ReportDataItem GetSecondaryLapValue(int sessionIndex, int lapNumber)
        {
            try
            {
                return Mdl.MngSecondarySessions[sessionIndex].GetLapValue(lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetSecondaryLapValue:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// These Contains queries return false when the call throws, so a failure looks the same to
        /// the caller as an absent lap or run.
        /// </summary>
        public bool ContainsLap(int lapNumber)
        {
            try
            {
                return Mdl.MngMainSession.ContainsLap(lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.ContainsLap:{ex.Message}");
                return false;
            }
        }

        public bool ContainsAtLeastOneLap()
        {
            try
            {
                return Mdl.MngMainSession.ContainsAtLeastOneLap();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.ContainsAtLeastOneLap:{ex.Message}");
                return false;
            }
        }

        public bool ContainsRun(int runNumber)
        {
            try
            {
                return Mdl.MngMainSession.ContainsRun(runNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.ContainsRun:{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Takes the main session values of one channel keyed by lap and passes them through
        /// FilterLapData with that channel's filter. Only then are they integrated when
        /// integrateData is set, so integration covers only the kept laps. No channel data yields
        /// null. With enableGlobalHScale, laps below globalHScaleMin or above globalHScaleMax are
        /// dropped; for example, min 10 and max 20 keep keys 10 to 20.
        /// </summary>
        public Dictionary<int, double> GetDataFiltered(string channelName, bool integrateData, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null)
        {
            try
            {
                var valueData = Mdl.MngMainSession.GetChannelData(channelName);
                if (valueData != null)
                {
                    var valueDataFiltered = FilterLapData(valueData, channelName, Mdl.MngMainSession, enableGlobalHScale, globalHScaleMin, globalHScaleMax);
                    return integrateData ? valueDataFiltered.IntegrateData() : valueDataFiltered;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetDataFiltered:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Returns the laps of GetChannelAllData that the channel's filter drops, keyed by lap with
        /// their values. No horizontal scale is applied here, so only the filter rules decide. When
        /// the lap filter feature is not licensed, FilterLapData returns its input and the result
        /// is empty.
        /// </summary>
        public Dictionary<int, double> GetRejectedData(string channelName)
        {
            try
            {
                var valueDataAll = Mdl.MngMainSession.GetChannelAllData(channelName);
                if (valueDataAll == null)
                    return null;

                var valueData = FilterLapData(valueDataAll, channelName, Mdl.MngMainSession, false);
                var valueRejected = new Dictionary<int, double>();
                foreach (var item in valueDataAll)
                {
                    if (!valueData.ContainsKey(item.Key))
                    {
                        valueRejected.Add(item.Key, item.Value);
                    }
                }

                return valueRejected;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetRejectedData:{ex.Message}");
                return null;
            }
        }


        /// <summary>
        /// Differs from GetRejectedData in what it compares against. It compares all data with
        /// GetDataFiltered, which starts from GetChannelData, so laps absent from that data also
        /// count as not processed. With no all-data it returns an empty dictionary rather than
        /// null, and when the filtered result is null every lap is returned.
        /// </summary>
        public Dictionary<int, double> GetDataNotProcessed(string channelName)
        {
            try
            {
                var valueRejected = new Dictionary<int, double>();
                var valueDataAll = Mdl.MngMainSession.GetChannelAllData(channelName);
                var valueData = GetDataFiltered(channelName, false, false, null, null);
                if (valueDataAll != null)
                {
                    if (valueData != null)
                    {
                        foreach (var item in valueDataAll)
                        {
                            if (!valueData.ContainsKey(item.Key))
                            {
                                valueRejected.Add(item.Key, item.Value);
                            }
                        }
                    }
                    else
                    {
                        // Takes a copy, so the caller can change the result without touching
                        // valueDataAll.
                        valueRejected = new Dictionary<int, double>(valueDataAll);
                    }
                }

                return valueRejected;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetDataNotProcessed:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Same as GetDataFiltered for a secondary session. The filter is looked up by channel name
        /// in the shared lap filters, while comments, times and relative lap numbers come from that
        /// secondary session's manager.
        /// </summary>
        public Dictionary<int, double> GetSecondaryChannelData(int sessionIndex, string channelName, bool integrateData, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null)
        {
            try
            {
                var valueData = Mdl.MngSecondarySessions[sessionIndex].GetChannelData(channelName);
                if (valueData != null)
                {
                    var valueDataFiltered = FilterLapData(valueData, channelName, Mdl.MngSecondarySessions[sessionIndex], enableGlobalHScale, globalHScaleMin, globalHScaleMax);
                    return integrateData ? valueDataFiltered.IntegrateData() : valueDataFiltered;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetSecondaryChannelData:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// The horizontal scale is forwarded to GetSecondaryChannelData, so laps outside it are
        /// reported as not processed along with the filtered ones. For example, with min 10 and max
        /// 20, lap 25 of the all-data is returned even if the filter keeps it.
        /// </summary>
        public Dictionary<int, double> GetSecondaryDataNotProcessed(int sessionIndex, string channelName, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null)
        {
            try
            {

                var valueRejected = new Dictionary<int, double>();
                var valueDataAll = Mdl.MngSecondarySessions[sessionIndex].GetChannelAllData(channelName);
                var valueData = GetSecondaryChannelData(sessionIndex, channelName, false, enableGlobalHScale, globalHScaleMin, globalHScaleMax);
                if (valueDataAll != null)
                {
                    if (valueData != null)
                    {
                        foreach (var item in valueDataAll)
                        {
                            if (!valueData.ContainsKey(item.Key))
                            {
                                valueRejected.Add(item.Key, item.Value);
                            }
                        }
                    }
                    else
                    {
                        valueRejected = new Dictionary<int, double>(valueDataAll);
                    }
                }

                return valueRejected;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetSecondaryDataNotProcessed:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Returns the laps rejected in every listed channel. Channels whose rejected data is null
        /// are left out rather than emptying the result. A key of the first remaining channel is
        /// kept only if each other channel also has it. For A rejecting {3, 5} and B rejecting {5,
        /// 7}, the result is [5]. An empty channel list gives an empty list.
        /// </summary>
        public List<int> GetRejectedLap(List<string> channelsName)
        {
            try
            {
                var valuesItems = new List<int>();
                var valuesItemsFiltered = new List<Dictionary<int, double>>();

                foreach (var channelName in channelsName)
                {
                    var valueData = GetRejectedData(channelName);
                    if (valueData != null)
                    {
                        valuesItemsFiltered.Add(valueData);
                    }
                }
                if (valuesItemsFiltered.Count > 0)
                {
                    foreach (var item in valuesItemsFiltered[0])
                    {
                        var intKey = item.Key;
                        var isOk = true;
                        for (int i = 1; i < valuesItemsFiltered.Count; i++)
                        {
                            if (!valuesItemsFiltered[i].ContainsKey(intKey))
                            {
                                isOk = false;
                            }
                        }

                        if (isOk)
                            valuesItems.Add(intKey);
                    }
                }

                return valuesItems;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetRejectedLap:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Returns the rejected laps of the absolute lap channel under the global filter settings
        /// only, since the one-argument FilterLapData passes no channel name. Null is returned when
        /// that channel has no data.
        /// </summary>
        public List<int> GetRejectedLapForAll()
        {
            try
            {
                var currentValue = Mdl.MngMainSession.GetChannelAllData(Mdl.MngMainSession.NameChannelAbsoluteLap);
                var valuesItemsFiltered = FilterLapData(currentValue);
                List<int> valuesRejected = null;
                if (valuesItemsFiltered != null)
                {
                    valuesRejected = new List<int>();
                    foreach (var item in currentValue)
                    {
                        if (!valuesItemsFiltered.ContainsKey(item.Key))
                            valuesRejected.Add(item.Key);
                    }
                }
                return valuesRejected;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetRejectedLapForAll:{ex.Message}");
                return null;
            }
        }

        public Dictionary<int, bool> GetChannelLapUsed(string channelName)
        {
            try
            {
                return Mdl.MngMainSession.GetChannelLapUsed(channelName);

            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetChannelLapUsed:{ex.Message}");
                return null;
            }
        }

        public Dictionary<int, bool> GetChannelLapUsed(List<string> listChannelName)
        {
            try
            {
                return Mdl.MngMainSession.GetChannelsLapUsed(listChannelName);

            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetChannelLapUsed:{ex.Message}");
                return null;
            }
        }

        public Dictionary<int, Tuple<int, int>> GetRunBounds()
        {
            try
            {
                return Mdl.MngMainSession.GetRunBounds();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetRunBounds:{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Applies the used state to every channel that SrvAlarm.GetChannelsName returns for the
        /// alarm, then always writes in the background. The refresh message has the same shape as
        /// in SetLapUsed.
        /// </summary>
        public void SetChannelLapUsed(Guid alarmId, int lapNumber, bool isUsed)
        {
            try
            {
                foreach (var channelName in Mdl.SrvAlarm.GetChannelsName(alarmId))
                {
                    Mdl.MngMainSession.SetChannelLapUsed(channelName, lapNumber, isUsed);
                }

                Mdl.MngMainSession.WriteAsynchrone();

                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.LapUsedByUser, lapNumber, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetChannelLapUsed:{ex.Message}");
            }
        }

        public void SetChannelRunUsed(Guid alarmId, int runNumber, bool isUsed)
        {
            try
            {
                foreach (var channelName in Mdl.SrvAlarm.GetChannelsName(alarmId))
                {
                    Mdl.MngMainSession.SetChannelRunUsed(channelName, runNumber, isUsed);
                }

                Mdl.MngMainSession.WriteAsynchrone();
                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.RunUsedByUser, runNumber, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetChannelRunUsed:{ex.Message}");
            }
        }

        public void SetChannelSessionUsed(Guid alarmId, bool isUsed)
        {
            try
            {
                foreach (var channelName in Mdl.SrvAlarm.GetChannelsName(alarmId))
                {
                    Mdl.MngMainSession.SetChannelSessionUsed(channelName, isUsed);
                }

                Mdl.MngMainSession.WriteAsynchrone();
                SendMvpMsg(Message.RefreshGraphType, new object[] { ReComputeReason.SessionUsedByUser, 0, isUsed });
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetChannelSessionUsed:{ex.Message}");
            }
        }

        public void SaveMainSessionData()
        {
            try
            {
                Mdl.MngMainSession.WriteAsynchrone();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SaveMainSessionData:{ex.Message}");
            }
        }

        /// <summary>
        /// Marks laps whose points fall inside the rectangle as not used for the alarm's channel.
        /// An XY alarm passes the raw data of both channels. For other alarms with IntegrateValue
        /// set, the window is tested against the filtered and integrated values from
        /// GetDataFiltered rather than raw channel data. After the write, each affected channel
        /// gets RefreshData and then RefreshGraphType is sent.
        /// </summary>
        public void SetChannelLapNotUsedInWindow(Alarm alarm, double minX, double minY, double maxX, double maxY)
        {
            try
            {
                if (alarm.IsXy)
                {
                    var valuesY = Mdl.MngMainSession.GetChannelData(alarm.ChannelName);
                    var valuesX = Mdl.MngMainSession.GetChannelData(alarm.ChannelNameX);

                    Mdl.MngMainSession.SetChannelLapNotUsedInWindow(alarm.ChannelName, alarm.ChannelNameX, valuesY, valuesX, minX, minY, maxX, maxY);
                }
                else
                {
                    var values = !alarm.IntegrateValue ? Mdl.MngMainSession.GetChannelData(alarm.ChannelName) : GetDataFiltered(alarm.ChannelName, alarm.IntegrateValue, false);
                    Mdl.MngMainSession.SetChannelLapNotUsedInWindow(alarm.ChannelName, values, minX, minY, maxX, maxY);
                }

                Mdl.MngMainSession.WriteAsynchrone();
                SendMvpMsg(Message.RefreshData, alarm.ChannelName);
                if (alarm.IsXy)
                    SendMvpMsg(Message.RefreshData, alarm.ChannelNameX);
                SendMvpMsg(Message.RefreshGraphType, null);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetChannelLapNotUsedInWindow:{ex.Message}");
            }
        }

        /// <summary>
        /// Mirror of SetChannelLapNotUsedInWindow that acts on laps outside the rectangle; the data
        /// selection and messages are the same.
        /// </summary>
        public void SetChannelLapNotUsedOutWindow(Alarm alarm, double minX, double minY, double maxX, double maxY)
        {
            try
            {
                if (alarm.IsXy)
                {
                    var valuesY = Mdl.MngMainSession.GetChannelData(alarm.ChannelName);
                    var valuesX = Mdl.MngMainSession.GetChannelData(alarm.ChannelNameX);

                    Mdl.MngMainSession.SetChannelLapNotUsedOutWindow(alarm.ChannelName, alarm.ChannelNameX, valuesY, valuesX, minX, minY, maxX, maxY);
                }
                else
                {
                    var values = !alarm.IntegrateValue ? Mdl.MngMainSession.GetChannelData(alarm.ChannelName) : GetDataFiltered(alarm.ChannelName, alarm.IntegrateValue, false);
                    Mdl.MngMainSession.SetChannelLapNotUsedOutWindow(alarm.ChannelName, values, minX, minY, maxX, maxY);
                }

                Mdl.MngMainSession.WriteAsynchrone();
                SendMvpMsg(Message.RefreshData, alarm.ChannelName);
                if (alarm.IsXy)
                    SendMvpMsg(Message.RefreshData, alarm.ChannelNameX);
                SendMvpMsg(Message.RefreshGraphType, null);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.SetChannelLapNotUsedOutWindow:{ex.Message}");
            }
        }

        /// <summary>
        /// Like SetChannelLapNotUsedInWindow, but the lap is disabled for the alarm's Id instead of
        /// being marked not used per channel, and only RefreshAlarms is sent.
        /// </summary>
        public void DisableLapInWindow(Alarm alarm, double minX, double minY, double maxX, double maxY)
        {
            try
            {
                if (alarm.IsXy)
                {
                    var valuesY = Mdl.MngMainSession.GetChannelData(alarm.ChannelName);
                    var valuesX = Mdl.MngMainSession.GetChannelData(alarm.ChannelNameX);

                    Mdl.MngMainSession.DisableLapInWindow(alarm.Id, alarm.ChannelName, alarm.ChannelNameX, valuesY, valuesX, minX, minY, maxX, maxY);
                }
                else
                {
                    var values = !alarm.IntegrateValue ? Mdl.MngMainSession.GetChannelData(alarm.ChannelName) : GetDataFiltered(alarm.ChannelName, alarm.IntegrateValue, false);
                    Mdl.MngMainSession.DisableLapInWindow(alarm.Id, alarm.ChannelName, values, minX, minY, maxX, maxY);
                }

                Mdl.MngMainSession.WriteAsynchrone();
                SendMvpMsg(Message.RefreshAlarms, alarm.Id);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.DisableLapInWindow:{ex.Message}");
            }
        }

        /// <summary>
        /// Disables the lap for each id that SrvAlarm.GetSubAlarmId returns for the given alarm,
        /// then writes and sends RefreshAlarms with the id the caller passed. The Enable and
        /// Disable methods for Lap, Run and Session below follow the same sequence.
        /// </summary>
        public void DisableLap(Guid alarmId, int lapNumber, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.DisableLap(alarmIdItem, lapNumber);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.DisableLap:{ex.Message}");
            }
        }

        public void EnableLap(Guid alarmId, int lapNumber, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.EnableLap(alarmIdItem, lapNumber);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.EnableLap:{ex.Message}");
            }
        }

        public void EnableSession(Guid alarmId, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.EnableSession(alarmIdItem);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.EnableSession:{ex.Message}");
            }
        }

        public void DisableSession(Guid alarmId, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.DisableSession(alarmIdItem);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.DisableSession:{ex.Message}");
            }
        }

        public void EnableRun(Guid alarmId, int runNumber, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.EnableRun(alarmIdItem, runNumber);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.EnableRun:{ex.Message}");
            }
        }

        public void DisableRun(Guid alarmId, int runNumber, bool writeSynchrone = false)
        {
            try
            {
                var alarmIds = Mdl.SrvAlarm.GetSubAlarmId(alarmId);
                foreach (var alarmIdItem in alarmIds)
                {
                    Mdl.MngMainSession.DisableRun(alarmIdItem, runNumber);
                }

                if (writeSynchrone)
                {
                    Mdl.MngMainSession.Write();
                }
                else
                {
                    Mdl.MngMainSession.WriteAsynchrone();
                }

                SendMvpMsg(Message.RefreshAlarms, alarmId);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.DisableRun:{ex.Message}");
            }
        }

        /// <summary>
        /// On failure this reports the lap as enabled (true), while the group variant below reports
        /// false. Callers therefore get opposite defaults for the same kind of failure.
        /// </summary>
        public bool GetIfLapIsEnabledInAlarm(Guid alarmId, int lapNumber)
        {
            try
            {
                return Mdl.MngMainSession.GetIfLapIsEnabledInAlarm(alarmId, lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetIfLapIsEnabledInAlarm:{ex.Message}");
                return true;
            }
        }
        public bool GetIfLapIsEnableInGroupAlarm(List<Guid> listAlarmId, int lapNumber)
        {
            try
            {
                return Mdl.MngMainSession.GetIfLapIsEnableInGroupAlarm(listAlarmId, lapNumber);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.GetIfLapIsEnabledInAlarm:{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Interactive tag edit. In Lap mode the dialog shows the lap's own tag. In ChannelAlarm
        /// mode it shows the tag of the selected alarm's channel, or empty text for a group alarm,
        /// and with no selected alarm it returns before any dialog. In any other mode no dialog
        /// opens, result stays None and nothing is saved. On OK the text is stored as the lap tag
        /// or channel tag and LapTagChanged is sent.
        /// </summary>
        public void EditLapTag(int lapNumber)
        {
            var tag = string.Empty;
            var AlarmDisplayMode = Mdl.SrvAlarm.LapSelectionMode;
            switch (AlarmDisplayMode)
            {
                case LapSelectionDisplayMode.Lap:
                    tag = Mdl.MngMainSession.GetLapTag(lapNumber);
                    break;
                case LapSelectionDisplayMode.ChannelAlarm:

                    var selectedAlarm = Mdl.SrvAlarm.SelectedAlarm;
                    if (selectedAlarm == null)
                        return;

                    if (!selectedAlarm.IsGroup)
                    {
                        tag = Mdl.MngMainSession.GetChannelTag(lapNumber, selectedAlarm.ChannelName);
                    }
                    break;
            }
            DialogResult result = DialogResult.None;

            if (AlarmDisplayMode == LapSelectionDisplayMode.Lap || AlarmDisplayMode == LapSelectionDisplayMode.ChannelAlarm)
            {
                InputBox inputBox = new InputBox();
                inputBox.Text = "Edit Tag for Lap " + lapNumber.ToString();
                inputBox.InputText = tag;
                result = inputBox.ShowDialog();
                tag = inputBox.InputText;
            }

            if (result == DialogResult.OK)
            {
                switch (AlarmDisplayMode)
                {
                    case LapSelectionDisplayMode.Lap:
                        Mdl.MngMainSession.SetLapTag(lapNumber, tag, false);
                        break;
                    case LapSelectionDisplayMode.ChannelAlarm:

                        // The selected alarm is read again after the dialog closes; with none
                        // selected by then, nothing is set.
                        var selectedAlarm = Mdl.SrvAlarm.SelectedAlarm;
                        if (selectedAlarm == null)
                            return;
                        Mdl.MngMainSession.SetChannelTag(lapNumber, selectedAlarm.ChannelName, tag, false);
                        break;
                }
                SendMvpMsg(Message.LapTagChanged, null);
            }
        }

        /// <summary>
        /// Non-interactive variant that stores the given tag directly for the current mode. Unlike
        /// the dialog version, it sends LapTagChanged even in a mode that matches neither case.
        /// </summary>
        public void EditLapTag(int lapNumber, string tag)
        {
            var AlarmDisplayMode = Mdl.SrvAlarm.LapSelectionMode;
            switch (AlarmDisplayMode)
            {
                case LapSelectionDisplayMode.Lap:
                    Mdl.MngMainSession.SetLapTag(lapNumber, tag, true);
                    break;
                case LapSelectionDisplayMode.ChannelAlarm:

                    var selectedAlarm = Mdl.SrvAlarm.SelectedAlarm;
                    if (selectedAlarm == null)
                        return;
                    Mdl.MngMainSession.SetChannelTag(lapNumber, selectedAlarm.ChannelName, tag, true);
                    break;
            }
            SendMvpMsg(Message.LapTagChanged, null);
        }

        public void StopFileWatchers()
        {
            StopReportWatcher();
            StopProjectWatcher();
            StopMainSessionWatcher();
            StopFiltersWatcher();
            StopSecondarySessionWatcher();
            StopAlarmWatcher();
            StopLayoutWatcher();
        }

        public void StartFileWatchers()
        {
            StartReportWatcher();
            StartProjectWatcher();
            StartMainSessionWatcher();
            StartFiltersWatcher();
            StartSecondarySessionWatcher();
            StartAlarmWatcher();
            StartLayoutWatcher();
        }

        /// <summary>
        /// Each Start call checks the project's read-only state, so which watchers come back
        /// depends on that state at call time.
        /// </summary>
        public void RestartFileWatcher()
        {
            StopFileWatchers();
            StartFileWatchers();
        }

        /// <summary>
        /// Queues project, main session, alarm and filter reloads, plus every secondary session
        /// file with a path. The work runs in the timer callback 3 to 4.5 seconds later, not before
        /// this method returns. Layouts are not queued here.
        /// </summary>
        public void ReloadAllFiles()
        {
            WatchAndNotifyPipeFile(true, true, true, true, false, null, false);
            foreach (ManagerSecondarySession item in Mdl.MngSecondarySessions.Sessions.Values)
            {
                if (!string.IsNullOrEmpty(item.FilePath))
                {
                    WatchAndNotifyPipeFile(false, false, false, false, true, item.FilePath, false);
                }
            }
        }

        public void ResetStartingAppErrorMessage()
        {
            WatchWatchReportFileChanged(null);
        }

        public void StopReportWatcher()
        {
            try
            {
                watchWatchReportFileChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopReportWatcher:{ex.Message}");
            }
        }

        /// <summary>
        /// The report watcher runs only for a writable project. The empty ErrorWatchReportFile
        /// message is sent first, so a previous error disappears from the views unless starting
        /// fails again.
        /// </summary>
        public void StartReportWatcher()
        {
            try
            {
                if (!Mdl.MngProject.IsReadOnly)
                {
                    SendMvpMsg(Message.ErrorWatchReportFile, string.Empty);
                    StartWatchFile(watchWatchReportFileChanged, Mdl.MngMainSession.WatchingReportFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartReportWatcher:{ex.Message}");
            }
        }

        public void StopProjectWatcher()
        {
            try
            {
                watchProjectChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopProjectWatcher:{ex.Message}");
            }
        }
        public void StopMainSessionWatcher()
        {
            try
            {
                watchMainSessionChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopMainSessionWatcher:{ex.Message}");
            }
        }


        public void StopFiltersWatcher()
        {
            try
            {
                watchFiltersChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopFiltersWatcher:{ex.Message}");
            }
        }

        public void StopAlarmWatcher()
        {
            try
            {
                watchAlarmChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopAlarmWatcher:{ex.Message}");
            }
        }

        public void StopLayoutWatcher()
        {
            try
            {
                watchLayoutChanged.StopWatcher();
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopLayoutWatcher:{ex.Message}");
            }
        }

        /// <summary>
        /// The project, main session, filters, alarm and layout watchers start only for a read-only
        /// project, the opposite condition to the report watcher.
        /// </summary>
        public void StartProjectWatcher()
        {
            try
            {
                if (Mdl.MngProject.IsReadOnly)
                {
                    StartWatchFile(watchProjectChanged, Mdl.MngProject.FilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartProjectWatcher:{ex.Message}");
            }
        }
        public void StartMainSessionWatcher()
        {
            try
            {
                if (Mdl.MngProject.IsReadOnly)
                {
                    StartWatchFile(watchMainSessionChanged, Mdl.MngMainSession.FilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartMainSessionWatcher:{ex.Message}");
            }
        }

        public void StartFiltersWatcher()
        {
            try
            {
                if (Mdl.MngProject.IsReadOnly)
                {
                    StartWatchFile(watchFiltersChanged, Mdl.MngLapFilters.FilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartFiltersWatcher:{ex.Message}");
            }
        }

        public void StartAlarmWatcher()
        {
            try
            {
                if (Mdl.MngProject.IsReadOnly)
                {
                    StartWatchFile(watchAlarmChanged, Mdl.MngAlarms.FilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartFiltersWatcher:{ex.Message}");
            }
        }

        public void StartLayoutWatcher()
        {
            try
            {
                if (Mdl.MngProject.IsReadOnly)
                {
                    // The layout folder is appended to the project directory as it is, with no
                    // separator added, and every file in it is watched through the '*' filter.
                    StartWatchFile(watchLayoutChanged, Path.GetDirectoryName(Mdl.MngProject.FilePath) + Mdl.MngProject.LayoutFolder, "*");
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartLayoutWatcher:{ex.Message}");
            }
        }

        public void StopSecondarySessionWatcher()
        {
            try
            {
                //stop watcher
                foreach (WatchFileChangedWithPolling watcher in watchSecondarySessionChanged)
                {
                    watcher.StopWatcher();
                    watcher.Dispose();
                }
                watchSecondarySessionChanged.Clear();

            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StopSecondarySessionWatcher:{ex.Message}");
            }
        }

        /// <summary>
        /// Calls StopSecondarySessionWatcher first, so old watchers are disposed before a fresh one
        /// is created for each secondary session with a file path. Each watcher is added to the
        /// list before it starts, so OnFileWatcherSecondarySessionChanged can already match its
        /// events.
        /// </summary>
        public void StartSecondarySessionWatcher()
        {
            try
            {
                StopSecondarySessionWatcher();
                watchSecondarySessionChanged.Clear();

                foreach (ManagerSecondarySession item in Mdl.MngSecondarySessions.Sessions.Values)
                {
                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        WatchFileChangedWithPolling watcher = new WatchFileChangedWithPolling(10000);
                        watcher.AddChangedWatcher(new FileSystemEventHandler(OnFileWatcherSecondarySessionChanged));
                        watchSecondarySessionChanged.Add(watcher);
                        StartWatchFile(watcher, item.FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.StartSecondarySessionWatcher:{ex.Message}");
            }
        }

        /// <summary>
        /// Opens or creates the main session at mainSessionFilePath. A missing file produces a new
        /// SessionData with the report path and empty channel data, set through SetValue; an
        /// existing file is read. Either way the result comes from CheckConsitency, and
        /// PostLoadMainSession refreshes the shared channel list even when that check fails. Any
        /// exception returns false.
        /// </summary>
        public bool OpenMainSessionFile(string mainSessionFilePath, string lapReportFilePath)
        {
            try
            {
                // Lap time mismatches from a previous session do not carry over.
                lapErrors = new HashSet<string>();

                Mdl.MngMainSession.FilePath = mainSessionFilePath;
                bool result;
                if (!(new FileInfo(mainSessionFilePath)).Exists)
                {
                    var newSessionData = new SessionData();
                    newSessionData.WatchingReportFilePath = lapReportFilePath;
                    newSessionData.ChannelsData = new ReportData();

                    Mdl.MngMainSession.SetValue(newSessionData, true);
                    result = Mdl.MngMainSession.CheckConsitency();
                }
                else
                {
                    Mdl.MngMainSession.Read();
                    result = Mdl.MngMainSession.CheckConsitency();
                }

                PostLoadMainSession();
                Logger.Info("File Session Loaded : " + mainSessionFilePath + ".");
                return result;
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.OpenMainSessionFile:{ex.Message}");
                return false;
            }
        }


        /// <summary>
        /// Uses the current project from the configuration as the main project and always notifies.
        /// </summary>
        public bool OpenSecondarySessionsFiles()
        {
            return OpenSecondarySessionsFiles(Mdl.MngConfig.GetValue().CurrentProject, true);
        }


        /// <summary>
        /// Rebuilds the secondary sessions of the current project browser in two passes. The first
        /// loads each secondary project's session and records its color and name by index. The
        /// second computes lap and time offsets, either aligning every first lap with the main
        /// session's first lap or chaining sessions before and after the main project in key order.
        /// A failed load makes the result false but the remaining entries are still processed.
        /// </summary>
        public bool OpenSecondarySessionsFiles(string mainProjectFilePath, bool notify = true)
        {
            try
            {
                bool result = true;

                // All maps are cleared first, so an unknown or absent browser leaves no secondary
                // session and HasSecondarySession returns false.
                Mdl.MngSecondarySessions.Sessions.Clear();
                ColorsBySecondarySessionIndex.Clear();
                OffsetsLapBySecondarySessionIndex.Clear();
                OffsetsTimeBySecondarySessionIndex.Clear();
                nameBySecondarySessionIndex.Clear();

                AppConfig appConfig = Mdl.SrvConfig.Config;

                if (appConfig.CurrentProjectBrowser != null && appConfig.ProjectBrowsers.ContainsKey(appConfig.CurrentProjectBrowser))
                {
                    var prBrowse = appConfig.ProjectBrowsers[appConfig.CurrentProjectBrowser];
                    var prjSec = prBrowse.SecondaryProjects;
                    writeTimes = prBrowse.EnableOffsets;
                    alignFirstLaps = prBrowse.AlignFirstLaps;
                    enableMainUniqueColor = prBrowse.EnableMainUniqueColor;
                    // Projects without a path are skipped. Ordering by key sets the sequence that
                    // the offset passes rely on.
                    var projectSeconds = prjSec.Where(x => x.Value.ProjectPath != null).OrderBy(x => x.Key).ToList();

                    //loading order by first define setting
                    bool hasMainSessionInSecondary = false;
                    foreach (var projectSeconde in projectSeconds)
                    {
                        // Key 0 gives index 1000 and key 1 gives 2000; the main project is
                        // remapped to index 0 below.
                        var index = (projectSeconde.Key + 1) * 1000;

                        var valueTemp = projectSeconde.Value;
                        var projectSecondaryPath = valueTemp.ProjectPath;

                        if (!string.IsNullOrEmpty(projectSecondaryPath))
                        {
                            // The main project is matched by path, ignoring case. It is not loaded
                            // here, but it still gets a color and, when shown, a name.
                            var isMainProject = string.Equals(projectSecondaryPath, mainProjectFilePath, StringComparison.InvariantCultureIgnoreCase);
                            if (isMainProject)
                            {
                                hasMainSessionInSecondary = true;
                                index = 0;
                            }
                            if (!isMainProject)
                            {
                                // A failed load skips the color, name and project read for this
                                // entry and makes the whole call return false.
                                if (!LoadSecondarySessionFile(index, projectSecondaryPath))
                                {
                                    result = false;
                                    continue;
                                }
                            }

                            // An empty configured color falls back to the default color. A hidden
                            // secondary project is then stored with Color.Empty, while the main
                            // project keeps its color even when hidden.
                            var color = valueTemp.Color;
                            if (color == Color.Empty)
                            {
                                color = appConfig.DefaultColor;
                            }
                            if (!isMainProject)
                            {
                                if (!valueTemp.IsShown)
                                {
                                    color = Color.Empty;
                                }
                            }

                            ColorsBySecondarySessionIndex.Add(index, color);


                            if (!isMainProject)
                            {
                                // The secondary project file is read as read-only. If that read
                                // fails, its color stays recorded but its name does not, and the
                                // result becomes false.
                                var currentProject = new ManagerProject();
                                currentProject.FilePath = projectSecondaryPath;
                                currentProject.IsReadOnly = true;
                                currentProject.Read();

                                if (currentProject.IsLastFailure)
                                {
                                    result = false;
                                    continue;
                                }

                            }
                            // Only shown projects get a name, so GetSecondarySessionName returns
                            // an empty string for hidden ones.
                            if (valueTemp.IsShown)
                            {
                                nameBySecondarySessionIndex.Add(index, projectSecondaryPath);

                            }
                        }
                    }

                    var timeChannelName = Mdl.SrvProjectData.GetTimeOfTheDayChannelName();
                    int lapOffset = 0;
                    TimeSpan timeOffset = TimeSpan.Zero;
                    int mainFirstLap = 0;
                    TimeSpan mainFirstTime = TimeSpan.Zero;
                    int mainLastLap = 0;
                    TimeSpan mainLastTime = TimeSpan.Zero;
                    bool isAfterMainSession = false;
                    // With alignFirstLaps, each secondary session is placed on its own. The
                    // reference is reset to the main first lap minus one, so ComputeOffset gives a
                    // lap offset of main first lap minus secondary first lap, and a time offset of
                    // main first time minus secondary first time. For main first lap 5 and
                    // secondary first lap 1, the offset is 4.
                    if (alignFirstLaps)
                    {
                        var firstLap = Mdl.SrvSession.GetFirstLapNumber();
                        var firstLapTime = Mdl.SrvSession.GetLapTimeOfTheDay(firstLap, timeChannelName) ?? TimeSpan.Zero;
                        var firstLapTimeWithOffset = firstLapTime;

                        foreach (var projectSeconde in projectSeconds)
                        {
                            var index = (projectSeconde.Key + 1) * 1000;

                            var valueTemp = projectSeconde.Value;
                            var projectSecondaryPath = valueTemp.ProjectPath;
                            if (!string.Equals(projectSecondaryPath, mainProjectFilePath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                lapOffset = 0;
                                timeOffset = TimeSpan.Zero;
                                mainLastLap = firstLap - 1;
                                mainLastTime = firstLapTimeWithOffset;

                                ComputeOffset(index, valueTemp, timeChannelName, true, ref lapOffset, ref timeOffset, ref mainLastLap, ref mainLastTime);
                            }
                        }
                    }
                    else
                    {
                        // When the main project is not among the secondary projects, every
                        // secondary project is treated as coming after the main session and is
                        // chained from the main session's last lap and time.
                        if (!hasMainSessionInSecondary)
                        {
                            isAfterMainSession = true;
                            mainLastLap = Mdl.SrvSession.GetLastLapNumber();
                            var mainLastTimeTemp = Mdl.SrvSession.GetLapTimeOfTheDay(mainLastLap, timeChannelName);
                            mainLastTime = mainLastTimeTemp ?? TimeSpan.Zero;
                        }

                        // Forward pass that chains the entries after the main project end to
                        // start. With main last lap 50 and a secondary with laps 1 to 30, the
                        // offset is 50 - 1 + 1 = 50. A following secondary with laps 1 to 10 then
                        // gets 50 + 30 = 80.
                        foreach (var projectSeconde in projectSeconds)
                        {
                            var index = (projectSeconde.Key + 1) * 1000;

                            var valueTemp = projectSeconde.Value;
                            var projectSecondaryPath = valueTemp.ProjectPath;

                            if (string.Equals(projectSecondaryPath, mainProjectFilePath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                isAfterMainSession = true;
                                mainLastLap = Mdl.SrvSession.GetLastLapNumber();
                                var mainLastTimeTemp = Mdl.SrvSession.GetLapTimeOfTheDay(mainLastLap, timeChannelName);
                                mainLastTime = mainLastTimeTemp ?? TimeSpan.Zero;
                            }
                            else if (isAfterMainSession)
                            {
                                ComputeOffset(index, valueTemp, timeChannelName, true, ref lapOffset, ref timeOffset, ref mainLastLap, ref mainLastTime);
                            }
                        }

                        lapOffset = 0;
                        timeOffset = TimeSpan.Zero;
                        mainFirstLap = 0;
                        mainFirstTime = TimeSpan.Zero;
                        isAfterMainSession = false;
                        // Backward pass in descending key order for entries before the main
                        // project, with the running offsets reset so it starts from the main first
                        // lap. Each session is placed to end just before the current reference.
                        // With main first lap 1 and a preceding secondary with laps 1 to 20, the
                        // offset is -(20 - 1 + 1) = -20.
                        foreach (var projectSeconde in projectSeconds.OrderByDescending(x => x.Key))
                        {
                            var index = (projectSeconde.Key + 1) * 1000;

                            var valueTemp = projectSeconde.Value;
                            var projectSecondaryPath = valueTemp.ProjectPath;

                            if (string.Equals(projectSecondaryPath, mainProjectFilePath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                isAfterMainSession = true;
                                mainFirstLap = Mdl.SrvSession.GetFirstLapNumber();
                                var mainFirstTimeTemp = Mdl.SrvSession.GetLapTimeOfTheDay(mainFirstLap, timeChannelName);
                                mainFirstTime = mainFirstTimeTemp ?? TimeSpan.Zero;
                            }
                            else if (isAfterMainSession)
                            {
                                ComputeOffset(index, valueTemp, timeChannelName, false, ref lapOffset, ref timeOffset, ref mainFirstLap, ref mainFirstTime);
                            }
                        }
                    }
                }

                // Both flags must be true, so a partial failure returns false without sending
                // NewSecondarySessionsLoaded.
                if (result & notify)
                {
                    PostLoadSecondarySession(false);
                }

                return result;

            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.OpenSecondarySessionsFiles:{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Imports the lap report into the main session. Nothing is read when auto-load is off and
        /// forced is false (returns false), when the project locks session data or is read-only
        /// (true), or when no report reader exists for the watched path (true). Otherwise the first
        /// row names the columns and each later row becomes or updates a lap. The session is then
        /// stored, checked and announced with NewReportLoaded and a NotifyPipeFile time.
        /// </summary>
        public bool LoadReport(bool forced = false)
        {
            try
            {
                if (!(Mdl.MngConfig.AutoLoadLapReport || forced))
                {
                    return false;
                }
                var session = Mdl.MngMainSession.GetValue();
                var project = Mdl.MngProject.GetValue();

                if (project.IsSessionDataLocked || Mdl.MngProject.IsReadOnly)
                {
                    return true;
                }

                this.ifileLapReport = Mdl.GetIFileLapReport(session.WatchingReportFilePath);
                if (this.ifileLapReport == null)
                {
                    return true;
                }

                this.ifileLapReport.SingleLap = false;

                // Each non-empty channel definition list from the project replaces the reader's
                // matching track names before Read. An empty list leaves whatever the reader
                // already had.
                if (!project.NameChannelAbsoluteLapDef.IsNullOrEmpty())
                {
                    this.ifileLapReport.TrackLapNames.Clear();
                    foreach (var item in project.NameChannelAbsoluteLapDef)
                        this.ifileLapReport.TrackLapNames.Add(item);
                }
                if (!project.NameChannelRunDef.IsNullOrEmpty())
                {
                    this.ifileLapReport.TrackRunNames.Clear();
                    foreach (var item in project.NameChannelRunDef)
                        this.ifileLapReport.TrackRunNames.Add(item);
                }
                if (!project.NameChannelLapInRunDef.IsNullOrEmpty())
                {
                    this.ifileLapReport.TrackLapInRun.Clear();
                    foreach (var item in project.NameChannelLapInRunDef)
                        this.ifileLapReport.TrackLapInRun.Add(item);
                }
                if (!project.NameChannelCommentDef.IsNullOrEmpty())
                {
                    this.ifileLapReport.TrackLapMarkers.Clear();
                    foreach (var item in project.NameChannelCommentDef)
                        this.ifileLapReport.TrackLapMarkers.Add(item);
                }
                if (!project.NameChannelTimeDef.IsNullOrEmpty())
                {
                    this.ifileLapReport.TrackLapTimes.Clear();
                    foreach (var item in project.NameChannelTimeDef)
                        this.ifileLapReport.TrackLapTimes.Add(item);
                }


                this.ifileLapReport.CustomFilterValues = project.CommentOut;
                var readResult = this.ifileLapReport.Read();
                var lap = readResult?.Data?.ToList();
                bool result = true;
                bool hasModifications = false;
                if (lap != null && lap.Count > 0)
                {
                    // Maps each column name to its column index, ignoring case. For titles 'Lap',
                    // 'Speed', 'LAP', only 'Lap' at index 0 is kept and a warning is logged for
                    // the duplicate. Non-string or empty titles are skipped.
                    Dictionary<string, int> firstLap = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                    if (lap.Count > 0)
                    {
                        object[] columnTitle = lap[0];
                        for (int i = 0; i < columnTitle.Length; i++)
                        {
                            if (columnTitle[i] is string && !string.IsNullOrEmpty((string)columnTitle[i]))
                            {
                                var unitString = (string)columnTitle[i];
                                if (!firstLap.ContainsKey(unitString))
                                {
                                    firstLap.Add(unitString, i);
                                }
                                else
                                {
                                    Logger.Warn("Duplicate channel name: " + unitString + " in session, only first channel is read");
                                }
                            }
                        }

                    }

                    var chanelNameNotFound = new List<string>();

                    // When the reader has suffixes, channel names are matched on the part before
                    // their last '_', so a column 'Speed_kmh' matches the definition 'speed'.
                    var hasDecimalPoint = !this.ifileLapReport.SuffixList.IsNullOrEmpty();


                    string nameChannelAbsLap;
                    // Five required channels are resolved here. Each one that fails adds its
                    // definitions, joined with ', ', to chanelNameNotFound and leaves its session
                    // name empty.
                    TryGetChannelNameOnReportByChannelName(project.NameChannelAbsoluteLapDef, firstLap, hasDecimalPoint, out nameChannelAbsLap, ref chanelNameNotFound);

                    session.NameChannelAbsoluteLap = nameChannelAbsLap;

                    string nameChannelRun;
                    TryGetChannelNameOnReportByChannelName(project.NameChannelRunDef, firstLap, hasDecimalPoint, out nameChannelRun, ref chanelNameNotFound);

                    session.NameChannelRun = nameChannelRun;

                    string nameChannelLapInRun;
                    TryGetChannelNameOnReportByChannelName(project.NameChannelLapInRunDef, firstLap, hasDecimalPoint, out nameChannelLapInRun, ref chanelNameNotFound);

                    session.NameChannelLapInRun = nameChannelLapInRun;

                    string nameChannelComment;
                    TryGetChannelNameOnReportByChannelName(project.NameChannelCommentDef, firstLap, hasDecimalPoint, out nameChannelComment, ref chanelNameNotFound);

                    session.NameChannelComment = nameChannelComment;

                    string nameChannelTime;
                    TryGetChannelNameOnReportByChannelName(project.NameChannelTimeDef, firstLap, hasDecimalPoint, out nameChannelTime, ref chanelNameNotFound);

                    session.NameChannelTime = nameChannelTime;


                    //facultatif
                    if (!project.NameChannelTagDef.IsNullOrEmpty())
                    {
                        // The tag channel is optional. A miss only logs a warning and sets an
                        // empty NameChannelTags, which AddLap and ReadColumnDataArray treat as no
                        // tag column.
                        TryGetChannelNameOnReportByChannelName(project.NameChannelTagDef, firstLap, hasDecimalPoint, out nameChannelTime);
                        session.NameChannelTags = nameChannelTime;
                    }

                    // Any missing required channel stops the import before any channel or lap data
                    // changes. The user sees the list, views get an error NotifyPipeFile (time
                    // zero), and the method still returns true without sending NewReportLoaded.
                    if (chanelNameNotFound.Count > 0)
                    {
                        var chanelList = "The following channel names found in the session parameters were not found in the session:";
                        foreach (var item in chanelNameNotFound)
                        {
                            chanelList += Environment.NewLine;
                            chanelList += " - " + item;
                        }
                        chanelList += Environment.NewLine + "The import may not work as expected.";
                        MessageHelper.ShowMessageBox(chanelList, "Not found channel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        WatchAndNotifyPipeFile(true, hasModifications);
                        return true;
                    }



                    // Upper-case copy of the report's column names, used to match session channels
                    // ignoring case.
                    var allChannelName = new List<string>();
                    foreach (var item in firstLap.Keys)
                    {
                        allChannelName.Add(item.ToUpperInvariant());
                    }
                    if (session.ChannelsData.ChannelIndexs.Count > 0)
                    {
                        foreach (var item in session.ChannelsData.ChannelIndexs)
                        {
                            var intKey = item.Key;
                            if (!allChannelName.Contains(intKey.ToUpperInvariant()))
                            {
                                Logger.Warn("Duplicate channel name: " + intKey + " in session, channel is not considered");
                            }
                        }
                    }

                    // Every report column is added as a session channel, and then session channels
                    // absent from the report's columns are removed.
                    foreach (var item in firstLap.Keys)
                    {
                        session.ChannelsData.AddChannel(item);
                    }

                    var itemToRemove = new List<string>();
                    foreach (var item in session.ChannelsData.ChannelIndexs)
                    {
                        if (!allChannelName.Contains(item.Key.ToUpperInvariant()))
                            itemToRemove.Add(item.Key);
                    }
                    foreach (var item in itemToRemove)
                    {
                        session.ChannelsData.RemoveChannel(item);
                    }


                    // Row 0 is the title row, so data starts at row 1. Rows flagged by ignoreLap
                    // are skipped entirely. hasModifications becomes true once any row adds a lap
                    // or changes a value.
                    for (int line = 1; line < lap.Count; line++)
                    {
                        object[] columnTitle = lap[line];

                        var toignore = ignoreLap(project.IgnoreLapsChannels, columnTitle, firstLap);
                        if (!toignore)
                        {
                            hasModifications |= ReadColumnDataLap(ref session, firstLap, lap[line], null);
                        }
                    }

                    //sort laps
                    session.SortLaps();
                    // Laps are sorted before the session is stored. The shared channel list and
                    // filter names are refreshed afterwards.
                    Mdl.MngMainSession.SetValue(session, true);
                    result = Mdl.MngMainSession.CheckConsitency();
                    Logger.Info("File Report Loaded : " + session.WatchingReportFilePath + ".");
                    PostLoadMainSession();
                }


                // Sent even when the report had no rows, so views refresh after every completed
                // read.
                SendMvpMsg(Message.NewReportLoaded, null);

                // A reader error is reported with TimeSpan.Zero as the time, which marks failure
                // in NotifyPipeFile; the method's result is unaffected.
                if (!string.IsNullOrEmpty(this.ifileLapReport.LastReadErrorMsg))
                {
                    WatchAndNotifyPipeFile(true, hasModifications);
                }
                else
                {
                    WatchAndNotifyPipeFile(false, hasModifications);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception sends an error NotifyPipeFile without modifications and returns
                // false.
                Logger.Warn("Error in loading report file: " + ex.Message);
                WatchAndNotifyPipeFile(true, false);
                return false;
            }

        }

        #endregion

        #region dispose
        /// <summary>
        /// Releases the report watcher through DisposeFileWatcherProgressive and suppresses
        /// finalization; exceptions are logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                //desactive les watcher
                DisposeFileWatcherProgressive(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.Dispose:{ex.Message}");
            }
        }
        #endregion

        #region file watcher

        private void DisposeFileWatcherProgressive(bool dispose)
        {
            if (dispose)
            {
                watchWatchReportFileChanged.Dispose();
            }
        }

        /// <summary>
        /// On UnloadCurrentProject, the report, main session and secondary watchers stop and the
        /// web API server is stopped. Other messages are ignored.
        /// </summary>
        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                if (message == Message.UnloadCurrentProject)
                {
                    StopReportWatcher();
                    StopMainSessionWatcher();
                    StopSecondarySessionWatcher();
                    Mdl.StopWebApiServer();

                }


            }
            catch (Exception ex)
            {
                Logger.Warn($"ServiceSession.OnMvpMsgreceived:{ex.Message}");
            }
        }
        #endregion

        #region file watcher handler

        private void OnWatchReportFileIsAliveError(object sender, string message)
        {
            SendMvpMsg(Message.ErrorWatchReportFile, message);
        }

        /// <summary>
        /// Handles report changes without the debounce. The watcher is stopped while LoadReport
        /// runs and restarted afterwards. The restart result then either clears the error display
        /// with an empty message or shows its error.
        /// </summary>
        private void OnFileWatcherReportChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            watchWatchReportFileChanged.StopWatcher();
            // The handler's thread takes the handler's name unless it already has it; the other
            // handlers below do the same with their own names.
            if (Thread.CurrentThread.Name != "FileWatcherReportChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherReportChanged";
            }
            LoadReport();
            var result = watchWatchReportFileChanged.StartWatcher();
            if (result.IsFailure)
                SendMvpMsg(Message.ErrorWatchReportFile, result.ErrorMsg);
            else
                SendMvpMsg(Message.ErrorWatchReportFile, string.Empty);
        }

        /// <summary>
        /// Like the handlers below, this only queues its reload. ReolAllFilesMethod performs it
        /// after the debounce delay.
        /// </summary>
        private void OnFileWatcherProjectChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            if (Thread.CurrentThread.Name != "FileWatcherProjectChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherProjectChanged";
            }

            WatchAndNotifyPipeFile(true, false, false, false, false, null, false);
        }

        private void OnFileWatcherMainSessionChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            if (Thread.CurrentThread.Name != "FileWatcherMainSessionChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherMainSessionChanged";
            }

            WatchAndNotifyPipeFile(false, true, false, false, false, null, false);
        }

        private void OnFileWatcherFiltersChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            if (Thread.CurrentThread.Name != "FileWatcherFiltersChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherFiltersChanged";
            }

            WatchAndNotifyPipeFile(false, false, false, true, false, null, false);
        }

        /// <summary>
        /// The sender is expected to be a FileSystemWatcher, whose Path and Filter identify the
        /// entry in watchSecondarySessionChanged; that entry's FullPath is queued. An event with
        /// another sender type, or from a watcher not in the list, is dropped.
        /// </summary>
        private void OnFileWatcherSecondarySessionChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            var w = sender as FileSystemWatcher;
            if (w != null)
            {
                foreach (var item in watchSecondarySessionChanged)
                {
                    if (item.Path == w.Path && item.Filter == w.Filter)
                    {
                        if (Thread.CurrentThread.Name != "FileWatcherSecondarySessionChanged")
                        {
                            Thread.CurrentThread.Name = "FileWatcherSecondarySessionChanged";
                        }
                        WatchAndNotifyPipeFile(false, false, false, false, true, item.FullPath, false);
                        break;
                    }
                }
            }
        }

        private void OnFileWatcherAlarmChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            if (Thread.CurrentThread.Name != "FileWatcherAlarmChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherAlarmChanged";
            }

            WatchAndNotifyPipeFile(false, false, true, false, false, null, false);
        }

        private void OnFileWatcherLayoutChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            if (Thread.CurrentThread.Name != "FileWatcherLayoutChanged")
            {
                Thread.CurrentThread.Name = "FileWatcherLayoutChanged";
            }

            WatchAndNotifyPipeFile(false, false, false, false, false, null, true);
        }


        /// <summary>
        /// Debounce entry point. It waits in 20 ms steps while a reload is running, then under
        /// reloadLock re-arms the one-shot timer to a random 3000 to 4499 ms and sets the requested
        /// flags. Each new event pushes the timer back, so a burst of changes leads to one reload.
        /// For example, a main session change at t and a filter change at t + 1 s are handled
        /// together about 3 to 4.5 s after t + 1 s. A call with every flag false does nothing.
        /// </summary>
        private void WatchAndNotifyPipeFile(bool reloadProject, bool reloadMainSession, bool reloadAlarm, bool reloadFilters, bool reloadSecondarySession, string secondaryFile, bool reloadLayout)
        {
            if (reloadProject || reloadMainSession || reloadAlarm || reloadFilters || reloadSecondarySession || reloadLayout)
            {
                while (this.reloadingAllFiles)
                {
                    Thread.Sleep(20);
                }
                lock (reloadLock)
                {
                    int timeRnd = rnd.Next(3000, 4500);
                    fileModifiedTimer.Change(timeRnd, Timeout.Infinite);
                    if (reloadProject)
                    {
                        this.reloadProject = true;
                    }
                    if (reloadMainSession)
                    {
                        this.reloadMainSession = true;
                    }
                    if (reloadAlarm)
                    {
                        this.reloadAlarm = true;
                    }
                    if (reloadFilters)
                    {
                        this.reloadFilters = true;
                    }
                    if (reloadSecondarySession)
                    {
                        this.reloadSecondarySession = true;
                        // A secondary file is queued only once, however many events name it.
                        if (!fileToReload.Contains(secondaryFile))
                            fileToReload.Add(secondaryFile);
                    }
                    if (reloadLayout)
                    {
                        this.reloadLayout = true;
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback that performs the queued reloads while holding reloadLock, so no watcher
        /// event can change the flags mid-run. The order is project, main session, alarms, filters,
        /// secondary files, layouts. Then one notification is chosen, the flags of successful
        /// reloads are cleared, and any failed work is queued again.
        /// </summary>
        private void ReolAllFilesMethod(object obj)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(reloadLock, ref lockTaken);
                this.reloadingAllFiles = true;
                var finalReloadProject = false;
                if (this.reloadProject)
                {
                    finalReloadProject = ReloadProjectFile();
                }
                bool finalReloadMainSession = false;
                if (this.reloadMainSession)
                {
                    finalReloadMainSession = ReloadMainSessionFile();
                }

                bool reloadAlarm1 = false;
                if (this.reloadAlarm)
                {
                    reloadAlarm1 = ReloadAlarmFile();
                }

                bool reloadFilters1 = false;
                if (this.reloadFilters)
                {
                    reloadFilters1 = ReloadFiltersFile();
                }

                bool finalreloadedSecondarySessions = false;
                if (this.reloadSecondarySession)
                {
                    // Iterates over a distinct copy because successful paths are removed from
                    // fileToReload inside the loop. The step counts as done only when the list
                    // ends up empty.
                    List<string> fileNoToReload = new List<string>(this.fileToReload.Distinct());
                    foreach (var fileToReloadItem in fileNoToReload)
                    {
                        if (ReloadSecondarySessionFile(fileToReloadItem))
                            this.fileToReload.RemoveAll(x => x == fileToReloadItem);
                    }
                    finalreloadedSecondarySessions = fileToReload.IsNullOrEmpty();
                }

                bool finalReloadLayout = false;
                if (this.reloadLayout)
                {
                    finalReloadLayout = ReloadLayouts();
                }

                // Only one refresh is sent. A main session reload covers alarms and filters too.
                // Otherwise a successful alarm or filter reload gets a graph and title refresh,
                // and failing that, secondary sessions are announced. The notify argument is the
                // inverse of success, so a failed reload reports TimeSpan.Zero.
                if (this.reloadMainSession)
                {
                    PostReloadMainSession(!finalReloadMainSession);
                }
                else if (reloadAlarm1 || reloadFilters1)//main session laodé donc ne pas mettre a jour deux fois le graph
                {
                    SendMvpMsg(Message.RefreshGraphType, null);
                    SendMvpMsg(Message.RefreshTitle, Mdl.SrvAlarm.SelectedAlarmId);
                }
                else if (this.reloadSecondarySession)
                {
                    PostLoadSecondarySession(!finalreloadedSecondarySessions);
                }

                // A flag stays set only if its reload was requested and failed; for example, a
                // filter file that cannot be read keeps reloadFilters true.
                this.reloadProject = this.reloadProject && !finalReloadProject;
                this.reloadMainSession = this.reloadMainSession && !finalReloadMainSession;
                this.reloadAlarm = this.reloadAlarm && !reloadAlarm1;
                this.reloadFilters = this.reloadFilters && !reloadFilters1;
                this.reloadSecondarySession = this.reloadSecondarySession && !finalreloadedSecondarySessions;
                this.reloadLayout = this.reloadLayout && !finalReloadLayout;
                // Cleared before the requeue calls below, which run on this same thread inside the
                // lock. WatchAndNotifyPipeFile waits while reloadingAllFiles is true, so leaving
                // it set would make that wait never end. The lock itself is reentrant for this
                // thread.
                this.reloadingAllFiles = false;
                // Failed work re-arms the timer, so it is retried after another 3 to 4.5 s. With
                // nothing left, these calls change nothing.
                WatchAndNotifyPipeFile(this.reloadProject, this.reloadMainSession, this.reloadAlarm, this.reloadFilters, false, null, this.reloadLayout);
                foreach (var item in fileToReload)
                {
                    WatchAndNotifyPipeFile(false, false, false, false, true, item, false);
                }
            }
            finally
            {
                // Also reset here in case a reload throws, so later watcher events are not held in
                // the wait loop.
                this.reloadingAllFiles = false;
                if (lockTaken)
                    Monitor.Exit(reloadLock);
            }
        }
        #endregion

        #region tools
        /// <summary>
        /// Points the watcher at one file, with its folder as Path and its name as Filter, and
        /// reports size and last-write changes. An empty path starts nothing and reports no error.
        /// A missing folder is logged and counts as an error. Errors are reported only for the
        /// report watcher.
        /// </summary>
        private void StartWatchFile(WatchFileChangedWithPolling watchFileChanged, string configValue)
        {
            var watchEror = false;
            string watchErrorMessage = string.Empty;
            if (!string.IsNullOrEmpty(configValue))
            {
                FileInfo file = new FileInfo(configValue);
                if (file.Directory != null && file.Directory.Exists)
                {
                    watchFileChanged.FullPath = configValue;
                    watchFileChanged.Path = file.DirectoryName;
                    watchFileChanged.Filter = file.Name;
                    watchFileChanged.NotifyFilter = NotifyFilters.Size | NotifyFilters.LastWrite;
                    var resul = watchFileChanged.StartWatcher();
                    if (resul.IsFailure)
                    {
                        watchEror = true;
                        watchErrorMessage = resul.ErrorMsg;
                    }
                }
                else
                {
                    watchEror = true;
                    watchErrorMessage = "Could not find monitoring directory: " + file.DirectoryName;
                    Logger.Warn(watchErrorMessage);
                }
            }

            // With no ViewManager or MainPresenter yet, the message is stored for
            // StartingAppErrorMessage; otherwise it is sent as ErrorWatchReportFile.
            if (watchEror && ReferenceEquals(watchFileChanged, watchWatchReportFileChanged))
            {
                if (ViewManager?.MainPresenter == null)
                {
                    WatchWatchReportFileChanged("Error while opening the monitoring directory. " + watchErrorMessage);
                    return;
                }

                SendMvpMsg(Message.ErrorWatchReportFile, "Error while opening the monitoring directory. " + watchErrorMessage);
            }
        }

        /// <summary>
        /// Folder variant used for layouts. FullPath is emptied and file name changes are reported
        /// as well, so added or renamed files also trigger a reload. A missing folder is only
        /// logged, and start errors are not reported.
        /// </summary>
        private void StartWatchFile(WatchFileChangedWithPolling watchFileChanged, string directory, string filter)
        {
            if (!string.IsNullOrEmpty(directory))
            {
                DirectoryInfo dir = new DirectoryInfo(directory);
                if (dir.Exists)
                {
                    watchFileChanged.FullPath = string.Empty;
                    watchFileChanged.Path = directory;
                    watchFileChanged.Filter = filter;
                    watchFileChanged.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;
                    watchFileChanged.StartWatcher();
                }
                else
                {
                    Logger.Warn("Could not find monitoring directory: " + dir.Name);
                }
            }
        }

        /// <summary>
        /// Loads the main session of a secondary project into the slot index. Only a file whose
        /// upper-case extension equals Message.ExtensionProject is read, and its session path is
        /// the project folder joined with MainSessionFilePath. The result is false only when the
        /// project cannot be read or the session fails CheckConsitency. A missing project file,
        /// another extension or a missing session file returns true with nothing loaded.
        /// </summary>
        private bool LoadSecondarySessionFile(int index, string projectSecondaryPath)
        {
            FileInfo file = new FileInfo(projectSecondaryPath);
            if (file.Exists)
            {
                if (file.Extension.ToUpperInvariant() == Message.ExtensionProject)
                {
                    var projectSecondary = Mdl.SrvProjectData.GetProject(projectSecondaryPath);
                    if (projectSecondary == null)
                    {
                        return false;
                    }
                    var sessionFile = file.Directory + "\\" + projectSecondary.MainSessionFilePath;
                    if (new FileInfo(sessionFile).Exists)
                    {
                        Mdl.MngSecondarySessions[index].FilePath = sessionFile;
                        Mdl.MngSecondarySessions[index].Read();
                        return Mdl.MngSecondarySessions[index].CheckConsitency();
                    }
                }

            }
            else
            {
                Logger.Warn("Could not find the secondary project: " + projectSecondaryPath);
            }
            return true;
        }

        /// <summary>
        /// Places one secondary session relative to a reference lap and time, then moves the
        /// reference on. Going forward, the session starts one lap after the reference and its last
        /// lap becomes the new reference. Going backward, it ends one lap before the reference and
        /// its first lap becomes the new reference. Offsets accumulate in lapOffset and timeOffset
        /// across calls. A user-defined offset is stored instead of the computed one, but the
        /// running offset still carries on.
        /// </summary>
        private void ComputeOffset(int index, SecondaryProject secondaryProject, string timeChannelName, bool isAfterMainSession, ref int lapOffset, ref TimeSpan timeOffset, ref int referenceLap, ref TimeSpan referenceTime)
        {
            var secondarySession = Mdl.MngSecondarySessions[index];
            int firstLap = secondarySession.GetFirstLapNumber();
            int lastLap = secondarySession.GetLastLapNumber();
            TimeSpan firstTime = secondarySession.GetLapTimeOfTheDay(firstLap, timeChannelName) ?? TimeSpan.Zero;
            TimeSpan lastTime = secondarySession.GetLapTimeOfTheDay(lastLap, timeChannelName) ?? TimeSpan.Zero;

            if (isAfterMainSession)
            {
                // Example: reference lap 50 at 10:00 and secondary laps 1 to 30 starting at 11:00.
                // lapOffset grows by 50 and timeOffset by -1 h, and the reference becomes lap 30
                // with that session's last time.
                lapOffset += referenceLap - firstLap + 1;
                timeOffset += referenceTime - firstTime;
                referenceLap = lastLap;
                referenceTime = lastTime;
            }
            else
            {
                lapOffset -= lastLap - referenceLap + 1;
                timeOffset -= lastTime - referenceTime;
                referenceLap = firstLap;
                referenceTime = firstTime;
            }

            if (!secondaryProject.IsOffsetDefinedByUser)
            {
                secondaryProject.OffsetLaps = lapOffset;
                secondaryProject.OffsetTime = timeOffset;
            }
            // Stores whichever offset is in effect, user-defined or computed, for
            // GetSecondarySessionOffsetLaps and GetSecondarySessionOffsetTime.
            OffsetsLapBySecondarySessionIndex.Add(index, secondaryProject.OffsetLaps);
            OffsetsTimeBySecondarySessionIndex.Add(index, secondaryProject.OffsetTime);
        }

        /// <summary>
        /// Re-reads the project. When the selected alarm set changed, it applies the new set to
        /// SrvAlarm and sends SelectedAlarmSetChanged. Any exception returns false, which keeps the
        /// project reload pending in ReolAllFilesMethod.
        /// </summary>
        public bool ReloadProjectFile()
        {
            try
            {
                var projectOld = Mdl.MngProject.GetValue();
                Mdl.MngProject.Read();
                var project = Mdl.MngProject.GetValue();
                if (projectOld.SelectedAlarmSet != project.SelectedAlarmSet)
                {
                    Mdl.SrvAlarm.SelectedAlarmSet = project.SelectedAlarmSet;
                    SendMvpMsg(Message.SelectedAlarmSetChanged, null);
                }
                Logger.Info("File Project Reloaded : " + Mdl.MngProject.FilePath + ".");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("File Project not reloaded : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Re-reads the main session from its file and returns CheckConsitency, resetting lap
        /// errors first and refreshing the channel list after. A false result keeps the reload
        /// pending and makes PostReloadMainSession report TimeSpan.Zero.
        /// </summary>
        public bool ReloadMainSessionFile()
        {
            try
            {
                lapErrors = new HashSet<string>();
                Mdl.MngMainSession.Read();
                bool result = Mdl.MngMainSession.CheckConsitency();
                PostLoadMainSession();
                Logger.Info("File Session Loaded : " + Mdl.MngMainSession.FilePath + ".");
                return result;
            }
            catch (Exception ex)
            {
                Logger.Warn("File not reloaded : " + ex.Message);
                return false;
            }
        }

        public bool ReloadFiltersFile()
        {
            try
            {
                Mdl.MngLapFilters.Read();
                Logger.Info("File Filters Reloaded : " + Mdl.MngLapFilters.FilePath + ".");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("File not reloaded : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns false when no secondary session has this path, so the path stays in fileToReload
        /// and is queued again.
        /// </summary>
        public bool ReloadSecondarySessionFile(string fullPath)
        {
            try
            {
                bool result = false;
                var s = Mdl.MngSecondarySessions.GetSession(fullPath);
                if (s != null)
                {
                    s.Reload();
                    result = s.CheckConsitency();
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Warn("File Secondary Session not reloaded : " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Compare data from selected lap to data in session
        /// </summary>
        private bool ReadColumnDataArray(ref SessionData session, int lapNumber, Dictionary<string, int> columnTitle, object[] columnData,
            string file)
        {
            // Writes every report column of one existing lap into the session's value lists, at
            // the session's channel index for that column. Returns true when a list had to grow, a
            // value changed or the tag changed. A lap absent from the session gets no value
            // changes. Its raw entry is replaced with file either way.
            bool tagModified = true;
            bool hasModifications = false;
            object item;
            // Stays int.MinValue when the session names no tag channel, so no column index can
            // equal it.
            int tagsIndex = int.MinValue;
            if (!string.IsNullOrEmpty(session.NameChannelTags))
            {
                columnTitle.TryGetValue(session.NameChannelTags, out tagsIndex);
            }
            var tag = Mdl.MngMainSession.GetLapTag(lapNumber);

            foreach (var item1 in columnTitle.Keys)
            {
                var index = session.ChannelsData.GetChannelIndex(item1);

                if (session.ChannelsData.ContainsLap(lapNumber))
                {
                    var unitStrings = session.ChannelsData.GetLapValues(lapNumber);

                    var unitStringsUsed = session.ChannelsData.GetlapValuesUsed(lapNumber);
                    if (unitStrings.Count <= index)
                    {
                        hasModifications = true;
                        // Pads both lists so that index becomes valid. With 5 values and index 7,
                        // loopTo = 7 - 5 + 1 = 3, giving 8 entries, with the new values NaN and
                        // marked used.
                        for (int i = 0, loopTo = index - unitStrings.Count + 1; i < loopTo; i++)
                        {
                            unitStrings.Add(double.NaN);
                            unitStringsUsed.Add(true);
                        }
                    }
                    int indexCurrent = columnTitle[item1];
                    item = null;

                    if (columnData.Length > indexCurrent)
                    {
                        item = columnData[indexCurrent];
                    }

                    var oldValue = unitStrings[index];
                    // Doubles are stored as they are and DateTime values as OLE Automation dates.
                    // Any other content, including null, a string or an int, becomes NaN.
                    if (item is double)
                    {
                        unitStrings[index] = (double)item;
                    }
                    else if (item is DateTime)
                    {
                        DateTime itemDateTime = (DateTime)item;
                        unitStrings[index] = itemDateTime.ToOADate();
                    }
                    else
                    {
                        unitStrings[index] = double.NaN;
                    }
                    // double.Equals treats NaN as equal to NaN, so a cell that stays empty does
                    // not count as a change, whereas == would report NaN as always different.
                    hasModifications |= !oldValue.Equals(unitStrings[index]);

                    // A non-null string in the tag column that differs from the lap's current tag
                    // in the main session manager replaces the tag on the session item.
                    if (tagsIndex == indexCurrent)
                    {
                        var newTag = item as string;
                        if (newTag != null && !string.Equals(tag, newTag))
                        {
                            hasModifications |= tagModified;
                            //modif le tag
                            if (session.ChannelsData.Items.ContainsKey(lapNumber))
                            {
                                session.ChannelsData.Items[lapNumber].Tag = newTag;
                            }
                        }
                    }
                }
            }

            if (session.ChannelsData.RawItems.ContainsKey(lapNumber))
            {
                session.ChannelsData.RawItems.Remove(lapNumber);
            }
            session.ChannelsData.RawItems.Add(lapNumber, file);
            return hasModifications;
        }

        /// <summary>
        /// Collects failures: the definitions are joined with ', ' and added as one entry, so
        /// ['Lap', 'LapNr'] becomes 'Lap, LapNr'.
        /// </summary>
        private void TryGetChannelNameOnReportByChannelName(List<string> nameChannelAbsoluteLapDef, Dictionary<string, int> columnTitle, bool hasDecimalPoint, out string output, ref List<string> notFoundChannels)
        {
            if (!TryGetChannelNameOnReportByChannelName(nameChannelAbsoluteLapDef, columnTitle, hasDecimalPoint, out output))
            {
                var chanelList = string.Empty;
                foreach (var item in nameChannelAbsoluteLapDef)
                {
                    if (string.IsNullOrEmpty(chanelList))
                    {
                        chanelList += item;
                    }
                    else
                    {
                        chanelList += ", " + item;
                    }
                }
                notFoundChannels.Add(chanelList);
            }
        }

        /// <summary>
        /// Finds the column of the report matching one of the given channel names.
        /// Logs a warning when none is found.
        /// </summary>
        /// <param name="nameChannelAbsoluteLapDef">List of selected channel</param>
        /// <param name="columnTitle">List of channel name in the file</param>
        /// <param name="hasDecimalPoint">Remove the suffix of the column names</param>
        /// <param name="sessionChannelName">The column name when found</param>
        /// <returns> True if found Else False</returns>
        private bool TryGetChannelNameOnReportByChannelName(List<string> nameChannelAbsoluteLapDef, Dictionary<string, int> columnTitle, bool hasDecimalPoint, out string sessionChannelName)
        {
            var founded = false;
            sessionChannelName = string.Empty;
            foreach (var nameOnReport in columnTitle.Keys)
            {
                string nameOnReportToTest = string.Empty;
                // The first column in the dictionary's enumeration order whose name matches any
                // definition, ignoring case, wins. With hasDecimalPoint, the text from the last
                // '_' onward is dropped before comparing, so 'Speed_kmh' is tested as 'SPEED'.
                // Without it, the whole name is compared.
                if (hasDecimalPoint)
                {
                    var unitIndex = nameOnReport.LastIndexOf('_');
                    if (unitIndex > -1)
                    {
                        nameOnReportToTest = nameOnReport.Remove(unitIndex).ToUpperInvariant();
                    }
                }
                else
                {
                    nameOnReportToTest = nameOnReport.ToUpperInvariant();
                }

                foreach (var defaultName in nameChannelAbsoluteLapDef)
                {
                    if (nameOnReportToTest == defaultName.ToUpperInvariant())
                    {
                        founded = true;
                        sessionChannelName = nameOnReport;
                        break;
                    }
                }

                if (founded)
                {
                    break;
                }
            }

            if (!founded)
            {
                var chanelList = string.Empty;
                foreach (var item in nameChannelAbsoluteLapDef)
                {
                    if (string.IsNullOrEmpty(chanelList))
                    {
                        chanelList += item;
                    }
                    else
                    {
                        chanelList += ", " + item;
                    }
                }
                // This warning reads ifileLapReport.FilePath, so this overload needs the reader
                // already set by LoadReport.
                Logger.Warn("Could not find channel in session: " + ifileLapReport.FilePath + " - " + chanelList);
            }

            return founded;
        }


        /// <summary>
        /// Reads the lap of a report line into the session.
        /// </summary>
        /// <returns>True if the lap is new or its values changed</returns>
        private bool ReadColumnDataLap(ref SessionData session, Dictionary<string, int> columnTitle, object[] columnData, string file)
        {
            // The absolute lap column must exist in columnTitle. LoadReport ensures this by
            // stopping when a required channel is not found.
            object item;
            // lap absolute
            int columnAbsoluteLap = columnTitle[session.NameChannelAbsoluteLap];
            item = columnData[columnAbsoluteLap];
            int lapNumber = -1;

            if (item != null)
            {
                // Only numeric cells give a lap number. Convert.ToInt32 rounds a double to the
                // nearest integer, with halves going to even, so 12.0 gives 12. A non-numeric,
                // empty or non-positive lap number leaves the row unread.
                if (item is double || item is int)
                {
                    lapNumber = Convert.ToInt32(item, System.Globalization.NumberFormatInfo.InvariantInfo);
                }
            }

            bool newNumber = false;
            if (lapNumber > 0)
            {
                bool result = true;
                if (!(session.ChannelsData.ContainsLap(lapNumber)))
                {
                    AddLap(ref session, lapNumber, columnTitle, columnData);
                    newNumber = true;
                }
                else
                {
                    // An existing lap is updated only if the report's time matches the stored one;
                    // otherwise its values stay untouched.
                    result = CheckLapColumnDataLap(session, lapNumber, columnTitle, columnData);
                }

                if (result)
                {
                    newNumber |= ReadColumnDataArray(ref session, lapNumber, columnTitle, columnData, file);
                }
            }
            return newNumber;
        }

        /// <summary>
        /// The report time may be a TimeSpan, the time of day of a DateTime, or a double of
        /// seconds, where 83.5 gives 00:01:23.5. A missing or other-typed value logs a warning and
        /// rejects the update. A time mismatch, or a lap that GetLapValue cannot return, is
        /// recorded in lapErrors and LapErrorsChanged is sent with the set's size.
        /// </summary>
        private bool CheckLapColumnDataLap(SessionData session, int lapNumber, Dictionary<string, int> columnTitle, object[] columnData)
        {
            int columnTime = columnTitle[session.NameChannelTime];
            TimeSpan time = TimeSpan.MinValue;
            object item = columnData[columnTime];
            if (item != null && item is TimeSpan)
            {
                time = (TimeSpan)item;
            }
            else if (item != null && item is DateTime)
            {
                time = ((DateTime)item).TimeOfDay;
            }
            else if (item != null && item is double)
            {
                time = TimeSpan.FromSeconds((double)item);
            }
            else
            {
                Logger.Warn("Cannot find the time value for track lap: " + lapNumber.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                return false;
            }

            var lapValue = GetLapValue(lapNumber);
            if (lapValue != null && time == lapValue.Time)
            {
                return true;
            }

            Logger.Warn("Lap {0} has a different time in the report, the lap is not updated", lapNumber);
            lapErrors.Add(lapNumber.ToString() + " - " + time.ToString());
            SendMvpMsg(Message.LapErrorsChanged, lapErrors.Count);
            return false;
        }

        /// <summary>
        /// Creates a new report item for a lap absent from the session. Run, lap in run and time
        /// are required: a missing or non-numeric run or lap in run, or an unreadable time, logs a
        /// warning and returns without adding the lap. Comment and tag are taken only when they are
        /// strings, and the tag only when a tag channel is named. Items.Add meets no duplicate here
        /// because ReadColumnDataLap calls this only when ContainsLap is false.
        /// </summary>
        private void AddLap(ref SessionData session, int index, Dictionary<string, int> columnTitle, object[] columnData)
        {
            var reportItem = new ReportDataItem();
            reportItem.AbsoluteLap = index;
            string @string;
            object item;

            // run
            int columnAbsoluteRun = columnTitle[session.NameChannelRun];
            item = columnData[columnAbsoluteRun];
            int run;
            if (item != null)
            {
                if (item is double || item is int)
                {
                    run = Convert.ToInt32(item, System.Globalization.NumberFormatInfo.InvariantInfo);
                    reportItem.AbsoluteRun = run;
                }
                else
                {
                    Logger.Warn("Missing run value for track lap: " + index.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                    return;
                }
            }
            else
            {
                Logger.Warn("Missing run value for track lap: " + index.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                return;
            }

            // lap en session
            int columnLapInRun = columnTitle[session.NameChannelLapInRun];
            item = columnData[columnLapInRun];
            if (item != null)
            {
                if (item is double || item is int)
                {
                    int lapInRun;
                    lapInRun = Convert.ToInt32(item, System.Globalization.NumberFormatInfo.InvariantInfo);
                    reportItem.LapInRun = lapInRun;
                }
                else
                {
                    Logger.Warn("Missing lap value for track lap: " + index.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                    return;
                }
            }
            else
            {
                Logger.Warn("Missing lap value for track lap: " + index.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
                return;
            }

            // commentaire
            int columnComment = columnTitle[session.NameChannelComment];
            @string = columnData[columnComment] as string;
            if (@string != null)
                reportItem.Comment = @string;

            // Temps
            int columnTime = columnTitle[session.NameChannelTime];
            item = columnData[columnTime];
            if (item != null && item is TimeSpan)
            {
                reportItem.Time = (TimeSpan)item;
            }
            else if (item != null && item is DateTime)
            {
                reportItem.Time = ((DateTime)item).TimeOfDay;
            }
            else if (item != null && item is double)
            {
                reportItem.Time = TimeSpan.FromSeconds((double)item);
            }
            else
            {
                Logger.Warn("Cannot find the time value for track lap: " + index.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));

                return;
            }

            // tag
            int columnTag;
            if (!string.IsNullOrEmpty(session.NameChannelTags))
            {
                columnTag = columnTitle[session.NameChannelTags];
                @string = columnData[columnTag] as string;
                if (@string != null)
                {
                    reportItem.Tag = @string;
                }
            }
            session.ChannelsData.Items.Add(index, reportItem);
        }

        /// <summary>
        /// Replaces the contents of the shared ChannelsList instance with the main session's
        /// channel names, sorted, and passes the same names to the lap filters. Runs after every
        /// main session open, read or report import.
        /// </summary>
        private void PostLoadMainSession()
        {
            var channelsName = Mdl.MngMainSession.ChannelsList;
            var listChannel = ChannelsList.GetInstance().Channels;
            listChannel.Clear();
            listChannel.AddRange(channelsName);
            listChannel.Sort();
            Mdl.MngLapFilters.UpdateFiltersName(channelsName, false);
        }

        private Dictionary<int, double> FilterLapData(Dictionary<int, double> valueDataAll)
        {
            return FilterLapData(valueDataAll, null, Mdl.MngMainSession, false);
        }

        /// <summary>
        /// Keeps the laps that pass the filters; without the lap filter license, valueDataAll
        /// itself is returned unfiltered. Global settings from MngLapFilters combine with the
        /// channel's own filter when dataName names one. In normal mode a lap is kept unless a rule
        /// excludes it. In opposite mode (OppositeAll or the filter's Opposite), a lap is kept only
        /// if some rule would exclude it. Laps outside the horizontal scale are dropped in both
        /// modes.
        /// </summary>
        private Dictionary<int, double> FilterLapData(Dictionary<int, double> valueDataAll, string dataName, ManagerSession managerSession, bool enableGlobalHScale, double? globalHScaleMin = null, double? globalHScaleMax = null)
        {
            if (valueDataAll == null)
                return null;

            if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.FeatureLapFilter))
                return valueDataAll;

            var valueData = new Dictionary<int, double>();

            //retourve le filtre qui correspond a la courbe
            LapFilterItem filter = null;
            if (!string.IsNullOrEmpty(dataName))
            {
                filter = Mdl.MngLapFilters.GetFilter(dataName);
            }

            var opposite = Mdl.MngLapFilters.ExcludeAllIn;
            var globalExcludeAllOut = Mdl.MngLapFilters.ExcludeAllOut;
            var globalExcludeAllTime = Mdl.MngLapFilters.ExcludeAllTime;
            var globalExcludeAllTest = Mdl.MngLapFilters.ExcludeAllTest;
            var oppositeAll = Mdl.MngLapFilters.OppositeAll;
            var minTime = Mdl.MngLapFilters.MinTime;
            var maxTime = Mdl.MngLapFilters.MaxTime;

            var project = Mdl.MngProject.GetValue();
            // The tag lists are upper-cased once here so that each lap's upper-cased comment is
            // compared with them ignoring case.
            var inTags = project.CommentBox.Select(x => x.ToUpperInvariant()).ToList();
            var outTags = project.CommentIn.Select(x => x.ToUpperInvariant()).ToList();
            var outTagsExcluded = project.CommentOut.Select(x => x.ToUpperInvariant()).ToList();
            var testTags = project.CommentTest.Select(x => x.ToUpperInvariant()).ToList();

            var oppositeResult = oppositeAll || (filter != null && filter.Opposite);

            var allExcludeLadps = Mdl.MngLapFilters.ExcludeAllLaps ?? string.Empty;
            if (filter != null && !string.IsNullOrEmpty(filter.ExcludeLaps))
            {
                // The channel's list is appended to the global one after a ';' separator, so the
                // last global entry and the channel's first entry stay apart.
                allExcludeLadps += ";" + filter.ExcludeLaps;
            }
            // The result is compared with the lap's relative number as a string; for example,
            // '3;7' and '12' give {'3', '7', '12'}.
            string[] excludeLapsSplit = allExcludeLadps.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);


            foreach (var item in valueDataAll)
            {
                var intKey = item.Key;

                if (enableGlobalHScale)
                {
                    if (globalHScaleMin != null)
                    {
                        if (intKey < globalHScaleMin)
                            continue;
                    }
                    if (globalHScaleMax != null)
                    {
                        if (intKey > globalHScaleMax)
                            continue;
                    }
                }

                var unitValue = item.Value;
                string currentComment = null;
                // The comment is fetched only when some tag rule is active. Otherwise
                // currentComment stays null and matches none of the upper-cased tag lists.
                if (((opposite || filter != null && filter.ExcludeIn) || globalExcludeAllOut || filter != null && filter.ExcludeOut) || globalExcludeAllTest || filter != null && filter.ExcludeTest)
                {
                    currentComment = managerSession.GetComment(intKey) ?? string.Empty;
                    currentComment = currentComment.ToUpperInvariant();
                }

                string currentLapNumber = string.Empty;

                if (!excludeLapsSplit.IsNullOrEmpty())
                {
                    // The relative lap number is needed only when lap exclusions exist, because
                    // the exclusion list holds relative numbers, not the absolute keys.
                    currentLapNumber = managerSession.GetRelativeLapNumber(intKey).ToString();
                }

                var addLapResult = !oppositeResult;



                // In-rule: a lap whose comment is in CommentBox or CommentIn is excluded. In
                // normal mode, a lap whose comment is in CommentOut instead removes the lap just
                // before it (key - 1) if that lap was already kept. For keys 4 and 5 with lap 5's
                // comment in CommentOut, lap 4 leaves the result.
                if (opposite || filter != null && filter.ExcludeIn)
                {
                    if (inTags.Contains(currentComment) || outTags.Contains(currentComment))
                    {
                        addLapResult = oppositeResult;
                    }
                    else if (outTagsExcluded.Contains(currentComment) && valueData.ContainsKey(intKey - 1) && !oppositeResult)
                    {

                        // remove previous in
                        valueData.Remove(intKey - 1);
                    }
                }

                // Each later rule runs only while the lap is still kept in normal mode. In
                // opposite mode every rule runs, and any match sets addLapResult to true.
                if (addLapResult || oppositeResult)
                {
                    if (globalExcludeAllOut || filter != null && filter.ExcludeOut)
                    {
                        if (outTagsExcluded.Contains(currentComment))
                        {
                            addLapResult = oppositeResult;
                        }
                    }

                    if (addLapResult || oppositeResult)
                    {
                        if (globalExcludeAllTest || filter != null && filter.ExcludeTest)
                        {
                            if (testTags.Contains(currentComment))
                            {
                                addLapResult = oppositeResult;
                            }
                        }

                        if (addLapResult || oppositeResult)
                        {
                            if (globalExcludeAllTime || filter != null && filter.ExcludeTime)
                            {
                                var currnetTime = managerSession.GetTime(intKey);
                                // Time rule: laps with a time before MinTime or after MaxTime are
                                // excluded.
                                if ((currnetTime < minTime) || (currnetTime > maxTime))
                                {
                                    addLapResult = oppositeResult;
                                }
                            }

                            if (addLapResult || oppositeResult)
                            {
                                if (filter != null && filter.ExcludeValue)
                                {
                                    // Value rule, set only by the channel's own filter: values
                                    // below MinValue or above Maxvalue are excluded, so with 0 to
                                    // 100 a value of 120 is excluded.
                                    if (((unitValue < filter.MinValue) || (unitValue > filter.Maxvalue)))
                                    {
                                        addLapResult = oppositeResult;
                                    }
                                }

                                if (!excludeLapsSplit.IsNullOrEmpty())
                                {
                                    if (excludeLapsSplit.Contains(currentLapNumber))
                                    {
                                        addLapResult = oppositeResult;
                                    }
                                }


                                // Only laps whose final state is true are added, so in opposite
                                // mode a lap that no rule matched is left out.
                                if (addLapResult)
                                {
                                    valueData.Add(intKey, unitValue);
                                }
                            }
                        }
                    }
                }
            }

            return valueData;
        }

        /// <summary>
        /// Reports the end of a report load. TimeSpan.Zero marks an error; a success carries the
        /// current time of day and is logged.
        /// </summary>
        private void WatchAndNotifyPipeFile(bool error, bool hasModifications)
        {
            TimeSpan time = error ? TimeSpan.Zero : DateTime.Now.TimeOfDay;
            if (!error)
                Logger.Info("Loading process of report file done at : {0}", time.ToString());
            SendMvpMsg(Message.NotifyPipeFile, new LapReportNotification(time, hasModifications));
        }

        /// <summary>
        /// Uses the same time convention: notify is true on failure and sends TimeSpan.Zero,
        /// otherwise the time of day, in both NewReportLoaded and MainSessionReadingTime.
        /// </summary>
        private void PostReloadMainSession(bool notify)
        {
            TimeSpan time = notify ? TimeSpan.Zero : DateTime.Now.TimeOfDay;
            SendMvpMsg(Message.NewReportLoaded, time);
            SendMvpMsg(Message.MainSessionReadingTime, time);
        }

        /// <summary>
        /// Sends FileWatcherReloaded from a thread-pool task, so the write event handler returns
        /// without waiting for the message.
        /// </summary>
        private void PostFileWatcher(bool notify)
        {
            Task.Run(() =>
            {
                var time = notify ? TimeSpan.Zero : DateTime.Now.TimeOfDay;
                SendMvpMsg(Message.FileWatcherReloaded, time);
            });
        }

        private void PostLoadSecondarySession(bool notify)
        {
            TimeSpan time = notify ? TimeSpan.Zero : DateTime.Now.TimeOfDay;
            SendMvpMsg(Message.NewSecondarySessionsLoaded, time);
        }


        /// <summary>
        /// Decides whether a report row is skipped. For each configured channel, the column is
        /// found by its name before the last '_' and, failing that, by the configured name itself.
        /// The row is skipped when the cell's invariant text is one of IgnoreValues, or when
        /// IgnoreValues is empty and the cell is null or gives empty text. Missing input or
        /// configuration skips nothing.
        /// </summary>
        private bool ignoreLap(List<IgnoreChannelConfig> ignoreChannel, object[] columnData, Dictionary<string, int> allChannelName)
        {

            var allChannelNameTemp = new List<string>();
            string nameChannel = string.Empty;
            int index = -1;
            string currentValue = null;
            object valueObject = null;

            var result = false;
            if (allChannelName.IsNullOrEmpty() || columnData.IsNullOrEmpty() || ignoreChannel == null)
                return result;

            if (!ignoreChannel.IsNullOrEmpty())
            {
                foreach (var item in ignoreChannel)
                {
                    index = -1;
                    nameChannel = string.Empty;
                    TryGetChannelNameOnReportByChannelName(new List<string>() { item.ChannelName }, allChannelName, out nameChannel, ref allChannelNameTemp);
                    if (string.IsNullOrEmpty(nameChannel))
                    {
                        nameChannel = item.ChannelName;
                    }

                    if (allChannelName.TryGetValue(nameChannel, out index))
                    {
                        valueObject = columnData[index];
                        if (valueObject != null)
                        {
                            // Invariant formatting makes a double 0.5 read as '0.5' whatever the
                            // user's culture, so IgnoreValues must be written that way; a double 0
                            // gives '0'.
                            currentValue = string.Format(CultureInfo.InvariantCulture, "{0}", valueObject);
                            if (!string.IsNullOrEmpty(currentValue) && !item.IgnoreValues.IsNullOrEmpty() && item.IgnoreValues.Any(x => x == currentValue))
                            {
                                result = true;
                                break;
                            }
                            else if (string.IsNullOrEmpty(currentValue) && item.IgnoreValues.IsNullOrEmpty())
                            {
                                result = true;
                                break;
                            }
                        }
                        else if (item.IgnoreValues.IsNullOrEmpty())//pas de valeur pour le chanel alors que la session a ce chanel   
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Suffix-unaware pair of overloads used by ignoreLap. The name always loses its text from
        /// the last '_' onward before comparing, whatever the reader's suffix settings, and no
        /// warning is logged.
        /// </summary>
        private void TryGetChannelNameOnReportByChannelName(List<string> channelToUse, Dictionary<string, int> columnTitle, out string output, ref List<string> output2)
        {
            if (!TryGetChannelNameOnReportByChannelName(channelToUse, columnTitle, out output))
            {
                var chanelList = string.Empty;
                foreach (var item in channelToUse)
                {
                    if (string.IsNullOrEmpty(chanelList))
                    {
                        chanelList += item;
                    }
                    else
                    {
                        chanelList += ", " + item;
                    }
                }
                output2.Add(chanelList);
            }
        }

        private bool TryGetChannelNameOnReportByChannelName(List<string> nameChannelAbsoluteLapDef, Dictionary<string, int> columnTitle, out string sessionChannelName)
        {
            var found = false;
            sessionChannelName = string.Empty;
            foreach (var itemValue in columnTitle.Keys)
            {
                string sessionChannelNameToTest = string.Empty;
                // For example, the column 'Gear_1' is tested as 'GEAR'.
                var indexUnit = itemValue.LastIndexOf('_');
                if (indexUnit > -1)
                {
                    sessionChannelNameToTest = itemValue.Remove(indexUnit).ToUpperInvariant();
                }

                foreach (var item in nameChannelAbsoluteLapDef)
                {
                    if (sessionChannelNameToTest == item.ToUpperInvariant())
                    {
                        found = true;
                        sessionChannelName = itemValue;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            return found;
        }
        #endregion



        /// <summary>
        /// Background write results become FileWatcherReloaded messages: a failure sends
        /// TimeSpan.Zero and a completion sends the time of day.
        /// </summary>
        private void MngMainSession_WriteErrorOccurred(object sender, EventArgs e)
        {
            PostFileWatcher(true);
        }

        private void MngMainSession_WriteCompleted(object sender, EventArgs e)
        {
            PostFileWatcher(false);
        }

        /// <summary>
        /// After the alarms are read, the project's SelectedAlarmSet is applied to SrvAlarm again.
        /// Any exception returns false, which keeps the alarm reload pending.
        /// </summary>
        public bool ReloadAlarmFile()
        {
            try
            {
                Mdl.MngAlarms.Read();
                var projectConfig = Mdl.MngProject.GetValue();
                Mdl.SrvAlarm.SelectedAlarmSet = projectConfig.SelectedAlarmSet;
                Logger.Info("File Alarms Reloaded : " + Mdl.MngAlarms.FilePath + ".");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("File Alarms not reloaded : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Nothing is read here; only NewLayoutFileLoaded is sent, so this returns false only if
        /// sending throws.
        /// </summary>
        public bool ReloadLayouts()
        {
            try
            {
                SendMvpMsg(Message.NewLayoutFileLoaded, null);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Warn("Error reloading layout files : " + ex.Message);
                return false;
            }
        }




        #region "Multi Session Data"

        /// <summary>
        /// An unknown index falls back to the default color. A hidden secondary project returns
        /// Color.Empty because that is what OpenSecondarySessionsFiles stored for it.
        /// </summary>
        public Color GetSecondarySessionColor(int index)
        {
            if (ColorsBySecondarySessionIndex.ContainsKey(index))
            {
                return ColorsBySecondarySessionIndex[index];
            }
            return Mdl.SrvConfig.Config.DefaultColor;
        }

        public string GetSecondarySessionName(int index)
        {
            if (nameBySecondarySessionIndex.ContainsKey(index))
            {
                return nameBySecondarySessionIndex[index];
            }
            return string.Empty;
        }

        public int GetSessionLengthAsLaps()
        {
            return Mdl.MngMainSession.GetSessionLengthAsLaps();
        }

        /// <summary>
        /// Returns null when the project has no time-of-day channel name; otherwise the manager
        /// measures the length with that channel.
        /// </summary>
        public TimeSpan? GetSessionLengthAsTime()
        {
            var channelTime = Mdl.SrvProjectData.GetTimeOfTheDayChannelName();
            if (string.IsNullOrEmpty(channelTime))
                return null;
            return Mdl.MngMainSession.GetSessionLengthAsTime(channelTime);
        }

        public int GetFirstLapNumber()
        {
            return Mdl.MngMainSession.GetFirstLapNumber();
        }

        public int GetLastLapNumber()
        {
            return Mdl.MngMainSession.GetLastLapNumber();
        }
        public TimeSpan? GetLapTimeOfTheDay(int lapNumber, string timeOfTheDayChannelName)
        {
            return Mdl.MngMainSession.GetLapTimeOfTheDay(lapNumber, timeOfTheDayChannelName);
        }

        /// <summary>
        /// Returns zero for an index with no stored offset, such as the main session's index 0.
        /// </summary>
        public int GetSecondarySessionOffsetLaps(int index)
        {
            if (OffsetsLapBySecondarySessionIndex.ContainsKey(index))
            {
                return OffsetsLapBySecondarySessionIndex[index];
            }
            return 0;
        }

        public TimeSpan GetSecondarySessionOffsetTime(int index)
        {
            if (OffsetsTimeBySecondarySessionIndex.ContainsKey(index))
            {
                return OffsetsTimeBySecondarySessionIndex[index];
            }
            return TimeSpan.Zero;
        }

        public bool IsOffsetEnabled()
        {
            return writeTimes;
        }

        /// <summary>
        /// Needs both the browser setting and HasSecondarySession to be true.
        /// </summary>
        public bool IsMainUniqueColorEnabled()
        {
            return enableMainUniqueColor && HasSecondarySession();
        }

        /// <summary>
        /// Counts entries in the color map, which includes the main project at index 0 when it is
        /// listed and entries whose later project read failed. A single entry is not enough.
        /// </summary>
        public bool HasSecondarySession()
        {
            return ColorsBySecondarySessionIndex.Count > 1;
        }

        #endregion
    }
}
