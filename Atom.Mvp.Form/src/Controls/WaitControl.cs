/*
 * Shows a loading image resource stretched over a 128×128 user control that scales by DPI. The
 * control has no behaviour beyond displaying that picture.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// Control présentant une image de "Loading".
    /// </summary>
    public class WaitControl : UserControl
    {
        #region Attributes

        private System.ComponentModel.IContainer components;
        private PictureBox _pictureBox1;

        #endregion

        /// <summary>
        /// Constructeur de la classe.
        /// </summary>
        public WaitControl()
        {
            // Builds the single picture box docked to fill the control, so resizing the control
            // also resizes the image.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Composants Designer générés

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this._pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // _pictureBox1
            // 
            this._pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pictureBox1.Image = global::Atom.Mvp.Form.Properties.Resources.Loading0;
            this._pictureBox1.Location = new System.Drawing.Point(0, 0);
            this._pictureBox1.Name = "_pictureBox1";
            this._pictureBox1.Size = new System.Drawing.Size(128, 128);
            this._pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBox1.TabIndex = 0;
            this._pictureBox1.TabStop = false;
            // 
            // WaitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._pictureBox1);
            this.Name = "WaitControl";
            this.Size = new System.Drawing.Size(128, 128);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
