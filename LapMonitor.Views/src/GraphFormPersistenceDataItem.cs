/*
 * One curve's saved display settings: id, colour, masking flags, legend position, line and symbol
 * style, secondary-axis flag, trend line and print selection. The colour is kept out of XML and
 * saved as an ARGB integer through ColorArgb, with 0 meaning Color.Empty. Clone copies every field
 * into a new item.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using Atom.Core;
using LapMonitor.StaticData;

namespace LapMonitor.Views
{
	[Serializable]
	public class GraphFormPersistenceDataItem : ICloneable
	{
		private Guid _id;

		private Color _color = Color.Empty;
		private bool _masked;
		private bool _rangeMasked;
		private bool _secondaryCurveMasked;
		private int _legendIndex = -1;
		private bool _notProcessedPointsMasked = false;
		private DashStyle _lineStyle = DashStyle.Solid;
		private int _lineSize = 1;
		private GraphSymbolType _symbolType = GraphSymbolType.XCross;
		private int _symbolSize = 4;
		private bool _isY2Axis = false;
		private RegressionType _trendline;
		private int _polynomialOrder = 2;
		private bool _isSelected = true;


		public GraphFormPersistenceDataItem()
		{
		}

		public Guid ID
		{
			get => this._id;
			set => this._id = value;
		}

		/// <summary>
		/// Color exposes only read-only properties, which XmlSerializer cannot set, so it is
		/// ignored here and ColorArgb is serialized in its place.
		/// </summary>
		[XmlIgnore]
		public Color Color
		{
			get => this._color;
			set => this._color = value;
		}

		public int ColorArgb
		{
			// Color.Empty maps to 0, and 0 maps back to Empty. Color.Red gives -65536
			// (0xFFFF0000). Setting -65536 yields an unnamed colour with the same ARGB that does
			// not compare == to Color.Red. Transparent black also gives 0 and reads back as Empty.
			get => this._color == Color.Empty ? 0 : this._color.ToArgb();
			set => this._color =  value == 0 ? Color.Empty : Color.FromArgb(value);
		}

		public bool Masked
		{
			get => this._masked;
			set => this._masked = value;
		}

		public bool RangeMasked
		{
			get => this._rangeMasked;
			set => this._rangeMasked = value;
		}

		public bool SecondaryCurveMasked
		{
			get => this._secondaryCurveMasked;
			set => this._secondaryCurveMasked = value;
		}

		/// <summary>
		/// ZIndex returns this same value, so moving a curve in the legend also moves it in the
		/// print order.
		/// </summary>
		public int LegendIndex
		{
			get => this._legendIndex;
			set => this._legendIndex = value;
		}

		/// <summary>
		/// The order the print preview draws the curves in: the legend order.
		/// </summary>
		public int ZIndex => this._legendIndex;

		public bool NotProcessedPointsMasked
		{
			get => this._notProcessedPointsMasked;
			set => this._notProcessedPointsMasked = value;
		}

		public DashStyle LineStyle
		{
			get => this._lineStyle;
			set => this._lineStyle = value;
		}

		public int LineSize
		{
			get => this._lineSize;
			set => this._lineSize = value;
		}

		public GraphSymbolType SymbolType
		{
			get => this._symbolType;
			set => this._symbolType = value;
		}

		public int SymbolSize
		{
			get => this._symbolSize;
			set => this._symbolSize = value;
		}
		public bool IsY2Axis
		{
			get => this._isY2Axis;
			set =>this._isY2Axis = value;
		}

		public RegressionType Trendline
		{
			get => this._trendline;
			set => this._trendline = value;
		}

		public int PolynomialOrder
		{
			get => this._polynomialOrder;
			set => this._polynomialOrder = value;
		}

		/// <summary>
		/// Whether the print preview draws this curve. Nothing in the graph view clears it, so a
		/// graph prints all its curves.
		/// </summary>
		public bool IsSelected
		{
			get => this._isSelected;
			set => this._isSelected = value;
		}

		public object Clone()
		{
			// The colour goes through ColorArgb, so the copy holds an unnamed ARGB colour rather
			// than the source's named one. The Guid is rebuilt from its bytes and equals the
			// source's.
			var item = new GraphFormPersistenceDataItem()
			{
				ColorArgb = this.ColorArgb,
				ID                       = new Guid(this.ID.ToByteArray()),
				Masked                   = this.Masked,
				RangeMasked              = this.RangeMasked,
				SecondaryCurveMasked     = this.SecondaryCurveMasked,
				LegendIndex              = this.LegendIndex,
				_notProcessedPointsMasked = this._notProcessedPointsMasked,
				_lineStyle                = this._lineStyle,
				_lineSize                 = this._lineSize,
				_symbolType               = this._symbolType,
				_symbolSize               = this._symbolSize,
				_isY2Axis                 = this._isY2Axis,
				_trendline                = this._trendline,
				_polynomialOrder          = this._polynomialOrder,
				_isSelected               = this._isSelected
			};

			return item;
		}
	}
}
