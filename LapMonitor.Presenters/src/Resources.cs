/*
 * Gives the presenters their localised strings from the embedded resource
 * LapMonitor.Presenters.Resources. Each property reads the entry named by its own name through
 * nameof, so renaming a property changes the key it looks up.
 */
using System.Globalization;
using System.Resources;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// Strings of the presenters (Resources.resx beside this file).
    /// </summary>
    internal sealed class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// Created on first use from this assembly; the base name must match the embedded
        /// resource's name or no string is found.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("LapMonitor.Presenters.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Left null, the ResourceManager uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string UnexpectedError => GetString(nameof(UnexpectedError));

        internal static string ToolTipLabelRun => GetString(nameof(ToolTipLabelRun));

        internal static string ToolTipLabelLap => GetString(nameof(ToolTipLabelLap));

        internal static string DisplaySelectLapsWarning => GetString(nameof(DisplaySelectLapsWarning));

        internal static string DisplaySelectLapsWarningDisable => GetString(nameof(DisplaySelectLapsWarningDisable));

        internal static string DisableLaps => GetString(nameof(DisableLaps));

        internal static string UseChannelForAllLaps => GetString(nameof(UseChannelForAllLaps));

        internal static string UseChannelForLaps => GetString(nameof(UseChannelForLaps));

        internal static string UseChannelForLapsTitle => GetString(nameof(UseChannelForLapsTitle));

        internal static string UseChannelForLapsWithoutDeselect => GetString(nameof(UseChannelForLapsWithoutDeselect));

        /// <summary>
        /// ResourceManager.GetString returns null for a name missing from the resources.
        /// </summary>
        private static string GetString(string name) => ResourceManager.GetString(name, Culture);
    }
}
