using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier
{
	/// <summary>
	/// Messages the session service sends, under the names their listeners wait on (the main
	/// form's status bar, LabelMvpMsg's listeners). It stands in the services' enclosing
	/// namespace, so it wins over System.Windows.Forms.Message in files importing both.
	/// </summary>
	public static class Message
	{
		public const string ErrorWatchReportFile = "OnReadError";
		public const string FileWatcherReloaded = "FileWatcherReloaded";
		public const string LapErrorsChanged = "OnVersionErrorSaving";
		public const string LapTagChanged = LabelMvpMsg.LapTagChanged;
		public const string NewLayoutFileLoaded = LabelMvpMsg.ReloadLayouts;
		public const string NewReportLoaded = LabelMvpMsg.LapReportLoaded;
		/// <summary>
		/// The main session's reading time after a reload (the main form's status bar).
		/// </summary>
		public const string MainSessionReadingTime = "OnUpdateLastMainSessionReadingTime";
		public const string NewSecondarySessionsLoaded = "OnSaveBeingMade";
		public const string NotifyPipeFile = nameof(LapReportNotification);
		public const string RefreshAlarms = "RefreshAlarms";
		public const string RefreshData = "RefreshData";
		public const string RefreshGraphType = "RefreshGraphType";
		public const string RefreshTitle = "RefreshTitle";
		public const string SelectedAlarmSetChanged = LabelMvpMsg.ReloadAlarmSet;
		public const string UnloadCurrentProject = "UnloadCurrentProject";

		/// <summary>
		/// Project file extension, upper case, compared with FileInfo.Extension.ToUpperInvariant().
		/// </summary>
		public const string ExtensionProject = ".01K";
	}
}
