namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// Where a resize handle sits on a DesignablePanel: the four corners and the middle of each
    /// side.
    /// </summary>
    public enum ResizeButtonPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// Whether a DesignablePanel may be resized by its handles.
    /// </summary>
    public enum ResizePossibility
    {
        None,
        All
    }

    /// <summary>
    /// Look of an AtomButton: Standard draws a plain button, Pushed draws it held down.
    /// </summary>
    public enum AtomButtonType
    {
        Standard,
        Pushed
    }

    /// <summary>
    /// Direction in which an AtomProgressBar fills.
    /// </summary>
    public enum BarOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Captions of the rich edit context menu entries that RichEditControlExBase looks for or
    /// adds; they match the captions the editor gives its own entries.
    /// </summary>
    public static class MenuItems
    {
        public const string DeleteHyperlink = "Remove Hyperlink";
        public const string DeleteImage = "Delete";
        public const string InsertHyperlink = "Insert Hyperlink...";
    }

    /// <summary>
    /// Edit controls whose read-only state can be set through one contract.
    /// </summary>
    public interface IControlEx
    {
        bool ReadOnly { get; set; }
    }

    /// <summary>
    /// Row of a GridListControl: rows are matched by Id when the list is refreshed.
    /// </summary>
    public interface IGridListItem
    {
        Guid Id { get; }
    }

    /// <summary>
    /// The docking surface of the main form (AtomMultiLayout): layouts are switched while
    /// layout is suspended.
    /// </summary>
    public interface ILayoutControl
    {
        void SuspendLayout();

        void ResumeLayout();
    }
}
