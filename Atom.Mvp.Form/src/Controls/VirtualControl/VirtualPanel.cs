/*
 * A DevExpress panel that hosts two kinds of children: ordinary WinForms controls in Controls, and
 * windowless virtual controls kept in its own list, which it paints, hit-tests and feeds mouse,
 * click and key input to. When flagged virtual, resize, move, scroll and add events restart a
 * short timer. Its tick shows or hides each child container by whether it lies near the visible
 * area of the outermost enclosing panel. Adding, removing or clearing children recomputes the
 * scroll extent and, with AutoSize, the panel size, unless the counted SuspendLayout/ResumeLayout
 * pair defers it until the final resume.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls.VirtualControl
{
    /// <summary>
    /// Implements both the container and the control interfaces, so one panel can be a virtual
    /// child of another and the two nest.
    /// </summary>
    public class VirtualPanel : DevExpress.XtraEditors.PanelControl, IVirtualContainer, IVirtualControl
    {
        public VirtualPanel()
        {
            virtualControls = new List<IVirtualControl>();
            // Opaque together with AllPaintingInWmPaint and UserPaint skips the separate
            // background erase, which is why DoPaint fills the clip rectangle itself.
            this.SetStyle(ControlStyles.Selectable, true);
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.UserMouse, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.Resize += new EventHandler(VirtualPanel_Resize);
            this.VisibleChanged += VirtualPanel_VisibleChanged;
            this.LocationChanged += VirtualPanel_LocationChanged;
            this.MouseWheel += VirtualPanel_MouseWheel;
            this.ControlAdded += VirtualPanel_ControlAdded;
            // This is a WinForms timer, so Tick runs on the UI thread. It starts disabled, and
            // SetVisibleControls sets its interval before every start.
            visibilityTimer = new Timer() { Enabled = false, Interval = 20 };
            visibilityTimer.Tick += VisibilityTimer_Tick;
            // WinForms' own auto-sizing stays off. The AutoSize override keeps its own flag, and
            // VirtualPanel_Resize sizes the panel instead.
            base.AutoSize = false;
            base.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.AlwaysScrollActiveControlIntoView = false;
        }

        /// <summary>
        /// Windowless children, never part of Controls. List order matters: DoPaint draws them
        /// last-to-first and hit-testing returns the first match, so earlier entries sit on top.
        /// </summary>
        readonly List<IVirtualControl> virtualControls;

        /// <summary>
        /// Nesting depth of the counted SuspendLayout. While it is above zero, AddControl and
        /// RemoveControl skip resizing and visibility ticks wait 500 ms.
        /// </summary>
        private int suspendLayoutCount = 0;
        /// <summary>
        /// Set while DestroyHandle runs, so any SetVisibleControls call made during handle
        /// destruction returns at once instead of re-arming the timer.
        /// </summary>
        private bool suspendVisibilityUpdate = false;
        private Timer visibilityTimer;
        /// <summary>
        /// True while a tick walks the children. Requests made meanwhile schedule the next tick at
        /// 100 ms, and a tick that finds it set reschedules itself.
        /// </summary>
        private bool updateVisibilityHardly = false;
        /// <summary>
        /// Once set by Dispose, SetVisibleControls returns early, so the disposed timer is not
        /// restarted.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// Off by default. While off, the IsReallyVisible setter, SetVisibleControls and the
        /// ControlAdded handler do nothing.
        /// </summary>
        private bool isVirtual = false;

        /// <summary>
        /// Виртуальный контрол может прятаться будучи не видимым родителем, что повышает скорость работы.
        /// Но в этом случае "не видимый" контрол не вызывает события родителя VisibleChanged.
        /// Для этой цели добавлено событие ReallyVisibleChanged.
        /// </summary>
        public event EventHandler ReallyVisibleChanged;

        /// <summary>
        /// These explicit interface members forward to the inherited control members, so a panel
        /// nested as a virtual child reports its real window geometry, visibility and focus.
        /// </summary>
        bool IVirtualControl.Visible { get => base.Visible; set => base.Visible = value; }
        Point IVirtualControl.Location { get => base.Location; set => base.Location = value; }
        int IVirtualControl.Width { get => base.Width; }
        int IVirtualControl.Height { get => base.Height; }
        BorderStyle IVirtualControl.BorderStyle { get => ((Panel)this).BorderStyle; set => ((Panel)this).BorderStyle = value; }
        public bool IsVirtual { get => isVirtual; set => isVirtual = value; }
        int IVirtualControl.TabIndex { get => base.TabIndex; set => base.TabIndex = value; }
        Size IVirtualControl.Size { get => base.Size; set => base.Size = value; }
        bool IVirtualControl.CanFocus { get => base.CanFocus; }
        bool IVirtualControl.Focus() => base.Focus();
        Point IVirtualContainer.PointToScreen(Point point) => base.PointToScreen(point);
        /// <summary>
        /// AutoScrollPosition is zero or negative when scrolled, so adding it turns a virtual
        /// child's location into client coordinates and subtracting it does the reverse. Example:
        /// scrolled down 50 px gives Y = -50, so a child at Y 120 is drawn at client Y 70.
        /// </summary>
        public Point ScrollPosition => this.AutoScrollPosition;
        /// <summary>
        /// Returns the live list. Entries added or removed through it skip the invalidation and
        /// resizing done by AddControl and RemoveControl.
        /// </summary>
        public List<IVirtualControl> VirtualControls => virtualControls;

        private bool isAutoSize = false;
        public override bool AutoSize
        {
            get => isAutoSize;
            set
            {
                // Only a real change triggers a full size recomputation.
                if (isAutoSize != value)
                {
                    isAutoSize = value;
                    this.VirtualPanel_Resize(null);
                }
            }
        }

        /// <summary>
        /// Обработка необходимости скрытия контрола не видимого родителя.
        /// Без этой обработки высока вероятность конфликта открытия диалогов 
        /// с установкой фокуса.
        /// </summary>
        public bool IsReallyVisible
        {
            // Reads false for a panel hidden by destroying its handle, even though Visible still
            // reads true.
            get => base.Visible && IsHandleCreated;
            set
            {
                // Ignored unless the panel is virtual and the value differs from the current
                // state.
                if (isVirtual && value != IsReallyVisible)
                {
                    if (value)
                    {
                        // Hidden only by handle loss: recreate the handle. Otherwise Visible
                        // itself was false and is turned on.
                        if (base.Visible && !IsHandleCreated)
                        {
                            CreateHandle();
                        }
                        else
                        {
                            base.Visible = value;
                        }
                    }
                    else if (IsHandleCreated && !ContainsFocus)
                    {
                        try
                        {
                            suspendVisibilityUpdate = true;
                            DestroyHandle();
                        }
                        finally
                        {
                            suspendVisibilityUpdate = false;
                        }
                    }
                    // Raised whichever branch ran, including when hiding was skipped because of
                    // focus.
                    OnReallyVisibleChanged();
                }
            }
        }

        private ContentAlignment textAlign;
        public ContentAlignment TextAlign
        {
            get => textAlign;
            set => textAlign = value;
        }

        public IVirtualContainer VirtualParent
        {
            // Null when the parent is not a container, such as a form.
            get => Parent as IVirtualContainer;
            set
            {
                // Only a Control can become Parent. Null or a non-control container leaves Parent
                // unchanged.
                if (value is Control c)
                {
                    Parent = c;
                }
            }
        }

        public void DoPaint(Graphics graphics, Rectangle clipRectangle)
        {
            // Fills the whole clip first, because the opaque style leaves no erased background.
            graphics.FillRectangle(new SolidBrush(BackColor), clipRectangle);
            Rectangle virtualControlRectangle = new Rectangle(0, 0, 0, 0);
            foreach (IVirtualControl vc in virtualControls.Reverse<IVirtualControl>())
            {
                virtualControlRectangle.Location = new Point(vc.Location.X + ScrollPosition.X, vc.Location.Y + ScrollPosition.Y);
                virtualControlRectangle.Size = vc.Size;
                // Each child gets the overlap of the clip and its client-space bounds. A child
                // outside the clip is still called, with Rectangle.Empty.
                if (vc.IsReallyVisible)
                {
                    Rectangle r = Rectangle.Intersect(clipRectangle, virtualControlRectangle);
                    vc.DoPaint(graphics, r);
                }
            }
        }

        /// <summary>
        /// These entry points let an enclosing container forward input, which then passes through
        /// this panel's overrides and on to its own virtual children.
        /// </summary>
        public void DoClick()
        {
            OnClick(EventArgs.Empty);
        }
        public void DoDoubleClick()
        {
            OnDoubleClick(EventArgs.Empty);
        }
        public void DoMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        public void DoMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }
        public void DoMouseMove(MouseEventArgs e)
        {
            OnMouseMove(e);
        }
        public void DoKeyPress(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }
        public void UnFocus()
        {
            // Clears focus across the whole tree of nested panels, not only this one.
            UnFocusAll();
        }

        /// <summary>
        /// Debounces visibility updates: each call restarts the timer, so a burst of events yields
        /// one tick after the last. Example: ten scroll steps 5 ms apart with no suspension end in
        /// one tick 20 ms after the last step. The parent argument is not read.
        /// </summary>
        public void SetVisibleControls(Control parent)
        {
            if (!isVirtual || suspendVisibilityUpdate || isDisposed)
            {
                return;
            }
            visibilityTimer.Stop();
            visibilityTimer.Interval = suspendLayoutCount > 0 ? 500 : (updateVisibilityHardly ? 100 : 20);
            visibilityTimer.Start();
        }

        public void AddControl(object control)
        {
            if (control is IVirtualControl vc)
            {
                // For a Control, this sets Parent before the add below.
                vc.VirtualParent = this;
            }
            if (control is Control c)
            {
                // Adding to Controls raises ControlAdded, which hooks GotFocus and may set the
                // child's visibility at once.
                Controls.Add(c);
            }
            else if (control is IVirtualControl vcontrol)
            {
                virtualControls.Add(vcontrol);
                // Invalidates the child's unscrolled bounds.
                this.Invalidate(new Rectangle(vcontrol.Location, vcontrol.Size), true);
            }
            if (suspendLayoutCount == 0)
            {
                // Incremental resize with this child can only grow the scroll extent and size.
                VirtualPanel_Resize(control);
            }
        }

        public void RemoveControl(object control)
        {
            if (control is IVirtualControl vc)
            {
                vc.VirtualParent = null;
            }
            if (control is Control c)
            {
                Controls.Remove(c);
            }
            else if (control is IVirtualControl vcontrol)
            {
                virtualControls.Remove(vcontrol);
                this.Invalidate(new Rectangle(vcontrol.Location, vcontrol.Size), true);
            }
            if (suspendLayoutCount == 0)
            {
                // Removal can only shrink the extent, so a full recomputation is used instead of
                // the incremental one.
                VirtualPanel_Resize(null);
            }
        }

        public void ClearControls()
        {
            // Uses the counted override, so the ResumeLayout below also runs a full recomputation
            // when the count returns to zero.
            this.SuspendLayout();
            try
            {
                virtualControls.Clear();
                Controls.Clear();
                if (isAutoSize)
                {
                    // Resetting to empty lets the recomputation shrink the panel even in GrowOnly
                    // mode.
                    this.Size = Size.Empty;
                }
                Invalidate();
            }
            finally
            {
                this.ResumeLayout(false);
            }
            if (suspendLayoutCount == 0)
            {
                VirtualPanel_Resize(null);
            }
        }

        public void InvalidateVirtualControl(IVirtualControl virtualControl)
        {
            // Adds ScrollPosition to convert the virtual location to client coordinates. True also
            // invalidates overlapping child windows.
            Invalidate(new Rectangle(
                virtualControl.Location.X + ScrollPosition.X,
                virtualControl.Location.Y + ScrollPosition.Y,
                virtualControl.Width,
                virtualControl.Height),
                true);
        }

        /// <summary>
        /// Метод вычисляет требуемые размер, например, AutoSize.
        /// </summary>
        /// <param name="isGrowOnly">Только увеличивать размер.</param>
        public Size GetMaxSize(bool isGrowOnly)
        {
            // Unlike GetScrollSize, this counts every child, visible or not and docked or not.
            // Nested containers contribute their own required size rather than their current one.
            // Example: a real child at Left 10 needing 200 px wide and a virtual child at X 250,
            // width 30, give a width of 280. With isGrowOnly, the current size is the floor.
            if (!AutoSize)
            {
                return Size;
            }
            Size s = isGrowOnly ? Size : Size.Empty;
            Size vs;
            foreach (Control c in Controls)
            {
                vs = c.Size;
                if (c is IVirtualContainer ivp)
                {
                    vs = ivp.GetMaxSize(isGrowOnly);
                }
                if (c.Left + vs.Width > s.Width)
                {
                    s.Width = c.Left + vs.Width;
                }
                if (c.Top + vs.Height > s.Height)
                {
                    s.Height = c.Top + vs.Height;
                }
            }
            Size vcs;
            foreach (IVirtualControl vc in virtualControls)
            {
                vcs = vc.Size;
                if (vc is IVirtualContainer ivp)
                {
                    vcs = ivp.GetMaxSize(isGrowOnly);
                }
                if (vc.Location.X + vcs.Width > s.Width)
                {
                    s.Width = vc.Location.X + vcs.Width;
                }
                if (vc.Location.Y + vcs.Height > s.Height)
                {
                    s.Height = vc.Location.Y + vcs.Height;
                }
            }
            return s;
        }

        public void SetFocusOnNextControl(object current, bool isBack)
        {
            List<Tuple<long, object>> allControls = new List<Tuple<long, object>>();
            foreach (Control control in Controls)
            {
                if (control.CanFocus)
                {
                    // Key = TabIndex·10^8 + Y·10^4 + X, so tab index decides first, then row, then
                    // column. Example: TabIndex 2, Top 30, Left 15 gives 200300015. The order
                    // holds while coordinates stay below 10000.
                    allControls.Add(new Tuple<long, object>(control.TabIndex * 100000000L + control.Top * 10000L + control.Left, control));
                }
            }
            foreach (IVirtualControl virtualControl in virtualControls)
            {
                if (virtualControl.CanFocus)
                {
                    allControls.Add(new Tuple<long, object>(virtualControl.TabIndex * 100000000L + virtualControl.Location.Y * 10000L + virtualControl.Location.X, virtualControl));
                }
            }
            // Stays 0 when current is null or neither kind. With null, the first control in order
            // is taken, or the last when going back.
            long currentKey = 0;
            if (current is Control cc)
            {
                currentKey = cc.TabIndex * 100000000L + cc.Top * 10000L + cc.Left;
            }
            else if (current is IVirtualControl vc)
            {
                currentKey = vc.TabIndex * 100000000L + vc.Location.Y * 10000L + vc.Location.X;
            }

            object toFocus = null;
            if (isBack)
            {
                foreach (Tuple<long, object> cont in allControls.OrderByDescending(l => l.Item1))
                {
                    // Comparisons are strict, so a control whose key equals the current one is
                    // never chosen.
                    if (current == null || (cont.Item2 != current && cont.Item1 < currentKey))
                    {
                        if (!(cont.Item2 is Control cx && cx.CanFocus) && !(cont.Item2 is IVirtualControl vx && vx.CanFocus))
                        {
                            continue;
                        }
                        toFocus = cont.Item2;
                        break;
                    }
                }
            }
            else
            {
                foreach (Tuple<long, object> cont in allControls.OrderBy(l => l.Item1))
                {
                    if (current == null || (cont.Item2 != current && cont.Item1 > currentKey))
                    {
                        if (!(cont.Item2 is Control cx && cx.CanFocus) && !(cont.Item2 is IVirtualControl vx && vx.CanFocus))
                        {
                            continue;
                        }
                        toFocus = cont.Item2;
                        break;
                    }
                }
            }
            // All focus is cleared before the new target is focused, so only one control shows
            // focus.
            UnFocusAll();
            if (toFocus is IVirtualContainer vContainer)
            {
                // Entering a nested container focuses its first child, or its last when going
                // back.
                vContainer.SetFocusOnNextControl(null, isBack);
                return;
            }
            else if (toFocus is IVirtualControl vControl)
            {
                bool focused = vControl.Focus();
                if (focused)
                {
                    if (vControl is VirtualCheckBox)
                    {
                        Task.Run(() => Invoke(new Func<bool>(Focus)));
                    }
                }
            }
            else if (toFocus is Control control)
            {
                control.Focus();
            }
            else if (VirtualParent is IVirtualContainer vc)
            {
                vc.SetFocusOnNextControl(this, isBack);
            }
        }

        /// <summary>
        /// Takes a screen point. A plain real child is returned directly. With no real child there,
        /// the virtual list is searched. Containers found either way are asked recursively.
        /// </summary>
        public object GetControlAtPoint(Point point)
        {
            Point pt = PointToClient(point);
            Control ctrl = GetChildAtPoint(pt);
            if (ctrl != null && !(ctrl is IVirtualContainer))
            {
                return ctrl;
            }
            if (ctrl == null)
            {
                IVirtualControl vctrl = GetVirtualControlAtPoint(point);
                if (vctrl is IVirtualContainer vc)
                {
                    return vc.GetControlAtPoint(point);
                }
                return vctrl;
            }
            if (ctrl is IVirtualContainer v)
            {
                return v.GetControlAtPoint(point);
            }
            return null;
        }

        public float GetVirtualContainerDpiCorrection()
        {
            return ControlHelper.GetDpiCorrection(this);
        }
        
        /// <summary>
        /// Hides the base method rather than overriding it. Calls made through a Control-typed
        /// reference bypass the counter, and each call here needs a matching ResumeLayout.
        /// </summary>
        public void SuspendLayout()
        {
            suspendLayoutCount++;
            base.SuspendLayout();
        }
        public void ResumeLayout()
        {
            ResumeLayout(true);
        }
        public void ResumeLayout(bool performLayout)
        {
            // The count never goes below zero. Reaching zero runs a full size recomputation.
            if (suspendLayoutCount > 0)
            {
                suspendLayoutCount--;
            }
            base.ResumeLayout(performLayout);
            if (suspendLayoutCount == 0)
            {
                VirtualPanel_Resize(null);
            }
        }
        /// <summary>
        /// Recomputes the size even while the layout count is above zero.
        /// </summary>
        public new void PerformLayout()
        {
            base.PerformLayout();
            VirtualPanel_Resize(null);
        }

        protected override void Dispose(bool disposing)
        {
            // Setting the flag first stops SetVisibleControls from touching the timer, which is
            // disposed next.
            isDisposed = true;
            visibilityTimer.Stop();
            visibilityTimer.Tick -= VisibilityTimer_Tick;
            visibilityTimer.Dispose();
            Resize -= VirtualPanel_Resize;
            this.VisibleChanged -= VirtualPanel_VisibleChanged;
            this.LocationChanged -= VirtualPanel_LocationChanged;
            this.MouseWheel -= VirtualPanel_MouseWheel;
            this.ControlAdded -= VirtualPanel_ControlAdded;
            try
            {
                if (!InvokeRequired)
                {
                    Font = null; // Фикс возможного нарушения доступа защищенной памяти
                }
            }
            catch { }
            // Increments the layout count, so clearing children does not run the resize path.
            SuspendLayout();
            try
            {
                virtualControls.Clear();
                Controls.Clear();
            }
            catch{}
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Base painting runs first. DoPaint then fills the clip and draws virtual children
            // over it.
            DoPaint(e.Graphics, e.ClipRectangle);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Recomputes when the handle is created or recreated, including when IsReallyVisible
            // brings the panel back.
            VirtualPanel_Resize(null);
        }
        protected override void OnClick(EventArgs e)
        {
            UnFocusAll();
            // Click carries no coordinates, so the current mouse position is hit-tested. A hit
            // virtual child consumes the click and the panel's own Click is not raised.
            IVirtualControl vc = GetVirtualControlOnMousePosition();
            if (vc != null)
            {
                vc.DoClick();
                return;
            }
            base.OnClick(e);
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            IVirtualControl vc = GetVirtualControlOnMousePosition();
            if (vc != null)
            {
                vc.DoDoubleClick();
                return;
            }
            base.OnDoubleClick(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            UnFocusAll();
            // Focusing the panel routes later key presses to OnKeyPress, which forwards them to
            // the focused virtual child.
            Focus();
            // The hit test uses virtual coordinates, but the child receives the original event
            // with client coordinates.
            IVirtualControl vc = GetVirtualControlAtPoint(e.X - this.ScrollPosition.X, e.Y - this.ScrollPosition.Y);
            if (vc != null)
            {
                vc.DoMouseDown(e);
                return;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            IVirtualControl vc = GetVirtualControlAtPoint(e.X - this.ScrollPosition.X, e.Y - this.ScrollPosition.Y);
            if (vc != null)
            {
                vc.DoMouseUp(e);
                return;
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            IVirtualControl vc = GetVirtualControlAtPoint(e.X - this.ScrollPosition.X, e.Y - this.ScrollPosition.Y);
            if (vc != null)
            {
                vc.DoMouseMove(e);
                return;
            }
            base.OnMouseMove(e);
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape)
            {
                // Marks Tab and Escape as input keys so they reach this panel's key handling
                // instead of dialog navigation.
                e.IsInputKey = true;
            }
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The first focused virtual child in list order takes the key.
            IVirtualControl vc = GetFocusedVirtualControl();
            if (vc != null)
            {
                vc.DoKeyPress(e);
                return;
            }
            base.OnKeyPress(e);
        }
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Focus landing on a real child clears virtual focus. The handler is removed again in
            // OnControlRemoved.
            e.Control.GotFocus += Control_GotFocus;
            base.OnControlAdded(e);
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            e.Control.GotFocus -= Control_GotFocus;
            base.OnControlRemoved(e);
        }

        protected void OnReallyVisibleChanged()
        {
            if (ReallyVisibleChanged != null)
            {
                ReallyVisibleChanged(this, EventArgs.Empty);
            }
        }
        protected void UnFocusAll()
        {
            // A panel with no container parent is already the top of its tree.
            if (VirtualParent == null)
            {
                UnFocusChildren();
                return;
            }
            IVirtualContainer paw = VirtualParent;
            VirtualPanel ap = this;
            // Climbs while parents are panels of this type, stopping at the first other container.
            // Focus is then cleared from that outermost panel down.
            while (paw != null)
            {
                if (paw is VirtualPanel apa)
                {
                    ap = apa;
                    paw = ap.VirtualParent;
                }
                else
                {
                    break;
                }
            }
            ap.UnFocusChildren();
        }

        protected void UnFocusChildren()
        {
            // Recurses into nested panels. Real children that are also virtual controls are
            // unfocused only when they hold focus.
            foreach (Control c in Controls)
            {
                if (c is VirtualPanel vp)
                {
                    vp.UnFocusChildren();
                }
                else if (c is IVirtualControl vc && c.Focused)
                {
                    vc.UnFocus();
                }
            }
            foreach (IVirtualControl vc in virtualControls)
            {
                if (vc.Focused)
                {
                    vc.UnFocus();
                }
            }
        }

        private void VirtualPanel_Resize(object sender, EventArgs e)
        {
            // Schedules a visibility update, since a size change alters which children are near
            // the visible area.
            SetVisibleControls(this);
            if (AutoScroll)
            {
                Size scrollSize = GetScrollSize();
                if (!AutoScrollMinSize.Equals(scrollSize))
                {
                    AutoScrollMinSize = scrollSize;
                    AdjustFormScrollbars(true);
                }
            }
        }
        private void VirtualPanel_VisibleChanged(object sender, EventArgs e)
        {
            // Only hiding schedules an update.
            if (!Visible)
            {
                SetVisibleControls(this);
            }
        }
        private void VirtualPanel_LocationChanged(object sender, EventArgs e)
        {
            SetVisibleControls(this);
        }
        private void VirtualPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            SetVisibleControls(this);
            // Scrolling moves children relative to the screen. CloseDropDown is called on every
            // VirtualComboBox in the list.
            foreach (IVirtualControl vc in virtualControls)
            {
                if (vc is VirtualComboBox vcx)
                {
                    vcx.CloseDropDown();
                }
            }
        }
        private void VirtualPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            if (!isVirtual)
            {
                return;
            }
            // A container child that reaches into positive coordinates gets its visibility set
            // immediately, without waiting for the timer.
            if (e.Control is IVirtualContainer && e.Control.Bottom > 0 && e.Control.Right > 0)
            {
                SetVisibilityControls(e.Control, GetVisibilityBounds(GetRoot(), e.Control));
            }
            SetVisibleControls(this);
        }

        private void VisibilityTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first, so each start yields a single tick.
            visibilityTimer.Stop();
            // Waits while a walk is in progress or layout is suspended, retrying at 100 or 500 ms.
            if (updateVisibilityHardly || suspendLayoutCount > 0)
            {
                visibilityTimer.Interval = updateVisibilityHardly ? 100 : 500;
                visibilityTimer.Start();
                return;
            }
            try
            {
                updateVisibilityHardly = true;
                var root = GetRoot();
                // Suspended so the visibility changes below do not each relayout. The count is
                // zero here, because the check above returned otherwise.
                SuspendLayout();
                foreach (Control control in Controls)
                {
                    if (control.IsDisposed)
                    {
                        continue;
                    }
                    // Only real child controls that are containers are toggled. Plain controls and
                    // the virtual list are left as they are.
                    if (control is IVirtualContainer vp)
                    {
                        if (IsReallyVisible)
                        {
                            SetVisibilityControls(control, GetVisibilityBounds(root, control));
                            // Lets the nested container schedule the same check for its own
                            // children.
                            vp.SetVisibleControls(root);
                        }
                        else
                        {
                            // A panel that is not really visible hides all of its child
                            // containers.
                            SetVisibilityControls(control, false);
                        }
                    }
                }
                ResumeLayout(true);
            }
            catch (Exception)
            {
                // The count was zero on entry, so any nonzero count is this tick's own suspension
                // and is undone.
                if (suspendLayoutCount > 0)
                {
                    ResumeLayout(true);
                }
            }
            finally
            {
                updateVisibilityHardly = false;
            }
        }
        private void SetVisibilityControls(Control control, bool value)
        {
            if (control is IVirtualControl c)
            {
                // Virtual controls go through IsReallyVisible; others toggle Visible.
                c.IsReallyVisible = value;
            }
            else
            {
                control.Visible = value;
            }
        }
        private Control GetRoot()
        {
            Control root = this;
            while (true)
            {
                // Climbs while the parent is a container or a Panel. The result is this panel when
                // neither holds.
                if (root.Parent is IVirtualContainer || root.Parent is Panel)
                {
                    root = root.Parent;
                }
                else break;
            }
            return root;
        }
        private bool GetVisibilityBounds(Control root, Control control)
        {
            if (root != null && root.Visible)
            {
                try
                {
                    // The root's area, widened by 200 px on each side, is compared with the
                    // control in screen coordinates. Example: a root 800×600 with its client
                    // origin at screen (100,100) gives a band from (-100,-100) to (1100,900). A
                    // control starting at screen Y 950 is hidden, while one at 880 stays.
                    Rectangle rect1 = new Rectangle(-200, -200, root.Width + 400, root.Height + 400);
                    Rectangle screenRect1 = root.RectangleToScreen(rect1);
                    Rectangle screenRect2 = control.RectangleToScreen(control.ClientRectangle);
                    return screenRect1.IntersectsWith(screenRect2);
                }
                catch (Exception)
                { }
            }
            // An invisible or missing root, or a failed conversion, means hidden.
            return false;
        }
 
        private void VirtualPanel_Resize(object sender)
        {
            // Nothing to do when neither scrolling nor auto-sizing applies.
            if (!this.AutoScroll && !this.isAutoSize)
            {
                return;
            }
            Size size = Size.Empty;
            if (sender != null)
            {
                // Incremental mode: starts from the current scroll size (measured when AutoScroll
                // is off) and only grows it to take in the given child.
                size = this.AutoScroll ? this.AutoScrollMinSize : GetScrollSize();
                if (sender is IVirtualControl vc)
                {
                    // Hidden or docked children do not extend the size.
                    if (vc.Visible && vc.Dock == DockStyle.None)
                    {
                        size.Width = Math.Max(size.Width, vc.Location.X + vc.Width);
                        size.Height = Math.Max(size.Height, vc.Location.Y + vc.Height);
                    }
                }
                else if (sender is Control c)
                {
                    if (c.Visible && c.Dock == DockStyle.None)
                    {
                        size.Width = Math.Max(size.Width, c.Location.X + c.Width);
                        size.Height = Math.Max(size.Height, c.Location.Y + c.Height);
                    }
                }
            }
            else
            {
                // A null sender means a full recomputation from every child.
                size = GetScrollSize();
            }
            if (this.AutoScroll && !size.Equals(this.AutoScrollMinSize))
            {
                this.AutoScrollMinSize = size;
                AdjustFormScrollbars(true);
            }
            if (isAutoSize)
            {
                // GrowOnly only ever enlarges each dimension. Other modes set the exact computed
                // size.
                if (AutoSizeMode == AutoSizeMode.GrowOnly)
                {
                    if (size.Width > Width)
                    {
                        Width = size.Width;
                    }
                    if (size.Height > Height)
                    {
                        Height = size.Height;
                    }
                }
                else
                {
                    Size = size;
                }
                // The panel stays at least one pixel larger than MinimumSize. Example: a 0×0
                // minimum with no children gives 1×1.
                this.Width = Math.Max(this.Width, MinimumSize.Width + 1);
                this.Height = Math.Max(this.Height, MinimumSize.Height + 1);
            }
        }
        private Size GetScrollSize()
        {
            bool autoScroll = false;
            Size size = Size.Empty;
            // The result is the farthest right and bottom edge of the visible, undocked children
            // in both lists. Example: a child at (10,20) sized 100×30 gives 110×50.
            foreach (IVirtualControl control in virtualControls)
            {
                if (control.Visible)
                {
                    if (control.Dock == DockStyle.None)
                    {
                        size.Width = Math.Max(size.Width, control.Location.X + control.Width);
                        size.Height = Math.Max(size.Height, control.Location.Y + control.Height);
                    }
                    else
                    {
                        // A visible docked child adds no edge of its own, but it makes the
                        // parent's client size the minimum below.
                        autoScroll = true;
                    }
                }
            }
            foreach (Control control in Controls)
            {
                if (control.Visible)
                {
                    if (control.Dock == DockStyle.None)
                    {
                        size.Width = Math.Max(size.Width, control.Location.X + control.Width);
                        size.Height = Math.Max(size.Height, control.Location.Y + control.Height);
                    }
                    else
                    {
                        autoScroll = true;
                    }
                }
            }
            if (autoScroll && Parent != null)
            {
                // Applies only when a parent exists and any visible child is docked.
                size.Width = Math.Max(size.Width, Parent.ClientSize.Width);
                size.Height = Math.Max(size.Height, Parent.ClientSize.Height);
            }
            return size;
        }
        /// <summary>
        /// Coordinates are virtual, with scroll already removed. Right and bottom edges are
        /// exclusive: X 10 with width 50 covers 10 to 59. Children that are not really visible are
        /// skipped.
        /// </summary>
        private IVirtualControl GetVirtualControlAtPoint(int x, int y)
        {
            foreach (IVirtualControl vc in virtualControls)
            {
                if (!vc.IsReallyVisible)
                {
                    continue;
                }
                if (vc.Location.X <= x && vc.Location.X + vc.Width > x)
                {
                    if (vc.Location.Y <= y && vc.Location.Y + vc.Height > y)
                    {
                        return vc;
                    }
                }
            }
            return null;
        }
        private IVirtualControl GetVirtualControlOnMousePosition()
        {
            return GetVirtualControlAtPoint(Control.MousePosition);
        }
        private IVirtualControl GetVirtualControlAtPoint(Point point)
        {
            // Screen to client, then client to virtual by subtracting the negative scroll offset.
            Point pt = PointToClient(point);
            pt.X = pt.X - ScrollPosition.X;
            pt.Y = pt.Y - ScrollPosition.Y;
            return GetVirtualControlAtPoint(pt.X, pt.Y);
        }
        private IVirtualControl GetFocusedVirtualControl()
        {
            return virtualControls.FirstOrDefault(vc => vc.Focused);
        }
        private void Control_GotFocus(object sender, EventArgs e)
        {
            // Focus on a real child removes focus from virtual controls anywhere in the tree.
            UnFocusAll();
        }
    }
}
