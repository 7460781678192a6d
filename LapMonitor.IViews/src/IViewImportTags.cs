/*
 * Tag import dialog that holds a project path and raises ImportAsked.
 */
using System;

using Atom.Mvp;

namespace LapMonitor.IViews;

public interface IViewImportTags : IView, IDialogService

{
    event EventHandler ImportAsked;

    string ProjectPath { get; set; }

}
