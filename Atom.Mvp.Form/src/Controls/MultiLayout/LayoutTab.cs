/*
 * Acts as one tab in a multi-layout strip, built on a DevExpress bar button. It stores a layout's
 * id, name and flags, and maps its colour properties onto the item's appearance states. It also
 * paints its own face in DrawLayoutTab from the bounds and link state it is given. Clicks pass
 * through OnItemClick and are raised as OnSelect. The Selected flag is only stored here and is
 * never changed by this class.
 */
namespace Atom.Mvp.Form.Controls.MultiLayout {
    public class LayoutTab : DevExpress.XtraBars.BarButtonItem {
        private bool selected;
        private bool isReadOnly;
        private bool isVisible;
        private bool isShared;
        private System.Drawing.Color foreColor;
        private System.Drawing.Color backColor;
        private System.Guid layoutId;

        public LayoutTab() {
            PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Standard;
            ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            // Hovering swaps to a bold copy of the normal font, so the tab reacts without changing
            // colour.
            ItemAppearance.Hovered.Font = new System.Drawing.Font(ItemAppearance.Normal.Font, System.Drawing.FontStyle.Bold);
            // Subscribing in the constructor routes every click of every instance through
            // OnItemClick.
            ItemClick += OnItemClick;
        }

        /// <summary>
        /// Raised with this tab as sender and EventArgs.Empty, subject to the filter in
        /// OnItemClick.
        /// </summary>
        public event System.EventHandler OnSelect;

        public System.Guid LayoutId {
            get => layoutId; set => layoutId = value;
        }

        public string DisplayName {
            get => Caption; set => Caption = value;
        }

        public bool Selected {
            get => selected; set => selected = value;
        }

        public bool IsReadOnly {
            get => isReadOnly; set => isReadOnly = value;
        }

        public bool IsShared {
            get => isShared;
            set {
                isShared = value;
                // Only the bar item's own image changes here; DrawLayoutTab draws the same icon
                // separately whenever IsShared is true.
                ImageOptions.SvgImage = value ? global::Atom.Mvp.Form.Properties.Resources.tree_nodes_16x16 : null;
            }
        }

        public System.Drawing.Color BackColor {
            // While the field is Empty, the getter follows the current theme border colour. The
            // setter instead stores the theme colour it sees at that moment, so assigning Empty
            // freezes that colour.
            get => backColor == System.Drawing.Color.Empty ? Themes.ThemeHelper.CurrentThemeBorderColor : backColor;
            set {
                backColor = value;
                if (backColor == System.Drawing.Color.Empty) {
                    backColor = Themes.ThemeHelper.CurrentThemeBorderColor;
                }
                ItemAppearance.Normal.BackColor =
                ItemAppearance.Pressed.BackColor =
                ItemAppearance.Hovered.BackColor = backColor;
                // The disabled state gets a darker shade of the same colour.
                ItemAppearance.Disabled.BackColor = System.Windows.Forms.ControlPaint.Dark(backColor, 10f);
            }
        }

        public System.Drawing.Color ForeColor {
            // This uses the same Empty-means-theme rule as BackColor, with the theme fore colour.
            get => foreColor == System.Drawing.Color.Empty ? Themes.ThemeHelper.CurrentThemeForeColor : foreColor;
            set {
                foreColor = value;
                if (foreColor == System.Drawing.Color.Empty) {
                    foreColor = Themes.ThemeHelper.CurrentThemeForeColor;
                }
                ItemAppearance.Normal.ForeColor =
                ItemAppearance.Pressed.ForeColor =
                ItemAppearance.Hovered.ForeColor = foreColor;
                ItemAppearance.Disabled.ForeColor = System.Windows.Forms.ControlPaint.Dark(foreColor, 10f);
            }
        }

        public bool IsVisible {
            get => isVisible;
            set {
                isVisible = value;
                // A hidden tab shows theme-coloured text whatever ForeColor holds. This setter
                // overwrites the appearance that ForeColor wrote, so the later of the two
                // assignments wins.
                var textColor = isVisible ? foreColor : Themes.ThemeHelper.CurrentThemeForeColor;
                ItemAppearance.Normal.ForeColor =
                ItemAppearance.Pressed.ForeColor =
                ItemAppearance.Hovered.ForeColor = textColor;
                ItemAppearance.Disabled.ForeColor = System.Windows.Forms.ControlPaint.Dark(textColor, 10f);
            }
        }

        public void ShowLayoutContextualMenu(DevExpress.XtraBars.PopupMenu popupMenu) {
            // Control.MousePosition is in screen coordinates, so the menu opens at the cursor.
            popupMenu.ShowPopup(System.Windows.Forms.Control.MousePosition);
        }

