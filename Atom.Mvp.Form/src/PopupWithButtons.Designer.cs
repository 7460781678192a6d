using Atom.Core;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
    public abstract class PopupWithButtons : XtraForm
    {
        private EventHandler<EventArgs> okButtonClicked;
        private EventHandler<EventArgs> applyButtonClicked;
        private EventHandler<EventArgs> cancelButtonClicked;

        private IContainer components;
        private TablePanel tableMain;
        private StackPanel stackPanel1;
        private SimpleButton btn_cancel;
        private SimpleButton btn_Retry;
        private SimpleButton btn_Ok;
        private CheckEdit checkEdit_Option;

        public PopupWithButtons() => InitializeComponent();

        public event EventHandler<EventArgs> ButtonOkClicked
        {
            add
            {
                EventHandler<EventArgs> eventHandler = okButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref okButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<EventArgs> eventHandler = okButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref okButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public event EventHandler<EventArgs> ButtonApplyClicked
        {
            add
            {
                EventHandler<EventArgs> eventHandler = applyButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref applyButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<EventArgs> eventHandler = applyButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref applyButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public event EventHandler<EventArgs> ButtonCancelClicked
        {
            add
            {
                EventHandler<EventArgs> eventHandler = cancelButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref cancelButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<EventArgs> eventHandler = cancelButtonClicked;
                EventHandler<EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref cancelButtonClicked, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public bool IsOptionChecked
        {
            get
            {
                return checkEdit_Option.Checked;
            }
            set
            {
                checkEdit_Option.Checked = value;
            }
        }

        public string OptionText
        {
            get
            {
                return checkEdit_Option.Text;
            }
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    checkEdit_Option.Visible = true;
                    checkEdit_Option.Text = value;
                }
                else
                {
                    checkEdit_Option.Visible = false;
                }
            }
        }

        public string ButtonOkText
        {
            get
            {
                return btn_Ok.Text;
            }
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    btn_Ok.Text = value;
                }
            }
        }

        public string ButtonRetryText
        {
            get
            {
                return btn_Retry.Text;
            }
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    btn_Retry.Visible = true;
                    btn_Retry.Text = value;
                }
                else
                {
                    btn_Retry.Visible = false;
                }
            }
        }

        public string ButtonCancelText
        {
            get
            {
                return btn_cancel.Text;
            }
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    btn_cancel.Visible = true;
                    btn_cancel.Text = value;
                }
                else
                {
                    btn_cancel.Visible = false;
                }
            }
        }

        public bool OptionEnabled
        {
            get
            {
                return checkEdit_Option.Enabled;
            }
            set
            {
                checkEdit_Option.Enabled = value;
            }
        }

        public bool ButtonOkEnabled
        {
            get
            {
                return btn_Ok.Enabled;
            }
            set
            {
                btn_Ok.Enabled = value;
            }
        }

        public bool ButtonApplyEnabled
        {
            get
            {
                return btn_Retry.Enabled;
            }
            set
            {
                btn_Retry.Enabled = value;
            }
        }

        public bool ButtonCancelEnabled
        {
            get
            {
                return btn_cancel.Enabled;
            }
            set
            {
                btn_cancel.Enabled = value;
            }
        }

        private void SimpleButton_Ok_Click(object sender, EventArgs e)
        {
            okButtonClicked?.Invoke(this, e);
        }

        private void SimpleButton_Apply(object sender, EventArgs e)
        {
            applyButtonClicked?.Invoke(this, e);
        }

        private void SimpleButton_Cancel(object sender, EventArgs e)
        {
            cancelButtonClicked?.Invoke(this, e);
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
            tableMain = new TablePanel();
            checkEdit_Option = new DevExpress.XtraEditors.CheckEdit();
            stackPanel1 = new StackPanel();
            btn_cancel = new SimpleButton();
            btn_Retry = new SimpleButton();
            btn_Ok = new SimpleButton();
            ((ISupportInitialize)tableMain).BeginInit();
            tableMain.SuspendLayout();
            ((ISupportInitialize)checkEdit_Option.Properties).BeginInit();
            ((ISupportInitialize)stackPanel1).BeginInit();
            stackPanel1.SuspendLayout();
            base.SuspendLayout();
            tableMain.Columns.AddRange(new TablePanelColumn[2]
            {
                new(TablePanelEntityStyle.Relative, 1f),
                new(TablePanelEntityStyle.Relative, 1f)
            });
            tableMain.Controls.Add(checkEdit_Option);
            tableMain.Controls.Add(stackPanel1);
            tableMain.Dock = DockStyle.Bottom;
            tableMain.Location = new System.Drawing.Point(0, 123);
            tableMain.Margin = new Padding(0);
            tableMain.MaximumSize = new System.Drawing.Size(0, 35);
            tableMain.MinimumSize = new System.Drawing.Size(0, 35);
            tableMain.Name = "tablePanest";
            tableMain.Padding = new Padding(3, 0, 3, 0);
            tableMain.Rows.AddRange(new TablePanelRow[1]
            {
                new(TablePanelEntityStyle.AutoSize, 29f)
            });
            tableMain.Size = new System.Drawing.Size(587, 35);
            tableMain.TabIndex = 1;
            tableMain.SetColumn(checkEdit_Option, 0);
            checkEdit_Option.Dock = DockStyle.Fill;
            checkEdit_Option.Location = new System.Drawing.Point(6, 3);
            checkEdit_Option.MaximumSize = new System.Drawing.Size(0, 32);
            checkEdit_Option.MinimumSize = new System.Drawing.Size(0, 32);
            checkEdit_Option.Name = "checkEdit_Option";
            checkEdit_Option.Properties.Caption = "checkEdit_Option";
            tableMain.SetRow(checkEdit_Option, 0);
            checkEdit_Option.Size = new System.Drawing.Size(332, 32);
            checkEdit_Option.TabIndex = 3;
            checkEdit_Option.Visible = false;
            stackPanel1.AutoSize = true;
            stackPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableMain.SetColumn(stackPanel1, 1);
            stackPanel1.Controls.Add(btn_cancel);
            stackPanel1.Controls.Add(btn_Retry);
            stackPanel1.Controls.Add(btn_Ok);
            stackPanel1.Dock = DockStyle.Fill;
            stackPanel1.LayoutDirection = StackPanelLayoutDirection.RightToLeft;
            stackPanel1.Location = new System.Drawing.Point(341, 0);
            stackPanel1.Margin = new Padding(0);
            stackPanel1.Padding = new Padding(0);
            stackPanel1.MaximumSize = new System.Drawing.Size(0, 35);
            stackPanel1.MinimumSize = new System.Drawing.Size(0, 35);
            stackPanel1.Name = "stackPanelMain";
            tableMain.SetRow(stackPanel1, 0);
            stackPanel1.Size = new System.Drawing.Size(243, 35);
            stackPanel1.TabIndex = 0;
            stackPanel1.UseSkinIndents = false;
            btn_cancel.Location = new System.Drawing.Point(165, 6);
            btn_cancel.MaximumSize = new System.Drawing.Size(75, 23);
            btn_cancel.MinimumSize = new System.Drawing.Size(75, 23);
            btn_cancel.Name = "btn_cancel";
            btn_cancel.Size = new System.Drawing.Size(75, 23);
            btn_cancel.TabIndex = 0;
            btn_cancel.Text = "simpleButton_Cancel";
            btn_cancel.Visible = false;
            btn_cancel.DialogResult = DialogResult.Cancel;
            btn_cancel.Click += SimpleButton_Cancel;
            btn_Retry.Location = new System.Drawing.Point(84, 6);
            btn_Retry.MaximumSize = new System.Drawing.Size(75, 23);
            btn_Retry.MinimumSize = new System.Drawing.Size(75, 23);
            btn_Retry.Name = "btn_Retry";
            btn_Retry.Size = new System.Drawing.Size(75, 23);
            btn_Retry.TabIndex = 1;
            btn_Retry.Text = "simpleButton_Apply";
            btn_Retry.Visible = false;
            btn_Retry.DialogResult = DialogResult.Retry;
            btn_Retry.Click += SimpleButton_Apply;
            btn_Ok.Location = new System.Drawing.Point(3, 6);
            btn_Ok.MaximumSize = new System.Drawing.Size(75, 23);
            btn_Ok.MinimumSize = new System.Drawing.Size(75, 23);
            btn_Ok.Name = "simpleButtonOk";
            btn_Ok.Size = new System.Drawing.Size(75, 23);
            btn_Ok.TabIndex = 2;
            btn_Ok.Text = "simpleButton_Ok";
            btn_Ok.DialogResult = DialogResult.OK;
            btn_Ok.Click += SimpleButton_Ok_Click;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.AcceptButton = btn_Ok;
            base.CancelButton = btn_cancel;
            base.ClientSize = new System.Drawing.Size(587, 158);
            base.Controls.Add(tableMain);
            base.IconOptions.ShowIcon = false;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "StoriesFilter";
            base.ShowInTaskbar = false;
            base.Text = "StoriesFilter";
            ((ISupportInitialize)tableMain).EndInit();
            tableMain.ResumeLayout(false);
            tableMain.PerformLayout();
            ((ISupportInitialize)checkEdit_Option.Properties).EndInit();
            ((ISupportInitialize)stackPanel1).EndInit();
            stackPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
