/*
 * Adds a replaceable int-to-double MovingMean dictionary to the base alarm result.
 */
namespace LapMonitor.ObjectData
{
	using System;
	using System.Collections.Generic;

	public class AlarmResultMovingMean : AlarmResultBase
	{
		private Dictionary<int, double> _movingMean;

		public AlarmResultMovingMean()
		{
			_movingMean = new Dictionary<int, double>();
		}

		#region properties
		public Dictionary<int, double> MovingMean
		{
			get => _movingMean;
			set => _movingMean = value;
		}
		#endregion

		#region ICloneable Members
		public override object Clone()
		{
			var movingMean = new AlarmResultMovingMean();

			DeepClone(this, movingMean);

			// Discards the dictionary the constructor made and copies the entries, so the source
			// and the clone never share a MovingMean dictionary.
			movingMean._movingMean = new Dictionary<int, double>();
			foreach (KeyValuePair<int, double> kvp in _movingMean)
				movingMean._movingMean.Add(kvp.Key, kvp.Value);

			return movingMean;
		}
		#endregion
	}
}
