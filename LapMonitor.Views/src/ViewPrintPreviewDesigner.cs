/*
 * Declares a view class typed on IPresenterPrintPreview that adds no members, so any behaviour it
 * has comes from its ViewWin base.
 */
using System.Windows.Forms;

using LapMonitor.IViews;

using Atom.Mvp.Form;
using Atom.Windows;

using ZedGraph;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.Utils;

using Atom;
using Microsoft.Reporting.WinForms;
using LapMonitor;

namespace LapMonitor.Views
{
    public class ViewPrintPreviewDesigner : ViewWin<IPresenterPrintPreview>
    {
        /// <summary>
        /// Adds no setup, so construction runs only the parameterless ViewWin constructor.
        /// </summary>
        public ViewPrintPreviewDesigner()
        {
        }
    }
}
