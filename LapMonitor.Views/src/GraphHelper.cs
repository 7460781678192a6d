using System;
using System.Drawing;
using Atom.Core;

namespace LapMonitor.Views
{
	public class GraphHelper
	{
		//Reference limit lines and ranges will use next LayoutOrders:
		// - 00>: Alert reference items
		// - 01>: Warning reference items
		// - 02>: Normal reference items
		// - 04>: LinearRegression items
		// - 05>: LinearRegression items
		// - 06>: LinearRegression items
		// - 07>: MoveMean items
		// - 08>: MoveMean items
		// - 09>: MoveMean items
		// - 10>: Alert Min range reference items
		// - 11>: Alert Max range reference items
		// - 12>: Warning Min  range reference items
		// - 13>: Warning Max range reference items
		// - 14>: ZoneWarnTop reference items
		// - 15>: ZoneAlertTop reference items
		// - 16>: ZoneWarnBottom reference items
		// - 17>: Secondary Session Series information
		// - 18>: ZoneAlertBottom reference items
		// - 19>: Not Processed Points
		public const string AlertLayoutOrder = "00";
		public const string WarningLayoutOrder = "01";
		public const string NormalLayoutOrder = "02";

		/// <summary>
		/// These layout order strings set the drawing order of reference lines, zones and series,
		/// as listed above. "03" is not used.
		/// </summary>
		public const string LinearRegressionAlertLayoutOrder = "04";
		public const string LinearRegressionNormalLayoutOrder = "05";
		public const string LinearRegressionWarningLayoutOrder = "06";

		public const string MoveMeanLayoutOrder = "07";
		public const string MoveMeanMinLayoutOrder = "08";
		public const string MoveMeanMaxLayoutOrder = "09";

		public const string AlertMinRangeLayoutOrder = "10";
		public const string AlertMaxRangeLayoutOrder = "11";
		public const string WarningMinRangeLayoutOrder = "12";
		public const string WarningMaxRangeLayoutOrder = "13";
		public const string ZoneWarnTopLayoutOrder = "14";
		public const string ZoneAlertTopLayoutOrder = "15";
		public const string ZoneWarnBottomLayoutOrder = "16";

		public const string SecondarySessionLayoutOrder = "17";

		public const string ZoneAlertBottomLayoutOrder = "18";

		public const string NotProcessedPointsLayoutOrder = "19";

		private const double MargeScaleX = 0.05;
		private const double MargeScaleY = 0.05;

