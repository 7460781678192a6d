/*
 * Lap selection list. The presenter fills it one lap at a time through AddLap and can clear it,
 * with BeginUpdateCtrl and EndUpdateCtrl available to batch those changes. The view reports lap,
 * run, session and display-mode changes back as events.
 */
using System;

using Atom.Core.EventArguments;
using Atom.Mvp;

using LapMonitor.StaticData;

namespace LapMonitor.IViews;

/// <summary>
/// Identifies a lap by session name and absolute lap number, not by its number within a run.
/// </summary>
public delegate void LapChangedHandler(string sessionName, int absoluteLapNumber, bool isSelected);

public interface IViewLapSelection : IView, IDialogService
{
    LapSelectionDisplayMode DisplayMode { get; set; }

    bool AlwaysShowLastLap { get; set; }

    string SelectedDatasourceName { get; set; }

    string SelectedChannelName { get; set; }
    event LapChangedHandler LapChanged;

    event EventHandler<EventArgsThreeParameters<string, int, bool>> RunChanged;

    event EventHandler<EventArgsTwoParameters<string, bool>> SessionChanged;

    event EventHandler<EventArgsOneParameter<LapSelectionDisplayMode>> ModeChanged;

    /// <summary>
    /// AddLap receives both absoluteLapNumber and lapInRunNumber, but RemoveLap finds a lap by
    /// session name and absolute number only.
    /// </summary>
    void AddLap(string sessionName, Guid sessionId, int runNumber, int absoluteLapNumber,
        string lapComment, TimeSpan lapTime, int lapInRunNumber, bool isSelected, bool isEnabled, bool isFiltered, bool ignoreRuns);

    void RemoveLap(string sessionName, int absoluteLapNumber);

    void ClearAll();

    void BeginUpdateCtrl();

    void EndUpdateCtrl();
}
