 
namespace LapMonitor.ObjectData
{
    /// <summary>
    /// Text labels to send a message to one or several listeners
    /// </summary>
    public static class LabelMvpMsg
    {
        /// <summary>
        /// Change session message
        /// </summary>
        public const string MainSessionLoad = "MainSessionLoad";
        /// <summary>
        /// Main session saving message
        /// </summary>
        public const string MainSessionSave = "MainSessionSave";
        /// <summary>
        /// Project load message
        /// </summary>
        public const string ProjectLoad = "ProjectLoad";
        /// <summary>
        /// Alarm Selection changed message
        /// </summary>
        public const string SelectedAlarmChanged = "SelectedAlarmChanged";
        /// <summary>
        /// Alarms information computed
        /// </summary>
        public const string AlarmsComputed = "AlarmsComputed";
        /// <summary>
        /// Alarm Changed information
        /// </summary>
        public const string AlarmChanged = "AlarmChanged";
        /// <summary>
        /// Every label's text equals its constant name, and a sender and listener only pair up when
        /// they use the same text. This value must stay exactly as spelled, or listeners using the
        /// old text stop receiving it.
        /// </summary>
        public const string PopupAlarmVisualiezedLapsChanged = "PopupAlarmVisualiezedLapsChanged";
        public const string AlarmLayoutLinkChanged = "AlarmLayoutLinkChanged";
        /// <summary>
        /// Alarm Added Message
        /// </summary>
        public const string AlarmAdded = "AlarmAdded";
        /// <summary>
        /// Alarm moved message
        /// </summary>
        public const string AlarmMoved = "AlarmMoved";
        /// <summary>
        /// Alarm removed message
        /// </summary>
        public const string AlarmRemoved = "AlarmRemoved";
        /// <summary>
        /// Alarm lap disabled changed message
        /// </summary>
        public const string AlarmLapDisabledChanged = "AlarmLapDisabledChanged";
        /// <summary>
        /// Channelized lap disabled changed message
        /// </summary>
        public const string ChannelLapDisableChanged = "ChannelLapDisableChanged";
 
        /// <summary>
        /// These are const fields, so the text is compiled into every assembly that uses them.
        /// Changing a value requires recompiling those assemblies too.
        /// </summary>
        public const string ConfigDataChanged = "ConfigDataChanged";
 
        /// <summary>
        /// Loading message
        /// </summary>
        public const string LoadingMessage = "LoadingMessage";
        /// <summary>
        /// Flash window message
        /// </summary>
        public const string FlashWindow = "FlashWindow";
        /// <summary>
        /// recompute all alarms message
        /// </summary>
        /// <remarks>used after a file has been loaded for instance</remarks>
        public const string ReComputeAllAlarms = "ReComputeAllAlarms";
        /// <summary>
        /// Closes the application message
        /// </summary>
        public const string CloseApplication = "CloseApplication";
        /// <summary>
        /// Laps Selection mode changed
        /// </summary>
        public const string LapSelectionModeChanged = "LapSelectionModeChanged";
        /// <summary>
        /// Layout Modified message
        /// </summary>
        /// <remarks>no param</remarks>
        public const string LayoutModified = "LayoutModified";
        /// <summary>
        /// Export CSV file path modified message.
        /// </summary>
        /// <remarks>no param</remarks>
        public const string ExportCsvFilePathModified = "ExportCsvFilePathModified";
 
        /// <summary>
        /// The messages from here down have no remarks. Check their senders and listeners before
        /// changing what they pass.
        /// </summary>
        public const string LapTagChanged = "LapTagChanged";
 
        public const string LapReportLoaded = "LapReportLoaded";
 
        public const string LapReportOnError = "LapReportOnError";
 
        public const string DuplicateLapFound = "DuplicateLapFound";
 
 
        /// <summary>
        /// A secondary session (by webconfig) should be loaded in the main window
        /// </summary>
        public const string SecondarySessionLoad = "SecondarySessionLoad";
 
        /// <summary>
        /// The layout combobox should be refreshed
        /// </summary>
        public const string ReloadLayouts = "ReloadLayouts";
 
        /// <summary>
        /// The alarm set combobox should be refreshed
        /// </summary>
        public const string ReloadAlarmSet = "ReloadAlarmSet";
 
        public const string DisplayPopupAlarm = "DisplayPopupAlarm";
 
        public const string SetClientConfig = "SetClientConfig";
 
        public const string SessionDataLocked = "SessionDataLocked";
 
        public const string LapReportAnomalyDetectionRaised = "LapReportAnomalyDetectionRaised";
 
        public const string OpeningProject = "OpeningProject";
 
        /// <summary>
        /// Keep the text unique within this class. Two labels with the same text would deliver one
        /// message to both sets of listeners.
        /// </summary>
        public const string NbTotalLapChanged = "NbTotalLapChanged";
 
    }
}
