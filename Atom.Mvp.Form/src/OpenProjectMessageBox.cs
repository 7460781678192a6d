/*
 * Shows a fixed-size, always-on-top warning dialog saying the project cannot be opened because it
 * is already open elsewhere. Callers set ProjectName before showing it. The Open and Close buttons
 * end the dialog with DialogResult.Yes and DialogResult.No.
 */
namespace Atom.Mvp.Form
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class OpenProjectMessageBox : XtraForm
    {
        private IContainer components;
        private LabelControl lblProjectName;
        private SimpleButton btnCancel;
        private SimpleButton btnOpen;
        private LabelControl lblProjectLabel;
        private LayoutControl layoutControl1;
        private LabelControl labelControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem5;

        public OpenProjectMessageBox()
        {
            this.InitializeComponent();
            base.Owner = MessageHelper.GetOwnerForm();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container only when it was created, then lets the base form release
            // everything else.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the controls out in a four-row table. The icon spans the first two rows of column
        /// 0. The message and the project name span columns 1 to 3. The two buttons sit in columns
        /// 2 and 3 of a fixed 40-pixel bottom row.
        /// </summary>
        private void InitializeComponent()
        {
            ColumnDefinition definition1 = new ColumnDefinition();
            ColumnDefinition definition2 = new ColumnDefinition();
            ColumnDefinition definition3 = new ColumnDefinition();
            ColumnDefinition definition4 = new ColumnDefinition();
            RowDefinition definition5 = new RowDefinition();
            RowDefinition definition6 = new RowDefinition();
            RowDefinition definition7 = new RowDefinition();
            RowDefinition definition8 = new RowDefinition();
            this.lblProjectName = new LabelControl();
            this.layoutControl1 = new LayoutControl();
            this.lblProjectLabel = new LabelControl();
            this.labelControl1 = new LabelControl();
            this.btnOpen = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlItem1 = new LayoutControlItem();
            this.layoutControlItem2 = new LayoutControlItem();
            this.layoutControlItem3 = new LayoutControlItem();
            this.layoutControlItem4 = new LayoutControlItem();
            this.layoutControlItem5 = new LayoutControlItem();
            this.layoutControl1.BeginInit();
            this.layoutControl1.SuspendLayout();
            this.layoutControlGroup1.BeginInit();
            this.layoutControlItem1.BeginInit();
            this.layoutControlItem2.BeginInit();
            this.layoutControlItem3.BeginInit();
            this.layoutControlItem4.BeginInit();
            this.layoutControlItem5.BeginInit();
            base.SuspendLayout();
            this.lblProjectName.Appearance.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblProjectName.Appearance.Options.UseFont = true;
            this.lblProjectName.Location = new Point(0x3e, 40);
            this.lblProjectName.Margin = new System.Windows.Forms.Padding(0);
            this.lblProjectName.Name = "lblProjectName";
            this.lblProjectName.Size = new Size(0x133, 0x2c);
            this.lblProjectName.StyleController = this.layoutControl1;
            this.lblProjectName.TabIndex = 1;
            this.lblProjectName.Text = "lblProjectLabel";
            this.layoutControl1.AutoScroll = false;
            this.layoutControl1.Controls.Add(this.lblProjectLabel);
            this.layoutControl1.Controls.Add(this.lblProjectName);
            this.layoutControl1.Controls.Add(this.labelControl1);
            this.layoutControl1.Controls.Add(this.btnOpen);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Name = "Layout";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(-103, -1170, 650, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(0x179, 0x94);
            this.layoutControl1.TabIndex = 3;
            this.layoutControl1.Text = "Layout";
            this.lblProjectLabel.Appearance.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblProjectLabel.Appearance.Options.UseFont = true;
            this.lblProjectLabel.Location = new Point(0x3e, 8);
            this.lblProjectLabel.Margin = new System.Windows.Forms.Padding(0);
            this.lblProjectLabel.Name = "lblProjectLabel";
            this.lblProjectLabel.Size = new Size(0x133, 0x1c);
            this.lblProjectLabel.StyleController = this.layoutControl1;
            this.lblProjectLabel.TabIndex = 2;
            this.lblProjectLabel.Text = "проект не может быть открыт, так как он уже открыт другим пользователем. Эта проблема часто возникает, если в системе есть не до конца закрытые процессы bms_xx.exe или nfr.exe. В этом случае рекомендуем перезапустить компьютер. Если же проблема сохраняется - обратитесь в отдел разработки.";
            this.labelControl1.Appearance.Options.UseImage = true;
            this.labelControl1.ImageOptions.SvgImage = Atom.Mvp.Form.Properties.Resources.Vector_2949;
            this.labelControl1.Location = new Point(6, 6);
            this.labelControl1.Name = "ädvLabelControl1";
            this.labelControl1.Size = new Size(0x36, 80);
            this.labelControl1.StyleController = this.layoutControl1;
            this.labelControl1.TabIndex = 4;
            this.btnOpen.Appearance.Font = new Font("Tahoma", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnOpen.Appearance.Options.UseFont = true;
            this.btnOpen.DialogResult = DialogResult.Yes;
            this.btnOpen.ImageOptions.SvgImage = Atom.Mvp.Form.Properties.Resources.Vector_2795;
            this.btnOpen.Location = new Point(0x73, 0x66);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(0x7d, 40);
            this.btnOpen.StyleController = this.layoutControl1;
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Text = "Откр&ыть";
            this.btnCancel.Anchor = AnchorStyles.None;
            this.btnCancel.Appearance.Font = new Font("Tahoma", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCancel.Appearance.Options.UseFont = true;
            this.btnCancel.DialogResult = DialogResult.No;
            this.btnCancel.ImageOptions.SvgImage = Atom.Mvp.Form.Properties.Resources.Vector_1784;
            this.btnCancel.Location = new Point(0xf6, 0x66);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x7d, 40);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Закрыть";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem1, this.layoutControlItem2, this.layoutControlItem3, this.layoutControlItem4, this.layoutControlItem5 });
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "Root";
            definition1.SizeType = SizeType.Percent;
            definition1.Width = 15.0;
            definition2.SizeType = SizeType.Percent;
            definition2.Width = 15.0;
            definition3.SizeType = SizeType.Percent;
            definition3.Width = 35.0;
            definition4.SizeType = SizeType.Percent;
            definition4.Width = 35.0;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new ColumnDefinition[] { definition1, definition2, definition3, definition4 });
            definition5.Height = 33.333333333333336;
            definition5.SizeType = SizeType.Percent;
            definition6.Height = 50.0;
            definition6.SizeType = SizeType.Percent;
            definition7.Height = 16.666666666666668;
            definition7.SizeType = SizeType.Percent;
            definition8.Height = 40.0;
            definition8.SizeType = SizeType.Absolute;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new RowDefinition[] { definition5, definition6, definition7, definition8 });
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 6);
            this.layoutControlGroup1.Size = new Size(0x179, 0x94);
            this.layoutControlGroup1.TextVisible = false;
            this.layoutControlItem1.Control = this.btnOpen;
            this.layoutControlItem1.Location = new Point(0x6d, 0x60);
            this.layoutControlItem1.MinSize = new Size(0x7d, 0x2d);
            this.layoutControlItem1.Name = "liOpen";
            this.layoutControlItem1.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 3, 0, 0);
            this.layoutControlItem1.Size = new Size(0x80, 40);
            this.layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            this.layoutControlItem2.Control = this.btnCancel;
            this.layoutControlItem2.Location = new Point(0xed, 0x60);
            this.layoutControlItem2.MinSize = new Size(0x7b, 0x2d);
            this.layoutControlItem2.Name = "liCancel";
            this.layoutControlItem2.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 0, 0, 0);
            this.layoutControlItem2.Size = new Size(0x80, 40);
            this.layoutControlItem2.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            this.layoutControlItem3.Control = this.labelControl1;
            this.layoutControlItem3.ControlAlignment = ContentAlignment.MiddleCenter;
            this.layoutControlItem3.Location = new Point(0, 0);
            this.layoutControlItem3.MinSize = new Size(0x20, 0x20);
            this.layoutControlItem3.Name = "liIcon";
            this.layoutControlItem3.OptionsTableLayoutItem.RowSpan = 2;
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem3.Size = new Size(0x36, 80);
            this.layoutControlItem3.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            this.layoutControlItem4.Control = this.lblProjectLabel;
            this.layoutControlItem4.Location = new Point(0x36, 0);
            this.layoutControlItem4.MinSize = new Size(0x7c, 0x20);
            this.layoutControlItem4.Name = "liLabel";
            this.layoutControlItem4.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItem4.OptionsTableLayoutItem.ColumnSpan = 3;
            this.layoutControlItem4.Size = new Size(0x137, 0x20);
            this.layoutControlItem4.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            this.layoutControlItem5.Control = this.lblProjectName;
            this.layoutControlItem5.Location = new Point(0x36, 0x20);
            this.layoutControlItem5.MinSize = new Size(0x56, 40);
            this.layoutControlItem5.Name = "liProjectName";
            this.layoutControlItem5.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItem5.OptionsTableLayoutItem.ColumnSpan = 3;
            this.layoutControlItem5.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem5.Size = new Size(0x137, 0x30);
            this.layoutControlItem5.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            base.ClientSize = new Size(0x179, 0x94);
            base.ControlBox = false;
            base.Controls.Add(this.layoutControl1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "OpenProjectMessageBox";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Внимание";
            base.TopMost = true;
            this.layoutControl1.EndInit();
            this.layoutControl1.ResumeLayout(false);
            this.layoutControlGroup1.EndInit();
            this.layoutControlItem1.EndInit();
            this.layoutControlItem2.EndInit();
            this.layoutControlItem3.EndInit();
            this.layoutControlItem4.EndInit();
            this.layoutControlItem5.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Write-only; it replaces the name label's placeholder text.
        /// </summary>
        public string ProjectName
        {
            set
            {
                this.lblProjectName.Text = value;
            }
        }
    }
}
