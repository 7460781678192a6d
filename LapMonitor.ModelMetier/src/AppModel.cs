/*
 * Builds one instance of each data manager. Init then reads the application configuration,
 * resolves the service interfaces from Kernel, applies the configured language, may take a project
 * path from the command line, opens the current project and starts the web API host. The service
 * fields and their Srv properties are null until Init has run, while the Mng properties work right
 * after construction. Telemetry readers are resolved by name according to the project's
 * TelemetryFileFormat and kept in the fileLapReport field, which GetFileReportInstance and
 * GetIFileLapReport both return.
 */
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.Localization;
using Atom.IO.LapReportFiles;
using Atom.Mvp;
using Atom.Mvp.Form;
using Atom.Mvp.WebApi;
using LapMonitor.IServices;
using LapMonitor.ModelMetier.DataManager;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using Castle.Windsor;

namespace LapMonitor.ModelMetier
{
        /// <summary>
        /// Each manager is created once in the constructor and held in a readonly field, so every
        /// Mng property returns the same object for the whole life of the model.
        /// </summary>
        public class AppModel : Model
        {
                #region ---> private fields
                #region ---> DataManager

                private readonly ManagerAlarm mngAlarms;
                private readonly ManagerResult mngResult;
                private readonly ManagerAppConfig mngConfig;
                private readonly ManagerProject mngProject;
                private readonly ManagerSession mngMainSession;
                private readonly ManagerSecondarySessions mngSecondarySessions;
                private readonly ManagerLapFilters mngLapFilters;
                private readonly ManagerZones mngZones;
                private readonly ManagerPrintPresets mngPrintPresets;
                private readonly ManagerShareInfos mngShareInfos;
                #endregion
                /// <summary>
                /// Filled by Init from Kernel; before Init runs these fields, and the Srv
                /// properties that expose them, are null.
                /// </summary>
                private IServiceConfig srvConfig;
                private IServiceProject srvProjectData;
                private IServiceSession srvSession;
                private IServiceAlarm srvAlarm;
                private IServiceExport srvExportCsv;
                private IServiceGraph srvGraph;
                private IServiceLapReportAnomalyDetection srvLapReportErrorDetection;

                /// <summary>
                /// Reader kept between calls; SelectInstance replaces it, and GetFileReportInstance
                /// clears it when asked for a new instance.
                /// </summary>
                private IFileLapReport fileLapReport;

                /// <summary>
                /// Set from the background task started by StartWebApiServer and reset to null by
                /// StopWebApiServer; StartWebApiServer only creates a host while this is null.
                /// </summary>
                private WebApiHost webApiHost;
                #endregion

                #region ---> messages
                public const string MSG_MNGR_ALARMS_CHANGED = LabelMvpMsg.AlarmChanged;
                /// <summary>
                /// ManagerAlarm sends these same texts as literals ("AlarmItemAdded",
                /// "AlarmItemChanged", "AlarmItemMoved"), so a value changed here no longer matches
                /// what it sends.
                /// </summary>
                public const string MSG_MNGR_ALARM_ADD_ALARM_INSTANCE = "AlarmItemAdded";
                public const string MSG_MNGR_ALARM_ID_CHANGED = "AlarmItemChanged";
                public const string MSG_MNGR_ALARM_MOVE_ALARM = "AlarmItemMoved";
                public const string MSG_MNGR_PROJECT_CURRENT_PROJECT_CHANGED = LabelMvpMsg.ProjectLoad;
                public const string MSG_SRVC_ALARM_COMPUTED = LabelMvpMsg.AlarmsComputed;
                public const string MSG_SRVC_ALARM_ID_CHANGED = LabelMvpMsg.SelectedAlarmChanged;
                public const string MSG_SRVC_LAP_SELEC_DIS_MOD_CHANGED = LabelMvpMsg.LapSelectionModeChanged;
                public const string MSG_SRVC_LAYOUT_VIEWER_OPENED = "LayoutViewerOpened";
                public const string MSG_SRVC_ROUTE_GROUPE_ALARM_MODIF_OCCUR = "RouteGroupAlarmModifOccur";
                public const string MSG_SRVC_SEL_DISP_MODE_COMPASSE = "SelDispModeCompass";
                #endregion

                #region ---> constructors
                public AppModel()
                {
                        this.mngConfig = new ManagerAppConfig();
                        this.mngAlarms = new ManagerAlarm();
                        this.mngResult = new ManagerResult();
                        this.mngProject = new ManagerProject();
                        this.mngMainSession = new ManagerSession();
                        this.mngSecondarySessions = new ManagerSecondarySessions();
                        this.mngLapFilters = new ManagerLapFilters();
                        this.mngZones = new ManagerZones();
                        this.mngPrintPresets = new ManagerPrintPresets();
                        this.mngShareInfos = new ManagerShareInfos() { AllowSharedRead = true };
                        // Configuration lives in AppConfig.xml under the application's local
                        // app-data folder; the path is set here because Init reads the file before
                        // it does anything else with the configuration.
                        this.mngConfig.FilePath = PathTools.GetApplicationLocalAppDataPath("AppConfig.xml", false);
                }
                #endregion

