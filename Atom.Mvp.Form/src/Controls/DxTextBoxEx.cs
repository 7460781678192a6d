/*
 * Extends a DevExpress multi-line memo editor with word wrapping, an optional clickable image
 * overlay that acts as a button, and automatic vertical scroll bars. Whenever the text changes,
 * OnTextChanged measures the wrapped text against the client width, stores the result in TextSize,
 * and shows a vertical scroll bar only when that height exceeds the client area, unless
 * IsFixedScrollBars is set. The button properties all go through UpdateLabel, which creates or
 * removes a PictureBox child as needed. UpdateLabelLocation then places that child by
 * ButtonAlignment and runs again when the editor resizes, the image resizes or the scroll bars
 * change. Replacing the text or switching scroll bars keeps the caret and selection where they
 * were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class DxTextBoxEx: DevExpress.XtraEditors.MemoEdit, IControlEx
    {
        /// <summary>
        /// Serialises the Text accessors, OnTextChanged and UpdateLabel. The Text setter re-enters
        /// the lock through OnTextChanged on the same thread, which C# lock allows.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// The child control drawn as the button; it is null whenever ShowButton is false or before
        /// the first UpdateLabel call.
        /// </summary>
        private PictureBox label = null;

        private bool showButton = false;

        private ContentAlignment buttonAlignment = ContentAlignment.BottomRight;

        private string buttonText;

        private Image buttonImage;

        /// <summary>
        /// Wrapped size of the current text as measured in OnTextChanged; it is reset to zero for
        /// empty text.
        /// </summary>
        private SizeF textSize = new SizeF(0, 0);

        private EventHandler buttonClickedHandler;

        private bool isFixedScrollBars = false;

        bool IControlEx.ReadOnly { get => ReadOnly; set => ReadOnly = value; }

        public DxTextBoxEx()
        {
            Properties.WordWrap = true;
            Resize += DxTextBoxEx_Resize;
        }

        #region General Methods

        /// <summary>
        /// Backed by an explicit delegate so label_Click can raise it with the picture box as
        /// sender.
        /// </summary>
        public event EventHandler ButtonClicked
        {
            add { buttonClickedHandler += value; }
            remove { buttonClickedHandler -= value; }
        }

        public override string Text
        {
            get
            {
                lock (lockObject)
                {
                    return base.Text;
                }

            }
            set
            {
                lock (lockObject)
                {
                    // Selection is captured first because assigning base.Text resets it. Restoring
                    // it afterwards lets callers replace the content without the caret jumping to
                    // the start.
                    int selectionStart = SelectionStart;
                    int selectionLength = SelectionLength;

                    base.Text = value;

                    SelectionStart = selectionStart;
                    SelectionLength = selectionLength;
                    ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// This and the other button setters call UpdateLabel only on a real change, so assigning
        /// the same value does not rebuild or move the button.
        /// </summary>
        public bool ShowButton
        {
            get { return showButton; }
            set
            {
                if (showButton != value)
                {
                    showButton = value;
                    UpdateLabel();
                }
            }
        }

        public ContentAlignment ButtonAlignment
        {
            get { return buttonAlignment; }
            set
            {
                if (buttonAlignment != value)
                {
                    buttonAlignment = value;
                    UpdateLabel();
                }
            }
        }

        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                if (buttonText != value)
                {
                    buttonText = value;
                    UpdateLabel();
                }
            }
        }

        public Image ButtonImage
        {
            get { return buttonImage; }
            set
            {
                if (this.buttonImage != value)
                {
                    this.buttonImage = value;
                    UpdateLabel();
                }
            }
        }

        public SizeF TextSize
        {
            get { return textSize; }
        }

        public bool IsFixedScrollBars { get => isFixedScrollBars; set => isFixedScrollBars = value; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Detaches the click and resize handlers and disposes the picture box before the base
            // editor tears down its child controls.
            RemoveLabel();
            base.Dispose(disposing);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            lock (lockObject)
            {
                // Cleared first so that empty text leaves TextSize at zero and the scroll bar test
                // below hides the bar.
                textSize = new SizeF(0, 0);
                if (!String.IsNullOrEmpty(Text))
                {
                    Graphics graphics = CreateGraphics();
                    try
                    {
                        // Passing ClientSize.Width as the layout width makes the height include
                        // word-wrapped lines, matching Properties.WordWrap.
                        textSize = graphics.MeasureString(Text, Font, ClientSize.Width);
                    }
                    finally
                    {
                        graphics.Dispose();
                    }
                }

                if (!IsFixedScrollBars)
                {
                    int selectionStart = SelectionStart;
                    int selectionLength = SelectionLength;

                    // For example, with a client height of 40 and a measured height of 55, a
                    // vertical bar is shown; if the text shrinks to a height of 30, the bar is
                    // removed again.
                    ScrollBars scrollBars = (textSize.Height > ClientSize.Height) ? ScrollBars.Vertical : ScrollBars.None;
                    if (Properties.ScrollBars != scrollBars)
                    {
                        Properties.ScrollBars = scrollBars;
                        // Showing or hiding the bar changes the client width, so a right or centre
                        // aligned button has to be placed again.
                        UpdateLabelLocation();
                    }

                    base.OnTextChanged(e);

                    // Restored after base.OnTextChanged because changing the scroll bars can
                    // disturb the selection.
                    SelectionStart = selectionStart;
                    SelectionLength = selectionLength;
                    ScrollToCaret();
                }
                else
                {
                    base.OnTextChanged(e);
                }
            }
        }

        private void UpdateLabel()
        {
            lock (lockObject)
            {
                if (showButton)
                {
                    // The picture box is created only once and reused; AutoSize makes it take the
                    // image size, which raises label_Resize.
                    if (label == null)
                    {
                        label = new PictureBox()
                        {
                            SizeMode = PictureBoxSizeMode.AutoSize,
                            Cursor = Cursors.Hand
                        };
                        label.Click += label_Click;
                        label.Resize += label_Resize;
                        Controls.Add(label);
                    }
                    label.Text = buttonText;
                    label.Image = buttonImage;
                    UpdateLabelLocation();
                }
                else
                {
                    // Turning the button off disposes the picture box, so a later ShowButton =
                    // true builds a fresh one.
                    RemoveLabel();
                }
            }
        }

        private void RemoveLabel()
        {
            if (label == null) return;

            Controls.Remove(label);
            label.Click -= label_Click;
            label.Resize -= label_Resize;
            label.Dispose();
            label = null;
        }

        private void label_Click(object sender, EventArgs e)
        {
            // Focus goes back to the editor after the handlers run, so clicking the button does
            // not leave the caret outside the text.
            buttonClickedHandler?.Invoke(sender, e);
            Focus();
        }

        private void label_Resize(object sender, EventArgs e)
        {
            UpdateLabelLocation();
        }

        private void DxTextBoxEx_Resize(object sender, EventArgs e)
        {
            UpdateLabelLocation();
        }

        private void UpdateLabelLocation()
        {
            if (label == null) return;

            // Pulls right and bottom aligned buttons two pixels inward when a border is drawn.
            int adjustment = BorderStyle != DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? 2 : 0;

            int x = 0;
            int y = 0;
            switch (buttonAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    x = 0;
                    break;

                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    // For example, in a 200 by 60 client area with a 24 by 24 image and a border,
                    // centre gives x = 88, right gives x = 174 and bottom gives y = 34.
                    x = (ClientSize.Width - label.Width) / 2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    x = ClientSize.Width - label.Width - adjustment;
                    break;
            }
            switch (buttonAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    y = 0;
                    break;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    y = (ClientSize.Height - label.Height) / 2;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    y = ClientSize.Height - label.Height - adjustment;
                    break;
            }
            label.Location = new Point(x, y);
            // The anchor keeps the button near its edge between recalculations. Centre and middle
            // alignments are anchored top-left because their exact position comes from the resize
            // handlers calling this method again.
            switch (buttonAlignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                    label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                    label.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                    label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                    break;

                case ContentAlignment.BottomRight:
                    label.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                    break;
            }
        }
    }
}
