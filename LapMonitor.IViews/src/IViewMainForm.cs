/*
 * Main window contract on top of the Atom main-window view. The presenter pushes project name,
 * view mode, status-bar timings and errors, and the current states of display toggles such as
 * scale, run bounds, tags and axis type. It also reads and writes bar and legend visibility, saves
 * and restores bars through a file, and hands over actions for the alarm popup.
 */
using System;
using System.Collections.Generic;

using Atom.Mvp;
using Atom.Mvp.Form.Lib.Mainform;

using LapMonitor.StaticData;

namespace LapMonitor.IViews;

public interface IViewMainForm : IViewWinMain
{
    bool IsTopBarVisible { get; set; }

    bool IsStatusBarVisible { get; set; }

    bool IsGraphLegendVisible { get; set; }

    bool UseAllSessionsForDefaultScales { get; set; }

    string WebApiLink { get; set; }

    void SetCurrentProjectName(string projectName);

    void SetViewMode(MainViewMode mode);

    void SetLastLapReportReadingTime(TimeSpan lastLapReportReading);

    void SetLapReportOnError(TimeSpan errorTime, string msg);

    void SetDuplicateLapError(int nbLapDuplicated);

    void SetLastMainSessionReadingTime(TimeSpan lastMainSessionReading);

    void SetLastSecondarySessionReadingTime(TimeSpan lastSecondarySessionReading);

    void SetLastMainSessionSavingTime(TimeSpan lastMainSessionSaving);

    void ResetStatusBar();

    void SetLockedSessionData(bool isLocked);

    void SetReadOnlyProject(bool isReadOnly);

    /// <summary>
    /// Takes the same parameters as IPresenterMainForm.EnableGlobalHScale, so the view can show the
    /// state that the presenter holds.
    /// </summary>
    void SetGlobalHScale(bool enable, double? min, double? max,double? timeMin, double? timeMax);

    void SetShowRunBounds(bool show);

    void SetShowTags(bool show);

    void SetLapReportAnomalyDectection(bool enabled);

    void SetAxisType(AxisType axisType, bool enableTimeOfTheDay);

    void SetAlwaysShowLastLap(bool alwaysShowLastLap);

    /// <summary>
    /// SaveBars and RestoreBars take a file name, so the same name is needed for a restore to find
    /// what was saved.
    /// </summary>
    void SaveBars(string fileName);

    void RestoreBars(string fileName);

    void SetRecentFileList(List<string> files);

    void ReloadLayouts();

    void OpenPopupAlarmInMainThread(Action action);

    void BeginUpdate();

    void EndUpdate();

}
