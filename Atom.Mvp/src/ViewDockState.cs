namespace Atom.Mvp
{
    /// <summary>
    /// Dock position of a docked view. The values are those of the docking library's DockState, so
    /// a view can cast one into the other.
    /// </summary>
    public enum ViewDockState
    {
        None = 0,
        Top = 7,
        Left = 8,
        Bottom = 9,
        Right = 10
    }
}
