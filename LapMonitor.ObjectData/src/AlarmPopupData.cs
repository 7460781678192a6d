/*
 * Pairs an Alarm with a list of integers in LapsError, which starts empty rather than null.
 */
namespace LapMonitor.ObjectData
{
	using System.Collections.Generic;

	public class AlarmPopupData
	{
		public AlarmPopupData()
		{
			LapsError = new List<int>();
		}

		#region properties
		public Alarm Alarm { get; set; }
		public List<int> LapsError { get; set; }
		#endregion
	}
}
