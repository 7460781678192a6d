/*
 * Makes a WinForms panel that can be selected, dragged and resized on a design surface, with
 * optional grid snapping. Setting Selected builds a move handle and eight resize handles as
 * sibling controls in the parent, or removes and disposes them. Because the handles are siblings,
 * every change to position or size calls UpdateSelectionLocation to realign them. Mouse down and
 * up on the handles are re-raised through the MoveButtonMouse* events with this panel as sender.
 * The update methods take mouse deltas and do nothing unless InDesignMode is set, and the click
 * helpers set that flag. Ghost mode hides children and handles and paints a translucent box
 * instead.
 */
namespace Atom.Mvp.Form.Controls;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public class DesignablePanel : Panel
{
    /// <summary>
    /// Gates the update paths: UpdateSizeAndLocation, UpdateLocation and UpdateSize return without
    /// change while it is false, and OnResize and OnMove refresh only when it is true.
    /// </summary>
    protected bool _inDesignMode;
    /// <summary>
    /// Created by DrawResizeButtons(true) once the panel has a parent, and set back to null when
    /// the handles are torn down; every use checks for null.
    /// </summary>
    private MoveButton moveButton;
    private System.ComponentModel.IContainer components;
    private bool _selected;
    private bool _ghostMode;
    private AnchorStyles _previewAnchorStyles;
    /// <summary>
    /// Resize handles keyed by position; the ContainsKey checks keep at most one per position, so
    /// setting Selected again does not stack duplicates.
    /// </summary>
    private readonly Dictionary<ResizeButtonPosition, ResizeButton> _buttons = new();
    /// <summary>
    /// Snap step in pixels, used as the divisor in the rounding in UpdateSizeAndLocation and
    /// UpdateSize.
    /// </summary>
    private int _gridSize = 5;

    public DesignablePanel(Guid itemId)
    {
        this.ItemId = itemId;
        this.InitializeComponent();

        // Double buffering with user and WM_PAINT-only painting keeps the frequent Refresh calls
        // made during drags from flickering.
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

        this.Margin = new Padding(0);
        // Unless changed later, this 10x10 floor is also the lower clamp in UpdateSize and
        // UpdateSizeAndLocation.
        this.MinimumSize = new Size(10, 10);
        this.Size = new Size(30, 30);
    }

    /// <summary>
    /// Raised from the move handle and from every resize handle, with this panel as sender rather
    /// than the handle that was pressed.
    /// </summary>
    public event MouseEventHandler MoveButtonMouseDown;

    public event MouseEventHandler MoveButtonMouseUp;

    /// <summary>
    /// Only the move handle forwards MouseMove; the resize handles do not subscribe to it.
    /// </summary>
    public event MouseEventHandler MoveButtonMouseMove;

    /// <summary>
    /// Raised by UpdateSize only when the clamped size differs from the size before the call.
    /// </summary>
    public event EventHandler Sizing;

    public event EventHandler RightClick;

    /// <summary>
    /// Gets or sets a value indicating whether the Panel can be moved by the user.
    /// </summary>
    /// <returns>true if the panel can be moved; otherwise, false. The default is true.</returns>
    public bool CanMove { get; set; } = true;

    /// <summary>
    /// User can increase or decrease the size by dragging its selection handles.
    /// </summary>
    public ResizePossibility CanResize { get; set; } = ResizePossibility.All;

    /// <summary>
    /// Panel is selected when it shows the handles around it to help moving and resizing.
    /// </summary>
    public bool Selected
    {
        get => this._selected;
        set
        {
            // The flag is stored before the handles are built or torn down. True creates them only
            // if the panel already has a parent and CanResize is not None.
            this._selected = value;
            this.DrawResizeButtons(value);
        }
    }

    public Guid ItemId { get; }

    /// <summary>
    /// Return the Grid size.
    /// </summary>
    public int GridSize
    {
        get => this._gridSize;
        set => this._gridSize = value;
    }

    public virtual bool InDesignMode
    {
        get => this._inDesignMode;
        set => this._inDesignMode = value;
    }

