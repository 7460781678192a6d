/*
 * Graph window contract in which the presenter pushes colors, scales, alarm curves, lap tags and
 * run bounds into the view. The view reports user actions back through events: alarms added or
 * removed, an alarm picked, or a rectangle of the plot chosen either for disabling an alarm or for
 * marking channel laps unused inside or outside it. The rectangle events all carry minX, minY,
 * maxX and maxY as doubles. BeginUpdate and EndUpdate let the presenter group several drawing
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp;

using LapMonitor.ObjectData;
using LapMonitor.StaticData;

namespace LapMonitor.IViews;

/// <summary>
/// Has the same signature as the out-window delegate below and
/// DisableAlarmInWindowAskedEventHandler, so only the event it is attached to tells which action
/// the rectangle is for.
/// </summary>
public delegate void SetChannelLapNotUsedInWindowAskedEventHandler(object sender, double minX,
    double minY, double maxX, double maxY);

public delegate void SetChannelLapNotUsedOutWindowAskedEventHandler(object sender, double minX,
    double minY, double maxX, double maxY);

public interface IViewGraph : IView, IDialogService
{
    LapSelectionDisplayMode LapSelectionMode { get; set; }

    Guid SelectedAlarmId { get; set; }

    /// <summary>
    /// Carries a list of alarm ids together with a bool flag.
    /// </summary>
    event EventHandler<EventArgsTwoParameters<List<Guid>, bool>> AddAlarms;

    event EventHandler<EventArgsOneParameter<Guid>> AlarmRemoved;

    event EventHandler<EventArgsOneParameter<Guid>> AskSelectAlarm;

    event DisableAlarmInWindowAskedEventHandler DisableAlarmInWindowAsked;

    event SetChannelLapNotUsedInWindowAskedEventHandler SetChannelLapNotUsedInWindowAsked;

    event SetChannelLapNotUsedOutWindowAskedEventHandler SetChannelLapNotUsedOutWindowAsked;

    AxisType AxisType { get; set; }

    AxisType AxisTypeOverride { get; set; }

    void SetColorInformations(Color warningColor, Color alertColor, Color movemeanColor,
        Color defaultColor);

    void SetNotProcessedPointsVisible(bool visible);

    /// <summary>
    /// The secondary curve arrives as a map from an int key to PointD, along with its index, its
    /// name, and flags for XY mode, points and lines.
    /// </summary>
    void DrawSecondaryAlarm(int index , Dictionary<int, PointD> data, Guid alarmId, bool isGraphXy, bool doRefresh, Color color, bool displayPoints, bool displayLines, string name);

    void DrawAlarm(GraphDrawData drawData, bool showNotProcessedPoints, bool doRefresh, Color color);

    /// <summary>
    ///     Efface le contenu du graphique
    /// </summary>
    void ClearGraph(bool clearLegend);

    void SetBackGroundColor(Color backgroundColor, Color foreGroundColor);

    void DefineScale();

    void BeginUpdate();

    void EndUpdate();

    /// <summary>
    /// Tags and run bounds are both keyed by int and placed using the xAxis map from int to double.
    /// </summary>
    void DrawLapTags(IEnumerable<KeyValuePair<int, string>> tags, Dictionary<int, double> xAxis);

    void DrawRunBounds(Dictionary<int, Tuple<int, int>> bounds, Dictionary<int, double> xAxis);

    /// <summary>
    /// min and max are nullable, so one or both bounds may be absent.
    /// </summary>
    void SetGlobalHScale(double? min, double? max, bool enable);

    void SetRunBoundsVisible(bool visible);

    void SetTagsVisible(bool visible);

    void SetTimeOfTheDayAxis(bool isTimeOfTheDayAxis);

    void SetLegendVisible(bool visible, bool isSecondaryAlwaysVisible);

    void DrawIcon(bool hasAlert, bool hasWarning);

    void SetScaleMode(bool useAllSessionsForDefaultScale);

    /// <summary>
    /// Returns the regression type together with an int setting for the given alarm's trend line.
    /// </summary>
    Tuple<RegressionType, int> GetTrendlineInfo(Guid alarmId);

    void SetLocked(bool isLocked);
}