		public static void DefineScaleX(
			GraphFormPersistenceData persistenceData,
			Boolean globalHScaleEnable,
			Double? globalHScaleMin,
			Double? globalHScaleMax,
			Boolean haveOneXyGraph,
			Double minScaleX,
			Double maxScaleX,
			Boolean isTimeOfTheDayAxis,
			ref Double xMin,
			ref Double xMax,
			Double margeScaleX = GraphHelper.MargeScaleX)
		{
			// Non-short-circuit &, but both operands are plain bools, so it acts the same as &&.
			// Auto scale is used only when neither a manual nor a global horizontal scale is on.
			if (!persistenceData.IsManualScaleH & !globalHScaleEnable)
			{
				//Auto scale X
				GraphHelper.SetScaleXAuto(minScaleX, maxScaleX, margeScaleX, ref xMin, ref xMax);
				return;
			}

			//Inverse less - greater values
			if (!Double.IsNaN(persistenceData.ScaleMinH) && !Double.IsNaN(persistenceData.ScaleMaxH))
			{
				// Min/max are swapped only for the persisted per-graph scale, and the swap writes
				// back into persistenceData. Global limits are used exactly as given.
				if (!globalHScaleEnable && persistenceData.ScaleMinH > persistenceData.ScaleMaxH)
				{
					Double swap = persistenceData.ScaleMinH;
					persistenceData.ScaleMinH = persistenceData.ScaleMaxH;
					persistenceData.ScaleMaxH = swap;
				}
			}

			//Apply global scale
			Double scale_xMin = Double.NaN;
			Double scale_xMax = Double.NaN;

			if (globalHScaleEnable)
			{
				scale_xMin = globalHScaleMin ?? Double.NaN;
				scale_xMax = globalHScaleMax ?? Double.NaN;
			}
			else if (!haveOneXyGraph & isTimeOfTheDayAxis)
			{
				scale_xMin = persistenceData.ScaleTimeMinH;
				scale_xMax = persistenceData.ScaleTimeMaxH;
			}
			else
			{
				scale_xMin = persistenceData.ScaleMinH;
				scale_xMax = persistenceData.ScaleMaxH;
			}

			//If is the Time of the Day Axis must sum the date part which has 0 in the graph minValue (January 1, 0001)
			if (isTimeOfTheDayAxis)
			{
				// Time-of-day scale values hold only the time fraction. Adding the whole-day part
				// of the data bounds moves them onto the data's date. Values of 1 or less are
				// treated as carrying no date.
				if (minScaleX > 1 && minScaleX != Double.MaxValue)
				{
					scale_xMin += Math.Floor(minScaleX);
				}
				if (maxScaleX > 1)
				{
					scale_xMax += Math.Floor(maxScaleX); ;
				}
			}

			//The logic to establish the axis scale has to differentiate the method (one X-Y axis graph or other)

			if (haveOneXyGraph)
			{
				#region ONE X-Y GRAPH

				Double scale_Min = Double.NaN;
				Double scale_Max = Double.NaN;

				// With both bounds NaN, or with one bound and no data, this falls through to the
				// auto scale.
				if (!Double.IsNaN(scale_xMin) && !Double.IsNaN(scale_xMax))
				{
					scale_Min = scale_xMin;
					scale_Max = scale_xMax;
				}
				else if (!Double.IsNaN(scale_xMin))
				{
					scale_Min = scale_xMin;

					// Double.MinValue/MaxValue mark "no data seen" in the data bounds. In that
					// case the ref value is left as the caller passed it.
					if (maxScaleX != Double.MinValue)
						scale_Max = maxScaleX + Math.Abs(maxScaleX * margeScaleX);
				}
				else if (!Double.IsNaN(scale_xMax))
				{
					if (minScaleX != Double.MaxValue)
						scale_Min = minScaleX - Math.Abs(minScaleX * margeScaleX);

					scale_Max = scale_xMax;
				}

				if (!Double.IsNaN(scale_Min) && !Double.IsNaN(scale_Max))
				{
					xMin = scale_Min;
					xMax = scale_Max;
					return;
				}

				GraphHelper.SetScaleXAuto(minScaleX, maxScaleX, margeScaleX, ref xMin, ref xMax);
				#endregion ONE X-Y GRAPH
			}
			else
			{
				#region NON ONE X-Y GRAPH

				if (!Double.IsNaN(scale_xMin) && !Double.IsNaN(scale_xMax))
				{
					xMin = scale_xMin;
					xMax = scale_xMax;
					return;
				}

				// Only one bound is set here. CalculateDelta then returns the absolute value of
				// that bound, which is used as the window width.
				Double xDelta = GraphHelper.CalculateDelta(scale_xMin, scale_xMax);
				if (!Double.IsNaN(xDelta))
				{
					// The margin is a fraction of the smaller of the configured delta and the data
					// span, so a narrow window is not padded by the full data range.
					Double valMarge = Math.Min(xDelta, (maxScaleX - minScaleX)) * margeScaleX;
					if (maxScaleX != Double.MinValue)
						xMax = maxScaleX + valMarge; //It is not defined the initial value

					if (minScaleX != Double.MaxValue)
					{
						Double delta1 = minScaleX - valMarge;

						// The lower bound never reaches further back than one delta below xMax, so
						// a single bound plus the data span gives a window of at most delta width.
						xMin = Math.Max(delta1, xMax - xDelta);
					}
					else
					{
						xMin = xMax - xDelta;
					}
					return;
				}

				GraphHelper.SetScaleXAuto(minScaleX, maxScaleX, margeScaleX, ref xMin, ref xMax);

				#endregion NON ONE X-Y GRAPH
			}
		}