    /// <summary>
    /// When the panel is in ghost mode it will not draw any content inside it.
    /// </summary>
    public bool GhostMode
    {
        get => this._ghostMode;
        set
        {
            this._ghostMode = value;

            // Turning ghost mode off makes every child visible again, including children that were
            // hidden before it was turned on.
            foreach (Control control in this.Controls)
                control.Visible = !value;

            foreach (var resizeButton in this._buttons.Values)
            {
                if (resizeButton != null)
                    resizeButton.Visible = !value;
            }

            if (this.moveButton != null)
                this.moveButton.Visible = !value;
        }
    }

    /// <summary>
    /// Drags the top-left corner: the delta moves the location and is subtracted from the size, so
    /// the right and bottom edges stay put. The delta is first limited so the width and height stay
    /// within MinimumSize and MaximumSize; an empty MaximumSize means no upper bound.
    /// </summary>
    public void UpdateSizeAndLocation(Point deltaMouseMove)
    {
        if (!this._inDesignMode)
            return;

        // check if width is too large
        if (!this.MaximumSize.IsEmpty && this.Width - deltaMouseMove.X > this.MaximumSize.Width)
            deltaMouseMove.X = -(this.MaximumSize.Width - this.Width);
        else if (this.Width - deltaMouseMove.X < this.MinimumSize.Width)
            deltaMouseMove.X = -(this.MinimumSize.Width - this.Width);

        // check if height is too large
        if (!this.MaximumSize.IsEmpty && this.Height - deltaMouseMove.Y > this.MaximumSize.Height)
            deltaMouseMove.Y = -(this.MaximumSize.Height - this.Height);
        else if (this.Height - deltaMouseMove.Y < this.MinimumSize.Height)
            deltaMouseMove.Y = -(this.MinimumSize.Height - this.Height);

        // The corner snaps to the grid, with ties going to the even multiple. With GridSize 5, X
        // 12 and delta 4, 16/5 = 3.2 rounds to 3, giving X 15. With GridSize 10, 25 rounds to 20
        // and 35 rounds to 40.
        int newXCoordinate = (int)Math.Round((this.Location.X + deltaMouseMove.X) / (double)this.GridSize, MidpointRounding.ToEven) * this.GridSize;
        int newYCoordinate = (int)Math.Round((this.Location.Y + deltaMouseMove.Y) / (double)this.GridSize, MidpointRounding.ToEven) * this.GridSize;
        var newLocation = new Point(newXCoordinate, newYCoordinate);

        // The corner is clamped to the parent's origin. The size below is computed from the
        // clamped corner, so the panel grows instead of sliding past the edge.
        if (newLocation.X < 0)
            newLocation.X = 0;
        if (newLocation.Y < 0)
            newLocation.Y = 0;

        // Each dimension is the old far edge minus the new corner. Continuing the example with
        // Left 12 and Width 30, the right edge 42 minus X 15 gives a width of 27.
        var newSize = new Size(this.Left + this.Width - newLocation.X, this.Top + this.Height - newLocation.Y);

        // Size and Location are set inside one suspended layout pass, and then the sibling handles
        // are realigned to the new bounds.
        this.SuspendLayout();
        this.Size = newSize;
        this.Location = newLocation;
        this.ResumeLayout(performLayout: true);
        this.UpdateSelectionLocation();
    }

    /// <summary>
    /// Moves without snapping or bounds checks, so the caller supplies the final location.
    /// </summary>
    public void UpdateLocation(Point newLocation)
    {
        if (!this._inDesignMode)
            return;

        this.Location = newLocation;
        this.UpdateSelectionLocation();
    }

