/*
 * Project browser window. The presenter fills it with project folders and their ProjectInfo
 * entries plus preset names, and reads or sets the filter, the selected preset and session display
 * flags.
 */
using System.Collections.Generic;

using Atom.Mvp;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public interface IViewProjectBrowser : IView, IDialogService
{

    string Filter { get; set; }

    string SelectedPreset { get; set; }

    bool EnableOffsets { get; set; }

    bool AlignFirstLaps { get; set; }

    bool EnableMainUniqueColor { get; set; }

    bool IsSecondarySessionHighlightEnabled { get; set; }

    void SetProjectList(List<string> projectFolders, List<ProjectInfo> projects);

    void RefreshProjectInfos();

    void SetPresetList(List<string> presets);
}
