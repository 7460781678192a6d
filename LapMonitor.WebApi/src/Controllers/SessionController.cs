/*
 * Exposes the lap-monitoring session model over versioned HTTP routes. Read endpoints take
 * SessionData, per-lap records and channel dictionaries from the model held in Mdl and copy them
 * into the web DTOs (Session, ReportData, ReportDataItem, LapValue, LapTag). Endpoints that change
 * data first call CheckMainSession, which requires a project and a main session that are not
 * locked or read-only, and then pass the change to SrvSession. Every failure is reported by
 * throwing the result of CreateHttpResponseException with an HTTP status. UpdateSession validates
 * the body, writes it onto the main session, calls SetProperties and answers with a fresh
 * GetCurrentSession read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;

using Asp.Versioning;

using LapMonitor.ModelMetier;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.WebApi.Model;

using Microsoft.AspNetCore.Mvc;

using Swashbuckle.AspNetCore.Annotations;

using ReportData = LapMonitor.WebApi.Model.ReportData;
using ReportDataItem = LapMonitor.WebApi.Model.ReportDataItem;

namespace LapMonitor.WebApi.Controllers
{
    /// <summary>
    /// Every route below is appended to this prefix, with the version segment taken from the URL
    /// and matched against 1.0. Mdl and CreateHttpResponseException come from the base class.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("lapmonitor/v{version:apiVersion}")]
    [Produces("application/json")]
    public class SessionController : Atom.Mvp.WebApi.ApiControllerBase<AppModel>
    {
        #region Api

        [HttpGet]
        [Route("session")]
        [SwaggerResponse(200, type: typeof(Session))]
        public Session GetCurrentSession()
        {
            // This endpoint reads SrvSession.MainSessionData, while CheckMainSession and the lap
            // endpoints read MngMainSession, so the two sources are queried separately.
            SessionData lS = this.Mdl.SrvSession.MainSessionData;
            if (lS == null)
                throw CreateHttpResponseException(HttpStatusCode.NotFound, "There is no current main session available.");

            var lMsg = new Session();

            // ChannelsData is always sent as an object, even when the session has no channel data;
            // only its ChannelIndexs and Items lists can be null in the response.
            lMsg.ChannelsData = new ReportData();
            if (lS.ChannelsData != null)
            {
                lMsg.ChannelsData.ChannelIndexs = lS.ChannelsData.ChannelIndexs?.Select(x => new ChannelIndex() { Channel = x.Key, Index = x.Value }).ToList();
                // Items are ordered by dictionary key, so clients get records in ascending key
                // order rather than in dictionary enumeration order. Each record's Time TimeSpan
                // becomes a millisecond double, for example 1 min 23.456 s gives 83456.
                // TagsByChannel becomes a list of channel/tag pairs, and Values and ValuesUsed
                // become new lists, with null left as null. This mapping is repeated in
                // GetSecondarySession, GetLapValue and GetLapValueFromSecondary, so a change to
                // ReportDataItem must be made in all four.
                lMsg.ChannelsData.Items = lS.ChannelsData.Items?.OrderBy(x => x.Key).Select(x =>
                {
                    return new ReportDataItem()
                    {
                        AbsoluteLap = x.Value.AbsoluteLap,
                        AbsoluteRun = x.Value.AbsoluteRun,
                        Comment = x.Value.Comment,
                        IsUsed = x.Value.IsUsed,
                        LapInRun = x.Value.LapInRun,
                        Tag = x.Value.Tag,
                        TagsByChannel = x.Value.TagsByChannel?.Select(t => new ChannelTag() { Channel = t.Key, Tag = t.Value }).ToList(),
                        Time = x.Value.Time.TotalMilliseconds,
                        Values = x.Value.Values?.ToList(),
                        ValuesUsed = x.Value.ValuesUsed?.ToList()
                    };
                }).ToList();
            }
            // The scalar session properties are copied one to one. UpdateSession's assignments and
            // its SessionId check depend on this same set of fields.
            lMsg.ExportCsvFilePath = lS.ExportCsvFilePath;
            lMsg.NameChannelAbsoluteLap = lS.NameChannelAbsoluteLap;
            lMsg.NameChannelComment = lS.NameChannelComment;
            lMsg.NameChannelLapInRun = lS.NameChannelLapInRun;
            lMsg.NameChannelRun = lS.NameChannelRun;
            lMsg.NameChannelTime = lS.NameChannelTime;
            lMsg.NameSession = lS.NameSession;
            lMsg.NbTotalLapSession = lS.NbTotalLapSession;
            lMsg.SessionId = lS.SessionId;
            lMsg.WatchingReportFilePath = lS.WatchingReportFilePath;

            return lMsg;
        }

        [HttpGet]
        [Route("session/secondary/{index}")]
        [SwaggerResponse(200, type: typeof(Session))]
        public Session GetSecondarySession([Required] int index)
        {
            // A missing index, including any negative index, gives 404 here. The != true form
            // treats the TryGetValue result as a plain bool test.
            if (this.Mdl.MngSecondarySessions.Sessions.TryGetValue(index, out ManagerSecondarySession lM) != true)
                throw CreateHttpResponseException(HttpStatusCode.NotFound, "There is no secondary session available for the given index.");

            // The null-conditional handles an entry stored with a null manager. That case and a
            // manager that returns no data both end in the 404 below.
            SessionData lS = lM?.GetValue();
            if (lS == null)
                throw CreateHttpResponseException(HttpStatusCode.NotFound, "There is no data available for the secondary session.");

            var lMsg = new Session();

            // From here on, the building of the Session matches GetCurrentSession field for field,
            // including the ordering of items by key and the millisecond conversion of Time.
            lMsg.ChannelsData = new ReportData();
            if (lS.ChannelsData != null)
            {
                lMsg.ChannelsData.ChannelIndexs = lS.ChannelsData.ChannelIndexs?.Select(x => new ChannelIndex() { Channel = x.Key, Index = x.Value }).ToList();
                lMsg.ChannelsData.Items = lS.ChannelsData.Items?.OrderBy(x => x.Key).Select(x =>
                {
                    return new ReportDataItem()
                    {
                        AbsoluteLap = x.Value.AbsoluteLap,
                        AbsoluteRun = x.Value.AbsoluteRun,
                        Comment = x.Value.Comment,
                        IsUsed = x.Value.IsUsed,
                        LapInRun = x.Value.LapInRun,
                        Tag = x.Value.Tag,
                        TagsByChannel = x.Value.TagsByChannel?.Select(t => new ChannelTag() { Channel = t.Key, Tag = t.Value }).ToList(),
                        Time = x.Value.Time.TotalMilliseconds,
                        Values = x.Value.Values?.ToList(),
                        ValuesUsed = x.Value.ValuesUsed?.ToList()
                    };
                }).ToList();
            }
            lMsg.ExportCsvFilePath = lS.ExportCsvFilePath;
            lMsg.NameChannelAbsoluteLap = lS.NameChannelAbsoluteLap;
            lMsg.NameChannelComment = lS.NameChannelComment;
            lMsg.NameChannelLapInRun = lS.NameChannelLapInRun;
            lMsg.NameChannelRun = lS.NameChannelRun;
            lMsg.NameChannelTime = lS.NameChannelTime;
            lMsg.NameSession = lS.NameSession;
            lMsg.NbTotalLapSession = lS.NbTotalLapSession;
            lMsg.SessionId = lS.SessionId;
            lMsg.WatchingReportFilePath = lS.WatchingReportFilePath;

            return lMsg;
        }

        [HttpGet]
        [Route("session/channels")]
        [SwaggerResponse(200, type: typeof(IEnumerable<string>))]
        public IEnumerable<string>? GetChannels()
        {
            // This reuses GetCurrentSession, so with no main session the caller gets its 404. It
            // returns null when the session has no ChannelIndexs. Names come in ChannelIndexs
            // enumeration order, not sorted by their Index values.
            return GetCurrentSession().ChannelsData?.ChannelIndexs?.Select(x => x.Channel).ToList();
        }

        [HttpPost]
        [Route("session/loadReport")]
        [SwaggerResponse(200)]
        public void ReloadLoadReport()
        {
            // The project guard here is written inline instead of calling CheckMainSession. A
            // locked or read-only project therefore gives 400 rather than 403, and the main
            // session itself is not checked.
            var lP = this.Mdl.MngProject.GetValue();
            if (lP == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no current project.");
            if (lP.IsSessionDataLocked == true || this.Mdl.MngProject.IsReadOnly == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Current project is readonly or its session data are locked.");

            // LoadReport reports failure through its bool result, which is turned into a 500.
            if (this.Mdl.SrvSession.LoadReport() != true)
                throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while loading lap report.");
        }

        [HttpPost]
        [Route("session/reload")]
        [SwaggerResponse(200)]
        public void ReloadMainSession()
        {
            // This has no project or lock guard; the only failure path is a false result from the
            // service, which gives 500.
            if (this.Mdl.SrvSession.ReloadMainSessionFile() != true)
                throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while reloading MainSession.");
        }

        [HttpPost]
        [Route("session/reloadFilter")]
        [SwaggerResponse(200)]
        public void ReloadFiltersFile()
        {
            if (this.Mdl.SrvSession.ReloadFiltersFile() != true)
                throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while reloading filter file.");
        }

        [HttpPost]
        [Route("session/reloadSecondary/{index}")]
        [SwaggerResponse(200)]
        public void ReloadSecondarySessionFile([Required] int index)
        {
            // A negative index is rejected with 400 before the lookup. In GetSecondarySession the
            // same input would simply not be found and give 404.
            if (index < 0)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The secondary session index can't be negative.");

            // A missing entry and an entry holding a null manager both give 400. Because of the
            // short-circuit, lM is non-null from here on.
            if (this.Mdl.MngSecondarySessions.Sessions.TryGetValue(index, out ManagerSecondarySession lM) != true || lM == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"Unable to find the secondary session with index {index}.");

            if (string.IsNullOrEmpty(lM.FilePath) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"The secondary session file path at index {index} is empty.");

            // The reload is keyed by the manager's file path, not by the index, so the path must
            // be set, as checked above.
            if (this.Mdl.SrvSession.ReloadSecondarySessionFile(lM.FilePath) != true)
                throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while reloading filter file.");
        }

        [HttpPost]
        [Route("session/ReloadAll")]
        [SwaggerResponse(200)]
        public void ReloadAllFiles()
        {
            // Any result of ReloadAllFiles is ignored and no guard runs, so this endpoint returns
            // 200 whenever the call does not throw.
            this.Mdl.SrvSession.ReloadAllFiles();
        }

        [HttpGet]
        [Route("session/data/{channel}/applyfilter/{filtered}")]
        [SwaggerResponse(200, type: typeof(List<LapValue>))]
        public List<LapValue> GetChannelData([Required] string channel, bool filtered)
        {
            // The filtered branch goes through SrvSession.GetDataFiltered, while the raw branch
            // reads MngMainSession.GetChannelData. Both yield lap number to value, and null from
            // either one means 400.
            IDictionary<int, double>? lData = null;
            if (filtered == true)
                lData = this.Mdl.SrvSession.GetDataFiltered(channel, false);
            else
                lData = this.Mdl.MngMainSession.GetChannelData(channel);

            if (lData == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no data for the given channel " + channel + ".");

            // Pairs are sent in the dictionary's enumeration order, with no sorting. Keys become
            // LapNumber and values become Value.
            return lData.Select(x => new LapValue() { LapNumber = x.Key, Value = x.Value }).ToList();
        }

        [HttpGet]
        [Route("session/lapsUsed")]
        [SwaggerResponse(200, type: typeof(IEnumerable<int>))]
        public IEnumerable<int> GetAllLapIsUsed()
        {
            var lData = this.Mdl.MngMainSession.GetAllLapIsUsed();
            if (lData == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Unable to get the laps used on the session.");

            // Only laps flagged true are kept, for example {1: true, 2: false, 3: true} gives [1,
            // 3]. An empty dictionary gives an empty list, not an error.
            return lData.Where(x => x.Value == true).Select(x => x.Key).ToList();
        }

        [HttpGet]
        [Route("session/LapsUsed/{channel}")]
        [SwaggerResponse(200, type: typeof(IEnumerable<int>))]
        public IEnumerable<int> GetChannelLapUsed([Required] string channel)
        {
            // This works like GetAllLapIsUsed but with the per-channel flags. An unknown channel
            // is treated as a null result, and only a null result gives 400.
            var lData = this.Mdl.MngMainSession.GetChannelLapUsed(channel);
            if (lData == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Unable to get the laps used on the session for the channel " + channel + ".");

            return lData.Where(x => x.Value == true).Select(x => x.Key).ToList();
        }

        [HttpGet]
        [Route("session/tag/{channel}/atLapNumber/{lapNumber}")]
        [SwaggerResponse(200, type: typeof(string))]
        public string? GetChannelTag([Required] string channel, [Required] int lapNumber)
        {
            // There is no null check, so a lap or channel without a tag returns the model's null
            // as is instead of raising an error. The route takes the channel first, but the model
            // call takes the lap number first.
            return this.Mdl.MngMainSession.GetChannelTag(lapNumber, channel);
        }

        [HttpGet]
        [Route("session/tag/{lapNumber}")]
        [SwaggerResponse(200, type: typeof(string))]
        public string? GetLapTag([Required] int lapNumber)
        {
            // This shares its route template with DeleteLapTag and is told apart only by the GET
            // verb.
            return this.Mdl.MngMainSession.GetLapTag(lapNumber);
        }

        [HttpGet]
        [Route("session/tags")]
        [SwaggerResponse(200, type: typeof(IEnumerable<LapTag>))]
        public IEnumerable<LapTag> GetSessionTags()
        {
            var lData = this.Mdl.MngMainSession.GetSessionTags();
            if (lData == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Unable to get the session tags.");
            // Each dictionary entry becomes a lap number and tag pair, in enumeration order.
            return lData.Select(x => new LapTag() { LapNumber = x.Key, Tag = x.Value }).ToList();
        }

        [HttpPost]
        [Route("session/tag/{tag}/lap/{lapNumber}")]
        [SwaggerResponse(200)]
        public void EditLapTag([Required] int lapNumber, [Required] string tag)
        {
            // The guard must run before the edit so that locked or read-only projects and sessions
            // are refused with no side effect.
            CheckMainSession();
            this.Mdl.SrvSession.EditLapTag(lapNumber, tag);
        }

        [HttpDelete]
        [Route("session/tag/{lapNumber}")]
        [SwaggerResponse(200)]
        public void DeleteLapTag([Required] int lapNumber)
        {
            CheckMainSession();
            // A delete is expressed as an edit to the empty string, so the service treats an empty
            // tag and a removed tag the same way.
            this.Mdl.SrvSession.EditLapTag(lapNumber, string.Empty);
        }

        [HttpGet]
        [Route("session/values/{lapNumber}")]
        [SwaggerResponse(200, type: typeof(ReportDataItem))]
        public ReportDataItem? GetLapValue([Required] int lapNumber)
        {
            // The return type is nullable, but null never leaves this method, because a missing
            // lap is turned into a 400 first.
            var lValue = this.Mdl.MngMainSession.GetLapValue(lapNumber);
            if (lValue == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"There is no data found for the lap number {lapNumber}.");

            return new ReportDataItem()
            {
                AbsoluteLap = lValue.AbsoluteLap,
                AbsoluteRun = lValue.AbsoluteRun,
                Comment = lValue.Comment,
                IsUsed = lValue.IsUsed,
                LapInRun = lValue.LapInRun,
                Tag = lValue.Tag,
                TagsByChannel = lValue.TagsByChannel?.Select(x => new ChannelTag() { Channel = x.Key, Tag = x.Value }).ToList(),
                Time = lValue.Time.TotalMilliseconds,
                Values = lValue.Values?.ToList(),
                ValuesUsed = lValue.ValuesUsed?.ToList()
            };
        }

        [HttpGet]
        [Route("session/values/secondary/{index}/atLapNumber/{lapNumber}")]
        [SwaggerResponse(200, type: typeof(ReportDataItem))]
        public ReportDataItem? GetLapValueFromSecondary([Required] int index, [Required] int lapNumber)
        {
            // The lookup goes through the service with both the secondary index and the lap
            // number. A missing session and a missing lap are not told apart; both give the same
            // 400.
            var lValue = this.Mdl.SrvSession.GetSecondaryLapValue(index, lapNumber);
            if (lValue == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"There is no data found for the lap number {lapNumber} and secondary session index {index}.");

            return new ReportDataItem()
            {
                AbsoluteLap = lValue.AbsoluteLap,
                AbsoluteRun = lValue.AbsoluteRun,
                Comment = lValue.Comment,
                IsUsed = lValue.IsUsed,
                LapInRun = lValue.LapInRun,
                Tag = lValue.Tag,
                TagsByChannel = lValue.TagsByChannel?.Select(x => new ChannelTag() { Channel = x.Key, Tag = x.Value }).ToList(),
                Time = lValue.Time.TotalMilliseconds,
                Values = lValue.Values?.ToList(),
                ValuesUsed = lValue.ValuesUsed?.ToList()
            };
        }

        [HttpGet]
        [Route("session/values/channel/{channel}/lapnumber/{lapNumber}")]
        [SwaggerResponse(200, type: typeof(double))]
        public double GetChannelValue([Required] string channel, [Required] int lapNumber)
        {
            // Both GetChannelValue overloads read GetChannelAllData, whereas GetChannelData above
            // reads GetChannelData or the filtered data. An unknown channel gives 400, and a known
            // channel without that lap gives 404.
            var lValues = this.Mdl.MngMainSession.GetChannelAllData(channel);
            if (lValues == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no value found for the channel " + channel + ".");

            if (lValues.TryGetValue(lapNumber, out double lValue) != true)
                throw CreateHttpResponseException(HttpStatusCode.NotFound, $"Unable to find value for {channel} at lap number {lapNumber}.");

            return lValue;
        }

        [HttpGet]
        [Route("session/values/channel/{channel}")]
        [SwaggerResponse(200, type: typeof(List<LapValue>))]
        public List<LapValue>? GetChannelValue([Required] string channel)
        {
            // The overloads share a C# name and are told apart only by their routes. This one
            // returns the whole channel in dictionary enumeration order.
            var lValues = this.Mdl.MngMainSession.GetChannelAllData(channel);
            if (lValues == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no data found for the channel " + channel + ".");

            return lValues.Select(x => new LapValue() { LapNumber = x.Key, Value = x.Value }).ToList();
        }

        [HttpPost]
        [Route("session/isused/{isUsed}")]
        [SwaggerResponse(200)]
        public void SetSessionUsed([Required] bool isUsed)
        {
            // SetSessionUsed, SetRunUsed and SetLapUsed set the used flag at session, run and lap
            // scope. All three pass the same guard first.
            CheckMainSession();
            this.Mdl.SrvSession.SetSessionUsed(isUsed);
        }

        [HttpPost]
        [Route("session/isused/{isUsed}/run/{runNumber}")]
        [SwaggerResponse(200)]
        public void SetRunUsed([Required] int runNumber, [Required] bool isUsed)
        {
            CheckMainSession();
            this.Mdl.SrvSession.SetRunUsed(runNumber, isUsed);
        }

        [HttpPost]
        [Route("session/isused/{isUsed}/lap/{lapNumber}")]
        [SwaggerResponse(200)]
        public void SetLapUsed([Required] int lapNumber, [Required] bool isUsed)
        {
            CheckMainSession();
            this.Mdl.SrvSession.SetLapUsed(lapNumber, isUsed);
        }

        [HttpPut]
        [Route("session")]
        [SwaggerResponse(200, type: typeof(Session))]
        public Session UpdateSession([FromBody][Required] Session? sessionInfo)
        {
            // The guard runs before the body is checked, so a null body sent to a locked project
            // gets 403, not 400.
            var lSession = CheckMainSession();
            if (sessionInfo == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The session object is empty.");

            // SessionId cannot be changed through this endpoint. It only has to match the current
            // main session's id, and it is never written back.
            if (sessionInfo.SessionId != lSession.SessionId)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The sessionId does not correspond to the main session id.");

            // All checks run before any assignment, so a rejected request leaves the session
            // untouched. NameSession and ExportCsvFilePath are not validated and may be empty or
            // null. NbTotalLapSession accepts zero.
            if (string.IsNullOrWhiteSpace(sessionInfo.NameChannelAbsoluteLap) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NameChannelAbsoluteLap can't be empty.");
            if (string.IsNullOrWhiteSpace(sessionInfo.NameChannelComment) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NameChannelComment can't be empty.");
            if (string.IsNullOrWhiteSpace(sessionInfo.NameChannelLapInRun) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NameChannelLapInRun can't be empty.");
            if (string.IsNullOrWhiteSpace(sessionInfo.NameChannelRun) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NameChannelRun can't be empty.");
            if (string.IsNullOrWhiteSpace(sessionInfo.NameChannelTime) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NameChannelTime can't be empty.");
            if (string.IsNullOrWhiteSpace(sessionInfo.WatchingReportFilePath) == true)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The WatchingReportFilePath can't be empty.");
            if (sessionInfo.NbTotalLapSession < 0)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The NbTotalLapSession can't be a negative value.");

            // The checked values are written onto the SessionData returned by CheckMainSession.
            // That same object is then passed to SetProperties.
            lSession.NameChannelAbsoluteLap = sessionInfo.NameChannelAbsoluteLap;
            lSession.NameChannelComment = sessionInfo.NameChannelComment;
            lSession.NameChannelLapInRun = sessionInfo.NameChannelLapInRun;
            lSession.NameChannelRun = sessionInfo.NameChannelRun;
            lSession.NameChannelTime = sessionInfo.NameChannelTime;
            lSession.NameSession = sessionInfo.NameSession;
            lSession.NbTotalLapSession = sessionInfo.NbTotalLapSession;
            lSession.WatchingReportFilePath = sessionInfo.WatchingReportFilePath;
            lSession.ExportCsvFilePath = sessionInfo.ExportCsvFilePath;

            this.Mdl.SrvSession.SetProperties(lSession);

            // The response is built from SrvSession.MainSessionData, not from lSession, so it
            // shows whatever the service holds after SetProperties.
            return GetCurrentSession();
        }

        #endregion

        #region Private

        /// <summary>
        /// The checks run in this order: a project must exist (400), it must not be locked or
        /// read-only (403), a main session must exist (400), and that session must not be read-only
        /// (403). The SessionData is returned for callers that edit it.
        /// </summary>
        private SessionData CheckMainSession()
        {
            var lP = this.Mdl.MngProject.GetValue();
            if (lP == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no current project available.");
            if (lP.IsSessionDataLocked == true || this.Mdl.MngProject.IsReadOnly == true)
                throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The current project is readonly or its session data are locked.");

            var lM = this.Mdl.MngMainSession;
            // If MngMainSession is null, lS is null too and the 400 below is thrown. This is why
            // lM can be dereferenced without a check on the read-only test that follows.
            var lS = lM?.GetValue();
            if (lS == null)
                throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no main session available.");
            if (lM.IsReadOnly == true)
                throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The main session is readonly.");

            return lS;
        }

        #endregion
    }
}
