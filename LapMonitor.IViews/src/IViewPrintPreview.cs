/*
 * Print preview window. The presenter supplies graphs, preset names, display options and report
 * data; the view raises ReportPreviewAsked with a preset, and ReportPresetOperationAsked for load,
 * save, rename or delete.
 */
using System.Collections.Generic;

using Atom.Mvp;

using LapMonitor.ObjectData;
using LapMonitor.StaticData;

namespace LapMonitor.IViews;

public interface IViewPrintPreview : IView, IDialogService
{
    event ReportPreviewAskedEventHandler ReportPreviewAsked;

    event ReportPresetOperationAskedEventHandler ReportPresetOperationAsked;

    void SetGraphList(GraphList graphList);

    void SetPresetList(IEnumerable<string> presetList);

    /// <summary>
    /// The options match the main form's graph settings, with page orientation and axis rounding
    /// added.
    /// </summary>
    void SetOptions(bool showTags, bool showRuns, bool enableGlobalHScale, double? globalHScaleMin, double? globalHScaleMax, bool enableTimeOfTheDayAxis, AxisType axisType, double? globalHScaleTimeMin, double? globalHScaleTimeMax, bool landscape, bool enableAxesRounding);

    void SetReportDataSource(GraphData dataSource);

    void RefreshReport();

    void SetReadOnly(bool isReadOnly);
}
