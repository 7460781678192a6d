/*
 * Holds a named zone as an X array plus warning and alert top and bottom arrays, with every array
 * hidden from property grids so only the name is shown. Clone produces a deep copy in which each
 * array is cloned, so changing an element in the copy leaves the original untouched.
 */
using System;
using System.ComponentModel;

namespace LapMonitor.ObjectData
{
    [Serializable]
    public class Zone : ICloneable
    {
        private double[] _zoneX;        
        private double[] _zoneWarnTop;
        private double[] _zoneWarnBottom;
        private double[] _zoneAlertTop;
        private double[] _zoneAlertBottom;
        /// <summary>
        /// Starts as an empty string, so a new Zone already has a name that Clone can copy.
        /// </summary>
        private string _zoneName = string.Empty;

        [Browsable(false)]
        public double[] ZoneWarnTop
        {
            get => _zoneWarnTop;
            set => _zoneWarnTop = value;
        }
        [Browsable(false)]
        public double[] ZoneWarnBottom
        {
            get => _zoneWarnBottom;
            set => _zoneWarnBottom = value;
        }
        [Browsable(false)]
        public double[] ZoneAlertTop
        {
            get => _zoneAlertTop;
            set => _zoneAlertTop = value;
        }
        [Browsable(false)]
        public double[] ZoneAlertBottom
        {
            get => _zoneAlertBottom;
            set => _zoneAlertBottom = value;
        }        
        [Browsable(false)]
        public double[] ZoneX
        {
            get => _zoneX;
            set => _zoneX = value;
        }
        public string ZoneName
        {
            get => _zoneName;
            set => _zoneName = value;
        }
        public object Clone()
        {
            // Each array field is dereferenced here, so all five arrays must be set before
            // cloning; only the name has a non-null default.
            return new Zone
            {
                _zoneName = (string)_zoneName.Clone(),
                _zoneX = (double[])_zoneX.Clone(),
                _zoneWarnTop = (double[])_zoneWarnTop.Clone(),
                _zoneWarnBottom = (double[])_zoneWarnBottom.Clone(),
                _zoneAlertTop = (double[])_zoneAlertTop.Clone(),
                _zoneAlertBottom = (double[])_zoneAlertBottom.Clone()

            };
        }
    }
}
