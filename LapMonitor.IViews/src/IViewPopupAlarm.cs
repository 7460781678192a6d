/*
 * Popup view given a list of alarm view models to display.
 */
using System.Collections.Generic;

using Atom.Mvp;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public interface IViewPopupAlarm : IView, IDialogService
{
    void SetAlarms(List<PopupAlarmViewModel> data);
}
