namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    partial class ViewPropertyGridBase<TListItem>
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelFill = new DevExpress.Utils.Layout.TablePanel();
            this.listBox = new Atom.Mvp.Form.Controls.AtomDxTreeList();
            this.propertyGrid = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar = new DevExpress.XtraBars.Bar();
            this.bbtnAdd = new DevExpress.XtraBars.BarButtonItem();
            this.bbtnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.bbtnDuplicate = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.btnResetProperties = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemPictureEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.propertyDescriptionControl = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
            this.panelButtonEdit = new DevExpress.XtraEditors.PanelControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnApply = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.behaviorManager = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.dragDropEventsGrid = new DevExpress.Utils.DragDrop.DragDropEvents(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).BeginInit();
            this.panelFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelButtonEdit)).BeginInit();
            this.panelButtonEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager)).BeginInit();
            this.SuspendLayout();
            // 
            // panelFill
            // 
            this.panelFill.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 60F)});
            this.panelFill.Controls.Add(this.listBox);
            this.panelFill.Controls.Add(this.propertyGrid);
            this.panelFill.Controls.Add(this.propertyDescriptionControl);
            this.panelFill.Controls.Add(this.panelButtonEdit);
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(3, 20);
            this.panelFill.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.panelFill.Name = "panelFill";
            this.panelFill.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 30F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 85F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 32F)});
            this.panelFill.Size = new System.Drawing.Size(584, 374);
            this.panelFill.TabIndex = 0;
            // 
            // listBox
            // 
            this.behaviorManager.SetBehaviors(this.listBox, new DevExpress.Utils.Behaviors.Behavior[] {
            DevExpress.Utils.DragDrop.DragDropBehavior.Create(typeof(DevExpress.XtraTreeList.TreeListDragDropSource), true, true, true, true, this.dragDropEventsGrid)});
            this.listBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.panelFill.SetColumn(this.listBox, 0);
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.EnableFocusChange = true;
            this.listBox.IncrementalSearchText = string.Empty;
            this.listBox.Location = new System.Drawing.Point(6, 6);
            this.listBox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.listBox.Name = "listBox";
            this.listBox.OptionsBehavior.Editable = false;
            this.listBox.OptionsBehavior.ReadOnly = true;
            this.listBox.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.listBox.OptionsSelection.SelectNodesOnRightClick = true;
            this.listBox.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.RowFullFocus;
            this.listBox.OptionsView.ShowColumns = false;
            this.listBox.OptionsView.ShowHorzLines = false;
            this.listBox.OptionsView.ShowIndicator = false;
            this.listBox.OptionsView.ShowRoot = false;
            this.listBox.OptionsView.ShowVertLines = false;
            this.panelFill.SetRow(this.listBox, 0);
            this.panelFill.SetRowSpan(this.listBox, 3);
            this.listBox.Size = new System.Drawing.Size(225, 313);
            this.listBox.TabIndex = 5;
            this.listBox.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.listBox_FocusedNodeChanged);
            this.listBox.SelectionChanged += new System.EventHandler(this.listBox_SelectionChanged);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.panelFill.SetColumn(this.propertyGrid, 1);
            this.propertyGrid.DefaultEditors.AddRange(new DevExpress.XtraVerticalGrid.Rows.DefaultEditor[] {
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(bool), this.repositoryItemCheckEdit)});
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(237, 6);
            this.propertyGrid.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.propertyGrid.MenuManager = this.barManager;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.OptionsView.ShowRootCategories = false;
            this.propertyGrid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit,
            this.repositoryItemCheckEdit});
            this.panelFill.SetRow(this.propertyGrid, 0);
            this.panelFill.SetRowSpan(this.propertyGrid, 2);
            this.propertyGrid.Size = new System.Drawing.Size(341, 243);
            this.propertyGrid.TabIndex = 4;
            this.propertyGrid.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.propertyGrid_CellValueChanged);
            // 
            // repositoryItemCheckEdit
            // 
            this.repositoryItemCheckEdit.AutoHeight = false;
            this.repositoryItemCheckEdit.Caption = string.Empty;
            this.repositoryItemCheckEdit.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.repositoryItemCheckEdit.Name = "repositoryItemCheckEdit";
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnResetProperties,
            this.bbtnAdd,
            this.bbtnDelete,
            this.bbtnDuplicate});
            this.barManager.MainMenu = this.bar;
            this.barManager.MaxItemId = 4;
            // 
            // bar
            // 
            this.bar.DockCol = 0;
            this.bar.DockRow = 0;
            this.bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbtnAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbtnDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbtnDuplicate)});
            this.bar.OptionsBar.AllowQuickCustomization = false;
            this.bar.OptionsBar.DisableCustomization = true;
            this.bar.OptionsBar.DrawDragBorder = false;
            this.bar.OptionsBar.MultiLine = true;
            this.bar.OptionsBar.UseWholeRow = true;
            // 
            // bbtnAdd
            // 
            this.bbtnAdd.Id = 0;
            this.bbtnAdd.Name = "bbtnAdd";
            this.bbtnAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnAdd_ItemClick);
            // 
            // bbtnDelete
            // 
            this.bbtnDelete.Id = 1;
            this.bbtnDelete.Name = "bbtnDelete";
            this.bbtnDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnDelete_ItemClick);
            // 
            // bbtnDuplicate
            // 
            this.bbtnDuplicate.Id = 2;
            this.bbtnDuplicate.Name = "bbtnDuplicate";
            this.bbtnDuplicate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnDuplicate_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(584, 20);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 394);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(584, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 20);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 374);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(584, 20);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 374);
            // 
            // btnResetProperties
            // 
            this.btnResetProperties.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.btnResetProperties.Hint = null;
            this.btnResetProperties.Id = 3;
            this.btnResetProperties.Name = "btnResetProperties";
            this.btnResetProperties.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnResetProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnResetProperties_ItemClick);
            // 
            // repositoryItemPictureEdit
            // 
            this.repositoryItemPictureEdit.Name = "repositoryItemPictureEdit";
            this.repositoryItemPictureEdit.PictureAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.repositoryItemPictureEdit.ShowEditMenuItem = DevExpress.Utils.DefaultBoolean.True;
            this.repositoryItemPictureEdit.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.repositoryItemPictureEdit.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.repositoryItemPictureEdit1_ParseEditValue);
            this.repositoryItemPictureEdit.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.repositoryItemPictureEdit1_ParseEditValue);
            // 
            // propertyDescriptionControl
            // 
            this.panelFill.SetColumn(this.propertyDescriptionControl, 1);
            this.propertyDescriptionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyDescriptionControl.Location = new System.Drawing.Point(237, 255);
            this.propertyDescriptionControl.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.propertyDescriptionControl.Name = "propertyDescriptionControl";
            this.propertyDescriptionControl.PropertyGrid = this.propertyGrid;
            this.panelFill.SetRow(this.propertyDescriptionControl, 2);
            this.propertyDescriptionControl.Size = new System.Drawing.Size(341, 63);
            this.propertyDescriptionControl.TabIndex = 7;
            this.propertyDescriptionControl.TabStop = false;
            // 
            // panelButtonEdit
            // 
            this.panelButtonEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelFill.SetColumn(this.panelButtonEdit, 0);
            this.panelFill.SetColumnSpan(this.panelButtonEdit, 2);
            this.panelButtonEdit.Controls.Add(this.btnOk);
            this.panelButtonEdit.Controls.Add(this.btnApply);
            this.panelButtonEdit.Controls.Add(this.btnCancel);
            this.panelButtonEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButtonEdit.Location = new System.Drawing.Point(0, 322);
            this.panelButtonEdit.Margin = new System.Windows.Forms.Padding(0);
            this.panelButtonEdit.Name = "panelButtonEdit";
            this.panelFill.SetRow(this.panelButtonEdit, 3);
            this.panelButtonEdit.Size = new System.Drawing.Size(584, 32);
            this.panelButtonEdit.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(341, 3);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(422, 3);
            this.btnApply.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 1;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click2);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(503, 3);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnResetProperties)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // dragDropEventsGrid
            // 
            this.dragDropEventsGrid.DragOver += new DevExpress.Utils.DragDrop.DragOverEventHandler(this.dragDropEventsGrid_DragOver);
            this.dragDropEventsGrid.DragDrop += new DevExpress.Utils.DragDrop.DragDropEventHandler(this.dragDropEventsGrid_DragDrop);
            // 
            // ViewPropertyGridBase
            // 
            this.Appearance.Options.UseFont = true;
            this.IconOptions.ShowIcon = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(584, 394);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1000, 1000);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 433);
            this.Name = "ViewPropertyGridBase";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).EndInit();
            this.panelFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelButtonEdit)).EndInit();
            this.panelButtonEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected DevExpress.XtraEditors.PanelControl panelButtonEdit;
        protected DevExpress.XtraEditors.SimpleButton btnCancel;
        protected DevExpress.XtraEditors.SimpleButton btnApply;
        protected DevExpress.XtraVerticalGrid.PropertyGridControl propertyGrid;
        protected Atom.Mvp.Form.Controls.AtomDxTreeList listBox;
        protected DevExpress.Utils.Layout.TablePanel panelFill;
        protected DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraVerticalGrid.PropertyDescriptionControl propertyDescriptionControl;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar;
        private DevExpress.XtraBars.BarButtonItem bbtnAdd;
        private DevExpress.XtraBars.BarButtonItem bbtnDelete;
        private DevExpress.XtraBars.BarButtonItem bbtnDuplicate;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnResetProperties;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager;
        private DevExpress.Utils.DragDrop.DragDropEvents dragDropEventsGrid;
    }
}
