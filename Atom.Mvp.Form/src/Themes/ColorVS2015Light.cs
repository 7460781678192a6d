/*
 * Holds the light theme's shared opaque colors as static read-only fields, read by the light color
 * table, the form theme and the tool strip renderer.
 */
using System.Drawing;

namespace Atom.Mvp.Form.Themes
{
    /// <summary>
    /// Color Settings for Visual Studio 2015 Light
    /// </summary>
    public static class ColorVS2015Light
    {
        public static readonly Color DarkDark = Color.FromArgb(28, 28, 28);
        public static readonly Color Dark = Color.FromArgb(68, 68, 68);
        public static readonly Color DarkLight = Color.FromArgb(113, 113, 113);
        public static readonly Color DarkDarkBlue = Color.FromArgb(0, 80, 152);
        public static readonly Color DarkBlue = Color.FromArgb(0, 122, 204);
        /// <summary>
        /// A slightly bluish gray that draws menu borders, grips and separators and fills light
        /// tool strip backgrounds.
        /// </summary>
        public static readonly Color LightDark = Color.FromArgb(204, 206, 219);
        public static readonly Color DarkBlueLight = Color.FromArgb(51, 149, 214);
        /// <summary>
        /// Highlight for selected menu items and their borders.
        /// </summary>
        public static readonly Color LightBlue = Color.FromArgb(201, 222, 245);
        /// <summary>
        /// Used as the light form background and as the light tool strip border line.
        /// </summary>
        public static readonly Color Light = Color.FromArgb(238, 238, 242);
        public static readonly Color LightLight = Color.FromArgb(246, 246, 246);
    }
}
