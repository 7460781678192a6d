/*
 * Supplies the light theme's menu and tool strip colors by overriding members of the docking
 * library's VisualStudioColorTable, each returning a fixed color from ColorVS2015Light. Any color
 * not overridden here comes from the base table built from the given palette. Hover, selection and
 * the menu item border share LightBlue, while pressed items, image margins and drop-down
 * backgrounds share LightLight.
 */
namespace Atom.Mvp.Form.Themes
{
    using WeifenLuo.WinFormsUI.Docking;

    using ColorVS = System.Drawing.Color;

    /// <summary>
    /// Represents the color table for the Visual Studio 2015 Theme.
    /// </summary>
    public class ColorTableVS2015Light : VisualStudioColorTable
    {

        /// <summary>
        /// Keeps no state of its own; the palette is only forwarded to the base table.
        /// </summary>
        public ColorTableVS2015Light(DockPanelColorPalette palette) : base(palette) { }

        #region KnownColorTable...
        #region Menu
        /// <summary>
        /// Each gradient begin, middle and end below gets one color, so selected and pressed items
        /// fill flat, with no visible gradient.
        /// </summary>
        public override ColorVS MenuItemBorder => ColorVS2015Light.LightBlue;
        public override ColorVS MenuItemSelectedGradientBegin => ColorVS2015Light.LightBlue;
        public override ColorVS MenuItemSelectedGradientEnd => ColorVS2015Light.LightBlue;
        public override ColorVS MenuBorder => ColorVS2015Light.LightDark;
        public override ColorVS MenuItemPressedGradientBegin => ColorVS2015Light.LightLight;
        public override ColorVS MenuItemPressedGradientEnd => ColorVS2015Light.LightLight;
        public override ColorVS MenuItemPressedGradientMiddle => ColorVS2015Light.LightLight;
        public override ColorVS MenuItemSelected => ColorVS2015Light.LightBlue;
        public override ColorVS ImageMarginGradientBegin => ColorVS2015Light.LightLight;
        public override ColorVS ImageMarginGradientMiddle => ColorVS2015Light.LightLight;
        public override ColorVS ImageMarginGradientEnd => ColorVS2015Light.LightLight;
        public override ColorVS ToolStripDropDownBackground => ColorVS2015Light.LightLight;
        /// <summary>
        /// Grips and separators pair LightDark for the dark stroke with LightLight for the
        /// highlight.
        /// </summary>
        public override ColorVS GripDark => ColorVS2015Light.LightDark;
        public override ColorVS GripLight => ColorVS2015Light.LightLight;
        public override ColorVS SeparatorDark => ColorVS2015Light.LightDark;
        public override ColorVS SeparatorLight => ColorVS2015Light.LightLight;
        #endregion
        #endregion
    }
}
