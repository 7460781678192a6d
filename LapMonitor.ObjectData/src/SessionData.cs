using Atom.Core;
using Atom.Core.Editors;
using LapMonitor.StaticData;
using LapMonitor.ObjectData.Helpers;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
 
namespace LapMonitor.ObjectData
{
    /// <summary>
    /// Session Data.
    /// </summary>
    /// <seealso cref="System.Object" />
    /// <seealso cref="System.ICloneable" />
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class SessionData : ICloneable
    {
        #region Private Members
 
        /// <summary>
        /// Defaults are empty strings rather than null, so the channel and path settings never read
        /// as null unless a caller assigns null.
        /// </summary>
        private ReportData _channelsData;
        private Guid _sessionId;
        private string _watchingReportFilePath = string.Empty;
        private string _nameChannelAbsoluteLap = string.Empty;
        private string _nameChannelRun = string.Empty;
        private string _nameChannelLapInRun = string.Empty;
        private string _nameChannelComment = string.Empty;
        private string _nameChannelTime = string.Empty;
        private string _nameChannelTags = string.Empty;
        private string _nameSession = string.Empty;
        /// <summary>
        /// Starting lap count for a new session. The setter below keeps the value positive.
        /// </summary>
        private int _nbTotalLapSession = 400;
        private string _exportCsvFilePath = string.Empty;
 
        #endregion
 
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SessionData"/> class.
        /// </summary>
        public SessionData()
        {
            // The constructor always creates an empty ReportData and a new Guid. Clone and
            // GetProperties replace the Guid through CopyPropertiesOnlyFromAtoB, so the fresh one
            // does not survive there.
            _channelsData = new ReportData();
            _sessionId = Guid.NewGuid();
        }
        #endregion Constructor
 
        #region Public Properties
        /// <summary>
        /// Gets or sets the channels data.
        /// </summary>
        /// <value>The channels data.</value>
        [Browsable(false)]
        public ReportData ChannelsData
        {
            get
            {
                return _channelsData;
            }
            // No null check. A null here makes SortLaps and Clone throw NullReferenceException.
            set
            {
                _channelsData = value;
            }
        }
        /// <summary>
        /// Gets or sets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        [Browsable(false)]
        public Guid SessionId
        {
            get
            {
                return _sessionId;
            }
            // SessionId is overwritten whenever this instance receives properties from another
            // SessionData, so the id follows the copied settings.
            set
            {
                _sessionId = value;
            }
        }
 
        #region Lap properties
        /// <summary>
        /// Gets or sets the name channel lap number.
        /// </summary>
        /// <value>The name channel lap number.</value>
        [Category("Datasource")]
        [Description("Datasource name that contains information about the absolute lap number")]
        [DisplayName("Absolute lap number")]
        [Browsable(false)]     
        public string NameChannelAbsoluteLap
        {
            get
            {
                return _nameChannelAbsoluteLap;
            }
            set
            {
                _nameChannelAbsoluteLap = value;
            }
        }
        /// <summary>
        /// Gets or sets the name channel run.
        /// </summary>
        /// <value>The name channel run.</value>
        [Category("Datasource")]
        [Description("Datasource name that contains information about the absolute run number")]
        [DisplayName("Run number")]
        [Browsable(false)]
        public string NameChannelRun
        {
            get
            {
                return _nameChannelRun;
            }
            set
            {
                _nameChannelRun = value;
            }
        }
        /// <summary>
        /// Gets or sets the name channel lap in run.
        /// </summary>
        /// <value>The name channel lap in run.</value>
        [Category("Datasource")]
        [Description("Datasource name that contains information about the lap number relative to lap")]
        [DisplayName("Lap number on a run")]
        [Browsable(false)]
        public string NameChannelLapInRun
        {
            get
            {
                return _nameChannelLapInRun;
            }
            set
            {
                _nameChannelLapInRun = value;
            }
        }
 
        /// <summary>
        /// Gets or sets the name channel comment.
        /// </summary>
        /// <value>The name channel comment.</value>
        [Category("Datasource")]
        [Description("Datasource name that contains the comment of a lap")]
        [DisplayName("Comments")]
        [Browsable(false)]
        public string NameChannelComment
        {
            get
            {
                return _nameChannelComment;
            }
            set
            {
                _nameChannelComment = value;
            }
        }
        /// <summary>
        /// Gets or sets the name channel time.
        /// </summary>
        /// <value>The name channel time.</value>
        [Category("Datasource")]
        [Description("Datasource name containing the lap time")]
        [DisplayName("Lap time")]
        [Browsable(false)]
        public string NameChannelTime
        {
            get
            {
                return _nameChannelTime;
            }
            set
            {
                _nameChannelTime = value;
            }
        }
 
        /// <summary>
        /// Gets or sets the channel name that contains the tags.
        /// </summary>
        /// <value>The name channel tags.</value>
        [Category("Datasource")]
        [Description("Datasource name containing the tags")]
        [DisplayName("Tags")]
        [Browsable(false)]
        public string NameChannelTags
        {
            get
            {
                return _nameChannelTags;
            }
            set
            {
                _nameChannelTags = value;
            }
        }
 
        #endregion
        #region Report
        /// <summary>
        /// Gets or sets the watching report file path.
        /// </summary>
        /// <value>The watching report file.</value>
        [Editor("Atom.Core.Editors.CsvFileEditor, Atom.Core", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Report")]
        [Description("Full path of the report file.")]
        [DisplayName("File")]
        [Browsable(true), PropertyOrder(1)]
        public string WatchingReportFilePath
        {
            get
            {
                return _watchingReportFilePath;
            }
            set
            {
                _watchingReportFilePath = value;
            }
        }
 
        /// <summary>
        /// Gets or sets the export csv file path.
        /// </summary>
        /// <value>
        /// The export CSV file path.
        /// </value>
        [Editor("Atom.Core.Editors.CsvFileEditor, Atom.Core", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Category("Report")]
        [Description("Path of the CSV file generated automatically. (.csv)")]
        [DisplayName("CSV export")]
        [Browsable(false)]
        public string ExportCsvFilePath
        {
            get
            {
                return _exportCsvFilePath;
            }
            set
            {
                _exportCsvFilePath = value;
            }
        }
 
        #endregion
 
        #region Misc
        /// <summary>
        /// Gets or sets the name session.
        /// </summary>
        /// <value>The name session.</value>
        [Category("Description")]
        [Description("Session name")]
        [DisplayName("Name")]
        [Browsable(false)]
        public string NameSession
        {
            get
            {
                return _nameSession;
            }
            set
            {
                _nameSession = value;
            }
        }
        /// <summary>
        /// Gets or sets the name lap count.
        /// </summary>
        /// <value>The name lap count.</value>
        [Category("Description")]
        [Description("Total number of laps for the session.")]
        [DisplayName("Total laps number")]
        [Browsable(true), PropertyOrder(101)]
        public int NbTotalLapSession
        {
            get
            {
                return _nbTotalLapSession;
            }
            set
            {
                // Zero and negative values are dropped silently and the previous value stays.
                // Setting 0 on a new session leaves 400, and setting -5 after 120 leaves 120.
                if (value > 0)
                {
                    _nbTotalLapSession = value;
                }
            }
        }
        #endregion Misc
        #endregion
 
        #region Public Methods
        /// <summary>
        /// Clones the data.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The constructor's ReportData and Guid are both replaced below. The clone ends up
            // with its own ReportData from ReportData.Clone and the same SessionId as the source.
            SessionData clonedData = new SessionData();
 
            // channel data is copied with its own Clone method.
            clonedData._channelsData = (ReportData)_channelsData.Clone();
 
            // copy of the rest of the properties.
            CopyPropertiesOnlyFromAtoB(this, clonedData);
 
            return clonedData;
        }
 
        /// <summary>
        /// Gets all properties.
        /// </summary>
        /// <returns></returns>
        public SessionData GetProperties()
        {
            // Only the settings are copied. The result holds a new empty ReportData, not this
            // session's channel data, but it carries this session's SessionId.
            SessionData properties = new SessionData();
 
            CopyPropertiesOnlyFromAtoB(this, properties);
 
            return properties;
        }
 
        /// <summary>
        /// Sets all session data properties
        /// </summary>
        /// <param name="value">The session data.</param>
        public void SetProperties(SessionData value)
        {
            // A null value leaves this instance unchanged. ChannelsData is never touched here,
            // while SessionId is replaced by the value's id.
            CopyPropertiesOnlyFromAtoB(value, this);
        }
 
        /// <summary>
        /// Recreate the correct sorting list of laps.
        /// </summary>
        public void SortLaps()
        {
            // Throws if ChannelsData has been set to null.
            ChannelsData.SortLaps();
        }
 
        #endregion
 
        #region Private Methods
        /// <summary>
        /// Copies the properties only from A to B.
        /// </summary>
        /// <param name="dataA">The session data a.</param>
        /// <param name="dataB">The session data b.</param>
        private static void CopyPropertiesOnlyFromAtoB(SessionData dataA, SessionData dataB)
        {
            // Fields are written directly, so the positive check in the NbTotalLapSession setter
            // is not run on the copy. A null dataA is ignored, but a null dataB throws
            // NullReferenceException.
            if (dataA != null)
            {
                dataB._nameChannelAbsoluteLap = dataA._nameChannelAbsoluteLap;
                dataB._nameChannelComment = dataA._nameChannelComment;
                dataB._nameChannelLapInRun = dataA._nameChannelLapInRun;
                dataB._nameChannelRun = dataA._nameChannelRun;
                dataB._nameChannelTime = dataA._nameChannelTime;
                dataB._nameChannelTags = dataA._nameChannelTags;
                dataB._nameSession = dataA._nameSession;
                dataB._nbTotalLapSession = dataA._nbTotalLapSession;
                dataB._watchingReportFilePath = dataA._watchingReportFilePath;
                // The target takes the source's identity, so afterwards both objects report the
                // same SessionId.
                dataB._sessionId = dataA._sessionId;
                dataB._exportCsvFilePath = dataA._exportCsvFilePath;
            }
        }
        #endregion
    }
}
