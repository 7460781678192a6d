using static Atom.Mvp.Form.FormConstants;

namespace Atom.Mvp.Form
{
    partial class InputSignificativeDigitBox
    {
        /// <summary>
        ///     Conteneur des composants.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Libère les ressources utilisées.
        /// </summary>
        /// <param name="disposing">True si les ressources managées doivent être libérées.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.spinValue = new DevExpress.XtraEditors.SpinEdit();
            this.lblInputText = new DevExpress.XtraEditors.LabelControl();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(104, 45);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(49, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            // 
            // spinValue
            // 
            this.spinValue.EditValue = new decimal(new int[] { 6, 0, 0, 0 });
            this.spinValue.Location = new System.Drawing.Point(132, 12);
            this.spinValue.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.spinValue.Name = "spinValue";
            this.spinValue.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.spinValue.Properties.Appearance.Options.UseFont = true;
            this.spinValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinValue.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinValue.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinValue.Properties.MaskSettings.Set(MaskType, MaskTypeNumeric);
            this.spinValue.Properties.MaxValue = new decimal(new int[] { 16, 0, 0, 0 });
            this.spinValue.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinValue.Properties.UseMaskAsDisplayFormat = true;
            this.spinValue.Size = new System.Drawing.Size(73, 20);
            this.spinValue.TabIndex = 0;
            this.spinValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.spinValue_KeyPress);
            // 
            // lblInputText
            // 
            this.lblInputText.Location = new System.Drawing.Point(5, 14);
            this.lblInputText.Name = "lblInputText";
            this.lblInputText.Size = new System.Drawing.Size(103, 13);
            this.lblInputText.TabIndex = 2;
            this.lblInputText.Text = "Chiffres significatifs :";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(159, 45);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(49, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Cancel";
            // 
            // panelControl
            // 
            this.panelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl.Controls.Add(this.spinValue);
            this.panelControl.Controls.Add(this.btnOk);
            this.panelControl.Controls.Add(this.btnClose);
            this.panelControl.Controls.Add(this.lblInputText);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(0, 0);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(213, 73);
            this.panelControl.TabIndex = 4;
            // 
            // InputSignificativeDigitBox
            // 
            this.ShowInTaskbar = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(213, 73);
            this.Controls.Add(this.panelControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.ShowIcon = false;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(215, 105);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(215, 105);
            this.Name = "InputSignificativeDigitBox";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Chiffres significatifs";
            this.Load += new System.EventHandler(this.InputDecimalBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.spinValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.panelControl.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SpinEdit spinValue;
        private DevExpress.XtraEditors.LabelControl lblInputText;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.PanelControl panelControl;
    }
}
