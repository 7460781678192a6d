/*
 * Shows a tag as a LinkLabel with a small X button. When CanDelete is true, hovering places the
 * button right after the measured text and shows it. Clicking the button hides it and raises
 * OnHashTagDeleted with the label's text. Leaving the label starts a one-shot three-second timer
 * that hides the button again, marshalled onto the UI thread.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class HashTagLabel : LinkLabel
    {
        private Button button;

        public event EventHandler<string> OnHashTagDeleted;

        public HashTagLabel()
        {
            button = new Button();
            button.Text = "X";            
            button.Height = 15;
            button.Width = 15;
            button.Font = new Font(Font.FontFamily, 5, FontStyle.Bold);
            button.Visible = false;
            button.Click += template_Click;
            SuspendLayout();
            this.Controls.Add(button);
            ResumeLayout();

            this.MouseHover += OnHashTagMouseHover;
            this.MouseLeave += OnHashTagMouseLeave;
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Each assignment widens the label by 15 pixels, the button's width, to leave room
                // for the button after the text. Repeated assignments keep adding 15.
                this.Width = this.Width + 15;
            }
        }

        private bool _canDelete;

        public bool CanDelete
        {
            get
            {
                return _canDelete;
            }
            set
            {
                _canDelete = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void OnHashTagMouseLeave(object sender, EventArgs e)
        {
            // A due time of 3000 ms and a period of -1 make the callback fire once, on a thread
            // pool thread.
            new System.Threading.Timer(ClearHashTag, null, 3000, -1);
        }

        private void ClearHashTag(object sender)
        {
            try
            {
                // The timer callback runs off the UI thread, so it marshals to the parameterless
                // overload through Invoke. Any exception thrown there is swallowed.
                if (button.InvokeRequired)
                {
                    button.Invoke(new System.Windows.Forms.MethodInvoker(ClearHashTag));
                }
                else if (button != null && !button.IsDisposed)
                {
                    button.Visible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnHashTagMouseHover(object sender, EventArgs e)
        {
            var lnk = sender as LinkLabel;
            if (lnk == null)
            {
                return;
            }
            using (Graphics graphics= lnk.CreateGraphics())
            {
                var mySizeF = graphics.MeasureString(this.Text, this.Font);
                // The measured string width puts the button just past the end of the text, on the
                // top edge.
                button.Location = new Point((int)mySizeF.Width, 0);
                button.Visible = CanDelete;
            }
        }

        private void template_Click(object sender, EventArgs e)
        {
            button.Visible = false;
            if (OnHashTagDeleted != null)
            {
                // The sender passed on is the button, not the label. The string argument is the
                // label's Text.
                OnHashTagDeleted(sender, this.Text);
            }
        }

        private void ClearHashTag()
        {
            if (button != null && !button.IsDisposed)
            {
                button.Visible = false;
            }
        }
    }
}
