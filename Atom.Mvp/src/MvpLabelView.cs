namespace Atom.Mvp
{
    /// <summary>
    /// Base of an application's view-key constants (the names views are registered and shown by).
    /// </summary>
    public class MvpLabelView
    {
    }
}
