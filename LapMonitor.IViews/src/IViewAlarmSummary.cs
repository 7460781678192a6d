/*
 * Alarm summary grid. The presenter sets a DataTable with its sort column, sort order and
 * read-only flag, plus the alarm sets and channels; the view raises SaveData, and SortData with a
 * column index and SortOrder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Atom.Core.EventArguments;
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewAlarmSummary : IView, IDialogService
{
    event EventHandler SaveData;

    event EventHandler<EventArgsTwoParameters<int, SortOrder>> SortData;

    void SetDataTable(DataTable data, int sortColumnIndex, SortOrder sortOrder, bool isReadOnly);

    void SetAlarmSets(string[] alarmSets);

    void SetChannels(List<string> channels);
}
