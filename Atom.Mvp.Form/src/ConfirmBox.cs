/*
 * Two modal dialogs built in code. ConfirmBox builds its icon, message, optional checkbox and
 * right-to-left button row in a private constructor; each public constructor then adds its buttons
 * with AddButton and chooses which buttons Enter and Escape press. The answer is the DialogResult
 * of the button that was pressed. ConfirmBoxWithValidationCode keeps OK disabled until the typed
 * text exactly matches a given code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Small message dialog with one to three buttons and an optional "Do not show again" box.
    /// Results: OK for the single-button box, Yes/No for the two-button box, and Yes/No/Retry
    /// for the three named buttons (the third one answers Retry).
    /// </summary>
    public class ConfirmBox : System.Windows.Forms.Form
    {
        private readonly PictureBox _picture;
        private readonly Label _message;
        private readonly CheckBox _doNotShowAgain;
        private readonly FlowLayoutPanel _buttons;
        /// <summary>
        /// The button fields stay null when a constructor does not create them; the text properties
        /// and FocusNoButton check for that.
        /// </summary>
        private Button _btYes;
        private Button _btNo;
        private Button _btThird;

        /// <summary>
        /// Yes/No question.
        /// </summary>
        public ConfirmBox(string title, string message, MessageBoxIcon icon, bool showDoNotShowAgain)
            : this(icon, title, message, showDoNotShowAgain)
        {
            // Enter answers Yes, and Escape answers No.
            _btYes = AddButton("Yes", DialogResult.Yes);
            _btNo = AddButton("No", DialogResult.No);
            AcceptButton = _btYes;
            CancelButton = _btNo;
        }

        /// <summary>
        /// Message with a single OK button whose text is given.
        /// </summary>
        public ConfirmBox(string title, string message, MessageBoxIcon icon, bool showDoNotShowAgain, string okText)
            : this(icon, title, message, showDoNotShowAgain)
        {
            // Null or empty text falls back to "OK".
            _btYes = AddButton(string.IsNullOrEmpty(okText) ? "OK" : okText, DialogResult.OK);
            AcceptButton = _btYes;
            // The single button is both the accept and the cancel button, so Enter and Escape both
            // give OK.
            CancelButton = _btYes;
        }

        /// <summary>
        /// Message with a single OK button whose text is the given language code.
        /// </summary>
        public ConfirmBox(string title, string message, MessageBoxIcon icon, bool showDoNotShowAgain, LanguageCodeEnum okText)
            : this(title, message, icon, showDoNotShowAgain, okText.ToString())
        {
        }

        /// <summary>
        /// Three named buttons: the first answers Yes, the second No, the third Retry.
        /// </summary>
        public ConfirmBox(string title, string message, string[] buttonNames, MessageBoxIcon icon, bool showDoNotShowAgain)
            : this(icon, title, message, showDoNotShowAgain)
        {
            // Checked after the shared layout is built; a wrong count throws before any button is
            // added.
            if (buttonNames == null || buttonNames.Length != 3)
            {
                throw new ArgumentException("Number of button names should be equal to 3", nameof(buttonNames));
            }
            _btYes = AddButton(buttonNames[0], DialogResult.Yes);
            _btNo = AddButton(buttonNames[1], DialogResult.No);
            // Retry serves as the third answer, and callers read it from DialogResult.
            _btThird = AddButton(buttonNames[2], DialogResult.Retry);
            AcceptButton = _btYes;
            CancelButton = _btNo;
        }

        private ConfirmBox(MessageBoxIcon icon, string title, string message, bool showDoNotShowAgain)
        {
            Text = title ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With grow-and-shrink auto-size the form fits its layout, so the message length sets
            // the dialog size.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            // Two columns and three rows: the icon and the message in row 0, the checkbox under
            // the message in row 1, and the buttons across both columns in row 2.
            var layout = new TableLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 2,
                RowCount = 3,
                Dock = DockStyle.Fill
            };

            // GetIconImage returns null for icons it does not map, which leaves the 32 px slot
            // empty but keeps its space.
            _picture = new PictureBox
            {
                Size = new Size(32, 32),
                SizeMode = PictureBoxSizeMode.CenterImage,
                Image = GetIconImage(icon),
                Margin = new Padding(0, 0, 10, 0)
            };
            // A maximum size of 480 wide and 0 high wraps long messages at 480 pixels, with no
            // limit on height.
            _message = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(480, 0),
                Text = message ?? string.Empty,
                Margin = new Padding(0, 8, 0, 12)
            };
            // The checkbox is hidden instead of left out, so IsDoNotShowAgainChecked can always
            // read it and reports false while it is hidden.
            _doNotShowAgain = new CheckBox
            {
                AutoSize = true,
                Text = "Do not show this message again",
                Visible = showDoNotShowAgain
            };
            // Right to left places the buttons against the right edge; AddButton keeps them in the
            // order they are given.
            _buttons = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Fill,
                WrapContents = false
            };

            layout.Controls.Add(_picture, 0, 0);
            layout.Controls.Add(_message, 1, 0);
            layout.Controls.Add(_doNotShowAgain, 1, 1);
            layout.Controls.Add(_buttons, 0, 2);
            // The button row spans both columns, so it lines up under the icon as well as the
            // message.
            layout.SetColumnSpan(_buttons, 2);
            Controls.Add(layout);
        }

        /// <summary>
        /// True when the user ticked "Do not show again".
        /// </summary>
        public bool IsDoNotShowAgainChecked => _doNotShowAgain.Visible && _doNotShowAgain.Checked;

        public string BtYesText
        {
            // Null when this constructor did not create the button.
            get => _btYes?.Text;
            set
            {
                // A missing button or a null value leaves the text as it is.
                if (_btYes != null && value != null)
                {
                    _btYes.Text = value;
                }
            }
        }

        public string BtNoText
        {
            // Null when this constructor did not create the button.
            get => _btNo?.Text;
            set
            {
                // A missing button or a null value leaves the text as it is.
                if (_btNo != null && value != null)
                {
                    _btNo.Text = value;
                }
            }
        }

        /// <summary>
        /// Makes No the default button, so Enter does not confirm by accident.
        /// </summary>
        public void FocusNoButton()
        {
            // Has no effect on single-button boxes, where no No button exists.
            if (_btNo != null)
            {
                // Enter now answers No, and focus starts on that button as well.
                AcceptButton = _btNo;
                ActiveControl = _btNo;
            }
        }

        /// <summary>
        /// Creates a button that closes the form with the given result; MinimumSize keeps short
        /// captions at least 80 by 25 pixels.
        /// </summary>
        private Button AddButton(string text, DialogResult result)
        {
            var button = new Button
            {
                Text = text,
                DialogResult = result,
                AutoSize = true,
                MinimumSize = new Size(80, 25)
            };
            // The flow runs right to left, so buttons added later stand further left: insert at
            // the front to keep them in the order given.
            _buttons.Controls.Add(button);
            _buttons.Controls.SetChildIndex(button, 0);
            return button;
        }

        /// <summary>
        /// Maps the four standard icons to system bitmaps; aliases such as Hand share their values
        /// and map the same way, while None and other values give no image.
        /// </summary>
        internal static Image GetIconImage(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    // Each call creates a new bitmap.
                    return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.Information:
                    return SystemIcons.Information.ToBitmap();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Confirmation that the user must back by typing an expected code: OK is enabled only while
    /// the typed text equals the code.
    /// </summary>
    public class ConfirmBoxWithValidationCode : System.Windows.Forms.Form
    {
        private readonly TextBox _code;
        private readonly Button _btOk;

        public ConfirmBoxWithValidationCode(string title, string message, string expectedValidationCode, bool isOkDefaultButton,
            ConfirmationMessageIcon icon, string btOkName = "Ok", string btCancelName = "Cancel")
        {
            // A null code is treated as empty, so the prompt and the comparison never see null.
            string expected = expectedValidationCode ?? string.Empty;
            Text = title ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            var layout = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.TopDown,
                Dock = DockStyle.Fill,
                WrapContents = false
            };
            var label = new Label
            {
                AutoSize = true,
                MaximumSize = new Size(480, 0),
                Text = message ?? string.Empty,
                Margin = new Padding(0, 0, 0, 8)
            };
            var prompt = new Label
            {
                AutoSize = true,
                Text = "Type \"" + expected + "\" to confirm:"
            };
            _code = new TextBox { Width = 240 };
            var buttons = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false
            };
            var btCancel = new Button { Text = btCancelName, DialogResult = DialogResult.Cancel, AutoSize = true, MinimumSize = new Size(80, 25) };
            // Starts disabled, and only the TextChanged handler enables it.
            _btOk = new Button { Text = btOkName, DialogResult = DialogResult.OK, AutoSize = true, MinimumSize = new Size(80, 25), Enabled = false };
            // Cancel is added first, so in the right-to-left row it sits at the right edge with OK
            // to its left.
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(_btOk);

            // Exact, case-sensitive comparison on every edit; OK is disabled again as soon as the
            // text stops matching.
            _code.TextChanged += (sender, e) => _btOk.Enabled = string.Equals(_code.Text, expected, StringComparison.Ordinal);

            layout.Controls.Add(label);
            layout.Controls.Add(prompt);
            layout.Controls.Add(_code);
            layout.Controls.Add(buttons);
            Controls.Add(layout);

            // When OK is not the default, Enter presses Cancel.
            AcceptButton = isOkDefaultButton ? _btOk : btCancel;
            // Escape always cancels, whatever isOkDefaultButton says.
            CancelButton = btCancel;
        }
    }
}
