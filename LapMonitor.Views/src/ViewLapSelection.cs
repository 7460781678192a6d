/*
 * Shows laps grouped by session and run and reports the user's lap, run and session toggles to
 * listeners as events. AddLap builds a session → run → lap tree in _project, which projectCtrl
 * receives at construction, and ClearAll empties it. Clicks on projectCtrl come back through its
 * LapClicked, RunClicked, SessionClicked and EditTag handlers. DisplayMode drives which mode
 * button is highlighted, while EndUpdateCtrl applies the matching on/off colors to projectCtrl.
 * SetPermissions sets the flags that gate tag editing and the datasource and channel mode buttons.
 * Most control updates are wrapped in a MethodInvoker and passed to InvokeMethode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp;
using Atom.Mvp.Form.Themes;

using DevExpress.XtraLayout;

using LapMonitor.IViews;
using LapMonitor.StaticData;
using LapMonitor.Views.Controls;
using LapMonitor.Views.Properties;

namespace LapMonitor.Views
{
    public class ViewLapSelection : ViewLapSelectionDesigner, IViewLapSelection
    {
        #region Fields

        /// <summary>
        /// Session/run/lap tree that AddLap fills and ClearAll empties; given to projectCtrl
        /// through SetValue in the constructor.
        /// </summary>
        private readonly ProjectValue _project;

        #endregion Fields

        #region Designer fields

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Renders the lap tree and raises the lap, run, session and edit-tag events the view
        /// relays.
        /// </summary>
        private ProjectControl projectCtrl;

        private DevExpress.XtraEditors.SimpleButton btnModeSession;

        private DevExpress.XtraEditors.PanelControl panelCtrlFill;

        private System.Windows.Forms.ToolTip toolTipSelection;

        /// <summary>
        /// The three mode buttons map to modes in BtnSwitchModeClick and SetButtonMode as
        /// btnModeSession → AllSessions, btnModeChannel → Datasources, btnModeAlarm → Channels.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton btnModeAlarm;

        private DevExpress.XtraEditors.SimpleButton btnModeChannel;

        private DevExpress.XtraEditors.PanelControl panelTop;

        private DevExpress.XtraEditors.PanelControl panelFill;

        private LayoutControl panelButton;

        private DevExpress.XtraEditors.LabelControl lblChannel;

        private DevExpress.XtraEditors.LabelControl lblDatasource;

        private LayoutControlGroup Root;

        private LayoutControlItem layoutControlItem1;

        private LayoutControlItem layoutControlItem2;

        private LayoutControlItem layoutControlItem3;

        private LayoutControlItem layoutControlItem4;

        private LayoutControlItem layoutControlItem5;

        private DevExpress.XtraEditors.PanelControl panelCtrlLeft;

        private EmptySpaceItem emptySpaceItem2;

        private DevExpress.XtraEditors.LabelControl lblAllDatasources;

        private LayoutControlItem layoutControlItem6;

        #endregion Designer fields

        #region Private color fields

        // Color in "Session on" mode

        private readonly Color _onColorModeSession = Color.FromArgb(229, 61, 48);

        private readonly Color _offColorModeSession = ColorVS2015Dark.Dark;

        // Color in "Channel on" mode

        private readonly Color _onColorModeChannel = Color.FromArgb(24, 140, 75);

        private readonly Color _offColorModeChannel = ColorVS2015Dark.Dark;

        // Color in "Alarms on" mode

        private readonly Color _onColorModeAlarm = Color.FromArgb(0, 122, 204);

        private readonly Color _offColorModeAlarm = ColorVS2015Dark.Dark;

        #endregion Private color fields

        #region Private attribut

        /// <summary>
        /// Backing store for DisplayMode; setting DisplayMode also repaints the mode buttons.
        /// </summary>
        private LapSelectionDisplayMode _displayMode;

        /// <summary>
        /// Set from permission key 0 by SetPermissions; false until then. Gates EditLapTag and
        /// AllowEditTag outside Channels mode.
        /// </summary>
        private bool _canAccessTags;

        /// <summary>
        /// Set from permission key 1; when false, the datasource and channel mode buttons stay
        /// disabled.
        /// </summary>
        private bool _canAccessFullLapSelection;

        #endregion Private attribut

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewLapSelection()
        {
            // Must run first, because the following lines use projectCtrl, which is created there.
            InitializeComponent();

            ActivateRenameCopyPasteMenuOnTabPage = true;
            _project = new ProjectValue();
            this.projectCtrl.SetValue(ref _project);
            this.projectCtrl.LapClicked += ProjectCtrlLapClicked;
            this.projectCtrl.RunClicked += ProjectCtrlRunClicked;
            this.projectCtrl.SessionClicked += ProjectCtrlSessionClicked;
            this.projectCtrl.EditTag += this.ProjectCtrlEditTag;
        }
        #endregion Constructor

        #region IViewLapSelection Events

        /// <summary>
        /// Event when the lap state changed
        /// </summary>
        public event LapChangedHandler LapChanged;

        /// <summary>
        /// Event when the run state changed
        /// </summary>
        public event EventHandler<EventArgsThreeParameters<string, int, bool>> RunChanged;

        /// <summary>
        /// Event when the session state changed
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<string, bool>> SessionChanged;

        /// <summary>
        /// Event when the button displaying mode changed
        /// </summary>
        public event EventHandler<EventArgsOneParameter<LapSelectionDisplayMode>> ModeChanged;

        #endregion IViewLapSelection Events

        #region IViewLapSelection Properties

        /// <summary>
        /// Sets/Gets the display mode
        /// </summary>
        public LapSelectionDisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;
                // Runs on every assignment, even with an unchanged value. It updates buttons and
                // labels only; projectCtrl colors change at the next EndUpdateCtrl.
                SetButtonMode();
            }
        }

        /// <summary>
        /// Sets/Gets the last lap is always visible
        /// </summary>
        public bool AlwaysShowLastLap
        {
            get
            {
                return projectCtrl.ScrollAlwaysAtEnd;
            }
            set
            {
                // A same-value assignment does nothing. Reads go straight to projectCtrl without
                // InvokeMethode.
                if (projectCtrl.ScrollAlwaysAtEnd != value)
                {
                    MethodInvoker method = delegate
                    {
                        this.projectCtrl.ScrollAlwaysAtEnd = value;
                    };

                    InvokeMethode(method);
                }
            }
        }

        /// <summary>
        /// Sets/Gets the selected datasource name
        /// </summary>
        public string SelectedDatasourceName { get; set; }

        /// <summary>
        /// Sets/Gets the selected channel name
        /// </summary>
        public string SelectedChannelName { get; set; }
        #endregion IViewLapSelection Properties

        #region Implements IViewLapSelection interface

        /// <summary>
        /// Clear and remove unused memory
        /// </summary>
        public void ReleaseMemory()
        {
            // Detaches the four handlers before disposing, so projectCtrl no longer calls into
            // this view. Also runs from Dispose(true).
            if (projectCtrl != null)
            {
                projectCtrl.LapClicked -= ProjectCtrlLapClicked;
                projectCtrl.RunClicked -= ProjectCtrlRunClicked;
                projectCtrl.SessionClicked -= ProjectCtrlSessionClicked;
                projectCtrl.EditTag -= this.ProjectCtrlEditTag;
                projectCtrl.Dispose();
            }
        }

        /// <summary>
        /// Add Lap method. This method allows you to recreate session/file hierarchy
        /// </summary>
        /// <param name="sessionName">Session name</param>
        /// <param name="sessionId">Session Id to question item to keep</param>
        /// <param name="runNumber">Run number</param>
        /// <param name="absoluteLapNumber">Lap number</param>
        /// <param name="lapComment">Lap comment</param>
        /// <param name="lapTime">Lap time</param>
        /// <param name="lapInRunNumber">Lap number on current run</param>
        /// <param name="isSelected">Is selected</param>
        /// <param name="isEnabled">Is enabled</param>
        /// <param name="isFiltered">Is filtered</param>
        ///  <param name="ignoreRuns">Ignore runs</param>
        public void AddLap(string sessionName, Guid sessionId, int runNumber, int absoluteLapNumber, string lapComment, TimeSpan lapTime, int lapInRunNumber, bool isSelected, bool isEnabled, bool isFiltered, bool ignoreRuns)
        {
            // Session
            var sessionIndex = _project.SessionItems.GetSessionIndex(sessionId);

            // The code treats -1 as "not found". A new session is appended and its index is then
            // Count - 1. The session is matched by id only, so the name is overwritten on every
            // call.
            if (sessionIndex == -1)
            {
                _project.SessionItems.Add(new SessionItem { SessionId = sessionId });
                sessionIndex = _project.SessionItems.Count - 1;
            }

            var session = _project.SessionItems[sessionIndex];
            session.SessionName = sessionName;

            // Run
            var runIndex = -1;
            // With ignoreRuns, all laps of the session share one run item. The lookup asks for run
            // 1, and when it is absent run 1 is added and used, so later laps land in that same
            // run.
            if (ignoreRuns)
            {
                // Example: with ignoreRuns, laps from runs 2 and 3 both land in run 1, which is
                // created on the first call and found on later ones.
                runIndex = session.RunItems.GetRunIndex(1);
                if (runIndex == -1)
                {
                    session.RunItems.Add(new RunItem { RunNumber = 1, IsActive = true });
                    runIndex = session.RunItems.Count - 1;
                }
            }
            else
            {
                // Runs are matched by runNumber within this session only. A missing one is
                // appended as active.
                runIndex = session.RunItems.GetRunIndex(runNumber);
                if (runIndex == -1)
                {
                    session.RunItems.Add(new RunItem { RunNumber = runNumber, IsActive = true });
                    runIndex = session.RunItems.Count - 1;
                }
            }

            var run = session.RunItems[runIndex];

            // Lap
            var lapIndex = run.LapItems.GetLapIndex(absoluteLapNumber);
            LapItem lap;
            // A lap already in this run with the same absolute number is updated in place, so
            // repeated calls do not add duplicates.
            if (lapIndex != -1)
            {
                lap = run.LapItems[lapIndex];
            }
            else
            {
                lap = new LapItem();
                run.LapItems.Add(lap);
            }

            lap.LapNumber = absoluteLapNumber;
            lap.LapInRunNumber = lapInRunNumber;
            lap.LapComment = lapComment;
            lap.LapTime = lapTime;
            // A filtered lap is never pushed or enabled. Example: isSelected true, isEnabled true,
            // isFiltered true gives Pushed false, Enabled false, Filtered true.
            lap.Pushed = isSelected && !isFiltered;
            lap.Enabled = isEnabled && !isFiltered;
            lap.Filtered = isFiltered;
        }

        /// <summary>
        /// Remove Lap method
        /// </summary>
        /// <param name="sessionName">Session name</param>
        /// <param name="absoluteLapNumber">Lap number</param>
        public void RemoveLap(string sessionName, int absoluteLapNumber)
        {
        }

        /// <summary>
        /// Clear All Lap selection project
        /// </summary>
        public void ClearAll()
        {
            // Empties the shared tree, then refreshes projectCtrl so the removed laps no longer
            // show.
            _project.SessionItems.Clear();
            projectCtrl.Refresh();
        }

        /// <summary>
        /// Begin update method
        /// </summary>
        public void BeginUpdateCtrl()
        {
            MethodInvoker method = delegate
            {
                // Pair with EndUpdateCtrl around a batch of AddLap calls.
                this.projectCtrl.BeginUpdate();
            };

            InvokeMethode(method);
        }

        /// <summary>
        /// End update method
        /// </summary>
        public void EndUpdateCtrl()
        {
            MethodInvoker method = delegate
            {
                // Ends the batch, then calls SetProperties. This is the only call to
                // SetProperties, so mode colors and tag permission reach projectCtrl only here.
                this.projectCtrl.EndUpdate();

                // Set the colors for project ctrl
                this.SetProperties();
            };

            InvokeMethode(method);
        }

        #endregion Implements IViewLapSelection interface

        /// <summary>
        /// Set the rights on the view
        /// </summary>
        /// <param name="permissions">Permissions for each code number</param>
        public override void SetPermissions(Dictionary<int, bool> permissions)
        {
            // With null or empty input, both flags keep their previous values. Otherwise
            // TryGetValue writes false for a missing key, so an absent key 0 or 1 revokes that
            // right.
            if (permissions.IsNullOrEmpty())
            {
                return;
            }

            // Flags are read later by ProjectCtrlEditTag, SetProperties and SetButtonMode. Buttons
            // and colors do not refresh here until the next DisplayMode set or EndUpdateCtrl.
            permissions.TryGetValue(0, out this._canAccessTags);
            permissions.TryGetValue(1, out this._canAccessFullLapSelection);
        }

        /// <summary>
        /// Sets theme colors
        /// </summary>
        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();
            // Called after the base method so projectCtrl takes the theme the base just applied.
            this.projectCtrl.Theme = base.Theme;

            // Sets each control
            this.panelCtrlFill.BackColor = ColorVS2015Dark.DarkDark;
            this.panelCtrlLeft.BackColor = ColorVS2015Dark.DarkDark;
            this.BackColor = ColorVS2015Dark.DarkDark;

            this.projectCtrl.BackColor = ColorVS2015Dark.DarkDark;
        }

        /// <summary>
        /// Raise event when edit tag should be opened
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event argument where the clicked lap is</param>
        private void ProjectCtrlEditTag(object sender, LapClickedEventArgs e)
        {
            // Without the tag right the edit request is silently ignored.
            if (this._canAccessTags)
            {
                this.Presenter.EditLapTag(e.LapNumber);
            }
        }

        /// <summary>
        /// Raise event when the lap state changed
        /// </summary>
        /// <param name="sender">Lap Ctrl</param>
        /// <param name="e">Lap even argument</param>
        private void ProjectCtrlLapClicked(object sender, LapClickedEventArgs e)
        {
            // Passes only session name, lap number and enabled state; the sender is dropped.
            if (LapChanged != null)
            {
                LapChanged(e.SessionName, e.LapNumber, e.Enabled);
            }
        }

        /// <summary>
        /// Raise event when the run state changed
        /// </summary>
        /// <param name="sender">Run Ctrl</param>
        /// <param name="e">Run even argument</param>
        private void ProjectCtrlRunClicked(object sender, RunClickedEventArgs e)
        {
            if (RunChanged != null)
            {
                // Repackages the run click into a three-value argument of session name, run number
                // and enabled state.
                EventArgsThreeParameters<string, int, bool> arg = new EventArgsThreeParameters<string, int, bool>(e.SessionName, e.RunNumber, e.Enabled);

                RunChanged(sender, arg);
            }
        }

        /// <summary>
        /// Raise event when the state of all laps changed
        /// </summary>
        /// <param name="sender">Session Ctrl</param>
        /// <param name="e">Session event argument</param>
        private void ProjectCtrlSessionClicked(object sender, SessionClickedEventArgs e)
        {
            // Confirm dialog
            var resConf = MessageBox.Show("Are you sure you want to change all the laps??", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // The confirmation dialog appears on every session click. The event fires only when a
            // listener exists and the user answers Yes.
            if (SessionChanged != null && resConf == DialogResult.Yes)
            {
                EventArgsTwoParameters<string, bool> arg = new EventArgsTwoParameters<string, bool>(e.SessionName, e.Enabled);
                SessionChanged(sender, arg);
            }
        }

        /// <summary>
        /// Sets the project ctrl colors according to the display mode
        /// </summary>
        private void SetProperties()
        {
            // Any mode outside these three cases leaves projectCtrl colors and AllowEditTag
            // unchanged.
            switch (DisplayMode)
            {
                case LapSelectionDisplayMode.AllSessions:
                    this.projectCtrl.OnColor = _onColorModeSession;
                    this.projectCtrl.OffColor = _offColorModeSession;
                    this.projectCtrl.AllowEditTag = this._canAccessTags;
                    break;

                case LapSelectionDisplayMode.Datasources:
                    this.projectCtrl.OnColor = _onColorModeChannel;
                    this.projectCtrl.OffColor = _offColorModeChannel;
                    this.projectCtrl.AllowEditTag = this._canAccessTags;
                    break;

                case LapSelectionDisplayMode.Channels:
                    this.projectCtrl.OnColor = _onColorModeAlarm;
                    this.projectCtrl.OffColor = _offColorModeAlarm;
                    // Tag editing is always off in Channels mode, whatever _canAccessTags holds.
                    this.projectCtrl.AllowEditTag = false;
                    break;
            }
        }

        /// <summary>
        /// Sets the button mode
        /// </summary>
        private void SetButtonMode()
        {
            MethodInvoker method = delegate
            {
                // The active mode's button gets DarkLight and the others DarkDark. Only the
                // matching label shows text, using the selected name for Datasources and Channels.
                switch (DisplayMode)
                {
                    case LapSelectionDisplayMode.AllSessions:
                        btnModeSession.Appearance.BackColor = ColorVS2015Dark.DarkLight;
                        btnModeChannel.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        btnModeAlarm.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        lblAllDatasources.Text = "All Datasources";
                        lblDatasource.Text = string.Empty;
                        lblChannel.Text = string.Empty;
                        break;
                    case LapSelectionDisplayMode.Datasources:
                        btnModeSession.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        btnModeChannel.Appearance.BackColor = ColorVS2015Dark.DarkLight;
                        btnModeAlarm.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        lblAllDatasources.Text = string.Empty;
                        lblDatasource.Text = this.SelectedDatasourceName;
                        lblChannel.Text = string.Empty;
                        break;
                    case LapSelectionDisplayMode.Channels:
                        btnModeSession.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        btnModeChannel.Appearance.BackColor = ColorVS2015Dark.DarkDark;
                        btnModeAlarm.Appearance.BackColor = ColorVS2015Dark.DarkLight;
                        lblAllDatasources.Text = string.Empty;
                        lblDatasource.Text = string.Empty;
                        lblChannel.Text = this.SelectedChannelName;
                        break;
                }

                // Example: SelectedDatasourceName "" disables btnModeChannel even with full
                // access. The names are read when the delegate runs, so set them before
                // DisplayMode.
                btnModeChannel.Enabled = !string.IsNullOrEmpty(this.SelectedDatasourceName) && this._canAccessFullLapSelection;
                btnModeAlarm.Enabled = !string.IsNullOrEmpty(this.SelectedChannelName) && this._canAccessFullLapSelection;
            };

            InvokeMethode(method);
        }

        /// <summary>
        /// Sends a displaying mode changed event
        /// </summary>
        /// <param name="sender">Sender control</param>
        /// <param name="e">Event</param>
        private void BtnSwitchModeClick(object sender, EventArgs e)
        {
            // Starts at the enum's zero value. A sender that matches no button leaves it so, and
            // that value is what gets sent.
            LapSelectionDisplayMode mode = 0;

            if (sender == this.btnModeSession)
            {
                mode = LapSelectionDisplayMode.AllSessions;
            }
            else if (sender == this.btnModeChannel)
            {
                mode = LapSelectionDisplayMode.Datasources;
            }
            else if (sender == this.btnModeAlarm)
            {
                mode = LapSelectionDisplayMode.Channels;
            }

            // Only the requested mode is published. DisplayMode is not changed here, so the
            // buttons repaint only when a listener sets it.
            if (ModeChanged != null)
            {
                ModeChanged(this, new EventArgsOneParameter<LapSelectionDisplayMode>(mode));
            }
        }

        #region Designer

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches and disposes projectCtrl before the designer container and base
                // cleanup.
                ReleaseMemory();
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewLapSelection));
            this.toolTipSelection = new System.Windows.Forms.ToolTip(this.components);
            this.btnModeAlarm = new DevExpress.XtraEditors.SimpleButton();
            this.panelButton = new DevExpress.XtraLayout.LayoutControl();
            this.lblAllDatasources = new DevExpress.XtraEditors.LabelControl();
            this.lblChannel = new DevExpress.XtraEditors.LabelControl();
            this.lblDatasource = new DevExpress.XtraEditors.LabelControl();
            this.btnModeChannel = new DevExpress.XtraEditors.SimpleButton();
            this.btnModeSession = new DevExpress.XtraEditors.SimpleButton();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.panelCtrlFill = new DevExpress.XtraEditors.PanelControl();
            this.projectCtrl = new LapMonitor.Views.Controls.ProjectControl();
            this.panelTop = new DevExpress.XtraEditors.PanelControl();
            this.panelCtrlLeft = new DevExpress.XtraEditors.PanelControl();
            this.panelFill = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelButton)).BeginInit();
            this.panelButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelCtrlFill)).BeginInit();
            this.panelCtrlFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelCtrlLeft)).BeginInit();
            this.panelCtrlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).BeginInit();
            this.SuspendLayout();
            // 
            // btnModeAlarm
            // 
            this.btnModeAlarm.AllowFocus = false;
            this.btnModeAlarm.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.btnModeAlarm.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopCenter;
            this.btnModeAlarm.ImageOptions.SvgImage = Resources.LapSelection_Channel;
            this.btnModeAlarm.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnModeAlarm.Location = new System.Drawing.Point(0, 44);
            this.btnModeAlarm.Margin = new System.Windows.Forms.Padding(0);
            this.btnModeAlarm.Name = "btnModeAlarm";
            this.btnModeAlarm.Size = new System.Drawing.Size(22, 22);
            this.btnModeAlarm.StyleController = this.panelButton;
            this.btnModeAlarm.TabIndex = 1;
            this.toolTipSelection.SetToolTip(this.btnModeAlarm, "Enable or disable laps for the selected channel");
            this.btnModeAlarm.Click += new System.EventHandler(this.BtnSwitchModeClick);
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.lblAllDatasources);
            this.panelButton.Controls.Add(this.lblChannel);
            this.panelButton.Controls.Add(this.lblDatasource);
            this.panelButton.Controls.Add(this.btnModeAlarm);
            this.panelButton.Controls.Add(this.btnModeChannel);
            this.panelButton.Controls.Add(this.btnModeSession);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButton.Location = new System.Drawing.Point(0, 0);
            this.panelButton.Name = "panelButton";
            this.panelButton.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(487, 100, 650, 400);
            this.panelButton.Root = this.Root;
            this.panelButton.Size = new System.Drawing.Size(150, 100);
            this.panelButton.TabIndex = 2;
            this.panelButton.Text = "layoutControl1";
            // 
            // lblAllDatasources
            // 
            this.lblAllDatasources.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblAllDatasources.Location = new System.Drawing.Point(24, 2);
            this.lblAllDatasources.Name = "lblAllDatasources";
            this.lblAllDatasources.Size = new System.Drawing.Size(124, 18);
            this.lblAllDatasources.StyleController = this.panelButton;
            this.lblAllDatasources.TabIndex = 0;
            this.lblAllDatasources.Text = "All datasources";
            // 
            // lblChannel
            // 
            this.lblChannel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblChannel.Location = new System.Drawing.Point(22, 44);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblChannel.Size = new System.Drawing.Size(128, 22);
            this.lblChannel.StyleController = this.panelButton;
            this.lblChannel.TabIndex = 0;
            this.lblChannel.Text = "Channel";
            // 
            // lblDatasource
            // 
            this.lblDatasource.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblDatasource.Location = new System.Drawing.Point(22, 22);
            this.lblDatasource.Name = "lblDatasource";
            this.lblDatasource.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblDatasource.Size = new System.Drawing.Size(128, 22);
            this.lblDatasource.StyleController = this.panelButton;
            this.lblDatasource.TabIndex = 0;
            this.lblDatasource.Text = "datasource";
            // 
            // btnModeChannel
            // 
            this.btnModeChannel.AllowFocus = false;
            this.btnModeChannel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.btnModeChannel.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopCenter;
            this.btnModeChannel.ImageOptions.SvgImage = Resources.LapSelection_Datasource;
            this.btnModeChannel.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnModeChannel.Location = new System.Drawing.Point(0, 22);
            this.btnModeChannel.Margin = new System.Windows.Forms.Padding(0);
            this.btnModeChannel.Name = "btnModeChannel";
            this.btnModeChannel.Size = new System.Drawing.Size(22, 22);
            this.btnModeChannel.StyleController = this.panelButton;
            this.btnModeChannel.TabIndex = 1;
            this.toolTipSelection.SetToolTip(this.btnModeChannel, "Enables or disables laps for the selected datasource");
            this.btnModeChannel.Click += new System.EventHandler(this.BtnSwitchModeClick);
            // 
            // btnModeSession
            // 
            this.btnModeSession.AllowFocus = false;
            this.btnModeSession.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.btnModeSession.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopCenter;
            this.btnModeSession.ImageOptions.SvgImage = Resources.LapSelection_All;
            this.btnModeSession.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.btnModeSession.Location = new System.Drawing.Point(0, 0);
            this.btnModeSession.Margin = new System.Windows.Forms.Padding(0);
            this.btnModeSession.Name = "btnModeSession";
            this.btnModeSession.Size = new System.Drawing.Size(22, 22);
            this.btnModeSession.StyleController = this.panelButton;
            this.btnModeSession.TabIndex = 1;
            this.toolTipSelection.SetToolTip(this.btnModeSession, "Enables or disables laps for all datasources");
            this.btnModeSession.Click += new System.EventHandler(this.BtnSwitchModeClick);
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.emptySpaceItem2,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(150, 100);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.btnModeSession;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(22, 22);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem1.Size = new System.Drawing.Size(22, 22);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.btnModeChannel;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 22);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(22, 22);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem2.Size = new System.Drawing.Size(22, 22);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.btnModeAlarm;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 44);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(22, 22);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem3.Size = new System.Drawing.Size(22, 22);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 66);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(150, 34);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.lblDatasource;
            this.layoutControlItem4.Location = new System.Drawing.Point(22, 22);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(54, 13);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem4.Size = new System.Drawing.Size(128, 22);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.lblChannel;
            this.layoutControlItem5.Location = new System.Drawing.Point(22, 44);
            this.layoutControlItem5.MinSize = new System.Drawing.Size(39, 13);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem5.Size = new System.Drawing.Size(128, 22);
            this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.lblAllDatasources;
            this.layoutControlItem6.Location = new System.Drawing.Point(22, 0);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(77, 17);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(128, 22);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // panelCtrlFill
            // 
            this.panelCtrlFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelCtrlFill.Controls.Add(this.projectCtrl);
            this.panelCtrlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCtrlFill.Location = new System.Drawing.Point(150, 0);
            this.panelCtrlFill.Name = "panelCtrlFill";
            this.panelCtrlFill.Size = new System.Drawing.Size(515, 100);
            this.panelCtrlFill.TabIndex = 2;
            // 
            // projectCtrl
            // 
            this.projectCtrl.AllowEditTag = false;
            this.projectCtrl.BackColor = System.Drawing.Color.FromArgb(37, 37, 38);
            this.projectCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectCtrl.ForeColor = System.Drawing.Color.LightGray;
            this.projectCtrl.Location = new System.Drawing.Point(0, 0);
            this.projectCtrl.Name = "projectCtrl";
            this.projectCtrl.OffColor = System.Drawing.Color.Empty;
            this.projectCtrl.OnColor = System.Drawing.Color.Empty;
            this.projectCtrl.ScrollAlwaysAtEnd = false;
            this.projectCtrl.Size = new System.Drawing.Size(515, 100);
            this.projectCtrl.TabIndex = 0;
            this.projectCtrl.Theme = default(ThemeStyle);
            // 
            // panelTop
            // 
            this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelTop.Controls.Add(this.panelCtrlFill);
            this.panelTop.Controls.Add(this.panelCtrlLeft);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(665, 100);
            this.panelTop.TabIndex = 4;
            // 
            // panelCtrlLeft
            // 
            this.panelCtrlLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelCtrlLeft.Controls.Add(this.panelButton);
            this.panelCtrlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelCtrlLeft.Location = new System.Drawing.Point(0, 0);
            this.panelCtrlLeft.Name = "panelCtrlLeft";
            this.panelCtrlLeft.Size = new System.Drawing.Size(150, 100);
            this.panelCtrlLeft.TabIndex = 3;
            // 
            // panelFill
            // 
            this.panelFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(0, 100);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(665, 73);
            this.panelFill.TabIndex = 5;
            // 
            // ViewLapSelection
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(665, 173);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ViewLapSelection.IconOptions.Icon")));
            this.Name = "ViewLapSelection";
            this.TabText = "Laps selection";
            this.Text = "Laps selection";
            ((System.ComponentModel.ISupportInitialize)(this.panelButton)).EndInit();
            this.panelButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelCtrlFill)).EndInit();
            this.panelCtrlFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
            this.panelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelCtrlLeft)).EndInit();
            this.panelCtrlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelFill)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
