namespace Atom.Mvp.Presenters
{
    /// <summary>
    /// Atom.Mvp.Presenters holds no public type; it is still imported by callers.
    /// </summary>
    internal static class PresentersNamespace
    {
    }
}
