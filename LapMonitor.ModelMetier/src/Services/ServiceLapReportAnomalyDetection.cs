/*
 * Periodically checks whether lap report data is still arriving and shows a warning in the player
 * info area when it is not. Incoming LapReportNotification messages record when a report was last
 * received and when its data last changed. An AtomTimer, gated by CheckIsUpdatable, runs
 * RefreshAction, which checks those times against the configured interval with two specifications.
 * Other messages stop, restart or re-time the timer.
 */
using Atom.Core;
using Atom.Core.Validation;
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.SpecificationPatern;
using LapMonitor.ObjectData;
using System;
using System.Threading.Tasks;

namespace LapMonitor.ModelMetier.Services;

/// <summary>
/// LapReportAnomalyDetectionService
/// </summary>
public class ServiceLapReportAnomalyDetection : Service<AppModel>, IServiceLapReportAnomalyDetection {
    #region private fields ------------------
    /// <summary>
    /// Its interval is in milliseconds, derived from the configured interval in seconds by
    /// GetTimerInterval.
    /// </summary>
    private AtomTimer MyTimer;
    /// <summary>
    /// With data read thread, this Sync class is necessary.
    /// </summary>
    private LockSyncValue<ShareInfosTrafficData> MyLastUpdatedShareInfosData;
    #endregion private fields ------------------

    /// <summary>
    /// default constructor
    /// </summary>
    public ServiceLapReportAnomalyDetection() : base() {
        // Both times start at DateTime.MinValue, so until a notification arrives the data counts
        // as long out of date.
        MyLastUpdatedShareInfosData = new LockSyncValue<ShareInfosTrafficData>();
        MyLastUpdatedShareInfosData.Value = new ShareInfosTrafficData(DateTime.MinValue, DateTime.MinValue);
        int interval = GetTimerInterval();
        MyTimer = new AtomTimer(interval, new TimerAction(RefreshAction, CheckIsUpdatable));
        SubscribeMvpMsg(nameof(AtomMvpCommands.ProjectClosed), MsgPriority.High);
        SubscribeMvpMsg(nameof(ObjectData.LapReportNotification), MsgPriority.High);
        SubscribeMvpMsg(nameof(AtomMvpCommands.AppConfigChanged), MsgPriority.High);
        SubscribeMvpMsg(nameof(AtomMvpCommands.ShareRootOrProjectNameHasChanged), MsgPriority.High);
        SubscribeMvpMsg(nameof(AtomMvpCommands.ApplicationReadyForPluggins), MsgPriority.High);
    }

    /// <summary>
    /// implementation of message receivers
    /// </summary>
    /// <param name="message"></param>
    /// <param name="args"></param>
    public override void OnMvpMsgreceived(string message, object args) {
        try {
            if (message == nameof(AtomMvpCommands.ProjectClosed)
                || message == nameof(AtomMvpCommands.ApplicationReadyForPluggins)) {
                // These two messages only stop the timer. It starts again on
                // ShareRootOrProjectNameHasChanged or on a relevant config change.
                MyTimer.Stop();
            }
            else if (message == nameof(AtomMvpCommands.AppConfigChanged)) {
                // When args is not a HasChanged value, the cast -1 sets every flag bit. The flag
                // test in CheckNewIntervalForTimer then passes, and the timer is re-timed and
                // restarted.
                CheckNewIntervalForTimer(args is AppConfig.HasChanged val ? val : unchecked((AppConfig.HasChanged)(-1)));
            }
            else if (message == nameof(ObjectData.LapReportNotification)) {
                if (!(args is LapReportNotification ln)) {
                    return;
                }

                // The last-traffic time moves to now only when the notification reports changed
                // data. Otherwise the previous LastTrafficAt is carried forward, while the first
                // time always becomes now.
                DateTime previousLastTrafficAt = ln.HasDataChanged ? DateTime.UtcNow : MyLastUpdatedShareInfosData.Value.LastTrafficAt;
                MyLastUpdatedShareInfosData.Value = new ShareInfosTrafficData(DateTime.UtcNow, previousLastTrafficAt);
            }
            else if (message == nameof(AtomMvpCommands.ShareRootOrProjectNameHasChanged)) {
                MyTimer.Start(CheckIsUpdatable);
            }
        }
        catch (Exception e) {
            Logger.Warn(GetType().Name + " error while receiving message : " + e.Message);
        }
    }

    private void CheckNewIntervalForTimer(AppConfig.HasChanged hasChanged) {
        try {
            // Nothing happens unless this flag is set, so unrelated config changes leave a running
            // or stopped timer as it is.
            if ((hasChanged & AppConfig.HasChanged.LapReportDataUpdateAnomalyDetection) == AppConfig.HasChanged.LapReportDataUpdateAnomalyDetection) {
                MyTimer.Stop();
                int tempInterval = GetTimerInterval();
                // The interval is written only when it differs. In either case the timer is
                // started again, even if it was stopped before.
                if (tempInterval != MyTimer.Interval) {
                    MyTimer.Interval = tempInterval;
                }
                MyTimer.Start(CheckIsUpdatable);
            }
        }
        catch (Exception e) {
            Logger.Warn(GetType().Name + " error while changing timer interval : " + e.Message);
        }
    }

    /// <summary>
    /// Refreshes only when the share is writable, a project path is set and detection is enabled in
    /// the config. Any exception disables the refresh for that tick.
    /// </summary>
    private bool CheckIsUpdatable() {
        try {
            AppConfig config = Mdl.MngConfig.GetValue();
            return !Mdl.MngShareInfos.IsReadOnly
                   && !string.IsNullOrWhiteSpace(Mdl.SrvProjectData.ProjectPath)
                   && config.LapReportDataUpdateAnomalyDetectionEnabled;
        }
        catch (Exception e) {
            Logger.Warn(GetType().Name + " error while check if comparison is valid : " + e.Message);
            return false;
        }
    }
    private void RefreshAction() {
        try {
            Notification notification = new Notification();
            int noUpdateIntervalInSeconds = Mdl.MngConfig.GetValue().LapReportDataUpdateAnomalyDetectionInterval;
            // Both specifications share one Notification, so whichever fails writes the message
            // shown to the user.
            bool isValid = new HasInternetConnectionSpecification(noUpdateIntervalInSeconds, notification)
                           .And(new DataIntervalUpdateSpecification(noUpdateIntervalInSeconds, notification))
                           .IsSatisfiedBy(MyLastUpdatedShareInfosData.Value);
            // A valid state yields an empty text, which is still sent to the window, so a previous
            // warning is cleared.
            string displayText = isValid ? string.Empty : notification.ErrorMessage;
            if (!string.IsNullOrEmpty(displayText)) {
                Logger.Warn(displayText);
            }
            // The window update runs on a thread-pool task, so RefreshAction does not wait for it,
            // and the catch below does not see its exceptions.
            Task.Run(() => {
                Mdl.SrvWindow.SetPlayerInfoMessage(displayText);
            });
        }
        catch (Exception e) {
            Logger.Warn(GetType().Name + " error while refresh NoSignalAlert text : " + e.Message);
        }
    }

    private int GetTimerInterval() {
        // Converts the configured seconds to milliseconds, e.g. 30 becomes 30000.
        return Mdl.MngConfig.GetValue().LapReportDataUpdateAnomalyDetectionInterval * 1000;
    }

}
