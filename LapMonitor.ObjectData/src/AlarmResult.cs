/*
 * Collects four alarm results, one for each check kind, and folds their raised flags into a single
 * Status. The constructor creates each sub-result and exposes it read-only, so callers change the
 * contained objects rather than replace them. SetStatus pins Status to a chosen value. Clone
 * carries that pin over along with deep copies of the four sub-results.
 */
namespace LapMonitor.ObjectData
{
	using System;

	public class AlarmResult : ICloneable
	{
		private AlarmResultRange _alarmResultRange;
		private AlarmResultMovingMean _alarmResultMovingMean;
		private AlarmResultLinearRegression _alarmResultLinearRegression;
		private AlarmResultZone _alarmResultZone;
		private ResultStatus _status;
		private bool _isStatusGroup;

		public AlarmResult()
		{
			_alarmResultRange = new AlarmResultRange();
			_alarmResultMovingMean = new AlarmResultMovingMean();
			_alarmResultLinearRegression = new AlarmResultLinearRegression();
			_alarmResultZone = new AlarmResultZone();
		}

		#region properties
		public AlarmResultRange AlarmResultRange
		{
			get => _alarmResultRange;
		}
		public AlarmResultMovingMean AlarmResultMovingMean
		{
			get => _alarmResultMovingMean;
		}
		public AlarmResultLinearRegression AlarmResultLinearRegression
		{
			get => _alarmResultLinearRegression;
		}
		public AlarmResultZone AlarmResultZone
		{
			get => _alarmResultZone;
		}
		/// <summary>
		/// Priority order: a status pinned by SetStatus wins, then any alert flag gives Alert, then
		/// any warning flag gives Warning, else Ok. Example: a Range warning plus a Zone alert
		/// yields Alert.
		/// </summary>
		public ResultStatus Status
		{
			get
			{
				if (_isStatusGroup)
					return _status;
				else if (AlarmResultRange.IsAlertAlarmRaised ||
						AlarmResultMovingMean.IsAlertAlarmRaised ||
						AlarmResultLinearRegression.IsAlertAlarmRaised ||
						AlarmResultZone.IsAlertAlarmRaised)
					return ResultStatus.Alert;
				else if (AlarmResultRange.IsWarningAlarmRaised ||
						AlarmResultMovingMean.IsWarningAlarmRaised ||
						AlarmResultLinearRegression.IsWarningAlarmRaised ||
						AlarmResultZone.IsWarningAlarmRaised)
					return ResultStatus.Warning;
				else
					return ResultStatus.Ok;
			}
		}
		#endregion

		#region ICloneable Members
		public object Clone()
		{
			// The object initializer runs after the constructor, so the fresh sub-results it made
			// are replaced by clones of this instance's sub-results.
			return new AlarmResult()
			{
				_alarmResultLinearRegression = (AlarmResultLinearRegression)_alarmResultLinearRegression.Clone(),
				_alarmResultMovingMean = (AlarmResultMovingMean)_alarmResultMovingMean.Clone(),
				_alarmResultRange = (AlarmResultRange)_alarmResultRange.Clone(),
				_alarmResultZone = (AlarmResultZone)_alarmResultZone.Clone(),
				_isStatusGroup = _isStatusGroup,
				_status = _status,
			};
		}
		#endregion

		/// <summary>
		/// Nothing here clears the pin once it is set, and clones keep it too.
		/// </summary>
		public void SetStatus(ResultStatus status)
		{
			_isStatusGroup = true;
			_status = status;
		}
	}
}
