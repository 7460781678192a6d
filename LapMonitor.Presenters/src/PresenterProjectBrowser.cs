/*
 * Keeps a set of named presets. Each preset lists project folders, and records which of the
 * projects found there are loaded as secondary sessions beside the current one, with their lap and
 * time offsets and colours. Refresh loads the chosen preset from SrvConfig into presetCurrent, and
 * UpdateAllProjectsInformation scans its folders into projectInfos, merging in saved secondary
 * entries by path. View requests edit presetCurrent or the config. SaveProjectData then folds
 * projectInfos back into the preset, and SavePresetData writes a clone of it into SrvConfig.
 * ViewAskSave runs that save, plus a reload of the secondary session files, on a background
 * thread, one run at a time.
 */
namespace LapMonitor.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using Atom.Core;
    using Atom.Mvp;
    using Atom.Mvp.Form;

    using LapMonitor.IViews;
    using LapMonitor.ObjectData;
    using LapMonitor.ObjectData.Helpers;
    using LapMonitor.StaticData;

    public sealed class PresenterProjectBrowser : PresenterApp<IViewProjectBrowser>, IPresenterProjectBrowser
    {
        #region Fields

        /// <summary>
        /// Channel name read from SrvProject at each rescan and passed to every time-of-day query
        /// in UpdateProjectInfoData.
        /// </summary>
        private string timeOfTheDayChannelName;

        /// <summary>
        /// One entry per project file found in the preset folders, rebuilt on each rescan; the save
        /// and flag methods iterate it, so a rescan must have run first.
        /// </summary>
        private List<ProjectInfo> projectInfos;

        /// <summary>
        /// True while an AsyncStart run holds the save; read and written only under lockAsyncSync.
        /// </summary>
        private bool lockAsync;
        private readonly object lockAsyncSync = new object();
        /// <summary>
        /// Working copy of the selected preset; presetCurrentName is the key SavePresetData writes
        /// presetCurrent back under.
        /// </summary>
        private string presetCurrentName;
        private ProjectBrowser presetCurrent;
        #endregion

        #region Constructors and Destructors

        public PresenterProjectBrowser(IViewProjectBrowser view)
            : base(view)
        {
            // Construction fails outright when the license lacks this module, so no presenter
            // exists to subscribe.
            if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.ProjectBrowser))
            {
                throw new Exception("License issue: ProjectBrowser module is not activated.");
            }

            // Both messages arrive in OnMvpMsgreceived: the first refreshes per-project figures,
            // the second resyncs the highlight option.
            this.SubscribeMvpMsg(Msg.OpenLapMonitorFinished, MsgPriority.Normal);
            this.SubscribeMvpMsg(Msg.ConfigChanged, MsgPriority.Normal);
        }

        #endregion

        #region Public Methods and Operators

        public void ViewAskAddFolder(string folder)
        {
            // Duplicate folders are ignored; a new one is saved into the config and triggers a
            // full rescan.
            if (!this.presetCurrent.ProjectFolders.Contains(folder))
            {
                this.presetCurrent.ProjectFolders.Add(folder);
                this.SavePresetData();
                this.UpdateAllProjectsInformation();
            }
        }

        public void ViewAskRemoveFolder(string folder)
        {
            if (this.presetCurrent.ProjectFolders.Contains(folder))
            {
                this.presetCurrent.ProjectFolders.Remove(folder);
                this.SavePresetData();
                this.UpdateAllProjectsInformation();
                // Unlike adding, removal also calls ViewAskSave; after the rescan the folder's
                // projects are gone from projectInfos, so that save drops them from the secondary
                // list.
                this.ViewAskSave();
            }
        }

        public void ViewAskSave()
        {
            // Each call starts a new thread; AsyncStart makes concurrent calls wait for each other
            // rather than overlap.
            new Thread(this.AsyncStart) { Name = "AskSaveProjectBrowserThread" }.Start();
        }

        public void ViewAskSetCurrentProject(string projectPath)
        {
            // Stores the current selection and offsets before the main presenter switches
            // projects.
            this.SaveProjectData();
            ((PresenterMainForm)this.ViewManager.MainPresenter).LoadProject(projectPath, false);
        }

        public void ViewAskSelectSet(string name)
        {
            // Selecting the preset that is already current does nothing.
            if (SrvConfig.Config.CurrentProjectBrowser != name)
            {
                // Saving must come first: SavePresetData rewrites CurrentProjectBrowser to the old
                // presetCurrentName, which would undo the switch if it ran afterwards.
                this.SaveProjectData();
                var config = SrvConfig.Config;
                config.CurrentProjectBrowser = name;
                SrvConfig.Config = config;
                this.Refresh();
                this.ViewAskSave();
            }
        }

        public void ViewAskAddSet()
        {
            var dlg = new InputBox { Text = "Enter the name of the preset session:" };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.SaveProjectData();
                var config = SrvConfig.Config;
                // An existing name is reused as is, so entering a taken name just switches to that
                // preset.
                if (!config.ProjectBrowsers.ContainsKey(dlg.InputText))
                {
                    config.ProjectBrowsers.Add(dlg.InputText, new ProjectBrowser());
                }

                config.CurrentProjectBrowser = dlg.InputText;
                SrvConfig.Config = config;
                this.Refresh();
                this.ViewAskSave();
            }
        }

        public void ViewAskRemoveSet(string name)
        {
            // Null or empty names are ignored without asking.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            this.View.ShowConfirmationMessage(
                "Do you want to remove '" + name + "' from project browser?",
                (b) =>
                {
                    // Runs once the user answers. With one preset left, the current name becomes
                    // empty. Otherwise it moves to the first other key in the dictionary's
                    // enumeration order. The preset itself is removed after that.
                    if (SrvConfig.Config.ProjectBrowsers.Count == 1)
                    {
                        var config1 = SrvConfig.Config;
                        config1.CurrentProjectBrowser = string.Empty;
                        SrvConfig.Config = config1;
                    }
                    else
                    {
                        var config2 = SrvConfig.Config;
                        config2.CurrentProjectBrowser = SrvConfig.Config.ProjectBrowsers.Select(kvp => kvp.Key).First(k => k != name);
                        SrvConfig.Config = config2;
                    }
                    var config = SrvConfig.Config;
                    config.ProjectBrowsers.Remove(name);
                    SrvConfig.Config = config;
                    this.Refresh();
                    this.ViewAskSave();
                },
                (int)MessageBoxIcon.Question, "Confirm preset remove");
        }

        public void ViewAskReloadProjects()
        {
            this.UpdateSecondaryProjects();
        }

        public void ViewAskSaveConfig()
        {
            var config = SrvConfig.Config;
            config.HighlightSelectedOnSecondarySessions = this.View.IsSecondarySessionHighlightEnabled;
            SrvConfig.Config = config;
        }



        public override void Refresh()
        {
            var config = SrvConfig.Config;

            var projectBrowsers = config.ProjectBrowsers;
            // The preset names are shown sorted alphabetically.
            this.View.SetPresetList(projectBrowsers.Keys.OrderBy(k => k).ToList());
            
            this.presetCurrentName = config.CurrentProjectBrowser;
            // A null or unknown current name gets a fresh empty preset. It only enters the config
            // when SavePresetData later stores it under that name, or under the empty string for
            // null.
            if (this.presetCurrentName != null && projectBrowsers.ContainsKey(this.presetCurrentName))
            {
                this.presetCurrent = config.ProjectBrowsers[this.presetCurrentName];
            }
            else
            {
                this.presetCurrent = new ProjectBrowser();
            }

            this.View.Filter = this.presetCurrent.ProjectBrowserFilter;
            this.View.SelectedPreset = this.presetCurrentName;
            this.View.EnableOffsets = this.presetCurrent.EnableOffsets;
            this.View.AlignFirstLaps = this.presetCurrent.AlignFirstLaps;
            this.View.EnableMainUniqueColor = this.presetCurrent.EnableMainUniqueColor;
                    
            this.View.IsSecondarySessionHighlightEnabled = config.HighlightSelectedOnSecondarySessions;

            // The rescan reads presetCurrent, so it must come after the preset is loaded.
            this.UpdateAllProjectsInformation();
        }

        public override void OnMvpMsgreceived(string message, object args)
        {
            try
            {
                if (message == Msg.OpenLapMonitorFinished)
                {
                    this.UpdateData();
                }
                else if (message == Msg.ConfigChanged)
                {
                    // Args that are not a HasChanged value are treated as All, so the highlight
                    // checkbox is resynced in that case.
                    var hasChanged = args is AppConfig.HasChanged hc ? hc : AppConfig.HasChanged.All;

                    // Bit test on the flags value: only changes that include the highlight flag
                    // touch the view.
                    if ((hasChanged & AppConfig.HasChanged.ProjectBrowserSelectedHighlighted) == AppConfig.HasChanged.ProjectBrowserSelectedHighlighted)
                    {
                        this.View.IsSecondarySessionHighlightEnabled = SrvConfig.Config.HighlightSelectedOnSecondarySessions;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in either handler are only logged as warnings.
                this.Logger.Warn("[ProjectBrowser] : " + ex.Message);
            }
        }
        #endregion
        #region Methods

        private void SaveProjectData()
        {
            // Flags first, then compacted indexes, so the current project's selection is counted
            // before the keys are assigned.
            this.UpdateFlags();
            this.UpdateIndexes();
            // The secondary list is rebuilt from scratch, keyed by compact index. Unselected
            // entries with Index -1 are dropped, so their offsets and colours are not kept.
            this.presetCurrent.SecondaryProjects.Clear();
            foreach (var infos in this.projectInfos)
            {
                if (infos.Index >= 0)
                {
                    this.presetCurrent.SecondaryProjects.Add(
                        infos.Index,
                        new SecondaryProject
                        {
                            ProjectPath = infos.ProjectPath,
                            IsSelected = infos.IsSelected,
                            OffsetLaps = infos.OffsetLaps,
                            OffsetTime = infos.OffsetTime,
                            IsShown = infos.IsShown,
                            IsOffsetDefinedByUser = infos.IsOffsetDefinedByUser,
                            Color = infos.Color
                        });
                }
            }

            // The view's filter and option checkboxes are copied into the preset before it is
            // written out.
            this.presetCurrent.ProjectBrowserFilter = this.View.Filter;
            this.presetCurrent.EnableOffsets = this.View.EnableOffsets;
            this.presetCurrent.AlignFirstLaps = this.View.AlignFirstLaps;
            this.presetCurrent.EnableMainUniqueColor = this.View.EnableMainUniqueColor;

            this.SavePresetData();
        }

        private void UpdateIndexes()
        {
            int j = 0;
            // Renumbers selected projects 0, 1, 2 in their previous Index order; unselected ones
            // get -1. E.g. A (Index 5, selected), B (2, selected) and C (-1, not selected) are
            // visited C, B, A and end as C=-1, B=0, A=1. OrderBy is stable, so equal indexes keep
            // list order.
            foreach (var infos in this.projectInfos.OrderBy(pi => pi.Index))
            {
                if (infos.IsSelected)
                {
                    infos.Index = j++;
                }
                else
                {
                    infos.Index = -1;
                }
            }
        }

        private void UpdateData()
        {
            // Runs after the main project has finished opening: flags first, then fresh lengths
            // and lap bounds for every entry, then one view refresh.
            this.UpdateFlags();

            foreach (var infos in this.projectInfos)
            {
                this.UpdateProjectInfoData(infos);
            }

            this.View.RefreshProjectInfos();
        }

        private void UpdateProjectInfoData(ProjectInfo projectInfo)
        {
            // For the current project, figures come from the main session and its offsets are
            // forced to zero. Entries that are neither current nor selected are left unchanged.
            if (projectInfo.IsCurrent)
            {
                projectInfo.LengthLaps = SrvSession.GetSessionLengthAsLaps();
                projectInfo.LengthTime = SrvSession.GetSessionLengthAsTime();
                projectInfo.FirstLapNumber = SrvSession.GetFirstLapNumber();
                projectInfo.LastLapNumber = SrvSession.GetLastLapNumber();
                projectInfo.FirstLapTime = SrvSession.GetLapTimeOfTheDay(projectInfo.FirstLapNumber, this.timeOfTheDayChannelName);
                projectInfo.LastLapTime = SrvSession.GetLapTimeOfTheDay(projectInfo.LastLapNumber, this.timeOfTheDayChannelName);
                projectInfo.OffsetLaps = 0;
                projectInfo.OffsetTime = TimeSpan.Zero;
            }
            else if (projectInfo.IsSelected)
            {
                // The secondary session manager key is derived from the compact index (Index 0
                // gives 1000, Index 2 gives 3000), so indexes must be up to date before this runs.
                int i = (projectInfo.Index + 1) * 1000;
                var mngSession = SrvSession.MngSecondarySessions.GetManagerSecondarySession(i);

                projectInfo.LengthLaps = mngSession.GetSessionLengthAsLaps();
                projectInfo.LengthTime = mngSession.GetSessionLengthAsTime(this.timeOfTheDayChannelName);
                projectInfo.FirstLapNumber = mngSession.GetFirstLapNumber();
                projectInfo.LastLapNumber = mngSession.GetLastLapNumber();
                projectInfo.FirstLapTime = mngSession.GetLapTimeOfTheDay(projectInfo.FirstLapNumber, this.timeOfTheDayChannelName);
                projectInfo.LastLapTime = mngSession.GetLapTimeOfTheDay(projectInfo.LastLapNumber, this.timeOfTheDayChannelName);

                // Offsets the user entered are kept; otherwise they are taken from the session
                // service for the same key.
                if (!projectInfo.IsOffsetDefinedByUser)
                {
                    projectInfo.OffsetLaps = SrvSession.GetSecondarySessionOffsetLaps(i);
                    projectInfo.OffsetTime = SrvSession.GetSecondarySessionOffsetTime(i);
                }
            }
        }

        /// <summary>
        /// Indexes are not updated here, only the selected flags.
        /// </summary>
        private void UpdateFlags()
        {
            // Use FirstOrDefault because for session not initialized, list is empty.
            var selectedProject = this.projectInfos.FirstOrDefault(pi => pi.IsCurrent);
            if (selectedProject != null)
            {
                // Any includes the current project itself, so its flag is turned on when another
                // project is selected but is not turned off here once set.
                var isSelected = this.projectInfos.Any(pi => pi.IsSelected);
                if (selectedProject.IsSelected != isSelected)
                {
                    // A current project that becomes selected without an index gets 0, so
                    // UpdateIndexes places it ahead of higher indexes (ties keep list order).
                    if (isSelected && selectedProject.Index < 0)
                    {
                        selectedProject.Index = 0;
                    }
                    selectedProject.IsSelected = isSelected;
                    this.UpdateIndexes();
                }
            }
        }

        private void SavePresetData()
        {
            var config = SrvConfig.Config;
            // A null preset name is stored under the empty-string key.
            config.CurrentProjectBrowser = this.presetCurrentName ?? string.Empty;
            if (!config.ProjectBrowsers.ContainsKey(config.CurrentProjectBrowser))
            {
                config.ProjectBrowsers.Add(config.CurrentProjectBrowser, null);
            }
            // A clone is stored, so later edits to presetCurrent only reach the config on the next
            // save.
            config.ProjectBrowsers[config.CurrentProjectBrowser] = (ProjectBrowser)this.presetCurrent.Clone();
            SrvConfig.Config = config;
        }

        private void UpdateAllProjectsInformation()
        {
            var projectPaths = new List<string>();
            var config = SrvConfig.Config;
            var projectFolders = this.presetCurrent.ProjectFolders;
            // Sorts the preset's own folder list in place, which also changes the order saved next
            // time.
            projectFolders.Sort();
            foreach (var folder in projectFolders)
            {
                // Folders that no longer exist are skipped without notice.
                if (Directory.Exists(folder))
                {
                    projectPaths.AddRange(FileHelper.GetFilesRecursive(folder, "*" + Macros.LapMonitor1ProjectExtension));
                }
            }

            this.timeOfTheDayChannelName = SrvProject.GetTimeOfTheDayChannelName();
            this.projectInfos = new List<ProjectInfo>();
            // Paths are sorted and de-duplicated before entries are built, so a project found
            // through overlapping folders appears once. Distinct compares case-sensitively.
            projectPaths.Sort();
            foreach (var projectPath in projectPaths.Distinct())
            {
                var infos = new ProjectInfo
                {
                    ProjectPath = projectPath,
                    IsCurrent = projectPath.Equals(config.CurrentProject, StringComparison.InvariantCultureIgnoreCase)
                };
                // Saved entries are matched by path, ignoring case. With no match, FirstOrDefault
                // yields the default pair whose Value is null, giving Index -1, not selected, zero
                // offsets, shown, and Color.Empty.
                var secondary = this.presetCurrent.SecondaryProjects.FirstOrDefault(
                    kvp => kvp.Value != null && string.Equals(kvp.Value.ProjectPath, projectPath, StringComparison.InvariantCultureIgnoreCase));
                infos.Index = secondary.Value == null ? -1 : secondary.Key;
                infos.IsSelected = secondary.Value != null && secondary.Value.IsSelected;
                infos.OffsetLaps = secondary.Value == null ? 0 : secondary.Value.OffsetLaps;
                infos.OffsetTime = secondary.Value == null ? TimeSpan.Zero : secondary.Value.OffsetTime;
                infos.IsShown = secondary.Value == null || secondary.Value.IsShown;
                infos.IsOffsetDefinedByUser = secondary.Value != null && secondary.Value.IsOffsetDefinedByUser;
                infos.Color = secondary.Value == null ? Color.Empty : secondary.Value.Color;
                // Entries without a stored colour take the config's default colour.
                if (infos.Color == Color.Empty)
                {
                    infos.Color = config.DefaultColor;
                }

                if (infos.IsCurrent)
                {
                    // For the current project, no needs to open the project file for syncing info (and already open anyway).
                    SrvProject.ProjectMng.GetValue();
                    // The current project is never kept as a secondary: it is deselected, always
                    // shown, has its user-offset flag cleared, and takes its figures from the main
                    // session.
                    infos.IsSelected = false;
                    infos.IsShown = true;
                    infos.IsOffsetDefinedByUser = false;
                    this.UpdateProjectInfoData(infos);
                }
                else
                {
                    // Here we check that the project file is still present at the location specified.
                    if (SrvProject.GetProject(projectPath) == null)
                    {
                        // Projects that SrvProject cannot open are left out of the list entirely.
                        continue;
                    }
                    // Only selected projects have their session figures filled; other entries keep
                    // default figures.
                    if (infos.IsSelected)
                    {
                        this.UpdateProjectInfoData(infos);
                    }
                }

                this.projectInfos.Add(infos);
            }

            // Flags are reconciled after the list is complete, so the current project's selection
            // reflects the loaded secondary entries.
            this.UpdateFlags();
            this.View.SetProjectList(projectFolders, this.projectInfos);
        }

        private void UpdateSecondaryProjects()
        {
            // The splash is closed in finally, so it does not stay up if opening the files throws.
            this.ViewManager.ShowSplash(Constants.SPLASH_ID_WAITING_LOADING_DATA, this.View);
            try
            {
                SrvSession.OpenSecondarySessionsFiles();
                SrvSession.RestartFileWatcher();
            }
            finally
            {
                this.ViewManager.CloseView(Constants.SPLASH_ID_WAITING_LOADING_DATA);
            }
        }

        private void AsyncStart()
        {
            // Wait the other code to finish or going further
            var acquired = false;
            // Polls every 100 ms until the flag is free. The sleep comes before the first check,
            // so even an uncontended save starts after about 100 ms.
            do
            {
                Thread.Sleep(100);
                lock (this.lockAsyncSync)
                {
                    if (!this.lockAsync)
                    {
                        this.lockAsync = true;
                        acquired = true;
                    }
                }
            }
            while (!acquired);

            try
            {
                // Saves the preset state, then reopens the secondary session files from it, all on
                // this background thread.
                this.SaveProjectData();
                this.UpdateSecondaryProjects();
            }
            finally
            {
                // The flag is cleared in finally, so a failing save does not block every later
                // AsyncStart.
                lock (this.lockAsyncSync)
                {
                    this.lockAsync = false;
                }
            }
        }


        #endregion
    }
}
