/*
 * Drives the application's main window: it holds the project, alarm, session, config and export
 * services, turns their broadcast messages into status-bar, layout and display updates, and turns
 * menu commands into docked views, dialogs or config edits. Config and project edits all follow
 * one pattern: read the current value, change one field, then assign it back. Display options are
 * pushed to the view in ApplyConfigChanges, which runs for a MSG_CONFIG_HAS_CHANGED message, on
 * project updates and when the form loads. Alarm popups are computed on a worker task once the
 * view is ready and alarms exist, then re-sent as an OpenPlaylistPopup message from the UI thread.
 * The lap selection mode and selected alarm live in layoutPersistenceData, which is filled on
 * layout load, changed by messages and handed back on layout save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using LapMonitor.IServices;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using Atom.Core;
using Atom.Core.Persistence;
using Atom.Mvp;
using Atom.Mvp.Form.Lib.Mainform;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// The main-form presenter also acts as IServiceWindow, so the model can post player messages
    /// straight into the status bar.
    /// </summary>
    public sealed class PresenterMainForm : PresenterWinMain<IViewMainForm>, IPresenterMainForm, IServiceWindow
    {
        readonly IServiceProject projectService;
        readonly IServiceAlarm alarmService;
        readonly IServiceSession sessionService;
        readonly IServiceConfig configService;
        readonly IServiceExport exportService;

        /// <summary>
        /// Per-layout options, namely the lap selection mode and the selected alarm. It stays null
        /// until a layout supplies MainFormLayoutPersistenceData or a lap mode or alarm message
        /// arrives, so a save can return null.
        /// </summary>
        MainFormLayoutPersistenceData layoutPersistenceData;
        /// <summary>
        /// Set in OnViewReady and never reset in this class. Until it is set, AlarmsComputed
        /// messages are ignored, so popups are not computed before the window can show them.
        /// </summary>
        bool isViewReady;

        #region Construction
        public PresenterMainForm(IViewMainForm view,
            IServiceProject serviceProject,
            IServiceAlarm serviceAlarm,
            IServiceSession serviceSession,
            IServiceConfig serviceConfig,
            IServiceExport serviceExport) : base(view)
        {
            projectService = serviceProject;
            alarmService = serviceAlarm;
            sessionService = serviceSession;
            configService = serviceConfig;
            exportService = serviceExport;

            // Work that needs the form's bars and layout bar waits for the view's Load event
            // instead of running in the constructor.
            View.Load += OnViewLoad;

            // The folder is plain string concatenation with no separator added: ProjectPath
            // "D:\p\" and LayoutFolder "Layouts" give "D:\p\Layouts". It is set only when both
            // parts are non-empty.
            if (!string.IsNullOrEmpty(projectService.ProjectPath) && !string.IsNullOrEmpty(projectService.ProjectMng.LayoutFolder))
            {
                ViewManager.LayoutManager.LayoutFolderPath = projectService.ProjectPath + projectService.ProjectMng.LayoutFolder;
            }
            // Runs now so a project opened before this presenter existed is reflected at once.
            // With no project, or a project with an empty name, it clears the layout folder path
            // that may have just been set.
            UpdateProjectViewMode();

            // Each subscribed name must match a case label in OnMvpMsgreceived; a name with no
            // matching case falls through to default and does nothing. UpdateProject is registered
            // at the highest priority and OnGraphicReload at the lowest.
            SubscribeMvpMsg("UpdateProject", MsgPriority.Highest);
            SubscribeMvpMsg("InitializeLayout", MsgPriority.Normal);
            SubscribeMvpMsg("OnLapSelectionDisplayModeChanged", MsgPriority.Normal);
            SubscribeMvpMsg("OnSelectedAlarmChanged", MsgPriority.Normal);
            SubscribeMvpMsg(nameof(LapReportNotification), MsgPriority.Normal);
            SubscribeMvpMsg("OnReadError", MsgPriority.Normal);
            SubscribeMvpMsg("OnErrorWhenSavingSession", MsgPriority.Normal);
            SubscribeMvpMsg("OnVersionErrorSaving", MsgPriority.Normal);
            SubscribeMvpMsg("OnUpdateLastMainSessionReadingTime", MsgPriority.Normal);
            SubscribeMvpMsg("OnMerge", MsgPriority.Normal);
            SubscribeMvpMsg("OnSaveBeingMade", MsgPriority.Normal);
            SubscribeMvpMsg(Msg.MSG_CONFIG_HAS_CHANGED, MsgPriority.Normal);
            SubscribeMvpMsg("OnReloadFile", MsgPriority.Normal);
            SubscribeMvpMsg(LabelMvpMsg.AlarmsComputed, MsgPriority.Normal);
            SubscribeMvpMsg("OpenPlaylistPopup", MsgPriority.Normal);
            SubscribeMvpMsg("OnGraphicReload", MsgPriority.Lowest);
        }
        #endregion

        #region IServiceWindow implementation
        /// <summary>
        /// The model's message for the user of the session, in the status bar; an empty text clears it.
        /// </summary>
        public void SetPlayerInfoMessage(string message) => View.SetLapReportOnError(DateTime.Now.TimeOfDay, message);
        #endregion

        #region IPresenterMainForm implementation 
        #region Properties
        /// <summary>
        /// The getter reads the live config. The setter changes one flag and assigns the whole
        /// config back through the service. GetAlarmPopups reads this flag each time it runs, so a
        /// change affects the next popup computation only.
        /// </summary>
        public bool IsAlertPopupEnabled
        {
            get { return configService.Config.AlertPopupEnabled; }
            set
            {
                var config = configService.Config;
                config.AlertPopupEnabled = value;
                configService.Config = config;
            }
        }
        public bool IsWarningPopupEnabled
        {
            get { return configService.Config.WarningPopupEnabled; }
            set
            {
                var config = configService.Config;
                config.WarningPopupEnabled = value;
                configService.Config = config;
            }
        }
        #endregion

        /// <summary>
        /// Only the six access permissions are requested, so the dictionary given to the view holds
        /// just those keys. The project name shown is the file name without its extension:
        /// "D:\x\Race.lmp" shows as "Race".
        /// </summary>
        public override void Refresh()
        {
            var perms = GetPermissions(new[]
                {
                    (int) ViewMainFormPermission.CanAccessAlarms,
                    (int) ViewMainFormPermission.CanAccessFilters,
                    (int) ViewMainFormPermission.CanAccessMonitoring,
                    (int) ViewMainFormPermission.CanShareProjects,
                    (int) ViewMainFormPermission.CanAccessTags,
                    (int) ViewMainFormPermission.CanAccessReports
                }, null);

            View.SetPermissions(perms);

            View.SetCurrentProjectName(Path.GetFileNameWithoutExtension(projectService.ProjectFilePath));
            RefreshWebApiLink();
        }

        /// <summary>
        /// If alarms were computed before the view was ready, the AlarmsComputed message was
        /// ignored, so IsAlarmComputedOnce triggers the popup computation here instead. Any
        /// exception, including one from the change-log check, is logged as a warning and not
        /// rethrown.
        /// </summary>
        public override void OnViewReady()
        {
            try
            {
                isViewReady = true;
                if (alarmService.IsAlarmComputedOnce)
                {
                    ComputeAlarmPopups();
                }

                
                // With no assembly version the change-log check is skipped entirely.
                var fileVersion = AtomAssemblyInfo.AssemblyVersion;
                if (fileVersion == null)
                    return;

                var config = configService.Config;
                // The change log is shown modally when no version was ever recorded, or when the
                // recorded one does not pass IsVersionGreaterOrEqual against the current version
                // with 3. The current version is then saved, so the same version does not show it
                // again.
                if (config.LastDisplayedChangeLogVersion.IsNullOrEmpty() || !config.LastDisplayedChangeLogVersion.IsVersionGreaterOrEqual(fileVersion, 3))
                {
                    ViewManager.ShowModal(ViewEntryNames.ChangeLog, View);
                    config.LastDisplayedChangeLogVersion = fileVersion;
                    configService.Config = config;
                }

            }
            catch (Exception exception)
            {
                Logger.Warn(GetType().Name + " == OnViewReady" + exception.Message);
            }
        }

        /// <summary>
        /// Routes every subscribed message. Each case converts args with a direct cast or an "as"
        /// check; a wrong type or an unboxed null throws, and the exception is caught below and
        /// logged. The message is then dropped and nothing is thrown to the sender.
        /// </summary>
        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                switch (message)
                {
                    // The order matters. The view mode and read-only state come first, then the
                    // project's layout directory is loaded, then permissions and the name are
                    // refreshed. Only the axis section is reapplied, because whether a time-of-day
                    // channel exists depends on the project.
                    case "UpdateProject":
                        UpdateProjectViewMode();
                        LoadProjectLayoutDirectory();
                        Refresh();
                        ApplyConfigChanges(AppConfig.HasChanged.AxisType);
                        break;

                    // The form flashes only when alarms have already been computed at least once.
                    case "InitializeLayout":
                        if (alarmService.IsAlarmComputedOnce)
                        {
                            View.FlashForm();
                        }
                        break;

                    case "OnLapSelectionDisplayModeChanged":
                        SetLapSelectionMode((LapSelectionDisplayMode) args);
                        break;
                    case "OnSelectedAlarmChanged":
                        SetSelectedAlarm((Guid) args);
                        break;

                    // TimeSpan.MinValue marks "nothing to show". Non-notification args, null args,
                    // or a notification whose LastReadTime is MinValue all leave the view
                    // unchanged.
                    case nameof(LapReportNotification):
                        var lapReportNotification = args as LapReportNotification;
                        var lastLatReadingTime = TimeSpan.MinValue;
                        if (lapReportNotification != null)
                            lastLatReadingTime = lapReportNotification.LastReadTime;
                        if (lastLatReadingTime == TimeSpan.MinValue)
                            break;
                        View.SetLastLapReportReadingTime(lastLatReadingTime);
                        break;

                    case "OnReadError":
                        // Non-string args are ignored, but an empty string is still passed on with
                        // the current local time of day.
                        var readingErrorMessage = args as string;
                        if (readingErrorMessage == null)
                            break;
                        var readingErrorTime = DateTime.Now.TimeOfDay;
                        View.SetLapReportOnError(readingErrorTime, readingErrorMessage);
                        break;

                    // Same as OnReadError, except that the form also flashes, and only when the
                    // text is non-empty.
                    case "OnErrorWhenSavingSession":
                        var errorMessage = args as string;
                        if (errorMessage == null)
                            break;
                        var errorTime = DateTime.Now.TimeOfDay;
                        View.SetLapReportOnError(errorTime, errorMessage);
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            View.FlashForm();
                        }
                        break;

                    case "OnVersionErrorSaving":
                        // Null args become 0, and only a positive version number reaches the view.
                        // Args that are not a boxed int throw and are logged.
                        var errorVersion = args != null ? (int) args : 0;
                        if (errorVersion > 0)
                            View.SetDuplicateLapError(errorVersion);
                        break;

                    case "OnUpdateLastMainSessionReadingTime":
                        // Unlike the lap report case, null args are not skipped: TimeSpan.MinValue
                        // is passed on to the view.
                        var lastReadingTime = args != null ? (TimeSpan) args : TimeSpan.MinValue;
                        View.SetLastMainSessionReadingTime(lastReadingTime);
                        break;

                    case "OnMerge":
                        // Item1 is a time and Item2 an error text. With no error text the time is
                        // shown, otherwise TimeSpan.Zero. For example (12:30:00, "") shows
                        // 12:30:00, and (12:30:00, "disk full") shows 00:00:00.
                        var mergeResults =
                            args as Tuple<TimeSpan, string>;
                        if (mergeResults == null)
                            break;
                        View.SetLastMainSessionSavingTime(mergeResults.Item2.IsNullOrEmpty() ? mergeResults.Item1 : TimeSpan.Zero);
                        break;

                    case "OnSaveBeingMade":
                        var time = args != null ? (TimeSpan) args : TimeSpan.MinValue;
                        View.SetLastSecondarySessionReadingTime(time);
                        break;

                    case Msg.MSG_CONFIG_HAS_CHANGED:
                        // Args that are not a HasChanged value are treated as All, so every
                        // section of ApplyConfigChanges is considered.
                        var hasChanged = args is AppConfig.HasChanged ? (AppConfig.HasChanged)args : AppConfig.HasChanged.All;
                        ApplyConfigChanges(hasChanged);
                        break;

                    case "OnReloadFile":
                        ReloadLayouts();
                        break;
                    case LabelMvpMsg.AlarmsComputed:
                        // AlarmsComputed messages that arrive before the view is ready are
                        // dropped; OnViewReady covers that case through IsAlarmComputedOnce.
                        if (!isViewReady)
                            break;
                        ComputeAlarmPopups();
                        break;
                    case "OpenPlaylistPopup":
                        // Posted by OnAlarmPopupsComputed with the list of (popup, status) tuples
                        // as args; the list is passed unchanged to the AlarmPopup dialog.
                        ViewManager.ShowDialog(LabelView.AlarmPopup, args);
                        break;

                    case "OnGraphicReload":
                        RefreshWebApiLink();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                Logger.Warn("PresenterMainForm == OnMvpMsgreceived : " + exception.Message);
            }
        }

        /// <summary>
        /// The bars are saved to the same local app-data folder that OnViewLoad restores them from,
        /// before the base close. OnApplicationClosed is broadcast only after the view has closed.
        /// </summary>
        public override void CloseView()
        {
            View.SaveBars(PathTools.GetApplicationLocalAppDataPath("LapMonitor", false));
            base.CloseView();
            SendMvpMsg("OnApplicationClosed", null);
        }
        #endregion

 

        #region IPresenterMainForm implementation

        /// <summary>
        /// Null or empty input gives an empty dictionary. Each recognised value maps to the license
        /// permission of the same name. An unrecognised value adds no key, and a repeated value
        /// just overwrites its own entry. For example, input {CanAccessAlarms, Print} yields
        /// exactly two entries, each holding the license's answer.
        /// </summary>
        public override Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context)
        {
            var perms = new Dictionary<int, bool>();
            if (permissions.IsNullOrEmpty())
                return perms;

            foreach (var operation in permissions)
            {
                switch ((ViewMainFormPermission)operation)
                {
                    case ViewMainFormPermission.ModifyProjectConfig:
                        perms[(int)ViewMainFormPermission.ModifyProjectConfig] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.ModifyProjectConfig);
                        break;
                    case ViewMainFormPermission.ModifyAppConfig:
                        perms[(int)ViewMainFormPermission.ModifyAppConfig] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.ModifyAppConfig);
                        break;
                    case ViewMainFormPermission.QuickMenu:
                        perms[(int)ViewMainFormPermission.QuickMenu] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.QuickMenu);
                        break;
                    case ViewMainFormPermission.Print:
                        perms[(int)ViewMainFormPermission.Print] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Print);
                        break;
                    case ViewMainFormPermission.NewAlarmAndGraph:
                        perms[(int)ViewMainFormPermission.NewAlarmAndGraph] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.NewAlarmAndGraph);
                        break;
                    case ViewMainFormPermission.NewSurveillance:
                        perms[(int)ViewMainFormPermission.NewSurveillance] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.NewSurveillance);
                        break;
                    case ViewMainFormPermission.CanAccessAlarms:
                        perms[(int)ViewMainFormPermission.CanAccessAlarms] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanAccessAlarms);
                        break;
                    case ViewMainFormPermission.CanAccessFilters:
                        perms[(int)ViewMainFormPermission.CanAccessFilters] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanAccessFilters);
                        break;
                    case ViewMainFormPermission.CanAccessMonitoring:
                        perms[(int)ViewMainFormPermission.CanAccessMonitoring] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanAccessMonitoring);
                        break;
                    case ViewMainFormPermission.CanShareProjects:
                        perms[(int)ViewMainFormPermission.CanShareProjects] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanShareProjects);
                        break;
                    case ViewMainFormPermission.CanAccessTags:
                        perms[(int)ViewMainFormPermission.CanAccessTags] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanAccessTags);
                        break;
                    case ViewMainFormPermission.CanAccessReports:
                        perms[(int)ViewMainFormPermission.CanAccessReports] = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.CanAccessReports);
                        break;
                }
            }

            return perms;
        }



        #region Main Menu
        /// <summary>
        /// Returns the window to its no-project state: no layout loaded, an empty status bar, the
        /// standard view mode and a blank project name. LoadProject calls it before opening a
        /// project.
        /// </summary>
        public void ResetView()
        {
            ViewManager.LayoutManager.UnloadCurrentLayout();
            View.ResetStatusBar();
            View.SetViewMode(MainViewMode.Standard);
            View.SetCurrentProjectName(string.Empty);
        }

        public void OpenAbout()
        {
            ViewManager.ShowDialog(ViewEntryNames.About, null);
        }

        /// <summary>
        /// The docked views are first shown, then docked at a fixed side, with string.Empty passed
        /// as the second argument.
        /// </summary>
        public void OpenLog()
        {
            ViewManager.ShowDockContent(ViewEntryNames.Log);
            ViewManager.DockViewAtPosition(ViewEntryNames.Log, string.Empty, ViewDockState.Bottom);
        }

        public void OpenAlarm()
        {
            ViewManager.ShowDockContent(ViewEntryNames.Alarm);
            ViewManager.DockViewAtPosition(ViewEntryNames.Alarm, string.Empty, ViewDockState.Right);
        }

        public void OpenProjectWizard()
        {
            ViewManager.ShowDialog(ViewEntryNames.ProjectWizard, null);
        }

        public void OpenOptions()
        {
            ViewManager.ShowDialog(ViewEntryNames.Options, null);
        }

        public void OpenProperties()
        {
            ViewManager.ShowDialog(ViewEntryNames.AlarmSelection, null);
        }

        /// <summary>
        /// The progress splash is closed in the finally block even if OpenProject throws; the
        /// exception still reaches the caller. The reset is wrapped in BeginUpdate/EndUpdate so the
        /// view applies it as one batch.
        /// </summary>
        public void LoadProject(string projectFilePath, bool readOnly)
        {
            ViewManager.ShowSplash(ViewEntryNames.Progress, null);
            try
            {
                View.BeginUpdate();
                ResetView();
                View.EndUpdate();

                projectService.OpenProject(projectFilePath, readOnly);
            }
            finally
            {
                ViewManager.CloseView(ViewEntryNames.Progress);
            }
        }
        #endregion

        #region Quick Menu
        public void OpenLapSelection()
        {
            ViewManager.ShowDockContent(ViewEntryNames.LapSelection);
            ViewManager.DockViewAtPosition(ViewEntryNames.LapSelection, string.Empty, ViewDockState.Top);
        }

        public void OpenAlarmProperties()
        {
            ViewManager.ShowDockContent(ViewEntryNames.AlarmProperties);
            ViewManager.DockViewAtPosition(ViewEntryNames.AlarmProperties, string.Empty, ViewDockState.Right);
        }

        /// <summary>
        /// Unlike the Open... methods above, these call ShowNewDockContent and set no dock position
        /// here.
        /// </summary>
        public void OpenNewAlarmGraph()
        {
            ViewManager.ShowNewDockContent(ViewEntryNames.AlarmGraphItem);
        }

        public void OpenNewSurveillance()
        {
            ViewManager.ShowNewDockContent(ViewEntryNames.SurveillanceItem);
        }

        public void OpenLapFilter()
        {
            ViewManager.ShowDialog(ViewEntryNames.LapFilter, null);
        }

        public void OpenLicense()
        {
            ViewManager.ShowDialog(ViewEntryNames.License, null);
        }

        /// <summary>
        /// A read-only project reloads all of its files. Otherwise the status-bar error is first
        /// overwritten with an empty message at the current time, and then the report is loaded
        /// with true.
        /// </summary>
        public void RefreshData()
        {
            if (projectService.ProjectMng.IsReadOnly)
            {
                sessionService.ReloadAllFiles();
            }
            else
            {
                View.SetLapReportOnError(DateTime.Now.TimeOfDay, string.Empty);
                sessionService.LoadReport(true);
            }
        }
        public void Print()
        {
            // The layout is saved and reordered before the print dialog opens, so the dialog works
            // from the saved state.
            ViewManager.SaveAndReorderLayout();
            ViewManager.ShowDialog(ViewEntryNames.Print, null);
        }
        #endregion

        #region Action Menu

        /// <summary>
        /// The service is updated before the view, so the view's lock indicator follows the stored
        /// state.
        /// </summary>
        public void LockSessionData(bool lockSessionData)
        {
            projectService.LockSessionData(lockSessionData);
            View.SetLockedSessionData(lockSessionData);
        }

        /// <summary>
        /// Null bounds are stored as given. After the project value is written back, a
        /// ProjectConfigPreferences change is broadcast. This presenter receives it too, and
        /// ApplyConfigChanges then pushes the stored scale back to the view.
        /// </summary>
        public void EnableGlobalHScale(bool enable, double? min, double? max, double? timeMin, double? timeMax)
        {
            var project = projectService.ProjectMng.GetValue();
            project.GlobalHScaleEnable = enable;
            project.GlobalHScaleMin = min;
            project.GlobalHScaleMax = max;
            project.GlobalHScaleTimeMin = timeMin;
            project.GlobalHScaleTimeMax = timeMax;
            projectService.ProjectMng.SetValue(project);
            
            SendMvpMsg(Msg.MSG_CONFIG_HAS_CHANGED, AppConfig.HasChanged.ProjectConfigPreferences);
        }

        /// <summary>
        /// This and the setters that follow change only the stored config. The view is updated by
        /// ApplyConfigChanges when a MSG_CONFIG_HAS_CHANGED message with the matching flag is
        /// received.
        /// </summary>
        public void ShowRunBounds(bool show)
        {
            var config = configService.Config;
            config.ShowRunBounds = show;
            configService.Config = config;
        }

        public void ShowTags(bool show)
        {
            var config = configService.Config;
            config.ShowTags = show;
            configService.Config = config;
        }

        public void LapReportAnomalyDetection(bool enabled)
        {
            var config = configService.Config;
            config.LapReportDataUpdateAnomalyDetectionEnabled = enabled;
            configService.Config = config;
        }

        public void SetAxisType(AxisType axisType)
        {
            var config = configService.Config;
            config.AxisType = axisType;
            configService.Config = config;
        }

        public void AlwaysShowLastLap(bool alwaysShowLastLap)
        {
            var config = configService.Config;
            config.AlwaysShowLastLap = alwaysShowLastLap;
            configService.Config = config;
        }

        /// <summary>
        /// These read the state the user has already toggled on the view and store it.
        /// ApplyConfigChanges later restores it through the Bars and LegendOption sections.
        /// </summary>
        public void SaveTopBar()
        {
            var config = configService.Config;
            config.IsTopBarVisible = View.IsTopBarVisible;
            configService.Config = config;
        }

        public void SaveStatusBar()
        {
            var config = configService.Config;
            config.IsStatusBarVisible = View.IsStatusBarVisible;
            configService.Config = config;
        }

        public void ShowGraphLegend()
        {
            var config = configService.Config;
            config.ShowGraphLegend = View.IsGraphLegendVisible;
            configService.Config = config;
        }

        #endregion

        #region Show Menu

        /// <summary>
        /// ReloadLayouts hands the reload to the view, while ViewAskReloadLayouts, called from the
        /// view, goes straight to the layout manager with true, as OnViewLoad does.
        /// </summary>
        public void ReloadLayouts()
        {
            View.ReloadLayouts();
        }
        
        public void ViewAskReloadLayouts()
        {
            ViewManager.LayoutManager.LoadAllLayout(true);
        }

        public void SaveCurrentLayout()
        {
            // Saving is skipped while the view manager is switching layouts.
            if (ViewManager.IsSwithingLayout)
                return;
            ViewManager.LayoutManager.SaveActiveLayout();
        }
        #endregion

        #region SurveIllance Alarme Items Menu
        public void OpenAlarmSummary()
        {
            ViewManager.ShowDialog(ViewEntryNames.AlarmSummary, null);
        }
        #endregion

        #region Explorer Items Menu
        public void OpenProjectBrowser()
        {
            ViewManager.ShowDockContent(ViewEntryNames.ProjectBrowser);
            ViewManager.DockViewAtPosition(ViewEntryNames.ProjectBrowser, string.Empty, ViewDockState.Left);
        }
        #endregion

        #region TagLogger Menu
        public void OpenImportProject()
        {
            // The import dialog opens only when a project path is set (not blank or whitespace).
            if (string.IsNullOrWhiteSpace(projectService.ProjectPath))
                return;

            ViewManager.ShowDialog(ViewEntryNames.ImportProject, null);
        }

        public void ViewAskExportData(string exportPath)
        {
            // The export runs on the thread pool and the returned task is not kept. The call
            // returns at once, and any result or exception stays with that task.
            Task.Run(() => exportService.ExportData(exportPath));
        }
        #endregion

        #region Tools
        public void SetScaleMode()
        {
            var config = configService.Config;
            config.UseAllSessionsForDefaultScale = View.UseAllSessionsForDefaultScales;
            configService.Config = config;
        }
        #endregion

        #region Help Menu
        public void OpenChangeLog()
        {
            ViewManager.ShowModal(ViewEntryNames.ChangeLog, View);
        }
        #endregion


        #endregion

        #region Layout Behaviors
        /// <summary>
        /// Other persistence types are ignored and the previous data is kept. Loaded data becomes
        /// the instance that later lap-mode and alarm messages change and that
        /// SaveActiveLayoutOption returns. Its two values are also pushed to the alarm service.
        /// </summary>
        protected override void LoadActiveLayoutOption(AtomPersistenceData pData)
        {
            var projectData = pData as MainFormLayoutPersistenceData;

            if (projectData != null)
            {
                layoutPersistenceData = projectData;

                alarmService.LapSelectionMode = projectData.LapSelectionMode;
                alarmService.SelectedAlarmId = projectData.SelectedAlarmID;
            }
        }

        /// <summary>
        /// Returns the same instance that was loaded or lazily created, which may be null.
        /// </summary>
        protected override AtomPersistenceData SaveActiveLayoutOption()
        {
            return layoutPersistenceData;
        }
        #endregion

        #region Privates Methods

        void UpdateProjectViewMode()
        {
            // A missing project manager, or a project with an empty name, counts as "no project":
            // the standard mode is used and the layout folder is cleared. Otherwise the read-only
            // flag drives both the view and IsLayoutReadOnly, and the lock state and global
            // horizontal scale are copied from the project.
            if (projectService.ProjectMng == null || string.IsNullOrEmpty(projectService.ProjectMng.GetValue().Name))
            {
                View.SetViewMode(MainViewMode.Standard);
                ViewManager.LayoutManager.LayoutFolderPath = string.Empty;
            }
            else
            {
                View.SetViewMode(MainViewMode.Lapmonitor);
                View.SetReadOnlyProject(projectService.ProjectMng.IsReadOnly);
                IsLayoutReadOnly = projectService.ProjectMng.IsReadOnly;
                
                var project = projectService.ProjectMng.GetValue();
                View.SetLockedSessionData(project.IsSessionDataLocked);

                View.SetGlobalHScale(project.GlobalHScaleEnable, project.GlobalHScaleMin, project.GlobalHScaleMax, project.GlobalHScaleTimeMin, project.GlobalHScaleTimeMax);
            }
        }

        /// <summary>
        /// Each section runs only when every bit of its flag is set in hasChanged; passing AxisType
        /// alone refreshes just the axis section. The project scale section also needs a project
        /// manager.
        /// </summary>
        void ApplyConfigChanges(AppConfig.HasChanged hasChanged)
        {
            if (projectService.ProjectMng != null && (hasChanged & AppConfig.HasChanged.ProjectConfigPreferences) == AppConfig.HasChanged.ProjectConfigPreferences)
            {
                var project = projectService.ProjectMng.GetValue();
                View.SetGlobalHScale(project.GlobalHScaleEnable, project.GlobalHScaleMin, project.GlobalHScaleMax, project.GlobalHScaleTimeMin, project.GlobalHScaleTimeMax);
            }

            var config = configService.Config;

            if ((hasChanged & AppConfig.HasChanged.ShowRunBounds) == AppConfig.HasChanged.ShowRunBounds)
            {
                View.SetShowRunBounds(config.ShowRunBounds);
            }

            if ((hasChanged & AppConfig.HasChanged.ShowTags) == AppConfig.HasChanged.ShowTags)
            {
                View.SetShowTags(config.ShowTags);
            }

            if ((hasChanged & AppConfig.HasChanged.AxisType) == AppConfig.HasChanged.AxisType)
            {
                // A null channel name means the project has no time-of-day channel.
                var hasTimeOfTheDayChannel = projectService.GetTimeOfTheDayChannelName() != null;
                
                // A saved TimeOfTheDay axis with no such channel is downgraded to Time and written
                // back. The view then receives Time along with hasTimeOfTheDayChannel = false.
                if (config.AxisType == AxisType.TimeOfTheDay && !hasTimeOfTheDayChannel)
                {
                    config.AxisType = AxisType.Time;
                    config.IsTimeOfTheDayAxis = false;
                    configService.Config = config;
                }
                View.SetAxisType(config.AxisType, hasTimeOfTheDayChannel);
            }

            if ((hasChanged & AppConfig.HasChanged.AlwaysShowLastLap) == AppConfig.HasChanged.AlwaysShowLastLap)
            {
                View.SetAlwaysShowLastLap(config.AlwaysShowLastLap);
            }

            if ((hasChanged & AppConfig.HasChanged.Bars) == AppConfig.HasChanged.Bars)
            {
                View.IsTopBarVisible = config.IsTopBarVisible;
                View.IsStatusBarVisible = config.IsStatusBarVisible;
            }

            if ((hasChanged & AppConfig.HasChanged.LegendOption) == AppConfig.HasChanged.LegendOption)
            {
                View.IsGraphLegendVisible = config.ShowGraphLegend;
            }


            if ((hasChanged & AppConfig.HasChanged.AllSessionForDefaultScale) == AppConfig.HasChanged.AllSessionForDefaultScale)
            {
                View.UseAllSessionsForDefaultScales = config.UseAllSessionsForDefaultScale;
            }

            if ((hasChanged & AppConfig.HasChanged.RecentFileList) == AppConfig.HasChanged.RecentFileList)
            {
                View.SetRecentFileList(configService.Config.RecentFileList);
            }

            if ((hasChanged & AppConfig.HasChanged.LapReportAnomalyDetection) == AppConfig.HasChanged.LapReportAnomalyDetection)
            {
                View.SetLapReportAnomalyDectection(configService.Config.LapReportDataUpdateAnomalyDetectionEnabled);
            }
        }

        /// <summary>
        /// Restores the bars from the folder CloseView saves them to, then applies every config
        /// section. Any startup error the session service recorded is shown last.
        /// </summary>
        void OnViewLoad(object s, EventArgs e)
        {
            View.RestoreBars(PathTools.GetApplicationLocalAppDataPath("LapMonitor", false));
            ApplyConfigChanges(AppConfig.HasChanged.All);
            // The project opened before the window: its layouts are read now, into the layout bar.
            ViewManager.LayoutManager.LoadAllLayout(true);

            if (!string.IsNullOrEmpty(sessionService.StartingAppErrorMessage))
            {
                var time = DateTime.Now.TimeOfDay;
                View.SetLapReportOnError(time, sessionService.StartingAppErrorMessage);
            }
        }

        private void LoadProjectLayoutDirectory()
        {
            // The path is built by the same concatenation as in the constructor, so the same
            // trailing-separator rule applies.
            ViewManager.LayoutManager.LoadAnotherLayoutDirectory(projectService.ProjectPath + projectService.ProjectMng.LayoutFolder);
        }

        private void RefreshWebApiLink()
        {
            if (configService.Config.WebApiEnabled)
            {
                View.WebApiLink = $"http://{configService.Config.WebApiHostAddress}:{configService.Config.WebApiHostPort}";
            }
            else
            {
                View.WebApiLink = null;
            }
        }
        #endregion

        #region Mvp listener
        private void SetLapSelectionMode(LapSelectionDisplayMode lapSelectionMode)
        {
            // The data is created on demand, so a mode or alarm chosen before any layout load is
            // still kept and returned on the next layout save.
            layoutPersistenceData ??= new MainFormLayoutPersistenceData();
            layoutPersistenceData.LapSelectionMode = lapSelectionMode;
        }

        private void SetSelectedAlarm(Guid selectedAlarmId)
        {
            layoutPersistenceData ??= new MainFormLayoutPersistenceData();
            // Builds a new Guid from the same bytes, so it holds the same value.
            layoutPersistenceData.SelectedAlarmID = new Guid(selectedAlarmId.ToByteArray());
        }

        void ComputeAlarmPopups()
        {
            // Popups are computed only when the license grants ModifyProjectConfig; otherwise the
            // method returns without doing anything.
            if (LicenseInformation.Instance.GetPermission(LapMonitorPermissions.ModifyProjectConfig) == false)
                return;

            // The computation runs off the UI thread. OnAlarmPopupsComputed receives the finished
            // task and hands the result back to the main thread through the view.
            Task.Run(GetAlarmPopups).ContinueWith(OnAlarmPopupsComputed);
        }

        private List<Tuple<AlarmPopupData, ResultStatus>> GetAlarmPopups()
        {
            try
            {
                // Alerts are added before warnings, and each popup is paired with the status it
                // was found under. Any exception makes the method return null instead of a list.
                var alarmPopups = new List<Tuple<AlarmPopupData, ResultStatus>>();

                // compute the last lap number for popup
                var maxLap = 0;
                List<ReportDataItem> reportData = null;
                var sessionData = sessionService.MainSessionData;
                if (sessionData != null)
                {
                    reportData = new List<ReportDataItem>(sessionData.ChannelsData.Items.Values);

                    if (reportData != null && reportData.Count > 0)
                    {
                        // The highest lap number is only a gate: the full item list, not just the
                        // last lap, is passed to the alarm service. No session, no items, or items
                        // that are all lap 0 give maxLap 0 and an empty list.
                        maxLap = reportData.Max(r => r.LapNumber);
                    }
                }

                if (maxLap == 0)
                {
                    return alarmPopups;
                }

                if (configService.Config.AlertPopupEnabled)
                {
                    var alarmAlertSet = alarmService.GetAlarmPopupByStatus(reportData, ResultStatus.Alert);

                    if (!alarmAlertSet.IsNullOrEmpty())
                    {
                        alarmPopups.AddRange(alarmAlertSet.Select(a => new Tuple<AlarmPopupData, ResultStatus>(a, ResultStatus.Alert)));
                    }
                }
                if (configService.Config.WarningPopupEnabled)
                {
                    var alarmWarningSet = alarmService.GetAlarmPopupByStatus(reportData, ResultStatus.Warning);
                    if (!alarmWarningSet.IsNullOrEmpty())
                    {
                        alarmPopups.AddRange(alarmWarningSet.Select(a => new Tuple<AlarmPopupData, ResultStatus>(a, ResultStatus.Warning)));
                    }
                }

                return alarmPopups;
            }
            catch (Exception)
            {
            }

            return null;
        }

        void OnAlarmPopupsComputed(Task<List<Tuple<AlarmPopupData, ResultStatus>>> t)
        {
            // A null result (after an exception) or an empty list opens nothing. Otherwise the
            // view runs the send on its main thread, and OnMvpMsgreceived handles the resulting
            // OpenPlaylistPopup message.
            if (!t.Result.IsNullOrEmpty())
            {
                View.OpenPopupAlarmInMainThread(
                    () => this.SendMvpMsg("OpenPlaylistPopup", t.Result));
            }
        }
        #endregion
    }
}
