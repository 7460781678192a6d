/*
 * Event data carrying the print preset that a report preview is asked for, fixed at construction.
 */
using System;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public delegate void ReportPreviewAskedEventHandler(object sender, ReportPreviewAskedEventArgs e);

public class ReportPreviewAskedEventArgs(PrintPreset preset) : EventArgs
{
    public PrintPreset Preset { get; private set; } = preset;
}
