/*
 * Declares string labels for views such as alarms, configuration, lap selection, printing and
 * project import as constants on a subclass of MvpLabelView, each equal to its own identifier
 * through nameof.
 */
using Atom.Mvp;

namespace LapMonitor.ObjectData
{
    public class LabelView : MvpLabelView
    {
        /// <summary>
        /// Renaming a constant changes its string value, so text stored or compared under the old
        /// name stops matching.
        /// </summary>
        public const string Alarm = nameof(Alarm);

        public const string Config = nameof(Config);

        public const string PropertiesHmr = nameof(PropertiesHmr);

        public const string LapSelection = nameof(LapSelection);

        public const string AlarmProperties = nameof(AlarmProperties);

        public const string AlarmGraph = nameof(AlarmGraph);

        public const string Surveillance = nameof(Surveillance);

        public const string ProjectWizard = nameof(ProjectWizard);

        public const string LapFilter = nameof(LapFilter);

        public const string PrintPreview = nameof(PrintPreview);

        public const string AlarmSummary = nameof(AlarmSummary);

        public const string AlarmPopup = nameof(AlarmPopup);

        public const string ImportTags = nameof(ImportTags);

        public const string ProjectBrowser = nameof(ProjectBrowser);

        public const string ImportProject = nameof(ImportProject);

        /// <summary>
        /// Const values are copied into referencing assemblies at compile time, so those assemblies
        /// keep an old string until rebuilt.
        /// </summary>
        public const string RecoverFile = nameof(RecoverFile);
    }
}
