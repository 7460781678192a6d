/*
 * WinForms view that shows the change log PDF read-only in a DevExpress PdfViewer filling the
 * form. The presenter sets ChangeLogFilePath, which passes straight through to the viewer's
 * DocumentFilePath.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraPdfViewer;
using Atom.Mvp.Form.Base;

namespace Atom.Mvp.Form.Lib.ChangeLogForm
{
    public class ViewChangeLog : ViewDesignerChangeLog, IViewChangeLog
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraPdfViewer.PdfViewer pdfViewer;

        public ViewChangeLog()
        {
            InitializeComponent();
        }

        public string ChangeLogFilePath
        {
            get { return this.pdfViewer.DocumentFilePath; }
            set { this.pdfViewer.DocumentFilePath = value; }
        }

        /// <summary>
        /// These explicit IView events forward to the form's own Load and Shown, so presenters
        /// subscribing through the interface get the real form events.
        /// </summary>
        event EventHandler IView.Load { add { this.Load += value; } remove { this.Load -= value; } }
        event EventHandler IView.Shown { add { this.Shown += value; } remove { this.Shown -= value; } }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pdfViewer = new DevExpress.XtraPdfViewer.PdfViewer();
            this.SuspendLayout();
            // 
            // pdfViewer
            // 
            this.pdfViewer.ContentMarginMode = DevExpress.XtraPdfViewer.PdfContentMarginMode.Minimal;
            this.pdfViewer.ContentMinMargin = 0;
            this.pdfViewer.Dock = DockStyle.Fill;
            this.pdfViewer.Location = new System.Drawing.Point(0, 0);
            this.pdfViewer.Name = "pdfViewer";
            this.pdfViewer.NavigationPanePageVisibility = DevExpress.XtraPdfViewer.PdfNavigationPanePageVisibility.None;
            this.pdfViewer.ReadOnly = true;
            this.pdfViewer.Size = new System.Drawing.Size(1058, 602);
            this.pdfViewer.TabIndex = 0;
            this.pdfViewer.ZoomMode = DevExpress.XtraPdfViewer.PdfZoomMode.FitToWidth;
            // 
            // ViewChangeLog
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1058, 602);
            this.Controls.Add(this.pdfViewer);
            this.IconOptions.ShowIcon = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "ViewChangeLog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.TabText = "ChangeLog";
            this.Text = "ChangeLog";
            this.ResumeLayout(false);
        }
    }

}
