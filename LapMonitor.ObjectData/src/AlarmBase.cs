/*
 * Holds one alarm's configuration as a serializable settings object. It covers a master switch
 * plus four detectors: fixed range, moving mean, linear regression and zone. Each detector has
 * warning and alert settings, most with a lap count and a popup switch. Public "...Base"
 * properties expose every field to XmlSerializer under shorter element names and hide them from
 * property grids; several setters clamp lap counts on the way in. CopyBasePropertiesOnlyFromAToB
 * is the one routine that copies every field, and both Clone and SetProperties go through it, so a
 * new field must be added there to survive either call.
 */
using Atom.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using DevExpress.Utils;

namespace LapMonitor.ObjectData
{
    /// <summary>
    /// Marked serializable, and every property is hidden with Browsable(false), so these members
    /// are reached through code and XML rather than edited directly in a property grid.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Atom.Core.Editors.PropertySorter))]
    public class AlarmBase : ICloneable
    {
        #region Private field

        /// <summary>
        /// Lap numbers kept with the alarm settings; the copy routine gives each alarm its own list
        /// instead of sharing the source's.
        /// </summary>
        private List<int> _popupAlarmVisualiezedLaps = new List<int>();

        /// <summary>
        /// Master switch, on by default; every detector switch below starts off.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Range detector: separate warning and alert bounds, each with its own lap count. The
        /// bounds default to 0.
        /// </summary>
        private bool _rangeAlarmEnabled = false;
        private double _rangeWarningMin = 0;
        private double _rangeWarningMax = 0;
        /// <summary>
        /// Lap counts start at 1, matching the floor their setters enforce, so a new instance
        /// already satisfies the clamp.
        /// </summary>
        private int _rangeWarningNbLap = 1;
        private double _rangeAlertMin = 0;
        private double _rangeAlertMax = 0;
        private int _rangeAlertNbLap = 1;
        private bool _rangeAlertPopupEnabled = false;
        private bool _rangeWarningPopupEnabled = false;

        /// <summary>
        /// Moving-mean detector settings; the window size starts at 0 and has no clamp in its
        /// setter.
        /// </summary>
        private bool _movingMeanEnabled = false;
        private int _movingMeanSizeMean = 0;
        private double _movingMeanDeltaMin = 0;
        private double _movingMeanDeltaMax = 0;
        private int _movingMeanWarningNbLap = 1;
        private int _movingMeanAlertNbLap = 1;
        private bool _movingMeanAlertPopupEnabled = false;
        private bool _movingMeanWarningPopupEnabled = false;

        /// <summary>
        /// Linear-regression settings; its two lap counts default to 0 and are floored at 0 rather
        /// than 1.
        /// </summary>
        private bool _linearRegressionEnabled = false;
        private int _linearRegressionCalculNbLap = 0;
        private double _linearRegressionWarningRange = 0;
        private double _linearRegressionRangeAlert = 0;
        private int _linearRegressionNbLapMiniForCalculate = 0;
        private bool _linearRegressionAlertPopupEnabled = false;
        private bool _linearRegressionWarningPopupEnabled = false;

        /// <summary>
        /// Zone detector: only an enable flag and two lap counts, with no thresholds stored here.
        /// </summary>
        private bool _zoneAlarmEnabled = false;
        private int _zoneWarnNbLap = 1;
        private int _zoneAlertNbLap = 1;
        
        #endregion

        #region Propriete


        /// <summary>
        /// Hidden from property grids; exposed for serialization and for code that records laps.
        /// </summary>
        [Browsable(false)]
        public List<int> PopupAlarmVisualiezedLaps
        {
            // Returns the live list, not a copy, so callers that add or remove laps change this
            // alarm's state directly.
            get
            {
                return _popupAlarmVisualiezedLaps;
            }
            set
            {
                // Stores the given reference as is; the list is then shared with the caller until
                // a copy routine replaces it.
                _popupAlarmVisualiezedLaps = value;
            }
        }



        /// <summary>
        /// XmlSerializer writes and reads this as "Enabled", without the "Base" suffix. Renaming
        /// the attribute value changes which element existing XML maps to.
        /// </summary>
        [Browsable(false)]
        [XmlElement("Enabled")]
        public bool EnabledBase
        {
            get { return _enabled; }
            set { _enabled = value; }
        }


