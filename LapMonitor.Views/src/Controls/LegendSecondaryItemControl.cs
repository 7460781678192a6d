/*
 * Shows a name on a flat button whose text and background colors come from the caller, and
 * re-raises the button's clicks as this control's Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace LapMonitor.Views.Controls
{
    public class LegendSecondaryItemControl : XtraUserControl
    {
        private IContainer components;
        private SimpleButton lbName;

        public LegendSecondaryItemControl(string name, Color color, Color backColor)
        {
            InitializeComponent();
            lbName.Text = name;
            lbName.ForeColor = color;
            lbName.Appearance.BackColor = backColor;
            // Setting the border to the background color hides the edge in the normal state; the
            // hovered, pressed and disabled borders keep the window color set in
            // InitializeComponent.
            lbName.Appearance.BorderColor = backColor;
        }

        public string LblName
        {
            set
            {
                lbName.Text = value;
            }
        }

        private void LbName_Click(object sender, EventArgs e)
        {
            // Forwards the inner button's click so that handlers on this control receive it.
            OnClick(e);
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
            lbName = new SimpleButton();
            SuspendLayout();
            // 
            // lbName
            // 
            lbName.Appearance.BackColor = SystemColors.Window;
            lbName.Appearance.BorderColor = SystemColors.Window;
            lbName.Appearance.GradientMode = LinearGradientMode.Vertical;
            lbName.Appearance.Options.UseBackColor = true;
            lbName.Appearance.Options.UseBorderColor = true;
            lbName.Appearance.Options.UseTextOptions = true;
            lbName.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            lbName.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            lbName.AppearanceDisabled.BorderColor = SystemColors.Window;
            lbName.AppearanceDisabled.Options.UseBorderColor = true;
            lbName.AppearanceHovered.BorderColor = SystemColors.Window;
            lbName.AppearanceHovered.Options.UseBorderColor = true;
            lbName.AppearancePressed.BorderColor = SystemColors.Window;
            lbName.AppearancePressed.Options.UseBorderColor = true;
            lbName.AutoSize = true;
            lbName.ButtonStyle = BorderStyles.NoBorder;
            lbName.ImageOptions.Location = ImageLocation.MiddleRight;
            lbName.Location = new Point(0, 0);
            lbName.Margin = new Padding(0);
            lbName.MinimumSize = new Size(132, 16);
            lbName.Name = "lbName";
            lbName.ShowFocusRectangle = DefaultBoolean.False;
            lbName.Size = new Size(132, 20);
            lbName.TabIndex = 0;
            lbName.Text = "Name";
            lbName.Click += LbName_Click;
            // 
            // LegendSecondaryItemControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            AutoSize = true;
            Controls.Add(lbName);
            Margin = new Padding(0);
            Name = "LegendSecondaryItemControl";
            Size = new Size(132, 20);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
