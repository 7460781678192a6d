namespace Atom.Mvp.Lib.ViewModel
{
    /// <summary>
    /// Atom.Mvp.Lib.ViewModel holds no public type; it is still imported by callers.
    /// </summary>
    internal static class ViewModelNamespace
    {
    }
}
