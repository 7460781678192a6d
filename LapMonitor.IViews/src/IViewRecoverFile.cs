/*
 * Recover dialog showing the main file name and the candidate recover files as view models.
 */
using System.Collections.Generic;

using Atom.Mvp;

using LapMonitor.ObjectData;

namespace LapMonitor.IViews;

public interface IViewRecoverFile : IView, IDialogService
{
    void SetMainFileName(string fileName);

    void SetRecoverFiles(List<RecoverFileViewModel> files);
}
