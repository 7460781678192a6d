/*
 * Alarm tree window the presenter drives: layout names by id, tree refresh and selection, the
 * alarm set list, read-only mode, and BeginUpdate and EndUpdate for batched changes.
 */
using System;
using System.Collections.Generic;

using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewAlarm : IView, IDialogService
{
    Dictionary<Guid, string> ListLayoutDisplayName { set; }

    void RefreshAllTree();

    void SelectAlarm(Guid id);

    void SetAlarmSets(List<string> sets);

    void SelectAlarmSet(string name);

    void SetReadOnly(bool readOnly);

    void EnableRemoveAlarmSet(bool enable);

    void BeginUpdate();

    void EndUpdate();
}
