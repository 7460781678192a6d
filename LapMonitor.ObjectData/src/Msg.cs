using Atom.Mvp;

namespace LapMonitor.ObjectData
{
	/// <summary>
	/// Messages about the configuration and the program's start. Each text equals its name, except
	/// MSG_CONFIG_HAS_CHANGED: it carries AppConfig.HasChanged flags, which the listeners of
	/// AtomMvpCommands.AppConfigChanged read, so it keeps that text.
	/// </summary>
	public static class Msg
	{
		/// <summary>
		/// Sent with a LapMonitorConfigChangedArgs once the configuration is edited.
		/// </summary>
		public const string MSG_CONFIG_CHANGED = "MSG_CONFIG_CHANGED";

		/// <summary>
		/// Sent with the AppConfig.HasChanged flags of a newly set configuration.
		/// </summary>
		public const string MSG_CONFIG_HAS_CHANGED = AtomMvpCommands.AppConfigChanged;

		public const string ConfigChanged = "ConfigChanged";
		public const string OpenLapMonitorFinished = "OpenLapMonitorFinished";
		public const string ExportCsvFilePathChanged = "ExportCsvFilePathChanged";
		public const string NbLapsChanged = "NbLapsChanged";
	}
}
