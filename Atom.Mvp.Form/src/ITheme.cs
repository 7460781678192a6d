namespace Atom.Mvp.Form
{
    /// <summary>
    /// A form or control that follows the application theme.
    /// </summary>
    public interface ITheme
    {
        ThemeStyle Theme { get; }

        void SetTheme(ThemeStyle theme);
    }
}
