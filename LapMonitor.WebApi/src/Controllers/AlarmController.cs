/*
 * Serves the alarm REST endpoints: the alarm tree, single alarms, alarm sets, per-session/run/lap
 * enablement and the groups that organize alarms. Reads and writes go through services on Mdl,
 * which hold alarms as LapMonitor.ObjectData.Alarm objects. ConvertAlarmToWebApi and
 * ConvertWebApiAlarmToObjectData map those to and from the web model, recursing through Items and
 * AlarmSets. Every endpoint that changes alarms, sets, groups or enablement first calls
 * CheckMainSession, so a missing or locked project or main session rejects the request before
 * anything else runs. The public GetAlarm endpoint is also reused internally as an existence
 * check, and it throws 404 for an unknown id.
 */
using System;
using System.Net;
using Atom.Core;
using Atom.Mvp.WebApi;
using Asp.Versioning;
using System.Collections.Generic;
using LapMonitor.ModelMetier;
using LapMonitor.ObjectData;
using Microsoft.AspNetCore.Mvc;
using LapMonitor.WebApi.Model;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Annotations;
using Alarm = LapMonitor.WebApi.Model.Alarm;
namespace LapMonitor.WebApi.Controllers;

#region /---- Version 1 ----/

/// <summary>
/// Api Controller for the Alarms.
/// </summary>
[ApiVersion("1.0")]
[Produces("application/json")]
[Route("lapmonitor/v{version:apiVersion}")]
public class AlarmController : ApiControllerBase<AppModel>
{
    #region /------- Creator -------/

    /// <summary>
    /// Create new API
    /// </summary>
    public AlarmController()
    {
    }

    #endregion

    #region /------- Methods -------/


    /// <summary>
    /// Force the reload of the alarm file.
    /// </summary>
    [HttpPost]
    [Route("alarms/reload/")]
    [SwaggerResponse(200)]
    public void ReloadAlarms()
    {
        // Unlike the other writes, this runs without CheckMainSession. A false result from the
        // reload is turned into a 500.
        bool success = Mdl.SrvSession.ReloadAlarmFile();
        if (!success)
            throw CreateHttpResponseException(HttpStatusCode.InternalServerError,"Error while reloading alarm file.");
    }

    /// <summary>
    /// Get the Alarms root.
    /// </summary>
    [HttpGet]
    [Route("alarms")]
    [SwaggerResponse(200, Type = typeof(Alarm))]
    public Alarm GetAlarmsTree()
    {
        // When no tree is loaded, the action returns null rather than a 404.
        var alrms = Mdl.SrvAlarm.AlarmsTree;
        if (alrms == null)
            return null;

        // The conversion recurses, so the whole tree below the root is serialized, with each
        // node's alarm sets.
        return ConvertAlarmToWebApi(alrms);
    }
    
    /// <summary>
    /// Get the specified Alarm.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    [HttpGet]
    [Route("alarm/{alarmId}")]
    [SwaggerResponse(200, Type = typeof(Alarm))]
    public Alarm GetAlarm(Guid alarmId)
    {
        // This method doubles as the existence check for SetAlarm, MoveAlarm and the
        // enable/disable endpoints. Those callers therefore get this 404 rather than their own.
        var alrms = Mdl.SrvAlarm.GetAlarm(alarmId);
        if (alrms == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, $"Unable to found the Alarm with id {alarmId}.");

        return ConvertAlarmToWebApi(alrms);
    }

    /// <summary>
    /// Delete the specified alarm.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    [HttpDelete]
    [Route("alarm/{alarmId}")]
    [SwaggerResponse(200)]
    public void DeleteAlarm(Guid alarmId)
    {
        // No existence check is made here, so the outcome for an unknown id is whatever
        // SrvAlarm.DeleteAlarm does with it.
        CheckMainSession();
        Mdl.SrvAlarm.DeleteAlarm(alarmId, true);
    }