        [Browsable(false)]
        [XmlElement("RangeAlarmEnabled")]
        public bool RangeAlarmEnabledBase
        {
            get { return _rangeAlarmEnabled; }
            set { _rangeAlarmEnabled = value; }
        }
        [Browsable(false)]
        [XmlElement("RangeWarningMin")]
        public double RangeWarningMinBase
        {
            get { return _rangeWarningMin; }
            set { _rangeWarningMin = value; }
        }
        [Browsable(false)]
        [XmlElement("RangeWarningMax")]
        public double RangeWarningMaxBase
        {
            get { return _rangeWarningMax; }
            set { _rangeWarningMax = value; }
        }

        [Browsable(false)]
        [XmlElement("RangeWarningNbLap")]
        public int RangeWarningNbLapBase
        {
            get { return _rangeWarningNbLap; }
            // Floors the lap count at 1, so 0 or -3 both become 1. XmlSerializer goes through this
            // setter, so values loaded from XML are clamped as well.
            set { _rangeWarningNbLap = Math.Max(1, value); }
        }
        [Browsable(false)]
        [XmlElement("RangeAlertMin")]
        public double RangeAlertMinBase
        {
            get { return _rangeAlertMin; }
            set { _rangeAlertMin = value; }
        }
        [Browsable(false)]
        [XmlElement("RangeAlertMax")]
        public double RangeAlertMaxBase
        {
            get { return _rangeAlertMax; }
            set { _rangeAlertMax = value; }
        }
        [Browsable(false)]
        [XmlElement("RangeAlertNbLap")]
        public int RangeAlertNbLapBase
        {
            get { return _rangeAlertNbLap; }
            // Same floor of 1 as the warning lap count, e.g. a loaded value of 0 is stored as 1.
            set { _rangeAlertNbLap = Math.Max(1, value); }
        }

        [Browsable(false)]
        [XmlElement("RangeAlertPopupEnabled")]
        public bool RangeAlertPopupEnabledBase
        {
            get { return _rangeAlertPopupEnabled; }
            set { _rangeAlertPopupEnabled = value; }
        }

        [Browsable(false)]
        [XmlElement("RangeWarningPopupEnabled")]
        public bool RangeWarningPopupEnabledBase
        {
            get { return _rangeWarningPopupEnabled; }
            set { _rangeWarningPopupEnabled = value; }
        }


        [Browsable(false)]
        [XmlElement("MovingMeanEnabled")]
        public bool MovingMeanEnabledBase
        {
            get { return _movingMeanEnabled; }
            set { _movingMeanEnabled = value; }
        }
        [Browsable(false)]
        [XmlElement("MovingMeanSizeMean")]
        public int MovingMeanSizeMeanBase
        {
            get { return _movingMeanSizeMean; }
            set { _movingMeanSizeMean = value; }
        }
        [Browsable(false)]
        [XmlElement("MovingMeanDeltaMin")]
        public double MovingMeanDeltaMinBase
        {
            get { return _movingMeanDeltaMin; }
            set { _movingMeanDeltaMin = value; }
        }
        [Browsable(false)]
        [XmlElement("MovingMeanDeltaMax")]
        public double MovingMeanDeltaMaxBase
        {
            get { return _movingMeanDeltaMax; }
            set { _movingMeanDeltaMax = value; }
        }
        [Browsable(false)]
        [XmlElement("MovingMeanWarningNbLap")]
        public int MovingMeanWarningNbLapBase
        {
            get { return _movingMeanWarningNbLap; }
            // Floors at 1; the alert counterpart below does the same.
            set { _movingMeanWarningNbLap = Math.Max(1, value); }
        }
        [Browsable(false)]
        [XmlElement("MovingMeanAlertNbLap")]
        public int MovingMeanAlertNbLapBase
        {
            get { return _movingMeanAlertNbLap; }
            set { _movingMeanAlertNbLap = Math.Max(1, value); }
        }


        [Browsable(false)]
        [XmlElement("MovingMeanAlertPopupEnabled")]
        public bool MovingMeanAlertPopupEnabledBase
        {
            get { return _movingMeanAlertPopupEnabled; }
            set { _movingMeanAlertPopupEnabled = value; }
        }

