/*
 * New-project wizard form. The presenter reads and writes the name, folders, lap report path and
 * telemetry format, reacts to CreationAsked and ProjectModelChanged, and reports errors through
 * SetMessageError.
 */
using System;

using Atom.Mvp;

using LapMonitor.StaticData;

namespace LapMonitor.IViews;

public interface IViewProjectWizard : IView, IDialogService
{
    event EventHandler CreationAsked;

    event EventHandler ProjectModelChanged;

    string ProjectFolderPath { get; set; }

    string ProjectName { get; set; }

    string ProjectModelPath { get; }

    string LapReportPath {get;set;}

    TelemetryFileFormat TelemetryFileFormat {get; set;}

    string CurrentProjectPath { get; set; }

    void SetMessageError(string message);

    void SetFocusOnProjectName();
}