		public static void DefineScaleY(
			GraphFormPersistenceData persistenceData,
			Double minScaleY,
			Double maxScaleY,
			ref Double yMin,
			ref Double yMax,
			bool isY2Axis,
			Double margeScaleY = GraphHelper.MargeScaleY)
		{
			// The manual scale fills in only what is set. A missing bound comes from the data
			// bound padded by a fraction of its own absolute value. For example, max 200 with 0.05
			// gives 210.
			if (persistenceData.IsManualScaleV)
			{
				//Inverse less - greater values
				Double scale_yMin = isY2Axis ? persistenceData.ScaleMinV2 : persistenceData.ScaleMinV;
				Double scale_yMax = isY2Axis ? persistenceData.ScaleMaxV2 : persistenceData.ScaleMaxV;

				if (!Double.IsNaN(scale_yMin) && !Double.IsNaN(scale_yMax))
				{
					if (scale_yMin > scale_yMax)
					{
						Double swap = scale_yMin;
						scale_yMin = scale_yMax;
						scale_yMax = swap;

						// A reversed manual range is corrected and also stored back, so later
						// reads see it already ordered.
						if (isY2Axis)
						{
							persistenceData.ScaleMinV2 = scale_yMin;
							persistenceData.ScaleMaxV2 = scale_yMax;
						}
						else
						{
							persistenceData.ScaleMinV = scale_yMin;
							persistenceData.ScaleMaxV = scale_yMax;
						}
					}

					yMin = scale_yMin;
					yMax = scale_yMax;
				}
				else if (!Double.IsNaN(scale_yMin))
				{
					yMin = scale_yMin;

					if (maxScaleY != Double.MinValue)
						yMax = maxScaleY + Math.Abs(maxScaleY * margeScaleY);
				}
				else if (!Double.IsNaN(scale_yMax))
				{
					if (minScaleY != Double.MaxValue)
						yMin = minScaleY - Math.Abs(minScaleY * margeScaleY);
					yMax = scale_yMax;
				}
				else
				{
					if (minScaleY != Double.MaxValue)
						yMin = minScaleY - Math.Abs(minScaleY * margeScaleY);
					if (maxScaleY != Double.MinValue)
						yMax = maxScaleY + Math.Abs(maxScaleY * margeScaleY);
				}
			}
			else
			{
				if (minScaleY != Double.MaxValue)
					yMin = minScaleY - Math.Abs(minScaleY * margeScaleY);
				if (maxScaleY != Double.MinValue)
					yMax = maxScaleY + Math.Abs(maxScaleY * margeScaleY);
			}
		}

		/// <summary>
		/// Calculate the optimal axis grid interval based on the data range and visualization parameters
		/// </summary>
		/// <param name="min">Minimum value of the data range. Will be modified if axes rounding is enabled</param>
		/// <param name="max">Maximum value of the data range. Will be modified if axes rounding is enabled</param>
		/// <param name="ratio">Used to calculate an order of magnitude of the interval</param>
		/// <param name="steps">Maximum number of steps (grid lines) allowed on the axis</param>
		/// <param name="enableAxesRounding">When true, rounds min/max values to the calculated interval</param>
		/// <returns>The calculated grid interval size, or double.NaN if calculation fails</returns>
		public static double CalcInterval(ref double min, ref double max, double ratio = 10, double steps = 20, bool enableAxesRounding = false)
		{
			// Calculate the order of magnitude of the interval
			// This divides the total range by the ratio to determine the base scale
			double order = Math.Floor(Math.Log10((max - min) / ratio));

			//Exit if order is invalid
			if (double.IsNaN(order) || double.IsInfinity(order))
				return double.NaN;

			// Standard interval multipliers that provide nice round numbers
			// These will be used to create intervals like 1, 2, 5, 10, 20, 50, 100, etc.
			double[] mult = new double[] { 1, 2, 5 };

			// Tries 1, 2, 5 times 10^order, then the next decade up, until the interval count fits
			// into steps. For example, range 0..37 with ratio 10 gives order 0; intervals 1 and 2
			// give too many steps, and interval 5 is chosen.
			while (true)
			{
				// Try each multiplier to find an appropriate interval
				for (var i = 0; i < mult.Length; ++i)
				{
					// Calculate the actual interval size by multiplying the base order
					// by the current multiplier (e.g., 10 * 1 = 10, 10 * 2 = 20, etc.)
					double interval = mult[i] * Math.Pow(10, order);

					// If enabled, round the axis limits to align with the interval
					// This ensures the axis starts and ends with grid lines
					if (enableAxesRounding)
					{
						// With rounding on, min/max are widened to each candidate interval in
						// turn, so the step check runs on the already rounded limits. Once they
						// have been changed by an earlier candidate, they stay changed.
						min = Math.Floor(min / interval) * interval;
						max = Math.Ceiling(max / interval) * interval;
					}

					// Check if this interval creates a reasonable number of steps
					// If the resulting axis has fewer steps than the maximum allowed, use this interval
					if ((max - min) / interval <= steps)
						return interval;
				}
				order++; // Move to the next order of magnitude if no suitable interval was found
			}
		}

