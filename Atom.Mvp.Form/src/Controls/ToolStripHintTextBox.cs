using System;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{

    /// <summary>
    ///     A toolStrip textbox which can take hint texts. Just like HTML5 textbox hint.
    /// </summary>
    public class ToolStripHintTextBox : ToolStripTextBox
    {
        /// <summary>
        /// True while the box shows the hint rather than user text; it decides whether focus entry
        /// must clear the box.
        /// </summary>
        private bool _isHintOn;
        private string _hintText = "隱藏語音□";
        private Color _hintForeColor = Color.Gray;
        private Color _textForeColor = Color.Black;


        /// <summary>
        ///     HintTextBox constructor
        /// </summary>
        public ToolStripHintTextBox()
        {
            // Start in the "left" state so that a new, empty box shows the hint at once.
            HandleHintText(true, false);
        }

        /// <summary>
        ///     The text that will display as hint, when the textbox hasn't focus and is empty.
        /// </summary>
        public string HintText
        {
            get => _hintText;
            set
            {
                _hintText = value;
                // Forced so that a new hint replaces the old one even though the box is not empty
                // while the old hint is shown.
                HandleHintText(_isHintOn, true);
            }
        }

        /// <summary>
        ///     Overrides Text property of TextBox because the text may be hint text(instead of user input).
        /// </summary>
        public override string Text
        {
            // The hint lives in base.Text, so callers reading Text get an empty string while the
            // hint is displayed.
            get => base.Text != _hintText ? base.Text : string.Empty;
            set
            {
                base.Text = value;
                if (!string.IsNullOrEmpty(value)) _isHintOn = false;
                // Re-evaluate with the current state: setting an empty value while unfocused
                // brings the hint back.
                HandleHintText(_isHintOn, false);
            }
        }

        /// <summary>
        ///     The text's color that will display as hint, when the textbox hasn't focus and is empty.
        /// </summary>
        public Color HintForeColor
        {
            get => _hintForeColor;
            set
            {
                _hintForeColor = value;
                HandleHintText(_isHintOn, false);
            }
        }

        /// <summary>
        ///     The text's color that the user has entered into the textbox, when the textbox has focus and/or not empty.
        /// </summary>
        public Color TextForeColor
        {
            get => _textForeColor;
            set
            {
                _textForeColor = value;
                HandleHintText(_isHintOn, false);
            }
        }

        /// <summary>
        ///     raised when focus enter in the textbox.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Clears the hint before the user types, so typed characters never mix with it.
            HandleHintText(false, false);

        }

        /// <summary>
        ///     raised when focus leaves the textbox.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Puts the hint back only if the user left the box empty.
            HandleHintText(true, false);
        }

        /// <summary>
        ///     Manipulates the hint text color and hint text display on the textbox.
        /// </summary>
        /// <param name="isControlLeft">State of the textbox (focus, not empty, etc)</param>
        /// <param name="isForceHintText">
        ///     forces the hint text to display even if the texbtox contains user inputs. this
        ///     is used to force updating the texbtox display value.
        /// </param>
        private void HandleHintText(bool isControlLeft, bool isForceHintText)
        {
            // Left: show the hint when empty or when forced. Entered: remove the hint if shown,
            // and always switch to the text color.
            if (isControlLeft)
            {
                // Text here is the overridden getter, so a displayed hint counts as empty and is
                // simply rewritten.
                if (string.IsNullOrEmpty(Text) || isForceHintText)
                {
                    ForeColor = _hintForeColor;
                    // Writes base.Text rather than Text, so the override does not call this method
                    // again.
                    base.Text = _hintText;
                    _isHintOn = true;
                }
            }
            else
            {
                if (_isHintOn)
                {
                    // Only a hint is cleared; user text already in the box is kept.
                    base.Text = string.Empty;
                    _isHintOn = false;
                }

                ForeColor = TextForeColor;
            }
        }
    }
}