    /// <summary>
    /// Create a new alarm inside the specified group.
    /// </summary>
    /// <param name="groupId">The group Id.</param>
    /// <param name="alarm">LapMonitor.WebApi.Model.Alarm</param>
    [HttpPost]
    [Route("alarm/{groupId}")]
    [SwaggerResponse(200, Type = typeof(Alarm))]
    public Alarm CreateAlarm([Required] Guid groupId, [FromBody][Required] Alarm alarm)
    {
        // The session check comes before any body validation, so a locked project answers 403 even
        // when the body is also invalid.
        CheckMainSession();
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm object is empty.");
        // The client must not choose the id; a request carrying a non-empty id is rejected.
        if (alarm.Id != Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is not empty.");

        alarm.Id = Guid.NewGuid();

        // Validation runs before AddAlarm, so invalid input never leaves a blank alarm behind in
        // the group.
        CheckAlarmProperties(groupId, alarm);

        // AddAlarm creates a default entry inside the group; the requested fields are applied to
        // it in the following steps.
        var values = Mdl.MngAlarms.AddAlarm(groupId, true);
        if (values == null)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Unable to create the new Alarm.");

        Alarm retAlarm = ConvertAlarmToWebApi(values);
        // CopyAlarmProperties skips Id, Items and AlarmSets. The returned alarm therefore keeps
        // the id and children of the entry AddAlarm created, not the id assigned to the request
        // above.
        CopyAlarmProperties(retAlarm, alarm);

        // The default entry plus the requested fields is converted back to the stored model and
        // saved. A failure here happens after AddAlarm has already created the entry.
        Mdl.SrvAlarm.SetAlarmValue(ConvertWebApiAlarmToObjectData(retAlarm), true,true);

        return retAlarm;
    }

    /// <summary>
    /// Update the alarm.
    /// </summary>
    /// <param name="alarm">LapMonitor.WebApi.Model.Alarm</param>
    [HttpPut]
    [Route("alarm")]
    [SwaggerResponse(200, Type = typeof(Alarm))]
    public Alarm SetAlarm([FromBody][Required] Alarm alarm)
    {
        CheckMainSession();
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm object is empty.");
        if (alarm.Id == Guid.Empty )
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");

        // This goes through the GetAlarm endpoint method, which throws 404 for an unknown id, so
        // the stored alarm arrives already converted to the web model.
        Alarm modAlarm = GetAlarm(alarm.Id);
        if (modAlarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        // Groups share the alarm model but cannot be edited through this endpoint.
        if (modAlarm.IsGroup)
            throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The id names a group. To rename a group call the web Api alarm/group/{groupId}/rename/{groupName}.");

        // Guid.Empty makes CheckAlarmProperties skip the group lookup, leaving only the field
        // checks and the rejection of IsGroup set to true.
        CheckAlarmProperties(Guid.Empty, alarm);

        // Only scalar fields are overlaid, so the stored Id, Items and AlarmSets are preserved in
        // what gets saved.
        CopyAlarmProperties(modAlarm, alarm);

        LapMonitor.ObjectData.Alarm objAlarm = ConvertWebApiAlarmToObjectData(modAlarm);
        Mdl.SrvAlarm.SetAlarmValue(objAlarm, true, true);

        // The response echoes the request object, including any Items or AlarmSets it carried, not
        // the merged alarm that was saved.
        return alarm;
    }

    /// <summary>
    /// Move the alarm inside the specified group.
    /// </summary>
    /// <param name="alarmId">The alarm Id.</param>
    /// <param name="groupId">The group Id.</param>
    [HttpPut]
    [Route("alarm/move/{alarmId}/to/{groupId}")]
    [SwaggerResponse(200, Type = typeof(Alarm))]
    public Alarm MoveAlarm([Required] Guid alarmId, [Required] Guid groupId)
    {
        CheckMainSession();
        // An empty alarm id is rejected with 400 before GetAlarm can report it as 404.
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");

        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");

        // An empty groupId skips the lookup and is passed to MoveAlarm unchanged. A non-empty id
        // must resolve to a group, and a plain alarm id gives 404.
        if (groupId != Guid.Empty)
        if (Mdl.SrvAlarm.GetAlarm(groupId) is not { IsGroup : true })
            throw CreateHttpResponseException(HttpStatusCode.NotFound, $"Unable to find the group with id {groupId}.");

        Mdl.SrvAlarm.MoveAlarm(alarmId, groupId, true);
        // The returned alarm is the one read before the move.
        return alarm;
    }

    #endregion

    #region /----- Alarm Set ------/

    /// <summary>
    /// Get all the AlarmSets.
    /// </summary>
    [HttpGet]
    [Route("alarm/alarmsets")]
    [SwaggerResponse(200, Type = typeof(IEnumerable<string>))]
    public IEnumerable<string> GetAlarmSet()
    {
        // This is a read, so it needs no main session.
        return Mdl.SrvAlarm.GetAlarmSets();
    }

    /// <summary>
    /// Create a new Alarm set.
    /// </summary>
    /// <param name="alarmSetName">The Alarm set name.</param>
    [HttpPost]
    [Route("alarm/alarmset/{alarmSetName}")]
    [SwaggerResponse(200, Type = typeof(string))]
    public string AddAlarmSet([Required] string alarmSetName)
    {
        CheckMainSession();
        // A name that is empty or only whitespace is rejected. Otherwise the name is returned as
        // sent once AddAlarmSet reports success.
        if (string.IsNullOrWhiteSpace(alarmSetName))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The Alarm set name is empty.");
        bool success = Mdl.SrvAlarm.AddAlarmSet(alarmSetName, false, true);
        if (!success)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "Unable to create the alarm set.");
        return alarmSetName;
    }

    /// <summary>
    /// Remove the alarm set.
    /// </summary>
    /// <param name="alarmSetName">The Alarm set name.</param>
    [HttpDelete]
    [Route("alarm/alarmset/{alarmSetName}")]
    [SwaggerResponse(200)]
    public void DeleteAlarmSet([Required] string alarmSetName)
    {
        CheckMainSession();
        if (string.IsNullOrWhiteSpace(alarmSetName))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The Alarm set name is empty.");
        // The result of RemoveAlarmSet is not checked, so this returns 200 whatever it does with
        // an unknown name.
        Mdl.SrvAlarm.RemoveAlarmSet(alarmSetName, true);
    }

    #endregion

    #region /------- Session/Run/Lap -------/

    /// <summary>
    /// Enable the specified Alarm for the session data level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/enable/session")]
    [SwaggerResponse(200)]
    public void EnableAlarmForSession([Required] Guid alarmId)
    {
        // All six enable/disable endpoints follow the same order: session check, 400 for an empty
        // id, 404 via GetAlarm for an unknown id, then the SrvSession call. The existence check
        // does not exclude groups.
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        Mdl.SrvSession.EnableSession(alarmId, true);
    }

    /// <summary>
    /// Disable the specified Alarm for the session data level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/disable/session")]
    [SwaggerResponse(200)]
    public void DisableAlarmForSession([Required] Guid alarmId)
    {
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        Mdl.SrvSession.DisableSession(alarmId, true);
    }

    /// <summary>
    /// Enable the specified Alarm for the run data level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    /// <param name="runNumber">The Run Number to enable.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/enable/run/{runNumber}")]
    [SwaggerResponse(200)]
    public void EnableAlarmForRun([Required] Guid alarmId, [Required] int runNumber)
    {
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        // runNumber is passed through without any range check here; only the alarm id is
        // validated.
        Mdl.SrvSession.EnableRun(alarmId, runNumber, true);
    }

    /// <summary>
    /// Disable the specified Alarm for the specified level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    /// <param name="runNumber">The Run Number to disable.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/disable/run/{runNumber}")]
    [SwaggerResponse(200)]
    public void DisableAlarmForRun([Required] Guid alarmId, [Required] int runNumber)
    {
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        Mdl.SrvSession.DisableRun(alarmId, runNumber, true);
    }

    /// <summary>
    /// Enable the specified Alarm for the lap data level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    /// <param name="lapNumber">The Lap Number to enable.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/enable/lap/{lapNumber}")]
    [SwaggerResponse(200)]
    public void EnableAlarmForLap([Required] Guid alarmId, [Required] int lapNumber)
    {
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        // As with runs, lapNumber is not range-checked; zero or negative values reach EnableLap
        // unchanged.
        Mdl.SrvSession.EnableLap(alarmId, lapNumber, true);
    }

    /// <summary>
    /// Disable the specified Alarm for the specified level.
    /// </summary>
    /// <param name="alarmId">The Alarm Id.</param>
    /// <param name="lapNumber">The Lap Number to disable.</param>
    [HttpPut]
    [Route("alarm/{alarmId}/disable/lap/{lapNumber}")]
    [SwaggerResponse(200)]
    public void DisableAlarmForLap([Required] Guid alarmId, [Required] int lapNumber)
    {
        CheckMainSession();
        if (alarmId == Guid.Empty)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm id is empty.");
        Alarm alarm = GetAlarm(alarmId);
        if (alarm == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarm.");
        Mdl.SrvSession.DisableLap(alarmId, lapNumber, true);
    }


    #endregion

    #region /----- Group -----/

    /// <summary>
    /// Get the informations about the groups used to organize alarms.
    /// </summary>
    [HttpGet]
    [Route("alarm/groups")]
    [SwaggerResponse(200, Type = typeof(IEnumerable<Group>))]
    public IEnumerable<Group> GetGroups()
    {
        // This reads MngAlarms.AlarmsTree, while GetAlarmsTree reads SrvAlarm. Unlike that
        // endpoint, a missing tree here gives 404 rather than null.
        List<Group> grps = new();
        LapMonitor.ObjectData.Alarm alrms = Mdl.MngAlarms.AlarmsTree;
        if (alrms == null)
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the Alarms.");

        // The root is listed first when it is itself a group.
        if (alrms.IsGroup)
            grps.Add(new Group() { GroupId = alrms.Id, GroupName = alrms.Name });

        // Flatten with the Items selector walks the descendants below the root, and only entries
        // flagged IsGroup are kept. When the root has no Items, only the root can appear in the
        // result.
        var items = alrms.Items?.Flatten<LapMonitor.ObjectData.Alarm>(x => x.Items);
        if(items != null)
        foreach (var item in items)
            {
                if (item.IsGroup)
                    grps.Add(new Group() { GroupId = item.Id, GroupName = item.Name });
            }
        return grps;
    }

    /// <summary>
    /// Create a new group where to store alarms. If the parentGroupId is not empty and such group does
    /// not exist, an error will be raised.
    /// </summary>
    /// <param name="groupName">The group name to create.</param>
    /// <param name="parentGroupId">The group where to add this group. Pass a group id or empty Guid.</param>
    [HttpPost]
    [Route("alarm/group/{groupName}/in/{parentGroupId}")]
    [SwaggerResponse(200, Type = typeof(IEnumerable<Group>))]
    public Group AddGroup([Required] string groupName, [Required] Guid parentGroupId)
    {
        // An empty parentGroupId skips the lookup; any other id must name an existing group.
        CheckMainSession();
        if (string.IsNullOrWhiteSpace(groupName))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The group name is empty.");
        if (parentGroupId != Guid.Empty)
            if (Mdl.MngAlarms.GetAlarm(parentGroupId) is not { IsGroup: true })
                throw CreateHttpResponseException(HttpStatusCode.NotFound, $"Unable to find the group with id {parentGroupId}.");

        // The manager creates an unnamed group first. The name is applied and saved in a second
        // step, so a failure in SetAlarmValue can leave a group behind with its default name.
        var alrms = Mdl.MngAlarms.AddGroup(parentGroupId, true);
        // The manager must hand back a group; any other result, including null, becomes a 500.
        if (alrms is not { IsGroup: true })
            throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while creating the group.");

        alrms.Name = groupName;
        Mdl.MngAlarms.SetAlarmValue(alrms, true);

        // The response uses the values on the saved object, so GroupId is the id the manager
        // assigned.
        return new Group() { GroupId = alrms.Id, GroupName = alrms.Name };
    }

    /// <summary>
    /// Rename the group.
    /// </summary>
    /// <param name="groupId">The group Id.</param>
    /// <param name="groupName">The new group name.</param>
    [HttpPut]
    [Route("alarm/group/{groupId}/rename/{groupName}")]
    [SwaggerResponse(200, Type = typeof(IEnumerable<Group>))]
    public Group RenameGroup([Required] Guid groupId, [Required] string groupName)
    {
        CheckMainSession();
        if (string.IsNullOrWhiteSpace(groupName))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The group name is empty.");

        // An unknown id and an id naming a plain alarm both give 404.
        var alrms = Mdl.MngAlarms.GetAlarm(groupId);
        if (alrms is not { IsGroup: true })
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the group.");

        alrms.Name = groupName;
        Mdl.MngAlarms.SetAlarmValue(alrms, true);
        // The response is built from the request values rather than read back from the manager.
        return new Group() { GroupId = groupId, GroupName = groupName };
    }

    /// <summary>
    /// Remove the group.
    /// </summary>
    /// <param name="groupId">The group Id.</param>
    [HttpDelete]
    [Route("alarm/group/{groupId}")]
    [SwaggerResponse(200)]
    public void DeleteGroup([Required] Guid groupId)
    {
        CheckMainSession();
        // The group check uses MngAlarms, while deletion goes through the same
        // SrvAlarm.DeleteAlarm used for single alarms.
        var alrms = Mdl.MngAlarms.GetAlarm(groupId);
        if (alrms is not { IsGroup: true })
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "Unable to find the group.");

        Mdl.SrvAlarm.DeleteAlarm(groupId, true);
    }

    #endregion

    #region Private

    /// <summary>
    /// Maps every stored field onto a new web model, then recurses into alarm sets and child items.
    /// Null input gives null, which lets the recursive calls drop entries silently.
    /// </summary>
    private Alarm ConvertAlarmToWebApi(LapMonitor.ObjectData.Alarm alrms)
    {
        if (alrms == null)
            return null;
        var alarm = new Alarm();

        alarm.ChannelName = alrms.ChannelName;
        alarm.ChannelNameX = alrms.ChannelNameX;
        alarm.Enabled = alrms.Enabled;
        alarm.Id = alrms.Id;
        alarm.IsGroup = alrms.IsGroup;
        alarm.LinearRegressionAlertPopupEnabled = alrms.LinearRegressionAlertPopupEnabled;
        alarm.LinearRegressionCalculNbLap = alrms.LinearRegressionCalculNbLap;
        alarm.LinearRegressionEnabled = alrms.LinearRegressionEnabled;
        alarm.LinearRegressionNbLapMiniForCalculate = alrms.LinearRegressionNbLapMiniForCalculate;
        alarm.LinearRegressionRangeAlert = alrms.LinearRegressionRangeAlert;
        alarm.LinearRegressionRangeWarning = alrms.LinearRegressionRangeWarning;
        alarm.LinearRegressionWarningPopupEnabled = alrms.LinearRegressionWarningPopupEnabled;
        alarm.LinkedLayoutId = alrms.LinkedLayoutId;
        alarm.MovingMeanAlertNbLap = alrms.MovingMeanAlertNbLap;
        alarm.MovingMeanAlertPopupEnabled = alrms.MovingMeanAlertPopupEnabled;
        alarm.MovingMeanDeltaMax = alrms.MovingMeanDeltaMax;
        alarm.MovingMeanDeltaMin = alrms.MovingMeanDeltaMin;
        alarm.MovingMeanEnabled = alrms.MovingMeanEnabled;
        alarm.MovingMeanSizeMean = alrms.MovingMeanSizeMean;
        alarm.MovingMeanWarningNbLap = alrms.MovingMeanWarningNbLap;
        alarm.MovingMeanWarningPopupEnabled = alrms.MovingMeanWarningPopupEnabled;
        alarm.Name = alrms.Name;
        alarm.RangeAlarmEnabled = alrms.RangeAlarmEnabled;
        alarm.RangeAlertMax = alrms.RangeAlertMax;
        alarm.RangeAlertMin = alrms.RangeAlertMin;
        alarm.RangeAlertNbLap = alrms.RangeAlertNbLap;
        alarm.RangeAlertPopupEnabled = alrms.RangeAlertPopupEnabled;
        alarm.RangeWarningMax = alrms.RangeWarningMax;
        alarm.RangeWarningMin = alrms.RangeWarningMin;
        alarm.RangeWarningNbLap = alrms.RangeWarningNbLap;
        alarm.RangeWarningPopupEnabled = alrms.RangeWarningPopupEnabled;

        // Alarm set values are cast with as, so an entry whose value is not an ObjectData alarm
        // converts to null and is skipped. Each kept entry becomes an AlarmSet named by its key.
        if (alrms.AlarmSets != null)
        {
            alarm.AlarmSets = new List<AlarmSet>();
            foreach (var alrmSet in alrms.AlarmSets)
            {
                var alm = ConvertAlarmToWebApi(alrmSet.Value as LapMonitor.ObjectData.Alarm);
                if (alm != null)
                    alarm.AlarmSets.Add(new() { AlarmSetName = alrmSet.Key , AlarmSetInfo = alm });
            }
        }
        // Items stays null on the web model when the source has none, so clients see null rather
        // than an empty list for leaf alarms.
        if (alrms.Items != null)
        {
            alarm.Items = new();
            foreach (var item in alrms.Items)
            {
                var alm = ConvertAlarmToWebApi(item);
                if (alm != null)
                    alarm.Items.Add(alm);
            }
        }

        return alarm;
    }

    /// <summary>
    /// Mirrors ConvertAlarmToWebApi field for field. It is used to turn a merged web model back
    /// into the form SrvAlarm.SetAlarmValue saves.
    /// </summary>
    private LapMonitor.ObjectData.Alarm ConvertWebApiAlarmToObjectData(Alarm alrms)
    {
        if (alrms == null)
            return null;
        var alarm = new LapMonitor.ObjectData.Alarm();

        alarm.ChannelName = alrms.ChannelName;
        alarm.ChannelNameX = alrms.ChannelNameX;
        alarm.Enabled = alrms.Enabled;
        alarm.Id = alrms.Id;
        alarm.IsGroup = alrms.IsGroup;
        alarm.LinearRegressionAlertPopupEnabled = alrms.LinearRegressionAlertPopupEnabled;
        alarm.LinearRegressionCalculNbLap = alrms.LinearRegressionCalculNbLap;
        alarm.LinearRegressionEnabled = alrms.LinearRegressionEnabled;
        alarm.LinearRegressionNbLapMiniForCalculate = alrms.LinearRegressionNbLapMiniForCalculate;
        alarm.LinearRegressionRangeAlert = alrms.LinearRegressionRangeAlert;
        alarm.LinearRegressionRangeWarning = alrms.LinearRegressionRangeWarning;
        alarm.LinearRegressionWarningPopupEnabled = alrms.LinearRegressionWarningPopupEnabled;
        alarm.LinkedLayoutId = alrms.LinkedLayoutId;
        alarm.MovingMeanAlertNbLap = alrms.MovingMeanAlertNbLap;
        alarm.MovingMeanAlertPopupEnabled = alrms.MovingMeanAlertPopupEnabled;
        alarm.MovingMeanDeltaMax = alrms.MovingMeanDeltaMax;
        alarm.MovingMeanDeltaMin = alrms.MovingMeanDeltaMin;
        alarm.MovingMeanEnabled = alrms.MovingMeanEnabled;
        alarm.MovingMeanSizeMean = alrms.MovingMeanSizeMean;
        alarm.MovingMeanWarningNbLap = alrms.MovingMeanWarningNbLap;
        alarm.MovingMeanWarningPopupEnabled = alrms.MovingMeanWarningPopupEnabled;
        alarm.Name = alrms.Name;
        alarm.RangeAlarmEnabled = alrms.RangeAlarmEnabled;
        alarm.RangeAlertMax = alrms.RangeAlertMax;
        alarm.RangeAlertMin = alrms.RangeAlertMin;
        alarm.RangeAlertNbLap = alrms.RangeAlertNbLap;
        alarm.RangeAlertPopupEnabled = alrms.RangeAlertPopupEnabled;
        alarm.RangeWarningMax = alrms.RangeWarningMax;
        alarm.RangeWarningMin = alrms.RangeWarningMin;
        alarm.RangeWarningNbLap = alrms.RangeWarningNbLap;
        alarm.RangeWarningPopupEnabled = alrms.RangeWarningPopupEnabled;

        if (alrms.AlarmSets != null)
        {
            // The web list of alarm sets is turned back into entries keyed by AlarmSetName, and
            // entries whose AlarmSetInfo is null are skipped.
            alarm.AlarmSets = new();
            foreach (var alrmSet in alrms.AlarmSets)
            {
                var alm = ConvertWebApiAlarmToObjectData(alrmSet.AlarmSetInfo);
                if (alm != null)
                    alarm.AlarmSets.Add(alrmSet.AlarmSetName, alm);
            }
        }
        // No Items collection is created here, so this step relies on a new ObjectData alarm
        // already having one.
        if (alrms.Items != null)
        {
            foreach (var item in alrms.Items)
            {
                var alm = ConvertWebApiAlarmToObjectData(item);
                if (alm != null)
                    alarm.Items.Add(alm);
            }
        }

        return alarm;
    }

    /// <summary>
    /// Copies scalar settings only: Id, Items and AlarmSets on dest are left alone. This is what
    /// lets CreateAlarm and SetAlarm keep the stored identity and children. A null on either side
    /// makes it a no-op.
    /// </summary>
    private void CopyAlarmProperties(Alarm dest, Alarm source)
    {
        if (dest == null || source == null)
            return;

        dest.ChannelName = source.ChannelName;
        dest.ChannelNameX = source.ChannelNameX;
        dest.Enabled = source.Enabled;
        // Callers run CheckAlarmProperties first, which rejects IsGroup set to true, so this copy
        // can only leave dest flagged as a plain alarm.
        dest.IsGroup = source.IsGroup;
        dest.LinearRegressionAlertPopupEnabled = source.LinearRegressionAlertPopupEnabled;
        dest.LinearRegressionCalculNbLap = source.LinearRegressionCalculNbLap;
        dest.LinearRegressionEnabled = source.LinearRegressionEnabled;
        dest.LinearRegressionNbLapMiniForCalculate = source.LinearRegressionNbLapMiniForCalculate;
        dest.LinearRegressionRangeAlert = source.LinearRegressionRangeAlert;
        dest.LinearRegressionRangeWarning = source.LinearRegressionRangeWarning;
        dest.LinearRegressionWarningPopupEnabled = source.LinearRegressionWarningPopupEnabled;
        dest.LinkedLayoutId = source.LinkedLayoutId;
        dest.MovingMeanAlertNbLap = source.MovingMeanAlertNbLap;
        dest.MovingMeanAlertPopupEnabled = source.MovingMeanAlertPopupEnabled;
        dest.MovingMeanDeltaMax = source.MovingMeanDeltaMax;
        dest.MovingMeanDeltaMin = source.MovingMeanDeltaMin;
        dest.MovingMeanEnabled = source.MovingMeanEnabled;
        dest.MovingMeanSizeMean = source.MovingMeanSizeMean;
        dest.MovingMeanWarningNbLap = source.MovingMeanWarningNbLap;
        dest.MovingMeanWarningPopupEnabled = source.MovingMeanWarningPopupEnabled;
        dest.Name = source.Name;
        dest.RangeAlarmEnabled = source.RangeAlarmEnabled;
        dest.RangeAlertMax = source.RangeAlertMax;
        dest.RangeAlertMin = source.RangeAlertMin;
        dest.RangeAlertNbLap = source.RangeAlertNbLap;
        dest.RangeAlertPopupEnabled = source.RangeAlertPopupEnabled;
        dest.RangeWarningMax = source.RangeWarningMax;
        dest.RangeWarningMin = source.RangeWarningMin;
        dest.RangeWarningNbLap = source.RangeWarningNbLap;
        dest.RangeWarningPopupEnabled = source.RangeWarningPopupEnabled;
    }

    /// <summary>
    /// Gate for every write except the reload. Missing data answers 400, while read-only or locked
    /// data answers 403. The project is checked before the main session.
    /// </summary>
    private SessionData CheckMainSession()
    {
        var lmp = Mdl.MngProject.GetValue();
        if (lmp == null)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no current project available.");
        // A project with locked session data is refused, and so is a read-only project manager.
        if (lmp.IsSessionDataLocked || Mdl.MngProject.IsReadOnly)
            throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The current project is readonly or its session data are locked.");

        // If MngMainSession is null, the null-conditional leaves dat null and the request ends
        // with 400. mng.IsReadOnly below is therefore only read when mng exists.
        var mng = Mdl.MngMainSession;
        var dat = mng?.GetValue();
        if (dat == null)
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "There is no main session available.");
        if (mng.IsReadOnly)
            throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The main session is readonly.");

        return dat;
    }

    /// <summary>
    /// Assumes alarm is non-null; both callers check this first. The checks run in order:
    /// ChannelName, then Name, then the IsGroup flag, then group existence, so the first failure
    /// decides the status code.
    /// </summary>
    private void CheckAlarmProperties(Guid groupId, Alarm alarm)
    {
        if (string.IsNullOrWhiteSpace(alarm.ChannelName))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The ChannelName is empty.");
        if (string.IsNullOrWhiteSpace(alarm.Name))
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The alarm Name is empty.");
        if (alarm.IsGroup)
            throw CreateHttpResponseException(HttpStatusCode.Forbidden, "To create a group call the web Api alarm/group/{groupName}/insideGroup/{groupId}.");

        // Guid.Empty skips the group lookup, which is how SetAlarm validates fields without naming
        // a group.
        if (groupId != Guid.Empty)
            if (Mdl.SrvAlarm.GetAlarm(groupId) is not { IsGroup: true })
                throw CreateHttpResponseException(HttpStatusCode.NotFound, $"Unable to find the group with id {groupId}.");
    }

    #endregion

}

#endregion