		public static string GetColorString(Color color, float brightnessThresholdToDarken = 0.7f)
		{
			// Rec. 601 luma (0.299/0.587/0.114) scaled to 0..1; despite the name this is perceived
			// brightness, not the largest channel. Pure white gives 1.0, pure yellow about 0.886.
			float maxColorComponent = (float)((color.R * 0.299) + (color.G * 0.587) + (color.B * 0.114)) / 255.0f;
			if (maxColorComponent > brightnessThresholdToDarken)
			{
				// The factor falls from 0.9 as brightness rises past the threshold. White at the
				// default 0.7 gives 0.9 - 0.15 = 0.75, so 255 becomes 191 (BF). Alpha is kept but
				// left out of the hex string.
				double factor = 0.9 - ((maxColorComponent - brightnessThresholdToDarken) / 2.0f);

				color = Color.FromArgb(
					color.A,
					(int)(Math.Round(color.R * factor)),
					(int)(Math.Round(color.G * factor)),
					(int)(Math.Round(color.B * factor)));
			}
			return "#" + color.R.ToString("X2") +
					color.G.ToString("X2") +
					color.B.ToString("X2");
		}

		/// <summary>
		/// Fix the value for not accepted
		/// </summary>
		public static Double FixValue(Double val, Double defaultValue = double.NaN)
		{
			// The MinValue/MaxValue sentinels are treated the same as NaN and infinity.
			if (Double.IsNaN(val) || Double.IsInfinity(val) || val == Double.MinValue || val == Double.MaxValue)
			{
				return defaultValue;
			}

			return val;
		}

		public static string GetAxisLabelFormat(double min, double max, double interval)
		{
			int minDecimals = DoubleHelper.CountDecimalPlaces(min);
			int maxDecimals = DoubleHelper.CountDecimalPlaces(max);
			int intDecimals = DoubleHelper.CountDecimalPlaces(interval);

			var decimals = Math.Max(minDecimals, Math.Max(maxDecimals, intDecimals));

			// The format uses the most decimals found in min, max or interval, so every label
			// shows the same precision. For example, 0.25 and 1.5 give "#0.00".
			return decimals > 0 ? "#0." + new String('0', decimals) : "#0";
		}

		#region INTERNAL METHODS

		private static Double CalculateDelta(Double a, Double b)
		{
			// The delta is NaN only when both inputs are NaN.
			Double result = Double.NaN;

			if (!Double.IsNaN(a) && !Double.IsNaN(b))
			{
				if (a > b)
				{
					result = Math.Abs(a - b);
				}
				else
				{
					result = Math.Abs(b - a);
				}
			}
			else if (!Double.IsNaN(b))
			{
				result = Math.Abs(b);
			}
			else if (!Double.IsNaN(a))
			{
				result = Math.Abs(a);
			}

			return result;
		}

		private static void SetScaleXAuto(Double minScaleX, Double maxScaleX, Double margeScaleX, ref Double xMin, ref Double xMax)
		{
			// The margin is a fraction of the data span. With no data, the sentinels make this
			// huge, but the guards below then skip the assignment.
			Double margenValue = Math.Abs((maxScaleX - minScaleX) * margeScaleX);

			if (minScaleX != Double.MaxValue)
			{
				xMin = minScaleX - margenValue;
			}
			if (maxScaleX != Double.MinValue)
			{
				xMax = maxScaleX + margenValue;
			}
		}
		#endregion INTERNAL METHODS
	}
}
