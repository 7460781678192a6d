/*
 * Shows the main session's properties and the project data together in a properties window. On
 * save, it compares the held objects with what the services return now and pushes the held objects
 * back. It then sends only the messages, report reload or watcher restart that the changed values
 * call for.
 */
namespace LapMonitor.Presenters
{
    using Atom.Core;
    using Atom.Mvp.Form.Lib.PropertiesForm;

    using LapMonitor.IServices;
    using LapMonitor.ObjectData;

    /// <summary>
    /// Project properties, attached into properties window
    /// </summary>
    public class PresenterPropertiesProject : PresenterProperties
    {
        #region Fields

        private readonly IServiceProject serviceProject;
        private readonly IServiceSession serviceSession;

        /// <summary>
        /// Fetched once at construction and handed to the properties view under a caption each.
        /// </summary>
        private readonly LapMonitorProject projectData;
        private readonly SessionData sessionData;
        #endregion

        #region Constructors and Destructors

        public PresenterPropertiesProject(IViewProperties view, IServiceProject serviceProject, IServiceSession serviceSession) : base(view)
        {
            this.serviceProject = serviceProject;
            this.serviceSession = serviceSession;

            // Lets property order attributes set the display order.
            this.View.EnableCustomPropertySortBasedOnPropertyOrderAttribut(true);

            this.projectData = this.serviceProject.ProjectMng.GetValue();

            this.sessionData = serviceSession.MainSessionProperties;

            this.View.PropertiesValues.Add("Splits Session", this.sessionData);
            this.View.PropertiesValues.Add("Project", this.projectData);
            this.View.UpdateView();
            this.View.Caption = "Project(s)";
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Nothing is undone on cancel.
        /// </summary>
        public override void ViewCancel()
        {
        }

        public override bool ViewSaveProperties()
        {

            var projectDataNew = this.serviceProject.ProjectMng.GetValue();

            // All comparisons are taken before SetProperties and SetValue push the held objects
            // back, so they compare against the service state from before this save.
            bool reportUnchanged = this.projectData.TelemetryFileFormat == projectDataNew.TelemetryFileFormat;
            bool exportCsvFilePathUnchanged = StringTools.StringAreEquals(this.sessionData.ExportCsvFilePath, this.serviceSession.MainSessionProperties.ExportCsvFilePath);
            bool reportFilePathUnchanged = StringTools.StringAreEquals(this.sessionData.WatchingReportFilePath, this.serviceSession.MainSessionProperties.WatchingReportFilePath);
            bool globalHScaleUnchanged = this.projectData.GlobalHScaleEnable == projectDataNew.GlobalHScaleEnable
                && this.projectData.GlobalHScaleMin == projectDataNew.GlobalHScaleMin
                && this.projectData.GlobalHScaleMax == projectDataNew.GlobalHScaleMax
                && this.projectData.GlobalHScaleTimeMin == projectDataNew.GlobalHScaleTimeMin
                && this.projectData.GlobalHScaleTimeMax == projectDataNew.GlobalHScaleTimeMax;
            bool nbLapsUnchanged = this.sessionData.NbTotalLapSession == this.serviceSession.MainSessionProperties.NbTotalLapSession;

            this.serviceSession.SetProperties(this.sessionData, false);
            this.serviceProject.ProjectMng.SetValue(this.projectData);

            if (!exportCsvFilePathUnchanged )
            {
                this.SendMvpMsg(Msg.ExportCsvFilePathChanged);
            }

            // A report path or format change reloads the report; only a path change restarts the
            // file watcher.
            if (!reportFilePathUnchanged || !reportUnchanged)
            {
                this.serviceSession.LoadReport(false);
            }
            if (!reportFilePathUnchanged)
            {
                this.serviceSession.RestartFileWatcher();
            }

            if (!globalHScaleUnchanged)
            {
                // Any change to the global horizontal scale is sent as a telemetry config change.
                var hasChanged = !globalHScaleUnchanged ? AppConfig.HasChanged.TelemetryChanged : AppConfig.HasChanged.none;
                this.SendMvpMsg(Msg.ConfigChanged, hasChanged);
            }
            if (!nbLapsUnchanged)
            {
                this.SendMvpMsg(Msg.NbLapsChanged);
            }

            // Always reports success.
            return true;
        }

        #endregion

    }
}
