/*
 * Import dialog fields the presenter reads: the source project path and which parts to import.
 */
using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewImportProject : IView, IDialogService
{
    string ProjectPath { get; }

    bool ImportChannels { get; }

    bool ImportTags { get; }

    bool ImportFilters { get; }
}
