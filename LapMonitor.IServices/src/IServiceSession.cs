/*
 * Declares the session service: read access to the main session and to secondary sessions by lap,
 * run and channel, switches marking laps, runs or whole sessions as used or enabled, per alarm or
 * not, and the loading, reloading and watching of the project's files. Most writes take an
 * optional writeSynchrone flag that defaults to false. Channel data comes back as dictionaries
 * keyed by an integer, and secondary-session queries take the session's index as first argument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Main and secondary session data, lap and run usage, and the file watchers of the project.
	/// </summary>
	public interface IServiceSession
	{
		/// <summary>
		/// MainSessionData and MainSessionProperties are both SessionData, the type SetProperties
		/// takes back.
		/// </summary>
		SessionData MainSessionData { get; }
		SessionData MainSessionProperties { get; }
		IManagerSession MngMainSession { get; }
		IManagerSecondarySessions MngSecondarySessions { get; }
		string StartingAppErrorMessage { get; }

		bool ContainsLap(int lapNumber);
		bool ContainsAtLeastOneLap();
		bool ContainsRun(int runNumber);
		ReportDataItem GetLapValue(int lapNumber);
		ReportDataItem GetSecondaryLapValue(int sessionIndex, int lapNumber);
		int GetFirstLapNumber();
		int GetLastLapNumber();
		/// <summary>
		/// Unlike IManagerSession, GetSessionLengthAsTime here takes no time-of-day channel name,
		/// while GetLapTimeOfTheDay still does.
		/// </summary>
		TimeSpan? GetLapTimeOfTheDay(int lapNumber, string timeOfTheDayChannelName);
		int GetSessionLengthAsLaps();
		TimeSpan? GetSessionLengthAsTime();
		Dictionary<int, Tuple<int, int>> GetRunBounds();

		/// <summary>
		/// The optional global horizontal scale, a flag with a min and a max, is offered on
		/// filtered and secondary queries but not on GetDataNotProcessed.
		/// </summary>
		Dictionary<int, double> GetDataFiltered(string channelName, bool integrateData, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null);
		Dictionary<int, double> GetDataNotProcessed(string channelName);
		Dictionary<int, double> GetSecondaryChannelData(int sessionIndex, string channelName, bool integrateData, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null);
		Dictionary<int, double> GetSecondaryDataNotProcessed(int sessionIndex, string channelName, bool enableGlobalHScale = false, double? globalHScaleMin = null, double? globalHScaleMax = null);
		Dictionary<int, bool> GetChannelLapUsed(List<string> listChannelName);
		List<int> GetRejectedLap(List<string> channelsName);
		List<int> GetRejectedLapForAll();

		bool HasSecondarySession();
		bool IsMainUniqueColorEnabled();
		bool IsOffsetEnabled();
		Color GetSecondarySessionColor(int index);
		string GetSecondarySessionName(int index);
		int GetSecondarySessionOffsetLaps(int index);
		TimeSpan GetSecondarySessionOffsetTime(int index);

		/// <summary>
		/// The used-state setters exist at lap, run and session level, both without an alarm and
		/// per alarm (SetChannel...); only the ones without an alarm take writeSynchrone.
		/// </summary>
		void SetLapUsed(int lapNumber, bool isUsed, bool writeSynchrone = false);
		void SetRunUsed(int runNumber, bool isUsed, bool writeSynchrone = false);
		void SetSessionUsed(bool isUsed, bool writeSynchrone = false);
		void SetProperties(SessionData data, bool writeSynchrone = false);
		void SetChannelLapUsed(Guid alarmId, int lapNumber, bool isUsed);
		void SetChannelRunUsed(Guid alarmId, int runNumber, bool isUsed);
		void SetChannelSessionUsed(Guid alarmId, bool isUsed);
		/// <summary>
		/// The window variants take a rectangle as min and max X and Y and the alarm object rather
		/// than its id.
		/// </summary>
		void SetChannelLapNotUsedInWindow(Alarm alarm, double minX, double minY, double maxX, double maxY);
		void SetChannelLapNotUsedOutWindow(Alarm alarm, double minX, double minY, double maxX, double maxY);
		void DisableLapInWindow(Alarm alarm, double minX, double minY, double maxX, double maxY);
		/// <summary>
		/// The Enable and Disable pairs at lap, session and run level take an alarm id and an
		/// optional writeSynchrone.
		/// </summary>
		void DisableLap(Guid alarmId, int lapNumber, bool writeSynchrone = false);
		void EnableLap(Guid alarmId, int lapNumber, bool writeSynchrone = false);
		void EnableSession(Guid alarmId, bool writeSynchrone = false);
		void DisableSession(Guid alarmId, bool writeSynchrone = false);
		void EnableRun(Guid alarmId, int runNumber, bool writeSynchrone = false);
		void DisableRun(Guid alarmId, int runNumber, bool writeSynchrone = false);
		bool GetIfLapIsEnabledInAlarm(Guid alarmId, int lapNumber);
		/// <summary>
		/// The group check takes a list of alarm ids where GetIfLapIsEnabledInAlarm takes a single
		/// one.
		/// </summary>
		bool GetIfLapIsEnableInGroupAlarm(List<Guid> listAlarmId, int lapNumber);
		/// <summary>
		/// Two overloads: one with the lap number only, one that also carries the tag text.
		/// </summary>
		void EditLapTag(int lapNumber);
		void EditLapTag(int lapNumber, string tag);

		/// <summary>
		/// Loading and reloading report through a bool result; ReloadAllFiles returns nothing.
		/// </summary>
		bool LoadReport(bool forced = false);
		bool OpenMainSessionFile(string mainSessionFilePath, string lapReportFilePath);
		/// <summary>
		/// One overload takes no argument; the other takes the main project file path, with notify
		/// defaulting to true.
		/// </summary>
		bool OpenSecondarySessionsFiles();
		bool OpenSecondarySessionsFiles(string mainProjectFilePath, bool notify = true);
		void ReloadAllFiles();
		bool ReloadProjectFile();
		bool ReloadMainSessionFile();
		bool ReloadSecondarySessionFile(string fullPath);
		bool ReloadAlarmFile();
		bool ReloadFiltersFile();
		bool ReloadLayouts();
		void StartFileWatchers();
		void StopFileWatchers();
		void RestartFileWatcher();
		void StopReportWatcher();
	}
}
