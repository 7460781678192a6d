/*
 * Gathers everything computed for drawing one graph: the alarm and zone it is checked against, and
 * the primary, secondary and not-processed data as int-keyed dictionaries. It also holds point
 * arrays split by status (normal, warning, alert), moving-mean, linear-regression, zone-band and
 * trend-line series, and lap ordering maps. All members are settable properties with no logic;
 * only XMin and XMax are initialised, and every other reference property starts null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Atom.Core;

namespace LapMonitor.ObjectData;

    public class GraphDrawData
    {
        public GraphDrawData()
        {
            // The range starts inverted (XMin greater than XMax), so the first value folded in
            // with Math.Min and Math.Max becomes both bounds; e.g. after x = 5 both are 5, and
            // after x = 2 the range is 2 to 5.
            XMin = double.MaxValue;
            XMax = double.MinValue;
        }

        public Alarm Alarm { get; set; }

        /// <summary>
        /// Filtered and not-processed values are kept per axis here and as PointD pairs in
        /// DataFiltered and DataNotProcessed; secondary series add an outer int key per series.
        /// </summary>
        public Dictionary<int, double> DataFilteredX { get; set; }
        public Dictionary<int, Dictionary<int, double>> SecondaryDataX { get; set; }
        public Dictionary<int, double> DataNotProcessedX { get; set; }

        public Dictionary<int, double> DataFilteredY { get; set; }
        public Dictionary<int, Dictionary<int, double>> SecondaryDataY { get; set; }
        public Dictionary<int, double> DataNotProcessedY { get; set; }

        public Zone Zone { get; set; }
        public bool IsGraphXy { get; set; }

        public Dictionary<int, PointD> PointAlert { get; set; }
        public Dictionary<int, PointD> PointWarning { get; set; } 
        public AlarmResult AlarmResult { get; set; }
        
        public Dictionary<int, PointD> DataFiltered { get; set; }
        public Dictionary<int, Dictionary<int, PointD>> SecondaryData { get; set; }
        public Dictionary<int, Color> SecondaryColor { get; set; }
        public Dictionary<int, string> SecondaryName { get; set; }
        public Dictionary<int, PointD> DataNotProcessed { get; set; }


        public double XMin { get; set; }
        public double XMax { get; set; }
           
        public double[] XNormalPoint { get; set; }
        public double[] YNormalPoint { get; set; }
        public double[] XNotProcessedPoints { get; set; }
        public double[] YNotProcessedPoints { get; set; }

        public double[] XWarningPoint { get; set; }
        public double[] YWarningPoint { get; set; }
        public double[] XAlertPoint { get; set; }
        public double[] YAlertPoint { get; set; }

        public double[] XMoveMeanPoint { get; set; }
        public double[] YMoveMeanPoint { get; set; }
        public double[] YMinMoveMeanPoint { get; set; }
        public double[] YMaxMoveMeanPoint { get; set; }

        public double[] XLinearRegNormalPoint { get; set; }
        public double[] YLinearRegNormalPoint { get; set; }

        public double[] XLinearRegWarningPoint { get; set; }
        public double[] YLinearRegWarningPoint { get; set; }
        public double[] XLinearRegAlertPoint { get; set; }
        public double[] YLinearRegAlertPoint { get; set; }

        public double[] XZoneValues { get; set; }
        public double[] ZoneWarnBottomValues { get; set; }
        public double[] ZoneWarnTopValues { get; set; }
        public double[] ZoneAlertBottomValues { get; set; }
        public double[] ZoneAlertTopValues { get; set; }

        public Dictionary<Guid, Dictionary<int, int>> SortedLaps { get; set; }
        public Dictionary<int, Dictionary<Guid, Dictionary<int, int>>> SecondarySortedLaps { get; set; }


        public double[] DataTrendlineX { get; set; }
        public double[] DataTrendlineY { get; set; }
    }
