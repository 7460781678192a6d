using System.Globalization;
using System.Resources;

using DevExpress.Utils.Svg;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Members of the library's resource class (Resources.resx beside Resources.cs).
    /// </summary>
    internal sealed partial class Resources
    {
        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Atom.Mvp.Form.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>
        /// Chart context menu entry that shows or hides the chart's axis titles.
        /// </summary>
        internal static string StrMain_ShowChartAxisTitle => ResourceManager.GetString(nameof(StrMain_ShowChartAxisTitle), resourceCulture);

        /// <summary>
        /// Chart context menu entry that shows or hides the Y axis title.
        /// </summary>
        internal static string StrMain_ShowYAxisTitle => ResourceManager.GetString(nameof(StrMain_ShowYAxisTitle), resourceCulture);

        internal static SvgImage iconInfo2 => (SvgImage)ResourceManager.GetObject(nameof(iconInfo2), resourceCulture);

        internal static SvgImage IconInvalidRectangle() => (SvgImage)ResourceManager.GetObject(nameof(IconInvalidRectangle), resourceCulture);

        internal static SvgImage IconWarningRectangle() => (SvgImage)ResourceManager.GetObject(nameof(IconWarningRectangle), resourceCulture);
    }
}
