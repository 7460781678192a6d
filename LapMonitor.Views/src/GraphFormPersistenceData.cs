/*
 * Saved settings of a graph form: per-curve settings keyed by Guid, legend position, manual axis
 * bounds, title, axis type and axis-title visibility. Clone copies every value and clones each
 * curve item, so the copy can be edited without touching the source. When the time-of-day flag is
 * set, Clone forces the copy's axis type to AxisType.Time.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Atom.Core;
using Atom.Core.Persistence;
using LapMonitor.StaticData;

namespace LapMonitor.Views
{
	[Serializable]
	public class GraphFormPersistenceData : AtomPersistenceData
	{
		private SerializableDictionary<Guid, GraphFormPersistenceDataItem> _listAlarm;
		private double _legendRatioLocationX = 0;
		private double _legendRatioLocationY  = 0;
		private bool _isManualScaleH = false;
		private bool _isManualScaleV = false;
		/// <summary>
		/// All scale bounds start as NaN. NaN never equals anything, itself included, so a test for
		/// an unset bound must use double.IsNaN rather than ==.
		/// </summary>
		private double _scaleMinV = Double.NaN;
		private double _scaleMaxV = Double.NaN;
		private double _scaleMinV2 = Double.NaN;
		private double _scaleMaxV2 = Double.NaN;
		private double _scaleMinH = Double.NaN;
		private double _scaleMaxH = Double.NaN;
		private double _scaleTimeMinH = Double.NaN;
		private double _scaleTimeMaxH = Double.NaN;
		/// <summary>
		/// Legend items start visible; every other flag here starts false.
		/// </summary>
		private bool _isLegendItemVisible = true;
		private string _titleText;
		private bool _isRunBoundsVisible = false;
		private bool _isTimeOfTheDayAxis = false;
		private AxisType _axisType = AxisType.Date;
		private bool _isXAxisTitleVisible;
		private bool _isYAxisTitleVisible;

		public GraphFormPersistenceData() =>
			this._listAlarm                = new SerializableDictionary<Guid, GraphFormPersistenceDataItem>();

		public SerializableDictionary<Guid, GraphFormPersistenceDataItem> ListAlarm
		{
			get => this._listAlarm;
			set => this._listAlarm = value;
		}

		public double LegendRatioLocationX
		{
			get => this._legendRatioLocationX;
			set => this._legendRatioLocationX = value;
		}

		public double LegendRatioLocationY
		{
			get => this._legendRatioLocationY;
			set => this._legendRatioLocationY = value;
		}

		public Boolean IsManualScaleH
		{
			get => this._isManualScaleH;
			set => this._isManualScaleH = value;
		}

		public Boolean IsManualScaleV
		{
			get => this._isManualScaleV;
			set => this._isManualScaleV = value;
		}

		public Double ScaleMaxV
		{
			get => this._scaleMaxV;
			set => this._scaleMaxV = value;
		}

		public Double ScaleMinV
		{
			get => this._scaleMinV;
			set => this._scaleMinV = value;
		}

		public Double ScaleMaxV2
		{
			get => this._scaleMaxV2;
			set => this._scaleMaxV2 = value;
		}

		public Double ScaleMinV2
		{
			get => this._scaleMinV2;
			set => this._scaleMinV2 = value;
		}

		/// <summary>
		/// This bound is serialized under the element name ScaleSizeH, not ScaleMinH. Changing that
		/// name would stop saved XML from loading it.
		/// </summary>
		[XmlElement("ScaleSizeH")]
		public Double ScaleMinH
		{
			get => this._scaleMinH;
			set => this._scaleMinH = value;
		}

		public Double ScaleMaxH
		{
			get => this._scaleMaxH;
			set => this._scaleMaxH = value;
		}

		public Double ScaleTimeMinH
		{
			get => this._scaleTimeMinH;
			set => this._scaleTimeMinH = value;
		}

		public Double ScaleTimeMaxH
		{
			get => this._scaleTimeMaxH;
			set => this._scaleTimeMaxH = value;
		}

		public bool IsLegendItemVisible
		{
			get => this._isLegendItemVisible;
			set => this._isLegendItemVisible = value;
		}

		public String TitleText
		{
			get => this._titleText;
			set => this._titleText = value;
		}

		public bool IsRunBoundsVisible
		{
			get => this._isRunBoundsVisible;
			set => this._isRunBoundsVisible = value;
		}

		public bool IsTimeOfTheDayAxis
		{
			get => this._isTimeOfTheDayAxis;
		}

		public AxisType AxisType
		{
			set => this._axisType = value;
			get => this._axisType;
		}

		public bool IsXAxisTitleVisible
		{
			set => this._isXAxisTitleVisible = value;
			get => this._isXAxisTitleVisible;
		}

		public bool IsYAxisTitleVisible
		{
			set => this._isYAxisTitleVisible = value;
			get => this._isYAxisTitleVisible;
		}

		public override object Clone()
		{
			var item = new GraphFormPersistenceData();
			// Values are copied through the public setters, which only store them, so this matches
			// assigning the fields directly.
			item.LegendRatioLocationX = this._legendRatioLocationX;
			item.LegendRatioLocationY = this._legendRatioLocationY;
			item.IsLegendItemVisible = this._isLegendItemVisible;
			item.IsManualScaleH = this._isManualScaleH;
			item.IsManualScaleV = this._isManualScaleV;
			item.ScaleMaxV = this._scaleMaxV;
			item.ScaleMinV = this._scaleMinV;
			item.ScaleMaxV2 = this._scaleMaxV2;
			item.ScaleMinV2 = this._scaleMinV2;
			item.ScaleMinH = this._scaleMinH;
			item.ScaleMaxH = this._scaleMaxH;
			item.ScaleTimeMinH = this._scaleTimeMinH;
			item.ScaleTimeMaxH = this._scaleTimeMaxH;

			// Each curve gets an equal Guid key rebuilt from its bytes and its own cloned item, so
			// curve settings are not shared between the two objects.
			foreach (var graphFormPersistenceDataItem in (Dictionary<Guid, GraphFormPersistenceDataItem>)this.ListAlarm)
			{
				item.ListAlarm.Add(new Guid(graphFormPersistenceDataItem.Key.ToByteArray()), (GraphFormPersistenceDataItem) graphFormPersistenceDataItem.Value.Clone());
			}

			// Sharing the title reference is enough because strings are immutable.
			item._titleText = this._titleText;
			item._isRunBoundsVisible = this._isRunBoundsVisible;
			item._isTimeOfTheDayAxis =this._isTimeOfTheDayAxis;
			item._axisType = this._axisType;
			// Example: a source with AxisType.Date and the time-of-day flag set yields a copy with
			// AxisType.Time. With the flag clear, the copy keeps Date.
			if (item._isTimeOfTheDayAxis)
			{
				item._axisType = AxisType.Time;
			}

			item.IsXAxisTitleVisible = this._isXAxisTitleVisible;
			item.IsYAxisTitleVisible = this._isYAxisTitleVisible;
			return item;
		}
	}
}
