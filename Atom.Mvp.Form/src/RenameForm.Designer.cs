using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Atom.Mvp.Form
{
    public class RenameForm : DockContent
    {
        private EventHandler<Atom.Core.EventArguments.EventArgsOneParameter<string>> eventTitleChange;
        private string initialTitleText;
        private IContainer components;
        private System.Windows.Forms.TextBox textBox1;

        public RenameForm()
        {
            this.InitializeComponent();
        }

        public event EventHandler<Atom.Core.EventArguments.EventArgsOneParameter<string>> TitleTextChanged
        {
            add
            {
                EventHandler<Core.EventArguments.EventArgsOneParameter<string>> eventHandler = eventTitleChange;
                EventHandler<Core.EventArguments.EventArgsOneParameter<string>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<Core.EventArguments.EventArgsOneParameter<string>> value2 = (EventHandler<Core.EventArguments.EventArgsOneParameter<string>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref eventTitleChange, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<Core.EventArguments.EventArgsOneParameter<string>> eventHandler = eventTitleChange;
                EventHandler<Core.EventArguments.EventArgsOneParameter<string>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<Core.EventArguments.EventArgsOneParameter<string>> value2 = (EventHandler<Core.EventArguments.EventArgsOneParameter<string>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref eventTitleChange, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public string TitleText
        {
            get
            {
                return this.textBox1.Text;
            }
            set
            {
                if (this.initialTitleText == null)
                {
                    this.initialTitleText = value;
                }
                this.textBox1.Text = value;
            }
        }

        private void textBox1_MouseLeave(object sender, EventArgs e)
        {
            Close();
        }

        private void onForm_Deactivate(object sender, EventArgs e)
        {
            Close();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            if (keyCode != Keys.Enter)
            {
                if (keyCode == Keys.Escape)
                {
                    TitleText = initialTitleText;
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        private void onFormClose(object sender, FormClosedEventArgs e)
        {
            EventHandler<Core.EventArguments.EventArgsOneParameter<string>> eventHandler = this.eventTitleChange;
            if (eventHandler != null)
            {
                eventHandler(this, new Core.EventArguments.EventArgsOneParameter<string>(TitleText));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            textBox1 = new System.Windows.Forms.TextBox();
            SuspendLayout();
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            textBox1.Location = new System.Drawing.Point(0, 0);
            textBox1.Margin = new System.Windows.Forms.Padding(0);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(500, 20);
            textBox1.TabIndex = 0;
            textBox1.KeyDown += textBox1_KeyDown;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(500, 20);
            CloseButton = false;
            CloseButtonVisible = false;
            ControlBox = false;
            Controls.Add(textBox1);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(500, 20);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(100, 20);
            Name = "FixTitle";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            TopMost = true;
            Deactivate += onForm_Deactivate;
            FormClosed += onFormClose;
            Leave += textBox1_MouseLeave;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
