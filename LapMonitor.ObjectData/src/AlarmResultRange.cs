/*
 * Adds no fields. Overriding Clone keeps the copy an AlarmResultRange, which AlarmResult.Clone
 * casts back to.
 */
namespace LapMonitor.ObjectData
{
	using System;

	public class AlarmResultRange : AlarmResultBase
	{
		#region ICloneable Members
		public override object Clone()
		{
			var alarmResultRange = new AlarmResultRange();

			DeepClone(this, alarmResultRange);

			return alarmResultRange;
		}
		#endregion
	}
}
