namespace Atom.Mvp
{
    /// <summary>
    /// How a view is shown by IView.Show.
    /// </summary>
    public enum ViewMode
    {
        Dockable,
        NonModal,
        Modal,
        NonModalThread,
        ModalThread,
        Popup,
        Window,
        WindowModal,
        FormToolWindow
    }
}
