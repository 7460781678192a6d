/*
 * A Windows Forms control that draws a filled bar for a double value kept between a minimum and a
 * maximum. The bar grows from the left when horizontal and from the bottom when vertical. The
 * property setters keep minimum ≤ value ≤ maximum and request a repaint. Value repaints only the
 * strip between the old and new fill ends, which GetCtrProgressRectangle works out. OnPaint turns
 * the fraction into pixels, stores that length through SetCtrProgressSize (raising
 * ProgressSizeChanged), then fills the bar and draws a two-tone border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// ReSharper disable All

namespace Atom.Mvp.Form.Controls
{
    public class AtomProgressBar : UserControl
    {
        private double _minimum;

        /// <summary>
        /// Backing field of Maximum, 100 by default.
        /// </summary>
        private double _progressSteps = 100;
        private double _progressValue;
        private Color _progressbarColor = Color.Green;
        private BarOrientation _orientation;
        /// <summary>
        /// Pixel length of the filled part, as computed by the last paint.
        /// </summary>
        private int _ctrProgressSize;
        private EventHandler _ctrProgressSizeChanged;
        /// <summary>
        /// Disposed in Dispose only when not null.
        /// </summary>
        private IContainer components;

        public AtomProgressBar()
        {
            InitializeComponent();
        }


        /// <summary>
        ///     Evènement déclenché lorsque la taille de la progression est changée
        /// </summary>
        public event EventHandler ProgressSizeChanged
        {
            // Lock-free subscription: the loop retries until no other thread has replaced the
            // delegate between the read and the swap.
            add
            {
                // ReSharper disable once RedundantCast
                var eventHandler = _ctrProgressSizeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // ReSharper disable once RedundantCast
                    var value2 = (EventHandler) Delegate.Combine(eventHandler2, value);
                    // ReSharper disable once RedundantCast
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref _ctrProgressSizeChanged, value2, eventHandler2);
                } while ((object)eventHandler != eventHandler2);
            }
            // Same compare-and-swap retry loop as add, using Delegate.Remove.
            remove
            {
                // ReSharper disable once RedundantCast
                var eventHandler = _ctrProgressSizeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // ReSharper disable once RedundantCast
                    var value2 = (EventHandler) Delegate.Remove(eventHandler2, value);
                    // ReSharper disable once RedundantCast
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref _ctrProgressSizeChanged, value2, eventHandler2);
                } while ((object)eventHandler != eventHandler2);
            }
        }

        /// <summary>
        ///     Valeur minimal possible
        /// </summary>
        [Category("Custom")]
        [DisplayName("Minimum")]
        [Description("Valeur minimal possible")]
        [DefaultValue(0)]
        public double Minimum
        {
            get => _minimum;
            set
            {
                // The field is written before the Maximum check so that the Maximum setter's own
                // test against Minimum does not call back into this setter.
                _minimum = value;
                // Negative minimums are stored as 0.
                if (value < 0)
                {
                    _minimum = 0;
                }

                // Raising the minimum above the maximum pushes the maximum up to match.
                if (value > Maximum)
                {
                    Maximum = value;
                }

                // The value is pulled up so it stays inside the new range.
                if (Value < _minimum)
                {
                    Value = _minimum;
                }

                Invalidate();
            }
        }

        /// <summary>
        ///     Valeur maximal possible
        /// </summary>
        [Category("Custom")]
        [DisplayName("Maximum")]
        [Description("Valeur maximal possible")]
        [DefaultValue(100)]
        public double Maximum
        {
            get => _progressSteps;
            set
            {
                // A maximum below the minimum drags the minimum down with it. Minimum's setter
                // then does not call back, since the new value cannot exceed the old maximum.
                if (value < Minimum)
                {
                    Minimum = value;
                }

                _progressSteps = value;

                if (Value > _progressSteps)
                {
                    Value = _progressSteps;
                }

                Invalidate();
            }
        }

        /// <summary>
        ///     Valeur de la progression entre Minimum et Maximum
        /// </summary>
        [Category("Custom")]
        [DisplayName("Valeur")]
        [Description("Valeur de progression")]
        [DefaultValue(0)]
        public double Value
        {
            get => _progressValue;
            set
            {
                var oldVal = _progressValue;

                // Out-of-range values are clamped rather than rejected, e.g. 150 on a 0..100 bar
                // becomes 100.
                if (value < _minimum)
                {
                    _progressValue = _minimum;
                }
                else if (value > _progressSteps)
                {
                    _progressValue = _progressSteps;
                }
                else
                {
                    _progressValue = value;
                }
                // Only the strip that changed is repainted, computed from the previous value and
                // the new one.
                Invalidate(GetCtrProgressRectangle(oldVal));
            }
        }

        /// <summary>
        /// Read-only pixel length of the fill, refreshed on every paint.
        /// </summary>
        public int CtrProgressSize => _ctrProgressSize;

        private void SetCtrProgressSize(int size)
        {
            _ctrProgressSize = size;

            // The event fires on every paint, even when the size has not changed.
            _ctrProgressSizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Couleur de visualisation de la progression
        /// </summary>
        [Category("Custom")]
        [DisplayName("Couleur ProgressBar")]
        [Description("Couleur de visualisation de la progression")]
        public Color ProgressBarColor
        {
            get => _progressbarColor;
            set
            {
                _progressbarColor = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Orientation de la barre de progression
        /// </summary>
        [Category("Custom")]
        [DisplayName("Orientation")]
        [Description("Orientation de la progressBar")]
        public BarOrientation Orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                Invalidate();
            }
        }

        /// <summary>
        ///     Méthode éffectué à la modification de la taille du contrôle
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Any resize changes the fill length in pixels, so the whole control is redrawn.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Lancement du dessin du contrôle
            Graphics g = e.Graphics;

            var barBrush = new SolidBrush(_progressbarColor);

            // Fraction of the range that is filled, e.g. value 50 on 0..100 gives 0.5.
            var relation = (float) (_progressValue - _minimum) / (float) (_progressSteps - _minimum);
            Rectangle rectangle = ClientRectangle;

            switch (_orientation)
            {
                case BarOrientation.Horizontal:
                    // Width is truncated to whole pixels: with a width of 113 and a fraction of
                    // 0.5, the fill is 56 pixels.
                    SetCtrProgressSize((int) (rectangle.Width * relation));

                    rectangle.Width = CtrProgressSize;
                    break;
                case BarOrientation.Vertical:
                    SetCtrProgressSize((int) (rectangle.Height * relation));
                    // The rectangle is moved down by the unfilled height so the bar stays anchored
                    // to the bottom edge.
                    rectangle.Location = new Point(rectangle.X, rectangle.Location.Y + rectangle.Height - CtrProgressSize);
                    rectangle.Height = CtrProgressSize;
                    break;
            }

            g.FillRectangle(barBrush, rectangle);

            // The border is drawn after the fill so the bar never covers it.
            DrawBorder(g);
            barBrush.Dispose();
        }

        /// <summary>
        ///     Dessine la bordure du controle
        /// </summary>
        /// <param name="g">Graphics</param>
        private void DrawBorder(Graphics g)
        {
            // Pens.White has the default width of 1, so lines stop one pixel short of the right
            // and bottom edges.
            var lineWidth = (int) Pens.White.Width;

            // Top and left edges are dark gray; bottom and right edges are white.
            g.DrawLine(Pens.DarkGray,
                new Point(ClientRectangle.Left, ClientRectangle.Top),
                new Point(ClientRectangle.Width - lineWidth, ClientRectangle.Top));

            g.DrawLine(Pens.DarkGray,
                new Point(ClientRectangle.Left, ClientRectangle.Top),
                new Point(ClientRectangle.Left, ClientRectangle.Height - lineWidth));

            g.DrawLine(Pens.White,
                new Point(ClientRectangle.Left, ClientRectangle.Height - lineWidth),
                new Point(ClientRectangle.Width - lineWidth, ClientRectangle.Height - lineWidth));

            g.DrawLine(Pens.White,
                new Point(ClientRectangle.Width - lineWidth, ClientRectangle.Top),
                new Point(ClientRectangle.Width - lineWidth, ClientRectangle.Height - lineWidth));
        }

        /// <summary>
        /// Returns the band between the old and new fill ends. Invalidating only that band avoids
        /// repainting the whole bar when Value changes.
        /// </summary>
        private Rectangle GetCtrProgressRectangle(double oldValue)
        {
            var newBarArea = ClientRectangle;
            var oldBarArea = ClientRectangle;
            var newRectangle = new Rectangle();

            Size sizeA;
            switch (_orientation)
            {
                case BarOrientation.Horizontal:

                    // Same fraction as OnPaint, so the band matches what will be painted.
                    float prctihtuiy = (float) (_progressValue - _minimum) / (float) (_progressSteps - _minimum);
                    newBarArea.Width = (int) (newBarArea.Width * prctihtuiy);

                    float prctihtu = (float) (oldValue - _minimum) / (float) (_progressSteps - _minimum);
                    oldBarArea.Width = (int) (oldBarArea.Width * prctihtu);

                    // The band starts at the shorter fill end. With a width of 100 on 0..100,
                    // moving from 30 to 50 gives X = 30 and Width = 20.
                    if (newBarArea.Width > oldBarArea.Width)
                    {
                        sizeA = oldBarArea.Size;
                        newRectangle.X = sizeA.Width;
                        newRectangle.Width = newBarArea.Width - oldBarArea.Width;
                    }
                    else
                    {
                        sizeA = newBarArea.Size;
                        newRectangle.X = sizeA.Width;
                        newRectangle.Width = oldBarArea.Width - newBarArea.Width;
                    }
                    // The band spans the full height of the control.
                    newRectangle.Height = Height;
                    break;
                case BarOrientation.Vertical:

                    // Vertical fills are measured from the bottom edge, so the band's top comes
                    // from the taller of the two fills.
                    float prctvtuiy = (float) (_progressValue - _minimum) / (float) (_progressSteps - _minimum);
                    newBarArea.Height = (int) (newBarArea.Height * prctvtuiy);

                    float prctyt = (float) (oldValue - _minimum) / (float) (_progressSteps - _minimum);
                    oldBarArea.Height = (int) (oldBarArea.Height * prctyt);

                    if (newBarArea.Height > oldBarArea.Height)
                    {
                        sizeA = newBarArea.Size;
                        // With a height of 40, moving from 25% (10 px) to 50% (20 px) gives Y = 20
                        // and Height = 10.
                        newRectangle.Y = Height - sizeA.Height;
                        newRectangle.Height = newBarArea.Height - oldBarArea.Height;
                    }
                    else
                    {
                        sizeA = oldBarArea.Size;
                        newRectangle.Y = Height - sizeA.Height;
                        newRectangle.Height = oldBarArea.Height - newBarArea.Height;
                    }

                    // The band spans the full width of the control.
                    newRectangle.Width = Width;
                    break;
            }

            return newRectangle;
        }

        /// <summary>
        /// Disposes components only on an explicit dispose, then always calls the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing || components == null)
            {
                base.Dispose(disposing);
                return;
            }

            components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets DPI-based scaling and a default size of 113×23.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Name = "_atomProgressBar_SyreDex";
            base.Size = new Size(113, 23);
            base.ResumeLayout(false);
        }
    }
    
}
