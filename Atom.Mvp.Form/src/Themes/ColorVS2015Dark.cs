/*
 * Holds the dark theme's shared colors as static read-only fields, all fully opaque because
 * FromArgb is given only red, green and blue. The grays run from darkest to lightest in
 * declaration order, followed by three blues.
 */
using System.Drawing;

namespace Atom.Mvp.Form.Themes
{
    /// <summary>
    /// Color Settings for Visual Studio 2015 Dark
    /// </summary>
    public static class ColorVS2015Dark
    {
        public static readonly Color DarkDark = Color.FromArgb(37, 37, 38);
        /// <summary>
        /// Used as the dark form background and as the dark tool strip border line.
        /// </summary>
        public static readonly Color Dark = Color.FromArgb(45, 45, 48);
        /// <summary>
        /// Fills tool strip backgrounds in the dark theme.
        /// </summary>
        public static readonly Color DarkLight = Color.FromArgb(58, 58, 60);
        public static readonly Color DarkLightLight = Color.FromArgb(98, 98, 100);
        public static readonly Color LightDark = Color.FromArgb(180, 180, 180);
        public static readonly Color Light = Color.FromArgb(210, 210, 210);
        public static readonly Color LightLight = Color.FromArgb(240, 240, 240);
        public static readonly Color LightBlue = Color.FromArgb(76, 194, 255);
        public static readonly Color DarkBlue = Color.FromArgb(0, 122, 204);
        public static readonly Color DarkDarkBlue = Color.FromArgb(0, 80, 152);
    }
}
