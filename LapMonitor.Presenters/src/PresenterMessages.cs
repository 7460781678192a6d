using LapMonitor.ObjectData;

namespace LapMonitor.Presenters
{
    // The message names the presenters subscribe to and send. Where the model sends the message,
    // the name is the model's (LabelMvpMsg, Msg, or the text ModelMetier's Message/ManagerAlarm
    // send, quoted); the others pass only between the screens.

    /// <summary>
    /// Messages of the alarm tree and the alarm popup.
    /// </summary>
    public static class MvpMessages
    {
        /// <summary>ModelMetier Message.RefreshAlarms.</summary>
        public const string RefreshView = "RefreshAlarms";
        /// <summary>ManagerAlarm, with the alarm id, once an alarm is changed (renamed, enabled...).</summary>
        public const string RefreshOnlySelectedItemView = "AlarmItemChanged";
        public const string SelectedAddItem = "SelectedAddItem";
        /// <summary>ManagerAlarm, with (new id, parent id).</summary>
        public const string AlarmAddItem = "AlarmItemAdded";
        /// <summary>ManagerAlarm, with the alarm id.</summary>
        public const string AlarmDeleteItem = "AlarmItemDeleted";
        /// <summary>ManagerAlarm, with (moved id, new parent id).</summary>
        public const string AlarmMoveItem = "AlarmItemMoved";
        /// <summary>ManagerAlarm, with the alarm id.</summary>
        public const string LayoutChangeItem = "AlarmLayoutChanged";
        public const string ListLayoutDisplayNameChanged = "ListLayoutDisplayNameChanged";
        public const string SelectedCreateItem = "SelectedCreateItem";
        /// <summary>ModelMetier Message.RefreshData.</summary>
        public const string DataChanged = "RefreshData";
        public const string Infopanel = LabelMvpMsg.DisplayPopupAlarm;
        public const string RefreshAlarm = "RefreshAlarm";
    }

    /// <summary>
    /// Messages of the graph screens.
    /// </summary>
    public static class MvpMessage
    {
        /// <summary>ServiceSession once a lap report is read (ModelMetier Message.NewReportLoaded): the
        /// alarms are computed next.</summary>
        public const string DrawAlarmGraphChanged = LabelMvpMsg.LapReportLoaded;
        /// <summary>ModelMetier Message.RefreshGraphType.</summary>
        public const string DrawGraphChanged = "RefreshGraphType";
        /// <summary>ServiceAlarm, with the computed alarm's id, or none after all the alarms.</summary>
        public const string HighlightPointAllSessionsChanged = LabelMvpMsg.AlarmsComputed;
        public const string GraphUseGlobalHScaleChanged = "GraphUseGlobalHScaleChanged";
        public const string RefreshDrawAlarmGraph = "RefreshDrawAlarmGraph";
        public const string ConfigHasChanged = Msg.MSG_CONFIG_HAS_CHANGED;
        /// <summary>ServiceAlarm, with the selected alarm's id: the graph shows it selected.</summary>
        public const string ReloadViewAlarm = LabelMvpMsg.SelectedAlarmChanged;
        public const string ReloadViewLayout = LabelMvpMsg.ReloadLayouts;
        /// <summary>ManagerAlarm, with a deleted alarm's id: the graph drops it.</summary>
        public const string DataGridSelectedRowInvalidated = MvpMessages.AlarmDeleteItem;
        public const string ViewLapSelectionModeChanged = LabelMvpMsg.LapSelectionModeChanged;
        /// <summary>ManagerAlarm, with a changed alarm's id: the graph showing it redraws.</summary>
        public const string RemoveViewAlarm = MvpMessages.RefreshOnlySelectedItemView;
    }

    /// <summary>
    /// Messages of the lap selection, lap filter and import screens.
    /// </summary>
    public static class Macros
    {
        public const string SelectLapMsg = MvpMessages.DataChanged;
        public const string UpdateUserInformationMsg = LabelMvpMsg.LapTagChanged;
        public const string DecodFileEndDecodeMsg = LabelMvpMsg.MainSessionLoad;
        public const string OnDataAddedMsg = LabelMvpMsg.LapReportLoaded;
        /// <summary>ModelMetier Message.UnloadCurrentProject.</summary>
        public const string OnDataRemovedMsg = "UnloadCurrentProject";
        public const string OnConfigUpdatedMsg = Msg.MSG_CONFIG_HAS_CHANGED;
        public const string ReComputeMsg = LabelMvpMsg.ReComputeAllAlarms;
        public const string DataAddedProcessedMsg = LabelMvpMsg.AlarmsComputed;
        /// <summary>The project file extension (AppModel, the command line).</summary>
        public const string LapMonitor1ProjectExtension = ".01K";
    }

    /// <summary>
    /// Messages of the monitoring screen.
    /// </summary>
    public static class MessageList
    {
        public const string UPDATE_LIST_ALARM = LabelMvpMsg.AlarmsComputed;
        public const string UPDATE_LIST_ALARM_MNGT = LabelMvpMsg.AlarmChanged;
        public const string UPDATE_LIST_LAYOUT = LabelMvpMsg.ReloadLayouts;
        public const string UPDATE_LIST_ALARM_LAYOUT = MvpMessages.LayoutChangeItem;
    }

    /// <summary>
    /// Status of an alarm result as the alarm tree draws it, on the model's ResultStatus.
    /// </summary>
    public enum AlarmResultStatus
    {
        Inactive = ResultStatus.Unknown,
        Normal = ResultStatus.Ok,
        StateChange = ResultStatus.Warning,
        Error = ResultStatus.Alert
    }

    /// <summary>
    /// Key of a session's colour in GraphDrawData.SecondaryColor: ServiceGraph puts the main session's under 0.
    /// </summary>
    public enum SessionType
    {
        Main = 0
    }

    public static class Constants
    {
        /// <summary>Key of the wait screen shown while a project loads.</summary>
        public const string SPLASH_ID_WAITING_LOADING_DATA = "WaitingLoadingData";
    }
}
