/*
 * Extends the base alarm result with A, B and a third int-keyed PointD dictionary,
 * NormalPointsLinearReg.
 */
namespace LapMonitor.ObjectData
{
	using System;
	using System.Collections.Generic;
	using Atom.Core;

	public class AlarmResultLinearRegression : AlarmResultBase, ICloneable
	{
		private readonly Dictionary<int, PointD> _normalPointsLinearReg;
		private double _coefficient;
		private double _ordonneeOrigine;

		public AlarmResultLinearRegression()
		{
			_normalPointsLinearReg = new Dictionary<int, PointD>();
		}

		#region properties
		public double A
		{
			get => _coefficient;
			set => _coefficient = value;
		}
		public double B
		{
			get => _ordonneeOrigine;
			set => _ordonneeOrigine = value;
		}
		public Dictionary<int, PointD> NormalPointsLinearReg { get => _normalPointsLinearReg; }
		#endregion

		#region ICloneable Members
		/// <summary>
		/// DeepClone copies only the base fields, so A, B and the NormalPointsLinearReg entries are
		/// copied here. The entries are re-added into the new instance's own dictionary, so the two
		/// instances do not share it.
		/// </summary>
		public override object Clone()
		{
			var linearReg = new AlarmResultLinearRegression();

			DeepClone(this, linearReg);

			linearReg._coefficient = _coefficient;
			linearReg._ordonneeOrigine = _ordonneeOrigine;
			foreach (KeyValuePair<int, PointD> kvp in _normalPointsLinearReg)
				linearReg._normalPointsLinearReg.Add(kvp.Key, kvp.Value);

			return linearReg;
		}
		#endregion
	}
}
