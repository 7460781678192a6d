namespace Atom.Mvp.Factory
{
    /// <summary>
    /// Work the view factory runs on the user-interface thread.
    /// </summary>
    public delegate void GuiThreadTask();
}
