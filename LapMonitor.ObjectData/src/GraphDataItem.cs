/*
 * Describes one plotted point as a flat record: the graph and curve it belongs to, its X and Y
 * values, and the display settings of its curve, axes, labels and marks. Style, mark and position
 * settings are plain strings, and the constants name string values, some of which the constructor
 * uses as defaults. Graph-level settings such as axis ranges and titles are carried on every item
 * rather than on a separate graph object.
 */
using System;

namespace LapMonitor.ObjectData;

    public class GraphDataItem
    {
        #region Public constant

        // Point size (mark size)
        public const int SymbolSizeSmall = 3;
        public const int SymbolSizeMedium = 5;
        public const int SymbolSizeLarge = 7;

        // Curve style
        public const string StyleNone = "None";
        public const string StyleSolid = "Solid";
        public const string StyleDashed = "Dashed";
        public const string StyleDotted = "Dotted";
        public const string StyleDashDot = "DashDot";

        // Curve point symbol
        public const string MarkTypeNone = "None";
        public const string MarkTypeCircle = "Circle";
        public const string MarkTypeSquare = "Square";
        public const string MarkTypeDiamond = "Diamond";
        public const string MarkTypeTriangle = "Triangle";

        // Curve point symbol size
        public const string MarkSizeSmall = "2pt";
        public const string MarkSizeMedium = "3pt";
        public const string MarkSizeLarge = "7pt";

        // Specific to element color (label, color mark, etc)
        public const string ColorBlank = "#00ffffff";

        // Curve label position
        public const string PositionCenter = "Center";
        public const string PositionLeft = "Left";
        public const string PositionRight = "Right";
        public const string PositionTopRight = "TopRight";

        #endregion

        #region constructor

        /// <summary>
        /// Sets only identity, position and colour from arguments. The style defaults are a solid
        /// line, no mark, MarkSizeSmall ('2pt'), ColorBlank mark colour, a centred label and a
        /// '1pt' line. Everything else keeps its type default: axis bounds and intervals 0, flags
        /// false, DateTime values DateTime.MinValue, and LabelColor, LabelBackground, titles and
        /// label formats null.
        /// </summary>
        public GraphDataItem(string graphId, string graphName, string curveId, string curveName, double xValue,
                             double yValue, string color)
        {
            GraphId = graphId;
            GraphName = graphName;
            CurveId = curveId;
            CurveName = curveName;
            XValue = xValue;
            YValue = yValue;
            Color = color;
            Label = string.Empty;
            Style = StyleSolid;
            MarkType = MarkTypeNone;
            // MarkSize takes the string MarkSizeSmall; the integer SymbolSize constants are a
            // separate scale.
            MarkSize = MarkSizeSmall;
            MarkColor = ColorBlank;
            LabelPosition = PositionCenter;
            LineSize = "1pt";
        }

        #endregion

        #region Properties

        public string GraphId { get; set; }

        /// <summary>
        /// The graph id, under the name the print preview filters a graph's items by.
        /// </summary>
        public string SerieName => GraphId;
        /// <summary>
        /// GraphName and CurveName sit beside the ids, so each row carries its own display names.
        /// </summary>
        public string GraphName { get; set; }
        public string CurveId { get; set; }
        public string CurveName { get; set; }

        public double XValue { get; set; }
        public double YValue { get; set; }

        /// <summary>
        /// Graph option
        /// </summary>
        public double XAxisMin { get; set; }

        public double XAxisMax { get; set; }
        public double XAxisInterval { get; set; }
        public string XAxisLabelFormat { get; set; }

        /// <summary>
        /// Like the X bounds, the Y and Y2 bounds and intervals start at 0 when not assigned, so 0
        /// cannot be told apart from unset.
        /// </summary>
        public double YAxisMin { get; set; }
        public double YAxisMax { get; set; }

        public double Y2AxisMin { get; set; }
        public double Y2AxisMax { get; set; }

        public double YAxisInterval { get; set; }
        public double Y2AxisInterval { get; set; }
        public string YAxisLabelFormat { get; set; }
        public string Y2AxisLabelFormat { get; set; }

        public bool HideName { get; set; }

        // Curve and mark color
        public string Color { get; set; }

        // Label
        public string Label { get; set; }
        public string Style { get; set; }
        public string MarkType { get; set; }
        public string MarkSize { get; set; }
        public string MarkColor { get; set; }
        public double LabelRotation { get; set; }
        public string LabelPosition { get; set; }
        public string LabelColor { get; set; }
        public string LabelBackground { get; set; }

        // Format
        public bool IsTimeOfTheDayAxis { get; set; }
        /// <summary>
        /// Left at DateTime.MinValue by the constructor; it is independent of XValue, which the
        /// constructor does set.
        /// </summary>
        public DateTime XValueTime { get; set; }
        public DateTime XAxisTimeMin { get; set; }
        public DateTime XAxisTimeMax { get; set; }
        public bool HideXAxisLabel { get; set; }
        public string LineSize { get; set; }

        public bool IsY2Axis { get; set; }
        public bool HideY1Axis { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public string XAxisTitle { get; set; }
        public string YAxisTitle { get; set; }
        public string Y2AxisTitle { get; set; }

        #endregion
    }
