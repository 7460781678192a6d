/*
 * Provides a small square handle that sits centered on one of eight border points of a
 * DesignablePanel and resizes that panel when dragged with the left mouse button. The constructor
 * fixes which border point the handle serves and picks a matching resize cursor. ShowControl
 * places the handle through UpdateLocation before making it visible. Mouse down records where the
 * handle was grabbed and sets a dragging flag. Each mouse move turns the pointer's offset from
 * that grab point into a delta and routes it to the panel's UpdateSize or UpdateSizeAndLocation,
 * and mouse up ends the drag.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atom.Mvp.Form.Themes;

namespace Atom.Mvp.Form.Controls;

/// <summary>
///  Represents the ResizeButton UserControl that provides the functionality to let users to change the size of desire DesignablePanel by using a mouse.
/// </summary>
public class ResizeButton : Panel
{
    /// <summary>
    /// Set once in the constructor. It selects where the handle is placed, which cursor it shows
    /// and which axes of a drag delta reach the panel.
    /// </summary>
    private readonly ResizeButtonPosition _resizeButtonPosition;

    private readonly DesignablePanel _designableControl;
    private IContainer _components;

    /// <summary>
    /// Pointer position inside the handle at mouse down, in handle-local coordinates. Later moves
    /// are measured against it.
    /// </summary>
    private Point _lastLocation;
    private bool _dragging;

    /// <summary>
    ///  Constructor
    /// </summary>
    /// <param name="resizeButtonPosition">Desire direction to activate mouse resizing a control</param>
    /// <param name="designableControl">Panel that is resized by this button</param>
    public ResizeButton(ResizeButtonPosition resizeButtonPosition, DesignablePanel designableControl)
    {
        InitializeComponent();

        _resizeButtonPosition = resizeButtonPosition;
        _designableControl = designableControl;

        // Must come after the position field is assigned, because SetCursor reads it.
        SetCursor();
    }

    /// <summary>
    ///  Update this UserControl to be in fix related position to its bind control.
    /// </summary>
    public bool UpdateLocation()
    {
        // Check if binded control exists.
        if (_designableControl == null)
        {
            // Returning false stops ShowControl from making an unbound handle visible.
            return false;
        }

        // Each case centers the handle on a border point by subtracting half the handle's size.
        // For example, with a panel at Left 100 and Width 200 and a handle Width of 7, TopRight
        // gives Left = 200 - 3 + 100 = 297, using integer division 7/2 = 3, so the handle spans
        // 297 to 303 around the edge at 300.
        switch (_resizeButtonPosition)
        {
            case ResizeButtonPosition.TopLeft:
                Left = _designableControl.Left - Width / 2;
                Top = _designableControl.Top - Height / 2;
                break;
            case ResizeButtonPosition.TopCenter:
                Left = _designableControl.Width / 2 - Width / 2 + _designableControl.Left;
                Top = _designableControl.Top - Height / 2;
                break;
            case ResizeButtonPosition.TopRight:
                Left = _designableControl.Width - Width / 2 + _designableControl.Left;
                Top = _designableControl.Top - Height / 2;
                break;
            case ResizeButtonPosition.MiddleLeft:
                Left = _designableControl.Left - Width / 2;
                Top = _designableControl.Height / 2 - Height / 2 + _designableControl.Top;
                break;
            case ResizeButtonPosition.MiddleRight:
                Left = _designableControl.Width - Width / 2 + _designableControl.Left;
                Top = _designableControl.Height / 2 - Height / 2 + _designableControl.Top;
                break;
            case ResizeButtonPosition.BottomLeft:
                Left = _designableControl.Left - Width / 2;
                Top = _designableControl.Height - Height / 2 + _designableControl.Top;
                break;
            case ResizeButtonPosition.BottomCenter:
                Left = _designableControl.Width / 2 - Width / 2 + _designableControl.Left;
                Top = _designableControl.Height - Height / 2 + _designableControl.Top;
                break;
            case ResizeButtonPosition.BottomRight:
                Left = _designableControl.Width - Width / 2 + _designableControl.Left;
                Top = _designableControl.Height - Height / 2 + _designableControl.Top;
                break;
        }

        return true;
    }

    /// <summary>
    ///  Set a cursor type depending on resizeButtonPosition.
    /// </summary>
    public void SetCursor()
    {
        // Left and right edges get a horizontal cursor, top and bottom edges a vertical one, and
        // corners a diagonal one. The default case keeps the Cursors.Default set in
        // InitializeComponent.
        switch (_resizeButtonPosition)
        {
            case ResizeButtonPosition.TopLeft:
                Cursor = Cursors.SizeNWSE;
                break;
            case ResizeButtonPosition.TopCenter:
                Cursor = Cursors.SizeNS;
                break;
            case ResizeButtonPosition.TopRight:
                Cursor = Cursors.SizeNESW;
                break;
            case ResizeButtonPosition.MiddleLeft:
                Cursor = Cursors.SizeWE;
                break;
            case ResizeButtonPosition.MiddleRight:
                Cursor = Cursors.SizeWE;
                break;
            case ResizeButtonPosition.BottomLeft:
                Cursor = Cursors.SizeNESW;
                break;
            case ResizeButtonPosition.BottomCenter:
                Cursor = Cursors.SizeNS;
                break;
            case ResizeButtonPosition.BottomRight:
                Cursor = Cursors.SizeNWSE;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Showing only takes effect when UpdateLocation succeeds, so the handle is positioned before
    /// it appears. Hiding needs no position.
    /// </summary>
    public void ShowControl(bool show)
    {
        if (show)
        {
            if (UpdateLocation())
            {
                Visible = true;
            }
        }
        else
        {
            Visible = false;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _components?.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <inheritdoc />
    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Only the left button starts a drag. Other buttons leave the grab point and the flag
        // unchanged.
        if (e.Button == MouseButtons.Left)
        {
            _lastLocation.X = e.X;
            _lastLocation.Y = e.Y;
            _dragging = true;
        }
        base.OnMouseDown(e);
    }

    /// <inheritdoc />
    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            _dragging = false;
        }
        base.OnMouseUp(e);
    }

    /// <inheritdoc />
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (_dragging)
        {
            // This is an offset, not a location. Grabbing at (3,3) and moving to (8,1) gives
            // (5,-2). Deltas for the top or left sides go to UpdateSizeAndLocation, and deltas for
            // the bottom or right sides go to UpdateSize.
            Point currentLocation = new Point(e.X - _lastLocation.X, e.Y - _lastLocation.Y);

            switch (_resizeButtonPosition)
            {
                case ResizeButtonPosition.TopLeft:
                    _designableControl.UpdateSizeAndLocation(currentLocation);
                    break;
                case ResizeButtonPosition.TopCenter:
                    // Zeroing X lets only vertical movement reach the panel from an edge-center
                    // handle.
                    currentLocation.X = 0;
                    _designableControl.UpdateSizeAndLocation(currentLocation);
                    break;
                case ResizeButtonPosition.TopRight:
                    // A top-right drag touches two sides. The horizontal part goes to UpdateSize
                    // with Y zeroed. The vertical part, saved in tmp, then goes to
                    // UpdateSizeAndLocation with X zeroed.
                    int tmp = currentLocation.Y;

                    currentLocation.Y = 0;
                    _designableControl.UpdateSize(currentLocation, true);

                    currentLocation.X = 0;
                    currentLocation.Y = tmp;

                    _designableControl.UpdateSizeAndLocation(currentLocation);
                    break;
                case ResizeButtonPosition.MiddleLeft:
                    currentLocation.Y = 0;
                    _designableControl.UpdateSizeAndLocation(currentLocation);
                    break;
                case ResizeButtonPosition.MiddleRight:
                    currentLocation.Y = 0;
                    _designableControl.UpdateSize(currentLocation, true);
                    break;
                case ResizeButtonPosition.BottomLeft:
                    // This mirrors the top-right case. The vertical part goes to UpdateSize, and
                    // the saved horizontal part then goes to UpdateSizeAndLocation.
                    int tmp1 = currentLocation.X;
                    currentLocation.X = 0;
                    _designableControl.UpdateSize(currentLocation, true);

                    currentLocation.X = tmp1;
                    currentLocation.Y = 0;

                    _designableControl.UpdateSizeAndLocation(currentLocation);
                    break;
                case ResizeButtonPosition.BottomCenter:
                    currentLocation.X = 0;
                    _designableControl.UpdateSize(currentLocation, true);
                    break;
                case ResizeButtonPosition.BottomRight:
                    _designableControl.UpdateSize(currentLocation, true);
                    break;
            }
        }
        // The base call runs whether or not a drag is active, so MouseMove subscribers are still
        // raised.
        base.OnMouseMove(e);
    }

    #region Component Designer generated code

    /// <summary>
    /// The handle starts as a hidden 7 by 7 bordered square in the current theme's back color. The
    /// constructor then replaces the default cursor.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();

        BackColor = ThemeHelper.CurrentThemeBackColor;
        BorderStyle = BorderStyle.FixedSingle;
        Cursor = Cursors.Default;
        Size = new Size(7, 7);
        Visible = false;

        ResumeLayout(false);
    }

    #endregion
}