    /// <summary>
    /// Increase or decrease the Width or Height of the current selected panel.
    /// </summary>
    /// <param name="mouseMove">
    /// <see cref="Point"/> containing the movement of the mouse.
    /// </param>
    /// <param name="followGrid">
    /// Whether the <see cref="DesignablePanel"/> should follow the grid or not.
    /// </param>
    /// <returns>
    /// return whether size is updated or not.
    /// </returns>
    public bool UpdateSize(Point mouseMove, bool followGrid)
    {
        var isSizeUpdated = false;

        if (this._inDesignMode)
        {
            // Kept to decide the return value and whether Sizing fires.
            var currentSize = this.Size;
            int newWidth = this.Width + mouseMove.X;
            if (followGrid)
                newWidth = (int)Math.Round((this.Width + (double)mouseMove.X) / this.GridSize, MidpointRounding.ToEven) * this.GridSize;

            int newHeight = this.Height + mouseMove.Y;
            if (followGrid)
                newHeight = (int)Math.Round((this.Height + (double)mouseMove.Y) / this.GridSize, MidpointRounding.ToEven) * this.GridSize;

            // The clamps run in this order: parent bounds, then minimum, then maximum, so the
            // minimum wins. With parent width 100, Left 95 and minimum 10, the width drops to 5
            // and then goes back to 10.
            var panelSize = new Size(newWidth, newHeight);

            // don't let it grow bigger than the parent container
            if (panelSize.Width + this.Left > this.Parent.ClientRectangle.Width)
                panelSize.Width = this.Parent.ClientRectangle.Width - this.Left;
            if (panelSize.Height + this.Top > this.Parent.ClientRectangle.Height)
                panelSize.Height = this.Parent.ClientRectangle.Height - this.Top;

            // stop the panel from becoming smaller than the
            // minimum size
            if (panelSize.Width < this.MinimumSize.Width)
                panelSize.Width = this.MinimumSize.Width;
            else if (!this.MaximumSize.IsEmpty && panelSize.Width > this.MaximumSize.Width)
                panelSize.Width = this.MaximumSize.Width;

            // stop the panel from becoming smaller than the
            // minimum size
            if (panelSize.Height < this.MinimumSize.Height)
                panelSize.Height = this.MinimumSize.Height;
            else if (!this.MaximumSize.IsEmpty && panelSize.Height > this.MaximumSize.Height)
                panelSize.Height = this.MaximumSize.Height;

            // set the new panel size
            this.Size = panelSize;

            this.UpdateSelectionLocation();

            // The comparison happens after clamping, so a drag that the limits fully absorb
            // returns false and raises no Sizing.
            isSizeUpdated = panelSize != currentSize;
            if (isSizeUpdated && this.Sizing != null)
            {
                this.Sizing(this, EventArgs.Empty);
            }
        }

        return isSizeUpdated;
    }

    /// <summary>
    /// The handles live in the parent's Controls, not in this panel, so they don't follow it by
    /// themselves; each move or resize path here calls this method to re-place them.
    /// </summary>
    public void UpdateSelectionLocation()
    {
        foreach (var resizeButton in this._buttons.Values)
        {
            if (resizeButton != null)
                resizeButton.UpdateLocation();
        }

        if (this.moveButton != null)
            this.moveButton.UpdateLocation();
    }

    /// <summary>
    /// This hides Control.BringToFront, so only calls made through a DesignablePanel reference also
    /// lift the handles above the panel in z-order.
    /// </summary>
    public new void BringToFront()
    {
        base.BringToFront();
        this.DrawResizeButtons();
    }

    public void DisableAnchor()
    {
        // Saves the current anchor for EnableAnchor. Calling this twice saves None and loses the
        // first value. EnableAnchor without a prior call sets the default, AnchorStyles.None.
        this._previewAnchorStyles = this.Anchor;
        this.Anchor = AnchorStyles.None;
    }

    public void EnableAnchor()
    {
        this.Anchor = this._previewAnchorStyles;
    }

    protected virtual void OnMoveButtonMouseUp(object sender, MouseEventArgs e)
    {
        // Re-raises with this panel as sender instead of the handle, so subscribers learn which
        // panel was dragged.
        if (this.MoveButtonMouseUp != null)
            this.MoveButtonMouseUp(this, e);
    }

    protected virtual void OnMoveButtonMouseDown(object sender, MouseEventArgs e)
    {
        if (this.MoveButtonMouseDown != null)
            this.MoveButtonMouseDown(this, e);
    }

    protected virtual void OnMoveButtonMouseMove(object sender, MouseEventArgs e)
    {
        if (this.MoveButtonMouseMove != null)
            this.MoveButtonMouseMove(this, e);
    }

    /// <summary>
    /// Sets the design flag first, because the OnClick override ignores clicks outside design mode.
    /// </summary>
    protected void OnClick(EventArgs e, bool onDesignMode)
    {
        this.InDesignMode = onDesignMode;
        this.OnClick(e);
    }

