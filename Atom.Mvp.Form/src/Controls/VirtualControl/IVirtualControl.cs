using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls.VirtualControl
{
    /// <summary>
    /// A child of a VirtualPanel. It is either a real control or a lightweight element that the
    /// panel paints itself and to which it routes mouse, keys and focus (the Do* methods).
    /// Location is in the panel's content coordinates, not corrected for scrolling.
    /// </summary>
    public interface IVirtualControl
    {
        bool Visible { get; set; }

        Point Location { get; set; }

        int Width { get; }

        int Height { get; }

        BorderStyle BorderStyle { get; set; }

        int TabIndex { get; set; }

        Size Size { get; set; }

        DockStyle Dock { get; }

        bool CanFocus { get; }

        bool Focused { get; }

        /// <summary>
        /// Visible and not hidden because its container is off-screen.
        /// </summary>
        bool IsReallyVisible { get; set; }

        IVirtualContainer VirtualParent { get; set; }

        bool Focus();

        void UnFocus();

        /// <summary>
        /// Paints on the container's graphics; clipRectangle is in the container's client
        /// coordinates.
        /// </summary>
        void DoPaint(Graphics graphics, Rectangle clipRectangle);

        void DoClick();

        void DoDoubleClick();

        void DoMouseDown(MouseEventArgs e);

        void DoMouseUp(MouseEventArgs e);

        void DoMouseMove(MouseEventArgs e);

        void DoKeyPress(KeyPressEventArgs e);
    }

    /// <summary>
    /// A container of virtual controls (VirtualPanel): it holds them, scrolls them and moves the
    /// focus between them.
    /// </summary>
    public interface IVirtualContainer
    {
        /// <summary>
        /// The container's scroll offset (zero or negative), added to a child's Location to get
        /// client coordinates.
        /// </summary>
        Point ScrollPosition { get; }

        void AddControl(object control);

        void RemoveControl(object control);

        void InvalidateVirtualControl(IVirtualControl virtualControl);

        Size GetMaxSize(bool isGrowOnly);

        void SetFocusOnNextControl(object current, bool isBack);

        object GetControlAtPoint(Point point);

        void SetVisibleControls(Control parent);

        float GetVirtualContainerDpiCorrection();

        Point PointToScreen(Point point);
    }

    /// <summary>
    /// Text elements that can be edited in place and report their selection.
    /// </summary>
    public interface IVirtualEditableText
    {
        event EventHandler ButtonClicked;

        string Text { get; set; }

        string SelectedText { get; set; }

        string SelectedRawText { get; set; }

        int SelectionStart { get; set; }

        int SelectionLength { get; set; }
    }
}
