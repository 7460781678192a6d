/*
 * Drives the new-project dialog. When the user asks to create, it trims and validates the form
 * fields, checks the optional model file and the target folder, then has SrvProject create the
 * project behind a splash screen and closes the dialog. Choosing a model file prefills the form
 * from that model.
 */
namespace LapMonitor.Presenters
{
    using System;
    using System.IO;

    using Atom.Core;
    using Atom.Mvp;

    using LapMonitor.IViews;
    using LapMonitor.StaticData;

    public class PresenterProjectWizard : PresenterApp<IViewProjectWizard>, IPresenterProjectWizard
    {
        #region Constructors and Destructors

        public PresenterProjectWizard(IViewProjectWizard view)
            : base(view)
        {
            // Creation and model-change logic run only through these two view events.
            this.View.CreationAsked += this.ViewCreationAsked;
            this.View.ProjectModelChanged += this.ViewProjectModelChanged;
        }

        #endregion

        #region Public Methods and Operators

        public override void Refresh()
        {
            // The current project path is shown only when a project is open.
            if (!string.IsNullOrEmpty(SrvProject.ProjectPath))
            {
                this.View.CurrentProjectPath = SrvConfig.Config.CurrentProject;
            }
        }

        #endregion

        #region Methods

        private void ViewCreationAsked(object sender, EventArgs e)
        {
            var projectFolderPath = this.View.ProjectFolderPath;
            var projectName = this.View.ProjectName;
            var projectModelPath = this.View.ProjectModelPath;
            var reportLapPath = this.View.LapReportPath;
            var triggerSubtype = this.View.TelemetryFileFormat;

            // Whitespace is trimmed; null values stay null and fail the empty checks below.
            projectFolderPath = projectFolderPath == null ? projectFolderPath : projectFolderPath.Trim();
            projectName = projectName == null ? projectName : projectName.Trim();
            projectModelPath = projectModelPath == null ? projectModelPath : projectModelPath.Trim();
            reportLapPath = reportLapPath == null ? reportLapPath : reportLapPath.Trim();

            // Checks run in order, and the first failure shows one message and stops.
            if (string.IsNullOrEmpty(projectFolderPath))
            {
                this.View.SetMessageError("Error : You have not given the project folder path.");
                return;
            }

            if (string.IsNullOrEmpty(projectName))
            {
                this.View.SetMessageError(@"Error : You have not specified the project name.");
                return;
            }

            // An empty report path is accepted. Otherwise the suffix is compared upper-cased:
            // SpaceCowboy needs "-SC.CSV" and every other format needs "-REPORT.CSV". So
            // "run-report.csv" passes for a non-SpaceCowboy format and fails for SpaceCowboy.
            if (!string.IsNullOrEmpty(reportLapPath))
            {
                if ((triggerSubtype != TelemetryFileFormat.SpaceCowboy && !reportLapPath.ToUpperInvariant().EndsWith("-REPORT.CSV"))
                    || (triggerSubtype == TelemetryFileFormat.SpaceCowboy && !reportLapPath.ToUpperInvariant().EndsWith("-SC.CSV")))
                {
                    this.View.SetMessageError(@"Error : You did not set the right format of report file (review to check the extension).");
                    return;
                }
            }

            if (!this.CheckProjectModel(projectModelPath))
            {
                return;
            }

            // The project goes into a new subfolder named after the project, and an existing one
            // blocks creation.
            if (Directory.Exists(PathTools.ConcatPath(projectFolderPath, projectName)))
            {
                this.View.DisplayMessage(
                    "Project folder already exists",
                    "Project folder already exists, you must rename the project.\n\nPlease check the project name \'" + projectName + "\' in the folder \'" + projectFolderPath,
                    ViewMessageType.Warning);
                return;
            }
            
            // The splash closes in finally. If creation throws, the exception propagates and the
            // dialog stays open because CloseView is skipped.
            this.ViewManager.ShowSplash(Constants.SPLASH_ID_WAITING_LOADING_DATA, null);
            try
            {
                ((PresenterMainForm)this.ViewManager.MainPresenter).ResetView();
                SrvProject.CreateProject(projectFolderPath, projectName, reportLapPath, projectModelPath, triggerSubtype);
            }
            finally
            {
                this.ViewManager.CloseView(Constants.SPLASH_ID_WAITING_LOADING_DATA);
            }

            this.CloseView();
        }

        private void ViewProjectModelChanged(object sender, EventArgs e)
        {
            var projectModelPath = this.View.ProjectModelPath;
            if (!this.CheckProjectModel(projectModelPath))
            {
                return;
            }

            string reportLapPath;
            TelemetryFileFormat tft;
            if (SrvProject.OpenProjectModel(projectModelPath, out string projectName, out reportLapPath, out tft))
            {
                // The folder is set two levels above the model file: X\Y\model.lm2m gives X.
                this.View.ProjectFolderPath = Path.GetDirectoryName(Path.GetDirectoryName(projectModelPath));
                this.View.ProjectName = projectName;
                this.View.LapReportPath = reportLapPath;
                this.View.TelemetryFileFormat = tft;
                this.View.SetFocusOnProjectName();
            }
            else
            {
                // On failure, the form fields are left as they were.
                this.View.DisplayMessage("Project folder already exists", 
                    "Error on opening the model file '" + projectModelPath + Environment.NewLine + "You can continue but all maps may not be displayed.",
                    ViewMessageType.Error);
            }
        }

        private bool CheckProjectModel(string projectModelPath)
        {
            // An empty model path passes, so a model is optional.
            if (!string.IsNullOrEmpty(projectModelPath))
            {
                var fileInfo = new FileInfo(projectModelPath);
                if (fileInfo.Exists)
                {
                    // FileInfo.Extension includes the dot and is compared case-sensitively, so
                    // ".LM2M" is rejected.
                    if (fileInfo.Extension != ".lm2m")
                    {
                        this.View.SetMessageError(@"Error: Project model file must have '.lm2m' extension.");
                        return false;
                    }
                }
                else
                {
                    this.View.SetMessageError("Error: Selected project model does not exists on the file system.");
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
