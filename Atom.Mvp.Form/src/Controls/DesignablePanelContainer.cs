/*
 * Keeps a collection of DesignablePanel items and turns their mouse, keyboard and click events
 * into shared selection, drag, arrow-key move and resize behaviour. Each item is wired to private
 * handlers when it enters the collection and unwired when it leaves. Every item therefore reports
 * to the same state: the Ctrl and Shift flags, the left-button drag flag and the press point. A
 * left press on an item's move button puts the selected items into ghost mode, and mouse moves
 * shift them all by the distance from the press point, clamped to the parent's client area and
 * snapped to the grid. Release restores them and raises Moved per selected item, and arrow keys do
 * the same in one step or, with Shift, resize.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using System.Collections.Generic;
using Atom.Core.EventArguments;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// A list that contains IExtendedControls, which can be moved within a container.
    /// </summary>
    public class DesignablePanelContainer<T> : Collection<T>, IDisposable where T : DesignablePanel
    {
        /// <summary>
        /// Modifier state shared by all items: it is set from any item's KeyDown and cleared only
        /// by a ControlKey or ShiftKey KeyUp, so it changes click selection and arrow-key behaviour
        /// for whichever item gets the next event.
        /// </summary>
        private bool ctrl = false;
        private bool shift = false;
        /// <summary>
        /// Set by a left press on an item's move button and cleared on left release; move events
        /// are ignored while it is false. mouseMoved turns true on the first move during such a
        /// press.
        /// </summary>
        private bool buttonMouseDown = false;
        private bool mouseMoved = false;
        private int gridSize = 5;        
        /// <summary>
        /// Mouse position reported by the press event; each later move event is measured against
        /// it, so the offset is the total distance since the press, not since the last move.
        /// </summary>
        private Point buttonMouseDownPoint;
        /// <summary>
        /// Step in pixels for Ctrl+arrow moves and resizes after rounding; it defaults to 0, so
        /// those keys move nothing until it is set.
        /// </summary>
        private float dpiFactor;

        #region Events

        /// <summary>
        /// Backing delegates for the custom events below; each is null while it has no subscribers,
        /// which is why every raise site checks for null first.
        /// </summary>
        private EventHandler moved;
        private EventHandler resized;
        private EventHandler moving;
        private EventHandler sizing;
        private EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> keyEvt;

        /// <summary>
        /// Is Raised after elements have been moved and mouse button got up again.
        /// </summary>
        public event EventHandler Moved
        {
            // Lock-free subscribe: the handler is combined with the delegate last read and swapped
            // in only if the field still holds that delegate. If another thread changed it in
            // between, CompareExchange returns the newer value and the loop retries with it. The
            // other accessors follow the same pattern, with Delegate.Remove for unsubscribing.
            add
            {
                EventHandler value2;
                EventHandler comparand = moved;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Combine(value2, value);
                    comparand = Interlocked.CompareExchange(ref moved, value3, value2);
                }
                while ((object)comparand != value2);
            }
            remove
            {
                EventHandler value2;
                EventHandler comparand = moved;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Remove(value2, value);
                    comparand = Interlocked.CompareExchange(ref moved, value3, value2);
                }
                while ((object)comparand != value2);
            }
        }

        /// <summary>
        /// Is Raised after the user has completely finished resizing the element.
        /// </summary>
        public event EventHandler Resized
        {
            add
            {
                EventHandler value2;
                EventHandler comparand = resized;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Combine(value2, value);
                    comparand = Interlocked.CompareExchange(ref resized, value3, value2);
                }
                while ((object)comparand != value2);
            }
            remove
            {
                EventHandler value2;
                EventHandler comparand = resized;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Remove(value2, value);
                    comparand = Interlocked.CompareExchange(ref resized, value3, value2);
                }
                while ((object)comparand != value2);
            }
        }

        /// <summary>
        /// Is raised, if an element is moved but the mouse button is not released yet.
        /// </summary>
        public event EventHandler Moving
        {
            add
            {
                EventHandler value2;
                EventHandler comparand = moving;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Combine(value2, value);
                    comparand = Interlocked.CompareExchange(ref moving, value3, value2);
                }
                while ((object)comparand != value2);
            }

            remove
            {
                EventHandler value2;
                EventHandler comparand = moving;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Remove(value2, value);
                    comparand = Interlocked.CompareExchange(ref moving, value3, value2);
                }
                while ((object)comparand != value2);
            }
        }

        /// <summary>
        /// Is raised, if an element is being resized but the mouse button is not released yet.
        /// </summary>
        public event EventHandler Sizing
        {
            add
            {
                EventHandler value2;
                EventHandler comparand = sizing;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Combine(value2, value);
                    comparand = Interlocked.CompareExchange(ref sizing, value3, value2);
                }
                while ((object)comparand != value2);
            }

            remove
            {
                EventHandler value2;
                EventHandler comparand = sizing;
                do
                {
                    value2 = comparand;
                    EventHandler value3 = (EventHandler)Delegate.Remove(value2, value);
                    comparand = Interlocked.CompareExchange(ref sizing, value3, value2);
                }
                while ((object)comparand != value2);
            }
        }

        /// <summary>
        /// Is raised if a key is pressed inside the container. 
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> KeyEvent
        {
            add
            {
                EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> value2;
                EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> comparand = keyEvt;
                do
                {
                    value2 = comparand;
                    EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> value3 = 
                        (EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>>)Delegate.Combine(value2, value);
                    comparand = Interlocked.CompareExchange(ref keyEvt, value3, value2);
                }
                while ((object)comparand != value2);
            }
            remove
            {
                EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> value2;
                EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> comparand = keyEvt;
                do
                {
                    value2 = comparand;
                    EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>> value3 = 
                        (EventHandler<EventArgsTwoParameters<bool, KeyEventArgs>>)Delegate.Remove(value2, value);
                    comparand = Interlocked.CompareExchange(ref keyEvt, value3, value2);
                }
                while ((object)comparand != value2);
            }
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the size of the grid.
        /// </summary>
        public int GridSize
        {
            get { return gridSize; }
            // The new size is pushed to every item already in the collection; items added later
            // get it in InsertItem.
            set
            {
                gridSize = value;
                if (Items != null)
                    foreach (T t in Items)
                    {
                        if (t != null)
                            t.GridSize = value;
                    }
            }
        }

        /// <summary>
        /// Gets or sets the DpiFactor if a .NET application scales automatically
        /// </summary>
        public float DpiFactor
        {
            get { return dpiFactor; }
            set { dpiFactor = value; }
        }
        
        /// <summary>
        /// Returnes if mouse was moved with left button down
        /// </summary>
        public bool IsMouseMoved
        {
            get { return mouseMoved; }
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Items is the wrapped list, so Items.Clear() does not go through ClearItems; the handlers
        /// are therefore detached here first, so the removed panels no longer call back into this
        /// container.
        /// </summary>
        public void Dispose()
        {
            //Delete Events handlers
            foreach (T t in Items)
            {
                t.Click -= itemClick;
                t.PreviewKeyDown -= itemPreviewKeyDown;
                t.KeyDown -= itemKeyDown;
                t.KeyUp -= itemKeyUp;
                t.MoveButtonMouseUp -= itemMoveButtonMouseUp;
                t.MoveButtonMouseDown -= itemMoveButtonMouseDown;
                t.MoveButtonMouseMove -= itemMoveButtonMouseMove;
                t.Sizing -= itemSizing;
                t.RightClick -= itemRightClick;
            }
            Items.Clear();
        }

        /// <summary>
        /// Retruns if item exist in list
        /// </summary>
        /// <param name="itemId">Value of ItemId must be unique.</param>
        /// <returns>True if found</returns>
        public bool Contains(Guid itemId)
        {
            foreach (T item in Items)
            {
                if (item.ItemId == itemId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes all items with the same ItemId
        /// </summary>
        /// <param name="itemId">Value of ItemId must be unique.</param>
        public void Remove(Guid itemId)
        {
            // The search stops at the first matching ItemId, so at most one item is removed per
            // call; removal goes through RemoveItem so that item's handlers are detached.
            int foundAt = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].ItemId == itemId)
                {
                    foundAt = i;
                    break;
                }
            }
            if (foundAt > -1)
                RemoveItem(foundAt);
        }

        /// <summary>
        /// Finds the first item with the same ItemId
        /// </summary>
        /// <param name="itemId">Value of ItemId must be unique.</param>
        public T GetItem(Guid itemId)
        {
            // Returns null when no item matches, including on an empty collection.
            foreach (T item in Items)
            {
                if (item.ItemId == itemId)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Sets the Selection indicator.
        /// </summary>
        /// <param name="itemToFocus">Item to be selected</param>
        public void FocusItem(T itemToFocus)
        {
            // Items are compared by reference. If itemToFocus is not in the collection, every item
            // is still deselected but nothing is selected or focused.
            bool foundItemToFocus = false;
            foreach (T t in Items)
            {
                if (t != itemToFocus)
                    t.Selected = false;
                else
                    foundItemToFocus = true;
            }
            if (foundItemToFocus)
            {
                itemToFocus.Selected = true; //Call after loop
                itemToFocus.Focus();
            }
        }
        
        #endregion;

        #region Private Methods - override

        /// <summary>
        /// Add and Insert both end here, so each item is wired to the container's handlers and
        /// given the current grid size before base.InsertItem stores it.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            item.Click += itemClick;
            item.PreviewKeyDown += itemPreviewKeyDown;
            item.KeyDown += itemKeyDown;
            item.KeyUp += itemKeyUp;
            item.MoveButtonMouseDown += itemMoveButtonMouseDown;
            item.MoveButtonMouseUp += itemMoveButtonMouseUp;
            item.MoveButtonMouseMove += itemMoveButtonMouseMove;
            item.Sizing += itemSizing;
            item.RightClick += itemRightClick;
            item.GridSize = gridSize;

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Mirrors InsertItem: the same handlers are detached before the item leaves the list, so a
        /// removed panel's events no longer reach this container.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            T item = Items[index];
            item.Click -= itemClick;
            item.PreviewKeyDown -= itemPreviewKeyDown;
            item.KeyDown -= itemKeyDown;
            item.KeyUp -= itemKeyUp;
            item.MoveButtonMouseUp -= itemMoveButtonMouseUp;
            item.MoveButtonMouseDown -= itemMoveButtonMouseDown;
            item.MoveButtonMouseMove -= itemMoveButtonMouseMove;
            item.Sizing -= itemSizing;
            item.RightClick -= itemRightClick;

            base.RemoveItem(index);
        }

        /// <summary>
        /// Collection.Clear() ends here; every item's handlers are detached before the list is
        /// emptied.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (DesignablePanel p in Items)
            {
                p.Click -= itemClick;
                p.PreviewKeyDown -= itemPreviewKeyDown;
                p.KeyDown -= itemKeyDown;
                p.KeyUp -= itemKeyUp;
                p.MoveButtonMouseUp -= itemMoveButtonMouseUp;
                p.MoveButtonMouseDown -= itemMoveButtonMouseDown;
                p.MoveButtonMouseMove -= itemMoveButtonMouseMove;
                p.Sizing -= itemSizing;
                p.RightClick -= itemRightClick;
            }

            base.ClearItems();
        }

        #endregion
        
        #region Private Methods

        private void itemMoveButtonMouseMove(object sender, MouseEventArgs e)
        {
            
            // Only a left press sets buttonMouseDown, so moves with another button or no button
            // held are ignored.
            if (buttonMouseDown)
            {                
                mouseMoved = true;
                //Get samplitude
                int offsetX = e.X - buttonMouseDownPoint.X;
                int offsetY = e.Y - buttonMouseDownPoint.Y;

                // Snapping is on for mouse drags, so every moved item lands on a multiple of
                // GridSize.
                handleMoving(offsetX, offsetY, true);
            }
        }

        /// <summary>
        /// Moves every selected item by the same offset. The offset is first shrunk so the bounding
        /// box of all selected items stays inside the container's client area. When checkBorders is
        /// true, each item's new X and Y are then rounded to the nearest GridSize multiple. Moving
        /// is raised once, with this collection as sender. The container is taken from the first
        /// item's Parent, so all items are expected to share that parent.
        /// </summary>
        private void handleMoving(int offsetX, int offsetY, bool checkBorders)
        {
            //Determine borders of selected items
            Point location;            
            Control container = Items[0].Parent;
            // Drawing of the container and its parent is suspended while the items are relocated,
            // then resumed, followed by a single Refresh.
            ControlHelper.SuspendDrawing(container.Parent);
            ControlHelper.SuspendDrawing(container);
            int minX, maxX, minY, maxY;

            #region determin Borders

            // bottom holds the largest allowed X (client width - 1) and right the largest allowed
            // Y (client height - 1); top and left are the smallest allowed X and Y.
            int top = 0;
            int bottom = container.ClientSize.Width - 1;
            int left = 0;
            int right = container.ClientSize.Height - 1;

            // Starting each minimum at its limit and each maximum at 0 lets the loop shrink and
            // grow them to the bounding box of the selected items.
            minX = bottom;
            maxX = 0;
            minY = right;
            maxY = 0;

            foreach (T it in Items)
            {
                if (it.Selected)
                {
                    location = it.Location;
                    if ((location.X + it.Width) > maxX)
                    {
                        location = it.Location;
                        maxX = location.X + it.Width;
                    }

                    location = it.Location;
                    if (location.X < minX)
                    {
                        location = it.Location;
                        minX = location.X;
                    }

                    location = it.Location;
                    if ((location.Y + it.Height) > maxY)
                    {
                        location = it.Location;
                        maxY = location.Y + it.Height;
                    }

                    location = it.Location;
                    if (location.Y < minY)
                    {
                        location = it.Location;
                        minY = location.Y;
                    }
                }
            }

            #endregion
            
            #region Respect Borders
            
            // Area outside of the specified grid
            if (maxX + offsetX > bottom)
                offsetX = bottom - maxX;             
            // Together with the check above, the offset is clamped per axis. Example: a client
            // width of 200 gives bottom 199; with the box spanning X 150..190 and offsetX 20, 190
            // + 20 exceeds 199, so offsetX becomes 9 and the box ends at 199.
            if (minX + offsetX < top)
                offsetX = top - minX;    
            if (maxY + offsetY > right)
                offsetY = right - maxY;                
            if (minY + offsetY < left)
                offsetY = left - minY;
            
            #endregion

            // x and y start as the plain shifted position; when checkBorders is true they are
            // replaced by the grid-rounded value. Example with GridSize 5: X 147 plus offset 9 is
            // 156, and 156 / 5 = 31.2 rounds to 31, giving 155. With GridSize 4, a sum of 10 gives
            // 2.5, which rounds to even 2, giving 8.
            int x;
            int y;
            foreach (T it in Items)
            {
                if (it.Selected)
                {
                    location = it.Location;
                    x = location.X + offsetX;

                    // round x to closest grid position
                    if (checkBorders)
                    {
                        location = it.Location;
                        x = (int) Math.Round((location.X + offsetX) / (double) GridSize, MidpointRounding.ToEven) * GridSize;
                    }

                    location = it.Location;
                    y = location.Y + offsetY;

                    // round y to closest grid position
                    if (checkBorders)
                    {
                        location = it.Location;
                        y = (int) Math.Round((location.Y + offsetY) / (double) GridSize, MidpointRounding.ToEven) * GridSize;
                    }

                    Point newLocation = new Point(x, y);
                    it.UpdateLocation(newLocation);                    
                }
            }
            if (moving != null)
                moving.Invoke(this, EventArgs.Empty);

            ControlHelper.ResumeDrawing(container.Parent);
            ControlHelper.ResumeDrawing(container);
            container.Refresh();
        }

        /// <summary>
        /// Only the left button ends a drag. Both drag flags are reset before handleEnd raises
        /// Moved, so subscribers see IsMouseMoved as false. handleEnd runs even when the mouse
        /// never moved, so a plain left click on the move button also raises Moved.
        /// </summary>
        private void itemMoveButtonMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                buttonMouseDown = false;
                mouseMoved = false;

                handleEnd();
            }
        }

        /// <summary>
        /// Raises Moved, when it has a subscriber, once per selected item with that item as the
        /// sender. Each selected item's anchor is restored, and ghost mode is cleared on all items.
        /// </summary>
        private void handleEnd()
        {
            if (Items.Count > 0)
            {
                // Same suspend, update, resume and refresh sequence as handleMoving, using the
                // first item's parent as the container.
                Control container = Items[0].Parent;
                ControlHelper.SuspendDrawing(container.Parent);
                ControlHelper.SuspendDrawing(container);
                foreach (T t in Items)
                {
                    if (t.Selected)
                    {
                        if (moved != null)
                            moved.Invoke(t, EventArgs.Empty);
                        t.EnableAnchor();
                    }
                    t.GhostMode = false;
                }
                ControlHelper.ResumeDrawing(container.Parent);
                ControlHelper.ResumeDrawing(container);
                container.Refresh();
            }
        }

        /// <summary>
        /// Keyboard-resize counterpart of handleEnd. The whole loop runs only when Resized has
        /// subscribers, so without one the anchors and ghost mode are left as they are; drawing is
        /// not suspended here.
        /// </summary>
        private void handleEndResize()
        {
            if (resized != null)
            {
                foreach (T t in Items)
                {
                    if (t.Selected)
                    {
                        resized.Invoke(t, EventArgs.Empty);
                        t.EnableAnchor();
                    }
                    t.GhostMode = false;
                }
            }
        }

        /// <summary>
        /// A left press records the start point and puts each selected item into ghost mode with
        /// its anchor disabled; handleEnd restores both on release.
        /// </summary>
        private void itemMoveButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                buttonMouseDown = true;
                buttonMouseDownPoint = new Point(e.X, e.Y);

                foreach (T t in Items)
                {
                    if (t.Selected)
                    {
                        t.DisableAnchor();
                        t.GhostMode = true;
                    }
                }
            }
        }

        /// <summary>
        /// Windows Forms treats arrow keys as navigation keys that do not reach KeyDown; marking
        /// them as input keys lets itemKeyDown move or resize with them.
        /// </summary>
        private void itemPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Keys key = e.KeyCode;
            // Treat Shift + Arrow-Keys in derived objects
            if (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down)
                e.IsInputKey = true;
        }

        /// <summary>
        /// The modifier flags are cleared only when the modifier key itself is released on one of
        /// the items.
        /// </summary>
        private void itemKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
                ctrl = false;
            if (e.KeyCode == Keys.ShiftKey)
                shift = false;
        }

        /// <summary>
        /// Handles every key on any item. Ctrl and Shift only ever set their flags here, and KeyUp
        /// clears them. Arrow keys move the selected items by GridSize with snapping, or by the
        /// rounded DpiFactor without snapping while Ctrl is held. With Shift they resize instead.
        /// KeyEvent is raised last for every key, arrow or not.
        /// </summary>
        private void itemKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
                ctrl = true;
            if (e.Shift)
                shift = true;

            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                // Example: with GridSize 5 and DpiFactor 1.5, Right alone moves by 5 and snaps,
                // while Ctrl+Right moves by 2 (1.5 rounds to even 2) without snapping. A DpiFactor
                // of 2.5 also rounds to 2.
                int moveBy = gridSize;
                bool snap = true;
                if (ctrl)
                {
                    snap = false;
                    // round value of DpiFactor and fit in int value
                    moveBy = (int)Math.Round(DpiFactor, MidpointRounding.ToEven);
                }

                if (shift)
                {
                    //Resizing

                    // If something gets changed, it must be changed for all selected items.
                    bool somethingWasChanged = false;

                    // Each selected item gets the same delta. UpdateSize reports whether it
                    // changed anything, and the results are ORed, so one change anywhere is enough
                    // to run handleEndResize for all selected items.
                    foreach (T t in Items)
                    {
                        if (t.Selected)
                        {
                            // Right and Down pass a positive delta, Left and Up a negative one, on
                            // the X or Y component respectively.
                            switch (e.KeyCode)
                            {
                                case Keys.Right:
                                    somethingWasChanged |= t.UpdateSize(new Point(moveBy, 0), snap);
                                    break;

                                case Keys.Left:
                                    somethingWasChanged |= t.UpdateSize(new Point(-moveBy, 0), snap);
                                    break;

                                case Keys.Up:
                                    somethingWasChanged |= t.UpdateSize(new Point(0, -moveBy), snap);
                                    break;

                                case Keys.Down:
                                    somethingWasChanged |= t.UpdateSize(new Point(0, moveBy), snap);
                                    break;
                            }
                        }
                    }

                    if (somethingWasChanged) handleEndResize();
                }
                else
                {
                    //Moving
                    int offsetX = 0;
                    int offsetY = 0;

                    switch (e.KeyCode)
                    {
                        case Keys.Right: offsetX = moveBy; break;
                        case Keys.Left: offsetX = -moveBy; break;
                        case Keys.Up: offsetY = -moveBy; break;
                        case Keys.Down: offsetY = moveBy; break;
                    }

                    // A keyboard move acts as a complete drag in one step. handleMoving shifts,
                    // clamps and, unless Ctrl is held, snaps the items; handleEnd then raises
                    // Moved and resets ghost mode and anchors.
                    handleMoving(offsetX, offsetY, snap);

                    handleEnd();
                }
            }
            // Raised for every key with the original sender, the current Ctrl flag as first
            // parameter and the original key arguments.
            if (keyEvt != null)
                keyEvt.Invoke(sender, new EventArgsTwoParameters<bool, KeyEventArgs>(ctrl, e));
        }

        /// <summary>
        /// Without Ctrl, the clicked item becomes the only selection. With Ctrl the click toggles:
        /// a selected item is deselected and the method returns, while an unselected one is added
        /// and the others stay as they are.
        /// </summary>
        private void itemClick(object sender, EventArgs e)
        {            
            if (!ctrl) // Multiselect only when holding CTRL                        
            {
                foreach (T t in Items)
                    if (t != sender)                    
                        t.Selected = false;
            }
            else //CTRL is holding
            {
                foreach (T t in Items)
                {
                    if (t == sender && t.Selected)
                    {
                        t.Selected = false;
                        return;
                    }
                }
            }
            ((T)sender).Selected = true;            
        }

        /// <summary>
        /// A right click on an already selected item changes nothing, so an existing
        /// multi-selection survives. Otherwise it selects like a plain click, keeping other items
        /// selected only while Ctrl is held.
        /// </summary>
        private void itemRightClick(object sender, EventArgs e)
        {
            // By right clicking an item, it will be selected
            if (!((T) sender).Selected)
            {
                if (!ctrl) // Multiselect only when holding CTRL
                {
                    foreach (T t in Items)
                        if (t != sender)
                            t.Selected = false;
                }
                ((T) sender).Selected = true;
            }
        }

        /// <summary>
        /// Forwards each item's Sizing unchanged, with the item as sender; no selection or ghost
        /// handling happens here.
        /// </summary>
        private void itemSizing(object sender, EventArgs e)
        {
            if (sizing != null)
                sizing.Invoke(sender, e);
        }
        #endregion
    }
}
