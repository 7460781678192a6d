/*
 * Creates, opens and describes projects on disk, and binds the shared managers held by Mdl to one
 * project's files. CreateProject first builds the folder and project file through
 * CreateProjectMain; both it and OpenProject then go through the CreateProjectSes retry wrapper.
 * That wrapper reads the project file, takes the share lock through TraceShareInfos, sets every
 * session manager to one read-only mode and fills missing defaults. It then opens the filters,
 * main session, zones, alarms and secondary sessions in that order. The config's CurrentProject is
 * cleared at the start of each load and set again only when the main session loaded, and
 * ProjectPath and ProjectFilePath are derived from it. The isLoading flag covers the whole load,
 * and ProjectLoad is sent from finally on success or failure.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Atom.Core;
using Atom.IO.LapReportFiles;
using Atom.IO.OfficeFiles;
using Atom.Mvp;
using Atom.Mvp.Form;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;

#endregion

namespace LapMonitor.ModelMetier.Services;

/// <summary>
/// Service bound to AppModel. Its own state is only the loading flag and the share-file stream; the
/// project, session, alarm, filter, preset, result and share data live in the managers reached
/// through Mdl, so all methods here read and change that shared state.
/// </summary>
public sealed class ServiceProject :
    Service<AppModel>,
    IServiceProject
{
    #region Fields

    /// <summary>
    ///     Protection contre les chargements multiples.
    /// </summary>
    private bool isLoading;

    /// <summary>
    ///     Flux de verrouillage du fichier de partage.
    /// </summary>
    private FileStream shareFileStream;

    #endregion

    #region Constructors

    /// <summary>
    ///     Constructeur de la classe.
    /// </summary>
    public ServiceProject()
    {
        // Only RegisterLayout is subscribed, and it is the only message OnMvpMsgreceived acts on.
        SubscribeMvpMsg(Messages.RegisterLayout, MsgPriority.Normal);
    }

    #endregion

    #region Properties

    /// <summary>
    ///     Accesseur du manager de la classe.
    /// </summary>
    public IProjectManager ProjectMng
    {
        get
        {
            return Mdl.MngProject;
        }
    }

    /// <summary>
    ///     Accesseur du manager des filtres de la classe.
    /// </summary>
    public ILapFiltersManager LapFilterMng
    {
        get
        {
            return Mdl.MngLapFilters;
        }
    }

    /// <summary>
    ///     Accesseur du manager des présets d'impression de la classe.
    /// </summary>
    public IManagerPrintPresets MngPrintPresets
    {
        get
        {
            return Mdl.MngPrintPresets;
        }
    }

    /// <summary>
    ///     Retourne le nom du répertoire du projet.
    /// </summary>
    public String ProjectPath
    {
        get
        {
            // Derived from the config on each call rather than cached, so it follows
            // CurrentProject as soon as a load sets or clears it.
            AppConfig value = Mdl.MngConfig.GetValue();
            if (!String.IsNullOrEmpty(value.CurrentProject))
            {
                FileInfo fileProject = new FileInfo(value.CurrentProject);
                // Checks the folder, not the file: for a current project "D:\Runs\Test\Test.x"
                // whose folder exists, "D:\Runs\Test" is returned. It is empty when no project is
                // current or the folder is gone.
                if (fileProject.Directory != null &&
                    fileProject.Directory.Exists)
                {
                    return fileProject.DirectoryName;
                }
            }
            return String.Empty;
        }
    }

    /// <summary>
    ///     Retourne le nom du fichier de projet.
    /// </summary>
    public String ProjectFilePath
    {
        get
        {
            AppConfig value = Mdl.MngConfig.GetValue();
            if (!String.IsNullOrEmpty(value.CurrentProject))
            {
                FileInfo fileProject = new FileInfo(value.CurrentProject);
                // Unlike ProjectPath, this requires the project file itself to exist; otherwise
                // the result is an empty string.
                if (fileProject is {Exists: true})
                {
                    return fileProject.FullName;
                }
            }
            return String.Empty;
        }
    }

    /// <summary>
    ///     Retourne True si on est en train de charger un projet.
    /// </summary>
    public Boolean IsLoading
    {
        get
        {
            // True only between the start of CreateProject or OpenProject and their finally
            // blocks.
            return isLoading;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Création d'un nouveau projet.
    /// </summary>
    public void CreateProject(String projectFilePath, String projectName, String mainSessionLapReportFilePath, String projectModelPath, TelemetryFileFormat telemetryFileFormat)
    {
        try
        {
            // The flag is set before any work and cleared in finally, so it cannot stay true after
            // an exception.
            isLoading = true;
            // Results, zones and alarms of the previous project are cleared before any file of the
            // new one is touched.
            CleanDataLap();

            // The project folder is projectFilePath plus projectName, and the file is projectName
            // plus the project extension: "D:\Runs" and "Test" give folder "D:\Runs\Test".
            // CreateProjectMain returns true without writing anything when that file already
            // exists, so an existing project of the same name is then opened as it is.
            if (CreateProjectMain(projectFilePath + @"\" + projectName, projectName + LocalRes.ExtensionProject, mainSessionLapReportFilePath, projectModelPath, telemetryFileFormat))
            {
                // errorWithNoJobLoss is true, so the open-as-read-only prompt is skipped for a
                // fresh project. forceReadOnly is false, and the popup alarm laps are reset.
                if (CreateProjectSes(projectFilePath + @"\" + projectName, projectName + LocalRes.ExtensionProject, mainSessionLapReportFilePath, true, false, true))
                {
                    // Recorded in the recent list only when both the creation and the session load
                    // succeeded.
                    TraceLastProject(Path.Combine(projectFilePath, projectName, projectName + LocalRes.ExtensionProject));
                    SendMvpMsg("UpdateProject"); // the main window takes the opened project (title, view mode)
                }
            }
        }
        catch (Exception exception)
        {
            // Failures are only logged; the caller learns the outcome from the ProjectLoad message
            // and the project state, not from a return value.
            Logger.Warn("Error on creating a project file : " + exception.Message);
        }
        finally
        {
            isLoading = false;
            // Sent whether the creation succeeded or failed, after isLoading is false again.
            SendMvpMsg(LabelMvpMsg.ProjectLoad);
        }
    }

    /// <summary>
    ///     Ouverture d'un projet existant.
    /// </summary>
    public void OpenProject(String projectFilePath, Boolean readOnly)
    {
        try
        {
            isLoading = true;
            CleanDataLap();
            // readOnly is passed on as forceReadOnly. OpenProjectMain catches its own exceptions,
            // so this catch mainly sees failures from CleanDataLap and from building the FileInfo
            // of a malformed path.
            OpenProjectMain(projectFilePath, readOnly);
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on opening a project file : " + exception.Message);
        }
        finally
        {
            isLoading = false;
            SendMvpMsg(LabelMvpMsg.ProjectLoad);
        }
    }

    /// <summary>
    ///     Met à jour le fichier du projet.
    /// </summary>
    public void SaveProject()
    {
        try
        {
            // Failures are logged and not rethrown, so callers get no error signal.
            Mdl.MngProject.WriteAsynchrone();
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on saving a project file : " + exception.Message);
        }
    }

    /// <summary>
    ///     Met à jour les noms de chaque filtre en fonction de la liste des canaux et supprime les canaux qui n'existent plus
    /// </summary>
    public void CleanLapFilters()
    {
        try
        {
            // Filters are matched against the channel names of the main session manager, so this
            // only makes sense once a main session has been loaded.
            List<String> listChannelsNames = Mdl.MngMainSession.ChannelsList;
            Mdl.MngLapFilters.UpdateFiltersName(listChannelsNames, true);
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on update lap filters : " + exception.Message);
        }
    }

    /// <summary>
    ///     Vérrouille ou dévérrouille l'écriture des informations de session dans le fichier de session principale.
    /// </summary>
    public void LockSessionData(Boolean isLocked)
    {
        LapMonitorProject projet = Mdl.MngProject.GetValue();
        // The change is first set without writing and then written explicitly, so the flag is
        // persisted at once. It blocks the automatic lap report load in CreateProjectSes.
        projet.IsSessionDataLocked = isLocked;
        Mdl.MngProject.SetValueWithoutWrite(projet);
        Mdl.MngProject.Write();
        // Listeners are told after the write, with the new lock state as the argument.
        SendMvpMsg(Messages.OnLockSessionData, isLocked);
    }

    /// <summary>
    ///     Ouverture d’un modèle de projet.
    /// </summary>
    public Boolean OpenProjectModel(String projectModelPath, out String projectName, out String lapReportFilePath, out TelemetryFileFormat telemetryFileFormat)
    {
        // Outputs are preset so that every false return leaves a null name, a null report path and
        // the Csv format.
        projectName = null;
        lapReportFilePath = null;
        telemetryFileFormat = TelemetryFileFormat.Csv;

        try
        {
            // Reads the model through a separate read-only manager, so the open project in
            // Mdl.MngProject is not changed.
            LapMonitorProject project = GetProject(projectModelPath);
            if (project is null)
            {
                return false;
            }

            projectName = project.Name;
            telemetryFileFormat = project.TelemetryFileFormat;
            // The main session path stored in the model is relative to the model's folder: model
            // "D:\Models\M.x" with main session "Main.s" gives "D:\Models\Main.s".
            String mainSessionFilePath = Path.GetDirectoryName(projectModelPath) + @"\" + project.MainSessionFilePath;
            // A private read-only session manager is used, so the shared main session manager
            // keeps its data and path.
            ManagerSession managerSession = new ManagerSession();
            managerSession.FilePath = mainSessionFilePath;
            managerSession.IsReadOnly = true;
            managerSession.Read();
            if (managerSession.IsLastFailure)
            {
                return false;
            }
            // The report file the model's main session was watching becomes the suggested lap
            // report for a new project.
            lapReportFilePath = managerSession.GetValue().WatchingReportFilePath;
            return true;
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on OpenProjectModel : " + exception.Message);
            return false;
        }
    }

    /// <summary>
    ///     Retourne le premier canal temporel du projet qui est en vigueur.
    /// </summary>
    public String GetTimeOfTheDayChannelName()
    {
        // Definitions are tried in the project's order, and the first one present in the main
        // session's channel data wins. The result is null when the list is empty or no name
        // matches.
        foreach (String nameChannelDateTimeDef in Mdl.MngProject.GetNameChannelDateTimeDef())
        {
            if (Mdl.SrvSession.MainSessionData.ChannelsData.ContainsChannel(nameChannelDateTimeDef))
            {
                return nameChannelDateTimeDef;
            }
        }
        return null;
    }

    /// <summary>
    ///     Ouverture du fichier des préset d'impression.
    /// </summary>
    public void OpenPrintPresetsFile()
    {
        String feedBack = "Your print presets file";
        // Progress feedback is sent before checking whether the project has a presets file at all.
        SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
        Logger.Info(feedBack);

        LapMonitorProject project = Mdl.MngProject.GetValue();
        // Nothing is opened when no project is loaded or its presets path is empty. The path is
        // joined to ProjectPath, so it is relative to the current project's folder.
        if (project is not null && !String.IsNullOrEmpty(project.PrintPresetsFilePath))
        {
            OpenPrintPresetsFilePrivate(ProjectPath + @"\" + project.PrintPresetsFilePath);
        }
    }

    /// <summary>
    ///     Import des étiquettes et annotations d'un projet.
    /// </summary>
    public Boolean ImportTagsFromProject(String projectPath, Boolean writeSynchrone = false)
    {
        try
        {
            // The source project is read through GetProject, so a project file that cannot be read
            // gives false without touching the current session.
            LapMonitorProject project = GetProject(projectPath);
            if (project is null)
            {
                return false;
            }

            String mainSessionFilePath = Path.GetDirectoryName(projectPath) + @"\" + project.MainSessionFilePath;
            ManagerSession managerSession = new ManagerSession();
            managerSession.FilePath = mainSessionFilePath;
            managerSession.IsReadOnly = true;
            // The other project's main session is read by a private read-only manager; only its
            // tags are used.
            managerSession.Read();
            if (managerSession.IsLastFailure)
            {
                return false;
            }
            // Each item key of the source session is reused as the key in the current main
            // session. A lap tag is copied only when it is non-empty, but every per-channel tag is
            // copied whatever its value, overwriting tags with the same lap and channel.
            foreach (KeyValuePair<Int32, ReportDataItem> pair in managerSession.GetValue().ChannelsData.Items)
            {
                if (!String.IsNullOrEmpty(pair.Value.Tag))
                {
                    Mdl.MngMainSession.SetLapTag(pair.Key, pair.Value.Tag, writeSynchrone);
                }
                foreach (KeyValuePair<String, String> keyValuePair in pair.Value.TagsByChannel)
                {
                    Mdl.MngMainSession.SetChannelTag(pair.Key, keyValuePair.Key, keyValuePair.Value, writeSynchrone);
                }
            }
            // Sent once after all tags are set, with a null argument, so views refresh a single
            // time rather than per tag.
            SendMvpMsg(Messages.OnLayoutChanged, null);
            return true;
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on ImportTagsFromProject : " + exception.Message);
            return false;
        }
    }

    /// <summary>
    ///     Retourne la description du project.
    /// </summary>
    public LapMonitorProject GetProject(String projectPath)
    {
        // Each call builds a fresh read-only manager, so reading a project never alters the shared
        // project manager. A failed read gives null; callers shown here wrap the call in a try
        // block.
        ManagerProject managerProject = new ManagerProject();
        managerProject.FilePath = projectPath;
        managerProject.IsReadOnly = true;
        managerProject.Read();
        if (managerProject.IsLastFailure)
        {
            return null;
        }
        return managerProject.GetValue();
    }

    /// <summary>
    ///     Réception d’un message MVP. Cette méthode est à implémenter dans les classes concrètes pour s’abonner à des
    ///     topics.
    /// </summary>
    public override void OnMvpMsgreceived(String message, Object args)
    {
        try
        {
            if (message == Messages.RegisterLayout)
            {
                // Arguments that are not a Dictionary<Guid, String>, including null, are ignored.
                if (args is not Dictionary<Guid, String> listLayout)
                {
                    return;
                }
                // The received map replaces the layout list of the LayoutIdList singleton for the
                // whole application.
                LayoutIdList.Instance.ListLayout = listLayout;
            }
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on OnMvpMsgreceived : " + exception.Message);
        }
    }

    private Boolean CreateProjectSes(String projectDirectoryPath, String projectFileName, String mainSessionLapReportFilePath, Boolean errorWithNoJobLoss, Boolean forceReadOnly, Boolean resetPopupAlarms)
    {
        // Retry wrapper around the real loader. After the first failure, errorWithNoJobLoss is
        // forced to true, so the read-only prompt appears at most once. forceReadOnly is passed by
        // ref, so a read-only mode chosen in one attempt stays for the later ones.
        Int32 retryCount = 0;
        while (true)
        {
            Boolean retry;
            if (CreateProjectSes(projectDirectoryPath, projectFileName, mainSessionLapReportFilePath, errorWithNoJobLoss || retryCount > 0, ref forceReadOnly, resetPopupAlarms, out retry))
            {
                break;
            }
            // A failure marked as not retryable (no folder, lock refused, recovery cancelled,
            // manager failure after load) ends the loop at once with false.
            if (!retry)
            {
                return false;
            }
            // Collects one formatted reason per manager whose last operation failed; managers
            // without a failure add an empty string.
            String failReason = String.Empty;
            failReason += GetPathLastFailure(Mdl.MngProject);
            failReason += GetPathLastFailure(Mdl.MngAlarms);
            failReason += GetPathLastFailure(Mdl.MngLapFilters);
            failReason += GetPathLastFailure(Mdl.MngMainSession);
            failReason += GetPathLastFailure(Mdl.MngPrintPresets);
            failReason += GetPathLastFailure(Mdl.MngResult);
            // When a retryable failure leaves no manager reporting a failure, for example an
            // exception thrown after all files were read, the wrapper returns true.
            if (failReason.IsNullOrEmpty())
            {
                return true;
            }
            // Attempts one and two wait 5 s each. From the third failure on, the user is asked
            // Retry or Cancel every time, with no wait, because retryCount stays at 3 or more.
            retryCount++;
            if (retryCount >= 3)
            {
                // The progress splash is closed so the message box is not hidden behind it, and it
                // is shown again only when the user picks Retry.
                ViewManager.CloseView("ActionInProgress");
                if (MessageHelper.ShowMessageBox(String.Format(LocalRes.ErrorCreateProject, projectDirectoryPath, failReason), LocalRes.AppName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return false;
                }
                ViewManager.ShowSplash("ActionInProgress");
            }
            else
            {
                // Blocks the calling thread for 5000 ms before the next attempt.
                System.Threading.Thread.Sleep(5000);
            }
        }
        return true;
    }

    private String GetPathLastFailure<T>(DataManagerXml<T> manager) where T : class, ICloneable, new()
    {
        // Gives the file path and reason only for a manager whose last operation failed, so
        // concatenated results list just the failing files.
        if (manager.IsLastFailure)
        {
            return String.Format(LocalRes.ErrorCreateProjectReason, manager.FilePath, manager.LastFailureReason);
        }
        return String.Empty;
    }

    private Boolean CreateProjectSes(String projectDirectoryPath, String projectFileName, String mainSessionLapReportFilePath, Boolean errorWithNoJobLoss, ref Boolean forceReadOnly, Boolean resetPopupAlarms, out Boolean retryIsPossible)
    {
        // Clears the progress text at the start of each attempt.
        SendMvpMsg(Messages.OnFeedBackProgress, null);

        // An empty folder cannot get better on retry, so it is reported as not retryable.
        if (String.IsNullOrEmpty(projectDirectoryPath))
        {
            Logger.Warn(GetType().Name + " : no directory name for project");
            retryIsPossible = false;
            return false;
        }

        // CurrentProject is cleared and saved before loading, so a load that fails part way leaves
        // no project marked as current.
        AppConfig valueConfig = Mdl.MngConfig.GetValue();
        valueConfig.CurrentProject = String.Empty;
        Mdl.MngConfig.SetValue(valueConfig, true);
        // The report watcher is stopped for the whole load. It is restarted further down only on
        // the path that gets past the manager failure check.
        Mdl.SrvSession.StopReportWatcher();

        try
        {
            //----------------------------
            SendMvpMsg(Messages.OnFeedBackProgress, "project file");
            // The shared project manager is pointed at the file and first read in read-only mode,
            // so the file is not written before the lock and read-only decisions are made.
            Mdl.MngProject.FilePath = projectDirectoryPath + @"\" + projectFileName;
            Boolean projectWasRebuild = false;
            IFileLapReport reportInstance = null;
            FileInfo projectFileInfo = new FileInfo(projectDirectoryPath + @"\" + projectFileName);
            Mdl.MngProject.IsReadOnly = true;
            Mdl.MngProject.Read();
            // A failed project read is treated as retryable.
            if (Mdl.MngProject.IsLastFailure)
            {
                retryIsPossible = true;
                return false;
            }
            LapMonitorProject project = Mdl.MngProject.GetValue();
            Boolean hasFullPermission = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.WriteProjectAccess);
            if (!forceReadOnly)
            {
                // The prompt is shown only when read-only is not already forced, the user may
                // write projects, the project asks for it, and this is not a fresh creation or a
                // retry. Any answer other than No, including Cancel, opens read-only.
                if (hasFullPermission && project.AskUserToOpenAsReadOnly && !errorWithNoJobLoss)
                {
                    OpenProjectMessageBox openProjectMessageBox = new OpenProjectMessageBox();
                    openProjectMessageBox.ProjectName = Path.ChangeExtension(projectFileName, null);
                    if (openProjectMessageBox.ShowDialog() != DialogResult.No)
                    {
                        forceReadOnly = true;
                    }
                }
                // The share path is built by direct concatenation with the share file name. When
                // the lock cannot be taken, the share info already read from that file gives the
                // user who holds it.
                if (!forceReadOnly && !TraceShareInfos(projectDirectoryPath + LocalRes.ShareFileName))
                {
                    ShareInfos shareInfos = Mdl.MngShareInfos.GetValue();
                    Boolean isRetryOpenSharedMode = false;
                    // With write permission, OK reopens the project read-only. Without it, the
                    // user is only informed and the load stops.
                    if (hasFullPermission)
                    {
                        if (MessageHelper.ShowMessageBox(String.Format(LocalRes.ErrorOpenMvopByInfo, projectDirectoryPath + @"\" + projectFileName, shareInfos.OpenedBy),
                                LocalRes.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                        {
                            isRetryOpenSharedMode = true;
                        }
                    }
                    else
                    {
                        MessageHelper.ShowMessageBox(String.Format(LocalRes.ErrorOpenMvopByInfoReadOnly, projectDirectoryPath + @"\" + projectFileName, shareInfos.OpenedBy),
                            LocalRes.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    if (!isRetryOpenSharedMode)
                    {
                        // The name is emptied in memory only, without writing, and the attempt
                        // stops as not retryable.
                        project.Name = String.Empty;
                        Mdl.MngProject.SetValueWithoutWrite(project);
                        SendMvpMsg(Messages.OnFeedBackProgress, null);
                        retryIsPossible = false;
                        return false;
                    }
                    // Set through the ref parameter, so any retry by the wrapper also stays
                    // read-only.
                    forceReadOnly = true;
                }
            }
            // All seven managers, the share infos included, get the same mode. From here on,
            // Mdl.MngProject.IsReadOnly is what the later checks test.
            SetManagerForSessionReadOnly(forceReadOnly);
            //-------------------
            // Création des répertoires si nécessaire
            if (String.IsNullOrEmpty(project.ShareFilePath))
            {
                project.ShareFilePath = LocalRes.ShareFileName;
                Mdl.MngProject.SetValueWithoutWrite(project);
                projectWasRebuild = true;
            }
            // The zones folder is created if absent, even when the project is opened read-only.
            if (projectFileInfo.Directory != null)
            {
                String zonesPath = projectFileInfo.Directory.FullName + ProjectMng.ZonesFolder;
                if (!Directory.Exists(zonesPath))
                {
                    Directory.CreateDirectory(zonesPath);
                }
            }

            // Chargement du rapport modèle si on est en reconstruction
            reportInstance = Mdl.GetFileReportInstance(project.TelemetryFileFormat, true);
            // Channel definitions are added from the report format only when the time or run list
            // is empty. Unlike BuildNewProject, the lists are appended to without clearing, and
            // the version is stamped in both cases.
            if (project.NameChannelTimeDef.IsNullOrEmpty() || project.NameChannelRunDef.IsNullOrEmpty())
            {
                if (reportInstance is not null)
                {
                    project.NameChannelAbsoluteLapDef.AddRange(reportInstance.TrackLapNames);
                    project.NameChannelCommentDef.AddRange(reportInstance.TrackLapMarkers);
                    project.NameChannelLapInRunDef.AddRange(reportInstance.TrackLapInRun);
                    project.NameChannelRunDef.AddRange(reportInstance.TrackRunNames);
                    project.NameChannelTimeDef.AddRange(reportInstance.TrackLapTimes);
                }
                project.ProjectVersion = AtomAssemblyInfo.AssemblyVersion;
                Mdl.MngProject.SetValueWithoutWrite(project);
                projectWasRebuild = true;
            }

            // Defaults are added when the Box or Out list is empty, but In and Test are appended
            // without clearing. A project with CommentBox empty and CommentIn ["X"] ends with
            // CommentIn ["X", "In Lap", "Stop"].
            if (project.CommentBox.IsNullOrEmpty() || project.CommentOut.IsNullOrEmpty())
            {
                project.CommentBox.Add("Out Lap");
                project.CommentIn.AddRange(new List<String> { "In Lap", "Stop" });
                project.CommentOut.AddRange(new List<String> { "Out Lap", "Run" });
                project.CommentTest.Add("Un T");

                Mdl.MngProject.SetValueWithoutWrite(project);
                projectWasRebuild = true;
            }
            // Clears results, zones and alarms again after the project file is read.
            CleanDataLap();

            Logger.Info("Open a project file : " + projectFileName + " -OK-");

            String feedBack;
            // Création du fichier des filtres
            feedBack = "Your filters file";
            SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
            Logger.Info(feedBack);
            // Old projects without a filters file name get the default one. OpenLapFilterFile then
            // creates that file with reset filters if it does not exist.
            if (String.IsNullOrEmpty(project.FiltersFilePath))
            {
                project.FiltersFilePath = @"LapFilters.mvl";
                Mdl.MngProject.SetValueWithoutWrite(project);
                projectWasRebuild = true;
            }
            OpenLapFilterFile(projectDirectoryPath + @"\" + project.FiltersFilePath);

            // Only the presets path is defaulted here; the presets file itself is opened by
            // OpenPrintPresetsFile.
            if (String.IsNullOrEmpty(project.PrintPresetsFilePath))
            {
                project.PrintPresetsFilePath = LocalRes.PrintPresetsFileName;
                Mdl.MngProject.SetValueWithoutWrite(project);
                projectWasRebuild = true;
            }
            //-------------------
            // Création du fichier principal de session 
            feedBack = "Your main session session file";
            SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
            Logger.Info(feedBack);
            String mainSessionFilePath = projectDirectoryPath + @"\" + project.MainSessionFilePath;
            // A filters read failure switches only that manager to read-only, and its failure flag
            // still counts in the manager failure check after the alarms.
            if (Mdl.MngLapFilters.IsLastFailure)
            {
                Mdl.MngLapFilters.IsReadOnly = true;
            }
            // The main session file path is relative to the project folder, and the lap report
            // path is empty when opening an existing project.
            Boolean loadSessionSucceed = Mdl.SrvSession.OpenMainSessionFile(mainSessionFilePath, mainSessionLapReportFilePath);

            if (!loadSessionSucceed)
            {
                // Only a writable project offers the recovery dialog. If the user cancels there,
                // the attempt stops as not retryable.
                if (Mdl.MngProject.IsReadOnly != true)
                {
                    loadSessionSucceed = fRebuildSessionData(mainSessionFilePath, mainSessionLapReportFilePath);
                    if (!loadSessionSucceed)
                    {
                        retryIsPossible = false;
                        return false;
                    }
                }
                // Reached only for a read-only project whose session failed to load. The thrown
                // exception is caught below and marks the attempt as retryable.
                if (!loadSessionSucceed)
                {
                    String message = "The main session data from project session is unavailable, check your file data path for the file " + mainSessionFilePath + "\nImpossible to load your project...";
                    MessageHelper.ShowMessageBox(message, LocalRes.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw new ApplicationException(message);
                }
            }

            //-------------------
            // Gestion des dossiers de zones
            feedBack = "Your optical sensor settings";
            SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
            Logger.Info(feedBack);
            // Zone settings are bound only when the project folder exists and Excel is installed.
            // Backslashes become the platform separator first.
            if (projectFileInfo.Directory != null &&
                projectFileInfo.Directory.Exists &&
                ExcelAppHelper.IsExcelInstalled())
            {
                Mdl.MngZones.SetZonesPath((projectFileInfo.Directory.FullName + ProjectMng.ZonesFolder).Replace('\\', Path.DirectorySeparatorChar));
            }

            //-------------------
            // Création du fichier principal des alarmes
            feedBack = "Your alarms file";
            SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
            Logger.Info(feedBack);
            // The alarm file path is relative to the project folder, and the project's selected
            // alarm set is applied after it opens.
            Mdl.SrvAlarm.OpenAlarmFile(projectDirectoryPath + @"\" + project.AlarmFilePath);
            Mdl.SrvAlarm.SelectedAlarmSet = project.SelectedAlarmSet;
            // Only a fresh project resets the popup alarm laps: CreateProject passes true,
            // OpenProjectMain false.
            if (resetPopupAlarms)
            {
                Mdl.SrvAlarm.ResetPopupAlarmVisualizedLaps();
            }
            // A manager that failed even though the session loaded ends the attempt as not
            // retryable. The project name is emptied in memory only.
            if (loadSessionSucceed &&
                (Mdl.MngProject.IsLastFailure ||
                 Mdl.MngAlarms.IsLastFailure ||
                 Mdl.MngLapFilters.IsLastFailure ||
                 Mdl.MngMainSession.IsLastFailure ||
                 Mdl.MngPrintPresets.IsLastFailure ||
                 Mdl.MngResult.IsLastFailure))
            {
                project.Name = String.Empty;
                Mdl.MngProject.SetValueWithoutWrite(project);
                SendMvpMsg(Messages.OnFeedBackProgress, null);
                retryIsPossible = false;
                return false;
            }

            //-------------------
            // Lecture des sessions secondaires
            if (LicenseInformation.Instance.GetPermission(LapMonitorPermissions.WriteProjectAccess))
            {
                feedBack = "Your sub session files";
                SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
                Logger.Info(feedBack);
                Mdl.SrvSession.OpenSecondarySessionsFiles(projectDirectoryPath + @"\" + projectFileName, false);
            }
            Mdl.SrvSession.RestartFileWatcher();

            // The lap report is loaded automatically only when the session data is not locked, the
            // project is writable and the config allows it. The &= keeps any earlier failure.
            if (!project.IsSessionDataLocked && Mdl.MngProject.IsReadOnly != true && Mdl.MngConfig.AutoLoadLapReport)
            {
                feedBack = "Your lap report file data...";
                SendMvpMsg(Messages.OnFeedBackProgress, feedBack + LocalRes.FeedBackLoaded);
                Logger.Info(feedBack);
                // A failed report load leaves CurrentProject empty below, yet the method still
                // returns true.
                loadSessionSucceed &= Mdl.SrvSession.LoadReport(false);
            }

            // The project file is written only when defaults were filled in during this load.
            if (projectWasRebuild)
            {
                Mdl.MngProject.Write();
            }

            // Config is fetched again because it was changed and saved at the start of this
            // attempt.
            valueConfig = Mdl.MngConfig.GetValue();
            if (loadSessionSucceed)
            {
                valueConfig.CurrentProject = projectFileInfo.FullName;
            }
            else
            {
                valueConfig.CurrentProject = String.Empty;
            }

            Mdl.MngConfig.SetValue(valueConfig, true);
            SendMvpMsg(Messages.OnFeedBackProgress, null);
        }
        catch (Exception exception)
        {
            // Any exception, including the one thrown for an unavailable read-only session, is
            // logged and marked retryable.
            Logger.Error(GetType().Name + " :" + exception.Message);

            retryIsPossible = true;
            return false;
        }

        retryIsPossible = false;
        return true;
    }

    /// <summary>
    /// Shows the recover file dialog until the main session loads. The callback ends the loop:
    /// after Recover the main session is opened once more, after Cancel the open ends with false.
    /// Closing the dialog without the callback runs another load attempt and shows the dialog
    /// again on failure.
    /// </summary>
    private Boolean fRebuildSessionData(String mainSessionFilePath, String mainSessionLapReportFilePath)
    {
        // The local function captures these locals, so the callback given to the dialog controls
        // the loop and the reported result.
        Boolean fRebuildSessionData = true;
        String filePath = String.Empty;
        Boolean recovered = false;
        while (fRebuildSessionData)
        {
            void OnEndLoad(Boolean succed, String loadedFilePath)
            {
                fRebuildSessionData = false;
                recovered = succed;
                filePath = loadedFilePath;
            }

            ViewManager.ShowDialog(LabelView.RecoverFile, (mainSessionFilePath, new Action<Boolean, String>(OnEndLoad)), ViewManager.MainPresenter?.ViewInterface);
            // After Recover, or after the dialog closed without a callback, the main session is
            // opened again. After Cancel both flags are false and the loop ends with false.
            if (fRebuildSessionData || recovered)
            {
                if (Mdl.SrvSession.OpenMainSessionFile(mainSessionFilePath, mainSessionLapReportFilePath))
                {
                    return true;
                }
                // After Recover, a failed reopen shows this message and then leaves the loop with
                // false. Without a callback, filePath stays empty and the dialog is shown again.
                MessageHelper.ShowMessageBox(@"The file : " + filePath + @" is not available respect the path and the project file", LocalRes.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        return false;
    }

    private Boolean CreateProjectMain(String projectDirectoryPath, String projectFileName, String mainSessionLapReportFilePath, String projectModelPath, TelemetryFileFormat telemetryFileFormat)
    {
        SendMvpMsg(Messages.OnFeedBackProgress, "new project");

        // The report watcher is stopped before any file of the new project is made.
        Mdl.SrvSession.StopReportWatcher();
        String projectFile = projectDirectoryPath + @"\" + projectFileName;
        try
        {
            ManagerProject newProjectManager = new ManagerProject();

            newProjectManager.FilePath = projectFile;
            FileInfo projectFileInfo = new FileInfo(projectFile);

            // Project Cration
            if (projectFileInfo is {Exists: false})
            {
                CreateProjectDirs(projectDirectoryPath);
                LapMonitorProject newProject = BuildNewProject(projectFileName, telemetryFileFormat);
                // Takes the share lock of the new project before it is opened; the result of that
                // call is not checked here.
                TraceShareInfos(projectDirectoryPath + @"\" + newProject.ShareFilePath);
                // Makes every session manager writable so the model copies and the project write
                // are allowed.
                SetManagerForSessionReadOnly(false);

                // On a model failure, CurrentProject is cleared and saved, so no half-built
                // project stays current.
                if (!LoadReportModel(projectFile, ref newProject, mainSessionLapReportFilePath, projectModelPath))
                {
                    MessageHelper.ShowMessageBox(@"The report model : " + projectModelPath + @" is not available respect the path and the project file", LocalRes.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    AppConfig value = Mdl.MngConfig.GetValue();
                    value.CurrentProject = String.Empty;
                    Mdl.MngConfig.SetValue(value, true);
                    return false;
                }
                // Written through a separate manager; CreateProjectSes later reads the same file
                // through the shared project manager.
                newProjectManager.SetValueWithoutWrite(newProject);
                newProjectManager.Write();
            }
        }
        catch (Exception exception)
        {
            Logger.Error($"Fail on {nameof(CreateProjectMain)} : {exception.Message}");
            return false;
        }
        finally
        {
            // The progress view is closed on success, failure and exception.
            ViewManager.CloseView("ActionInProgress");
        }
        return true;
    }

    private LapMonitorProject BuildNewProject(String projectFileName, TelemetryFileFormat telemetryFileFormat)
    {
        // Every file name comes from resource defaults. Name is the file name up to its last dot,
        // so "Test.x" gives "Test". A name with no dot makes Substring throw, and the exception is
        // caught in CreateProjectMain.
        var newProject = new LapMonitorProject
        {
            ProjectVersion = AtomAssemblyInfo.AssemblyVersion,
            MainSessionFilePath = LocalRes.MainSessionFileName,
            AlarmFilePath = LocalRes.AlarmsFileName,
            FiltersFilePath = LocalRes.FilterFileName,
            PrintPresetsFilePath = LocalRes.PrintPresetsFileName,
            ShareFilePath = LocalRes.ShareFileName,
            Name = projectFileName.Substring(0, projectFileName.LastIndexOf('.')),
            TelemetryFileFormat = telemetryFileFormat
        };

        // When the format gives a report instance, the channel lists are cleared and filled from
        // its track names. The tag definitions are only cleared, and the date-time definitions are
        // left as built.
        var reportInstance = Mdl.GetFileReportInstance(newProject.TelemetryFileFormat, true);
        if (reportInstance is not null)
        {
            newProject.NameChannelAbsoluteLapDef.Clear();
            newProject.NameChannelAbsoluteLapDef.AddRange(reportInstance.TrackLapNames);
            newProject.NameChannelCommentDef.Clear();
            newProject.NameChannelCommentDef.AddRange(reportInstance.TrackLapMarkers);
            newProject.NameChannelLapInRunDef.Clear();
            newProject.NameChannelLapInRunDef.AddRange(reportInstance.TrackLapInRun);
            newProject.NameChannelRunDef.Clear();
            newProject.NameChannelRunDef.AddRange(reportInstance.TrackRunNames);
            newProject.NameChannelTimeDef.Clear();
            newProject.NameChannelTimeDef.AddRange(reportInstance.TrackLapTimes);
            newProject.NameChannelTagDef.Clear();
        }

        // Default comment lists for a new project, the same literals CreateProjectSes uses for
        // projects that lack them.
        newProject.CommentBox.Add("Out Lap");
        newProject.CommentIn.AddRange(new List<String> { "In Lap", "Stop" });
        newProject.CommentOut.AddRange(new List<String> { "Out Lap", "Run" });
        newProject.CommentTest.Add("Un T");

        newProject.IgnoreLapsChannels.Clear();

        return newProject;
    }

    private Boolean CreateProjectDirs(String projectDirectoryPath)
    {
        // Works only when the folder does not exist: it creates the folder, its layout and zones
        // subfolders, and copies the application's zones config when present. An existing folder
        // is left unchanged and false is returned.
        Boolean createDir = false;
        DirectoryInfo directory = new DirectoryInfo(projectDirectoryPath);
        if (!directory.Exists)
        {
            directory.Create();
            Directory.CreateDirectory(directory.FullName + ProjectMng.LayoutFolder);
            String zonesPath = directory.FullName + ProjectMng.ZonesFolder;
            Directory.CreateDirectory(zonesPath);
            String zonesFullPathSource = PathTools.GetFullPathFromApplication(LocalRes.FileZonesCfg);
            if (File.Exists(zonesFullPathSource))
            {
                String zonesFullPathTarget = PathTools.ConcatPath(zonesPath, LocalRes.FileZonesCfg);
                File.Copy(zonesFullPathSource, zonesFullPathTarget, true);
            }
            createDir = true;
        }
        return createDir;
    }

    private void CleanDataLap()
    {
        // Results, zones and alarms are cleared in that order; the session and filter data are not
        // touched.
        Mdl.MngResult.CleanResult();
        Mdl.MngZones.Clear();
        Mdl.MngAlarms.ClearAlarms();
    }

    private Boolean LoadReportModel(String projectFile, ref LapMonitorProject newProject, String mainSessionLapReportFilePath, String projectModelPath)
    {
        // Récupération des informations du projet modèle
        if (!String.IsNullOrEmpty(projectModelPath))
        {
            FileInfo fileProjectModel = new FileInfo(projectModelPath);
            FileInfo fileProject = new FileInfo(projectFile);
            if (fileProject.Directory.Exists)
            {
                // A missing model file or a wrong extension is only logged, and true is returned,
                // so the project is still created from defaults. The extension test is an exact
                // string comparison that includes the dot.
                if (!fileProjectModel.Exists)
                {
                    Logger.Warn("The project model file does not exist");
                }
                else if (fileProjectModel.Extension != LocalRes.ExtensionProject)
                {
                    Logger.Warn("The project model file has not the project extension");
                }
                else
                {
                    ManagerProject managerProject = new ManagerProject();
                    managerProject.FilePath = projectModelPath;
                    managerProject.IsReadOnly = true;
                    managerProject.Read();
                    // Only an unreadable model file makes the project creation fail.
                    if (managerProject.IsLastFailure)
                    {
                        return false;
                    }
                    LapMonitorProject modelProject = managerProject.GetValue();
                    newProject.NameChannelAbsoluteLapDef.Clear();
                    newProject.NameChannelAbsoluteLapDef.AddRange(modelProject.NameChannelAbsoluteLapDef);
                    newProject.NameChannelCommentDef.Clear();
                    newProject.NameChannelCommentDef.AddRange(modelProject.NameChannelCommentDef);
                    newProject.NameChannelLapInRunDef.Clear();
                    newProject.NameChannelLapInRunDef.AddRange(modelProject.NameChannelLapInRunDef);
                    newProject.NameChannelRunDef.Clear();
                    newProject.NameChannelRunDef.AddRange(modelProject.NameChannelRunDef);
                    newProject.NameChannelTimeDef.Clear();
                    newProject.NameChannelTimeDef.AddRange(modelProject.NameChannelTimeDef);
                    newProject.NameChannelDateTimeDef.Clear();
                    newProject.NameChannelDateTimeDef.AddRange(modelProject.NameChannelDateTimeDef);
                    newProject.NameChannelTagDef.Clear();
                    newProject.NameChannelTagDef.AddRange(modelProject.NameChannelTagDef);

                    newProject.CommentBox.Clear();
                    newProject.CommentBox.AddRange(modelProject.CommentBox);
                    newProject.CommentIn.Clear();
                    newProject.CommentIn.AddRange(modelProject.CommentIn);
                    newProject.CommentOut.Clear();
                    newProject.CommentOut.AddRange(modelProject.CommentOut);
                    newProject.CommentTest.Clear();
                    newProject.CommentTest.AddRange(modelProject.CommentTest);

                    newProject.IgnoreLapsChannels.Clear();
                    // Ignore configurations are cloned one by one, so the new project does not
                    // share them with the model.
                    newProject.IgnoreLapsChannels.AddRange(modelProject.IgnoreLapsChannels.Select(x => (IgnoreChannelConfig)x.Clone()));

                    // Model files are found beside the model but saved under the new project's own
                    // names. A copy that throws ends the creation with false, while a model file
                    // that does not exist is skipped.
                    FileInfo alarmsProjectModelFileFullName = new FileInfo(fileProjectModel.DirectoryName + @"\" + modelProject.AlarmFilePath);
                    if (alarmsProjectModelFileFullName.Exists)
                    {
                        try
                        {
                            FileHelper.FileCopyWithCheck(alarmsProjectModelFileFullName.FullName, fileProject.DirectoryName + @"\" + newProject.AlarmFilePath, true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error("Error on replicate given alarms model : " + exception.Message + "...aborting so !");
                            return false;
                        }
                    }

                    FileInfo filesProjectModelFileFullName = new FileInfo(fileProjectModel.DirectoryName + @"\" + modelProject.FiltersFilePath);
                    if (filesProjectModelFileFullName.Exists)
                    {
                        try
                        {
                            FileHelper.FileCopyWithCheck(filesProjectModelFileFullName.FullName, fileProject.DirectoryName + @"\" + newProject.FiltersFilePath, true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error("Error on replicate given filters model : " + exception.Message + "...aborting so !");
                            return false;
                        }
                    }

                    FileInfo printPresetsProjectModelFileFullName = new FileInfo(fileProjectModel.DirectoryName + @"\" + modelProject.PrintPresetsFilePath);
                    if (printPresetsProjectModelFileFullName.Exists)
                    {
                        try
                        {
                            FileHelper.FileCopyWithCheck(printPresetsProjectModelFileFullName.FullName, fileProject.DirectoryName + @"\" + newProject.PrintPresetsFilePath, true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error("Error on replicate given print presets model : " + exception.Message + "...aborting so !");
                            return false;
                        }
                    }

                    FileInfo mainSessionProjectModelFileFullName = new FileInfo(fileProjectModel.DirectoryName + @"\" + modelProject.MainSessionFilePath);
                    if (mainSessionProjectModelFileFullName.Exists)
                    {
                        // The copied main session keeps the model's file name, not the new
                        // project's MainSessionFilePath.
                        String newMainSessionFilePath = PathTools.ConcatPath(fileProject.DirectoryName, modelProject.MainSessionFilePath);
                        try
                        {
                            FileHelper.FileCopyWithCheck(mainSessionProjectModelFileFullName.FullName, newMainSessionFilePath, true);
                        }
                        catch (Exception exception)
                        {
                            Logger.Error("Error on replicate given main session model : " + exception.Message + "...aborting so !");
                            return false;
                        }
                        // The copied session keeps its settings but loses its items, raw items and
                        // disabled alarms, and it watches the lap report chosen for the new
                        // project.
                        ManagerSession mainSessionManager = new ManagerSession();
                        mainSessionManager.FilePath = newMainSessionFilePath;
                        mainSessionManager.Read();
                        SessionData newMainSessionData = mainSessionManager.GetValue();
                        newMainSessionData.ChannelsData.Items.Clear();
                        newMainSessionData.ChannelsData.RawItems.Clear();
                        newMainSessionData.ChannelsData.AlarmsDisabled.Clear();
                        newMainSessionData.WatchingReportFilePath = mainSessionLapReportFilePath;
                        mainSessionManager.SetValue(newMainSessionData, true);
                    }

                    DirectoryInfo layoutsProjectModelDirecotryInfo = new DirectoryInfo(fileProjectModel.DirectoryName + @"\" + modelProject.LayoutFolder);
                    DirectoryInfo layoutsDirecotryInfo = new DirectoryInfo(fileProject.DirectoryName + @"\" + newProject.LayoutFolder);
                    // The target layouts folder is deleted and recreated, so only the model's
                    // layouts remain. Only the top-level files are copied; subfolders are not.
                    if (layoutsDirecotryInfo.Exists)
                    {
                        layoutsDirecotryInfo.Delete(true);
                    }
                    layoutsDirecotryInfo = Directory.CreateDirectory(fileProject.DirectoryName + @"\" + newProject.LayoutFolder);

                    if (layoutsProjectModelDirecotryInfo.Exists)
                    {
                        foreach (FileInfo fileInfo in layoutsProjectModelDirecotryInfo.GetFiles())
                        {
                            try
                            {
                                FileHelper.FileCopyWithCheck(fileInfo.FullName, layoutsDirecotryInfo.FullName + @"\" + fileInfo.Name, true);
                            }
                            catch (Exception exception)
                            {
                                Logger.Error($@"Error on replicate given layout item model {fileInfo.Name} : {exception.Message}...aborting so !");
                                return false;
                            }
                        }
                    }

                    DirectoryInfo zonesProjectModelDirecotryInfo = new DirectoryInfo(fileProjectModel.DirectoryName + @"\" + modelProject.ZonesFolder);
                    DirectoryInfo zonesDirecotryInfo = new DirectoryInfo(fileProject.DirectoryName + @"\" + newProject.ZonesFolder);
                    // Zones are handled like layouts: the folder created by CreateProjectDirs,
                    // with its default zones config, is replaced by the model's top-level zone
                    // files.
                    if (zonesDirecotryInfo.Exists)
                    {
                        zonesDirecotryInfo.Delete(true);
                    }
                    zonesDirecotryInfo = Directory.CreateDirectory(fileProject.DirectoryName + @"\" + newProject.ZonesFolder);
                    if (zonesProjectModelDirecotryInfo.Exists)
                    {
                        foreach (FileInfo fileInfo in zonesProjectModelDirecotryInfo.GetFiles())
                        {
                            try
                            {
                                FileHelper.FileCopyWithCheck(fileInfo.FullName, zonesDirecotryInfo.FullName + @"\" + fileInfo.Name, true);
                            }
                            catch (Exception exception)
                            {
                                Logger.Error($@"Error on replicate given zone item model {fileInfo.Name} : {exception.Message}...aborting so !");
                                return false;
                            }
                        }
                    }

                    // Scale settings and the read-only prompt flag are copied only after every
                    // file copy succeeded.
                    newProject.GlobalHScaleEnable = modelProject.GlobalHScaleEnable;
                    newProject.GlobalHScaleMin = modelProject.GlobalHScaleMin;
                    newProject.GlobalHScaleMax = modelProject.GlobalHScaleMax;
                    newProject.GlobalHScaleTimeMin = modelProject.GlobalHScaleTimeMin;
                    newProject.GlobalHScaleTimeMax = modelProject.GlobalHScaleTimeMax;
                    newProject.AskUserToOpenAsReadOnly = modelProject.AskUserToOpenAsReadOnly;
                }
            }
        }
        return true;
    }

    private void OpenProjectMain(String projectFile, Boolean forceReadOnly)
    {
        // Built outside the try block, so a malformed path throws to OpenProject's catch.
        FileInfo projectFileInfo = new FileInfo(projectFile);
        try
        {
            // The directory and name are split from the full path. errorWithNoJobLoss is false so
            // the read-only prompt may appear, the report path is empty and popup alarms are kept.
            if (CreateProjectSes(projectFileInfo.DirectoryName, projectFileInfo.Name, String.Empty, false, forceReadOnly, false))
            {
                TraceLastProject(projectFile);
                SendMvpMsg("UpdateProject");
            }
        }
        catch (Exception exception)
        {
            Logger.Warn("Error on opening a project file : " + exception.Message);
        }
    }

    private void OpenPrintPresetsFilePrivate(String presetsFilePath)
    {
        // A missing presets file is created from the values the manager already holds; an existing
        // one is read.
        Mdl.MngPrintPresets.FilePath = presetsFilePath;
        FileInfo presetsFile = new FileInfo(presetsFilePath);
        if (!presetsFile.Exists)
        {
            Mdl.MngPrintPresets.Write();
        }
        else
        {
            Mdl.MngPrintPresets.Read();
        }
        Logger.Info("Loading your print presets file " + presetsFilePath + " -OK-");
    }

    private void OpenLapFilterFile(String filterFilePath)
    {
        // A missing filters file is created with reset filters; an existing one is read, and a
        // failed read shows up in IsLastFailure.
        Mdl.MngLapFilters.FilePath = filterFilePath;
        FileInfo filterFile = new FileInfo(filterFilePath);
        if (!filterFile.Exists)
        {
            Mdl.MngLapFilters.ResetFilter();
            Mdl.MngLapFilters.Write();
        }
        else
        {
            Mdl.MngLapFilters.Read();
        }
        Logger.Info("Loading your filters file " + filterFilePath + " -OK-");
    }

    #region Share

    private Boolean TraceShareInfos(String shareFilePath)
    {

        // A missing share file is first written so the stream below can open it. An existing one
        // is read read-only so OpenedBy names the current holder if the lock fails. Exceptions
        // from these calls are outside the try and reach the caller.
        Mdl.MngShareInfos.FilePath = shareFilePath;
        FileInfo filterFile = new FileInfo(shareFilePath);
        if (!filterFile.Exists)
        {
            Mdl.MngShareInfos.IsReadOnly = false;
            Mdl.MngShareInfos.Write();
        }
        else
        {
            Mdl.MngShareInfos.IsReadOnly = true;
            Mdl.MngShareInfos.Read();
        }
        Logger.Info("Loading your sharing file " + shareFilePath + " -OK-");

        try
        {
            // Any stream this service still holds, such as one from a project opened earlier, is
            // released first, so this process does not block itself.
            if (shareFileStream is not null)
            {
                shareFileStream.Close();
            }
            // FileShare.None succeeds only when no other process has the file open, which is the
            // lock test. A failure ends in the catch with false.
            shareFileStream = new FileStream(shareFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);

            ShareInfos share = Mdl.MngShareInfos.GetValue() ?? new ShareInfos();
            // The holder is recorded as machine name and user name separated by a colon.
            share.OpenedBy = Environment.MachineName + @":" + Environment.UserName;

            Mdl.MngShareInfos.IsReadOnly = false;
            Mdl.MngShareInfos.SetValueWithoutWrite(share);
            // The exclusive stream is closed so the manager can write the file, and it is reopened
            // right after.
            shareFileStream.Close();
            Mdl.MngShareInfos.Write();

            // Stays open until the next call, so other processes may open the file only for
            // reading and their exclusive open fails.
            shareFileStream = new FileStream(shareFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (Exception)
        {
            if (shareFileStream is not null)
            {
                shareFileStream.Close();
                shareFileStream = null;
            }
            return false;
        }
        return true;
    }

    #endregion

    private void SetManagerForSessionReadOnly(Boolean isReadOnly)
    {
        // All seven managers get the same mode; the project open code tests only the project
        // manager's flag afterwards.
        Mdl.MngProject.IsReadOnly = isReadOnly;
        Mdl.MngAlarms.IsReadOnly = isReadOnly;
        Mdl.MngLapFilters.IsReadOnly = isReadOnly;
        Mdl.MngMainSession.IsReadOnly = isReadOnly;
        Mdl.MngPrintPresets.IsReadOnly = isReadOnly;
        Mdl.MngResult.IsReadOnly = isReadOnly;
        Mdl.MngShareInfos.IsReadOnly = isReadOnly;
    }

    /// <summary>
    ///     Tracer le fichier de projet le plus récent.
    /// </summary>
    private void TraceLastProject(String projectFile)
    {
        AppConfig config = Mdl.SrvConfig.Config;
        // Most-recent-first list capped at five entries. With [A, B, C, D, E], opening C gives [C,
        // A, B, D, E], and opening F then gives [F, C, A, B, D]. Matching is by exact string, so
        // one file written two ways takes two entries.
        if (config.RecentFileList.Contains(projectFile))
        {
            config.RecentFileList.Remove(projectFile);
        }
        config.RecentFileList.Insert(0, projectFile);
        while (config.RecentFileList.Count > 5)
        {
            config.RecentFileList.RemoveAt(5);
        }
        // The changed field is flagged before the config is assigned back, so the service sees
        // which part changed.
        config.SetChangedField(AppConfig.HasChanged.RecentFileList);
        Mdl.SrvConfig.Config = config;
    }

    #endregion
}