        public void DrawLayoutTab(DevExpress.Utils.Drawing.GraphicsCache graphicsCache, System.Drawing.Rectangle rect, DevExpress.XtraBars.ViewInfo.BarLinkState state, System.Drawing.Pen accentColorPen) {
            // The first tab at the left edge is inset 3 pixels, and the others only 1.
            var deltaX = rect.Left == 0 ? 3 : 1;
            // The clip is widened 5 pixels sideways and 1 upward so the flared arcs drawn beyond
            // rect are not cut off.
            var clipState = graphicsCache.SaveAndSetClip(new System.Drawing.RectangleF(rect.X - 5, rect.Y - 1, rect.Width + 10, rect.Height + 1), false);
            var cornerRadius = new DevExpress.Utils.Drawing.CornerRadius(5);
            int delta = GetDpiCorrected(2);
            // In the top row the background starts 5 pixels above rect, but the clip starts 1
            // above it, so the top corners are hidden. For rect (0,0,80,24) and delta 2, bkgRect
            // is (3,-5,76,27), which ends at y 22.
            var bkgRect = rect.Y == 0 ?
                new System.Drawing.Rectangle(rect.X + deltaX, rect.Y - 5, rect.Width - deltaX - 1, rect.Height + 5 - delta) :
                new System.Drawing.Rectangle(rect.X + deltaX, rect.Y - 1, rect.Width - deltaX, rect.Height - delta);
            var oldSmoothingMode = graphicsCache.SmoothingMode;
            graphicsCache.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphicsCache.FillRoundedRectangle(Selected ? Themes.ThemeHelper.CurrentThemeAltBackColor : BackColor, bkgRect, cornerRadius);
            graphicsCache.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            if (Selected) {
                // The outline is an open path of four 10-pixel quarter arcs: a flare out at the
                // top left, two rounded bottom corners, and a flare at the top right. No top edge
                // is drawn, so the tab joins the edge above it.
                if (rect.Y == 0) {
                    var diam = 10f;
                    var sizeF = new System.Drawing.SizeF(diam, diam);
                    var rectangleF = new System.Drawing.RectangleF((System.Drawing.PointF)rect.Location, sizeF);
                    var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                    rectangleF.X = rect.Left + deltaX - diam;
                    rectangleF.Y = rect.Top;
                    graphicsPath.AddArc(rectangleF, 270, 90);
                    rectangleF.X = rect.Left + deltaX;
                    rectangleF.Y = rect.Bottom - delta - diam;
                    graphicsPath.AddArc(rectangleF, 180, -90);
                    rectangleF.X = rect.Right - 2 - diam;
                    graphicsPath.AddArc(rectangleF, 90, -90);
                    rectangleF.X = rect.Right - 2;
                    rectangleF.Y = rect.Top;
                    graphicsPath.AddArc(rectangleF, 180, 90);
                    graphicsCache.DrawPath(accentColorPen, graphicsPath);
                } else {
                    // Tabs below the top row get a closed rounded outline around the background.
                    graphicsCache.DrawRoundedRectangle(accentColorPen, bkgRect, cornerRadius);
                }
            }
            // The clip and smoothing are restored before the text is drawn.
            graphicsCache.RestoreClipRelease(clipState);
            graphicsCache.SmoothingMode = oldSmoothingMode;
            var imgDelta = GetDpiCorrected(16);
            // A shared tab reserves the icon width to the left of its text.
            int padding = this.IsShared ? imgDelta : 0;
            using (var textBrush = new System.Drawing.SolidBrush(Selected ? Themes.ThemeHelper.CurrentThemeForeColor : ForeColor)) {
                var font = new System.Drawing.Font(this.Font, Selected || state == DevExpress.XtraBars.ViewInfo.BarLinkState.Hot ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                var textSize = graphicsCache.CalcTextSize(this.DisplayName, font);
                textSize.Width += 1;
                // rect.Width / 2 is integer division. For width 80 and a text width of 41, 40 -
                // 20.5 rounds to 20. Adding a 16-pixel icon gives 40 - 28.5, which rounds to 12,
                // so the text starts at rect.X + 28.
                int xCenter = (int)System.Math.Round(rect.Width / 2 - (textSize.Width + padding) / 2);
                var textRect = new System.Drawing.Rectangle(rect.X + xCenter + padding, rect.Y + 4, (int)textSize.Width, (int)textSize.Height);
                graphicsCache.DrawString(this.DisplayName, font, textBrush, textRect);
            }
            if (this.IsShared) {
                // The icon sits 3 pixels in from the tab's top-left corner, at the DPI-scaled
                // size.
                graphicsCache.DrawSvgImage(Properties.Resources.tree_nodes_16x16, new System.Drawing.Rectangle(new System.Drawing.Point(rect.X + 3, rect.Y + 3), new System.Drawing.Size(imgDelta, imgDelta)), null);
            }
        }

        private void OnItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // Clicking the already selected tab raises nothing, unless it is hidden: hiding the
            // last visible tab leaves it selected, and its entry in the popup menu shows it again.
            if (!Selected || !IsVisible) {
                OnSelect?.Invoke(this, System.EventArgs.Empty);
            }
        }

        private int GetDpiCorrected(int value) {
            // With no Manager, or a null first dock control, the value is returned unscaled.
            return Manager?.DockControls[0] == null ? value : Atom.Mvp.Form.Controls.ControlHelper.GetDpiCorrected(Manager?.DockControls[0], value);
        }
    }
}
