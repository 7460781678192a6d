/*
 * Gives typed access to the images embedded in this assembly's resources. Every image property
 * looks its entry up by its own name through one shared ResourceManager, using the culture in
 * Culture, and casts the result. Only the manager is kept; each property read asks the manager
 * again.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

using DevExpress.Utils.Svg;

namespace LapMonitor.Views.Properties
{
    /// <summary>
    /// Images of the views (Resources.resx beside this file). SvgFactory also looks images up
    /// here by name through "LapMonitor.Views.Properties.Resources".
    /// </summary>
    internal sealed class Resources
    {
        /// <summary>
        /// Created on first use by the ResourceManager property and never replaced afterwards.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Every member is static, so no instance is needed to read an image.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// The base name must match the name of the embedded resources, or the first lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("LapMonitor.Views.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Passed to every lookup; while it is null, the manager uses the current thread's UI
        /// culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each name given to nameof is the key looked up, so renaming a property changes the key
        /// and needs a matching entry in the resources.
        /// </summary>
        internal static SvgImage Warning => GetSvg(nameof(Warning));

        internal static SvgImage Refresh => GetSvg(nameof(Refresh));

        internal static SvgImage ProjectOpen => GetSvg(nameof(ProjectOpen));

        internal static SvgImage Monitor => GetSvg(nameof(Monitor));

        internal static SvgImage FolderAdd => GetSvg(nameof(FolderAdd));

        internal static SvgImage ExpandNodes => GetSvg(nameof(ExpandNodes));

        internal static SvgImage Error => GetSvg(nameof(Error));

        internal static SvgImage Delete => GetSvg(nameof(Delete));

        internal static SvgImage CollapseNodes => GetSvg(nameof(CollapseNodes));

        internal static SvgImage ChannelAdd => GetSvg(nameof(ChannelAdd));

        /// <summary>
        /// The key looked up here is the literal name "_new", underscore included.
        /// </summary>
        internal static SvgImage _new => GetSvg(nameof(_new));

        internal static SvgImage UserGuide => GetSvg(nameof(UserGuide));

        internal static SvgImage Unselect => GetSvg(nameof(Unselect));

        internal static SvgImage Tag => GetSvg(nameof(Tag));

        internal static SvgImage SortData => GetSvg(nameof(SortData));

        internal static SvgImage Select => GetSvg(nameof(Select));

        internal static SvgImage ScaleHorizontal => GetSvg(nameof(ScaleHorizontal));

        internal static SvgImage RunBounds => GetSvg(nameof(RunBounds));

        internal static SvgImage Report => GetSvg(nameof(Report));

        internal static SvgImage ProjectBrowser => GetSvg(nameof(ProjectBrowser));

        internal static SvgImage ProjectAdd => GetSvg(nameof(ProjectAdd));

        internal static SvgImage Parameter => GetSvg(nameof(Parameter));

        internal static SvgImage Options => GetSvg(nameof(Options));

        internal static SvgImage Offsets => GetSvg(nameof(Offsets));

        internal static SvgImage Log => GetSvg(nameof(Log));

        internal static SvgImage Lock => GetSvg(nameof(Lock));

        internal static SvgImage License => GetSvg(nameof(License));

        internal static SvgImage LapSelection_Datasource => GetSvg(nameof(LapSelection_Datasource));

        internal static SvgImage LapSelection_Channel => GetSvg(nameof(LapSelection_Channel));

        internal static SvgImage LapSelection_All => GetSvg(nameof(LapSelection_All));

        internal static SvgImage LapMonitor_Picto => GetSvg(nameof(LapMonitor_Picto));

        internal static SvgImage Lap => GetSvg(nameof(Lap));

        internal static SvgImage IxneLor_White => GetSvg(nameof(IxneLor_White));

        internal static SvgImage Import => GetSvg(nameof(Import));

        internal static SvgImage Highlight => GetSvg(nameof(Highlight));

        internal static SvgImage Graph => GetSvg(nameof(Graph));

        internal static SvgImage FolderError => GetSvg(nameof(FolderError));

        internal static SvgImage FilterDelete => GetSvg(nameof(FilterDelete));

        internal static SvgImage Filter => GetSvg(nameof(Filter));

        internal static SvgImage Export => GetSvg(nameof(Export));

        internal static SvgImage Exit => GetSvg(nameof(Exit));

        internal static SvgImage End => GetSvg(nameof(End));

        internal static SvgImage Empty => GetSvg(nameof(Empty));

        internal static SvgImage Colors => GetSvg(nameof(Colors));

        internal static SvgImage ChannelSummary => GetSvg(nameof(ChannelSummary));

        internal static SvgImage ChannelProperties => GetSvg(nameof(ChannelProperties));

        internal static SvgImage Channel => GetSvg(nameof(Channel));

        internal static SvgImage ArrowUp => GetSvg(nameof(ArrowUp));

        internal static SvgImage ArrowDown => GetSvg(nameof(ArrowDown));

        internal static SvgImage AlignFirstLaps => GetSvg(nameof(AlignFirstLaps));

        internal static SvgImage AlarmDisabled => GetSvg(nameof(AlarmDisabled));

        internal static SvgImage Add => GetSvg(nameof(Add));

        internal static SvgImage About => GetSvg(nameof(About));

        /// <summary>
        /// Read as an Icon, so it is cast here rather than through GetSvg, which casts to SvgImage.
        /// </summary>
        internal static Icon IcoEmpty => (Icon)ResourceManager.GetObject(nameof(IcoEmpty), Culture);

        /// <summary>
        /// A missing entry gives null, while an entry of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static SvgImage GetSvg(string name) => (SvgImage)ResourceManager.GetObject(name, Culture);
    }
}
