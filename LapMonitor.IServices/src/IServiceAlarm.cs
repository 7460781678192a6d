/*
 * Declares the alarm service: a tree of alarms and groups addressed by Guid, the current
 * selection, the named alarm sets, edits to the tree, and the alarm file and popup state.
 * PresenterAlarmSummary reads the tree, the sets and IsMainAlarmSet from it and stores edited
 * alarms through SetAlarmValue.
 */
using System;
using System.Collections.Generic;
using LapMonitor.ObjectData;
using LapMonitor.StaticData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Alarm tree, alarm sets, alarm results and the lap selection mode.
	/// </summary>
	public interface IServiceAlarm
	{
		Alarm AlarmsTree { get; }
		Guid SelectedAlarmId { get; set; }
		Alarm SelectedAlarm { get; }
		string SelectedAlarmSet { get; set; }
		LapSelectionDisplayMode LapSelectionMode { get; set; }
		bool IsAlarmComputedOnce { get; }

		Alarm GetAlarm(Guid alarmId);
		List<string> GetChannelsName(Guid alarmId);
		List<Guid> GetSubAlarmId(Guid alarmId);
		AlarmResult GetResultAlarm(Guid alarmId);
		Zone GetZone(string zoneName);
		bool GetIfLapIsEnabledInAlarm(Guid alarmId, int lapNumber);
		IEnumerable<AlarmPopupData> GetAlarmPopupByStatus(List<ReportDataItem> lapValues, ResultStatus status);

		/// <summary>
		/// writeSynchrone has no default here, while withNotification defaults to true;
		/// PresenterAlarmSummary passes false for writeSynchrone.
		/// </summary>
		void SetAlarmValue(Alarm anAlarm, bool writeSynchrone, bool withNotification = true);
		void CreateAlarm(Guid groupId);
		void AddAllChannels(Guid groupId);
		void AddGroup(Guid parentGroupId);
		void DeleteAlarm(Guid alarmId, bool writeSynchrone = false);
		void RenameItem(Guid itemId, string newName);
		void MoveAlarm(Guid alarmId, Guid parentId, bool writeSynchrone = false);
		void ChangeAlarmEnable(Guid alarmId);
		void ChangeAlarmLayoutLink(Guid alarmId, Guid layoutId);

		List<string> GetAlarmSets();
		/// <summary>
		/// Reports through its bool result whether the set was added; duplicateCurrent has no
		/// default, unlike writeSynchrone.
		/// </summary>
		bool AddAlarmSet(string name, bool duplicateCurrent, bool writeSynchrone = false);
		void RemoveAlarmSet(string name, bool writeSynchrone = false);
		bool IsMainAlarmSet(string name);

		void OpenAlarmFile(string filePath);
		void ResetPopupAlarmVisualizedLaps();
	}
}
