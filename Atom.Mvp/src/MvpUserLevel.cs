namespace Atom.Mvp
{
    /// <summary>
    /// User level passed to IView implementors' SetViewAuthorization.
    /// </summary>
    public enum MvpUserLevel
    {
        None
    }
}
