namespace LapMonitor.Views
{
    partial class ViewMainForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewMainForm));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.topBar1 = new DevExpress.XtraBars.Bar();
            this.menuNewProject = new DevExpress.XtraBars.BarButtonItem();
            this.menuOpenProject = new DevExpress.XtraBars.BarButtonItem();
            this.menuProperties = new DevExpress.XtraBars.BarButtonItem();
            this.menuPrint = new DevExpress.XtraBars.BarButtonItem();
            this.topBar2 = new DevExpress.XtraBars.Bar();
            this.menuNewAlarmGraph = new DevExpress.XtraBars.BarButtonItem();
            this.menuSurveillance = new DevExpress.XtraBars.BarButtonItem();
            this.menuLapSelection = new DevExpress.XtraBars.BarButtonItem();
            this.menuAlarm = new DevExpress.XtraBars.BarButtonItem();
            this.menuAlarmProperties = new DevExpress.XtraBars.BarButtonItem();
            this.menuProjectBrowser = new DevExpress.XtraBars.BarButtonItem();
            this.topBar3 = new CustomBar();
            this.menuGlobalHorizontalScale = new DevExpress.XtraBars.BarCheckItem();
            this.barEditGlobalHScaleMin = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.barEditGlobalHScaleMax = new DevExpress.XtraBars.BarEditItem();
            this.forceHorizontalScaleToolStripMenuItem = new DevExpress.XtraBars.BarSubItem();
            this.noneToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.lapsToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.timeOfTheDayToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.sortDataallLapsToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.sortDatabyRunToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.menuShowRunsLimits = new DevExpress.XtraBars.BarCheckItem();
            this.menuShowTags = new DevExpress.XtraBars.BarCheckItem();
            this.menuAlwaysShowLastLap = new DevExpress.XtraBars.BarCheckItem();
            this.topBar4 = new DevExpress.XtraBars.Bar();
            this.menuRefreshData = new DevExpress.XtraBars.BarButtonItem();
            this.menuLockSessionData = new DevExpress.XtraBars.BarCheckItem();
            this.menuAutoFilter = new DevExpress.XtraBars.BarButtonItem();
            this.menuExportData = new DevExpress.XtraBars.BarButtonItem();
            this.menuAlarmSummary = new DevExpress.XtraBars.BarButtonItem();
            this.menuImportProject = new DevExpress.XtraBars.BarButtonItem();
            this.menuLapReportAnomalyDetection = new DevExpress.XtraBars.BarCheckItem();
            this.barStatus = new DevExpress.XtraBars.Bar();
            this.tslAppStatus = new DevExpress.XtraBars.BarStaticItem();
            this.tslLastLapReportReading = new DevExpress.XtraBars.BarStaticItem();
            this.tslDuplicateLapCount = new DevExpress.XtraBars.BarStaticItem();
            this.tslLastMainSessionReading = new DevExpress.XtraBars.BarStaticItem();
            this.tslLastSecondarySessionReading = new DevExpress.XtraBars.BarStaticItem();
            this.tsLapReportOnError = new DevExpress.XtraBars.BarStaticItem();
            this.btWebAPI = new DevExpress.XtraBars.BarStaticItem();
            this.barMain = new DevExpress.XtraBars.Bar();
            this.menuFichier = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuFile = new DevExpress.XtraBars.PopupMenu(this.components);
            this.menuRecent = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuRecent = new DevExpress.XtraBars.PopupMenu(this.components);
            this.menuQuit = new DevExpress.XtraBars.BarButtonItem();
            this.menuVue = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuDisplay = new DevExpress.XtraBars.PopupMenu(this.components);
            this.menuLog = new DevExpress.XtraBars.BarButtonItem();
            this.menuUseAllSessionsForDefaultScales = new DevExpress.XtraBars.BarCheckItem();
            this.menuTopBar = new DevExpress.XtraBars.BarCheckItem();
            this.menuStatusBar = new DevExpress.XtraBars.BarCheckItem();
            this.menuShowLegends = new DevExpress.XtraBars.BarCheckItem();
            this.menuAlwaysShowSecondarySessionsInLegend = new DevExpress.XtraBars.BarCheckItem();
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.allowDisplayWarningPopupToolStripMenuItem = new DevExpress.XtraBars.BarCheckItem();
            this.menuOutils = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuTools = new DevExpress.XtraBars.PopupMenu(this.components);
            this.menuOptions = new DevExpress.XtraBars.BarButtonItem();
            this.menuAide = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenuHelp = new DevExpress.XtraBars.PopupMenu(this.components);
            this.menuAbout = new DevExpress.XtraBars.BarButtonItem();
            this.btnUserGuide = new DevExpress.XtraBars.BarButtonItem();
            this.menuLicense = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.menuChangeLog = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRecent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDisplay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuTools)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // AtomMultiLayout
            // 
            this.AtomMultiLayout.Location = new System.Drawing.Point(0, 81);
            this.AtomMultiLayout.Size = new System.Drawing.Size(884, 428);
            // 
            // panelBottom
            // 
            this.panelBottom.Location = new System.Drawing.Point(0, 509);
            this.panelBottom.Size = new System.Drawing.Size(884, 24);
            this.panelBottom.Visible = false;
            // 
            // panelRight
            // 
            this.panelRight.Location = new System.Drawing.Point(884, 81);
            this.panelRight.Size = new System.Drawing.Size(0, 428);
            // 
            // panelLeft
            // 
            this.panelLeft.Location = new System.Drawing.Point(0, 81);
            this.panelLeft.Size = new System.Drawing.Size(0, 428);
            // 
            // panelTop
            // 
            this.panelTop.Location = new System.Drawing.Point(0, 81);
            this.panelTop.Size = new System.Drawing.Size(884, 0);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.topBar1,
            this.topBar2,
            this.topBar3,
            this.topBar4,
            this.barStatus,
            this.barMain});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.menuNewProject,
            this.menuOpenProject,
            this.menuProperties,
            this.menuPrint,
            this.menuRecent,
            this.menuFichier,
            this.menuNewAlarmGraph,
            this.menuSurveillance,
            this.menuLapSelection,
            this.menuAlarm,
            this.menuAlarmProperties,
            this.menuProjectBrowser,
            this.menuLog,
            this.menuGlobalHorizontalScale,
            this.noneToolStripMenuItem,
            this.lapsToolStripMenuItem,
            this.timeOfTheDayToolStripMenuItem,
            this.sortDataallLapsToolStripMenuItem,
            this.sortDatabyRunToolStripMenuItem,
            this.forceHorizontalScaleToolStripMenuItem,
            this.menuShowRunsLimits,
            this.menuShowTags,
            this.menuAlwaysShowLastLap,
            this.menuUseAllSessionsForDefaultScales,
            this.menuTopBar,
            this.menuShowLegends,
            this.menuAlwaysShowSecondarySessionsInLegend,
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem,
            this.allowDisplayWarningPopupToolStripMenuItem,
            this.menuVue,
            this.menuOptions,
            this.menuRefreshData,
            this.menuLockSessionData,
            this.menuAutoFilter,
            this.menuAlarmSummary,
            this.menuImportProject,
            this.menuExportData,
            this.menuOutils,
            this.menuAbout,
            this.menuLicense,
            this.menuAide,
            this.barEditGlobalHScaleMin,
            this.barEditGlobalHScaleMax,
            this.barEditItem1,
            this.tslAppStatus,
            this.tslLastLapReportReading,
            this.tslDuplicateLapCount,
            this.tslLastMainSessionReading,
            this.tslLastSecondarySessionReading,
            this.menuQuit,
            this.btnUserGuide,
            this.menuStatusBar,
            this.tsLapReportOnError,
            this.btWebAPI,
            this.menuLapReportAnomalyDetection,
            this.menuChangeLog});
            this.barManager1.MainMenu = this.barMain;
            this.barManager1.MaxItemId = 69;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1});
            this.barManager1.StatusBar = this.barStatus;
            this.barManager1.CustomDrawItem += new DevExpress.XtraBars.BarItemCustomDrawEventHandler(this.BarManager1_CustomDrawItem);
            // 
            // topBar1
            // 
            this.topBar1.BarName = "Toolbar1";
            this.topBar1.DockCol = 0;
            this.topBar1.DockRow = 1;
            this.topBar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.topBar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, this.menuNewProject, "", false, false, true, 0),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, this.menuOpenProject, "", false, false, true, 0),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, this.menuProperties, "", false, false, true, 0),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, this.menuPrint, "", false, false, true, 0)});
            this.topBar1.Text = "File";
            this.topBar1.VisibleChanged += new System.EventHandler(this.TopBar_VisibleChanged);
            // 
            // menuNewProject
            // 
            this.menuNewProject.AccessibleName = "menuNewProject";
            this.menuNewProject.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuNewProject.Caption = "New Project";
            this.menuNewProject.Hint = null;
            this.menuNewProject.Id = 0;
            this.menuNewProject.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ProjectAdd;
            this.menuNewProject.Name = "menuNewProject";
            this.menuNewProject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuNewEvent_Click);
            // 
            // menuOpenProject
            // 
            this.menuOpenProject.AccessibleName = "menuOpenProject";
            this.menuOpenProject.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuOpenProject.Caption = "Open Project";
            this.menuOpenProject.Hint = null;
            this.menuOpenProject.Id = 1;
            this.menuOpenProject.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ProjectOpen;
            this.menuOpenProject.Name = "menuOpenProject";
            this.menuOpenProject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuOpenEvent_Click);
            // 
            // menuProperties
            // 
            this.menuProperties.AccessibleName = "menuProperties";
            this.menuProperties.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuProperties.Caption = "Properties";
            this.menuProperties.Hint = null;
            this.menuProperties.Id = 2;
            this.menuProperties.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Parameter;
            this.menuProperties.Name = "menuProperties";
            this.menuProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuProperties_Click);
            // 
            // menuPrint
            // 
            this.menuPrint.AccessibleName = "menuPrint";
            this.menuPrint.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuPrint.Caption = "Reports";
            this.menuPrint.Hint = null;
            this.menuPrint.Id = 3;
            this.menuPrint.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Report;
            this.menuPrint.Name = "menuPrint";
            this.menuPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuPrint_Click);
            // 
            // topBar2
            // 
            this.topBar2.BarName = "Toolbar2";
            this.topBar2.DockCol = 1;
            this.topBar2.DockRow = 1;
            this.topBar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.topBar2.FloatLocation = new System.Drawing.Point(38, 177);
            this.topBar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuNewAlarmGraph),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuSurveillance),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLapSelection),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarm),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarmProperties),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuProjectBrowser)});
            this.topBar2.Offset = 123;
            this.topBar2.Text = "Display";
            this.topBar2.VisibleChanged += new System.EventHandler(this.TopBar_VisibleChanged);
            // 
            // menuNewAlarmGraph
            // 
            this.menuNewAlarmGraph.AccessibleName = "menuNewAlarmGraph";
            this.menuNewAlarmGraph.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuNewAlarmGraph.Caption = "New Graph";
            this.menuNewAlarmGraph.Hint = null;
            this.menuNewAlarmGraph.Id = 7;
            this.menuNewAlarmGraph.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Graph;
            this.menuNewAlarmGraph.Name = "menuNewAlarmGraph";
            this.menuNewAlarmGraph.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuNewAlarmGraph_Click);
            // 
            // menuSurveillance
            // 
            this.menuSurveillance.AccessibleName = "menuSurveillance";
            this.menuSurveillance.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuSurveillance.Caption = "New Monitor window";
            this.menuSurveillance.Hint = null;
            this.menuSurveillance.Id = 8;
            this.menuSurveillance.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Monitor;
            this.menuSurveillance.Name = "menuSurveillance";
            this.menuSurveillance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuSurveillance_Click);
            // 
            // menuLapSelection
            // 
            this.menuLapSelection.AccessibleName = "menuLapSelection";
            this.menuLapSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuLapSelection.Caption = "Lap selection";
            this.menuLapSelection.Hint = null;
            this.menuLapSelection.Id = 9;
            this.menuLapSelection.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Lap;
            this.menuLapSelection.Name = "menuLapSelection";
            this.menuLapSelection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuLapSelection_Click);
            // 
            // menuAlarm
            // 
            this.menuAlarm.AccessibleName = "menuAlarm";
            this.menuAlarm.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAlarm.Caption = "Channels";
            this.menuAlarm.Hint = null;
            this.menuAlarm.Id = 10;
            this.menuAlarm.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Channel;
            this.menuAlarm.Name = "menuAlarm";
            this.menuAlarm.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAlarm_Click);
            // 
            // menuAlarmProperties
            // 
            this.menuAlarmProperties.AccessibleName = "menuAlarmProperties";
            this.menuAlarmProperties.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAlarmProperties.Caption = "Channel Properties";
            this.menuAlarmProperties.Hint = null;
            this.menuAlarmProperties.Id = 11;
            this.menuAlarmProperties.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ChannelProperties;
            this.menuAlarmProperties.Name = "menuAlarmProperties";
            this.menuAlarmProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAlarmProperties_Click);
            // 
            // menuProjectBrowser
            // 
            this.menuProjectBrowser.AccessibleName = "menuProjectBrowser";
            this.menuProjectBrowser.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuProjectBrowser.Caption = "Project browser";
            this.menuProjectBrowser.Hint = null;
            this.menuProjectBrowser.Id = 12;
            this.menuProjectBrowser.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ProjectBrowser;
            this.menuProjectBrowser.Name = "menuProjectBrowser";
            this.menuProjectBrowser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuProjectBrowser_Click);
            // 
            // topBar3
            // 
            this.topBar3.BarName = "Toolbar3";
            this.topBar3.DockCol = 2;
            this.topBar3.DockRow = 1;
            this.topBar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.topBar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuGlobalHorizontalScale),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditGlobalHScaleMin),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditGlobalHScaleMax),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Caption, this.forceHorizontalScaleToolStripMenuItem, " "),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuShowRunsLimits),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuShowTags),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlwaysShowLastLap)});
            this.topBar3.Offset = 341;
            this.topBar3.Text = "Graph options";
            this.topBar3.VisibleChanged += new System.EventHandler(this.TopBar_VisibleChanged);
            // 
            // menuGlobalHorizontalScale
            // 
            this.menuGlobalHorizontalScale.AccessibleName = "menuGlobalHorizontalScale";
            this.menuGlobalHorizontalScale.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuGlobalHorizontalScale.Caption = "Global horizontal scale";
            this.menuGlobalHorizontalScale.Hint = null;
            this.menuGlobalHorizontalScale.Id = 14;
            this.menuGlobalHorizontalScale.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ScaleHorizontal;
            this.menuGlobalHorizontalScale.Name = "menuGlobalHorizontalScale";
            this.menuGlobalHorizontalScale.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuGlobalHorizontalScale_Click);
            // 
            // barEditGlobalHScaleMin
            // 
            this.barEditGlobalHScaleMin.Caption = "Global H scale min";
            this.barEditGlobalHScaleMin.Edit = this.repositoryItemTextEdit1;
            this.barEditGlobalHScaleMin.EditWidth = 45;
            this.barEditGlobalHScaleMin.Id = 47;
            this.barEditGlobalHScaleMin.Name = "barEditGlobalHScaleMin";
            this.barEditGlobalHScaleMin.EditValueChanged += new System.EventHandler(this.BarEditGlobalHScale_EditValueChanged);
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.MaxLength = 5;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // barEditGlobalHScaleMax
            // 
            this.barEditGlobalHScaleMax.Caption = "Global H scale max";
            this.barEditGlobalHScaleMax.Edit = this.repositoryItemTextEdit1;
            this.barEditGlobalHScaleMax.EditWidth = 45;
            this.barEditGlobalHScaleMax.Id = 50;
            this.barEditGlobalHScaleMax.Name = "barEditGlobalHScaleMax";
            this.barEditGlobalHScaleMax.EditValueChanged += new System.EventHandler(this.BarEditGlobalHScale_EditValueChanged);
            // 
            // forceHorizontalScaleToolStripMenuItem
            // 
            this.forceHorizontalScaleToolStripMenuItem.AccessibleName = "forceHorizontalScaleToolStripMenuItem";
            this.forceHorizontalScaleToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.forceHorizontalScaleToolStripMenuItem.Caption = "Horizontal scale type";
            this.forceHorizontalScaleToolStripMenuItem.Id = 15;
            this.forceHorizontalScaleToolStripMenuItem.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.SortData;
            this.forceHorizontalScaleToolStripMenuItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.noneToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.lapsToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.timeOfTheDayToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.sortDataallLapsToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.sortDatabyRunToolStripMenuItem)});
            this.forceHorizontalScaleToolStripMenuItem.Name = "forceHorizontalScaleToolStripMenuItem";
            this.forceHorizontalScaleToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            superToolTip1.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            toolTipItem1.Text = "<b>Horizontal scale type</b>";
            superToolTip1.Items.Add(toolTipItem1);
            this.forceHorizontalScaleToolStripMenuItem.SuperTip = superToolTip1;
            // 
            // noneToolStripMenuItem
            // 
            this.noneToolStripMenuItem.AccessibleName = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.noneToolStripMenuItem.Caption = "None (graph defined)";
            this.noneToolStripMenuItem.Hint = null;
            this.noneToolStripMenuItem.Id = 16;
            this.noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            this.noneToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.noneToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.NoneToolStripMenuItem_ItemClick);
            // 
            // lapsToolStripMenuItem
            // 
            this.lapsToolStripMenuItem.AccessibleName = "lapsToolStripMenuItem";
            this.lapsToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.lapsToolStripMenuItem.Caption = "Laps";
            this.lapsToolStripMenuItem.Hint = null;
            this.lapsToolStripMenuItem.Id = 17;
            this.lapsToolStripMenuItem.Name = "lapsToolStripMenuItem";
            this.lapsToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lapsToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.LapsToolStripMenuItem_ItemClick);
            // 
            // timeOfTheDayToolStripMenuItem
            // 
            this.timeOfTheDayToolStripMenuItem.AccessibleName = "timeOfTheDayToolStripMenuItem";
            this.timeOfTheDayToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.timeOfTheDayToolStripMenuItem.Caption = "Time of the day";
            this.timeOfTheDayToolStripMenuItem.Hint = null;
            this.timeOfTheDayToolStripMenuItem.Id = 18;
            this.timeOfTheDayToolStripMenuItem.Name = "timeOfTheDayToolStripMenuItem";
            this.timeOfTheDayToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.timeOfTheDayToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.TimeOfTheDayToolStripMenuItem_ItemClick);
            // 
            // sortDataallLapsToolStripMenuItem
            // 
            this.sortDataallLapsToolStripMenuItem.AccessibleName = "sortDataallLapsToolStripMenuItem";
            this.sortDataallLapsToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.sortDataallLapsToolStripMenuItem.Caption = "Sort data (all laps)";
            this.sortDataallLapsToolStripMenuItem.Hint = null;
            this.sortDataallLapsToolStripMenuItem.Id = 19;
            this.sortDataallLapsToolStripMenuItem.Name = "sortDataallLapsToolStripMenuItem";
            this.sortDataallLapsToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.sortDataallLapsToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SortDataallLapsToolStripMenuItem_ItemClick);
            // 
            // sortDatabyRunToolStripMenuItem
            // 
            this.sortDatabyRunToolStripMenuItem.AccessibleName = "sortDatabyRunToolStripMenuItem";
            this.sortDatabyRunToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.sortDatabyRunToolStripMenuItem.Caption = "Sort data (group by run)";
            this.sortDatabyRunToolStripMenuItem.Hint = null;
            this.sortDatabyRunToolStripMenuItem.Id = 20;
            this.sortDatabyRunToolStripMenuItem.Name = "sortDatabyRunToolStripMenuItem";
            this.sortDatabyRunToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.sortDatabyRunToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SortDatabyRunToolStripMenuItem_ItemClick);
            // 
            // menuShowRunsLimits
            // 
            this.menuShowRunsLimits.AccessibleName = "menuShowRunsLimits";
            this.menuShowRunsLimits.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuShowRunsLimits.Caption = "Show runs limits";
            this.menuShowRunsLimits.Hint = null;
            this.menuShowRunsLimits.Id = 21;
            this.menuShowRunsLimits.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.RunBounds;
            this.menuShowRunsLimits.Name = "menuShowRunsLimits";
            this.menuShowRunsLimits.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuShowRunsLimits_Click);
            // 
            // menuShowTags
            // 
            this.menuShowTags.AccessibleName = "menuShowTags";
            this.menuShowTags.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuShowTags.Caption = "Show tags";
            this.menuShowTags.Hint = null;
            this.menuShowTags.Id = 22;
            this.menuShowTags.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Tag;
            this.menuShowTags.Name = "menuShowTags";
            this.menuShowTags.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuShowTags_Click);
            // 
            // menuAlwaysShowLastLap
            // 
            this.menuAlwaysShowLastLap.AccessibleName = "menuAlwaysShowLastLap";
            this.menuAlwaysShowLastLap.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAlwaysShowLastLap.Caption = "Always display last lap";
            this.menuAlwaysShowLastLap.Hint = null;
            this.menuAlwaysShowLastLap.Id = 23;
            this.menuAlwaysShowLastLap.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.End;
            this.menuAlwaysShowLastLap.Name = "menuAlwaysShowLastLap";
            this.menuAlwaysShowLastLap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAlwaysShowLastLap_Click);
            // 
            // topBar4
            // 
            this.topBar4.BarName = "Toolbar4";
            this.topBar4.DockCol = 3;
            this.topBar4.DockRow = 1;
            this.topBar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.topBar4.FloatLocation = new System.Drawing.Point(708, 180);
            this.topBar4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuRefreshData),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLockSessionData),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAutoFilter),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarmSummary),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuImportProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuExportData),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLapReportAnomalyDetection)});
            this.topBar4.Offset = 643;
            this.topBar4.Text = "Tools";
            this.topBar4.VisibleChanged += new System.EventHandler(this.TopBar_VisibleChanged);
            // 
            // menuRefreshData
            // 
            this.menuRefreshData.AccessibleName = "menuRefreshData";
            this.menuRefreshData.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuRefreshData.Caption = "Refresh Data";
            this.menuRefreshData.Hint = null;
            this.menuRefreshData.Id = 39;
            this.menuRefreshData.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Refresh;
            this.menuRefreshData.Name = "menuRefreshData";
            this.menuRefreshData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuRefreshData_Click);
            // 
            // menuLockSessionData
            // 
            this.menuLockSessionData.AccessibleName = "menuLockSessionData";
            this.menuLockSessionData.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuLockSessionData.Caption = "Lock session data";
            this.menuLockSessionData.Hint = null;
            this.menuLockSessionData.Id = 40;
            this.menuLockSessionData.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Lock;
            this.menuLockSessionData.Name = "menuLockSessionData";
            this.menuLockSessionData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuLockSessionData_Click);
            // 
            // menuAutoFilter
            // 
            this.menuAutoFilter.AccessibleName = "menuAutoFilter";
            this.menuAutoFilter.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAutoFilter.Caption = "Automatic filters";
            this.menuAutoFilter.Hint = null;
            this.menuAutoFilter.Id = 41;
            this.menuAutoFilter.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Filter;
            this.menuAutoFilter.Name = "menuAutoFilter";
            this.menuAutoFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAutoFilter_Click);
            // 
            // menuExportData
            // 
            this.menuExportData.AccessibleName = "menuExportData";
            this.menuExportData.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuExportData.Caption = "Export data";
            this.menuExportData.Hint = null;
            this.menuExportData.Id = 41;
            this.menuExportData.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Export;
            this.menuExportData.Name = "menuExportData";
            this.menuExportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuExportData_Click);
            // 
            // menuAlarmSummary
            // 
            this.menuAlarmSummary.AccessibleName = "menuAlarmSummary";
            this.menuAlarmSummary.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAlarmSummary.Caption = "Channels Summary";
            this.menuAlarmSummary.Hint = null;
            this.menuAlarmSummary.Id = 42;
            this.menuAlarmSummary.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.ChannelSummary;
            this.menuAlarmSummary.Name = "menuAlarmSummary";
            this.menuAlarmSummary.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAlarmSummary_Click);
            // 
            // menuImportProject
            // 
            this.menuImportProject.AccessibleName = "menuImportProject";
            this.menuImportProject.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuImportProject.Caption = "Import Project";
            this.menuImportProject.Hint = null;
            this.menuImportProject.Id = 43;
            this.menuImportProject.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Import;
            this.menuImportProject.Name = "menuImportProject";
            this.menuImportProject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuImportProject_Click);
            // 
            // menuLapReportAnomalyDetection
            // 
            this.menuLapReportAnomalyDetection.Caption = "Lap report detection";
            this.menuLapReportAnomalyDetection.Description = "Lap report data update anomaly detection";
            this.menuLapReportAnomalyDetection.Id = 66;
            this.menuLapReportAnomalyDetection.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Warning;
            this.menuLapReportAnomalyDetection.Name = "menuLapReportAnomalyDetection";
            this.menuLapReportAnomalyDetection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuLapReportAnomalyDetection_ItemClick);
            // 
            // barStatus
            // 
            this.barStatus.BarName = "Status bar";
            this.barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.barStatus.DockCol = 0;
            this.barStatus.DockRow = 0;
            this.barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.tslAppStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.tslLastLapReportReading),
            new DevExpress.XtraBars.LinkPersistInfo(this.tslDuplicateLapCount),
            new DevExpress.XtraBars.LinkPersistInfo(this.tslLastMainSessionReading),
            new DevExpress.XtraBars.LinkPersistInfo(this.tslLastSecondarySessionReading),
            new DevExpress.XtraBars.LinkPersistInfo(this.tsLapReportOnError),
            new DevExpress.XtraBars.LinkPersistInfo(this.btWebAPI)});
            this.barStatus.OptionsBar.AllowQuickCustomization = false;
            this.barStatus.OptionsBar.DrawDragBorder = false;
            this.barStatus.OptionsBar.RotateWhenVertical = false;
            this.barStatus.OptionsBar.UseWholeRow = true;
            this.barStatus.Text = "Status bar";
            this.barStatus.VisibleChanged += new System.EventHandler(this.StatusBar_VisibleChanged);
            // 
            // tslAppStatus
            // 
            this.tslAppStatus.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tslAppStatus.Caption = "Ready";
            this.tslAppStatus.Id = 52;
            this.tslAppStatus.Name = "tslAppStatus";
            // 
            // tslLastLapReportReading
            // 
            this.tslLastLapReportReading.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tslLastLapReportReading.Caption = "LastLapReportReading";
            this.tslLastLapReportReading.Id = 53;
            this.tslLastLapReportReading.Name = "tslLastLapReportReading";
            // 
            // tslDuplicateLapCount
            // 
            this.tslDuplicateLapCount.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tslDuplicateLapCount.Caption = "DuplicateLapCount";
            this.tslDuplicateLapCount.Id = 55;
            this.tslDuplicateLapCount.ItemAppearance.Normal.ForeColor = System.Drawing.Color.Red;
            this.tslDuplicateLapCount.ItemAppearance.Normal.Options.UseForeColor = true;
            this.tslDuplicateLapCount.Name = "tslDuplicateLapCount";
            // 
            // tslLastMainSessionReading
            // 
            this.tslLastMainSessionReading.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tslLastMainSessionReading.Caption = "LastMainSessionReading";
            this.tslLastMainSessionReading.Id = 56;
            this.tslLastMainSessionReading.Name = "tslLastMainSessionReading";
            // 
            // tslLastSecondarySessionReading
            // 
            this.tslLastSecondarySessionReading.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tslLastSecondarySessionReading.Caption = "LastSecondarySessionReading";
            this.tslLastSecondarySessionReading.Id = 57;
            this.tslLastSecondarySessionReading.Name = "tslLastSecondarySessionReading";
            // 
            // tsLapReportOnError
            // 
            this.tsLapReportOnError.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.tsLapReportOnError.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tsLapReportOnError.Caption = "LapReportOnError";
            this.tsLapReportOnError.Id = 64;
            this.tsLapReportOnError.ItemAppearance.Normal.ForeColor = System.Drawing.Color.Red;
            this.tsLapReportOnError.ItemAppearance.Normal.Options.UseForeColor = true;
            this.tsLapReportOnError.Name = "tsLapReportOnError";
            // 
            // btWebAPI
            // 
            this.btWebAPI.Caption = "WebAPI";
            this.btWebAPI.Id = 65;
            this.btWebAPI.Name = "btWebAPI";
            this.btWebAPI.TextAlignment = System.Drawing.StringAlignment.Far;
            this.btWebAPI.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtWebAPI_ItemClick);
            // 
            // barMain
            // 
            this.barMain.BarName = "Main menu";
            this.barMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barMain.DockCol = 0;
            this.barMain.DockRow = 0;
            this.barMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuFichier),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuVue),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuOutils),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAide)});
            this.barMain.OptionsBar.AllowQuickCustomization = false;
            this.barMain.OptionsBar.DisableClose = true;
            this.barMain.OptionsBar.DisableCustomization = true;
            this.barMain.OptionsBar.DrawDragBorder = false;
            this.barMain.OptionsBar.MultiLine = true;
            this.barMain.OptionsBar.UseWholeRow = true;
            this.barMain.Text = "Main menu";
            this.barMain.Visible = false;
            // 
            // menuFichier
            // 
            this.menuFichier.AccessibleName = "menuFichier";
            this.menuFichier.ActAsDropDown = true;
            this.menuFichier.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuFichier.AllowDrawArrow = false;
            this.menuFichier.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.menuFichier.Caption = "File";
            this.menuFichier.DropDownControl = this.popupMenuFile;
            this.menuFichier.Hint = null;
            this.menuFichier.Id = 6;
            this.menuFichier.Name = "menuFichier";
            this.menuFichier.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenuFile
            // 
            this.popupMenuFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuNewProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuOpenProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuProperties),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuPrint),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuRecent, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuQuit, true)});
            this.popupMenuFile.Manager = this.barManager1;
            this.popupMenuFile.Name = "popupMenuFile";
            // 
            // menuRecent
            // 
            this.menuRecent.AccessibleName = "menuRecent";
            this.menuRecent.ActAsDropDown = true;
            this.menuRecent.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuRecent.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.menuRecent.Caption = "Recent files";
            this.menuRecent.DropDownControl = this.popupMenuRecent;
            this.menuRecent.Hint = null;
            this.menuRecent.Id = 4;
            this.menuRecent.Name = "menuRecent";
            this.menuRecent.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenuRecent
            // 
            this.popupMenuRecent.Manager = this.barManager1;
            this.popupMenuRecent.Name = "popupMenuRecent";
            // 
            // menuQuit
            // 
            this.menuQuit.Caption = "Quit";
            this.menuQuit.Id = 61;
            this.menuQuit.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Exit;
            this.menuQuit.Name = "menuQuit";
            this.menuQuit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuQuitter_Click);
            // 
            // menuVue
            // 
            this.menuVue.AccessibleName = "menuVue";
            this.menuVue.ActAsDropDown = true;
            this.menuVue.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuVue.AllowDrawArrow = false;
            this.menuVue.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.menuVue.Caption = "Display";
            this.menuVue.DropDownControl = this.popupMenuDisplay;
            this.menuVue.Hint = null;
            this.menuVue.Id = 34;
            this.menuVue.Name = "menuVue";
            this.menuVue.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenuDisplay
            // 
            this.popupMenuDisplay.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuNewAlarmGraph),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuSurveillance),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLapSelection),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarm),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarmProperties),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuProjectBrowser),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLog),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuGlobalHorizontalScale, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.forceHorizontalScaleToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuShowRunsLimits),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuShowTags),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlwaysShowLastLap),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuUseAllSessionsForDefaultScales, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuTopBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuStatusBar),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuShowLegends),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlwaysShowSecondarySessionsInLegend),
            new DevExpress.XtraBars.LinkPersistInfo(this.allowDisplayCriticalAlarmsPopupToolStripMenuItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.allowDisplayWarningPopupToolStripMenuItem)});
            this.popupMenuDisplay.Manager = this.barManager1;
            this.popupMenuDisplay.Name = "popupMenuDisplay";
            this.popupMenuDisplay.BeforePopup += new System.ComponentModel.CancelEventHandler(this.MenuDisplay_BeforePopup);
            // 
            // menuLog
            // 
            this.menuLog.AccessibleName = "menuLog";
            this.menuLog.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuLog.Caption = "Log";
            this.menuLog.Hint = null;
            this.menuLog.Id = 13;
            this.menuLog.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Log;
            this.menuLog.Name = "menuLog";
            this.menuLog.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuLog_Click);
            // 
            // menuUseAllSessionsForDefaultScales
            // 
            this.menuUseAllSessionsForDefaultScales.AccessibleName = "menuUseAllSessionsForDefaultScales";
            this.menuUseAllSessionsForDefaultScales.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuUseAllSessionsForDefaultScales.Caption = "Use all sessions for default scales";
            this.menuUseAllSessionsForDefaultScales.Hint = null;
            this.menuUseAllSessionsForDefaultScales.Id = 28;
            this.menuUseAllSessionsForDefaultScales.Name = "menuUseAllSessionsForDefaultScales";
            this.menuUseAllSessionsForDefaultScales.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.menuUseAllSessionsForDefaultScales.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuUseAllSessionsForDefaultScales_Click);
            // 
            // menuTopBar
            // 
            this.menuTopBar.AccessibleName = "menuTopBar";
            this.menuTopBar.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuTopBar.Caption = "Toolbars";
            this.menuTopBar.Hint = null;
            this.menuTopBar.Id = 29;
            this.menuTopBar.Name = "menuTopBar";
            this.menuTopBar.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.menuTopBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuTopBar_Click);
            // 
            // menuStatusBar
            // 
            this.menuStatusBar.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuStatusBar.Caption = "Status bar";
            this.menuStatusBar.Id = 63;
            this.menuStatusBar.Name = "menuStatusBar";
            this.menuStatusBar.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.menuStatusBar.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuStatusBar_ItemClick);
            // 
            // menuShowLegends
            // 
            this.menuShowLegends.AccessibleName = "menuShowLegends";
            this.menuShowLegends.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuShowLegends.Caption = "Show caption on graphs";
            this.menuShowLegends.Hint = null;
            this.menuShowLegends.Id = 30;
            this.menuShowLegends.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L));
            this.menuShowLegends.Name = "menuShowLegends";
            this.menuShowLegends.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.menuShowLegends.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuShowLegends_Click);
            // 
            // menuAlwaysShowSecondarySessionsInLegend
            // 
            this.menuAlwaysShowSecondarySessionsInLegend.Caption = "Always show secondary sessions in legend";
            this.menuAlwaysShowSecondarySessionsInLegend.Id = 68;
            this.menuAlwaysShowSecondarySessionsInLegend.Name = "menuAlwaysShowSecondarySessionsInLegend";
            this.menuAlwaysShowSecondarySessionsInLegend.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAlwaysShowSecondarySessionsInLegend_Click);
            // 
            // allowDisplayCriticalAlarmsPopupToolStripMenuItem
            // 
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.AccessibleName = "allowDisplayCriticalAlarmsPopupToolStripMenuItem";
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.Caption = "Allow display alert popup";
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.Hint = null;
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.Id = 32;
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.Name = "allowDisplayCriticalAlarmsPopupToolStripMenuItem";
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.allowDisplayCriticalAlarmsPopupToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.AllowDisplayCriticalAlarmsPopupToolStripMenuItem_Click);
            // 
            // allowDisplayWarningPopupToolStripMenuItem
            // 
            this.allowDisplayWarningPopupToolStripMenuItem.AccessibleName = "allowDisplayWarningPopupToolStripMenuItem";
            this.allowDisplayWarningPopupToolStripMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.allowDisplayWarningPopupToolStripMenuItem.Caption = "Allow display warning popup";
            this.allowDisplayWarningPopupToolStripMenuItem.Hint = null;
            this.allowDisplayWarningPopupToolStripMenuItem.Id = 33;
            this.allowDisplayWarningPopupToolStripMenuItem.Name = "allowDisplayWarningPopupToolStripMenuItem";
            this.allowDisplayWarningPopupToolStripMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.allowDisplayWarningPopupToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.AllowDisplayWarningPopupToolStripMenuItem_Click);
            // 
            // menuOutils
            // 
            this.menuOutils.AccessibleName = "menuOutils";
            this.menuOutils.ActAsDropDown = true;
            this.menuOutils.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuOutils.AllowDrawArrow = false;
            this.menuOutils.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.menuOutils.Caption = "Tools";
            this.menuOutils.DropDownControl = this.popupMenuTools;
            this.menuOutils.Hint = null;
            this.menuOutils.Id = 44;
            this.menuOutils.Name = "menuOutils";
            this.menuOutils.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenuTools
            // 
            this.popupMenuTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuOptions),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuRefreshData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLockSessionData),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAutoFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAlarmSummary),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuImportProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuExportData)});
            this.popupMenuTools.Manager = this.barManager1;
            this.popupMenuTools.Name = "popupMenuTools";
            // 
            // menuOptions
            // 
            this.menuOptions.AccessibleName = "menuOptions";
            this.menuOptions.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuOptions.Caption = "Options";
            this.menuOptions.Hint = null;
            this.menuOptions.Id = 38;
            this.menuOptions.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.Options;
            this.menuOptions.Name = "menuOptions";
            this.menuOptions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuOptions_Click);
            // 
            // menuAide
            // 
            this.menuAide.AccessibleName = "menuAide";
            this.menuAide.ActAsDropDown = true;
            this.menuAide.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAide.AllowDrawArrow = false;
            this.menuAide.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.menuAide.Caption = "Help";
            this.menuAide.DropDownControl = this.popupMenuHelp;
            this.menuAide.Hint = null;
            this.menuAide.Id = 46;
            this.menuAide.Name = "menuAide";
            this.menuAide.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // popupMenuHelp
            // 
            this.popupMenuHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuChangeLog),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUserGuide),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuLicense, true)});
            this.popupMenuHelp.Manager = this.barManager1;
            this.popupMenuHelp.Name = "popupMenuHelp";
            // 
            // menuAbout
            // 
            this.menuAbout.AccessibleName = "menuAbout";
            this.menuAbout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.menuAbout.Caption = "About";
            this.menuAbout.Hint = null;
            this.menuAbout.Id = 45;
            this.menuAbout.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.About;
            this.menuAbout.Name = "menuAbout";
            this.menuAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAbout_Click);
            // 
            // btnUserGuide
            // 
            this.btnUserGuide.Caption = "User guide";
            this.btnUserGuide.Id = 62;
            this.btnUserGuide.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.UserGuide;
            this.btnUserGuide.Name = "btnUserGuide";
            this.btnUserGuide.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BtnUserGuide_ItemClick);
            // 
            // menuLicense
            // 
            this.menuLicense.Caption = "License";
            this.menuLicense.Id = 60;
            this.menuLicense.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.License;
            this.menuLicense.Name = "menuLicense";
            this.menuLicense.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuLicense_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 31);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(884, 50);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 533);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(884, 23);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 81);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 452);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(884, 81);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 452);
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = this.repositoryItemTextEdit1;
            this.barEditItem1.Id = 51;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // menuChangeLog
            // 
            this.menuChangeLog.Caption = "What's new...";
            this.menuChangeLog.Id = 67;
            this.menuChangeLog.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources._new;
            this.menuChangeLog.Name = "menuChangeLog";
            this.menuChangeLog.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuChangeLog_ItemClick);
            // 
            // ViewMainForm
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(884, 556);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ViewMainForm.IconOptions.Icon")));
            this.Name = "ViewMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TabText = "LapMonitor";
            this.Text = "LapMonitor";
            this.Load += new System.EventHandler(this.MainFormView_Load);
            this.Shown += new System.EventHandler(this.ViewMainForm_Shown);
            this.Controls.SetChildIndex(this.barDockControlTop, 0);
            this.Controls.SetChildIndex(this.barDockControlBottom, 0);
            this.Controls.SetChildIndex(this.barDockControlRight, 0);
            this.Controls.SetChildIndex(this.barDockControlLeft, 0);
            this.Controls.SetChildIndex(this.panelBottom, 0);
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.panelRight, 0);
            this.Controls.SetChildIndex(this.panelLeft, 0);
            this.Controls.SetChildIndex(this.AtomMultiLayout, 0);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRecent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDisplay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuTools)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuHelp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar topBar1;
        private DevExpress.XtraBars.Bar barStatus;
        private DevExpress.XtraBars.Bar barMain;
        private DevExpress.XtraBars.BarButtonItem menuFichier;
        private DevExpress.XtraBars.PopupMenu popupMenuFile;
        private DevExpress.XtraBars.BarButtonItem menuNewProject;
        private DevExpress.XtraBars.BarButtonItem menuOpenProject;
        private DevExpress.XtraBars.BarButtonItem menuProperties;
        private DevExpress.XtraBars.BarButtonItem menuPrint;
        private DevExpress.XtraBars.BarButtonItem menuRecent;
        private DevExpress.XtraBars.BarButtonItem menuVue;
        private DevExpress.XtraBars.PopupMenu popupMenuDisplay;
        private DevExpress.XtraBars.BarButtonItem menuNewAlarmGraph;
        private DevExpress.XtraBars.BarButtonItem menuSurveillance;
        private DevExpress.XtraBars.BarButtonItem menuLapSelection;
        private DevExpress.XtraBars.BarButtonItem menuAlarm;
        private DevExpress.XtraBars.BarButtonItem menuAlarmProperties;
        private DevExpress.XtraBars.BarButtonItem menuProjectBrowser;
        private DevExpress.XtraBars.BarButtonItem menuLog;
        private DevExpress.XtraBars.BarCheckItem menuGlobalHorizontalScale;
        private DevExpress.XtraBars.BarSubItem forceHorizontalScaleToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem noneToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem lapsToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem timeOfTheDayToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem sortDataallLapsToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem sortDatabyRunToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem menuShowRunsLimits;
        private DevExpress.XtraBars.BarCheckItem menuShowTags;
        private DevExpress.XtraBars.BarCheckItem menuAlwaysShowLastLap;
        private DevExpress.XtraBars.BarCheckItem menuUseAllSessionsForDefaultScales;
        private DevExpress.XtraBars.BarCheckItem menuTopBar;
        private DevExpress.XtraBars.BarCheckItem menuShowLegends;
        private DevExpress.XtraBars.BarCheckItem menuAlwaysShowSecondarySessionsInLegend;
        private DevExpress.XtraBars.BarCheckItem allowDisplayCriticalAlarmsPopupToolStripMenuItem;
        private DevExpress.XtraBars.BarCheckItem allowDisplayWarningPopupToolStripMenuItem;
        private DevExpress.XtraBars.BarButtonItem menuOutils;
        private DevExpress.XtraBars.PopupMenu popupMenuTools;
        private DevExpress.XtraBars.BarButtonItem menuOptions;
        private DevExpress.XtraBars.BarButtonItem menuRefreshData;
        private DevExpress.XtraBars.BarCheckItem menuLockSessionData;
        private DevExpress.XtraBars.BarButtonItem menuAutoFilter;
        private DevExpress.XtraBars.BarButtonItem menuExportData;
        private DevExpress.XtraBars.BarButtonItem menuAlarmSummary;
        private DevExpress.XtraBars.BarButtonItem menuImportProject;
        private DevExpress.XtraBars.BarButtonItem menuAide;
        private DevExpress.XtraBars.PopupMenu popupMenuHelp;
        private DevExpress.XtraBars.BarButtonItem menuAbout;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupMenuRecent;
        private DevExpress.XtraBars.BarEditItem barEditGlobalHScaleMin;
        private DevExpress.XtraBars.BarEditItem barEditGlobalHScaleMax;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarStaticItem tslAppStatus;
        private DevExpress.XtraBars.BarStaticItem tslLastLapReportReading;
        private DevExpress.XtraBars.BarStaticItem tslDuplicateLapCount;
        private DevExpress.XtraBars.BarStaticItem tslLastMainSessionReading;
        private DevExpress.XtraBars.BarStaticItem tslLastSecondarySessionReading;
        private DevExpress.XtraBars.BarButtonItem menuLicense;
        private DevExpress.XtraBars.BarButtonItem menuQuit;
        private DevExpress.XtraBars.Bar topBar2;
        private CustomBar topBar3;
        private DevExpress.XtraBars.Bar topBar4;
        private DevExpress.XtraBars.BarButtonItem btnUserGuide;
        private DevExpress.XtraBars.BarCheckItem menuStatusBar;
        private DevExpress.XtraBars.BarStaticItem tsLapReportOnError;
        private DevExpress.XtraBars.BarStaticItem btWebAPI;
        private DevExpress.XtraBars.BarCheckItem menuLapReportAnomalyDetection;
        private DevExpress.XtraBars.BarButtonItem menuChangeLog;
    }
}
