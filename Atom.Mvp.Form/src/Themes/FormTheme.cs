/*
 * Gives a form a remembered theme style and applies it by setting the form's background color.
 * SetTheme stores the style, then dispatches: two styles map to the light colors, two to the dark,
 * and any other value leaves BackColor unchanged.
 */
using System.Windows.Forms;

namespace Atom.Mvp.Form.Themes
{
    public class FormTheme : System.Windows.Forms.Form, ITheme
    {
        private ThemeStyle _theme;

        public FormTheme() { }

        public ThemeStyle Theme => _theme;

        public void SetTheme(ThemeStyle theme)
        {
            // Stored before the switch, so Theme reports the requested style even when no colors
            // change.
            _theme = theme;
            switch (theme)
            {
                default:
                    break;

                case ThemeStyle.VS2015_Light:
                case ThemeStyle.VisualStudio2015:
                    SetThemeVS2015Light();
                    break;

                case ThemeStyle.VS2015_Dark:
                case ThemeStyle.VisualStudio20015Dark:
                    SetThemeVS2015Dark();
                    break;
            }
        }

        /// <summary>
        /// Virtual so derived forms can recolor more; an override that skips the base call leaves
        /// BackColor as it was.
        /// </summary>
        public virtual void SetThemeVS2015Light()
        {
            BackColor = ColorVS2015Light.Light;
        }

        public virtual void SetThemeVS2015Dark()
        {
            BackColor = ColorVS2015Dark.Dark;
        }
    }
}
