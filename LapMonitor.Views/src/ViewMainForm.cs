/*
 * Main application window view: menu, toolbar and status-bar clicks become Presenter calls, and
 * the presenter pushes state back through the IViewMainForm setters, which update check marks,
 * enabled items, the window title and the status bar. Private fields keep the project name and
 * read-only/locked flags for SetTitle, the last read and save times for UpdateStatusBar and
 * SetStatusBackColor, and the global horizontal scale bounds for UpdateGlobalHScale and
 * ValidateGlobalHScaleText. Most setters wrap their UI work in a delegate passed to InvokeMethode
 * or InvokeMethodeAsync. Code that changes the scale boxes or popup check marks runs inside a
 * scope keyed by GuiScopeId, and the matching handlers skip their presenter call while that scope
 * exists.
 */
using Atom.Core;
using Atom.Core.Drawing;
using Atom.Core.Persistence;
using Atom.Mvp;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Controls.MultiLayout;
using Atom.Mvp.Form.Lib.Mainform;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraBars.ToolbarForm;
using LapMonitor.IViews;
using LapMonitor.StaticData;
using LapMonitor.Views.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LapMonitor.Views
{
    public partial class ViewMainForm : MainFormViewDesigner, IViewMainForm
    {
        private string _projectName;
        private bool _isSessionDataLocked;
        private bool _isProjectReadOnly;
        /// <summary>
        /// Status times use two sentinels: TimeSpan.Zero marks a failed read, and
        /// TimeSpan.MinValue, set by ResetStatusBar, marks no reading yet. UpdateStatusBar and
        /// SetStatusBackColor branch on both.
        /// </summary>
        private TimeSpan _lastMainSessionReading;
        private TimeSpan _lastSecondarySessionReading;
        /// <summary>
        /// Same sentinels as the reading times. Zero here takes priority over everything else in
        /// the main session caption and turns its text red.
        /// </summary>
        private TimeSpan _lastMainSessionSaving;
        /// <summary>
        /// Numeric global scale bounds for every axis type except time of day. Null means no bound
        /// and shows as an empty box.
        /// </summary>
        private double? _globalHScaleMin;
        private double? _globalHScaleMax;
        /// <summary>
        /// Time-of-day bounds stored as a fraction of a day, so 0.5 is 12:00. UpdateGlobalHScale
        /// formats them with TimeSpan.FromDays, and ValidateGlobalHScaleText stores TotalDays.
        /// </summary>
        private double? _globalHScaleTimeMin;
        private double? _globalHScaleTimeMax;
        /// <summary>
        /// True only when SetAxisType got TimeOfTheDay and that axis was enabled. It decides which
        /// pair of bound fields the two scale boxes show and edit.
        /// </summary>
        private bool _isTimeOfTheDayAxis;
        /// <summary>
        /// Filled by SetPermissions. A key missing from the dictionary leaves the matching flag
        /// false, which hides the related menu items.
        /// </summary>
        private bool _canAccessAlarms;
        private bool _canAccessFilters;
        private bool _canAccessMonitoring;
        private bool _canShareProjects;
        private bool _canAccessTags;
        private bool _canAccessReports;
        /// <summary>
        /// Written by both SetLastLapReportReadingTime and SetLapReportOnError. Whichever ran last
        /// decides whether the status bar turns orange.
        /// </summary>
        private bool _hasLapReportError;
        /// <summary>
        /// The Guid makes the id unique per window instance, so a scope opened by one form never
        /// silences the handlers of another.
        /// </summary>
        private readonly string _guiScopeId = $"guiScope_{Guid.NewGuid()}";

        public ViewMainForm()
        {
            // Designer controls must exist before the lines below touch menus, bars and
            // AtomMultiLayout.
            InitializeComponent();
            WindowState = FormWindowState.Maximized;
            ActivateRenameCopyPasteMenuOnTabPage = true;
            AllowTitleRename = false;
            AllowViewCopy = false;
            AllowViewPaste = true;
            // The tab area gets the edit context menu, and the form itself gets none, so
            // right-clicks only open menus over the tab layout.
            AtomMultiLayout.TabLayout.ContextMenuStrip = EditContextMenuStrip;
            ContextMenuStrip = null;
            // Clears the designer placeholder captions such as "LastLapReportReading" and sets
            // every status time to MinValue, so nothing shows until the first reading arrives.
            ResetStatusBar();
            ShowText = false;
            ToolbarFormControl.Manager.AllowCustomization = false;
            ToolbarFormControl.Manager.AllowQuickCustomization = false;
            // The four drop-down buttons of the hidden main menu bar are shown in the title bar
            // instead. This is why ViewMainForm_Shown can keep barMain invisible.
            ToolbarFormControl.TitleItemLinks.Add(menuFichier);
            ToolbarFormControl.TitleItemLinks.Add(menuVue);
            ToolbarFormControl.TitleItemLinks.Add(menuOutils);
            ToolbarFormControl.TitleItemLinks.Add(menuAide);
            SetMainIcon(Properties.Resources.LapMonitor_Picto, new Size(24, 24));
        }

        public event EventHandler ViewLoaded;

        //-------------------------------------------------------
        #region PROPERTIES
        public string GuiScopeId => _guiScopeId;
        public bool IsTopBarVisible
        {
            // Reports visible when at least one of the four toolbars is shown. If the user closes
            // only one of them, this still returns true.
            get => topBar1.Visible || topBar2.Visible || topBar3.Visible || topBar4.Visible;
            // Setting the value shows or hides all four bars together and keeps the Toolbars check
            // mark in step. Each bar whose visibility changes may also raise
            // TopBar_VisibleChanged.
            set
            { topBar1.Visible = value; topBar2.Visible = value; topBar3.Visible = value; topBar4.Visible = value; menuTopBar.Checked = value; }
        }
        public bool IsStatusBarVisible
        {
            get => barStatus.Visible;
            set { barStatus.Visible = value; menuStatusBar.Checked = value; }
        }
        public bool IsGraphLegendVisible
        {
            // The menu check mark is the only storage for this setting. There is no separate
            // field.
            get => menuShowLegends.Checked;
            set => menuShowLegends.Checked = value;
        }
        public bool UseAllSessionsForDefaultScales
        {
            get => menuUseAllSessionsForDefaultScales.Checked;
            set => menuUseAllSessionsForDefaultScales.Checked = value;
        }

        public string WebApiLink
        {
            get
            {
                string result = null;
                // The caption is read inside InvokeMethode, and result keeps null unless the
                // delegate has run before the return.
                InvokeMethode(() => { result = btWebAPI.Caption; });
                return result;
            }
            set
            {
                InvokeMethode(() =>
                {
                    btWebAPI.Caption = value;
                    // A null or empty link disables the status button. BtWebAPI_ItemClick also
                    // refuses to open a blank caption.
                    btWebAPI.Enabled = !string.IsNullOrEmpty(value);
                });
            }
        }
        #endregion

        //-------------------------------------------------------
        #region FUNCTIONS
        public void OpenPopupAlarmInMainThread(Action action)
        {
            System.Windows.Forms.MethodInvoker invoker = new System.Windows.Forms.MethodInvoker(() =>
            {
                // A null action is skipped, so queuing one does nothing.
                action?.Invoke();
            });

            // Queued through the async variant, so the caller does not wait for the popup.
            this.InvokeMethodeAsync(invoker);
        }

        public void BeginUpdate()
        {
            // Must be paired with EndUpdate. Drawing of the form stays suspended until
            // ResumeDrawing runs.
            ControlHelper.SuspendDrawing(this);
        }

        public void EndUpdate()
        {
            ControlHelper.ResumeDrawing(this);
            // Refresh forces a repaint of everything changed while drawing was suspended.
            Refresh();
        }

        public void SetCurrentProjectName(string projectName)
        {
            _projectName = projectName;
            // SetTitle combines this name with the read-only and locked flags, so the title
            // reflects whichever setter ran last.
            SetTitle();
        }

        public void SetViewMode(MainViewMode mode)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                // Only Empty and Normal are handled. Any other mode leaves the menus and layout
                // unchanged.
                switch (mode)
                {
                    case MainViewMode.Empty:
                        this.menuProperties.Enabled = false;
                        this.menuVue.Enabled = false;
                        menuAutoFilter.Enabled = false;
                        menuRefreshData.Enabled = false;
                        menuLockSessionData.Enabled = false;
                        menuAlarmSummary.Enabled = false;
                        menuImportProject.Enabled = false;
                        menuLapReportAnomalyDetection.Enabled = false;
                        AtomMultiLayout.Visible = false;
                        this.Refresh();
                        break;

                    // Normal re-enables items that SetReadOnlyProject or SetLockedSessionData may
                    // have disabled. Calling this after those setters overrides their enabled
                    // state until they run again.
                    case MainViewMode.Normal:
                        this.menuProperties.Enabled = true;
                        this.menuVue.Enabled = true;
                        menuAutoFilter.Enabled = true;
                        menuRefreshData.Enabled = true;
                        menuLockSessionData.Enabled = true;
                        menuAlarmSummary.Enabled = true;
                        menuImportProject.Enabled = true;
                        menuLapReportAnomalyDetection.Enabled = true;
                        AtomMultiLayout.Visible = true;
                        this.Refresh();
                        break;
                }
            });

            InvokeMethode(invoker);
        }

        public void SetLastLapReportReadingTime(TimeSpan lastLapReportReading)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                // A zero reading time is the error signal. For example, TimeSpan.Zero gives the
                // error caption, while 09:07:03 gives "Telemetry export read at 09:07:03". Only
                // the Hours component is shown, so a span of 1 day and 2 hours prints 02.
                _hasLapReportError = lastLapReportReading == TimeSpan.Zero;
                tslLastLapReportReading.Caption = _hasLapReportError ? $"Error while reading Telemetry export" :
                    $"Telemetry export read at {lastLapReportReading.Hours:D2}:{lastLapReportReading.Minutes:D2}:{lastLapReportReading.Seconds:D2}";
                UpdateStatusBar();
            });

            InvokeMethode(invoker);
        }

        public void SetLapReportOnError(TimeSpan errorTime, string msg)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                try
                {
                    // An unchanged message returns early, skipping the caption rewrite and the
                    // status bar update.
                    if ((tsLapReportOnError.Caption ?? string.Empty).Equals(msg ?? string.Empty, StringComparison.InvariantCultureIgnoreCase)) return;
                    _hasLapReportError = !string.IsNullOrEmpty(msg);
                    // A null or empty message clears the caption and the error flag. Otherwise the
                    // caption gets a prefix, for example 14:02:10 and "timeout" give "14:02:10 -
                    // timeout".
                    tsLapReportOnError.Caption = _hasLapReportError ? errorTime.ToString("hh\\:mm\\:ss") + " - " + msg : string.Empty;
                    UpdateStatusBar();
                }
                catch (Exception)
                {
                }
            });

            // Queued asynchronously, unlike the other status setters, and any exception inside the
            // delegate is discarded.
            this.InvokeMethodeAsync(invoker);
        }

        public void SetDuplicateLapError(int nbLapDuplicated)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                // The caption is set even for zero, giving "0 Duplicated lap(s)...". Only
                // ResetStatusBar clears it.
                tslDuplicateLapCount.Caption = $"{nbLapDuplicated} Duplicated lap(s) detected in telemetry export";
                UpdateStatusBar();
            });

            InvokeMethode(invoker);
        }

        public void SetLastMainSessionReadingTime(TimeSpan lastMainSessionReading)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                // Storing the raw value and rebuilding every caption in UpdateStatusBar keeps the
                // error-priority rules in one place.
                _lastMainSessionReading = lastMainSessionReading;
                UpdateStatusBar();
            });

            InvokeMethode(invoker);
        }

        public void SetLastSecondarySessionReadingTime(TimeSpan lastSecondarySessionReading)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                _lastSecondarySessionReading = lastSecondarySessionReading;
                UpdateStatusBar();
            });

            InvokeMethode(invoker);
        }

        public void SetLastMainSessionSavingTime(TimeSpan lastMainSessionSaving)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                _lastMainSessionSaving = lastMainSessionSaving;
                UpdateStatusBar();
            });

            InvokeMethode(invoker);
        }

        public void ResetStatusBar()
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                tslDuplicateLapCount.Caption = string.Empty;
                tslLastLapReportReading.Caption = string.Empty;
                tslLastMainSessionReading.Caption = string.Empty;
                tslLastSecondarySessionReading.Caption = string.Empty;
                tsLapReportOnError.Caption = string.Empty;
                _hasLapReportError = false;
                // MinValue, not Zero, because Zero means a failed read and would turn the status
                // bar orange.
                _lastMainSessionReading = TimeSpan.MinValue;
                _lastSecondarySessionReading = TimeSpan.MinValue;
                _lastMainSessionSaving = TimeSpan.MinValue;
                // Called directly instead of through UpdateStatusBar, because all captions were
                // just cleared and only the colours need resetting.
                SetStatusBackColor();
            });

            InvokeMethode(invoker);
        }

        public void SetLockedSessionData(bool isLocked)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                _isSessionDataLocked = isLocked;
                menuLockSessionData.Checked = isLocked;
                // A locked session cannot be refreshed, so the refresh command is disabled while
                // the lock is on.
                menuRefreshData.Enabled = !isLocked;
            });

            InvokeMethode(invoker);
            // SetTitle runs after the flag update is handed to InvokeMethode. It reads
            // _isSessionDataLocked inside its own invoked delegate.
            SetTitle();
        }

        public void SetReadOnlyProject(bool isReadOnly)
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                _isProjectReadOnly = isReadOnly;
                // Read-only blocks the lock toggle and the editing commands, but not Refresh Data.
                menuLockSessionData.Enabled = !isReadOnly;
                this.menuProperties.Enabled = !isReadOnly;
                menuAutoFilter.Enabled = !isReadOnly;
                menuImportProject.Enabled = !isReadOnly;
                menuLapReportAnomalyDetection.Enabled = !isReadOnly;
            });

            InvokeMethode(invoker);
            SetTitle();
        }

        public void SetGlobalHScale(bool enable, double? min, double? max, double? timeMin, double? timeMax)
        {
            // Stores the values the presenter already holds and updates only the UI. Unlike the
            // private parameterless SetGlobalHScale, it does not call back into the presenter.
            _globalHScaleMin = min;
            _globalHScaleMax = max;
            _globalHScaleTimeMin = timeMin;
            _globalHScaleTimeMax = timeMax;
            // Setting Checked here also controls whether UpdateGlobalHScale enables the two bound
            // boxes.
            menuGlobalHorizontalScale.Checked = enable;
            UpdateGlobalHScale();
        }

        public void SetShowRunBounds(bool show)
        {
            menuShowRunsLimits.Checked = show;
        }

        public void SetShowTags(bool show)
        {
            menuShowTags.Checked = show;
        }

        public void SetLapReportAnomalyDectection(bool enabled)
        {
            menuLapReportAnomalyDetection.Checked = enabled;
        }

        public void SetAxisType(AxisType axisType, bool enableTimeOfTheDay)
        {
            // TimeOfTheDay counts only when enabled. For example, TimeOfTheDay with
            // enableTimeOfTheDay false leaves every axis item unchecked, and the boxes show the
            // numeric bounds.
            _isTimeOfTheDayAxis = enableTimeOfTheDay && axisType == AxisType.TimeOfTheDay;
            timeOfTheDayToolStripMenuItem.Enabled = enableTimeOfTheDay;
            timeOfTheDayToolStripMenuItem.Checked = enableTimeOfTheDay && axisType == AxisType.TimeOfTheDay;
            noneToolStripMenuItem.Checked = axisType == AxisType.None;
            lapsToolStripMenuItem.Checked = axisType == AxisType.Laps;
            sortDataallLapsToolStripMenuItem.Checked = axisType == AxisType.AllLaps;
            sortDatabyRunToolStripMenuItem.Checked = axisType == AxisType.Run;
            // The boxes are reformatted because switching axis type switches between numeric and
            // time-of-day bounds.
            UpdateGlobalHScale();
        }

        public void SetAlwaysShowLastLap(bool alwaysShowLastLap)
        {
            menuAlwaysShowLastLap.Checked = alwaysShowLastLap;
        }

        public void SaveBars(string fileName)
        {
            try
            {
                // Save failures such as a bad path are swallowed, so the toolbar layout is
                // silently not saved.
                barManager1.SaveLayoutToXml(fileName);
            }
            catch (Exception) { }
        }

        public void RestoreBars(string fileName)
        {
            try
            {
                // A missing layout file is skipped, and a corrupt one is ignored, so the designer
                // layout stays in place.
                if (File.Exists(fileName))
                    barManager1.RestoreFromXml(fileName);
            }
            catch (Exception) { }
        }

        public void SetRecentFileList(List<string> files)
        {
            // Old links are cleared first so repeated calls do not pile up duplicate entries.
            popupMenuRecent.ClearLinks();
            popupMenuRecent.ItemLinks.AddRange(files.Select(x =>
            {
                // The file path itself is used as the caption. MenuRecentItem_Click reads it back
                // from the caption to load the project.
                BarButtonItem recentFile = new BarButtonItem(barManager1, x);
                recentFile.ItemClick += MenuRecentItem_Click;
                return recentFile;
            }).Cast<BarItem>().ToArray());
            // An empty list disables the Recent files drop-down instead of showing an empty popup.
            menuRecent.Enabled = files.Count > 0;
        }

        public void ReloadLayouts()
        {
            MethodInvoker invoker = new MethodInvoker(() =>
             {
                 Presenter.ViewAskReloadLayouts();
             });

            InvokeMethode(invoker);
        }

        public override void SetPermissions(Dictionary<int, bool> permissions)
        {
            // A null or empty dictionary returns before any flag changes, so the previous
            // permissions and visibilities stay in force.
            if (permissions.IsNullOrEmpty()) return;

            // TryGetValue writes false when a key is absent, so each missing key hides its menu
            // items.
            permissions.TryGetValue(0, out _canAccessAlarms);
            permissions.TryGetValue(1, out _canAccessFilters);
            permissions.TryGetValue(2, out _canAccessMonitoring);
            permissions.TryGetValue(3, out _canShareProjects);
            permissions.TryGetValue(4, out _canAccessTags);
            permissions.TryGetValue(5, out _canAccessReports);

            allowDisplayCriticalAlarmsPopupToolStripMenuItem.Visibility = _canAccessAlarms ? BarItemVisibility.Always : BarItemVisibility.Never;
            allowDisplayWarningPopupToolStripMenuItem.Visibility = _canAccessAlarms ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuAutoFilter.Visibility = _canAccessFilters ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuSurveillance.Visibility = _canAccessMonitoring ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuProjectBrowser.Visibility = _canShareProjects ? BarItemVisibility.Always : BarItemVisibility.Never;
            // The same flag controls both the project browser and the all-sessions scale option.
            // Likewise, the tags flag also gates Import Project, and the reports flag also gates
            // anomaly detection.
            menuUseAllSessionsForDefaultScales.Visibility = _canShareProjects ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuShowTags.Visibility = _canAccessTags ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuImportProject.Visibility = _canAccessTags ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuPrint.Visibility = _canAccessReports ? BarItemVisibility.Always : BarItemVisibility.Never;
            menuLapReportAnomalyDetection.Visibility = _canAccessReports ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        protected override void OnContextMenuOpening(ContextMenuStrip menuStrip, ref CancelEventArgs e)
        {
            // With any tab open, the edit menu is cancelled entirely. Copy and paste are only
            // offered on an empty layout.
            if (AtomMultiLayout.TabLayout.Contents.Count > 0)
            {
                e.Cancel = true;
            }
            else
            {
                foreach (ToolStripMenuItem menuItem in menuStrip.Items)
                {
                    // The paste entry is found by its Tag, and its text and enabled state follow
                    // the clipboard content type. Anything other than graph or monitoring data
                    // disables it.
                    if ((string)menuItem.Tag == "paste")
                    {
                        AtomPersistenceData data = CopyPasteHelper.GetPersistenceDataInClipboard();
                        if (data is GraphFormPersistenceData)
                        {
                            menuItem.Enabled = true;
                            menuItem.Text = "Paste new graph";
                        }
                        else if (data is SurveillanceFormPersistenceData)
                        {
                            menuItem.Enabled = true;
                            menuItem.Text = "Paste new monitoring";
                        }
                        else
                        {
                            menuItem.Enabled = false;
                            menuItem.Text = "Paste";
                        }
                        // Only one paste item is expected, so the search stops at the first match.
                        break;
                    }
                }
            }
        }

        protected override void OnViewPaste()
        {
            // The clipboard is checked again here rather than trusting the menu state, because its
            // content may have changed since the menu opened.
            AtomPersistenceData data = CopyPasteHelper.GetPersistenceDataInClipboard();

            if (data is GraphFormPersistenceData graphData)
            {
                // "AlarmGraph" and "Surveillance" are the content keys the view manager uses to
                // build the matching dock window from the pasted data.
                Presenter.ViewManager.ShowNewDockContent("AlarmGraph", graphData.PasteFromClipboard());
            }
            else if (data is SurveillanceFormPersistenceData dashboardData)
            {
                Presenter.ViewManager.ShowNewDockContent("Surveillance", dashboardData.PasteFromClipboard());
            }
        }

        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();
            // The dock panel theme is applied separately from the base form theme, and the top and
            // bottom panels get their own shades.
            ThemeHelper.SetDockPanelTheme((AtomMultiLayout)MainDockPanel, ThemeStyle.VS2015_Dark);
            panelTop.BackColor = ColorVS2015Dark.Dark;
            panelBottom.BackColor = ColorVS2015Dark.DarkDark;
        }

        #endregion
        //-------------------------------------------------------
        #region PRIVATE FUNCTIONS
        private void CreateNewEvent()
        {
            Presenter.OpenProjectWizard();
        }

        private void SelectFileHmr()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;
            dlg.AddExtension = false;
            // ShowReadOnly adds the read-only check box, and its state is passed on so the project
            // opens read-only when ticked.
            dlg.ShowReadOnly = true;
            dlg.Title = "Select a project file";
            dlg.Filter = "Project file (*.01K)|*.01K|All Files (*.*)|*.*";
            // Cancelling the dialog leaves the current project untouched.
            if (dlg.ShowDialog() != DialogResult.OK) return;

            Presenter.LoadProject(dlg.FileName, dlg.ReadOnlyChecked);
        }

        private void SetTitle()
        {
            MethodInvoker invoker = new MethodInvoker(() =>
            {
                if (string.IsNullOrEmpty(_projectName))
                {
                    this.Text = LocalRes.AppName;
                }
                else
                {
                    // Read-only wins over locked. For example, a project named Foo that is both
                    // read-only and locked shows "AppName - Foo (read only)".
                    string projectInfo = _projectName +
                        (_isProjectReadOnly ? " (read only)" :
                        _isSessionDataLocked ? " (session data locked)" : // readonly takes precedence over locked
                        string.Empty);
                    this.Text = LocalRes.AppName + $" - {projectInfo}";
                }
            });

            InvokeMethode(invoker);
        }

        private void UpdateStatusBar()
        {
            //Text
            if (_lastMainSessionSaving == TimeSpan.Zero)
            {
                tslLastMainSessionReading.Caption = "Error saving the main session, see logs";
            }
            else if (_lastMainSessionReading == TimeSpan.Zero)
            {
                tslLastMainSessionReading.Caption = "Error reading the main session";
            }
            else if (_lastMainSessionReading == TimeSpan.MinValue)
            {
                tslLastMainSessionReading.Caption = string.Empty;
            }
            else
            {
                // For example, a reading of 14:05:09 gives "Main session refresh at 14:05:09".
                tslLastMainSessionReading.Caption = $"Main session refresh at {_lastMainSessionReading.Hours:D2}:{_lastMainSessionReading.Minutes:D2}:{_lastMainSessionReading.Seconds:D2}";
            }

            if (_lastSecondarySessionReading == TimeSpan.Zero)
            {
                tslLastSecondarySessionReading.Caption = "Error reading the secondary session(s)";
            }
            else if (_lastSecondarySessionReading == TimeSpan.MinValue)
            {
                tslLastSecondarySessionReading.Caption = string.Empty;
            }
            else
            {
                tslLastSecondarySessionReading.Caption = $"Secondary session refresh at {_lastSecondarySessionReading.Hours:D2}:{_lastSecondarySessionReading.Minutes:D2}:{_lastSecondarySessionReading.Seconds:D2}";
            }

            // Borders
            tslDuplicateLapCount.Border = (string.IsNullOrEmpty(tslLastLapReportReading.Caption) && string.IsNullOrEmpty(tslDuplicateLapCount.Caption)) ||
                                          (string.IsNullOrEmpty(tslLastMainSessionReading.Caption) && string.IsNullOrEmpty(tslLastSecondarySessionReading.Caption)) ?
                                          BorderStyles.NoBorder : BorderStyles.Default;
            // The border between the main and secondary captions appears only when both captions
            // have text.
            tslLastMainSessionReading.Border = string.IsNullOrEmpty(tslLastMainSessionReading.Caption) ||
                                               string.IsNullOrEmpty(tslLastSecondarySessionReading.Caption) ?
                                               BorderStyles.NoBorder : BorderStyles.Default;
            SetStatusBackColor();
        }

        private void UpdateGlobalHScale()
        {
            // Numeric bounds use the default double formatting, and null shows as an empty box.
            string minText = !_globalHScaleMin.HasValue ? string.Empty : _globalHScaleMin.ToString();
            string maxText = !_globalHScaleMax.HasValue ? string.Empty : _globalHScaleMax.ToString();

            if (_isTimeOfTheDayAxis)
            {
                // For example, 0.5 day prints "12:00" and null prints "  :  ", so the
                // five-character box keeps its colon layout. Its MaxLength is 5 in the designer.
                minText = !_globalHScaleTimeMin.HasValue ? "  :  " : TimeSpan.FromDays(_globalHScaleTimeMin.Value).ToString("hh':'mm");
                maxText = !_globalHScaleTimeMax.HasValue ? "  :  " : TimeSpan.FromDays(_globalHScaleTimeMax.Value).ToString("hh':'mm");
            }

            // The scope is open while EditValue changes, so BarEditGlobalHScale_EditValueChanged
            // sees it and does not re-parse text written by code.
            using (ScopeManager.Instance.GetScope(GuiScopeId))
            {
                this.barEditGlobalHScaleMin.EditValue = minText;
                this.barEditGlobalHScaleMax.EditValue = maxText;
                // The boxes are editable only while the global scale option is both checked and
                // enabled.
                barEditGlobalHScaleMin.Enabled = menuGlobalHorizontalScale.Checked && menuGlobalHorizontalScale.Enabled;
                barEditGlobalHScaleMax.Enabled = menuGlobalHorizontalScale.Checked && menuGlobalHorizontalScale.Enabled;
            }
        }

        private void ValidateGlobalHScaleText()
        {
            if (_isTimeOfTheDayAxis)
            {
                // The bound is reset to null before parsing, so text that does not parse clears
                // that bound instead of keeping the old value.
                _globalHScaleTimeMin = null;
                if (barEditGlobalHScaleMin.EditValue != null)
                {
                    if (TimeSpan.TryParse(barEditGlobalHScaleMin.EditValue.ToString(), out TimeSpan min))
                    {
                        // For example, "12:30" parses to 12 h 30 min, which is stored as 0.520833
                        // day.
                        _globalHScaleTimeMin = min.TotalDays;
                    }
                }

                _globalHScaleTimeMax = null;
                if (barEditGlobalHScaleMax.EditValue != null)
                {
                    if (TimeSpan.TryParse(barEditGlobalHScaleMax.EditValue.ToString(), out TimeSpan max))
                    {
                        _globalHScaleTimeMax = max.TotalDays;
                    }
                }
            }
            else
            {
                _globalHScaleMin = null;
                if (barEditGlobalHScaleMin.EditValue != null)
                {
                    double min = AtomConverter.ToDouble(barEditGlobalHScaleMin.EditValue);
                    // A NaN result from the converter is treated as unparsable input and leaves
                    // the bound null.
                    if (!double.IsNaN(min))
                    {
                        _globalHScaleMin = min;
                    }
                }

                _globalHScaleMax = null;
                if (barEditGlobalHScaleMax.EditValue != null)
                {
                    double max = AtomConverter.ToDouble(barEditGlobalHScaleMax.EditValue);
                    if (!double.IsNaN(max))
                    {
                        _globalHScaleMax = max;
                    }
                }
            }
            // The boxes are reformatted from the parsed values first, then the result is sent to
            // the presenter together with the checkbox state.
            UpdateGlobalHScale();
            SetGlobalHScale();
        }

        private void SetGlobalHScale()
        {
            Presenter.EnableGlobalHScale(menuGlobalHorizontalScale.Checked, _globalHScaleMin, _globalHScaleMax, _globalHScaleTimeMin, _globalHScaleTimeMax);
        }

        private void SetStatusBackColor()
        {
            Color normalBackColor, hoveredBackColor, pressedBackColor;
            // Any lap report error, failed session read or failed main-session save turns the
            // whole status bar orange.
            if (_hasLapReportError || _lastMainSessionReading == TimeSpan.Zero || _lastSecondarySessionReading == TimeSpan.Zero || _lastMainSessionSaving == TimeSpan.Zero)
            {
                Color mainColor = Color.Orange;
                // GetHue returns degrees, and dividing by 360 scales it to 0..1. Orange has hue
                // 38.8°, which becomes about 0.108, with saturation 1 and brightness 0.5. The
                // hover and press shades use brightness 0.6 and 0.4.
                float hue = mainColor.GetHue() / 360;
                float S = mainColor.GetSaturation();
                float L = mainColor.GetBrightness();
                normalBackColor = mainColor;
                hoveredBackColor = GdiHelper.AHSL2ARGB(255, hue, S, L + 0.1f);
                pressedBackColor = GdiHelper.AHSL2ARGB(255, hue, S, L - 0.1f);

                if (_lastMainSessionSaving == TimeSpan.Zero)
                {
                    tslLastMainSessionReading.ItemAppearance.Normal.ForeColor = Color.Red;
                }
            }
            else
            {
                Color mainColor = ColorVS2015Dark.DarkDark;
                float hue = mainColor.GetHue() / 360;
                float S = mainColor.GetSaturation();
                float L = mainColor.GetBrightness();
                // Color.Empty leaves the background to the active skin. The dark theme colour only
                // sets the hover and press shades of the Web API button.
                normalBackColor = Color.Empty;
                hoveredBackColor = GdiHelper.AHSL2ARGB(255, hue, S, L + 0.1f);
                pressedBackColor = GdiHelper.AHSL2ARGB(255, hue, S, L - 0.1f);

                // Clearing UseForeColor lets the main-session caption go back to the skin text
                // colour once no error remains.
                tslLastMainSessionReading.ItemAppearance.Normal.Options.UseForeColor = false;
            }

            // Every static item gets the same colour for all three states, so only the clickable
            // Web API button shows hover and press feedback.
            barStatus.BarAppearance.Normal.BackColor = normalBackColor;
            barStatus.BarAppearance.Hovered.BackColor = normalBackColor;
            barStatus.BarAppearance.Pressed.BackColor = normalBackColor;
            tslLastLapReportReading.ItemAppearance.Normal.BackColor = normalBackColor;
            tslLastLapReportReading.ItemAppearance.Hovered.BackColor = normalBackColor;
            tslLastLapReportReading.ItemAppearance.Pressed.BackColor = normalBackColor;
            tslDuplicateLapCount.ItemAppearance.Normal.BackColor = normalBackColor;
            tslDuplicateLapCount.ItemAppearance.Hovered.BackColor = normalBackColor;
            tslDuplicateLapCount.ItemAppearance.Pressed.BackColor = normalBackColor;
            tslLastMainSessionReading.ItemAppearance.Normal.BackColor = normalBackColor;
            tslLastMainSessionReading.ItemAppearance.Hovered.BackColor = normalBackColor;
            tslLastMainSessionReading.ItemAppearance.Pressed.BackColor = normalBackColor;
            tslLastSecondarySessionReading.ItemAppearance.Normal.BackColor = normalBackColor;
            tslLastSecondarySessionReading.ItemAppearance.Hovered.BackColor = normalBackColor;
            tslLastSecondarySessionReading.ItemAppearance.Pressed.BackColor = normalBackColor;
            tsLapReportOnError.ItemAppearance.Normal.BackColor = normalBackColor;
            tsLapReportOnError.ItemAppearance.Hovered.BackColor = normalBackColor;
            tsLapReportOnError.ItemAppearance.Pressed.BackColor = normalBackColor;
            btWebAPI.ItemAppearance.Normal.BackColor = normalBackColor;
            btWebAPI.ItemAppearance.Hovered.BackColor = hoveredBackColor;
            btWebAPI.ItemAppearance.Pressed.BackColor = pressedBackColor;
        }

        private void MainFormView_Load(object sender, EventArgs e)
        {
            tslAppStatus.Caption = "Ready";
            // The pattern check protects against a dock panel of another type or a missing tab
            // layout.
            if (MainDockPanel is AtomMultiLayout atomMultiLayout && atomMultiLayout.TabLayout != null)
            {
                atomMultiLayout.TabLayout.ShowDocumentIcon = true;
            }
            // ViewLoaded is raised last, so subscribers see the form with its status caption and
            // tab icons already set.
            ViewLoaded?.Invoke(sender, e);
        }

        private void ViewMainForm_Shown(object sender, EventArgs e)
        {
            //Force barMain quick customization and close to false
            barMain.OptionsBar.AllowQuickCustomization = false;
            barMain.OptionsBar.DisableClose = true;
            barMain.OptionsBar.DisableCustomization = true;
            barMain.OptionsBar.DrawDragBorder = false;
            barMain.CanDockStyle = BarCanDockStyle.Top;
            // The main menu bar stays hidden because its four entries were moved into the title
            // bar in the constructor.
            barMain.Visible = false;
        }

        private void MenuAbout_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenAbout();
        }

        private void MenuQuitter_Click(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        private void MenuLog_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenLog();
        }

        private void MenuAlarm_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenAlarm();
        }

        private void MenuOptions_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenOptions();
        }

        private void MenuRefreshData_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.RefreshData();
        }

        private void MenuNewEvent_Click(object sender, ItemClickEventArgs e)
        {
            CreateNewEvent();
        }

        private void MenuProperties_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenProperties();
        }

        private void MenuOpenEvent_Click(object sender, ItemClickEventArgs e)
        {
            SelectFileHmr();
        }

        private void MenuLapSelection_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenLapSelection();
        }

        private void MenuAlarmProperties_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenAlarmProperties();
        }

        private void MenuNewAlarmGraph_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenNewAlarmGraph();
        }

        private void MenuSurveillance_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenNewSurveillance();
        }

        private void MenuAutoFilter_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenLapFilter();
        }

        private void MenuExportData_Click(object sender, ItemClickEventArgs e)
        {
            using (SaveFileDialog save = new SaveFileDialog())
            {
                save.Filter = "CSV file (*.csv)|*.csv";
                save.FileName = "LapMonitor_ExportData.csv";
                // Cancelling or an empty file name aborts before the presenter is asked to export.
                if (save.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(save.FileName)) return;

                Presenter.ViewAskExportData(save.FileName);
            }
        }

        private void MenuPrint_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.Print();
        }

        private void MenuLockSessionData_Click(object sender, ItemClickEventArgs e)
        {
            // Passes the item's current check state. SetLockedSessionData then applies the
            // resulting lock state to the menus and title.
            Presenter.LockSessionData(menuLockSessionData.Checked);
        }

        private void MenuGlobalHorizontalScale_Click(object sender, ItemClickEventArgs e)
        {
            // Sends the current bounds together with the new check state. The boxes' enabled state
            // is only recalculated on the next UpdateGlobalHScale.
            SetGlobalHScale();
        }

        private void MenuShowRunsLimits_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.ShowRunBounds(menuShowRunsLimits.Checked);
        }

        private void MenuShowTags_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.ShowTags(menuShowTags.Checked);
        }

        private void MenuLapReportAnomalyDetection_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.LapReportAnomalyDetection(menuLapReportAnomalyDetection.Checked);
        }

        private void MenuAlwaysShowLastLap_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.AlwaysShowLastLap(menuAlwaysShowLastLap.Checked);
        }

        private void MenuTopBar_Click(object sender, ItemClickEventArgs e)
        {
            // Applies the check state to all four toolbars. The VisibleChanged events this raises
            // may also save the toolbar state, so SaveTopBar can run more than once.
            IsTopBarVisible = menuTopBar.Checked;
            Presenter.SaveTopBar();
        }

        private void MenuStatusBar_ItemClick(object sender, ItemClickEventArgs e)
        {
            IsStatusBarVisible = menuStatusBar.Checked;
            Presenter.SaveStatusBar();
        }

        private void MenuRecentItem_Click(object sender, ItemClickEventArgs e)
        {
            // Recent-file entries always reopen the project writable, with the read-only flag
            // false.
            if (e.Item?.Caption != null)
            {
                Presenter.LoadProject(e.Item.Caption, false);
            }
        }

        private void MenuShowLegends_Click(object sender, ItemClickEventArgs e)
        {
            // Passes no argument. The current check state can be read through
            // IsGraphLegendVisible.
            Presenter.ShowGraphLegend();
        }

        private void MenuAlarmSummary_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenAlarmSummary();
        }

        private void MenuImportProject_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenImportProject();
        }

        private void AllowDisplayCriticalAlarmsPopupToolStripMenuItem_Click(object sender, ItemClickEventArgs e)
        {
            // MenuDisplay_BeforePopup sets these check marks from the presenter inside the scope,
            // so only user clicks write back to the presenter.
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                Presenter.IsAlertPopupEnabled = allowDisplayCriticalAlarmsPopupToolStripMenuItem.Checked;
            }
        }

        private void AllowDisplayWarningPopupToolStripMenuItem_Click(object sender, ItemClickEventArgs e)
        {
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                Presenter.IsWarningPopupEnabled = allowDisplayWarningPopupToolStripMenuItem.Checked;
            }
        }

        private void MenuDisplay_BeforePopup(object sender, CancelEventArgs e)
        {
            // The popup check marks are re-read from the presenter each time the Display menu
            // opens, so changes made elsewhere show up without an event.
            using (ScopeManager.Instance.GetScope(GuiScopeId))
            {
                allowDisplayCriticalAlarmsPopupToolStripMenuItem.Checked = Presenter.IsAlertPopupEnabled;
                allowDisplayWarningPopupToolStripMenuItem.Checked = Presenter.IsWarningPopupEnabled;
            }
        }

        private void MenuProjectBrowser_Click(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenProjectBrowser();
        }

        private void MenuUseAllSessionsForDefaultScales_Click(object sender, ItemClickEventArgs e)
        {
            // Passes no argument. The setting can be read through UseAllSessionsForDefaultScales.
            Presenter.SetScaleMode();
        }

        private void MenuAlwaysShowSecondarySessionsInLegend_Click(object sender, ItemClickEventArgs e)
        {
            // Uses the same presenter call as the legend toggle, so both options go through one
            // legend update.
            Presenter.ShowGraphLegend();
        }

        private void BarEditGlobalHScale_EditValueChanged(object sender, EventArgs e)
        {
            // Text written by UpdateGlobalHScale inside the scope is skipped. Only typing by the
            // user reaches parsing and the presenter.
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                ValidateGlobalHScaleText();
            }
        }

        private void NoneToolStripMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The axis items only notify the presenter. Check marks change when the presenter
            // calls SetAxisType back.
            Presenter.SetAxisType(AxisType.None);
        }

        private void LapsToolStripMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.SetAxisType(AxisType.Laps);
        }

        private void TimeOfTheDayToolStripMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.SetAxisType(AxisType.TimeOfTheDay);
        }

        private void SortDataallLapsToolStripMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.SetAxisType(AxisType.AllLaps);
        }

        private void SortDatabyRunToolStripMenuItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.SetAxisType(AxisType.Run);
        }

        private void TopBar_VisibleChanged(object sender, EventArgs e)
        {
            // The Toolbars entry stays checked while at least one of the four bars is visible.
            menuTopBar.Checked = topBar1.Visible || topBar2.Visible || topBar3.Visible || topBar4.Visible;
            Presenter.SaveTopBar();
        }

        private void StatusBar_VisibleChanged(object sender, EventArgs e)
        {
            menuStatusBar.Checked = barStatus.Visible;
            Presenter.SaveStatusBar();
        }

        private void MenuLicense_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenLicense();
        }

        private void BarManager1_CustomDrawItem(object sender, BarItemCustomDrawEventArgs e)
        {
            if (e.LinkInfo.Link.Item == menuGlobalHorizontalScale ||
                e.LinkInfo.Link.Item == barEditGlobalHScaleMin ||
                e.LinkInfo.Link.Item == barEditGlobalHScaleMax)
            {
                // Checks whether any link of the global scale item is hidden, for example when the
                // toolbar is too narrow to show it.
                bool isAllSubMenuUnchecked = menuGlobalHorizontalScale.Links.Any(x => x.Visible == false);

                // Each bound box link is shown only when every scale-item link is visible.
                // Visibility is written only when it differs, so redrawing the item does not keep
                // resetting it.
                if (barEditGlobalHScaleMin.Links[0].Visible == isAllSubMenuUnchecked) barEditGlobalHScaleMin.Links[0].Visible = !isAllSubMenuUnchecked;
                if (barEditGlobalHScaleMax.Links[0].Visible == isAllSubMenuUnchecked) barEditGlobalHScaleMax.Links[0].Visible = !isAllSubMenuUnchecked;
            }
        }

        private void BtnUserGuide_ItemClick(object sender, ItemClickEventArgs e)
        {
            UrlHelpers.OpenUrl("https://www.vendor.example/download/lapmonitor/doc/LapMonitor-UserGuide.pdf");
        }

        private void BtWebAPI_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(btWebAPI.Caption))
            {
                // The caption is used as the base address, and "/swagger" is appended to it.
                UrlHelpers.OpenUrl(btWebAPI.Caption + "/swagger");
            }
        }
        #endregion

        private void MenuChangeLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            Presenter.OpenChangeLog();
        }
    }
}
