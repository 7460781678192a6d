/*
 * Graph presenter members the view reads for display options, saves layouts through, and asks for
 * tooltip text for a plotted point.
 */
using System;

using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IPresenterGraph : IPresenter
{
    bool IsMainUniqueColorEnabled { get; }

    bool IsSecondarySessionHighlightEnabled { get; }

    void SaveCurrentLayout();

    string GetPointToolTip(double xVal, double yVal, object curveTag, Guid alarmId);
}
