/*
 * A fixed-size warning dialog that shows a 64×64 warning icon beside a caller-supplied message and
 * offers No and Yes. No returns DialogResult.Cancel and Yes returns OK. Escape maps to No and
 * Enter maps to Yes, through CancelButton and AcceptButton.
 */
using DevExpress.Utils;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using Atom.Mvp.Factory;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
  public class UserProofWarningBox
        : XtraForm
    {
        private IContainer components = null;
        private TablePanel tablePanel1;
        private StackPanel stackPanel;
        private LabelControl message;
        private LabelControl labelControl1;
        private TablePanel tablePanel2;
        private SimpleButton btnNo;
        private SimpleButton btnYes;

        /// <summary>
        /// InitializeComponent has to run first because it creates the controls and sets the
        /// placeholder title and text that the next two lines overwrite.
        /// </summary>
        public UserProofWarningBox(string title, string message)
        {
            this.InitializeComponent();
            this.Text = title;
            this.message.Text = message;
            // Initial focus goes to No, not to the accept button Yes, so No starts as the focused
            // choice.
            this.btnNo.Select();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tablePanel1 = new TablePanel();
            this.tablePanel2 = new TablePanel();
            this.btnYes = new SimpleButton();
            this.btnNo = new SimpleButton();
            this.stackPanel = new StackPanel();
            this.labelControl1 = new LabelControl();
            this.message = new LabelControl();
            ((ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((ISupportInitialize)(this.stackPanel)).BeginInit();
            this.stackPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tablePanel1.Columns.AddRange(new TablePanelColumn[] {
            new TablePanelColumn(TablePanelEntityStyle.Relative, 1F)});
            this.tablePanel1.Controls.Add(this.tablePanel2);
            this.tablePanel1.Controls.Add(this.stackPanel);
            this.tablePanel1.Dock = DockStyle.Fill;
            this.tablePanel1.Location = new Point(0, 0);
            this.tablePanel1.Margin = new Padding(0);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new TablePanelRow[] {
            new TablePanelRow(TablePanelEntityStyle.Relative, 1F),
            new TablePanelRow(TablePanelEntityStyle.Absolute, 34F)});
            this.tablePanel1.Size = new Size(420, 119);
            this.tablePanel1.TabIndex = 1;
            // 
            // tablePanel2
            // 
            this.tablePanel1.SetColumn(this.tablePanel2, 0);
            this.tablePanel2.Columns.AddRange(new TablePanelColumn[] {
            new TablePanelColumn(TablePanelEntityStyle.Relative, 1F),
            new TablePanelColumn(TablePanelEntityStyle.Relative, 1F)});
            this.tablePanel2.Controls.Add(this.btnYes);
            this.tablePanel2.Controls.Add(this.btnNo);
            this.tablePanel2.Dock = DockStyle.Fill;
            this.tablePanel2.Location = new Point(6, 88);
            this.tablePanel2.Margin = new Padding(6, 3, 6, 6);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel1.SetRow(this.tablePanel2, 1);
            this.tablePanel2.Rows.AddRange(new TablePanelRow[] {
            new TablePanelRow(TablePanelEntityStyle.Absolute, 31F)});
            this.tablePanel2.Size = new Size(408, 25);
            this.tablePanel2.TabIndex = 1;
            // 
            // btnYes
            // 
            this.tablePanel2.SetColumn(this.btnYes, 1);
            this.btnYes.Dock = DockStyle.Left;
            this.btnYes.Location = new Point(207, 0);
            this.btnYes.Margin = new Padding(3, 0, 0, 0);
            this.btnYes.MaximumSize = new Size(75, 25);
            this.btnYes.MinimumSize = new Size(75, 25);
            this.btnYes.Name = "btnYes";
            this.tablePanel2.SetRow(this.btnYes, 0);
            this.btnYes.ShowFocusRectangle = DefaultBoolean.False;
            this.btnYes.Size = new Size(75, 25);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            this.btnYes.DialogResult = DialogResult.OK;
            // 
            // btnNo
            // 
            this.tablePanel2.SetColumn(this.btnNo, 0);
            this.btnNo.Dock = DockStyle.Right;
            this.btnNo.Location = new Point(126, 0);
            this.btnNo.Margin = new Padding(0, 0, 3, 0);
            this.btnNo.MaximumSize = new Size(75, 25);
            this.btnNo.MinimumSize = new Size(75, 25);
            this.btnNo.Name = "btnNo";
            this.tablePanel2.SetRow(this.btnNo, 0);
            this.btnNo.ShowFocusRectangle = DefaultBoolean.False;
            this.btnNo.Size = new Size(75, 25);
            this.btnNo.TabIndex = 0;
            this.btnNo.Text = "No";
            this.btnNo.DialogResult = DialogResult.Cancel;
            // 
            // stackPanel
            // 
            this.stackPanel.AutoSize = true;
            this.stackPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tablePanel1.SetColumn(this.stackPanel, 0);
            this.stackPanel.Controls.Add(this.labelControl1);
            this.stackPanel.Controls.Add(this.message);
            this.stackPanel.Dock = DockStyle.Fill;
            this.stackPanel.Location = new Point(6, 6);
            this.stackPanel.Margin = new Padding(6, 6, 6, 3);
            this.stackPanel.MinimumSize = new Size(0, 76);
            this.stackPanel.Name = "stackPanel";
            this.tablePanel1.SetRow(this.stackPanel, 0);
            this.stackPanel.Size = new Size(408, 76);
            this.stackPanel.TabIndex = 0;
            // 
            // labelControl1
            // 
            this.labelControl1.Dock = DockStyle.Fill;
            this.labelControl1.ImageOptions.SvgImage = global::Atom.Mvp.Form.Properties.Resources.Warning;
            this.labelControl1.ImageOptions.SvgImageSize = new Size(64, 64);
            this.labelControl1.Location = new Point(3, 6);
            this.labelControl1.MaximumSize = new Size(64, 64);
            this.labelControl1.MinimumSize = new Size(64, 64);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(64, 64);
            this.labelControl1.TabIndex = 1;
            // 
            // message
            // 
            this.message.Appearance.Options.UseTextOptions = true;
            this.message.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            this.message.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.message.Dock = DockStyle.Fill;
            this.message.Location = new Point(73, 31);
            this.message.MaximumSize = new Size(325, 0);
            this.message.Name = "message";
            this.message.Size = new Size(325, 13);
            this.message.TabIndex = 1;
            this.message.Text = "message";
            // 
            // UserProofWarningBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.btnNo;
            this.AcceptButton = this.btnYes;
            this.ClientSize = new Size(420, 119);
            this.Controls.Add(this.tablePanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(422, 151);
            this.Name = "UserProofWarningBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Warning";
            ((ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.stackPanel)).EndInit();
            this.stackPanel.ResumeLayout(false);
            this.stackPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
