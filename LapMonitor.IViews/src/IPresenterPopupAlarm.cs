/*
 * Popup alarm commands: navigate to one alarm, or commit a list of alarms by id.
 */
using System;
using System.Collections.Generic;

using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterPopupAlarm : IPresenter
{
    void ViewAskNavigate(Guid idAlarm);

    void CommitAlarms(List<Guid> alarmIds);
}
