/*
 * Draws one car marker for a track map into a cached bitmap. The property setters store state and
 * set a dirty flag only when the value actually changes, so several changes between reads cost a
 * single redraw. Reading CarBitmap rebuilds the image when it is dirty, in this order: body shape,
 * RTTS and GPS arcs, last-in-queue stroke, neighbor lap countdown, then grayscale, ghost
 * transparency and debug text. The bitmap is a 3×Size square with the car in the centre cell and
 * decorations in the cells around it. Blinking only flips a flag on a timer and marks the bitmap
 * dirty, so callers must keep reading CarBitmap to see the colour alternate.
 */
using System;
using System.Drawing;
using gdip = System.Drawing.Drawing2D;
using Atom.Core.Drawing;
using T = System.Timers;

namespace Atom.Mvp.Form.Controls.Track
{

    /// <summary>
    ///     Represents a car to be displayed on a track map.
    /// </summary>
    public class TrackCar
    {
        /// <summary>
        /// Created with a 500 ms interval when IsBlinking turns true, then stopped and disposed
        /// when it turns false. No SynchronizingObject is set, so Elapsed runs on a thread pool
        /// thread, not on the UI thread.
        /// </summary>
        private System.Timers.Timer _blinkingTimer;
        /// <summary>
        /// Flipped on every timer tick. While blinking, true makes BackColor return the alternate
        /// colour and false makes it return the blinking colour.
        /// </summary>
        private bool _blinkingState = false;

        /// <summary>
        ///     Constructeur
        /// </summary>
        public TrackCar()
        {
        }

