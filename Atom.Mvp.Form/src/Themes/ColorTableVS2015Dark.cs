/*
 * Gives menus and tool strips a dark look by overriding VisualStudioColorTable colours with three
 * ColorVS2015Dark values. DarkLight covers borders, selection, the light grip and the dark
 * separator. DarkDark covers pressed items, the image margin, the drop-down background and the
 * dark grip. LightDark is used only for the light separator. Every gradient's begin, middle and
 * end return the same colour, so those areas render as flat fills. Any colour not overridden here
 * comes from the base table built from the palette.
 */
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using Atom.Mvp.Form;

namespace Atom.Mvp.Form.Themes
{
    public class ColorTableVS2015Dark : VisualStudioColorTable
    {
        /// <summary>
        /// The palette only reaches the base table, which supplies every colour not overridden
        /// below.
        /// </summary>
        public ColorTableVS2015Dark(DockPanelColorPalette palette) : base(palette)
        {
        }

        public override Color MenuItemBorder
        {
            get
            {
                return ColorVS2015Dark.DarkLight;
            }
        }

        public override Color MenuItemSelectedGradientBegin
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        public override Color MenuItemSelectedGradientEnd
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        public override Color MenuBorder
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        /// <summary>
        /// Begin, middle and end all return DarkDark, so a pressed item is drawn without a visible
        /// gradient.
        /// </summary>
        public override Color MenuItemPressedGradientBegin
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color MenuItemPressedGradientEnd
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color MenuItemPressedGradientMiddle
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color MenuItemSelected
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        public override Color ImageMarginGradientBegin
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color ImageMarginGradientMiddle
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color ImageMarginGradientEnd
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color ToolStripDropDownBackground
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color GripDark
        {
            get { return ColorVS2015Dark.DarkDark; }
        }

        public override Color GripLight
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        /// <summary>
        /// Dark and light separator lines use different shades, DarkLight and LightDark, so the
        /// two-line separator keeps some contrast.
        /// </summary>
        public override Color SeparatorDark
        {
            get { return ColorVS2015Dark.DarkLight; }
        }

        public override Color SeparatorLight
        {
            get { return ColorVS2015Dark.LightDark; }
        }
    }
}
