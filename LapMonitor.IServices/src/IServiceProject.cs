/*
 * Declares the project service: the project, lap filter and print preset managers, paths and
 * loading state, and the calls that create or open a project or a project model.
 */
using LapMonitor.ObjectData;
using LapMonitor.StaticData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// The project: creating, opening, its files and managers.
	/// </summary>
	public interface IServiceProject
	{
		IProjectManager ProjectMng { get; }
		ILapFiltersManager LapFilterMng { get; }
		IManagerPrintPresets MngPrintPresets { get; }
		string ProjectPath { get; }
		string ProjectFilePath { get; }
		bool IsLoading { get; }

		/// <summary>
		/// The telemetry format and lap report path here are the values OpenProjectModel hands back
		/// through its out parameters.
		/// </summary>
		void CreateProject(string projectFilePath, string projectName, string mainSessionLapReportFilePath, string projectModelPath, TelemetryFileFormat telemetryFileFormat);
		void OpenProject(string projectFilePath, bool readOnly);
		bool OpenProjectModel(string projectModelPath, out string projectName, out string lapReportFilePath, out TelemetryFileFormat telemetryFileFormat);
		LapMonitorProject GetProject(string projectPath);
		void CleanLapFilters();
		void LockSessionData(bool isLocked);
		string GetTimeOfTheDayChannelName();
		void OpenPrintPresetsFile();
		bool ImportTagsFromProject(string projectPath, bool writeSynchrone = false);
	}
}
