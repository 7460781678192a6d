/*
 * Calls the alarm view makes on its presenter: tree edits keyed by node Guid, enabling, layout
 * links, and alarm set selection, addition and removal by name. TreeDataSource is the list of
 * AlarmNode roots that the tree binds to.
 */
using System;
using System.ComponentModel;

using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterAlarm : IPresenter
{
    BindingList<AlarmNode> TreeDataSource { get; }

    void MoveAlarm(Guid alarmId, Guid parentGroupId);

    void ChangeAlarmLayoutLink(Guid alarmId, Guid layoutId);

    void TreeOnSelect(Guid alarmId);

    void CreateAlarm(Guid groupId);

    void AddAllChannels(Guid groupId);

    void NodeNameChanged(Guid id, string newName);

    void DeleteNode(Guid id);

    void AddGroup(Guid parentId);

    void ChangeAlarmEnable(Guid alarmId);

    void AlarmSetSelected(string name);

    void AddAlarmSet();

    void RemoveAlarmSet(string name);
}
