namespace Atom.Mvp
{
    /// <summary>
    /// Caption codes of the standard dialog buttons.
    /// </summary>
    public enum LanguageCodeEnum
    {
        Ok
    }
}