        [Browsable(false)]
        [XmlElement("MovingMeanWarningPopupEnabled")]
        public bool MovingMeanWarningPopupEnabledBase
        {
            get { return _movingMeanWarningPopupEnabled; }
            set { _movingMeanWarningPopupEnabled = value; }
        }

       

        [Browsable(false)]
        [XmlElement("LinearRegressionEnabled")]
        public bool LinearRegressionEnabledBase
        {
            get { return _linearRegressionEnabled; }
            set { _linearRegressionEnabled = value; }
        }

        [Browsable(false)]
        [XmlElement("LinearRegressionCalculNbLap")]
        public int LinearRegressionCalculNbLapBase
        {
            get { return _linearRegressionCalculNbLap; }
            // Floors at 0 rather than 1, e.g. -5 becomes 0 and 4 stays 4. This is why the default
            // of 0 here is a valid value.
            set { if (value <= 0) _linearRegressionCalculNbLap = 0; else _linearRegressionCalculNbLap = value; }
        }

        [Browsable(false)]
        [XmlElement("LinearRegressionRangeWarning")]
        public double LinearRegressionRangeWarningBase
        {
            get { return _linearRegressionWarningRange; }
            set { _linearRegressionWarningRange = value; }
        }

        [Browsable(false)]
        [XmlElement("LinearRegressionRangeAlert")]
        public double LinearRegressionRangeAlertBase
        {
            get { return _linearRegressionRangeAlert; }
            set { _linearRegressionRangeAlert = value; }
        }

        [Browsable(false)]
        [XmlElement("LinearRegressionNbLapMiniForCalculate")]
        public int LinearRegressionNbLapMiniForCalculateBase
        {
            get { return _linearRegressionNbLapMiniForCalculate; }
            // Same rule as the calculation lap count: any value up to 0 is stored as 0.
            set { if (value <= 0) _linearRegressionNbLapMiniForCalculate = 0; else _linearRegressionNbLapMiniForCalculate = value; }
        }

        /// <summary>
        /// The element name keeps the spelling "Altert", unlike the property name. XML files must
        /// use this exact element for the value to load.
        /// </summary>
        [Browsable(false)]
        [XmlElement("LinearRegressionAltertPopupEnabled")]
        public bool LinearRegressionAlertPopupEnabledBase
        {
            get { return _linearRegressionAlertPopupEnabled; }
            set { _linearRegressionAlertPopupEnabled = value; }
        }

        [Browsable(false)]
        [XmlElement("LinearRegressionWarningPopupEnabled")]
        public bool LinearRegressionWarningPopupEnabledBase
        {
            get { return _linearRegressionWarningPopupEnabled; }
            set { _linearRegressionWarningPopupEnabled = value; }
        }


        [Browsable(false)]
        [XmlElement("ZoneAlarmEnabled")]
        public bool ZoneAlarmEnabledBase
        {
            get { return _zoneAlarmEnabled; }
            set { _zoneAlarmEnabled = value; }
        }
        [Browsable(false)]
        [XmlElement("ZoneWarnNbLap")]
        public int ZoneWarnNbLapBase
        {
            get { return _zoneWarnNbLap; }
            // Zone lap counts also floor at 1, like the range and moving-mean counts.
            set { _zoneWarnNbLap = Math.Max(1, value); }
        }
        [Browsable(false)]
        [XmlElement("ZoneAlertNbLap")]
        public int ZoneAlertNbLapBase
        {
            get { return _zoneAlertNbLap; }
            set { _zoneAlertNbLap = Math.Max(1, value); }
        }


        #endregion

        #region Constructeur

        /// <summary>
        /// Leaves all state to the field initializers: enabled on, every detector off, lap counts
        /// at 1 and an empty lap list.
        /// </summary>
        public AlarmBase()
            : base()
        {
        }
        #endregion

        #region Methode public

        /// <summary>
        /// Builds a fresh AlarmBase and copies every field into it, including a separate copy of
        /// the lap list, so later edits to either object do not affect the other.
        /// </summary>
        public object Clone()
        {
            AlarmBase alarmToClone = new AlarmBase();

            CopyBasePropertiesOnlyFromAToB(this, alarmToClone);

            return alarmToClone;
        }

