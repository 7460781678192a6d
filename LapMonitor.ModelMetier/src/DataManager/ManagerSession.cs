/*
 * Keeps one lap-monitoring session loaded through DataManagerXml and exposes lap, run, channel,
 * alarm and tag queries and edits on it. The members take the inherited Lock around every read or
 * change of Value. Several methods call other locked methods while already holding it, which works
 * because a C# lock can be re-entered by the thread that holds it. Lap records live in
 * Value.ChannelsData.Items. A channel is reached through the index from GetChannelIndex, and a lap
 * is usable only when both its lap-wide IsUsed flag and that channel's ValuesUsed flag are set.
 * Tag and property setters save with Write or WriteAsynchrone after the lock is released, and Read
 * sorts the laps after loading.
 */
using Atom;
using Atom.IO.LapReportFiles;
using Atom.Mvp;
using Atom.Mvp.Form;
using Atom.Mvp.WebApi;
using LapMonitor.IServices;
using LapMonitor.ObjectData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace LapMonitor.ModelMetier.DataManager
{
    public class ManagerSession : DataManagerXml<SessionData>, IManagerSession
    {
        public event EventHandler WriteCompleted;
        public event EventHandler WriteErrorOccurred;

        /// <summary>
        /// Uses the null-forgiving operator, so it throws NullReferenceException when no session is
        /// loaded; the same precondition holds for every getter below written as Value!.
        /// </summary>
        public int NbTotalLapSession
        {
            get
            {
                lock (Lock)
                {
                    return Value!.NbTotalLapSession;
                }
            }
        }

        public string WatchingReportFilePath
        {
            get
            {
                lock (Lock)
                {
                    // Reads the path under Lock so a concurrent setter cannot swap it mid-read.
                    return (string)Value!.WatchingReportFilePath.Clone();
                }
            }
            set
            {
                // The argument is read before the lock is taken, so a null value throws here and
                // the session is left unchanged.
                var temp = (string)value.Clone();

                lock (Lock)
                {
                    Value!.WatchingReportFilePath = temp;
                }
            }
        }

        public string ExportCsvFilePath
        {
            get
            {
                lock (Lock)
                {
                    return (string)Value!.ExportCsvFilePath.Clone();
                }
            }
            set
            {
                var temp = (string)value.Clone();

                lock (Lock)
                {
                    Value!.ExportCsvFilePath = temp;
                }
            }
        }

        [XmlIgnore]
        public List<string> ChannelsList
        {
            get
            {
                // Returns an empty list, rather than null or an exception, when no session is
                // loaded.
                var result = new List<string>();
                lock (Lock)
                {
                    if (Value is not null)
                    {
                        // The channel names come from the keys of ChannelIndexs, so their order is
                        // that dictionary's enumeration order, not the channel index order.
                        foreach(var id in Value.ChannelsData.ChannelIndexs.Keys)
                        {
                            result.Add((string)id.Clone());
                        }
                    }
                }
                return result;
            }
        }

        [XmlIgnore]
        public SessionData Properties
        {
            get
            {
                lock (Lock)
                {
                    // Returns whatever GetProperties builds from the current session;
                    // SetProperties is the counterpart that writes such an object back.
                    return Value!.GetProperties();
                }
            }
        }

        public string NameChannelAbsoluteLap
        {
            get
            {
                lock (Lock)
                {
                    return (string)Value!.NameChannelAbsoluteLap.Clone();
                }
            }
        }

        public string NameChannelRelativeLap
        {
            get
            {
                lock (Lock)
                {
                    // The public name says relative lap, but the value comes from the session's
                    // NameChannelLapInRun field.
                    return (string)Value!.NameChannelLapInRun.Clone();
                }
            }
        }

        public string NameChannelRun
        {
            get
            {
                lock (Lock)
                {
                    return (string)Value!.NameChannelRun.Clone();
                }
            }
        }

        public string NameChannelTime
        {
            get
            {
                lock (Lock)
                {
                    return (string)Value!.NameChannelTime.Clone();
                }
            }
        }

        public string NameChannelComent
        {
            get
            {
                lock (Lock)
                {
                    // The property is spelled NameChannelComent but reads NameChannelComment.
                    return (string)Value!.NameChannelComment.Clone();
                }
            }
        }

        /// <summary>
        /// These four inherited options are set before any Read or Write can run, so every load and
        /// save of this manager uses them.
        /// </summary>
        public ManagerSession()
        {
            IsBackupEnabled = true;
            IsFlushToDiskEnabled = true;
            IsTempEnabled = true;
            IsReadAfterWriteEnabled = true;
        }

        public override void Read()
        {
            // The base load runs outside this class's lock; only the sort afterwards is guarded
            // here.
            base.Read();

            lock (Lock)
            {
                // Sorting right after loading gives later enumeration of the laps a defined order,
                // at least for what SortLaps orders.
                Value?.SortLaps();
            }
        }

        /// <summary>
        /// Returns the finite values of one channel keyed by AbsoluteLap, keeping only laps that
        /// are enabled both lap-wide and for this channel. It returns null when no session is
        /// loaded, the name is null or empty, or the channel is unknown.
        /// </summary>
        public Dictionary<int, double>? GetChannelData(string channelName)
        {
            lock (Lock)
            {
                if (Value is not null && !string.IsNullOrEmpty(channelName)
                    && Value.ChannelsData.ContainsChannel(channelName))
                {
                    var result = new Dictionary<int, double>();
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    // Dictionary.Add below throws ArgumentException if two items share an
                    // AbsoluteLap, so each lap number must be unique across Items.
                    foreach (var item in Value.ChannelsData.Items.Values)
                    {
                        var val = item.Values[index];
                        // Example: laps 1, 2 and 3 hold 10, NaN and 12. Lap 3 has IsUsed false.
                        // The result is {1: 10}: lap 2 is dropped because its value is NaN, and
                        // lap 3 because the lap is disabled.
                        if (item.IsUsed && item.ValuesUsed[index] 
                            && !double.IsNaN(val) && !double.IsInfinity(val))
                        {
                            result.Add(item.AbsoluteLap, val);
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Differs from GetChannelData in ignoring both IsUsed and ValuesUsed, so disabled laps are
        /// included. It also does no empty-name check of its own; ContainsChannel alone decides.
        /// </summary>
        public Dictionary<int, double>? GetChannelAllData(string channelName)
        {
            lock (Lock)
            {
                if (Value is not null
                    && Value.ChannelsData.ContainsChannel(channelName))
                {
                    var result = new Dictionary<int, double>();
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    foreach (var item in Value.ChannelsData.Items.Values)
                    {
                        var val = item.Values[index];
                        // Only NaN and infinities are filtered, so the keys can be a subset of the
                        // session's laps.
                        if (!double.IsNaN(val) && !double.IsInfinity(val))
                        {
                            result.Add(item.AbsoluteLap, val);
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the per-channel used flag for every lap, including laps whose value is NaN,
        /// keyed by AbsoluteLap.
        /// </summary>
        public Dictionary<int, bool>? GetChannelLapUsed(string channelName)
        {
            lock (Lock)
            {
                if (Value is not null
                    && Value.ChannelsData.ContainsChannel(channelName))
                {
                    var result = new Dictionary<int, bool>();
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    // Guards against a negative index even after ContainsChannel succeeded; when
                    // it is negative the method falls through and returns null.
                    if (index > -1)
                    {
                        foreach (var item in Value.ChannelsData.Items.Values)
                        {
                            result.Add(item.AbsoluteLap, item.ValuesUsed[index]);
                        }
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Combines several channels with a logical OR per lap. A lap counts as used if any listed
        /// channel has it enabled; for example, false for A and true for B gives true. Unknown
        /// channel names are skipped.
        /// </summary>
        public Dictionary<int, bool>? GetChannelsLapUsed(List<string> listChannelName)
        {
            if (listChannelName is not null)
            {
                lock (Lock)
                {
                    if (Value is null) return null;

                    var result = new Dictionary<int, bool>();
                    foreach (var channelName in listChannelName)
                    {
                        if (Value.ChannelsData.ContainsChannel(channelName))
                        {
                            var index = Value.ChannelsData.GetChannelIndex(channelName);
                            if (index > -1)
                            {
                                foreach (var item in Value.ChannelsData.Items.Values)
                                {
                                    if (result.ContainsKey(item.AbsoluteLap))
                                    {
                                        // Once a lap is true it stays true, so the order of the
                                        // names does not matter.
                                        result[item.AbsoluteLap] = result[item.AbsoluteLap] || item.ValuesUsed[index];
                                    }
                                    else
                                    {
                                        result.Add(item.AbsoluteLap, item.ValuesUsed[index]);
                                    }
                                }
                            }
                        }
                    }
                    // An empty result becomes null, the same as for a null list or no loaded
                    // session. This happens when no name matched or the session has no laps.
                    if (result.Count > 0)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each run number to the first and last AbsoluteLap it spans. It walks the laps in
        /// lap order and starts a new entry whenever AbsoluteRun changes.
        /// </summary>
        public Dictionary<int, Tuple<int, int>>? GetRunBounds()
        {
            // A session with no laps yields this empty dictionary; null is returned only when no
            // session is loaded.
            var result = new Dictionary<int, Tuple<int, int>>();
            lock (Lock)
            {
                if (Value is null) return null;

                var currentRun = -1;
                var firstLap = -1;
                var lastLap = -1;

                // Example: laps 1 and 2 in run 0 and laps 3 to 5 in run 1 give {0: (1, 2), 1: (3,
                // 5)}. Each run must be one contiguous block of laps; a run that reappears later
                // would hit Add with an existing key and throw.
                foreach (var item in Value.ChannelsData.Items.Values.OrderBy(it => it.AbsoluteLap))
                {
                    if (item.AbsoluteRun != currentRun)
                    {
                        // The sentinel -1 stops a flush before the first run. It also means runs
                        // with negative numbers are never written, because this check fails for
                        // them.
                        if (currentRun >= 0)
                        {
                            result.Add(currentRun, new Tuple<int, int>(firstLap, lastLap));
                        }
                        firstLap = item.AbsoluteLap;
                        currentRun = item.AbsoluteRun;
                    }
                    lastLap = item.AbsoluteLap;
                }
                // Writes the last run, which the loop only holds in its locals because no later
                // change of run flushes it.
                if (currentRun >= 0)
                {
                    result.Add(currentRun, new Tuple<int, int>(firstLap, lastLap));
                }
            }
            return result;
        }

        /// <summary>
        /// Sets one channel's used flag for one lap. Here lapNumber is a key of Items, while the
        /// getters key their results by AbsoluteLap. Unknown channels and laps are ignored
        /// silently.
        /// </summary>
        public void SetChannelLapUsed(string channelName, int lapNumber, bool isUsed)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (Value.ChannelsData.ContainsChannel(channelName))
                {
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    if (index > -1)
                    {
                        if (Value.ChannelsData.Items.TryGetValue(lapNumber, out var item) && item is not null)
                        {
                            item.ValuesUsed[index] = isUsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the flag for one channel to every lap whose AbsoluteRun matches. A run with no
        /// laps changes nothing.
        /// </summary>
        public void SetChannelRunUsed(string channelName, int runNumber, bool isUsed)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (Value.ChannelsData.ContainsChannel(channelName))
                {
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    if (index > -1)
                    {
                        foreach (var item in Value.ChannelsData.Items)
                        {
                            if (item.Value.AbsoluteRun == runNumber)
                            {
                                item.Value.ValuesUsed[index] = isUsed;
                            }
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the flag for one channel to every lap of the session, without changing the
        /// lap-wide IsUsed flags.
        /// </summary>
        public void SetChannelSessionUsed(string channelName, bool isUsed)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (Value.ChannelsData.ContainsChannel(channelName))
                {
                    var index = Value.ChannelsData.GetChannelIndex(channelName);
                    if (index > -1)
                    {
                        foreach (var item in Value.ChannelsData.Items)
                        {
                            item.Value.ValuesUsed[index] = isUsed;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the channel's used flag for each point inside the rectangle, edges included. Here
        /// the dictionary key, the lap number, is the X coordinate and the value is Y. It is meant
        /// for data shaped like GetChannelData output.
        /// </summary>
        public void SetChannelLapNotUsedInWindow(string channelName, Dictionary<int, double>? listData,
            double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listData is null)
                {
                    return;
                }

                foreach (var item in listData)
                {
                    var x = item.Key;
                    var y = item.Value;
                    if (IfInThisWindow(x, y, minX, minY, maxX, maxY))
                    {
                        // SetChannelLapUsed takes Lock again; since this thread already holds it,
                        // the nested lock succeeds.
                        SetChannelLapUsed(channelName, x, false);
                    }
                }
            }
        }

        /// <summary>
        /// Cross-plot form: X comes from listDataX and Y from listDataY, paired by lap key. Laps
        /// present only in listDataY are skipped. A hit clears the lap in both channels.
        /// </summary>
        public void SetChannelLapNotUsedInWindow(string channelName, string channelNameX, 
            Dictionary<int, double>? listDataY, Dictionary<int, double>? listDataX,
            double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listDataX is not null && listDataY is not null)
                {
                    foreach (var item in listDataY)
                    {
                        if (listDataX.ContainsKey(item.Key))
                        {
                            var x = listDataX[item.Key];
                            var y = item.Value;
                            if (IfInThisWindow(x, y, minX, minY, maxX, maxY))
                            { 
                                SetChannelLapUsed(channelName, item.Key, false);
                                SetChannelLapUsed(channelNameX, item.Key, false);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The complement of the in-window version: it clears laps strictly outside the rectangle.
        /// Example: with X from 0 to 10, the point (10, y) is kept, while (10.1, y) is cleared if
        /// it is outside.
        /// </summary>
        public void SetChannelLapNotUsedOutWindow(string channelName, Dictionary<int, double>? listData,
                   double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listData is null)
                {
                    return;
                }

                foreach (var item in listData)
                {
                    var x = item.Key;
                    var y = item.Value;
                    if (IfOutThisWindow(x, y, minX, minY, maxX, maxY))
                    {
                        SetChannelLapUsed(channelName, x, false);
                    }
                }
            }
        }

        /// <summary>
        /// Cross-plot counterpart of the above. It pairs the X and Y values by lap key and clears
        /// both channels for laps outside the rectangle.
        /// </summary>
        public void SetChannelLapNotUsedOutWindow(string channelName, string channelNameX,
            Dictionary<int, double>? listDataY, Dictionary<int, double>? listDataX,
            double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listDataX is not null && listDataY is not null)
                {
                    foreach (var item in listDataY)
                    {
                        if (listDataX.ContainsKey(item.Key))
                        {
                            var x = listDataX[item.Key];
                            var y = item.Value;
                            if (IfOutThisWindow(x, y, minX, minY, maxX, maxY))
                            {
                                SetChannelLapUsed(channelName, item.Key, false);
                                SetChannelLapUsed(channelNameX, item.Key, false);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Disables the alarm for every lap currently in the session by replacing its list with all
        /// keys of Items. Laps added later are not covered.
        /// </summary>
        public void DisableSession(Guid alarmId)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (!Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId))
                {
                    Value.ChannelsData.AlarmsDisabled.Add(alarmId, new List<int>());
                }
                // Clearing before AddRange prevents duplicates when the alarm already had laps
                // disabled.
                Value.ChannelsData.AlarmsDisabled[alarmId].Clear();
                Value.ChannelsData.AlarmsDisabled[alarmId].AddRange(Value.ChannelsData.Items.Keys);
            }
        }

        /// <summary>
        /// Creates the alarm's list on first use and adds the lap only once, so calling it again is
        /// harmless.
        /// </summary>
        public void DisableLap(Guid alarmId, int lapNumber)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (!Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId))
                {
                    Value.ChannelsData.AlarmsDisabled.Add(alarmId, new List<int>());
                }
                if (!Value.ChannelsData.AlarmsDisabled[alarmId].Contains(lapNumber))
                {
                    Value.ChannelsData.AlarmsDisabled[alarmId].Add(lapNumber);
                }
            }
        }

        /// <summary>
        /// Same selection as the other in-window methods, with edges included and lap numbers as X.
        /// Each hit adds the lap to the alarm's disabled list instead of changing used flags.
        /// </summary>
        public void DisableLapInWindow(Guid alarmId, string channelName, Dictionary<int, double>? listData,
            double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listData is null)
                {
                    return;
                }

                foreach (var item in listData)
                {
                    var x = item.Key;
                    var y = item.Value;
                    if (minX <= x && x <= maxX && minY <= y && y <= maxY)
                    {
                        DisableLap(alarmId, x);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs X and Y values by lap key as in the cross-plot setters. Matching laps are disabled
        /// for the alarm once per lap, since the lap key names it.
        /// </summary>
        public void DisableLapInWindow(Guid alarmId, string channelName, string channelNameX, 
            Dictionary<int, double>? listDataY, Dictionary<int, double>? listDataX,
            double minX, double minY, double maxX, double maxY)
        {
            lock (Lock)
            {
                if (listDataX is not null && listDataY is not null)
                {
                    foreach (var item in listDataY)
                    {
                        if (listDataX.ContainsKey(item.Key))
                        {
                            var x = listDataX[item.Key];
                            var y = item.Value;
                            if (IfInThisWindow(x, y, minX, minY, maxX, maxY))
                            {
                                DisableLap(alarmId, item.Key);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Empties the alarm's list but keeps its key, which GetIfLapIsEnableInGroupAlarm treats
        /// the same as an absent entry.
        /// </summary>
        public void EnableSession(Guid alarmId)
        {
            lock (Lock)
            {
                if (Value is not null && Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId))
                {
                    Value.ChannelsData.AlarmsDisabled[alarmId].Clear();
                }
            }
        }

        public void EnableLap(Guid alarmId, int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null 
                    && Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId)
                    && Value.ChannelsData.AlarmsDisabled[alarmId].Contains(lapNumber))
                {
                    Value.ChannelsData.AlarmsDisabled[alarmId].Remove(lapNumber);
                }
            }
        }

        /// <summary>
        /// Both run methods go through PerformOnRun. It gathers the run's AbsoluteLap numbers and
        /// enables or disables each one for the alarm.
        /// </summary>
        public void EnableRun(Guid alarmId, int runNumber)
        {
            lock (Lock)
            {
                PerformOnRun(alarmId, runNumber, true);
            }
        }

        public void DisableRun(Guid alarmId, int runNumber)
        {
            lock (Lock)
            {
                PerformOnRun(alarmId, runNumber, false);
            }
        }

        /// <summary>
        /// A lap counts as enabled unless it is listed for this alarm. The answer is also true when
        /// no session is loaded.
        /// </summary>
        public bool GetIfLapIsEnabledInAlarm(Guid alarmId, int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null
                    && Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId)
                    && Value.ChannelsData.AlarmsDisabled[alarmId].Contains(lapNumber))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any alarm in the list still has the lap enabled, meaning it has
        /// no entry or its list lacks the lap. Example: A lists lap 3 and B has no entry, so lap 3
        /// gives true. It returns false when no session is loaded, the list is empty, or every
        /// alarm lists the lap.
        /// </summary>
        public bool GetIfLapIsEnableInGroupAlarm(List<Guid> listAlarmId, int lapNumber)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return false;
                }

                foreach (var alarmId in listAlarmId)
                {
                    if (Value.ChannelsData.AlarmsDisabled.ContainsKey(alarmId))
                    {
                        if (Value.ChannelsData.AlarmsDisabled[alarmId].Contains(lapNumber))
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool ContainsLap(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return false;
                }

                return Value.ChannelsData.ContainsLap(lapNumber);
            }
        }

        public bool ContainsAtLeastOneLap()
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return false;
                }

                return Value.ChannelsData.Items.Count > 0;
            }
        }

        public bool ContainsRun(int runNumber)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return false;
                }

                return Value.ChannelsData.ContainsRun(runNumber);
            }
        }

        /// <summary>
        /// Returns the Clone() result of the stored item rather than the item itself. It returns
        /// null for an unknown lap key.
        /// </summary>
        public ReportDataItem? GetLapValue(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null 
                    && Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    return (ReportDataItem)Value.ChannelsData.Items[lapNumber].Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// This is the lap-wide flag, separate from the per-channel ValuesUsed. GetChannelData
        /// needs both to be true.
        /// </summary>
        public void SetLapUsed(int lapNumber, bool isUsed)
        {
            lock (Lock)
            {
                if (Value is not null
                    && Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    Value.ChannelsData.Items[lapNumber].IsUsed = isUsed;
                }
            }
        }

        public void SetRunUsed(int runNumber, bool isUsed)
        {
            lock (Lock)
            {
                // The run's laps are collected as AbsoluteLap values and then looked up as Items
                // keys by SetLapUsed. Laps whose two numbers differ are skipped there.
                foreach(var item in GetLapNumberForRun(runNumber))
                {
                    SetLapUsed(item, isUsed);
                }
            }
        }

        public void SetAllRunUsed(bool isUsed)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                foreach (var item in Value.ChannelsData.Items.Values)
                {
                    item.IsUsed = isUsed;
                }
            }
        }

        /// <summary>
        /// The properties are applied under the lock, and the save starts only after the lock is
        /// released. When no session is loaded the method returns early and nothing is saved.
        /// </summary>
        public void SetProperties(SessionData data, bool writeSynchrone = false)
        {
            lock (Lock)
            { 
                if (Value is null)
                {
                    return;
                }
                Value.SetProperties(data);
            }
            if (writeSynchrone)
            {
                Write();
            }
            else
            { 
                WriteAsynchrone();
            }
        }

        /// <summary>
        /// Runs without taking Lock. It returns false when no session is loaded, when the last
        /// operation failed, or when the channel data reports errors. Each error is logged, then
        /// one modal warning naming FilePath is shown.
        /// </summary>
        public bool CheckConsitency()
        {
            if (Value is not null && !IsLastFailure)
            {
                var errors = Value.ChannelsData.CheckConsitensy();
                if (errors.Count > 0)
                {
                    foreach (var msg in errors)
                    {
                        Logger.Warn(msg);
                    }
                    MessageHelper.ShowMessageBox(ResManagerSession.String_CheckConsitency_Label + FilePath + ResManagerSession.String_CheckConsitency_Label2, ResManagerSession.String_DrawingDataError_Titre,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// An unknown lap gives TimeSpan.Zero, which a caller cannot tell apart from a real zero
        /// lap time.
        /// </summary>
        public TimeSpan GetTime(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null && Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    return Value.ChannelsData.Items[lapNumber].Time;
                }
            }
            return TimeSpan.Zero;
        }

        public string? GetComment(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null && Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    return Value.ChannelsData.Items[lapNumber].Comment;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns string.Empty for an unknown lap, so an empty tag and a missing lap look the
        /// same.
        /// </summary>
        public string GetLapTag(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null && Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    return (string)Value.ChannelsData.Items[lapNumber].Tag.Clone();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Saving happens even when the lap key is not found, though not when no session is loaded.
        /// A null tag throws in Clone when the lap exists.
        /// </summary>
        public void SetLapTag(int lapNumber, string tag, bool writeSynchrone = false)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    Value.ChannelsData.Items[lapNumber].Tag = (string)tag.Clone();
                }
            }
            if (writeSynchrone)
            {
                Write();
            }
            else
            {
                WriteAsynchrone();
            }
        }

        public string GetChannelTag(int lapNumber, string channelName)
        {
            lock (Lock)
            {
                if (Value is not null && Value.ChannelsData.Items.ContainsKey(lapNumber)
                    && Value.ChannelsData.Items[lapNumber].TagsByChannel.ContainsKey(channelName))
                {
                    return (string)Value.ChannelsData.Items[lapNumber].TagsByChannel[channelName].Clone();
                }
            }
            return string.Empty;
        }

        public void SetChannelTag(int lapNumber, string channelName, string tag, bool writeSynchrone = false)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                if (Value.ChannelsData.Items.ContainsKey(lapNumber))
                {
                    var item = Value.ChannelsData.Items[lapNumber];
                    // Remove then Add replaces an existing tag; Add alone would throw on a
                    // duplicate channel key.
                    if (item.TagsByChannel.ContainsKey(channelName))
                    {
                        item.TagsByChannel.Remove(channelName);
                    }
                    item.TagsByChannel.Add(channelName, tag);
                }
            }
            if (writeSynchrone)
            {
                Write();
            }
            else
            {
                WriteAsynchrone();
            }
        }

        /// <summary>
        /// Builds one dotted label per lap: the lap tag first, then the tag of each listed channel
        /// that has one, in the order of channelNames. Example: lap tag "wet" with A="x", no B and
        /// C="z" gives "wet.x.z". Laps with no tag at all are left out.
        /// </summary>
        public IEnumerable<KeyValuePair<int, string>> GetAllTags(IEnumerable<string> channelNames)
        {
            var result = new Dictionary<int, string>();
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items)
                    {
                        var tag = string.Empty;
                        if (!string.IsNullOrEmpty(item.Value.Tag))
                        {
                            tag = item.Value.Tag;
                        }
                        foreach (var name in channelNames)
                        {
                            if (item.Value.TagsByChannel.ContainsKey(name))
                            {
                                // The separator is added only after something is already in the
                                // string, so labels never start with a dot.
                                if (tag != string.Empty)
                                {
                                    tag += ".";
                                }
                                tag += item.Value.TagsByChannel[name];
                            }
                        }
                        if (!string.IsNullOrEmpty(tag))
                        {
                            result.Add(item.Key, tag);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lists only lap-wide tags. Whitespace-only tags are excluded here, while GetAllTags keeps
        /// them because it tests only IsNullOrEmpty.
        /// </summary>
        public IEnumerable<KeyValuePair<int, string>> GetSessionTags()
        {
            var result = new Dictionary<int, string>();
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items.Where(it => !string.IsNullOrWhiteSpace(it.Value.Tag)))
                    {
                        result.Add(item.Key, item.Value.Tag);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Like GetAllTags, but a lap appears only if at least one listed channel has a tag. The
        /// lap tag is then put in front, so a lap with only "wet" is left out here but included by
        /// GetAllTags.
        /// </summary>
        public IEnumerable<KeyValuePair<int, string>> GetChannelsTags(IEnumerable<string> channelNames)
        {
            var result = new Dictionary<int, string>();
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items)
                    {
                        var tag = string.Empty;
                        foreach (var name in channelNames)
                        {
                            if (item.Value.TagsByChannel.ContainsKey(name))
                            {
                                if (tag != string.Empty)
                                {
                                    tag += ".";
                                }
                                tag += item.Value.TagsByChannel[name];
                            }
                        }
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (!string.IsNullOrEmpty(item.Value.Tag))
                            {
                                tag = item.Value.Tag + "." + tag;
                            }
                            result.Add(item.Key, tag);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs with SetAllLapIsUsed to save and restore the lap-wide flags, keyed by Items key.
        /// </summary>
        public IEnumerable<KeyValuePair<int, bool>> GetAllLapIsUsed()
        {
            var result = new Dictionary<int, bool>();
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items)
                    {
                        result.Add(item.Key, item.Value.IsUsed);
                    }
                }
            }
            return result;
        }

        public void SetAllLapIsUsed(IEnumerable<KeyValuePair<int, bool>> lapsIsUsed)
        {
            lock (Lock)
            {
                if (Value is null)
                {
                    return;
                }

                // Keys that are not in Items are filtered out first, so the indexer below cannot
                // throw. If a key is repeated, the last pair wins.
                foreach (var item in lapsIsUsed.Where(IfKeyValuePairContains))
                {
                    Value.ChannelsData.Items[item.Key].IsUsed = item.Value;
                }
            }
        }

        /// <summary>
        /// Looks up a lap by AbsoluteLap rather than by key, scanning all laps, and returns its
        /// LapInRun. It returns -1 when no lap matches or no session is loaded.
        /// </summary>
        public int GetRelativeLapNumber(int lapNumber)
        {
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items)
                    {
                        if (item.Value.AbsoluteLap == lapNumber)
                        {
                            return item.Value.LapInRun;
                        }
                    }
                }
            }
            return -1;
        }

        public int GetSessionLengthAsLaps()
        {
            lock (Lock)
            {
                if (Value != null)
                {
                    return Value.ChannelsData.Items.Values.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Treats the channel as time of day in fractions of a day and returns the span between its
        /// smallest and largest finite values across all laps, used or not. Example: 0.5 and 0.625
        /// give 0.125 days, which is 3 hours.
        /// </summary>
        public TimeSpan? GetSessionLengthAsTime(string timeOfTheDayChannelName)
        {
            lock (Lock)
            {
                if (Value is not null && !string.IsNullOrEmpty(timeOfTheDayChannelName))
                {
                    var min = Double.MaxValue;
                    var max = Double.MinValue;
                    var index = Value.ChannelsData.GetChannelIndex(timeOfTheDayChannelName);
                    // An unknown channel gives a negative index, so no value is read; min stays at
                    // MaxValue and the check below returns null.
                    if (index >= 0)
                    {
                        foreach (var item in Value.ChannelsData.Items.Values)
                        {
                            var val = item.Values[index];
                            if (!Double.IsNaN(val) && !Double.IsInfinity(val))
                            {
                                if (val < min)
                                {
                                    min = val;
                                }
                                if (val > max)
                                {
                                    max = val;
                                }
                            }
                        }
                    }
                    // The check is true as soon as one finite value was seen; a single value gives
                    // a zero span.
                    if (min < Double.MaxValue && max > Double.MinValue)
                    {
                        return TimeSpan.FromDays(max - min);
                    }
                }
            }
            return null;
        }

        public int GetFirstLapNumber()
        {
            lock (Lock)
            {
                if (Value != null)
                {
                    // An empty session gives 0, so a real lap numbered 0 cannot be told apart from
                    // no laps at all.
                    return Value.ChannelsData.Items.Values.OrderBy(it => it.AbsoluteLap).FirstOrDefault()?.AbsoluteLap ?? 0;
                }
            }
            return 0;
        }

        public int GetLastLapNumber()
        {
            lock (Lock)
            {
                if(Value != null)
                {
                    return Value.ChannelsData.Items.Values.OrderBy(it => it.AbsoluteLap).LastOrDefault()?.AbsoluteLap ?? 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// The stored value is converted as a fraction of a day. For example, 0.5 gives 12:00:00.
        /// It returns null for an unknown channel or lap key, or for a non-finite value.
        /// </summary>
        public TimeSpan? GetLapTimeOfTheDay(int lapNumber, string timeOfTheDayChannelName)
        {
            lock (Lock)
            {
                if (Value is not null && !string.IsNullOrEmpty(timeOfTheDayChannelName))
                {
                    var index = Value.ChannelsData.GetChannelIndex(timeOfTheDayChannelName);
                    if (index >= 0 && Value.ChannelsData.Items.ContainsKey(lapNumber))
                    {
                        var val = Value.ChannelsData.Items[lapNumber].Values[index];
                        if (!Double.IsNaN(val) && !Double.IsInfinity(val))
                        {
                            return TimeSpan.FromDays(val);
                        }
                    }
                }
            }
            return null;
        }

        private static bool IfOutThisWindow(double X, double Y, double minX, double minY, double maxX, double maxY)
        {
            // Strict comparisons make this the exact complement of IfInThisWindow, so a point on
            // an edge counts as inside.
            return X < minX || maxX < X
                || Y < minY || maxY < Y;
        }

        private static bool IfInThisWindow(double X, double Y, double minX, double minY, double maxX, double maxY)
        {
            return minX <= X && X <= maxX
                && minY <= Y && Y <= maxY;
        }

        /// <summary>
        /// Called from EnableRun and DisableRun while they already hold Lock; the lock here and in
        /// EnableLap and DisableLap is re-entered.
        /// </summary>
        private void PerformOnRun(Guid alarmId, int runNumber, bool enable)
        {
            lock (Lock)
            {
                foreach (var lapNumber in GetLapNumberForRun(runNumber))
                {
                    if (enable)
                    {
                        EnableLap(alarmId, lapNumber);
                    }
                    else
                    {
                        DisableLap(alarmId, lapNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the AbsoluteLap of every lap in the run in Items enumeration order. It returns
        /// an empty list when no session is loaded or no lap matches.
        /// </summary>
        private List<int> GetLapNumberForRun(int runNumber)
        {
            var result = new List<int>();
            lock (Lock)
            {
                if (Value is not null)
                {
                    foreach (var item in Value.ChannelsData.Items)
                    {
                        if (item.Value.AbsoluteRun == runNumber)
                        {
                            result.Add(item.Value.AbsoluteLap);
                        }
                    }
                }
            }
            return result;
        }

        private bool IfKeyValuePairContains(KeyValuePair<int, bool> item)
        {
            // The null-forgiving operator is only sound because SetAllLapIsUsed returns before
            // filtering when no session is loaded.
            return Value!.ChannelsData.Items.ContainsKey(item.Key);
        }
    }
}
