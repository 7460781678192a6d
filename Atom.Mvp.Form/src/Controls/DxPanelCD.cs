/*
 * Panel that can be made see-through. It sets the WS_EX_TRANSPARENT extended window style, and
 * takes the Opaque control style from BackColorOpaque. It paints its own background fill and a
 * one-pixel solid border in BorderColor; the DevExpress border is switched off in the constructor.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Paint;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace Atom.Mvp.Form.Controls
{
    public class DxPanelCD : PanelControl
    {
        #region members
        Color borderColor = Color.Gray;
        /// <summary>
        /// Mirrors the Opaque control style; it is applied in the constructor and again whenever
        /// BackColorOpaque is set.
        /// </summary>
        bool backColorOpaque = true;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DxPanelCD()
            : base()
        {
            this.BorderStyle = BorderStyles.NoBorder;
            // With Opaque set, Windows Forms skips the background erase, so the control paints its
            // whole area itself.
            this.SetStyle(ControlStyles.Opaque, backColorOpaque);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        #endregion

        #region public props
        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get { return this.borderColor; }
            set
            {
                this.borderColor = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Gets or sets whether this control is opaque.
        /// </summary>
        public bool BackColorOpaque
        {
            get { return this.backColorOpaque; }
            set
            {
                this.backColorOpaque = value;
                this.SetStyle(ControlStyles.Opaque, backColorOpaque);
                Invalidate();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cParams = base.CreateParams;
                // With this style, sibling windows beneath the panel are painted first, so a
                // transparent BackColor shows what lies behind.
                cParams.ExStyle |= 0x20;//TransparentExStyle = 0x20;
                return cParams;
            }
        }

        #endregion

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // While the DevExpress border is off, the border is drawn here in BorderColor on top
            // of the base background.
            if (this.BorderStyle == BorderStyles.NoBorder)
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.BorderColor, ButtonBorderStyle.Solid);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // An empty BackColor falls back to the base painting, with no extra border from this
            // method. Otherwise the client area is filled with BackColor and the border is drawn
            // on top; the brush is disposed even if drawing throws.
            if (this.BackColor == Color.Empty)
            {
                base.OnPaint(e);
                return;
            }

            SolidBrush brush = new SolidBrush(this.BackColor);
            try
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, this.BorderColor, ButtonBorderStyle.Solid);
            }
            finally
            {
                brush.Dispose();
            }
        }
    }
}
