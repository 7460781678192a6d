using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// The keys the main form opens its screens by. The LapMonitor screens are the view names of
    /// LabelView; the library screens (about, change log, log, licence, progress) have their own.
    /// </summary>
    public static class ViewEntryNames
    {
        public const string Alarm = LabelView.Alarm;
        public const string AlarmProperties = LabelView.AlarmProperties;
        public const string AlarmSummary = LabelView.AlarmSummary;
        public const string ImportProject = LabelView.ImportProject;
        public const string LapFilter = LabelView.LapFilter;
        public const string LapSelection = LabelView.LapSelection;
        public const string ProjectBrowser = LabelView.ProjectBrowser;
        public const string ProjectWizard = LabelView.ProjectWizard;
        public const string AlarmGraphItem = LabelView.AlarmGraph;
        public const string SurveillanceItem = LabelView.Surveillance;
        public const string Print = LabelView.PrintPreview;
        /// <summary>The project properties dialog (PresenterPropertiesProject).</summary>
        public const string AlarmSelection = LabelView.PropertiesHmr;
        /// <summary>The application options (AppConfig).</summary>
        public const string Options = LabelView.Config;
        public const string About = "About";
        public const string ChangeLog = "ChangeLog";
        public const string Log = "Log";
        public const string License = "License";
        /// <summary>The progress splash, which the project open's retry closes and shows again under this name (ServiceProject).</summary>
        public const string Progress = "ActionInProgress";
    }
}
