/*
 * Exposes the currently open project over a versioned HTTP API and lets callers open a project
 * file, import tags from another project file, or reload the current one. Every action works
 * through the shared application model Mdl: project state lives in SrvProjectData, reloading goes
 * through SrvSession, and this controller only validates input and maps failures to HTTP status
 * codes. GetCurrentProject doubles as the "is a project open" check for tag import, so its 404
 * behaviour also applies there.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using Asp.Versioning;
using Atom.Core;
using LapMonitor.ModelMetier;
using LapMonitor.WebApi.Model;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace LapMonitor.WebApi.Controllers;

/// <summary>
/// Controls project data and configuration.
/// </summary>
[ApiVersion("1.0")]
[Route("lapmonitor/v{version:apiVersion}")]
[Produces("application/json")]
public class ProjectController : Atom.Mvp.WebApi.ApiControllerBase<AppModel>
{
    /// <summary>
    /// Get current project
    /// </summary>
    /// <returns>Current project</returns>
    [HttpGet]
    [SwaggerResponse(200, type: typeof(Project))]
    [Route("project")]
    public Project GetCurrentProject()
    {
        // A null value means no project is open; callers, including ImportTagsFromProject, rely on
        // the 404 thrown below for that case.
        var prj = Mdl.SrvProjectData.ProjectMng.GetValue();
        if (prj == null)
        {
            throw CreateHttpResponseException(HttpStatusCode.NotFound, "There is no current project opened.");
        }

        // Builds a detached DTO from the live project; collections are copied with ToList, and the
        // null-conditional keeps a null source list null in the response instead of turning it
        // into an empty list.
        return new Project()
        {
            AlarmFilePath = prj.AlarmFilePath,
            CommentBox = prj.CommentBox?.ToList(),
            CommentIn = prj.CommentIn?.ToList(),
            CommentOut = prj.CommentOut?.ToList(),
            CommentTest = prj.CommentTest?.ToList(),
            FiltersFilePath = prj.FiltersFilePath,
            GlobalHScaleEnable = prj.GlobalHScaleEnable,
            GlobalHScaleMax = prj.GlobalHScaleMax,
            GlobalHScaleMin = prj.GlobalHScaleMin,
            GlobalHScaleTimeMax = prj.GlobalHScaleTimeMax,
            GlobalHScaleTimeMin = prj.GlobalHScaleTimeMin,
            IgnoreLapsChannels = prj.IgnoreLapsChannels?.Select(x => new IgnoreChannel()
            {
                ChannelName = x.ChannelName,
                IgnoreValues = x.IgnoreValues?.ToList()
            }).ToList(),
            IsLocked = prj.IsSessionDataLocked,
            LayoutFolder = prj.LayoutFolder,
            ListSecondarySessionColor = prj.ListSecondarySessionColor,
            ListSecondarySessionPath = prj.ListSecondarySessionPath,
            MainSessionFilePath = prj.MainSessionFilePath,
            Name = prj.Name,
            NameChannelAbsoluteLapDef = prj.NameChannelAbsoluteLapDef?.ToList(),
            NameChannelCommentDef = prj.NameChannelCommentDef?.ToList(),
            NameChannelDateTimeDef = prj.NameChannelDateTimeDef?.ToList(),
            NameChannelLapInRunDef = prj.NameChannelLapInRunDef?.ToList(),
            NameChannelRunDef = prj.NameChannelRunDef?.ToList(),
            NameChannelTimeDef = prj.NameChannelTimeDef?.ToList(),
            NameChannelTagDef = prj.NameChannelTagDef?.ToList(),
            PrintPresetsFilePath = prj.PrintPresetsFilePath,
            ProjectVersion = prj.ProjectVersion,
            ShareFilePath = prj.ShareFilePath,
            TelemetryFileFormat = EnumTools.ConvertBackTo<TelemetryFileFormat>(prj.TelemetryFileFormat),
            ZonesFolder = prj.ZonesFolder,
        };
    }

    /// <summary>
    /// Open project file in read only or not.
    /// <remarks>No parameter for password. It will be retrieve by application and pop up a form if necessary.</remarks>
    /// </summary>
    /// <param name="readOnly">open project in read only</param>
    /// <param name="projectFilePath">path to project file</param>
    [HttpPost]
    [SwaggerResponse(200)]
    [Route("project/open/readonlyMode/{readOnly}/path/{*projectFilePath}")]
    public void OpenProject([Required] bool readOnly, [Required] string projectFilePath)
    {
        // The catch-all route segment lets the path contain slashes, so a full file path can be
        // passed directly in the URL; an empty value is rejected with 400 before any disk access.
        if (string.IsNullOrEmpty(projectFilePath))
        {
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The project file path is empty.");
        }
        
        // The existence check runs against the server's file system, and File.Exists is also false
        // for a directory or a path the process cannot read, so both give 400 here.
        if (!System.IO.File.Exists(projectFilePath))
        {
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"The project file {projectFilePath} doesn't exist.");
        }

        Mdl.SrvProjectData.OpenProject(projectFilePath, readOnly);
    }

    /// <summary>
    /// Import tags from another project.
    /// <remarks>You need to manage all available tags in the other project file. If you have several tag column
    /// in your project, all tag on all columns must be imported (you can't choose per column.)</remarks>
    /// </summary>
    /// <param name="projectPath">path to project file containing tag</param>
    [HttpPost]
    [SwaggerResponse(200, type: typeof(bool))]
    [Route("project/importtags/{*projectPath}")]
    public bool ImportTagsFromProject([Required] string projectPath)
    {
        if (string.IsNullOrEmpty(projectPath))
        {
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, "The project file path is empty.");
        }
        
        if (!System.IO.File.Exists(projectPath))
        {
            throw CreateHttpResponseException(HttpStatusCode.BadRequest, $"The project file {projectPath} doesn't exist.");
        }

        // Input is validated first, so a bad path yields 400 even when no project is open; only
        // after that does this call raise 404 if there is no current project.
        var project = GetCurrentProject();
        // Importing into a locked project is refused with 403 rather than being attempted.
        if (project.IsLocked)
        {
            throw CreateHttpResponseException(HttpStatusCode.Forbidden, "The current project is locked. You can't import tags in locked project.");
        }

        // The service's boolean result is returned to the caller unchanged.
        return Mdl.SrvProjectData.ImportTagsFromProject(projectPath, true);
    }
    
    /// <summary>
    /// Reload of project file
    /// </summary>
    [HttpPost]
    [SwaggerResponse(200)]
    [Route("project/reload")]
    public void ReloadProjectFile()
    {
        // Reloading goes through the session service rather than SrvProjectData, and its false
        // result is reported to the client as a 500.
        if (!Mdl.SrvSession.ReloadProjectFile())
        {
            throw CreateHttpResponseException(HttpStatusCode.InternalServerError, "Error while reloading project file.");
        }
    }
}