                #region ---> public propertie

                #region ---> DataManager
                public ManagerAlarm MngAlarms { get { return this.mngAlarms; } }
                public ManagerResult MngResult { get { return this.mngResult; } }
                public ManagerAppConfig MngConfig { get { return this.mngConfig; } }
                public ManagerProject MngProject { get { return this.mngProject; } }
                public ManagerSession MngMainSession { get { return this.mngMainSession; } }
                public ManagerSecondarySessions MngSecondarySessions { get { return this.mngSecondarySessions; } }
                public ManagerLapFilters MngLapFilters { get { return this.mngLapFilters; } }
                public ManagerZones MngZones { get { return this.mngZones; } }
                public ManagerPrintPresets MngPrintPresets { get { return this.mngPrintPresets; } }
                public ManagerShareInfos MngShareInfos { get { return this.mngShareInfos; } }
                #endregion
                public IServiceConfig SrvConfig { get { return srvConfig; } }
                public IServiceExport SrvExportCsv { get { return srvExportCsv; } }
                public IServiceProject SrvProjectData { get { return srvProjectData; } }
                public IServiceSession SrvSession { get { return srvSession; } }
                public IServiceAlarm SrvAlarm { get { return srvAlarm; } }
                public IServiceGraph SrvGraph { get { return srvGraph; } }
                /// <summary>
                /// The main window, registered by the program with its views; resolved on each use.
                /// </summary>
                public IServiceWindow SrvWindow { get { return Kernel.Resolve<IServiceWindow>(); } }

                /// <summary>
                /// Maps the format to a named container component: for example Dmg resolves
                /// "FileDmgReport" and Wollier resolves "FileWollierReport". The result is also
                /// stored in fileLapReport, which is the field this method returns.
                /// </summary>
                public IFileLapReport GetFileReportInstance(TelemetryFileFormat telemetryFileFormat, bool newInstance = false)
                {
                        // Dropping the kept reader means SelectInstance finds it null and resolves
                        // a fresh one.
                        if (newInstance)
                                fileLapReport = null;
                        switch (telemetryFileFormat)
                        {
                                case TelemetryFileFormat.Gps:
                                        SelectInstance<IFileLapReport>("FileGpsReport");
                                        break;
                                case TelemetryFileFormat.Dmg:
                                        SelectInstance<IFileLapReport>("FileDmgReport");
                                        break;
                                case TelemetryFileFormat.WithDotFacilities:
                                        SelectInstance<IFileLapReport>("FileWithDotFacilitiesReport");
                                        break;
                                case TelemetryFileFormat.Icci:
                                        SelectInstance<IFileLapReport>("FileIcciReport");
                                        break;
                                case TelemetryFileFormat.Wollier:
                                        SelectInstance<IFileLapReport>("FileWollierReport");
                                        break;
                                // Any value not listed above throws instead of returning null,
                                // including a number cast to the enum that matches no member.
                                default:
                                        throw new InvalidEnumArgumentException();
                        }
                        return fileLapReport;
                }


