/*
 * Edits the project's per-channel lap exclusion filters through a grid. The LapFilters object read
 * from SrvProject.LapFilterMng is flattened into a ten-column DataTable: a virtual all-channels
 * row holding the global flags, then one row per filter in the current sort order. The view edits
 * the table in place, and SaveAllData copies the cells back into the same LapFilters object. Only
 * the save handler pushes that object to LapFilterMng and broadcasts a recompute.
 */
using Atom.Mvp;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using System.Data;
using System.Linq;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace LapMonitor.Presenters
{
    /// <summary>
    /// Présenteur pour la vue de sélection des tours
    /// </summary>
    public sealed class PresenterLapFilter : PresenterApp<IViews.IViewLapFilter>, IViews.IPresenterLapFilter
    {
        readonly DataTable m_DataTable;
        /// <summary>
        /// Replaced when channels are updated; otherwise SaveAllData changes this same object, and
        /// the save handler hands it back to LapFilterMng.
        /// </summary>
        LapFilters m_LapFilters;

        /// <summary>
        /// Column index and direction passed to LapFilterComparer; they persist across Refresh
        /// calls, so a rebuild keeps the user's sort.
        /// </summary>
        int m_CurrentSortIndex;
        SortOrder m_CurrentSortOrder;
        

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="view">La vue à associer à ce présenteur</param>
        public PresenterLapFilter(IViews.IViewLapFilter view) : base(view)
        {
            // Checked before any field is set up, so without the Filters permission the presenter
            // is never built and the exception key reaches the caller.
            if (!LicenseInformation.Instance.GetPermission(StaticData.LapMonitorPermissions.Filters))
            {
                throw new Exception("_E_NOLICENSE");
            }

            m_DataTable = new DataTable();

            // The order of these ten columns fixes the indices 0 to 9 used by Refresh,
            // SaveAllData, View_ExcludeAll and LapFilterComparer; inserting a column shifts all of
            // them.
            m_DataTable.Columns.Add("_LV_CH_NAME", typeof(string));
            // In Refresh and SaveAllData, column 1 holds the In flags and column 2 the Out flags.
            m_DataTable.Columns.Add("_M_INRANGE", typeof(bool));
            m_DataTable.Columns.Add("_M_OUTRANGE", typeof(bool));
            m_DataTable.Columns.Add("_T_TESTUSED", typeof(bool));
            m_DataTable.Columns.Add("_T_TIMEUSED", typeof(bool));
            m_DataTable.Columns.Add("_T_VALUEUSED", typeof(bool));
            m_DataTable.Columns.Add("_T_MINVALUE", typeof(double));
            m_DataTable.Columns.Add("_T_MAXVALUE", typeof(double));
            m_DataTable.Columns.Add("_LV_REJECTED", typeof(string));
            m_DataTable.Columns.Add("_C_OPPOSITE", typeof(bool));

            m_LapFilters = SrvProject.LapFilterMng.GetValue();

            m_CurrentSortIndex = 0;
            m_CurrentSortOrder = SortOrder.Ascending;

            View.ExcludeAll += View_ExcludeAll;
            View.SaveData += View_SaveData;
            View.UpdateChannels += View_UpdateChannels;
            View.SortData += View_SortData;

            Refresh();
        }

        /// <inheritdoc />
        public override void Refresh()
        {
            // Clear drops every row, including the virtual row, so any grid edit not yet copied by
            // SaveAllData is lost.
            m_DataTable.Clear();

            // Add virtual row containing --> All Channels <--

            DataRow dataRow = m_DataTable.NewRow();
            dataRow[0] = "_M_ALLCHANNELS";
            dataRow[1] = m_LapFilters.ExcludeAllIn;
            dataRow[2] = m_LapFilters.ExcludeAllOut;
            dataRow[3] = m_LapFilters.ExcludeAllTest;
            dataRow[4] = m_LapFilters.ExcludeAllTime;
            dataRow[5] = m_LapFilters.ExcludeAllValue;
            // The min and max cells (columns 6 and 7) stay DBNull on this row. A null lap list is
            // shown as an empty string, so after a save it comes back as an empty string rather
            // than null.
            dataRow[8] = m_LapFilters.ExcludeAllLaps ?? String.Empty;
            dataRow[9] = m_LapFilters.OppositeAll;

            m_DataTable.Rows.Add(dataRow);

            View.MinTime = m_LapFilters.MinTime;
            View.MaxTime = m_LapFilters.MaxTime;

            foreach (KeyValuePair<string, LapFilterItem> item in
                     m_LapFilters.Filters.OrderBy(o => o.Value, new LapFilterComparer(m_CurrentSortIndex, m_CurrentSortOrder)))
            {
                LapFilterItem filter = item.Value;
                dataRow = m_DataTable.NewRow();

                dataRow[0] = filter.ChannelName;
                // Each flag is ORed with the global one: with ExcludeAllIn true, every channel row
                // shows In as checked, and SaveAllData will then store true in that channel's own
                // ExcludeIn.
                dataRow[1] = m_LapFilters.ExcludeAllIn || filter.ExcludeIn;
                dataRow[2] = m_LapFilters.ExcludeAllOut || filter.ExcludeOut;
                dataRow[3] = m_LapFilters.ExcludeAllTest || filter.ExcludeTest;
                dataRow[4] = m_LapFilters.ExcludeAllTime || filter.ExcludeTime;
                dataRow[5] = m_LapFilters.ExcludeAllValue || filter.ExcludeValue;
                dataRow[6] = filter.MinValue;
                dataRow[7] = filter.Maxvalue;
                dataRow[8] = filter.ExcludeLaps ?? String.Empty;
                dataRow[9] = m_LapFilters.OppositeAll || filter.Opposite;

                m_DataTable.Rows.Add(dataRow);
            }

            View.SetDataTable(m_DataTable, m_CurrentSortIndex, m_CurrentSortOrder);
        }

        void View_ExcludeAll(object sender, Atom.Core.EventArguments.EventArgsTwoParameters<IViews.ExcludedLapType, bool> e)
        {
            // Maps the exclusion type to its grid column (In 1, Out 2, Test 3, Time 4) and only
            // sets that column's mode in the view. The model changes later, when SaveAllData reads
            // the cells; any other type does nothing.
            switch (e.FirstArg)
            {
                case ExcludedLapType.InRange:
                    View.SetColumnMode(1, e.SecondArg);
                    break;

                case ExcludedLapType.OutOfRange:
                    View.SetColumnMode(2, e.SecondArg);
                    break;

                case ExcludedLapType.Test:
                    View.SetColumnMode(3, e.SecondArg);
                    break;

                case ExcludedLapType.TimeOutOfBound:
                    View.SetColumnMode(4, e.SecondArg);
                    break;
            }
        }

        void View_SaveData(object sender, EventArgs e)
        {
            // The grid is copied into m_LapFilters first so that SetValue stores the edited
            // object; the recompute message carries null arguments.
            SaveAllData();
            SrvProject.LapFilterMng.SetValue(m_LapFilters);

            SendMvpMsg(Macros.ReComputeMsg, null);
        }

        void View_UpdateChannels(object sender, EventArgs e)
        {
            // The filters are reloaded after cleaning and the table is rebuilt without calling
            // SaveAllData, so grid edits not yet saved are discarded.
            SrvProject.CleanLapFilters();
            m_LapFilters = SrvProject.LapFilterMng.GetValue();
            Refresh();
        }

        void View_SortData(object sender, Atom.Core.EventArguments.EventArgsTwoParameters<int, SortOrder> e)
        {
            m_CurrentSortIndex = e.FirstArg;
            m_CurrentSortOrder = e.SecondArg;

            // Saving before Refresh keeps unsaved edits, because Refresh clears the table and
            // rebuilds it from m_LapFilters in the new order.
            SaveAllData();
            Refresh();
        }

        void SaveAllData()
        {
            // Row 0 is the virtual all-channels row written by Refresh; the bool casts need these
            // cells to hold bool values, not DBNull.
            m_LapFilters.ExcludeAllIn = (bool)m_DataTable.Rows[0][1];
            m_LapFilters.ExcludeAllOut = (bool)m_DataTable.Rows[0][2];
            m_LapFilters.ExcludeAllTime = (bool)m_DataTable.Rows[0][4];
            m_LapFilters.ExcludeAllTest = (bool)m_DataTable.Rows[0][3];
            m_LapFilters.ExcludeAllValue = (bool)m_DataTable.Rows[0][5];
            m_LapFilters.ExcludeAllLaps = m_DataTable.Rows[0][8] == DBNull.Value ? null : (string)m_DataTable.Rows[0][8];
            m_LapFilters.OppositeAll = (bool)m_DataTable.Rows[0][9];
            m_LapFilters.MinTime = View.MinTime;
            m_LapFilters.MaxTime = View.MaxTime;

            // Starts at 1 to skip the virtual row. Each remaining row is matched back to its
            // filter by channel name, so every channel name in the grid must belong to a filter in
            // Filters.
            for (int i = 1; i < m_DataTable.Rows.Count; i++)
            {
                string chanName = (string)m_DataTable.Rows[i][0];

                LapFilterItem filter = m_LapFilters.Filters.FirstOrDefault(oo => oo.Value.ChannelName == chanName).Value;
                filter.ExcludeIn = (bool)m_DataTable.Rows[i][1];
                filter.ExcludeOut = (bool)m_DataTable.Rows[i][2];
                filter.ExcludeTest = (bool)m_DataTable.Rows[i][3];
                filter.ExcludeTime = (bool)m_DataTable.Rows[i][4];
                filter.ExcludeValue = (bool)m_DataTable.Rows[i][5];
                // A min or max cell that is DBNull keeps the filter's previous value.
                if (m_DataTable.Rows[i][6] != DBNull.Value)
                    filter.MinValue = (double)m_DataTable.Rows[i][6];
                if (m_DataTable.Rows[i][7] != DBNull.Value)
                    filter.Maxvalue = (double)m_DataTable.Rows[i][7];
                // A DBNull lap cell becomes null; an empty string written by Refresh stays an
                // empty string.
                filter.ExcludeLaps = m_DataTable.Rows[i][8] == DBNull.Value ? null : (string)m_DataTable.Rows[i][8];
                filter.Opposite = (bool)m_DataTable.Rows[i][9];
            }
        }

        /// <summary>
        /// Comparateur des filtres selon la colonne de tri
        /// </summary>
        sealed class LapFilterComparer : IComparer<LapFilterItem>
        {
            readonly int m_SortIndex;
            readonly SortOrder m_SortOrder;

            public LapFilterComparer(int sortIndex, SortOrder sortOrder)
            {
                m_SortIndex = sortIndex;
                m_SortOrder = sortOrder;
            }

            /// <summary>
            /// Sorts only on column 0 (channel name, case-insensitive), columns 6 and 7 (numeric)
            /// and column 8 (ordinal). Any other index returns 0, and because OrderBy is stable the
            /// filters then keep their dictionary enumeration order. For descending order the sign
            /// is flipped: "b" against "A" compares positive, so ascending puts A first and
            /// descending puts b first.
            /// </summary>
            public int Compare(LapFilterItem x, LapFilterItem y)
            {
                int result = 0;

                switch (m_SortIndex)
                {
                    case 0:
                        result = String.Compare(x.ChannelName, y.ChannelName, StringComparison.InvariantCultureIgnoreCase);
                        break;

                    case 6:
                        result = x.MinValue.CompareTo(y.MinValue);
                        break;

                    case 7:
                        result = x.Maxvalue.CompareTo(y.Maxvalue);
                        break;

                    case 8:
                        result = String.Compare(x.ExcludeLaps, y.ExcludeLaps, StringComparison.Ordinal);
                        break;
                }

                if (m_SortOrder != SortOrder.Ascending)
                {
                    return result * -1;
                }

                return result;
            }
        }
    }
}