        /// <summary>
        /// Drawn as the label inside the car shape, or in the lower half of the triangle for
        /// neighbors.
        /// </summary>
        public string CarNumber { get => _trackCarNumbers; set { if (_trackCarNumbers != value) { _trackCarNumbers = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        /// Shown only for safety cars, in red in the band below the car.
        /// </summary>
        public string Name { get => _trackCarName; set { if (_trackCarName != value) { _trackCarName = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        /// Ignored for large cars: UpdateBitmap only converts to grayscale when IsLarge is false.
        /// </summary>
        public bool IsScaleGray { get => _isScaleGray; set { if (_isScaleGray != value) { _isScaleGray = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        /// When true, a yellow diagonal stroke is drawn toward the car's top-left corner.
        /// </summary>
        public bool IsLastInQueue { get => _isLastInQueue; set { if (_isLastInQueue != value) { _isLastInQueue = value; _bitmapNeedUpdate = true; } } }

        #region Properties
        /// <summary>
        ///     Returns the car bitmap.
        /// </summary>
        public Bitmap CarBitmap { get { UpdateBitmap(); return _carBitmap; } }

        /// <summary>
        ///     background color.
        /// </summary>
        public Color BackColor
        {
            // Gives the colour used to fill the body and RTTS strokes, so blinking changes what
            // the next redraw paints without touching _backColor.
            get
            {
                if (IsBlinking)
                {
                    if (_blinkingState)
                    {
                        return _alternateBackColor;
                    }

                    // With the defaults, a blinking car alternates between red and white every 500
                    // ms.
                    return _blinkingColor;
                }

                return _backColor;
            }
            // Only the stored colour changes here; the blink colours are fields with no setter.
            set { if (_backColor != value) { _backColor = value; _bitmapNeedUpdate = true; } }
        }

        /// <summary>
        ///     front color.
        /// </summary>
        public Color FrontColor { get => _frontColor; set { if (_frontColor != value) { _frontColor = value; _bitmapNeedUpdate = true; } } }


        /// <summary>
        ///     The size of the display of the car, might be a rounded up value when the track control size
        ///     doesn't allow round number.
        /// </summary>
        public int Size
        {
            // Scales with the track control and is clamped to 15..40 before any role multiplier.
            // For example, 500 gives 20, 200 gives 8 raised to 15, and 2000 gives 80 capped to 40.
            get
            {
                //linearLerp as a function of track size.
                int size = (int)(0.04 * TrackControlSize);

                //cap to a min.
                size = Math.Max(15, size);

                //cap to a max
                size = Math.Min(40, size);

                //bigger if large
                if (IsLarge)
                {
                    // The branches are exclusive and checked in priority order, so only one
                    // multiplier applies: a car that is both large and safety gets 1.75, not both
                    // factors. For example, a base of 20 becomes 35.
                    size = (int)(size * 1.75f);
                }

                //bigger if safety
                else if (IsSafety)
                {
                    // For example, a base of 20 becomes 30.
                    size = (int)(size * 1.50f);
                }

                //bigger if enemy
                else if (IsEnemy)
                {
                    // For example, a base of 20 becomes 25.
                    size = (int)(size * 1.25f);
                }

                //bigger if neighbor
                else if (IsNeighbor)
                {
                    size = (int)(size * 1.25f);
                }

                // Computed on every read, so a single redraw evaluates it many times. It stays
                // stable because every input that affects it marks the bitmap dirty when changed.
                return size;
            }
        }

        /// <summary>
        ///     the size of the track control.
        /// </summary>
        public int TrackControlSize { get => _trackControlSize; set { if (_trackControlSize != value) { _trackControlSize = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     the position of the car on the track.
        /// </summary>
        public TrackPoint Position { get => _position; set => _position = value; }

        /// <summary>
        ///     the lap size.
        /// </summary>
        public double LapDistance { get => _lapDistance; set => _lapDistance = value; }

        /// <summary>
        ///     make the car bigger?
        /// </summary>
        public bool IsLarge { get => _isLarge; set { if (_isLarge != value) { _isLarge = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     blink the car?
        /// </summary>
        public bool IsBlinking { get => _isBlinking; set { if (_isBlinking != value) { _isBlinking = value; if (value) { _blinkingTimer = new T.Timer(0.5f * 1000); _blinkingTimer.Start(); _blinkingTimer.Elapsed += ProcessBlinkingTimer; } else { if (_blinkingTimer != null) { _blinkingTimer.Stop(); _blinkingTimer.Dispose(); } _bitmapNeedUpdate = true; } } } }

        /// <summary>
        ///     visible?
        /// </summary>
        public bool Visible { get => _isVisible; set { if (_isVisible != value) { _isVisible = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     True if the car is a ghost (from generated data).
        /// </summary>
        public bool Gosht { get => _isGosht; set { if (_isGosht != value) { _isGosht = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     True if the car is from RTTS.
        /// </summary>
        public bool IsFromRtts { get => _rtts; set { if (_rtts != value) { _rtts = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is this car pushing(from RTTS).
        /// </summary>
        public bool IsPushing { get => _pushing; set { if (_pushing != value) { _pushing = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is from GPS?
        /// </summary>
        public bool IsFromGps { get => _isFromGps; set { if (_isFromGps != value) { _isFromGps = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is enemy?
        /// </summary>
        public bool IsEnemy { get => _isEnemy; set { if (_isEnemy != value) { _isEnemy = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is neighbors(will bang on your car).
        /// </summary>
        public bool IsNeighbor { get => _isNeighbor; set { if (_isNeighbor != value) { _isNeighbor = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     the remaining laps.
        /// </summary>
        public int NbRemainingLap { get => _nbRemainingLap; set { if (_nbRemainingLap != value) { _nbRemainingLap = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is this car in safety.
        /// </summary>
        public bool IsSafety { get => _isSafety; set { if (_isSafety != value) { _isSafety = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Is this car first of class?
        /// </summary>
        public bool IsFirstOfClass { get => _isFirstofClass; set { if (_isFirstofClass != value) { _isFirstofClass = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Additional debug information to display.
        /// </summary>
        public string DebugInfo { get => _debugInfo; set { if (_debugInfo != value) { _debugInfo = value; _bitmapNeedUpdate = true; } } }

        /// <summary>
        ///     Should shows the debug info.
        /// </summary>
        public bool ShowDebugInfo { get => _showDebugInfo; set { if (_showDebugInfo != value) { _showDebugInfo = value; _bitmapNeedUpdate = true; } } }

        #endregion


        #region - Private
        /// <summary>
        /// Starts true so the first CarBitmap read builds the image. Position and LapDistance never
        /// set it, because no drawing code reads them.
        /// </summary>
        private bool _bitmapNeedUpdate = true;
        /// <summary>
        /// Owned by this instance: it is replaced and disposed on every rebuild, so callers should
        /// not keep using an old reference after changing a property.
        /// </summary>
        private Bitmap _carBitmap;
        private int _trackControlSize;
        private TrackPoint _position;
        private double _lapDistance;

        private bool _isLarge = false;
        private bool _isBlinking = false;
        private bool _isGosht = false;
        private bool _rtts = false;
        private bool _pushing = false;
        private bool _isFromGps = false;
        private bool _isEnemy = false;
        private bool _isNeighbor = false;
        private bool _isSafety = false;
        private bool _isFirstofClass = false;
        private bool _isLastInQueue = false;
        private bool _showDebugInfo = false;

        private Color _alternateBackColor = Color.White;
        /// <summary>
        /// The blink pair returned by BackColor while IsBlinking is true.
        /// </summary>
        private Color _blinkingColor = Color.Red;

        /// <summary>
        /// Starting at int.MaxValue keeps the neighbor lap countdown, which only appears below 5,
        /// hidden until a real value is set.
        /// </summary>
        private int _nbRemainingLap = int.MaxValue;

        /// <summary>
        /// Alpha given to ghost pixels, about half opacity out of 255.
        /// </summary>
        private int _carBrightnessTransparencyValue = 127;

        private bool _isVisible = true;
        private string _trackCarNumbers = string.Empty;
        private string _trackCarName = string.Empty;
        private bool _isScaleGray = false;

        private Color _backColor = Color.White;
        private Color _frontColor = Color.Black;
        private string _debugInfo = string.Empty;
        #endregion

        #region - Private functions
        /// <summary>
        ///     Update the bitmap if needed.
        /// </summary>
        private void UpdateBitmap()
        {
            //update if required
            if (_bitmapNeedUpdate)
            {
                // Cleared before the Graphics is created, because Graphics.FromImage(CarBitmap)
                // goes through the CarBitmap getter. With the flag still set, that getter would
                // re-enter this rebuild.
                _bitmapNeedUpdate = false;

                //dispose old then
                if (_carBitmap != null)
                {
                    // The previous image is released before it is replaced, since every rebuild
                    // allocates a new bitmap.
                    _carBitmap.Dispose();
                }

                //bitmap size.
                _carBitmap = new Bitmap(3 * Size, 3 * Size);

                // get the graphical surface.
                Graphics surface = Graphics.FromImage(CarBitmap);
                surface.SmoothingMode = gdip.SmoothingMode.AntiAlias;
                surface.PixelOffsetMode = gdip.PixelOffsetMode.HighQuality;

                // Call order is paint order: later parts draw over earlier ones.
                DrawMainCarPart(surface); // draw the main part of the car (back and first of class indication)
                DrawRttsPart(surface); // rtts
                DrawGpsPart(surface); // gps
                DrawLastInQueue(surface); // last in queue.


                // NEIGHBOR
                if (IsNeighbor)
                {
                    // The countdown is drawn only in the last four laps. It uses the same bottom
                    // band as safety names and debug text.
                    if (NbRemainingLap < 5)
                    {
                        // For Size 20 the band is x 10..50, y 40..60: the bottom row of the
                        // bitmap, centred horizontally.
                        var debugInfoRect = new Rectangle((Size / 2), 2 * Size, 2 * Size, Size);
                        DrawSubtexte(surface, debugInfoRect, NbRemainingLap.ToString(), Color.White);
                    }
                }

                // gray scale.
                Bitmap replacedBitmap = null;
                // Grayscale runs after all shapes are drawn, so it affects the whole marker.
                if (IsScaleGray)
                {
                    if (IsLarge == false)
                    {
                        // The old bitmap is kept alive until the end of the method, because the
                        // Graphics surface was created from it and is still in use.
                        replacedBitmap = _carBitmap;
                        using (var grayImage = GdiHelper.CreateGrayScaleImageLighting(_carBitmap))
                        {
                            // The result is copied into a new Bitmap so the helper's image can be
                            // disposed right away by the using block.
                            _carBitmap = new Bitmap(grayImage);
                        }
                    }
                }

                //ghost effect
                if (Gosht)
                {
                    // Visits every pixel with GetPixel and SetPixel. For Size 40 that is 120×120,
                    // or 14,400 calls each.
                    for (int x = 0; x < _carBitmap.Width; x++)
                    {
                        for (int y = 0; y < _carBitmap.Height; y++)
                        {
                            Color currentPixel = _carBitmap.GetPixel(x, y);
                            // Only pixels whose red, green and blue are all nonzero become
                            // translucent. For example, (128,128,128) gets alpha 127, while pure
                            // red (255,0,0) keeps its alpha.
                            if (currentPixel.R != 0 && currentPixel.G != 0 && currentPixel.B != 0)
                            {
                                // This overload keeps the RGB values and replaces only the alpha.
                                currentPixel = Color.FromArgb(_carBrightnessTransparencyValue, currentPixel);
                            }

                            _carBitmap.SetPixel(x, y, currentPixel);
                        }
                    }
                }

                // debug info?
                if (!string.IsNullOrEmpty(DebugInfo) && ShowDebugInfo)
                {
                    // Drawn last, into the same bottom band used by the safety name and the lap
                    // countdown.
                    var debugInfoRect = new Rectangle((Size / 2), 2 * Size, 2 * Size, Size);
                    DrawSubtexte(surface, debugInfoRect, DebugInfo, Color.White);
                }

                surface.Dispose();
                // Disposed only after the surface, since the surface draws onto this bitmap. It is
                // null unless the grayscale step ran.
                replacedBitmap?.Dispose();
            }
        }

        /// <summary>
        /// Paints the body in the centre cell. The shape depends on role: a disc for normal and
        /// safety cars, a square for enemies and an upward triangle for neighbors. It then adds the
        /// number, a light-to-shadow diagonal gradient and a gray outline, each matching the shape.
        /// </summary>
        private void DrawMainCarPart(Graphics surface)
        {

            Rectangle backArea;

            // first of class

            if (IsFirstOfClass)
            {
                // slightly larger if first of class
                Rectangle firstofclassrect = new Rectangle(
                   Size - Convert.ToInt32((Size / 8)),
                   Size - Convert.ToInt32((Size / 8)),
                   Convert.ToInt32(Math.Ceiling(Size * 1.25f)),
                   Convert.ToInt32(Math.Ceiling(Size * 1.25f))
                   );

                // The white disc is drawn first so the body covers its middle and leaves a ring.
                // For Size 20 the disc spans 18..43 on each axis around a body at 20..40.
                backArea = new Rectangle(this.Size, this.Size, this.Size, this.Size);
                using (var brush = new SolidBrush(Color.White)) surface.FillEllipse(brush, firstofclassrect);
            }
            else
            {
                backArea = new Rectangle(this.Size, this.Size, this.Size, this.Size);
            }

            // Filled only for neighbors. It stays all zero points otherwise, and only the neighbor
            // branches below read it.
            Point[] neighborRect = new Point[3];

            if (IsNeighbor)
            {
                // For Size 20 the triangle is (20,40), (40,40), (30,20): the base sits along the
                // bottom of the cell and the apex at its top centre.
                neighborRect[0] = new Point(backArea.X, backArea.Y + backArea.Height);
                neighborRect[1] = new Point(backArea.X + backArea.Width, backArea.Y + backArea.Height);
                neighborRect[2] = new Point((backArea.X + (backArea.Width / 2)), backArea.Y);
            }

            // when in safety, draw a cross over the car
            if (IsSafety)
            {
                // A safety car is a white disc with a red plus across it, and the car's Name is
                // drawn below. Its shape ignores BackColor.
                using (var brush = new SolidBrush(Color.White)) surface.FillEllipse(brush, backArea);
                // The stroke width grows with the car: Size 20 gives a 4 px pen.
                var pen = new Pen(Color.Red, this.Size / 5f);
                // The vertical bar sits at the cell's horizontal centre, 1.5×Size, and runs from
                // the top to the bottom of the cell.
                float x1 = this.Size + this.Size / 2f;
                float y1 = this.Size;
                float x2 = x1;
                float y2 = 2 * this.Size;
                surface.DrawLine(pen, x1, y1, x2, y2);

                // The horizontal bar sits at the cell's vertical centre and runs across the full
                // width of the cell.
                x1 = this.Size;
                y1 = this.Size + this.Size / 2f;
                x2 = 2 * this.Size;
                y2 = y1;
                surface.DrawLine(pen, x1, y1, x2, y2);
                pen.Dispose();

                //safety text
                var debugInfoRect = new Rectangle((Size / 2), 2 * Size, 2 * Size, Size);
                DrawSubtexte(surface, debugInfoRect, Name, Color.Red);

            }
            else if (IsEnemy)
            {
                // BackColor is read through the getter, so a blinking car gets the current blink
                // colour here.
                using (var brush = new SolidBrush(BackColor)) surface.FillRectangle(brush, backArea);
            }
            else if (IsNeighbor)
            {
                using (var brush = new SolidBrush(BackColor)) surface.FillPolygon(brush, neighborRect);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor)) surface.FillEllipse(brush, backArea);
            }

            // number text
            if (IsNeighbor == false)
            {
                DrawSubtexte(surface, backArea, CarNumber, FrontColor);
            }
            else
            {
                // For neighbors the number goes in the lower half of the cell, where the triangle
                // is wide enough to hold it.
                DrawSubtexte(surface, new Rectangle(backArea.X, backArea.Y + (backArea.Height / 2), backArea.Width, backArea.Height / 2), CarNumber, FrontColor);
            }

            // The white highlight fades toward transparent along the diagonal, from top-left to
            // bottom-right. The shadow below does the reverse, giving a lit, rounded look.
            var carFacingLightning = new gdip.LinearGradientBrush(backArea, Color.FromArgb(90, 255, 255, 255), Color.Transparent, gdip.LinearGradientMode.ForwardDiagonal);

            if (IsEnemy)
            {
                surface.FillRectangle(carFacingLightning, backArea);
            }
            else if (IsNeighbor)
            {
                surface.FillPolygon(carFacingLightning, neighborRect);
            }
            else
            {
                surface.FillEllipse(carFacingLightning, backArea);
            }
            carFacingLightning.Dispose();

            var carLeaningShadow = new gdip.LinearGradientBrush(backArea, Color.Transparent, Color.FromArgb(127, 0, 0, 0), gdip.LinearGradientMode.ForwardDiagonal);

            if (IsEnemy)
            {
                surface.FillRectangle(carLeaningShadow, backArea);
            }
            else if (IsNeighbor)
            {
                surface.FillPolygon(carLeaningShadow, neighborRect);
            }
            else
            {
                surface.FillEllipse(carLeaningShadow, backArea);
            }
            carLeaningShadow.Dispose();

            // The outline is drawn last so it stays crisp over both gradients.
            if (IsEnemy)
            {
                using (var grayPen = new Pen(Color.Gray)) surface.DrawRectangle(grayPen, backArea);
            }
            else if (IsNeighbor)
            {
                using (var grayPen = new Pen(Color.Gray)) surface.DrawPolygon(grayPen, neighborRect);
            }
            else
            {
                using (var grayPen = new Pen(Color.Gray)) surface.DrawEllipse(grayPen, backArea);
            }
        }

        /// <summary>
        /// Only runs for RTTS cars. It draws, in the top-centre cell, a vertical stroke ending in a
        /// small ball with arcs fanned around that ball.
        /// </summary>
        private void DrawRttsPart(Graphics surface)
        {
            if (IsFromRtts)
            {
                // rtts part
                var rttStripColor = new SolidBrush(BackColor);
                // The cast truncates: Size 20 gives 1.5, which becomes 1. So the stroke stays 1 px
                // until Size reaches 27.
                int rttPenSize = (int)(Size * 0.075);
                Pen rttPen = new Pen(rttStripColor, rttPenSize);

                // The stroke runs at x = 1.5×Size from y = Size/2 to 0.9×Size, rising from just
                // above the car up to the ball.
                int lineX1 = (this.Size + (this.Size / 2));
                int lineY1 = (this.Size / 2);
                int lineX2 = (this.Size + (this.Size / 2));
                int lineY2 = (int)(this.Size * 0.9f);
                surface.DrawLine(rttPen, lineX1, lineY1, lineX2, lineY2);

                // small ball in the middle of the square.
                var ballsize = 3 * rttPenSize;
                int endCirclex = (this.Size + (this.Size / 2)) - (ballsize / 2);
                int endCircley = (this.Size / 2) - (ballsize / 2);
                int endCirclewidth = ballsize;
                int endCircleheight = ballsize;
                Rectangle endCirclerect = new Rectangle(endCirclex, endCircley, endCirclewidth, endCircleheight);
                surface.FillEllipse(rttStripColor, endCirclerect);

                // For Size 20 the arc boxes are 7, 13 and 19 px. A pushing car shows only the
                // smallest one.
                DrawRttsSquare(surface, (int)(this.Size * 0.35f), rttPen);
                if (IsPushing == false)
                {
                    DrawRttsSquare(surface, (int)(this.Size * 0.65f), rttPen);
                    DrawRttsSquare(surface, (int)(this.Size * 0.95f), rttPen);
                }
                rttPen.Dispose();
                rttStripColor.Dispose();
            }

        }

        /// <summary>
        /// Draws an arc centred on the point (1.5×Size, Size/2), which the RTTS ball and the GPS
        /// arcs share. GDI+ angles run clockwise from the positive x axis, so the 210°–330° sweep
        /// is the upper arc, like a signal wave.
        /// </summary>
        private void DrawRttsSquare(Graphics surface, int squareSize, Pen rttPen)
        {
            int x = (this.Size + (this.Size / 2)) - (squareSize / 2);
            int y = (this.Size / 2) - (squareSize / 2);
            var rect = new Rectangle(x, y, squareSize, squareSize);
            surface.DrawArc(rttPen, rect, 210, 120);
        }

        /// <summary>
        /// Only runs for GPS cars. It draws a red triangle glyph in the half-cell above the car and
        /// three red arcs at 0.3, 0.6 and 0.9 of Size.
        /// </summary>
        private void DrawGpsPart(Graphics surface)
        {
            if (IsFromGps)
            {
                //gps part
                Rectangle gpsTriangle = new Rectangle(this.Size, this.Size / 2, this.Size, this.Size / 2);
                DrawSubtexte(surface, gpsTriangle, "△", Color.Red);

                int gpsPenSize = (int)(Size * 0.075);
                var gpspen = new Pen(Color.Red, gpsPenSize);
                // The GPS arcs reuse the same centre as the RTTS arcs, so the two markers overlap
                // if both flags are set.
                DrawRttsSquare(surface, (int)(this.Size * 0.3f), gpspen);
                DrawRttsSquare(surface, (int)(this.Size * 0.6f), gpspen);
                DrawRttsSquare(surface, (int)(this.Size * 0.9f), gpspen);
                gpspen.Dispose();
            }
        }

        private void DrawLastInQueue(Graphics surface)
        {
            if (IsLastInQueue)
            {
                // Truncated to an int: for Sizes below 10 this is 0, which GDI+ draws as a 1 px
                // line.
                int penWidth = (int)(Size * 0.1);
                var pen = new Pen(Color.Yellow, penWidth);
                // Runs from the middle of the top-left cell to the body cell's top-left corner.
                surface.DrawLine(pen, (Size * 0.5f), (Size * 0.5f), Size, Size);
                pen.Dispose();
            }
        }
        /// <summary>
        /// Fits the text into the centre 75% of the zone, then centres the measured string over the
        /// full zone.
        /// </summary>
        private void DrawSubtexte(Graphics surface, Rectangle zone, string text, Color textColor)
        {
            // Insets by an eighth on each side. For example, a 20×20 zone at (20,20) gives a fit
            // area of 16×16 at (22,22).
            var rect = new Rectangle(zone.X + (zone.Width / 8), zone.Y + (zone.Height / 8), zone.Width - (zone.Width / 4), zone.Height - (zone.Height / 4));
            // A 1 px probe font used only to ask GdiHelper for the best fitting size. Math.Max
            // keeps the result at least 1 so the real Font can still be built.
            var fnt = new Font("Consolas", 1, FontStyle.Bold, GraphicsUnit.Pixel);
            var fontsize = Math.Max(1, GdiHelper.GetBestFitFontSize(surface, rect, text, fnt, StringFormat.GenericDefault));
            var brush = new SolidBrush(textColor);
            fnt.Dispose();
            fnt = new Font("Consolas", fontsize, FontStyle.Bold, GraphicsUnit.Pixel);
            var textSize = GdiHelper.MeasureDisplayStringWidth(surface, text, fnt);
            PointF textPos = new PointF();
            // The −1 and −2 shifts nudge the measured text up and left from the exact centre.
            textPos.X = (float)(zone.X + (zone.Width - textSize.Width) / 2f) - 1;
            textPos.Y = (float)(zone.Y + (zone.Height - textSize.Height) / 2f) - 2;
            surface.DrawString(text, fnt, brush, textPos);
            fnt.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Called from the timer thread. It only toggles the phase and marks the bitmap dirty; the
        /// actual redraw waits for the next CarBitmap read.
        /// </summary>
        private void ProcessBlinkingTimer(object sender, T.ElapsedEventArgs e)
        {
            if (_blinkingState == false)
            {
                _blinkingState = true;
            }
            else
            {
                _blinkingState = false;
            }

            _bitmapNeedUpdate = true;
        }
        #endregion

    }
}
