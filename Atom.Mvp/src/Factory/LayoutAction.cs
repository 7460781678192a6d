namespace Atom.Mvp.Factory
{
    /// <summary>
    /// What the layout manager has just done, sent to its SendLayoutInformation handlers.
    /// </summary>
    public enum LayoutAction
    {
        ReadLayout,
        SaveLayout
    }
}
