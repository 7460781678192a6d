/*
 * Adds no fields. Clone is overridden so the copy remains an AlarmResultZone, as AlarmResult.Clone
 * expects.
 */
namespace LapMonitor.ObjectData
{
	using System;

	public class AlarmResultZone : AlarmResultBase
	{
		#region ICloneable Members
		public override object Clone()
		{
			var alarmZone = new AlarmResultZone();

			DeepClone(this, alarmZone);

			return alarmZone;
		}
		#endregion
	}
}
