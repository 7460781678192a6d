using System;
using Atom.Mvp;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// Presenter of the channel properties panel: it shows the alarm selected in the alarm tree and
    /// saves it after each edit. Editing needs the alarm configuration licence permission; without
    /// it, or on a read-only project, the panel only shows the values.
    /// </summary>
    public sealed class PresenterAlarmProperties : PresenterApp<IViewAlarmProperties>, IPresenterAlarmProperties
    {
        /// <summary>
        /// The alarm on screen, the model's own object, which the grid edits in place.
        /// </summary>
        private Alarm _currentAlarm;

        public PresenterAlarmProperties(IViewAlarmProperties view)
            : base(view)
        {
            SubscribeMvpMsg(LabelMvpMsg.SelectedAlarmChanged, MsgPriority.Normal);
            SubscribeMvpMsg(MvpMessages.RefreshView, MsgPriority.Normal);
            SubscribeMvpMsg(MvpMessages.RefreshOnlySelectedItemView, MsgPriority.Normal);
        }

        public override void Refresh()
        {
            View.SetReadOnly(SrvProject.ProjectMng.IsReadOnly);
            ShowAlarm(SrvAlarm.SelectedAlarmId);
        }

        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                switch (message)
                {
                    case LabelMvpMsg.SelectedAlarmChanged:
                        ShowAlarm(args is Guid id ? id : SrvAlarm.SelectedAlarmId);
                        break;
                    case MvpMessages.RefreshView:
                        ShowAlarm(SrvAlarm.SelectedAlarmId);
                        break;
                    case MvpMessages.RefreshOnlySelectedItemView:
                        // Only a change of the alarm on screen redraws it.
                        if (args is Guid changedId && _currentAlarm != null && changedId == _currentAlarm.Id)
                        {
                            ShowAlarm(changedId);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Warn("[PresenterAlarmProperties.OnMvpMsgreceived] Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Writes the alarm on screen, as the grid left it, to the alarm file.
        /// </summary>
        public void SaveCurrentAlarmValue()
        {
            if (_currentAlarm != null)
            {
                SrvAlarm.SetAlarmValue(_currentAlarm, false);
            }
        }


        private void ShowAlarm(Guid alarmId)
        {
            _currentAlarm = alarmId == Guid.Empty ? null : SrvAlarm.GetAlarm(alarmId);
            View.SetAlarm(_currentAlarm);
        }
    }
}
