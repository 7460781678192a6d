/*
 * Paints the panel from a cached off-screen bitmap. The bitmap holds either a dot grid in
 * ForeColor or a snapshot of the window taken when FreezeDrawing is turned on. The property
 * setters and OnResize only set mustRefreshOffScreenBmp, and OnPaint rebuilds the bitmap at the
 * next paint that has a positive size. The setters do not invalidate the panel, so their changes
 * show at the next repaint; ResizeRedraw forces one on every resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Atom.Mvp.Form.Helpers;

namespace Atom.Mvp.Form.Controls
{
    public class GridPanel : Panel
    {
        private bool showGrid;
        private int gridSize = 5;
        private Bitmap offScreenBmp;
        /// <summary>
        /// Dirty flag for the cached bitmap. It starts true so the first paint builds the bitmap.
        /// </summary>
        private bool mustRefreshOffScreenBmp = true;
        private bool freezeDrawing;
        private Image backGroundImage;
        private IContainer components;

        public GridPanel()
        {
            InitializeComponent();

            // Double buffering, with all painting done in WM_PAINT by this code, lets the bitmap
            // blit and child painting happen without flicker.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public int GridSize
        {
            get { return gridSize; }
            set
            {
                gridSize = value;
                // A size change while the grid is hidden leaves the bitmap as it is. Turning
                // ShowGrid on sets the flag itself.
                if (showGrid)
                {
                    mustRefreshOffScreenBmp = true;
                }
            }
        }

        public bool ShowGrid
        {
            get { return showGrid; }
            set
            {
                if (value != showGrid)
                {
                    mustRefreshOffScreenBmp = true;
                    showGrid = value;
                }
            }
        }

        public bool FreezeDrawing
        {
            get { return freezeDrawing; }
            set
            {
                if (value != freezeDrawing)
                {
                    mustRefreshOffScreenBmp = true;
                    freezeDrawing = value;
                    // Freezing keeps a snapshot of the current window contents, captured through
                    // the panel's Handle. Unfreezing disposes the snapshot, so OnPaint falls back
                    // to the grid or a blank bitmap.
                    if (freezeDrawing)
                    {
                        // Capture a PrintWindow and use it as background.
                        backGroundImage = CaptureScreen.CaptureWindow(Handle);
                    }
                    else
                    {
                        backGroundImage.Dispose();
                        backGroundImage = null;
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A bitmap cannot have a zero width or height. At such a size the rebuild is skipped
            // and the flag stays set until a paint with a real size.
            if (mustRefreshOffScreenBmp && Width > 0 && Height > 0)
            {
                // re-create the off-screen bitmap
                mustRefreshOffScreenBmp = false;
                if (offScreenBmp != null)
                {
                    offScreenBmp.Dispose();
                }
                offScreenBmp = new Bitmap(Width, Height);

                Graphics offScreenBmpGraphics = Graphics.FromImage(offScreenBmp);

                // The frozen snapshot takes precedence over the grid when both are on.
                if (freezeDrawing && backGroundImage != null)
                {
                    // Use a previous captured screen as background. 
                    offScreenBmpGraphics.DrawImageUnscaled(backGroundImage, Point.Empty);
                }
                else if (ShowGrid)
                {
                    // redraw the squares on the off-screen bitmap graphics
                    int nHorzDots = Width / GridSize;
                    // One-pixel dots are drawn at multiples of GridSize. For example, a width of
                    // 100 with GridSize 5 gives 20 columns at x = 0, 5, ..., 95. Leftover pixels
                    // at the right and bottom get no dots.
                    int nVertDots = Height / GridSize;
                    Brush brush = new SolidBrush(ForeColor);
                    for (int i = 0; i < nHorzDots; i++)
                    {
                        for (int j = 0; j < nVertDots; j++)
                        {
                            offScreenBmpGraphics.FillRectangle(brush, i * GridSize, j * GridSize, 1, 1);
                        }
                    }
                }
            }
            // draw the off-screen bitmap 
            if (offScreenBmp != null)
            {
                Graphics g = e.Graphics;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawImageUnscaled(offScreenBmp, 0, 0);
                // base.OnPaint, and with it any Paint handlers, runs only once a bitmap exists.
                base.OnPaint(e);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            mustRefreshOffScreenBmp = true;
            base.OnResize(eventargs);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
