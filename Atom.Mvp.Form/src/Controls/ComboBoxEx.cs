/*
 * A ComboBox whose items can be greyed out and refused one by one, and which can be made
 * read-only. Items are owner-drawn, and when HasDisabledItems is set, both drawing and selection
 * ask the IsItemDisabled subscribers, through CheckItemDisabled, whether an index is off. A
 * disabled item is then painted grey, and selecting it resets the selection to -1. ReadOnly blocks
 * arrow keys, other key input and left clicks at several layers of input handling.
 */
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class ComboBoxEx : ComboBox, IControlEx
    {
        public ComboBoxEx() : base()
        {
            // Owner drawing is what sends every item through OnDrawItem; without it the
            // disabled-item styling would not run.
            DrawMode = DrawMode.OwnerDrawFixed;
        }
        

        private bool hasDisabledItems;
        /// <summary>
        /// Subscribers answer for one index at a time by setting IsDisabled on the event args, and
        /// they are asked only while hasDisabledItems is true.
        /// </summary>
        private System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> isItemDisabled;




        public event System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> IsItemDisabled
        {
            // Subscribes without a lock. The combined delegate is stored only if the field still
            // holds the value it was built from; otherwise the loop rebuilds from the newer value
            // and tries again.
            add
            {
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> obj = this.isItemDisabled;
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> value2;
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> value3;
                do
                {
                    value2 = obj;
                    value3 = (System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs>)System.Delegate.Combine(value2, value);
                    obj = System.Threading.Interlocked.CompareExchange<System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs>>(ref this.isItemDisabled, value3, value2);
                }
                while (obj != (object)value2);
            }
            // Uses the same compare-and-retry loop as add, removing the handler instead.
            remove
            {
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> obj = this.isItemDisabled;
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> value2;
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> value3;
                do
                {
                    value2 = obj;
                    value3 = (System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs>)System.Delegate.Remove(value2, value);
                    obj = System.Threading.Interlocked.CompareExchange<System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs>>(ref this.isItemDisabled, value3, value2);
                }
                while (obj != (object)value2);
            }
        }

        private bool readOnly;


        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
            }
        }

        public bool HasDisabledItems
        {
            get
            {
                return this.hasDisabledItems;
            }
            set
            {
                this.hasDisabledItems = value;
            }
        }

        public void SetItemHeight()
        {
            // Derives the item height from the control height with 6 pixels left over; for
            // example, Height 27 gives ItemHeight 21.
            this.ItemHeight = this.Height - 6;
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // In read-only mode, Up and Down are reported as handled here, before normal key
            // processing can move the selection.
            if (this.ReadOnly && (keyData == System.Windows.Forms.Keys.Down || keyData == System.Windows.Forms.Keys.Up))
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Returning before base.OnKeyDown means KeyDown subscribers are not raised, and
            // Handled tells WinForms the key was consumed.
            if (this.ReadOnly)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // The same applies to character input, so typed characters neither edit the text nor
            // reach KeyPress subscribers.
            if (this.ReadOnly)
            {
                e.Handled = true;
                return;
            }
            base.OnKeyPress(e);
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            
            // Only indexes of real items are custom-drawn; an index of -1 goes to the base
            // drawing.
            if (e.Index >= 0 && e.Index < this.Items.Count)
            {
                System.Drawing.Rectangle bounds = e.Bounds;
                // A disabled item is drawn as grey text on the window background whatever its
                // selection or focus state, and it gets no focus rectangle.
                if (this.hasDisabledItems && this.CheckItemDisabled(e.Index))
                {
                    
                    e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, bounds);
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, System.Drawing.SystemBrushes.GrayText, (System.Drawing.RectangleF)bounds);
                    return;
                }
                e.DrawBackground();
                // Enabled items use the state-aware background, and selected ones get
                // window-coloured text so it stays readable on the highlight.
                e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, (e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected ? System.Drawing.SystemBrushes.Window : System.Drawing.SystemBrushes.ControlText, (System.Drawing.RectangleF)bounds);
                e.DrawFocusRectangle();
                return;
            }
            base.OnDrawItem(e);
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            // Picking a disabled item sets SelectedIndex to -1, which runs this method again with
            // -1. CheckItemDisabled then asks subscribers about index -1, and if they answer
            // false, the base event fires for the cleared selection rather than for the disabled
            // item.
            if (this.hasDisabledItems && this.CheckItemDisabled(this.SelectedIndex))
            {
                this.SelectedIndex = -1;
                return;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (ReadOnly)
            {
                // Messages matching WndCommands.WM_LBUTTONDOWN or 0x203 are dropped before base
                // handling, so in read-only mode those clicks never reach the control.
                if (m.Msg == WndCommands.WM_LBUTTONDOWN ||
                    m.Msg == 0x203)   // WM_LBUTTONDBLCLK
                {
                    return;
                }
            }

            base.WndProc(ref m);
        }

        private bool CheckItemDisabled(int index)
        {
            // Each subscriber gets the same args object in turn, starting with IsDisabled false,
            // so the value left by the last one to set it wins. With no subscribers, the item
            // counts as enabled.
            if (this.isItemDisabled != null)
            {
                System.EventHandler<ComboBoxEx.IsItemDisabledEventArgs> obj = this.isItemDisabled;
                ComboBoxEx.IsItemDisabledEventArgs c = new ComboBoxEx.IsItemDisabledEventArgs(index, false);
                obj.Invoke(this, c);
                return c.IsDisabled;
            }
            return false;
        }

        /// <summary>
        /// Carries the queried index in and the subscribers' answer out.
        /// </summary>
        public class IsItemDisabledEventArgs : System.EventArgs
        {
            private int index;

            private bool isDisabled;

            public IsItemDisabledEventArgs(int index, bool isDisabled)
            {
                this.index = index;
                this.isDisabled = isDisabled;
            }

            public int Index
            {
                get
                {
                    return this.index;
                }
            }

            public bool IsDisabled
            {
                get
                {
                    return this.isDisabled;
                }
                set
                {
                    this.isDisabled = value;
                }
            }
        }

    }
}
