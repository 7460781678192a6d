/*
 * Lap filter grid. The presenter sets a DataTable, the sort state, time bounds and per-column
 * modes; the view raises ExcludeAll with an ExcludedLapType and a flag, plus save, channel-update
 * and sort events.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Atom.Core.EventArguments;
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewLapFilter : IView, IDialogService
{
    TimeSpan MinTime { get; set; }

    TimeSpan MaxTime { get; set; }

    event EventHandler<EventArgsTwoParameters<ExcludedLapType, bool>> ExcludeAll;

    event EventHandler SaveData;

    event EventHandler UpdateChannels;

    event EventHandler<EventArgsTwoParameters<int, SortOrder>> SortData;

    void SetDataTable(DataTable data, int sortColumnIndex, SortOrder sortOrder);

    void SetColumnMode(int column, bool value);
}
