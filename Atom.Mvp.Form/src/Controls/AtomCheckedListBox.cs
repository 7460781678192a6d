/*
 * Provides a DevExpress checked list box that lets subscribers recolor individual rows. The
 * constructor sets a standard highlight style and a 23-pixel row height. It also hooks DrawItem:
 * for each row drawn, GetItemColors is raised with the row index and the current appearance
 * colors. Whatever back and fore colors the handlers leave in the event args are copied back into
 * the row's appearance before it is painted.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;

namespace Atom.Mvp.Form.Controls
{
    public class AtomCheckedListBox : CheckedListBoxControl
    {
        public AtomCheckedListBox()
            : base()
        {
            this.ForceInitialize();
            this.HighlightedItemStyle = DevExpress.XtraEditors.HighlightStyle.Standard;
            this.ItemHeight = 23;
            this.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(AtomCheckedListBox_DrawItem);
        }

        public event EventHandler<GetItemColorsEventArgs> GetItemColors;

        private void AtomCheckedListBox_DrawItem(Object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
        {
            // With no subscribers the row is drawn with its default appearance.
            if (GetItemColors != null)
            {
                GetItemColorsEventArgs args = new GetItemColorsEventArgs(e.Index, e.Appearance.BackColor, e.Appearance.ForeColor);
                GetItemColors(this, args);
                // Handlers that change nothing leave the colors as they were, since the args start
                // with the current appearance.
                e.Appearance.ForeColor = args.ForeColor;
                e.Appearance.BackColor = args.BackColor;
            }
        }

        /// <summary>
        /// The index is read-only; only the two colors can be changed by handlers.
        /// </summary>
        public class GetItemColorsEventArgs : EventArgs
        {
            private Int32 index;
            private Color backColor;
            private Color foreColor;

            public GetItemColorsEventArgs(Int32 index, Color backColor, Color foreColor)
                : base()
            {
                this.index = index;
                this.backColor = backColor;
                this.foreColor = foreColor;
            }

            public Int32 Index
            {
                get
                {
                    return index;
                }
            }
            public Color BackColor
            {
                get
                {
                    return backColor;
                }
                set
                {
                    backColor = value;
                }
            }
            public Color ForeColor
            {
                get
                {
                    return foreColor;
                }
                set
                {
                    foreColor = value;
                }
            }
        }
    }
}
