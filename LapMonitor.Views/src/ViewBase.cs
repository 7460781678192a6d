/*
 * Gives views derived from ViewBase a shared paste path that is driven by persistence data on the
 * clipboard. When the context menu opens, the item tagged "paste" is enabled and relabeled for
 * graph or monitoring data. Pasting reads the clipboard again and opens a new docked window of the
 * matching kind.
 */
using Atom.Core.Persistence;
using Atom.Mvp;
using Atom.Mvp.Form;
using LapMonitor.Views.Helpers;
using System.ComponentModel;
using System.Windows.Forms;

namespace LapMonitor.Views;

public class ViewBase<T> : ViewWin<T> where T : IPresenter
{
    public ViewBase()
    {
        // Both flags must be on, or the framework shows no paste menu and never calls OnViewPaste.
        ActivateRenameCopyPasteMenuOnTabPage = true;
        AllowViewPaste = true;
    }

    protected override void OnContextMenuOpening(ContextMenuStrip menuStrip, ref CancelEventArgs e)
    {
        foreach (var item in menuStrip.Items)
        {
            var toolStripMenuItem = item as ToolStripMenuItem;
            if (toolStripMenuItem is not null &&
                (string)toolStripMenuItem.Tag == "paste")
            {
                // Only the item tagged "paste" is checked against the clipboard, and other items
                // are left untouched.
                var objectFromClipboard = CopyPasteHelper.GetPersistenceDataInClipboard();
                if (objectFromClipboard is GraphFormPersistenceData)
                {
                    toolStripMenuItem.Enabled = true;
                    toolStripMenuItem.Text = "Paste new graph";
                }
                else
                {
                    if (objectFromClipboard is SurveillanceFormPersistenceData)
                    {
                        toolStripMenuItem.Enabled = true;
                        toolStripMenuItem.Text = "Paste new monitoring";
                    }
                    else
                    {
                        // Any other clipboard content, including none, disables the item and
                        // restores the plain label.
                        toolStripMenuItem.Enabled = false;
                        toolStripMenuItem.Text = "Paste";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Custom paste for all the windows
    /// </summary>
    protected override void OnViewPaste()
    {
        var objectFromClipboard = CopyPasteHelper.GetPersistenceDataInClipboard();

        if (objectFromClipboard is GraphFormPersistenceData graphData)
        {
            // The early return stops graph data from reaching the monitoring check.
            Presenter.ViewManager.ShowNewDockContent("AlarmGraph", graphData.PasteFromClipboard());
            return;
        }

        // Unrecognized clipboard content opens no window.
        if (objectFromClipboard is SurveillanceFormPersistenceData surveillancewData)
        {
            Presenter.ViewManager.ShowNewDockContent("Surveillance", surveillancewData.PasteFromClipboard());
        }
    }
}
