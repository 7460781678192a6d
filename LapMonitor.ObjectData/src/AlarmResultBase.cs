/*
 * Holds warning and alert flags plus two int-keyed PointD dictionaries. Its protected DeepClone
 * lets each subclass's Clone copy these shared fields into a new instance of its own type.
 */
namespace LapMonitor.ObjectData
{
	using System;
	using System.Collections.Generic;
	using Atom.Core;

	public class AlarmResultBase : ICloneable
	{
		private readonly Dictionary<int, PointD> _pointsWarning;
		private readonly Dictionary<int, PointD> _pointsAlert;
		private bool _isWarningAlarmRaised;
		private bool _isAlertAlarmRaised;

		public AlarmResultBase()
		{
			_pointsWarning = new Dictionary<int, PointD>();
			_pointsAlert = new Dictionary<int, PointD>();
		}

		#region properties
		public Dictionary<int, PointD> PointsWarning { get => _pointsWarning; }
		public Dictionary<int, PointD> PointsAlert { get => _pointsAlert; }
		public bool IsWarningAlarmRaised
		{
			get => _isWarningAlarmRaised;
			set => _isWarningAlarmRaised = value;
		}
		public bool IsAlertAlarmRaised
		{
			get => _isAlertAlarmRaised;
			set => _isAlertAlarmRaised = value;
		}
		#endregion

		#region ICloneable Members
		public virtual object Clone()
		{
			var alarmResultBase = new AlarmResultBase();

			DeepClone(this, alarmResultBase);

			return alarmResultBase;
		}
		#endregion

		/// <summary>
		/// Copies both flags and re-adds every entry into the destination's own dictionaries, so
		/// the copy shares no dictionary with the source; the PointD values themselves are added as
		/// they are. Every caller passes a newly built destination, so Add never meets a duplicate
		/// key.
		/// </summary>
		protected void DeepClone(AlarmResultBase source, AlarmResultBase destination)
		{
			destination._isAlertAlarmRaised = source._isAlertAlarmRaised;
			destination._isWarningAlarmRaised = source._isWarningAlarmRaised;

			foreach (KeyValuePair<int, PointD> kvp in source._pointsAlert)
				destination._pointsAlert.Add(kvp.Key, kvp.Value);
			foreach (KeyValuePair<int, PointD> kvp in source._pointsWarning)
				destination._pointsWarning.Add(kvp.Key, kvp.Value);
		}
	}
}
