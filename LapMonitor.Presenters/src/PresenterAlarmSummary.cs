/*
 * Builds a DataTable of every alarm in the tree that is not a group, for the summary view, and
 * writes the user's edits back to the alarms. Refresh reads the read-only flag and the alarm sets,
 * MakeTable lays out five fixed columns then one column per set and setting, and AddRows fills it
 * by walking the tree. When the view raises SaveData, OnSaveData copies each modified row onto its
 * alarm through reflection, moving the column index in the same set-then-setting order used to
 * fill it. The sort column and order outlive each refresh and are re-sent with every table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using Atom.Mvp;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// Presenter of the channels summary: one row per alarm (its folder, id, name and channels),
    /// then, for each alarm set, the alarm's settings in that set.
    /// The edited table is written back to the alarms on save. Editing needs the alarm
    /// configuration licence permission; without it, or on a read-only project, the table is
    /// read-only and a save writes nothing.
    /// </summary>
    public sealed class PresenterAlarmSummary : PresenterApp<IViewAlarmSummary>, IPresenterAlarmSummary
    {
        /// <summary>
        /// The settings of an alarm set shown per set, in AlarmBase's order: every setting but the
        /// zone ones (AlarmSummaryColumn.ColumnsCountPerAlarmSet of them).
        /// </summary>
        private static readonly PropertyInfo[] SetProperties = typeof(AlarmBase)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.DeclaringType == typeof(AlarmBase) && p.CanWrite && p.Name.EndsWith("Base", StringComparison.Ordinal) && !p.Name.StartsWith("Zone", StringComparison.Ordinal))
            .OrderBy(p => p.MetadataToken)
            .Take((int)AlarmSummaryColumn.ColumnsCountPerAlarmSet)
            .ToArray();

        /// <summary>
        /// The table last shown; its row states record what the user changed since the last
        /// AcceptChanges, which is all OnSaveData looks at.
        /// </summary>
        private DataTable _data;
        /// <summary>
        /// Set names captured at Refresh; the set columns and the column counter in AddRows and
        /// OnSaveData all follow this order, so it must not change between building the table and
        /// saving it.
        /// </summary>
        private List<string> _alarmSets = new List<string>();
        /// <summary>
        /// Sorting starts on the Folder column, ascending; OnSortData updates both fields and they
        /// survive Refresh, so a rebuilt table keeps the user's sort.
        /// </summary>
        private int _sortColumnIndex = (int)AlarmSummaryColumn.Folder;
        private SortOrder _sortOrder = SortOrder.Ascending;
        /// <summary>
        /// Read again at each Refresh; it makes the view's table read-only and makes OnSaveData
        /// return at once.
        /// </summary>
        private bool _isReadOnly;

        public PresenterAlarmSummary(IViewAlarmSummary view)
            : base(view)
        {
            // Attached once here and detached in Dispose.
            View.SaveData += OnSaveData;
            View.SortData += OnSortData;
        }

        public override void Refresh()
        {
            _isReadOnly = SrvProject.ProjectMng.IsReadOnly;
            _alarmSets = SrvAlarm.GetAlarmSets();
            View.SetAlarmSets(_alarmSets.ToArray());
            // The channel list given to the view is the one of the root of the alarm tree.
            View.SetChannels(SrvAlarm.GetChannelsName(SrvAlarm.AlarmsTree.Id));
            // The table is rebuilt from scratch, so edits not yet saved in the old table are
            // dropped.
            _data = MakeTable();
            View.SetDataTable(_data, _sortColumnIndex, _sortOrder, _isReadOnly);
        }

        protected override void Dispose(bool disposing)
        {
            if (View != null)
            {
                View.SaveData -= OnSaveData;
                View.SortData -= OnSortData;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Name of the table column of a setting in a set.
        /// </summary>
        public static string GetSetColumnName(string alarmSet, string setting)
        {
            // Example: set "Race" and setting "Limit" give the column name "Race|Limit".
            return alarmSet + "|" + setting;
        }

        /// <summary>
        /// Rows are indexed by (int)AlarmSummaryColumn, so the fixed columns must be added in the
        /// order of those values and FirstSetColumn must equal their count. With two sets and N
        /// settings the table has 5 + 2N columns.
        /// </summary>
        private DataTable MakeTable()
        {
            var table = new DataTable("AlarmSummary");
            table.Columns.Add(AlarmSummaryColumn.Folder.ToString(), typeof(string));
            table.Columns.Add(AlarmSummaryColumn.Guid.ToString(), typeof(Guid));
            table.Columns.Add(AlarmSummaryColumn.Name.ToString(), typeof(string));
            table.Columns.Add(AlarmSummaryColumn.ChannelName.ToString(), typeof(string));
            table.Columns.Add(AlarmSummaryColumn.ChannelXName.ToString(), typeof(string));
            foreach (var alarmSet in _alarmSets)
            {
                foreach (var property in SetProperties)
                {
                    // A property named XBase in set S becomes the column S|X, typed as the
                    // property itself so an edited cell holds a value of the property's type.
                    table.Columns.Add(GetSetColumnName(alarmSet, property.Name.Substring(0, property.Name.Length - "Base".Length)), property.PropertyType);
                }
            }

            // The root folder is the empty string, so alarms directly under the root have no
            // folder.
            AddRows(table, SrvAlarm.AlarmsTree, string.Empty);
            // Accepting after filling leaves every row Unchanged, so only rows the user edits
            // become Modified and get saved.
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// Recurses into groups and builds the folder as a slash-separated path of group names, so
        /// group B inside group A gives "A/B"; groups get no row of their own, and a null group or
        /// item list adds nothing.
        /// </summary>
        private void AddRows(DataTable table, Alarm group, string folder)
        {
            if (group?.Items == null)
            {
                return;
            }

            foreach (var alarm in group.Items)
            {
                if (alarm.IsGroup)
                {
                    AddRows(table, alarm, string.IsNullOrEmpty(folder) ? alarm.Name : folder + "/" + alarm.Name);
                    continue;
                }

                var row = table.NewRow();
                row[(int)AlarmSummaryColumn.Folder] = folder;
                row[(int)AlarmSummaryColumn.Guid] = alarm.Id;
                // A null name or channel shows as an empty string; if the row is edited and saved,
                // the alarm gets the empty string back.
                row[(int)AlarmSummaryColumn.Name] = alarm.Name ?? string.Empty;
                row[(int)AlarmSummaryColumn.ChannelName] = alarm.ChannelName ?? string.Empty;
                row[(int)AlarmSummaryColumn.ChannelXName] = alarm.ChannelNameX ?? string.Empty;
                // Set cells start at FirstSetColumn and advance one per setting, set after set;
                // every cell of a set the alarm has no copy in is DBNull.
                var column = (int)AlarmSummaryColumn.FirstSetColumn;
                foreach (var alarmSet in _alarmSets)
                {
                    var settings = GetAlarmSet(alarm, alarmSet);
                    foreach (var property in SetProperties)
                    {
                        row[column++] = settings != null ? property.GetValue(settings) : DBNull.Value;
                    }
                }
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// The settings of the alarm in the set: the base set is the alarm's own, another set is
        /// the alarm's copy under that name, if it has one.
        /// </summary>
        private AlarmBase GetAlarmSet(Alarm alarm, string alarmSet)
        {
            // A null result makes AddRows show DBNull for that set and OnSaveData skip its cells.
            if (SrvAlarm.IsMainAlarmSet(alarmSet))
            {
                return alarm;
            }

            return alarm.AlarmSets != null && alarm.AlarmSets.TryGetValue(alarmSet, out var settings) ? settings : null;
        }

        /// <summary>
        /// Copies each modified row onto its alarm: name and channel fields first, then every set
        /// cell that is not DBNull onto the matching settings object, and finally stores the alarm
        /// through SetAlarmValue without a synchronous write. Rows whose alarm can no longer be
        /// found are skipped.
        /// </summary>
        private void OnSaveData(object sender, EventArgs e)
        {
            if (_isReadOnly || _data == null)
            {
                return;
            }

            foreach (DataRow row in _data.Rows)
            {
                if (row.RowState != DataRowState.Modified)
                {
                    continue;
                }

                var alarm = SrvAlarm.GetAlarm((Guid)row[(int)AlarmSummaryColumn.Guid]);
                if (alarm == null)
                {
                    continue;
                }

                // as string turns a DBNull cell into null.
                alarm.Name = row[(int)AlarmSummaryColumn.Name] as string;
                alarm.ChannelName = row[(int)AlarmSummaryColumn.ChannelName] as string;
                alarm.ChannelNameX = row[(int)AlarmSummaryColumn.ChannelXName] as string;
                var column = (int)AlarmSummaryColumn.FirstSetColumn;
                foreach (var alarmSet in _alarmSets)
                {
                    var settings = GetAlarmSet(alarm, alarmSet);
                    foreach (var property in SetProperties)
                    {
                        // The counter advances even when the set is missing or the cell is DBNull,
                        // so later cells stay aligned with their settings exactly as AddRows laid
                        // them out.
                        var value = row[column++];
                        if (settings != null && value != DBNull.Value)
                        {
                            property.SetValue(settings, value);
                        }
                    }
                }

                SrvAlarm.SetAlarmValue(alarm, false);
            }

            // All rows go back to Unchanged so a second save does not write them again; rows
            // skipped for a missing alarm are cleared as well.
            _data.AcceptChanges();
        }

        /// <summary>
        /// Before the first Refresh there is no table, so the new sort is only stored and applied
        /// when one is built.
        /// </summary>
        private void OnSortData(object sender, EventArgsTwoParameters<int, SortOrder> e)
        {
            _sortColumnIndex = e.FirstArg;
            _sortOrder = e.SecondArg;
            if (_data != null)
            {
                View.SetDataTable(_data, _sortColumnIndex, _sortOrder, _isReadOnly);
            }
        }
    }
}
