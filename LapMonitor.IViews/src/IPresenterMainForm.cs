/*
 * Commands the main window sends its presenter, on top of the Atom main-window presenter contract.
 * They cover opening the other windows, loading a project, saving bar and layout state, and
 * toggles for graph display such as run bounds, tags, axis type and a global horizontal scale.
 */
using Atom.Mvp;
using Atom.Mvp.Form.Lib.Mainform;

using LapMonitor.StaticData;

namespace LapMonitor.IViews;

public interface IPresenterMainForm : IPresenterWinMain
{
    /// <summary>
    /// Popup toggles are read-write, so the view can both show and change them.
    /// </summary>
    bool IsAlertPopupEnabled { get; set; }

    bool IsWarningPopupEnabled { get; set; }

    void OpenAbout();

    void OpenLog();

    void OpenAlarm();

    void OpenOptions();

    void OpenProperties();

    void OpenProjectWizard();

    void LoadProject(string projectFilePath, bool readOnly);

    void OpenLapSelection();

    void OpenAlarmProperties();

    void OpenNewAlarmGraph();

    void OpenNewSurveillance();

    void OpenLapFilter();

    void OpenLicense();

    void RefreshData();

    void Print();

    void LockSessionData(bool lockSessionData);

    /// <summary>
    /// Takes the enable flag together with two nullable bound pairs, one plain and one for time, so
    /// any bound may be absent.
    /// </summary>
    void EnableGlobalHScale(bool enable, double? min, double? max, double? timeMin, double? timeMax);

    void ShowRunBounds(bool show);

    void ShowTags(bool show);

    void LapReportAnomalyDetection(bool enabled);

    void SetAxisType(AxisType axisType);

    void AlwaysShowLastLap(bool alwaysShowLastLap);

    void SaveTopBar();

    void SaveStatusBar();

    void ShowGraphLegend();

    void ViewAskReloadLayouts();

    void SaveCurrentLayout();

    void OpenAlarmSummary();

    void OpenProjectBrowser();

    void OpenImportProject();

    void ViewAskExportData(string exportPath);

    void SetScaleMode();

    void OpenChangeLog();
}
