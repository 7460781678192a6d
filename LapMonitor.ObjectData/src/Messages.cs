namespace LapMonitor.ObjectData
{
	/// <summary>
	/// Messages the project service sends, and the texts of the alarm set prompts. A message
	/// LabelMvpMsg already names keeps its text.
	/// </summary>
	public static class Messages
	{
		public const string OnFeedBackProgress = LabelMvpMsg.LoadingMessage;
		public const string OnLayoutChanged = LabelMvpMsg.LayoutModified;
		public const string OnLockSessionData = LabelMvpMsg.SessionDataLocked;
		public const string RegisterLayout = "RegisterLayout";

		public const string Enter_the_alarmset_name = "Enter the alarm set name";
		public const string Delete_the_alarm_set = "Delete the alarm set";
	}
}
