namespace Atom.Mvp.Form.Internal.Tools
{
    /// <summary>
    /// Names of images that SvgFactory looks up in Atom.Mvp.Form.Properties.Resources.
    /// </summary>
    internal static class Images
    {
        /// <summary>
        /// Mark of a shared layout tab.
        /// </summary>
        public const string IMG_SHARED = "Shared";
    }
}

namespace System.Resources
{
    /// <summary>
    /// Filter image of FilterButton (imported there as "t").
    /// </summary>
    internal static class Images
    {
        public static DevExpress.Utils.Svg.SvgImage filter => Atom.Mvp.Form.Properties.Resources.filter;
    }
}

/// <summary>
/// Images of the multi-layout tab bar (AtomMultiLayout).
/// </summary>
internal static class MultiLayoutImages
{
    public static DevExpress.Utils.Svg.SvgImage WarningIcon() => Atom.Mvp.Form.Properties.Resources.WarningIcon;

    public static DevExpress.Utils.Svg.SvgImage AddIcon() => Atom.Mvp.Form.Properties.Resources.AddIcon;

    public static DevExpress.Utils.Svg.SvgImage RenameIcon() => Atom.Mvp.Form.Properties.Resources.RenameIcon;

    public static DevExpress.Utils.Svg.SvgImage HideIcon() => Atom.Mvp.Form.Properties.Resources.HideIcon;

    public static DevExpress.Utils.Svg.SvgImage DeleteIcon() => Atom.Mvp.Form.Properties.Resources.DeleteIcon;

    public static DevExpress.Utils.Svg.SvgImage DuplicateIcon() => Atom.Mvp.Form.Properties.Resources.DuplicateIcon;
}