                public override void Init()
                {
                        // Progress steps reported to the views while Init runs: 15 at the start
                        // and 50 before the project is opened.
                        this.SendMvpMsg("SetProgressBarMsg", "15");
                        // Read first because the language, the current project path and the web
                        // API settings used below all come from this configuration.
                        this.mngConfig.Read(true);
                        this.srvConfig = Kernel.Resolve<IServiceConfig>();
                        this.srvProjectData = Kernel.Resolve<IServiceProject>();
                        this.srvSession = Kernel.Resolve<IServiceSession>();
                        this.srvAlarm = Kernel.Resolve<IServiceAlarm>();
                        this.srvExportCsv = Kernel.Resolve<IServiceExport>();
                        this.srvGraph = Kernel.Resolve<IServiceGraph>();
                        this.srvLapReportErrorDetection = Kernel.Resolve<IServiceLapReportAnomalyDetection>();
                        LocalizationManager.SetLang(mngConfig.GetValue().Language.ToString());
                        this.ViewManager.RefreshLocalization();
                        // Must run before OpenLasProjectOrCreateNew: it can replace CurrentProject
                        // with a project file given on the command line, and that file is then
                        // opened instead of the stored one.
                        GetFileName();
                        this.SendMvpMsg("SetProgressBarMsg", "50");
                        OpenLasProjectOrCreateNew();
                        // Last step, once configuration and project are loaded; it starts nothing
                        // unless the licence and the configuration both allow it.
                        StartWebApiServer();
                }
                /// <summary>
                /// Returns null for a null or empty path, a file that does not exist, or an
                /// extension other than .csv or .dmg in any letter case. The reader is picked from
                /// the current project's TelemetryFileFormat, not from the extension: a .dmg file
                /// in a project set to Gps gets the "FileGpsReport" reader.
                /// </summary>
                public IFileLapReport GetIFileLapReport(string lapReportFilePath)
                {
                        if (!string.IsNullOrEmpty(lapReportFilePath))
                        {
                                var fileInfoValide = new FileInfo(lapReportFilePath);
                                if (!fileInfoValide.Exists)
                                        return null;
                                var fileExtension = fileInfoValide.Extension.ToUpperInvariant();
                                IFileLapReport iFileReport;
                                if (fileExtension == ".CSV" || fileExtension == ".DMG")
                                {
                                        var loadDataFormat = GetFileReportInstance(this.mngProject.GetValue().TelemetryFileFormat);
                                        iFileReport = loadDataFormat;
                                }
                                else
                                {
                                        iFileReport = null;
                                }
                                if (iFileReport != null)
                                {
                                        // The path is set on the object returned by
                                        // GetFileReportInstance, which is the same object held in
                                        // fileLapReport.
                                        iFileReport.FilePath = lapReportFilePath;
                                }

                                return iFileReport;
                        }
                        return null;
                }
                /// <summary>
                /// Starts a host only when the licence grants the Surveillance permission, the
                /// configuration has WebApiEnabled set and no host exists yet. Errors raised while
                /// reading the configuration or scheduling the task are logged as warnings and not
                /// rethrown.
                /// </summary>
                public void StartWebApiServer()
                {
                        var lisencePermission = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Surveillance);
                        try
                        {
                                var appconfigValue = this.mngConfig.GetValue();
                                if (lisencePermission && appconfigValue.WebApiEnabled && webApiHost == null)
                                {
                                        // The host is created and started on a thread-pool task,
                                        // so Init returns without waiting for the server;
                                        // webApiHost is assigned from inside that task.
                                        Task.Factory.StartNew(() =>
                                        {
                                                this.webApiHost = new WebApiHost();
                                                this.webApiHost.StartServer(appconfigValue.WebApiHostUrls, true, appconfigValue.WebApiMiniutePeriodBeforeDelete);
                                        });
                                }
                        }
                        catch (System.Exception ex)
                        {
                                Logger.Warn("Web api host is not started : " + ex.Message);
                        }
                }
                /// <summary>
                /// Failures while stopping are logged as warnings. The finally block always clears
                /// the field, so a later StartWebApiServer call can create a new host.
                /// </summary>
                public void StopWebApiServer()
                {
                        try
                        {
                                if (webApiHost != null)
                                        webApiHost.Stop();
                        }
                        catch (System.Exception ex)
                        {
                                Logger.Warn("Web api host is not stoped : " + ex.Message);
                        }
                        finally
                        {
                                webApiHost = null;
                        }
                }
                /// <summary>
                /// Looks only at the first command-line argument. If it names an existing file with
                /// extension .01K in any letter case (for example "track.01k"), that path becomes
                /// CurrentProject in the configuration.
                /// </summary>
                private void GetFileName()
                {
                        var mvpArgs = MvpArgs.GetInstance();
                        if (mvpArgs.Args.Length != 0)
                        {
                                var firtArgs = mvpArgs.Args[0];
                                var projectFile = new FileInfo(firtArgs);
                                if (projectFile.Exists && projectFile.Extension.ToUpperInvariant() == ".01K")
                                {
                                        var appConfig = mngConfig.GetValue();
                                        appConfig.CurrentProject = firtArgs;
                                        mngConfig.SetValue(appConfig, false);

                                }
                        }
                }
                /// <summary>
                /// Only opens a project: an empty CurrentProject does nothing. A path whose file is
                /// missing shows a warning and clears the LayoutFolder of the project held by the
                /// project service, while CurrentProject itself stays in the configuration.
                /// </summary>
                private void OpenLasProjectOrCreateNew()
                {
                        //Open last project file
                        var projectFileName = mngConfig.GetValue().CurrentProject;

                        if (!string.IsNullOrEmpty(projectFileName))
                        {
                                var projectFile = new FileInfo(projectFileName);
                                if (projectFile.Exists)
                                {
                                        srvProjectData.OpenProject(projectFileName, false);
                                }
                                else
                                {
                                        MessageHelper.ShowMessageBox(string.Format("The last project file '{0}' does not exist", projectFileName), "File does not exist", MessageBoxButtons.OK, MessageBoxIcon.Warning, true, MessageBoxDefaultButton.Button1);
                                        this.srvProjectData.ProjectMng.GetValue().LayoutFolder = string.Empty;
                                }
                        }
                }
                /// <summary>
                /// Resolves the named component from Kernel into fileLapReport when the kept reader
                /// is null or its runtime type differs from T; GetFileReportInstance then returns
                /// that field.
                /// </summary>
                private void SelectInstance<T>(string instanceName) where T : IFileLapReport
                {
                        if (fileLapReport == null || fileLapReport.GetType() != typeof(T))
                        {
                                fileLapReport = Kernel.Resolve<T>(instanceName);
                        }
                }
        }
        #endregion
}
