using System.Drawing;
using System.Reflection;

using WeifenLuo.WinFormsUI.Docking;

namespace Atom.Mvp.Form.Themes
{
    /// <summary>
    /// Light docking theme. DockPanelSuite 3.1.1 ships no public theme (its VS2012-2015 themes
    /// are separate packages not served here), so this derives from ThemeBase and builds its
    /// palette from the library's light colours.
    /// </summary>
    public class VS2026LightTheme : ThemeBase
    {
        public VS2026LightTheme()
        {
            ColorPalette = new DockPanelColorPalette(new VS2026PaletteFactory(
                ColorVS2015Light.Light, ColorVS2015Light.LightLight, ColorVS2015Light.LightDark, Color.Black, ColorVS2015Light.LightBlue));
            Skin = new DockPanelSkin();
            ToolStripRenderer = new ToolStripVs2015LightRenderer(ColorPalette);
            VS2026ThemeParts.Fill(Extender);
        }
    }

    /// <summary>
    /// Dark docking theme, built like VS2026LightTheme from the library's dark colours.
    /// </summary>
    public class VS2026DarkTheme : ThemeBase
    {
        public VS2026DarkTheme()
        {
            ColorPalette = new DockPanelColorPalette(new VS2026PaletteFactory(
                ColorVS2015Dark.Dark, ColorVS2015Dark.DarkDark, ColorVS2015Dark.DarkLight, ColorVS2015Dark.LightLight, ColorVS2015Dark.DarkLightLight));
            Skin = new DockPanelSkin();
            ToolStripRenderer = new ToolStripVs2015DarkRenderer(ColorPalette);
            VS2026ThemeParts.Fill(Extender);
        }
    }

    /// <summary>
    /// Fills every colour of a DockPanelColorPalette from five theme colours, by the name of
    /// each palette entry: backgrounds, borders and separators, text and glyphs, and the accent
    /// for hovered, pressed and active parts.
    /// </summary>
    internal sealed class VS2026PaletteFactory : IPaletteFactory
    {
        private readonly Color _background;
        private readonly Color _backgroundAlt;
        private readonly Color _border;
        private readonly Color _text;
        private readonly Color _accent;

        public VS2026PaletteFactory(Color background, Color backgroundAlt, Color border, Color text, Color accent)
        {
            _background = background;
            _backgroundAlt = backgroundAlt;
            _border = border;
            _text = text;
            _accent = accent;
        }

        public void Initialize(DockPanelColorPalette palette)
        {
            foreach (PropertyInfo property in palette.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.PropertyType == typeof(Color))
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(palette, _border, null);
                    }
                    continue;
                }

                object part = property.GetValue(palette, null);
                if (part == null)
                {
                    continue;
                }

                bool highlighted = property.Name.Contains("Hovered") || property.Name.Contains("Pressed")
                    || property.Name.Contains("Active") && !property.Name.Contains("Inactive")
                    || property.Name.Contains("Checked") || property.Name.Contains("DockTarget");
                foreach (PropertyInfo colour in part.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (colour.PropertyType == typeof(Color) && colour.CanWrite)
                    {
                        colour.SetValue(part, PickColour(colour.Name, highlighted), null);
                    }
                }
            }
        }

        private Color PickColour(string name, bool highlighted)
        {
            if (name.Contains("Text") || name.Contains("Glyph") || name.Contains("Button") || name.Contains("Arrow") || name.Contains("Grip"))
            {
                return _text;
            }
            if (name.Contains("Border") || name.Contains("Separator") || name.Contains("Line"))
            {
                return _border;
            }
            if (highlighted)
            {
                return _accent;
            }
            return name.Contains("Gradient") || name.Contains("Background") ? _background : _backgroundAlt;
        }
    }

    /// <summary>
    /// Tool strip renderer of the light docking theme: DockPanelSuite's Visual Studio renderer
    /// over the theme's palette.
    /// </summary>
    public class ToolStripVs2015LightRenderer : VisualStudioToolStripRenderer
    {
        public ToolStripVs2015LightRenderer(DockPanelColorPalette palette) : base(palette)
        {
            UseGlassOnMenuStrip = false;
        }

        /// <summary>
        /// DockPanelSuite's check drawing fails under Mono (null reference): the check mark of a
        /// checked menu item is drawn here.
        /// </summary>
        protected override void OnRenderItemCheck(System.Windows.Forms.ToolStripItemImageRenderEventArgs e)
        {
            var r = e.ImageRectangle;
            using (var pen = new System.Drawing.Pen(e.Item.ForeColor, 2))
            {
                e.Graphics.DrawLines(pen, new[] { new System.Drawing.Point(r.Left + 3, r.Top + r.Height / 2), new System.Drawing.Point(r.Left + r.Width / 2 - 1, r.Bottom - 4), new System.Drawing.Point(r.Right - 3, r.Top + 3) });
            }
        }
    }

    /// <summary>
    /// Tool strip renderer of the dark docking theme.
    /// </summary>
    public class ToolStripVs2015DarkRenderer : ToolStripVs2015LightRenderer
    {
        public ToolStripVs2015DarkRenderer(DockPanelColorPalette palette) : base(palette)
        {
        }
    }
}
