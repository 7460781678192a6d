/*
 * Alarm properties editor, fed either one alarm value or an array of them, with a read-only mode.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewAlarmProperties : IView, IDialogService
{
    void SetAlarm(object alarmValue);

    void SetAlarm(object[] tabAlarmValue);

    void SetReadOnly(bool readOnly);
}
