/*
 * Describes one session as a data contract: paths to a watched report file and a CSV export file,
 * a session name, a lap total, the channel data, an identifier and the names of the lap, run,
 * lap-in-run, comment and time channels. The constructor creates an empty ReportData and a new
 * Guid, so each session built in code starts with its own id. A value assigned through SessionId
 * replaces that id.
 */
using System;

using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LapMonitor.WebApi.Model
{
    [DataContract]
    public class Session
    {
        private ReportData _channelsData;
        private Guid _sessionId;
        private string _watchingReportFilePath = string.Empty;
     
        /// <summary>
        /// Each of these holds a single channel name and stays empty until set, unlike the per-role
        /// name lists in Project.
        /// </summary>
        private string _nameChannelAbsoluteLap = string.Empty;
        private string _nameChannelRun = string.Empty;
        private string _nameChannelLapInRun = string.Empty;
        private string _nameChannelComment = string.Empty;
        private string _nameChannelTime = string.Empty;

        private string _nameSession = string.Empty;

        /// <summary>
        /// Defaults to 400, and the setter only accepts positive values.
        /// </summary>
        private int _nbTotalLapSession = 400;
        private string _exportCsvFilePath = string.Empty;

        public Session()
        {
            _channelsData = new ReportData();
            _sessionId = Guid.NewGuid();
        }

       

        [DataMember(Order = 1)]
        public string WatchingReportFilePath
        {
            get { return _watchingReportFilePath; }
            set { _watchingReportFilePath = value; }
        }

        
        [DataMember(Order = 2)]
        public string ExportCsvFilePath
        {
            get { return _exportCsvFilePath; }
            set { _exportCsvFilePath = value; }
        }

        [DataMember(Order = 3)]
        public string NameSession
        {
            get { return _nameSession; }
            set { _nameSession = value; }
        }

        [DataMember(Order = 4)]
        public int NbTotalLapSession
        {
            get { return _nbTotalLapSession; }
            set {
                // Zero and negative values are ignored, so setting -5 on a new session leaves 400
                // in place.
                if (value > 0)
                    _nbTotalLapSession = value;
                }
        }


        /// <summary>
        /// The setter keeps the given reference, so it can replace the constructor's empty
        /// ReportData with another instance or with null.
        /// </summary>
        [DataMember(Order = 5)]
        public ReportData ChannelsData
        {
            get { return _channelsData; }
            set { _channelsData = value; }
        }

        [DataMember(Order = 6)]
        public Guid SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }
       
        [DataMember(Order = 7)]
        public string NameChannelAbsoluteLap
        {
            get { return _nameChannelAbsoluteLap; }
            set { _nameChannelAbsoluteLap = value; }
        }

        [DataMember(Order = 8)]
        public string NameChannelRun
        {
            get { return _nameChannelRun; }
            set { _nameChannelRun = value; }
        }

        [DataMember(Order = 9)]
        public string NameChannelLapInRun
        {
            get { return _nameChannelLapInRun; }
            set { _nameChannelLapInRun = value; }
        }

        [DataMember(Order = 10)]
        public string NameChannelComment
        {
            get { return _nameChannelComment; }
            set { _nameChannelComment = value; }
        }

        [DataMember(Order = 11)]
        public string NameChannelTime
        {
            get { return _nameChannelTime; }
            set { _nameChannelTime = value; }
        }
    }
}