        /// <summary>
        /// Overwrites this instance with a's values through the same copy routine. A null a leaves
        /// this object unchanged because the routine skips null sources.
        /// </summary>
        public void SetProperties(AlarmBase a)
        { 
            this.CopyBasePropertiesOnlyFromAToB(a, this);
        }
        #endregion

        #region Methode protected

        /// <summary>
        /// Copies by assigning fields directly, bypassing the setters. The clamps still hold
        /// because the source fields could only have been set through those setters or the
        /// initializers. Every field declared in this class is copied here.
        /// </summary>
        protected void CopyBasePropertiesOnlyFromAToB(AlarmBase alarmA, AlarmBase alarmB)
        {
            // A null source makes the whole call a no-op; alarmB keeps its current values.
            if (alarmA != null)
            {
                // The six popup flags are copied after the detector settings; the order has no
                // effect because each assignment is independent.
                alarmB._enabled = alarmA._enabled;
                alarmB._rangeAlarmEnabled = alarmA._rangeAlarmEnabled;
                alarmB._rangeAlertMax = alarmA._rangeAlertMax;
                alarmB._rangeAlertMin = alarmA._rangeAlertMin;
                alarmB._rangeAlertNbLap = alarmA._rangeAlertNbLap;
                alarmB._rangeWarningMax = alarmA._rangeWarningMax;
                alarmB._rangeWarningMin = alarmA._rangeWarningMin;
                alarmB._rangeWarningNbLap = alarmA._rangeWarningNbLap;

                alarmB._movingMeanAlertNbLap = alarmA._movingMeanAlertNbLap;
                alarmB._movingMeanDeltaMax = alarmA._movingMeanDeltaMax;
                alarmB._movingMeanDeltaMin = alarmA._movingMeanDeltaMin;
                alarmB._movingMeanEnabled = alarmA._movingMeanEnabled;
                alarmB._movingMeanSizeMean = alarmA._movingMeanSizeMean;
                alarmB._movingMeanWarningNbLap = alarmA._movingMeanWarningNbLap;

                alarmB._linearRegressionCalculNbLap = alarmA._linearRegressionCalculNbLap;
                alarmB._linearRegressionEnabled = alarmA._linearRegressionEnabled;
                alarmB._linearRegressionRangeAlert = alarmA._linearRegressionRangeAlert ;
                alarmB._linearRegressionWarningRange = alarmA._linearRegressionWarningRange;
                alarmB._linearRegressionNbLapMiniForCalculate = alarmA._linearRegressionNbLapMiniForCalculate;

                alarmB._zoneAlarmEnabled = alarmA._zoneAlarmEnabled;
                alarmB._zoneWarnNbLap = alarmA._zoneWarnNbLap;
                alarmB._zoneAlertNbLap = alarmA._zoneAlertNbLap;

                alarmB._rangeAlertPopupEnabled = alarmA._rangeAlertPopupEnabled;

                alarmB._movingMeanAlertPopupEnabled = alarmA._movingMeanAlertPopupEnabled;

                alarmB._linearRegressionAlertPopupEnabled = alarmA._linearRegressionAlertPopupEnabled;

                alarmB._rangeWarningPopupEnabled = alarmA._rangeWarningPopupEnabled;

                alarmB._movingMeanWarningPopupEnabled = alarmA._movingMeanWarningPopupEnabled;

                alarmB._linearRegressionWarningPopupEnabled = alarmA._linearRegressionWarningPopupEnabled;

                // When the source list has entries, the target gets a new list with the same
                // values. For example, source laps [3, 7] give the target its own [3, 7], sized to
                // the source count.
                if (!alarmA._popupAlarmVisualiezedLaps.IsNullOrEmpty())
                {
                    // The new list keeps target and source separate, so recording a lap on one
                    // alarm does not show up on its clone.
                    alarmB._popupAlarmVisualiezedLaps = new List<int>(alarmA._popupAlarmVisualiezedLaps.Count);
                    alarmB._popupAlarmVisualiezedLaps.AddRange(alarmA._popupAlarmVisualiezedLaps);
                }
                else
                {
                    // Otherwise the target gets a new empty list, replacing whatever it held, even
                    // when the source's list is null.
                    alarmB._popupAlarmVisualiezedLaps = new List<int>();
                }
            }
        }
        #endregion
    }
}
