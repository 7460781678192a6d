/*
 * Typed access to the library's images through one shared ResourceManager. Most entries are vector
 * images; Loading0 is a bitmap. Every lookup uses the property's own name as the resource key and
 * the optional Culture, so the property names and the resource names must stay the same.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

using DevExpress.Utils.Svg;

namespace Atom.Mvp.Form.Properties
{
    /// <summary>
    /// Images of the library (Resources.resx beside this file). SvgFactory also looks images up
    /// here by name through "Atom.Mvp.Form.Properties.Resources".
    /// </summary>
    internal sealed class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The class holds only static members; this constructor does nothing.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// Built on first access and reused; the base name is the same string that SvgFactory uses.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Atom.Mvp.Form.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// When left null, ResourceManager uses the current UI culture for lookups.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// nameof ties the key to the property name, so renaming a property changes which resource
        /// is loaded.
        /// </summary>
        internal static SvgImage Vector_2949 => GetSvg(nameof(Vector_2949));

        internal static SvgImage Vector_2795 => GetSvg(nameof(Vector_2795));

        internal static SvgImage Vector_1784 => GetSvg(nameof(Vector_1784));

        internal static SvgImage Warning => GetSvg(nameof(Warning));

        internal static SvgImage tree_nodes_16x16 => GetSvg(nameof(tree_nodes_16x16));

        internal static SvgImage filter => GetSvg(nameof(filter));

        internal static SvgImage clearFilter => GetSvg(nameof(clearFilter));

        internal static SvgImage WarningIcon => GetSvg(nameof(WarningIcon));

        internal static SvgImage AddIcon => GetSvg(nameof(AddIcon));

        internal static SvgImage RenameIcon => GetSvg(nameof(RenameIcon));

        internal static SvgImage HideIcon => GetSvg(nameof(HideIcon));

        internal static SvgImage DeleteIcon => GetSvg(nameof(DeleteIcon));

        internal static SvgImage DuplicateIcon => GetSvg(nameof(DuplicateIcon));

        /// <summary>
        /// A bitmap rather than an SvgImage, so it goes through its own cast instead of GetSvg.
        /// </summary>
        internal static Bitmap Loading0 => (Bitmap)ResourceManager.GetObject(nameof(Loading0), Culture);

        /// <summary>
        /// A missing name gives null. A resource of another type makes the cast throw.
        /// </summary>
        private static SvgImage GetSvg(string name) => (SvgImage)ResourceManager.GetObject(name, Culture);
    }
}
