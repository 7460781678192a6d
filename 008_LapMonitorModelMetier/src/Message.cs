using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier
{
	/// <summary>
	/// Messages the session service sends. A message LabelMvpMsg already names keeps its text, so
	/// senders and listeners of either name pair up. It stands in the services' enclosing
	/// namespace, so it wins over System.Windows.Forms.Message in files importing both.
	/// </summary>
	public static class Message
	{
		public const string ErrorWatchReportFile = LabelMvpMsg.LapReportOnError;
		public const string FileWatcherReloaded = "FileWatcherReloaded";
		public const string LapErrorsChanged = LabelMvpMsg.DuplicateLapFound;
		public const string LapTagChanged = LabelMvpMsg.LapTagChanged;
		public const string NewLayoutFileLoaded = LabelMvpMsg.ReloadLayouts;
		public const string NewReportLoaded = LabelMvpMsg.LapReportLoaded;
		public const string NewSecondarySessionsLoaded = "NewSecondarySessionsLoaded";
		public const string NotifyPipeFile = "NotifyPipeFile";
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
