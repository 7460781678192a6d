/*
 * Shows one chart channel as a borderless button in a legend, holding the channel's identity,
 * color, mask flags and drawing settings for the legend's owner. Text, color, status icon and font
 * style are applied to the inner button, while the line, symbol, axis and trend settings are only
 * stored here. After a left press, moving the pointer far enough drags the whole item. A right
 * release raises OnContextMenu with the channel ID, and clicks are forwarded as the item's own
 * Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Themes;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using LapMonitor.StaticData;

namespace LapMonitor.Views.Controls
{
    public class LegendItemControl : XtraUserControl
    {
        /// <summary>
        /// Channel identifier fixed at construction, exposed as ID and sent with OnContextMenu.
        /// </summary>
        private readonly Guid _channelID;
        /// <summary>
        /// True from a left press until the release or the start of a drag; MouseMove does nothing
        /// while it is false.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// Press point in button coordinates, used as the origin for the drag threshold.
        /// </summary>
        private int _positionXMouseDown;
        private int _positionYMouseDown;
        /// <summary>
        /// Last value given to HighLight, kept so that setting the same value again skips
        /// restyling.
        /// </summary>
        private bool _highlighted;
        private DashStyle _lineStyle;
        private int _lineSize;
        private GraphSymbolType _symbolType;
        private int _symbolSize;
        private bool _isY2Axis;
        private RegressionType _trendline;
        private int _polynomialOrder;
        private bool _curveIsMasked;
        private bool _rangeCurveAreMasked;
        private bool _secondaryCurveIsMasked;
        private bool _allPointsVisible;
        private IContainer components;
        private SimpleButton lbChannelName;

        public LegendItemControl(Guid channelID, string channelName, Color curveColor, StatusType curveStatus, bool isAllMasked, bool isRangeCurveMasked, bool isSecondaryCurveMasked, bool isAllPointsVisible)
        {
            InitializeComponent();
            _channelID = channelID;

            lbChannelName.Text = channelName;
            lbChannelName.ForeColor = curveColor;

            _curveIsMasked = isAllMasked;
            // Builds a new font from the button's current one and changes only the style; italic
            // marks a masked curve.
            lbChannelName.Font = new Font(lbChannelName.Font, _curveIsMasked ? FontStyle.Italic : FontStyle.Regular);

            _rangeCurveAreMasked = isRangeCurveMasked;
            _secondaryCurveIsMasked = isSecondaryCurveMasked;

            _allPointsVisible = isAllPointsVisible;

            // Assigned after InitializeComponent so the button exists; the icon's DPI correction
            // is read from this control.
            Status = curveStatus;

            lbChannelName.AppearanceHovered.BackColor = ColorVS2015Dark.DarkLight;
        }

        public event EventHandler<EventArgsOneParameter<Guid>> OnContextMenu;

        public StatusType Status
        {
            set
            {
                // Values outside the four listed cases leave the current icon unchanged; Unknown
                // and Ok clear it, and Warning and Alert load a 16 by 16 SVG icon.
                switch (value)
                {
                    default:
                        return;
                    case StatusType.Unknown:
                    case StatusType.Ok:
                        lbChannelName.ImageOptions.Image = null;
                        break;
                    case StatusType.Warning:
                        lbChannelName.ImageOptions.Image = SvgFactory.GetImage("Warning", new Size(16, 16), GetType(), ControlHelper.GetDpiCorrection(this));
                        break;
                    case StatusType.Alert:
                        lbChannelName.ImageOptions.Image = SvgFactory.GetImage("Error", new Size(16, 16), GetType(), ControlHelper.GetDpiCorrection(this));
                        break;
                }
            }
        }

        public Guid ID => _channelID;

        public Color Color
        {
            get => lbChannelName.ForeColor;
            set => lbChannelName.ForeColor = value;
        }

        public bool CurveIsMasked
        {
            get => _curveIsMasked;
            set
            {
                _curveIsMasked = value;
                // Recreating the font from the button's font keeps its family and size but
                // replaces any bold from highlighting with italic or regular; Refresh repaints at
                // once.
                lbChannelName.Font = new Font(lbChannelName.Font, _curveIsMasked ? FontStyle.Italic : FontStyle.Regular);
                lbChannelName.Refresh();
            }
        }

        /// <summary>
        /// This flag and the next two are only stored and returned; nothing in this control reads
        /// them.
        /// </summary>
        public bool RangeCurveAreMasked
        {
            get => _rangeCurveAreMasked;
            set => _rangeCurveAreMasked = value;
        }

        public bool SecondaryCurveIsMasked
        {
            get => _secondaryCurveIsMasked;
            set => _secondaryCurveIsMasked = value;
        }

        public bool AllPointsVisible
        {
            get => _allPointsVisible;
            set => _allPointsVisible = value;
        }

        public string LblName
        {
            get => lbChannelName.Text;
            set => lbChannelName.Text = value;
        }

        public bool HighLight
        {
            set
            {
                // The early return avoids rebuilding the font and back color when the state has
                // not changed.
                if (value == _highlighted)
                {
                    return;
                }
                _highlighted = value;
                lbChannelName.Appearance.BackColor = value ? ColorVS2015Dark.DarkLight : ColorVS2015Dark.Dark;
                // Masking wins over highlighting: a masked, highlighted item is italic, an
                // unmasked highlighted one is bold, and any other is regular. The family and size
                // come from this control's Font, not the button's.
                lbChannelName.Font = new Font(Font.FontFamily, Font.Size, CurveIsMasked ? FontStyle.Italic : value ? FontStyle.Bold : FontStyle.Regular);

            }
        }
        /// <summary>
        /// These drawing settings are held for the owner and are not used by this control when
        /// painting.
        /// </summary>
        public DashStyle LineStyle { get => _lineStyle; set => _lineStyle = value; }
        public int LineSize { get => _lineSize; set => _lineSize = value; }
        public GraphSymbolType SymbolType { get => _symbolType; set => _symbolType = value; }
        public int SymbolSize { get => _symbolSize; set => _symbolSize = value; }
        public bool IsY2Axis { get => _isY2Axis; set => _isY2Axis = value; }
        public RegressionType Trendline { get => _trendline; set => _trendline = value; }
        public int PolynomialOrder { get => _polynomialOrder; set => _polynomialOrder = value; }

        private void LbChannelName_Click(object sender, EventArgs e)
        {
            // Raises this control's Click so that handlers on the legend item receive clicks made
            // on the inner button.
            OnClick(e);
        }

        private void LbChannelName_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button arms a drag; the other buttons are handled on release.
            if (e.Button == MouseButtons.Left)
            {
                _positionXMouseDown = e.X;
                _positionYMouseDown = e.Y;
                _isMouseDown = true;
            }
        }

        private void LbChannelName_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseDown)
                return;

            var positionDownX = Math.Abs(_positionXMouseDown - e.X);
            var positionDownY = Math.Abs(_positionYMouseDown - e.Y);
            // A drag starts once the pointer leaves a 10 px band on either axis: pressed at (5,5)
            // and moved to (16,8), the X distance is 11, so the drag begins.
            if (positionDownX > 10 || positionDownY > 10)
            {
                // Cleared before DoDragDrop, which blocks until the drop ends, so one press cannot
                // start a second drag.
                _isMouseDown = false;
                DoDragDrop(this, DragDropEffects.Move);
            }
        }

        private void LbChannelName_MouseUp(object sender, MouseEventArgs e)
        {
            // Any release cancels a pending drag; a right release also asks the owner for a
            // context menu for this channel.
            _isMouseDown = false;
            if (e.Button == MouseButtons.Right)
            {
                OnContextMenu?.Invoke(this, new EventArgsOneParameter<Guid>(_channelID));
            }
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
            lbChannelName = new SimpleButton();
            SuspendLayout();
            // 
            // lbChannelName
            // 
            lbChannelName.Appearance.Options.UseTextOptions = true;
            lbChannelName.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            lbChannelName.AutoSize = true;
            lbChannelName.ButtonStyle = BorderStyles.NoBorder;
            lbChannelName.ImageOptions.Location = ImageLocation.MiddleRight;
            lbChannelName.Location = new Point(0, 0);
            lbChannelName.Margin = new Padding(0);
            lbChannelName.MinimumSize = new Size(132, 16);
            lbChannelName.Name = "lbChannelName";
            lbChannelName.ShowFocusRectangle = DefaultBoolean.False;
            lbChannelName.Size = new Size(132, 20);
            lbChannelName.TabIndex = 0;
            lbChannelName.Text = "ChannelName";
            lbChannelName.Click += LbChannelName_Click;
            lbChannelName.MouseDown += LbChannelName_MouseDown;
            lbChannelName.MouseMove += LbChannelName_MouseMove;
            lbChannelName.MouseUp += LbChannelName_MouseUp;
            // 
            // LegendItemControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            Controls.Add(lbChannelName);
            Margin = new Padding(0);
            Name = "LegendItemControl";
            Size = new Size(132, 20);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