    /// <summary>
    /// RightClick is raised and focus taken only when onDesignMode is true; otherwise the flag is
    /// cleared and nothing else happens.
    /// </summary>
    protected void OnRightClick(EventArgs e, bool onDesignMode)
    {
        this.InDesignMode = onDesignMode;
        if (this.InDesignMode)
        {
            this.RightClick?.Invoke(this, EventArgs.Empty);
            this.Focus();
        }
    }

    /// <summary>
    /// Outside design mode the base Click event is not raised at all, so Click subscribers hear
    /// only design-mode clicks.
    /// </summary>
    protected override void OnClick(EventArgs e)
    {
        if (this.InDesignMode)
        {
            this.Invalidate();
            base.OnClick(e);
            this.Focus();
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (this.GhostMode)
        {
            var graphics = e.Graphics;
            var backgroundRect = new Rectangle(0, 0, this.Width, this.Height);
            // An alpha-50 fill with an alpha-128 border marks the panel's bounds while its
            // children are hidden.
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(50, 128, 128, 255)), backgroundRect);

            // The rectangle is one pixel smaller because DrawRectangle covers width plus one
            // pixels; at full size the right and bottom border would fall outside the panel.
            var borderRect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            Pen pen = new(new SolidBrush(Color.FromArgb(128, 0, 0, 128)));
            graphics.DrawRectangle(pen, borderRect);
        }
        else
        {
            // Normal painting, including the background, is skipped entirely in ghost mode.
            base.OnPaint(e);
        }
    }

    protected override void OnResize(EventArgs eventargs)
    {
        base.OnResize(eventargs);
        // Refresh repaints at once rather than waiting for the next paint message, so the panel
        // follows the drag.
        if (this._inDesignMode)
            this.Refresh();
    }

    protected override void OnMove(EventArgs e)
    {
        base.OnMove(e);
        if (this._inDesignMode)
            this.Refresh();
    }

    protected override void Dispose(bool disposing)
    {
        // The handles belong to the parent's Controls, so they are removed and disposed here;
        // disposing the panel alone would leave them on the parent.
        if (disposing)
            this.DrawResizeButtons(false);

        if (disposing && (this.components != null))
            this.components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Raises every resize handle and then the move handle above the panel in the parent's z-order,
    /// so the move handle ends on top.
    /// </summary>
    private void DrawResizeButtons()
    {
        foreach (var resizeButton in this._buttons.Values)
            resizeButton.BringToFront();

        if (this.moveButton != null)
            this.moveButton.BringToFront();
    }

    private void DrawResizeButtons(bool value)
    {
        // Handles are kept only while the panel is selected and resizing is allowed. Deselecting,
        // or selecting while CanResize is None, takes the teardown branch, which removes the move
        // handle too.
        bool validValueToInsert = value && this.CanResize != ResizePossibility.None;
        if (!validValueToInsert)
        {
            // dispose move button
            if (this.moveButton != null)
            {
                this.moveButton.MouseMove -= this.MoveButtonMouseMove;
                this.moveButton.MouseDown -= this.MoveButtonMouseDown;
                this.moveButton.MouseUp -= this.MoveButtonMouseUp;
                if (this.moveButton.Parent != null && this.moveButton.Parent.Controls.Contains(this.moveButton))
                    this.moveButton.Parent.Controls.Remove(this.moveButton);

                this.moveButton.Dispose();
                this.moveButton = null;
            }

            // dispose resize buttons
            foreach (var resizeButton in this._buttons.Values)
            {
                resizeButton.MouseDown -= this.MoveButtonMouseDown;
                resizeButton.MouseUp -= this.MoveButtonMouseUp;
                if (resizeButton.Parent != null && resizeButton.Parent.Controls.Contains(resizeButton))
                    resizeButton.Parent.Controls.Remove(resizeButton);

                resizeButton.Dispose();
            }

            // Cleared so that the ContainsKey checks recreate all eight handles on the next
            // selection.
            this._buttons.Clear();
        }
        else
        {
            // drawn move button
            if (this.Parent != null)
            {
                // Handles are built only while a parent exists, because they are added to the
                // parent's Controls. Selecting the panel before it is placed creates none until
                // Selected is set again.
                if (this.moveButton == null)
                {
                    this.moveButton = new MoveButton(this);
                    this.moveButton.MouseUp += this.OnMoveButtonMouseUp;
                    this.moveButton.MouseDown += this.OnMoveButtonMouseDown;
                    this.moveButton.MouseMove += this.OnMoveButtonMouseMove;
                    this.Parent.Controls.Add(this.moveButton);
                }

                // drawn resize buttons
                if (!this._buttons.ContainsKey(ResizeButtonPosition.TopLeft))
                {
                    // Each of the eight positions gets one handle. The handle is constructed with
                    // this panel, wired to the shared down and up forwarders, and added to the
                    // parent.
                    var btnTopLeft = new ResizeButton(ResizeButtonPosition.TopLeft, this);
                    this._buttons.Add(ResizeButtonPosition.TopLeft, btnTopLeft);
                    btnTopLeft.MouseDown += this.OnMoveButtonMouseDown;
                    btnTopLeft.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnTopLeft);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.BottomLeft))
                {
                    var btnBottomLeft = new ResizeButton(ResizeButtonPosition.BottomLeft, this);
                    this._buttons.Add(ResizeButtonPosition.BottomLeft, btnBottomLeft);
                    btnBottomLeft.MouseDown += this.OnMoveButtonMouseDown;
                    btnBottomLeft.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnBottomLeft);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.BottomRight))
                {
                    var btnBottomRight = new ResizeButton(ResizeButtonPosition.BottomRight, this);
                    this._buttons.Add(ResizeButtonPosition.BottomRight, btnBottomRight);
                    btnBottomRight.MouseDown += this.OnMoveButtonMouseDown;
                    btnBottomRight.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnBottomRight);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.TopRight))
                {
                    var btnTopRight = new ResizeButton(ResizeButtonPosition.TopRight, this);
                    this._buttons.Add(ResizeButtonPosition.TopRight, btnTopRight);
                    btnTopRight.MouseDown += this.OnMoveButtonMouseDown;
                    btnTopRight.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnTopRight);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.MiddleLeft))
                {
                    var btnMiddleLeft = new ResizeButton(ResizeButtonPosition.MiddleLeft, this);
                    this._buttons.Add(ResizeButtonPosition.MiddleLeft, btnMiddleLeft);
                    btnMiddleLeft.MouseDown += this.OnMoveButtonMouseDown;
                    btnMiddleLeft.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnMiddleLeft);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.MiddleRight))
                {
                    var btnMiddleRight = new ResizeButton(ResizeButtonPosition.MiddleRight, this);
                    this._buttons.Add(ResizeButtonPosition.MiddleRight, btnMiddleRight);
                    btnMiddleRight.MouseDown += this.OnMoveButtonMouseDown;
                    btnMiddleRight.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnMiddleRight);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.BottomCenter))
                {
                    var btnBottomCenter = new ResizeButton(ResizeButtonPosition.BottomCenter, this);
                    this._buttons.Add(ResizeButtonPosition.BottomCenter, btnBottomCenter);
                    btnBottomCenter.MouseDown += this.OnMoveButtonMouseDown;
                    btnBottomCenter.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnBottomCenter);
                }

                if (!this._buttons.ContainsKey(ResizeButtonPosition.TopCenter))
                {
                    var btnTopCenter = new ResizeButton(ResizeButtonPosition.TopCenter, this);
                    this._buttons.Add(ResizeButtonPosition.TopCenter, btnTopCenter);
                    btnTopCenter.MouseDown += this.OnMoveButtonMouseDown;
                    btnTopCenter.MouseUp += this.OnMoveButtonMouseUp;
                    this.Parent.Controls.Add(btnTopCenter);
                }
            }

            // validValueToInsert is always true in this branch, so the handles are shown.
            if (this.moveButton != null)
                this.moveButton.ShowControl(validValueToInsert);

            foreach (var resizeButton in this._buttons.Values)
            {
                if (resizeButton != null)
                    resizeButton.ShowControl(validValueToInsert);
            }

            // Lifts all handles above the panel after they have been added.
            this.DrawResizeButtons();
        }

        this.Invalidate();
    }

    /// <summary>
    /// Creates the container that Dispose releases.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
}
