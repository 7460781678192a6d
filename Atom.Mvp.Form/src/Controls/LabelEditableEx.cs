/*
 * Shows text like a label and creates a DevExpress editor for it in one of three modes: a
 * time-span box, a numeric box, or a plain text box with its own button. In numeric mode every
 * Text assignment is reformatted with an "N" format built from DecimalLength, and time-span mode
 * parses the stored text back into a TimeSpan. An optional image or text button is painted inside
 * the client area. The position found during painting is reused by the mouse-move cursor logic and
 * by the click handler for hit testing. Selection and scroll state are cached in fields so they
 * persist while no editor exists, and they are reapplied when a new editor gains focus.
 */
using Atom.Core;
using Atom.Mvp.Form.Helpers;
using Atom.Mvp.Form.Interfaces;
using Atom.Mvp.Form.Themes;
using DevExpress.Data.Mask.Internal;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class LabelEditableEx : VirtualControl.VirtualEditable, VirtualControl.IVirtualEditableText
    {
        #region Fields

        private bool _showButton = false;
        private ContentAlignment _buttonAlignment;
        private string _buttonText;
        private Image _buttonImage;
        /// <summary>
        /// Shared by every instance for both drawing and measuring button text, so the painted text
        /// and the hit-test size come from the same font.
        /// </summary>
        private static readonly Font _buttonFont = new Font(FontFamily.GenericSansSerif, 8.0f);
        private bool _isNumeric = false;
        /// <summary>
        /// Holds "N" plus DecimalLength, rebuilt by UpdateNumericFormatString; it is "N0" after
        /// construction because _decimalLength starts at 0.
        /// </summary>
        private string _stdNumericFormatString = string.Empty;
        private int _decimalLength = 0;
        private bool _isTimeSpan = false;
        private string _timeSpanFormat;
        private EventHandler _buttonClicked;
        /// <summary>
        /// -1 means no selection has been recorded; EditControl_GotFocus then selects the whole
        /// text instead of restoring a range.
        /// </summary>
        private int _selectionStart = -1;
        private int _selectionLength = 0;
        private Point _autoScrollOffset = Point.Empty;

        /// <summary>
        /// Button offset relative to the client area, recomputed on each paint while ShowButton is
        /// true and read back by IsMouseOnButtonPosition for hit testing.
        /// </summary>
        private Point _buttonRelativeLocation = Point.Empty;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised with this control as sender when the painted button is clicked, and with the
        /// editor as sender when the hosted text box's own button is clicked.
        /// </summary>
        public event EventHandler ButtonClicked
        {
            add
            {
                _buttonClicked = (EventHandler)System.Delegate.Combine(_buttonClicked, value);
            }
            remove
            {
                _buttonClicked = (EventHandler)System.Delegate.Remove(_buttonClicked, value);
            }
        }

        #endregion Events

        #region Constructors

        public LabelEditableEx() : base()
        {
            // Switches the cursor to a hand while it is over the painted button; the handler is
            // removed again in Dispose.
            MouseMove += LabelEditableEx_MouseMove;
            // Builds the "N0" format so numeric formatting works even before DecimalLength is ever
            // assigned.
            UpdateNumericFormatString();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// SelectedText 
        /// </summary>
        public string SelectedText
        {
            get
            {
                // Falls back to the whole stored Text when no TextEdit-based editor is hosted.
                return GetEditTextBoxControl()?.SelectedText ?? Text;
            }
            set
            {
                // Without a TextEdit editor the assignment is dropped; unlike SelectionStart,
                // nothing is cached.
                if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
                {
                    textEdit.SelectedText = value;
                }
            }
        }

        /// <summary>
        /// SelectedRawText
        /// </summary>
        public string SelectedRawText
        {
            get
            {
                // Identical to SelectedText; no raw or unformatted text is kept separately.
                return SelectedText;
            }
            set
            {
                SelectedText = value;
            }
        }

        /// <summary>
        /// SelectionStart
        /// </summary>
        public int SelectionStart
        {
            get
            {
                // Without an editor this returns the cached value, which is -1 until something
                // assigns it.
                return GetEditTextBoxControl()?.SelectionStart ?? _selectionStart;
            }
            set
            {
                // Cached before it is applied so that EditControl_GotFocus can restore it on an
                // editor created later.
                _selectionStart = value;
                if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
                {
                    textEdit.SelectionStart = _selectionStart;
                }
            }
        }

        /// <summary>
        /// SelectionLength
        /// </summary>
        public int SelectionLength
        {
            get
            {
                return GetEditTextBoxControl()?.SelectionLength ?? _selectionLength;
            }
            set
            {
                // Cached for the same reason as SelectionStart and reset to 0 in
                // ReleaseEditControl.
                _selectionLength = value;
                if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
                {
                    textEdit.SelectionLength = _selectionLength;
                }
            }
        }

        /// <summary>
        /// AutoScrollOffset
        /// </summary>
        public Point AutoScrollOffset
        {
            get
            {
                return GetEditTextBoxControl()?.AutoScrollOffset ?? _autoScrollOffset;
            }
            set
            {
                // Cached so that EditControl_GotFocus can reapply the scroll position when focus
                // returns to the editor.
                _autoScrollOffset = value;
                if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
                {
                    textEdit.AutoScrollOffset = _autoScrollOffset;
                }
            }
        }


        /// <summary>
        /// Text
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                string text = value;

                // Numeric mode normalizes the input through double.TryParse under the current
                // culture. For example, with DecimalLength 2 under an en-US culture "1234.5"
                // becomes "1,234.50", and unparseable input such as "abc" becomes empty.
                if (_isNumeric)
                {
                    text = double.TryParse(value, out double numberValue) ? numberValue.ToString(_stdNumericFormatString) : string.Empty;
                }
                // Skips identical text so the editor's caret and selection are left alone on
                // repeated assignments.
                if (base.Text != text)
                {
                    base.Text = text;
                    // Mirrors the text into the hosted editor, but SetEditControlText skips this
                    // when the user has already edited the editor's text.
                    SetEditControlText(text);
                }
            }
        }

        /// <summary>
        /// DoubleValue
        /// </summary>
        public double DoubleValue
        {
            get
            {
                // NaN stands for "no value", so empty text and unparseable text give the same
                // result.
                if (string.IsNullOrEmpty(base.Text))
                {
                    return double.NaN;
                }

                // The formatted text still parses because the default number style allows group
                // separators; under en-US "1,234.50" reads back as 1234.5.
                if (double.TryParse(base.Text, out double number))
                {
                    return number;
                }

                return double.NaN;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    // Clears the stored text directly instead of going through the Text setter, so
                    // the hosted editor's text is not touched here.
                    base.Text = String.Empty;
                    return;
                }

                // Goes through the Text setter so numeric formatting and mirroring into the editor
                // both apply.
                Text = value.ToString();
            }
        }

        /// <summary>
        /// IntValue
        /// </summary>
        public int? IntValue
        {
            get
            {
                double numberValue = DoubleValue;
                if (!double.IsNaN(numberValue))
                {
                    // The cast truncates toward zero: 3.9 becomes 3 and -3.9 becomes -3.
                    return (int)numberValue;
                }

                return null;
            }
        }

        /// <summary>
        /// ShowButton
        /// </summary>
        public bool ShowButton
        {
            get
            {
                return _showButton;
            }
            set
            {
                // Repaints only on a real change; the same pattern is used by the other button
                // properties below.
                if (_showButton != value)
                {
                    _showButton = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// ButtonAlignment
        /// </summary>
        public ContentAlignment ButtonAlignment
        {
            get
            {
                return _buttonAlignment;
            }
            set
            {
                if (_buttonAlignment != value)
                {
                    _buttonAlignment = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// ButtonText
        /// </summary>
        public string ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                if (_buttonText != value)
                {
                    _buttonText = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// ButtonImage
        /// </summary>
        public Image ButtonImage
        {
            get
            {
                return _buttonImage;
            }
            set
            {
                if (_buttonImage != value)
                {
                    _buttonImage = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 숫자입력
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                return _isNumeric;
            }
            set
            {
                // Enabling this rebuilds the format string but does not reformat text that is
                // already stored; disabling it leaves the text as it is.
                _isNumeric = value;
                if (_isNumeric)
                    UpdateNumericFormatString();
            }
        }

        /// <summary>
        /// 소수점자리수
        /// </summary>
        public int DecimalLength
        {
            get
            {
                return _decimalLength;
            }
            set
            {
                // When not numeric, any value is stored unchecked; the range check and
                // reformatting happen only in numeric mode.
                if (_decimalLength != value)
                {
                    _decimalLength = value;
                    if (_isNumeric)
                    {
                        // Values outside 0..10 fall back to 0, so 12 gives the format "N0".
                        if (value < 0 || value > 10)
                        {
                            _decimalLength = 0;
                        }
                        else
                        {
                            _decimalLength = value;
                        }

                        UpdateNumericFormatString();
                        // Reformats the stored text with the new precision, e.g. 3.14159 with
                        // DecimalLength 2 becomes "3.14". It writes base.Text directly, so the
                        // hosted editor is not updated.
                        base.Text = GetNumericText();
                    }
                }
            }
        }

        /// <summary>
        /// 시간 입력
        /// </summary>
        public bool IsTimeSpan
        {
            get
            {
                return _isTimeSpan;
            }
            set
            {
                // Read only by CreateEditControl, so a change affects editors created after it.
                _isTimeSpan = value;
            }
        }

        /// <summary>
        /// 시간 입력 포맷 일시
        /// </summary>
        public string TimeSpanFormat
        {
            get
            {
                return _timeSpanFormat;
            }
            set
            {
                // Used both as the time-span editor's mask and, through GetStdTimeSpanFormat, to
                // format values in SetTimeSpanValue.
                _timeSpanFormat = value;
            }
        }

        /// <summary>
        /// 시간값
        /// </summary>
        public TimeSpan? TimeSpanValue
        {
            get
            {
                // Commas become dots, and text made only of filler characters counts as no value.
                string text = GetCertifiedTimeSpanText(base.Text);
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }

                return Atom.Core.AtomConverter.ToTimeSpan24(text);
            }
            set
            {
                // Null clears the text, zero writes the format itself, and any other value is
                // formatted; see SetTimeSpanValue.
                SetTimeSpanValue(value);
            }
        }

        /// <summary>
        /// CanFocus
        /// </summary>
        public override bool CanFocus => true;

        /// <summary>
        /// AllowVerticalAlign
        /// </summary>
        protected override bool AllowVerticalAlign
        {
            get
            {
                // Vertical alignment is allowed in numeric mode even when Multiline is set.
                return IsNumeric || (!Multiline);
            }
        }

        /// <summary>
        /// AllowMultiline
        /// </summary>
        protected override bool AllowMultiline => Multiline;

        #endregion Properties

        #region Methods

        /// <summary>
        /// DoPaint
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="clipRectangle"></param>
        public override void DoPaint(Graphics graphics, System.Drawing.Rectangle clipRectangle)
        {
            // Base painting runs first so the button is drawn over the label content.
            base.DoPaint(graphics, clipRectangle);

            // The position math uses the image size, or the measured text size for a text-only
            // button.
            if (_showButton)
            {
                int buttonLeftLocation = 0;
                int buttonTopLocation = 0;
                Size buttonSize = GetButtonSize();

                // Horizontal placement: left aligns to 0, and centre halves the spare width, e.g.
                // a client width of 100 and a button width of 20 give 40.
                switch (_buttonAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        buttonLeftLocation = 0;
                        break;

                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        buttonLeftLocation = (ClientSize.Width - buttonSize.Width) / 2;
                        break;

                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        {
                            int overFlowSpace = 0;
                            // Right-aligned buttons move left past the overflow indicator plus one
                            // pixel, e.g. 100 - 16 - (10 + 1) = 73.
                            if (IsTextOverflow)
                            {
                                var paintRect = PaintOverflowRectangle;
                                overFlowSpace = paintRect.Width + 1;
                            }
                            
                            buttonLeftLocation = ClientSize.Width - buttonSize.Width - overFlowSpace;
                        }
                        break;
                }

                // Vertical placement works the same way, e.g. a client height of 24 and a button
                // height of 16 give a middle offset of 4 and a bottom offset of 8.
                switch (_buttonAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        buttonTopLocation = 0;
                        break;

                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        buttonTopLocation = (ClientSize.Height - buttonSize.Height) / 2;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        buttonTopLocation = ClientSize.Height - buttonSize.Height;
                        break;
                }

                // Stored without the paint-rectangle origin; IsMouseOnButtonPosition maps this
                // point with PointToScreen for its hit test.
                _buttonRelativeLocation = new Point(buttonLeftLocation, buttonTopLocation);

                //이미지 영역, Clint 영역에서 Top, Left 위치는 충돌마우스 충돌감지를 위해 더 해서 계산한다.
                var paintClintRect = PaintClientRectangle;
                // Drawing adds the origin of PaintClientRectangle to the computed offset.
                Point relativeScreenLocation = new Point(paintClintRect.X + buttonLeftLocation, paintClintRect.Y + buttonTopLocation);

                if (_buttonImage is not null)
                {
                    // An image and a text are drawn at the same point when both are set, although
                    // only the image size is used for placement and hit testing.
                    graphics.DrawImage(_buttonImage, relativeScreenLocation);
                }

                if (_buttonText != null)
                {
                    // Text is drawn in the current theme's foreground colour using the shared
                    // button font.
                    System.Windows.Forms.TextRenderer.DrawText(graphics, _buttonText, _buttonFont, relativeScreenLocation, ThemeHelper.CurrentThemeForeColor);
                }
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Unhooks the handler attached in the constructor before the base class disposes.
            MouseMove -= LabelEditableEx_MouseMove;
            // Drops the reference to the image; nothing here calls Dispose on it.
            _buttonImage = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// VirtualControlClicked
        /// </summary>
        protected override void VirtualControlClicked()
        {
            // A click on the painted button raises ButtonClicked instead of the base click
            // handling.
            if (IsMouseOnButtonPosition)
            {
                _buttonClicked?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                base.VirtualControlClicked();
            }
        }

        /// <summary>
        /// CreateEditControl
        /// </summary>
        /// <param name="panel"></param>
        /// <returns></returns>
        protected override Control CreateEditControl(DevExpress.XtraEditors.PanelControl panel)
        {
            // Time-span mode is checked first, so it wins when IsTimeSpan and IsNumeric are both
            // set.
            if (_isTimeSpan)
            {
                DxTimeSpanBoxEx timeSpanTextBox = new DxTimeSpanBoxEx();
                timeSpanTextBox.Properties.Appearance.TextOptions.HAlignment = DxControlHelper.ConvertToHorzAlignment(TextAlign);
                timeSpanTextBox.Properties.Appearance.TextOptions.VAlignment = DxControlHelper.ConvertToVertAlignment(TextAlign);
                timeSpanTextBox.Properties.MaskSettings.MaskExpression = _timeSpanFormat;
                timeSpanTextBox.AllowNullValue = true;
                // The initial value comes from parsing the stored text, and AllowNullValue lets an
                // empty text give a null value.
                timeSpanTextBox.Value = TimeSpanValue;
                timeSpanTextBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                timeSpanTextBox.ReadOnly = ReadOnly;
                timeSpanTextBox.Properties.HideSelection = false;
                timeSpanTextBox.ShowToolTips = false;
                timeSpanTextBox.GotFocus += EditControl_GotFocus;
                return timeSpanTextBox;
            }
            else if (_isNumeric)
            {
                DxNumEditBox numTextBox = new DxNumEditBox();
                numTextBox.Properties.Appearance.TextOptions.HAlignment = DxControlHelper.ConvertToHorzAlignment(TextAlign);
                numTextBox.Properties.Appearance.TextOptions.VAlignment = DxControlHelper.ConvertToVertAlignment(TextAlign);
                numTextBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                numTextBox.ReadOnly = ReadOnly;
                numTextBox.Properties.HideSelection = false;
                numTextBox.ShowToolTips = false;
                numTextBox.DecimalLength = _decimalLength;
                // DoubleValue is NaN when the text is empty or unparseable, and that NaN is passed
                // on to the numeric editor.
                numTextBox.Value = DoubleValue;
                numTextBox.GotFocus += EditControl_GotFocus;
                return numTextBox;
            }

            // Only the plain text box takes over the button settings, so the button stays usable
            // while editing; its clicks come back through EditControl_ButtonClicked.
            DxTextBoxEx textBox = new DxTextBoxEx();
            textBox.Properties.Appearance.TextOptions.HAlignment = DxControlHelper.ConvertToHorzAlignment(TextAlign);
            textBox.Properties.Appearance.TextOptions.VAlignment = DxControlHelper.ConvertToVertAlignment(TextAlign);
            textBox.Properties.AcceptsReturn = Multiline;
            textBox.Text = Text;
            textBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            textBox.ReadOnly = ReadOnly;
            textBox.Properties.HideSelection = false;
            textBox.ShowToolTips = false;
            textBox.IsFixedScrollBars = true;
            // A vertical scroll bar is shown only in multiline mode.
            textBox.Properties.ScrollBars = Multiline ? System.Windows.Forms.ScrollBars.Vertical : System.Windows.Forms.ScrollBars.None;

            textBox.ButtonImage = _buttonImage;
            textBox.ButtonAlignment = _buttonAlignment;
            textBox.ButtonText = _buttonText;
            textBox.ShowButton = _showButton;
            textBox.ButtonClicked += EditControl_ButtonClicked;

            textBox.GotFocus += EditControl_GotFocus;
            return textBox;
        }

        /// <summary>
        /// ReleaseEditControl
        /// </summary>
        protected override void ReleaseEditControl()
        {
            // Only the plain text box had the button handler attached, so only it is unhooked.
            if (_editControl is DxTextBoxEx textBoxEx)
            {
                textBoxEx.ButtonClicked -= EditControl_ButtonClicked;
            }

            // This dereferences _editControl without a null check, so the base class must call
            // this only while an editor exists.
            _editControl.GotFocus -= EditControl_GotFocus;

            // Resets the cached state so the next editor starts by selecting all its text.
            _selectionStart = -1;
            _selectionLength = 0;
            _autoScrollOffset = Point.Empty;
        }

        /// <summary>
        /// GetNumericText
        /// </summary>
        /// <returns></returns>
        private string GetNumericText()
        {
            // Empty or unparseable text stays empty instead of becoming "NaN".
            if (double.IsNaN(DoubleValue))
            {
                return String.Empty;
            }

            return DoubleValue.ToString(_stdNumericFormatString);
        }

        /// <summary>
        /// UpdateNumericFormatString
        /// </summary>
        private void UpdateNumericFormatString()
        {
            // e.g. a DecimalLength of 3 gives "N3": group separators with three decimals.
            _stdNumericFormatString = "N" + _decimalLength.ToString();
        }

        /// <summary>
        /// SetEditControlText
        /// </summary>
        private void SetEditControlText(string text)
        {
            if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
            {
                // A true EditTextHasChanged means the user has typed, and programmatic text is
                // then not pushed into the editor, so the user's input is kept.
                if (EditTextHasChanged == false)
                {
                    // Records whether the whole text was selected and whether the caret was at the
                    // end, so this can be restored after the text is replaced.
                    bool isCursorAtEnd = textEdit.SelectionLength == textEdit.Text.Length;
                    bool isAutoScrollOffsetAtEnd = textEdit.SelectionStart == textEdit.Text.Length;

                    textEdit.Text = text;
                    // The assignment may have set the flag; it is cleared so this programmatic
                    // change is not mistaken for user input.
                    EditTextHasChanged = false;//코드에 의한 변화로 사용자 변화가 아니다. 초기화.

                    // e.g. with the caret at the end of "12", setting "123" moves the caret to
                    // position 3; a full selection stays full.
                    if (isCursorAtEnd)
                    {
                        textEdit.SelectAll();
                    }
                    else if (isAutoScrollOffsetAtEnd)
                    {
                        textEdit.SelectionStart = textEdit.Text.Length;
                    }
                }
            }
        }

        /// <summary>
        /// GetEditTextBoxControl
        /// </summary>
        /// <returns></returns>
        private DevExpress.XtraEditors.TextEdit GetEditTextBoxControl()
        {
            // Null both when no editor exists and when the editor is not a TextEdit.
            return _editControl as DevExpress.XtraEditors.TextEdit;
        }

        /// <summary>
        /// GetCertifiedTimeSpanText
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string GetCertifiedTimeSpanText(string text)
        {
            // Null becomes empty and commas become dots, e.g. "01,30" becomes "01.30".
            text = text?.Replace(',', '.') ?? string.Empty;

            // The filler characters are stripped only for the emptiness test; the normalized text,
            // with fillers, is what gets returned.
            string fix = text.Replace(Consts.StringFixingReplace, string.Empty).Replace(Consts.StringVirtualSpaceReplace, string.Empty);
            if (string.IsNullOrEmpty(fix) || string.IsNullOrWhiteSpace(fix))
            {
                return null;
            }

            return text;
        }

        /// <summary>
        /// SetTimeSpanValue
        /// </summary>
        /// <param name="value"></param>
        private void SetTimeSpanValue(TimeSpan? value)
        {
            if (!value.HasValue)
            {
                Text = null;
                return;
            }

            if (value == TimeSpan.Zero)
            {
                // Zero is stored as the format string itself with its commas turned into dots, not
                // as a formatted value.
                Text = _timeSpanFormat.Replace(',', '.');
                return;
            }

            // Non-zero values are formatted through AtomConverter using the standard format
            // derived from TimeSpanFormat.
            Text = Atom.Core.AtomConverter.TimeSpan24ToString(value.Value, Atom.Core.AtomConverter.GetStdTimeSpanFormat(_timeSpanFormat), false);
        }

        /// <summary>
        /// EditControl_GotFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditControl_GotFocus(object sender, EventArgs e)
        {
            if (GetEditTextBoxControl() is DevExpress.XtraEditors.TextEdit textEdit)
            {
                // Restores the scroll offset that was cached while the editor was absent or
                // assigned through the property.
                textEdit.AutoScrollOffset = _autoScrollOffset;

                // Selects all when no selection was recorded or when the cached length covers the
                // text, e.g. Text "abc" with a cached length of 3.
                if (_selectionStart < 0 || (Text != null && _selectionLength == Text.Length))
                {
                    textEdit.SelectAll();
                }
                else
                {
                    // Otherwise restores the cached range and scrolls so the caret is visible.
                    textEdit.SelectionStart = _selectionStart;
                    textEdit.SelectionLength = _selectionLength;

                    textEdit.ScrollToCaret();
                }
            }
        }

        /// <summary>
        /// LabelEditableEx_MouseMove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LabelEditableEx_MouseMove(object sender, EventArgs e)
        {
            if (IsMouseOnButtonPosition)
            {
                // Setting null clears the hand cursor and returns to the default one.
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// EditControl_ButtonClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditControl_ButtonClicked(object sender, EventArgs e)
        {
            // Forwards the editor's sender and arguments unchanged, unlike VirtualControlClicked,
            // which passes this control as sender.
            _buttonClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// IsMouseOnButtonPosition
        /// </summary>
        /// <returns></returns>
        private bool IsMouseOnButtonPosition
        {
            get
            {
                if (_showButton)
                {
                    // Hit test uses the image size, or the measured text size for a text-only
                    // button.
                    Point screenLoc = PointToScreen(_buttonRelativeLocation);
                    // e.g. a relative point (73, 4) with a 16x16 image covers screen x from the
                    // mapped point to 15 pixels beyond it, against the global MousePosition.
                    Rectangle rect = new Rectangle(screenLoc, GetButtonSize());
                    return rect.Contains(MousePosition);
                }

                // A hidden button is never hit, even if an old position is still stored.
                return false;
            }
        }

        /// <summary>
        /// GetButtonSize
        /// </summary>
        /// <returns></returns>
        private Size GetButtonSize()
        {
            // The image size wins over the text size when both are set.
            if (_buttonImage is not null)
            {
                return _buttonImage.Size;
            }

            // With neither an image nor a text the size is empty, and an empty rectangle contains
            // no point, so the hit test fails.
            return _buttonText != null ? System.Windows.Forms.TextRenderer.MeasureText(_buttonText, _buttonFont) : Size.Empty;
        }

        #endregion Methods
    }
}
