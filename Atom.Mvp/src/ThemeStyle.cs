/*
 * Names the visual themes a view can be given; the values carry no data or behaviour of their own.
 */
namespace Atom.Mvp
{
    /// <summary>
    /// Visual themes the views can be given.
    /// </summary>
    public enum ThemeStyle
    {
        /// <summary>
        /// No member has an explicit value, so each takes its position from 0 and Default is 0;
        /// inserting or reordering members renumbers the ones after it wherever a theme is stored
        /// as an integer.
        /// </summary>
        Default,
        Classic,
        Flat,
        Light,
        Dark,
        LightOS,
        DarkOS,
        DarkGray,
        DarkBlue,
        WinUi,
        WinUi_Base,
        DarkUi,
        DarkUi_Base,
        VS2013,
        VS2013Light,
        VS2013Dark,
        VS2015,
        VS2015Light,
        VS2015Dark,
        VS2015_Light,
        VS2015_Dark,
        VisualStudio2015,
        VisualStudio20015Dark,
        VS2026Light,
        VS2026Dark,
        VS2026_Light,
        VS2026_LightMinColors,
        VS2026_Dark,
        VS2026_DarkNavy,
        DevExpressVS2010,
        DevExpressWhite
    }
}
