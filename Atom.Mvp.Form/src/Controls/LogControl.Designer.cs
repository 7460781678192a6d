namespace Atom.Mvp.Form.Controls
{
    partial class LogControl
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.ListBoxControl listBox;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem ClearLogTSMenuItem_2;
        private DevExpress.XtraBars.BarButtonItem CopyTSMenuItem_2;
        private DevExpress.XtraBars.PopupMenu popupMenu;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listBox = new DevExpress.XtraEditors.ListBoxControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ClearLogTSMenuItem_2 = new DevExpress.XtraBars.BarButtonItem();
            this.CopyTSMenuItem_2 = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
            this.listBox.Appearance.Font = new System.Drawing.Font("Consolas", 10F);
            this.listBox.Appearance.Options.UseFont = true;
            this.listBox.Appearance.Options.UseTextOptions = true;
            this.listBox.ItemAutoHeight = true;
            this.listBox.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.listBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.ItemHeight = 16;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.barManager.SetPopupContextMenu(this.listBox, this.popupMenu);
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox.ShowFocusRect = false;
            this.listBox.Size = new System.Drawing.Size(150, 150);
            this.listBox.TabIndex = 0;
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ClearLogTSMenuItem_2,
            this.CopyTSMenuItem_2});
            this.barManager.MaxItemId = 2;
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.ClearLogTSMenuItem_2),
            new DevExpress.XtraBars.LinkPersistInfo(this.CopyTSMenuItem_2)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // ClearLogTSMenuItem_2
            // 
            this.ClearLogTSMenuItem_2.Caption = "Clear Log";
            this.ClearLogTSMenuItem_2.Id = 0;
            this.ClearLogTSMenuItem_2.Name = "ClearLogTSMenuItem_2";
            this.ClearLogTSMenuItem_2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ClearLogTSMenuItem_2_Click);
            // 
            // CopyTSMenuItem_2
            // 
            this.CopyTSMenuItem_2.Caption = "Copy";
            this.CopyTSMenuItem_2.Id = 1;
            this.CopyTSMenuItem_2.Name = "CopyTSMenuItem_2";
            this.CopyTSMenuItem_2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CopyTSMenuItem_2_Click);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(150, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 150);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(150, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 150);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(150, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 150);
            // 
            // LogControl
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "LogControl";
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
