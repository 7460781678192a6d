namespace LapMonitor.Views;

public partial class ViewAlarm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private DevExpress.XtraTreeList.TreeList treeView;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
    private DevExpress.Utils.SvgImageCollection svgImageSelect;
    private DevExpress.XtraBars.PopupMenu popupMenuNode;
    private DevExpress.XtraBars.BarButtonItem BtnAddAlarm;
    private DevExpress.XtraBars.BarButtonItem BtnAddGroup;
    private DevExpress.XtraBars.BarManager barManager1;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem btnAddAllChannels;
    private DevExpress.XtraBars.BarButtonItem BtnDelete;
    private DevExpress.XtraBars.BarButtonItem BtnEnableAlarm;
    private DevExpress.XtraBars.BarButtonItem BtnExpandAll;
    private DevExpress.XtraBars.BarButtonItem BtnCollapseAll;
    private DevExpress.XtraBars.Bar topBar;
    private DevExpress.XtraBars.BarEditItem CtrlAlarmSet;
    private DevExpress.XtraBars.BarButtonItem BtnAddSet;
    private DevExpress.XtraBars.BarButtonItem RemoveSet;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
    private DevExpress.XtraBars.BarButtonItem btnRename;
    private DevExpress.XtraBars.BarEditItem CtrlLayout;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox2;
    private DevExpress.XtraBars.BarCheckItem btnSearch;
    private DevExpress.XtraBars.BarCheckItem BtnSort;

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewAlarm));
        treeView = new DevExpress.XtraTreeList.TreeList();
        treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        svgImageSelect = new DevExpress.Utils.SvgImageCollection(components);
        popupMenuNode = new DevExpress.XtraBars.PopupMenu(components);
        BtnAddAlarm = new DevExpress.XtraBars.BarButtonItem();
        BtnAddGroup = new DevExpress.XtraBars.BarButtonItem();
        btnAddAllChannels = new DevExpress.XtraBars.BarButtonItem();
        btnRename = new DevExpress.XtraBars.BarButtonItem();
        BtnEnableAlarm = new DevExpress.XtraBars.BarButtonItem();
        BtnDelete = new DevExpress.XtraBars.BarButtonItem();
        BtnExpandAll = new DevExpress.XtraBars.BarButtonItem();
        BtnCollapseAll = new DevExpress.XtraBars.BarButtonItem();
        CtrlLayout = new DevExpress.XtraBars.BarEditItem();
        repositoryItemComboBox2 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        barManager1 = new DevExpress.XtraBars.BarManager(components);
        topBar = new DevExpress.XtraBars.Bar();
        CtrlAlarmSet = new DevExpress.XtraBars.BarEditItem();
        repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        BtnAddSet = new DevExpress.XtraBars.BarButtonItem();
        RemoveSet = new DevExpress.XtraBars.BarButtonItem();
        BtnSort = new DevExpress.XtraBars.BarCheckItem();
        btnSearch = new DevExpress.XtraBars.BarCheckItem();
        barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        bar1 = new DevExpress.XtraBars.Bar();
        ((System.ComponentModel.ISupportInitialize)treeView).BeginInit();
        ((System.ComponentModel.ISupportInitialize)svgImageSelect).BeginInit();
        ((System.ComponentModel.ISupportInitialize)popupMenuNode).BeginInit();
        ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox2).BeginInit();
        ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
        ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox1).BeginInit();
        SuspendLayout();
        // 
        // treeView
        // 
        treeView.AllowDrop = true;
        treeView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        treeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumnName });
        treeView.Dock = System.Windows.Forms.DockStyle.Fill;
        treeView.EnableDynamicLoading = false;
        treeView.Location = new System.Drawing.Point(0, 28);
        treeView.Name = "treeView";
        treeView.OptionsBehavior.Editable = false;
        treeView.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Multiple;
        treeView.OptionsFind.AllowIncrementalSearch = true;
        treeView.OptionsFind.ExpandNodesOnIncrementalSearch = true;
        treeView.OptionsFind.ShowCloseButton = false;
        treeView.OptionsMenu.ShowExpandCollapseItems = false;
        treeView.OptionsSelection.MultiSelect = true;
        treeView.OptionsView.ShowColumns = false;
        treeView.OptionsView.ShowHorzLines = false;
        treeView.OptionsView.ShowIndicator = false;
        treeView.OptionsView.ShowVertLines = false;
        treeView.SelectImageList = svgImageSelect;
        treeView.Size = new System.Drawing.Size(604, 367);
        treeView.TabIndex = 2;
        treeView.AfterExpand += TreeView_AfterExpand;
        treeView.AfterCollapse += TreeView_AfterCollapse;
        treeView.FocusedNodeChanged += TreeView_FocusedNodeChanged;
        treeView.ValidatingEditor += TreeView_ValidatingEditor;
        treeView.SelectionChanged += TreeView_SelectionChanged;
        treeView.HiddenEditor += TreeView_HiddenEditor;
        treeView.DragDrop += TreeView_DragDrop;
        treeView.DragOver += TreeView_DragOver;
        treeView.MouseClick += TreeView_MouseDown;
        treeView.MouseDown += TreeView_MouseDown;
        // 
        // treeListColumnName
        // 
        treeListColumnName.Caption = "Name";
        treeListColumnName.FieldName = "Name";
        treeListColumnName.Name = "treeListColumnName";
        treeListColumnName.Visible = true;
        treeListColumnName.VisibleIndex = 0;
        // 
        // svgImageSelect
        // 
        svgImageSelect.Add("security_bug", "image://svgimages/icon builder/security_bug.svg");
        svgImageSelect.Add("Folder", "Folder", typeof(Properties.Resources));
        svgImageSelect.Add("FolderWarning", "FolderWarning", typeof(Properties.Resources));
        svgImageSelect.Add("FolderError", "FolderError", typeof(Properties.Resources));
        svgImageSelect.Add("Channel", "Channel", typeof(Properties.Resources));
        svgImageSelect.Add("AlarmWarning", "AlarmWarning", typeof(Properties.Resources));
        svgImageSelect.Add("AlarmError", "AlarmError", typeof(Properties.Resources));
        svgImageSelect.Add("AlarmDisabled", "AlarmDisabled", typeof(Properties.Resources));
        // 
        // popupMenuNode
        // 
        popupMenuNode.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(BtnAddAlarm), new DevExpress.XtraBars.LinkPersistInfo(BtnAddGroup), new DevExpress.XtraBars.LinkPersistInfo(btnAddAllChannels), new DevExpress.XtraBars.LinkPersistInfo(btnRename), new DevExpress.XtraBars.LinkPersistInfo(BtnEnableAlarm), new DevExpress.XtraBars.LinkPersistInfo(BtnDelete), new DevExpress.XtraBars.LinkPersistInfo(BtnExpandAll), new DevExpress.XtraBars.LinkPersistInfo(BtnCollapseAll), new DevExpress.XtraBars.LinkPersistInfo(CtrlLayout) });
        popupMenuNode.Manager = barManager1;
        popupMenuNode.Name = "popupMenuNode";
        // 
        // BtnAddAlarm
        // 
        BtnAddAlarm.Caption = "Add channel";
        BtnAddAlarm.Id = 0;
        BtnAddAlarm.ImageOptions.SvgImage = Properties.Resources.ChannelAdd;
        BtnAddAlarm.Name = "BtnAddAlarm";
        BtnAddAlarm.ItemClick += AddAlarm_Click;
        // 
        // BtnAddGroup
        // 
        BtnAddGroup.Caption = "Add group";
        BtnAddGroup.Id = 1;
        BtnAddGroup.ImageOptions.SvgImage = Properties.Resources.FolderAdd;
        BtnAddGroup.Name = "BtnAddGroup";
        BtnAddGroup.ItemClick += AddGroup_Click;
        // 
        // btnAddAllChannels
        // 
        btnAddAllChannels.Caption = "Add all datasources";
        btnAddAllChannels.Id = 2;
        btnAddAllChannels.ImageOptions.SvgImage = Properties.Resources.ChannelAdd;
        btnAddAllChannels.Name = "btnAddAllChannels";
        btnAddAllChannels.ItemClick += AddAllChannels_Click;
        // 
        // btnRename
        // 
        btnRename.Caption = "Rename";
        btnRename.Id = 14;
        btnRename.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("btnRename.ImageOptions.SvgImage");
        btnRename.Name = "btnRename";
        btnRename.ItemClick += Rename_Click;
        // 
        // BtnEnableAlarm
        // 
        BtnEnableAlarm.Caption = "Enable / Disable";
        BtnEnableAlarm.GroupIndex = 10;
        BtnEnableAlarm.Id = 4;
        BtnEnableAlarm.ImageOptions.SvgImage = Properties.Resources.AlarmDisabled;
        BtnEnableAlarm.Name = "BtnEnableAlarm";
        BtnEnableAlarm.ItemClick += Enable_Click;
        // 
        // BtnDelete
        // 
        BtnDelete.Caption = "Delete";
        BtnDelete.GroupIndex = 10;
        BtnDelete.Id = 3;
        BtnDelete.ImageOptions.SvgImage = Properties.Resources.Delete;
        BtnDelete.Name = "BtnDelete";
        BtnDelete.ItemClick += Delete_Click;
        // 
        // BtnExpandAll
        // 
        BtnExpandAll.Caption = "Expand all";
        BtnExpandAll.GroupIndex = 20;
        BtnExpandAll.Id = 5;
        BtnExpandAll.ImageOptions.SvgImage = Properties.Resources.ExpandNodes;
        BtnExpandAll.Name = "BtnExpandAll";
        BtnExpandAll.ItemClick += ExpandAll_Click;
        // 
        // BtnCollapseAll
        // 
        BtnCollapseAll.Caption = "Collapse all";
        BtnCollapseAll.GroupIndex = 20;
        BtnCollapseAll.Id = 6;
        BtnCollapseAll.ImageOptions.SvgImage = Properties.Resources.CollapseNodes;
        BtnCollapseAll.Name = "BtnCollapseAll";
        BtnCollapseAll.ItemClick += CollapseAll_Click;
        // 
        // CtrlLayout
        // 
        CtrlLayout.Caption = "Layout";
        CtrlLayout.Edit = repositoryItemComboBox2;
        CtrlLayout.Id = 15;
        CtrlLayout.Name = "CtrlLayout";
        CtrlLayout.Size = new System.Drawing.Size(120, 0);
        CtrlLayout.EditValueChanged += CtrlLayout_EditValueChanged;
        // 
        // repositoryItemComboBox2
        // 
        repositoryItemComboBox2.AutoHeight = false;
        repositoryItemComboBox2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        repositoryItemComboBox2.Name = "repositoryItemComboBox2";
        // 
        // barManager1
        // 
        barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { topBar });
        barManager1.DockControls.Add(barDockControlTop);
        barManager1.DockControls.Add(barDockControlBottom);
        barManager1.DockControls.Add(barDockControlLeft);
        barManager1.DockControls.Add(barDockControlRight);
        barManager1.Form = this;
        barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { BtnAddAlarm, BtnAddGroup, btnAddAllChannels, BtnDelete, BtnEnableAlarm, BtnExpandAll, BtnCollapseAll, CtrlAlarmSet, BtnAddSet, RemoveSet, btnRename, CtrlLayout, btnSearch, BtnSort });
        barManager1.MaxItemId = 19;
        barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemComboBox1, repositoryItemComboBox2 });
        // 
        // topBar
        // 
        topBar.BarName = "topBarAlarm";
        topBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
        topBar.DockCol = 0;
        topBar.DockRow = 0;
        topBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        topBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(CtrlAlarmSet, true), new DevExpress.XtraBars.LinkPersistInfo(BtnAddSet), new DevExpress.XtraBars.LinkPersistInfo(RemoveSet), new DevExpress.XtraBars.LinkPersistInfo(BtnCollapseAll, true), new DevExpress.XtraBars.LinkPersistInfo(BtnExpandAll), new DevExpress.XtraBars.LinkPersistInfo(BtnSort, true), new DevExpress.XtraBars.LinkPersistInfo(btnSearch, true) });
        topBar.OptionsBar.AllowQuickCustomization = false;
        topBar.OptionsBar.DrawDragBorder = false;
        topBar.Text = "Alarmes";
        // 
        // CtrlAlarmSet
        // 
        CtrlAlarmSet.Caption = "Channel set:";
        CtrlAlarmSet.Edit = repositoryItemComboBox1;
        CtrlAlarmSet.Id = 8;
        CtrlAlarmSet.Name = "CtrlAlarmSet";
        CtrlAlarmSet.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
        CtrlAlarmSet.Size = new System.Drawing.Size(200, 0);
        CtrlAlarmSet.EditValueChanged += AlarmSet_EditValueChanged;
        // 
        // repositoryItemComboBox1
        // 
        repositoryItemComboBox1.AutoHeight = false;
        repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        repositoryItemComboBox1.Name = "repositoryItemComboBox1";
        // 
        // BtnAddSet
        // 
        BtnAddSet.Caption = "Add a set";
        BtnAddSet.Id = 9;
        BtnAddSet.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("BtnAddSet.ImageOptions.SvgImage");
        BtnAddSet.Name = "BtnAddSet";
        BtnAddSet.ItemClick += AlarmSetAdd_Click;
        // 
        // RemoveSet
        // 
        RemoveSet.Caption = "Remove the current set";
        RemoveSet.Id = 10;
        RemoveSet.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("RemoveSet.ImageOptions.SvgImage");
        RemoveSet.Name = "RemoveSet";
        RemoveSet.ItemClick += AlarmSetRemove_Click;
        // 
        // BtnSort
        // 
        BtnSort.Caption = "Sort channels";
        BtnSort.Id = 18;
        BtnSort.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("BtnSort.ImageOptions.SvgImage");
        BtnSort.Name = "BtnSort";
        BtnSort.ItemClick += SortAlarms_Click;
        // 
        // btnSearch
        // 
        btnSearch.Caption = "Search";
        btnSearch.Id = 16;
        btnSearch.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("btnSearch.ImageOptions.SvgImage");
        btnSearch.Name = "btnSearch";
        btnSearch.ItemClick += BtnSearch_ItemClick;
        // 
        // barDockControlTop
        // 
        barDockControlTop.CausesValidation = false;
        barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        barDockControlTop.Location = new System.Drawing.Point(0, 0);
        barDockControlTop.Manager = barManager1;
        barDockControlTop.Size = new System.Drawing.Size(604, 28);
        // 
        // barDockControlBottom
        // 
        barDockControlBottom.CausesValidation = false;
        barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        barDockControlBottom.Location = new System.Drawing.Point(0, 395);
        barDockControlBottom.Manager = barManager1;
        barDockControlBottom.Size = new System.Drawing.Size(604, 0);
        // 
        // barDockControlLeft
        // 
        barDockControlLeft.CausesValidation = false;
        barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        barDockControlLeft.Location = new System.Drawing.Point(0, 28);
        barDockControlLeft.Manager = barManager1;
        barDockControlLeft.Size = new System.Drawing.Size(0, 367);
        // 
        // barDockControlRight
        // 
        barDockControlRight.CausesValidation = false;
        barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        barDockControlRight.Location = new System.Drawing.Point(604, 28);
        barDockControlRight.Manager = barManager1;
        barDockControlRight.Size = new System.Drawing.Size(0, 367);
        // 
        // bar1
        // 
        bar1.BarName = "Custom 3";
        bar1.DockCol = 0;
        bar1.DockRow = 1;
        bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        bar1.Text = "Custom 3";
        // 
        // ViewAlarm
        // 
        Appearance.Options.UseFont = true;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(604, 395);
        Controls.Add(treeView);
        Controls.Add(barDockControlLeft);
        Controls.Add(barDockControlRight);
        Controls.Add(barDockControlBottom);
        Controls.Add(barDockControlTop);
        IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("ViewAlarm.IconOptions.Icon");
        Name = "ViewAlarm";
        TabText = "Channels";
        Text = "Channels";
        Shown += ViewAlarm_Shown;
        ((System.ComponentModel.ISupportInitialize)treeView).EndInit();
        ((System.ComponentModel.ISupportInitialize)svgImageSelect).EndInit();
        ((System.ComponentModel.ISupportInitialize)popupMenuNode).EndInit();
        ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox2).EndInit();
        ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
        ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox1).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
