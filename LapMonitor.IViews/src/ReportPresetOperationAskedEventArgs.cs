/*
 * Event data for a preset request from print preview. It carries the preset name, the preset
 * object, the operation, and NewPresetName, which is null when not given.
 */
using System;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public delegate void ReportPresetOperationAskedEventHandler(object sender, ReportPresetOperationAskedEventArgs e);

public class ReportPresetOperationAskedEventArgs(string presetName, PrintPreset preset, ReportPresetOperationAskedEventArgs.ReportPresetOperation operation, string newPresetName = null) : EventArgs
{
    /// <summary>
    /// Default shares Load's value 0, so the two names compare equal and a switch can list only one
    /// of them as a case.
    /// </summary>
    public enum ReportPresetOperation
    {
        Load,
        Save,
        Rename,
        Delete,
        // PresenterPrintPreview's name for loading a named preset.
        Default = Load
    }

    /// <summary>
    /// All four properties are get-only, set once from the primary constructor arguments.
    /// </summary>
    public string PresetName { get; } = presetName;
    public PrintPreset Preset { get; } = preset;
    public ReportPresetOperation Operation { get; } = operation;
    public string NewPresetName { get; } = newPresetName;
}
