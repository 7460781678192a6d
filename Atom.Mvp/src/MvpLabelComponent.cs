namespace Atom.Mvp
{
    /// <summary>
    /// Base of an application's component-key constants (the names components are registered by).
    /// </summary>
    public class MvpLabelComponent
    {
    }
}
