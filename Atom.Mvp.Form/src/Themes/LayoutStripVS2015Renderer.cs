/*
 * Paints tool strips in the VS2015 look by replacing the professional renderer's border and
 * background drawing. The theme style, fixed at construction, picks the palette: only the two dark
 * styles select dark colors, and every other style falls back to light.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Themes
{
    public class LayoutStripVS2015Renderer : ToolStripProfessionalRenderer
    {
        private readonly ThemeStyle _theme;

        public LayoutStripVS2015Renderer(ThemeStyle theme) : base()
        {
            _theme = theme;
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Rectangle toolStripBounds = e.ToolStrip.ClientRectangle;
            Color color = _theme switch
            {
                ThemeStyle.VS2015_Dark or ThemeStyle.VisualStudio20015Dark => ColorVS2015Dark.Dark,
                _ => ColorVS2015Light.Light
            };

            Pen borderPen = new(color, 1);
            // Only the top edge is drawn, one pixel wide; a strip at X 0 that is 200 wide gets a
            // line from 0 to 200.
            e.Graphics.DrawLine(borderPen, new Point(toolStripBounds.X, toolStripBounds.Y), new Point(toolStripBounds.X + toolStripBounds.Width, toolStripBounds.Y));
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            Color color = _theme switch
            {
                ThemeStyle.VS2015_Dark or ThemeStyle.VisualStudio20015Dark => ColorVS2015Dark.DarkLight,
                _ => ColorVS2015Light.LightDark
            };

            // The base method is not called, so its own background is not painted; the whole
            // client rectangle gets one flat color.
            e.Graphics.FillRectangle(new SolidBrush(color), e.ToolStrip.ClientRectangle);
        }
    }
}
