using WeifenLuo.WinFormsUI.Docking;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// DockPanelSuite 3.1.1 keeps ShowDocumentIcon on the DockPanel only; a view's handler reads
    /// and sets it on the panel it is docked in. Before the view is docked it reads false and a
    /// set is dropped.
    /// </summary>
    internal static class DockContentHandlerExtensions
    {
        extension(DockContentHandler handler)
        {
            public bool ShowDocumentIcon
            {
                get => handler.DockPanel?.ShowDocumentIcon ?? false;
                set
                {
                    if (handler.DockPanel != null)
                    {
                        handler.DockPanel.ShowDocumentIcon = value;
                    }
                }
            }
        }
    }
}
