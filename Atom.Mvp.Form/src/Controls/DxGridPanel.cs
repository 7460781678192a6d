/*
 * Panel that draws its content from a cached bitmap. The bitmap holds either a dot grid, with one
 * ForeColor pixel every GridSize pixels, or a screenshot of the panel taken when FreezeDrawing is
 * switched on. Property setters and OnResize only flag the bitmap as stale. The next OnPaint
 * rebuilds it at the current size and then draws it unscaled over the base painting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using Atom.Mvp.Form.Helpers;
using System.ComponentModel;
using System.Drawing.Drawing2D;


namespace Atom.Mvp.Form.Controls
{
    public class DxGridPanel : PanelControl
    {
        private int gridSize = 5;
        private bool showGridLines = false;
        /// <summary>
        /// Set whenever the cached bitmap no longer matches the size, grid or freeze state; OnPaint
        /// clears it after rebuilding, which it only does when the panel has a positive width and
        /// height.
        /// </summary>
        private bool repaintBitmap = true;
        private Bitmap grid;
        private bool freezeDrawing = false;
        /// <summary>
        /// Screenshot of the panel's window taken when freezing starts; it is disposed and cleared
        /// when freezing ends.
        /// </summary>
        private Image freezeImage = null;
        private IContainer components;

        public DxGridPanel()
            : base()
        {
            InitializeComponent();
            // Double buffering with user painting, and all painting done in WM_PAINT, let OnPaint
            // draw the cached bitmap without a separate background erase.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// Gets or sets the size of the grid.
        /// </summary>
        public int GridSize
        {
            get { return gridSize; }
            set
            {
                gridSize = value;
                // The bitmap only depends on the grid size while the grid is shown; when the grid
                // is switched on later, ShowGrid marks the bitmap stale itself.
                if (showGridLines) repaintBitmap = true;
            }
        }

        /// <summary>
        /// Gets or sets whether the grid should be shown or not.
        /// </summary>
        public bool ShowGrid
        {
            get { return showGridLines; }
            set
            {
                if (value != showGridLines)
                {
                    repaintBitmap = true;
                    showGridLines = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the grid freeze or not. The grid cannot be change when it is freeze.
        /// </summary>
        public bool FreezeDrawing
        {
            get { return freezeDrawing; }
            set
            {
                if (value != freezeDrawing)
                {
                    repaintBitmap = true;
                    freezeDrawing = value;

                    // Reading Handle creates the window handle if it does not exist yet. Because
                    // repaintBitmap is already set, the next paint draws this capture instead of
                    // the grid.
                    if (freezeDrawing) freezeImage = CaptureScreen.CaptureWindow(Handle);
                    else
                    {
                        freezeImage.Dispose();
                        freezeImage = null;
                    }
                }
            }
        }

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            if (repaintBitmap)
            {
                if (this.Width > 0 && this.Height > 0)
                {
                    if (repaintBitmap)
                    {
                        repaintBitmap = false;
                        if (grid != null)
                            grid.Dispose();
                        grid = new Bitmap(Width, Height);
                        Graphics panelGraphic = Graphics.FromImage(grid);


                        // Freezing takes precedence over the grid: with a captured image the
                        // bitmap is just that image, otherwise it holds the grid dots, otherwise
                        // it stays blank.
                        if (freezeDrawing && freezeImage != null)
                        {
                            //
                            //Zeichne Bild beim der Erstellung inkl. Freezeing
                            //

                            panelGraphic.DrawImageUnscaled(freezeImage, Point.Empty);
                        }
                        else if (ShowGrid)
                        {
                            //
                            //Zeichne Grid
                            //
                            int i, j;
                            // height counts dot columns along the width and width counts dot rows
                            // along the height. Example: a 100x50 panel with GridSize 5 gives 20
                            // columns and 10 rows, so 200 one-pixel dots at X 0..95 and Y 0..45 in
                            // steps of 5.
                            int height = this.Width / GridSize;
                            int width = this.Height / GridSize;
                            int nw = gridSize;

                            SolidBrush brush = new SolidBrush(this.ForeColor);

                            for (i = 0; i < height; i++)
                            {
                                for (j = 0; j < width; j++)
                                {
                                    panelGraphic.FillRectangle(brush, i * nw, j * nw, 1, 1);
                                }
                            }
                        }

                    }
                }
            }

            #region Zeichne Bitmap

            // Until the bitmap has been built once, nothing is painted, not even the base panel.
            if (grid != null)
            {
                base.OnPaint(e);
                Graphics senderGraphic = e.Graphics;

                #region Qualitätssettings

                senderGraphic.PixelOffsetMode = PixelOffsetMode.HighQuality;
                senderGraphic.SmoothingMode = SmoothingMode.AntiAlias;

                #endregion;

                senderGraphic.DrawImageUnscaled(grid, 0, 0);
            }

            #endregion

            return;
        }

        /// <summary>
        /// Any resize leaves the cached bitmap at the wrong size, so it is rebuilt on the next
        /// paint.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            repaintBitmap = true;
            base.OnResize(eventargs);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
