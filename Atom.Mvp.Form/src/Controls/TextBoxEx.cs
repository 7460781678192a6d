/*
 * Extends a WinForms TextBox with an optional clickable picture button inside its client area,
 * automatic switching of the vertical scroll bar from the measured text height, and a cached
 * measured text size. Setting any button property rebuilds, updates or removes the PictureBox
 * child, and every resize of the box or the button re-runs the placement logic. Text reads, text
 * writes, text-change handling and button updates share one lock; C# locks are reentrant, so the
 * Text setter can trigger OnTextChanged on the same thread without blocking. Selection start and
 * length are saved and restored around text and scroll-bar changes so the caret keeps its place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls;

public class TextBoxEx : TextBox, IControlEx
{
    private readonly object _synRoot = new object();
    /// <summary>
    /// Child button: null while ShowButton is false or after disposal, and created lazily when the
    /// button is turned on.
    /// </summary>
    private PictureBox _buttonicon;
    private bool _showButton;
    private ContentAlignment _buttonAlignment;
    private string _buttonText;
    private Image _buttonImage;
    /// <summary>
    /// Result of the last measurement in OnTextChanged; an empty size when the text is empty.
    /// </summary>
    private SizeF _textSize;
    private EventHandler _buttonClicked;
    private bool _isFixedScrollBars;

    public TextBoxEx()
    {
        WordWrap = true;
        // Repositions the button whenever the box itself is resized; it does nothing while no
        // button exists.
        Resize += OnTexBoxResize;
    }

    #region Event declarations

    /// <summary>
    /// Event when user clicked on <see cref="_buttonicon"/>.
    /// </summary>
    public event EventHandler ButtonClicked
    {
        add
        {
            EventHandler eventHandler;
            EventHandler eventHandler2 = _buttonClicked;

            // Lock-free subscription: the combine is retried until no other thread has replaced
            // the delegate between the read and the CompareExchange.
            do
            {
                eventHandler = eventHandler2;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _buttonClicked, value2, eventHandler);
            }
            while (eventHandler2 != eventHandler);
        }
        remove
        {
            EventHandler eventHandler;
            EventHandler eventHandler2 = _buttonClicked;

            // Same retry loop as add, removing the handler instead.
            do
            {
                eventHandler = eventHandler2;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _buttonClicked, value2, eventHandler);
            }
            while (eventHandler2 != eventHandler);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// A <see cref="String">Text</see> that is the current text in the edit control 
    /// </summary>
    public override string Text
    {
        get
        {
            lock (_synRoot)
            {
                return base.Text;
            }
        }
        set
        {
            lock (_synRoot)
            {
                // Captured before the write because assigning base.Text resets the caret;
                // restoring it keeps the user's position across programmatic updates.
                int selectionStart = SelectionStart;
                int selectionLength = SelectionLength;

                base.Text = value;

                SelectionStart = selectionStart;
                SelectionLength = selectionLength;
                ScrollToCaret();
            }
        }
    }

    public bool ShowButton
    {
        get { return _showButton; }
        set
        {
            // Only a real change rebuilds the button, so assigning the same value again does
            // nothing.
            if (_showButton != value)
            {
                _showButton = value;
                UpdateButtonChange();
            }
        }
    }

    public ContentAlignment ButtonAlignment
    {
        get { return _buttonAlignment; }
        set
        {
            if (_buttonAlignment != value)
            {
                _buttonAlignment = value;
                UpdateButtonChange();
            }
        }
    }

    public string ButtonText
    {
        get { return _buttonText; }
        set
        {
            if (_buttonText != value)
            {
                _buttonText = value;
                UpdateButtonChange();
            }
        }
    }

    public Image ButtonImage
    {
        get { return _buttonImage; }
        set
        {
            if (_buttonImage != value)
            {
                _buttonImage = value;
                UpdateButtonChange();
            }
        }
    }

    /// <summary>
    /// Measured in OnTextChanged with the client width as the wrap width, so the height reflects
    /// wrapped lines.
    /// </summary>
    public SizeF TextSize
    {
        get { return _textSize; }
    }

    /// <summary>
    /// When true, this will cause the scrollbars to maintain their state regardless of any new text results.
    /// </summary>
    public bool IsFixedScrollBars
    {
        get { return _isFixedScrollBars; }
        set { _isFixedScrollBars = value; }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Release allocated resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Removes and disposes the button child before the base control tears down.
        HideControl();

        base.Dispose(disposing);
    }

    #endregion

    #region Event overrides

    /// <summary>
    /// Raise the <see cref="OnTextChanged(EventArgs)"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnTextChanged(EventArgs e)
    {
        lock (_synRoot)
        {
            // Reset first so empty text leaves a zero size instead of the previous measurement.
            _textSize = new SizeF();

            if (!string.IsNullOrEmpty(Text))
            {
                // Update text size
                using (Graphics g = CreateGraphics())
                {
                    _textSize = g.MeasureString(Text, Font, ClientSize.Width);
                }
            }

            if (!_isFixedScrollBars)
            {
                // Copy data for later
                int selectionStart = SelectionStart;
                int selectionLength = SelectionLength;

                // Has we got a vertical scrollbar
                ScrollBars currentState = _textSize.Height > ClientSize.Height ? ScrollBars.Vertical : ScrollBars.None;

                // For example, a measured height of 60 in a client height of 40 selects Vertical,
                // and shrinking the text to a height of 30 selects None again.
                if (ScrollBars != currentState)
                {
                    // This is the only way to force the control to add a scrollbar
                    ScrollBars = currentState;
                    // Showing or hiding the scroll bar changes the client width, so the button is
                    // placed again against the new edge.
                    OnTexBoxResize();
                }

                // The above will loose information about the current cursor,
                // so we need to reset it.
                base.OnTextChanged(e);
                // Restored after TextChanged is raised, so the saved position wins over any caret
                // moves made by handlers.
                SelectionStart = selectionStart;
                SelectionLength = selectionLength;
                ScrollToCaret();
            }
            else
            {
                // With fixed scroll bars, the current ScrollBars setting and the caret are left as
                // they are.
                base.OnTextChanged(e);
            }
        }
    }

    #endregion

    #region Methods

    private void UpdateButtonChange()
    {
        lock (_synRoot)
        {
            if (_showButton == true)
            {
                // Created once and reused; later property changes only update its text and image.
                if (_buttonicon == null)
                {
                    // AutoSize makes the box take the image's size, and each resulting Resize
                    // re-runs placement through OnButtonResize.
                    _buttonicon = new PictureBox
                    {
                        SizeMode = PictureBoxSizeMode.AutoSize,
                        Cursor = Cursors.Hand
                    };
                    _buttonicon.Click += OnButtonClick;
                    _buttonicon.Resize += OnButtonResize;
                    // Added as a child of the text box, so its Location is relative to the box's
                    // client area.
                    Controls.Add(_buttonicon);
                }
                _buttonicon.Text = _buttonText;
                _buttonicon.Image = _buttonImage;
                // Placement also runs directly here, because an unchanged image size raises no
                // Resize.
                OnTexBoxResize();
            }
            else
            {
                // Hiding discards the button entirely; showing it again builds and wires a new
                // one.
                HideControl();
            }
        }
    }

    private void HideControl()
    {
        // Does nothing when no button exists, so it can run from both Dispose and
        // UpdateButtonChange.
        if (_buttonicon != null)
        {
            Controls.Remove(_buttonicon);
            // Handlers are detached and the field is nulled, so the next ShowButton builds a fresh
            // PictureBox.
            _buttonicon.Click -= OnButtonClick;
            _buttonicon.Resize -= OnButtonResize;
            _buttonicon.Dispose();
            _buttonicon = null;
        }
    }

    private void OnButtonClick(object s, EventArgs e)
    {
        // Subscribers receive the PictureBox as the sender, not the text box; focus then returns
        // to the text box.
        _buttonClicked?.Invoke(s, e);
        Focus();
    }

    private void OnButtonResize(object s, EventArgs e)
    {
        OnTexBoxResize();
    }

    private void OnTexBoxResize(object s, EventArgs e)
    {
        OnTexBoxResize();
    }

    private void OnTexBoxResize()
    {
        if (_buttonicon == null)
        {
            return;
        }

        // A FixedSingle border is counted as 2 pixels and is subtracted only for right and bottom
        // placements.
        int border = BorderStyle == BorderStyle.FixedSingle ? 2 : 0;
        int left = 0;
        int top = 0;

        // Horizontal position from the alignment's column. Example: ClientSize.Width 120, a button
        // 16 wide and FixedSingle give (120-16)/2 = 52 for Center and 120-16-2 = 102 for Right.
        // The field starts at 0, which matches no ContentAlignment member, so an unset alignment
        // leaves the button at 0,0 with its anchor unchanged.
        switch (_buttonAlignment)
        {
            case ContentAlignment.BottomLeft:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.TopLeft:
                left = 0;
                break;
            case ContentAlignment.BottomCenter:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.TopCenter:
                left = (ClientSize.Width - _buttonicon.Width) / 2;
                break;
            case ContentAlignment.BottomRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.TopRight:
                left = ClientSize.Width - _buttonicon.Width - border;
                break;
        }
        // Vertical position from the alignment's row, computed the same way from ClientSize.Height
        // and the button height.
        switch (_buttonAlignment)
        {
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopCenter:
            case ContentAlignment.TopRight:
                top = 0;
                break;
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleRight:
                top = (ClientSize.Height - _buttonicon.Height) / 2;
                break;
            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomRight:
                top = ClientSize.Height - _buttonicon.Height - border;
                break;
        }
        _buttonicon.Location = new Point(left, top);
        // Anchors keep the button on its edge between placements; middle and center alignments
        // anchor top-left and BottomCenter anchors bottom-left, so only the recalculation on
        // resize keeps those centered.
        switch (_buttonAlignment)
        {
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopCenter:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
                _buttonicon.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                break;
            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
                _buttonicon.Anchor = AnchorStyles.Right | AnchorStyles.Top;
                break;
            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
                _buttonicon.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
                break;
            case ContentAlignment.BottomRight:
                _buttonicon.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                break;                
        }
    }

    #endregion

    /// <summary>
    /// The interface member maps straight onto TextBoxBase.ReadOnly.
    /// </summary>
    bool IControlEx.ReadOnly
    {
        get => ReadOnly;
        set => ReadOnly = value;
    }
}
