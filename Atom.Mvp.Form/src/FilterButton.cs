/*
 * Bar check item that shows a 16 by 16 filter SVG icon from the resource images, applied in
 * designer-style setup code that the constructor runs.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using t = System.Resources.Images;

namespace Atom.Mvp.Form
{
    public class FilterButton:BarCheckItem
    {
        private IContainer components;

        public FilterButton()
        {
            InitializeComponent();
        }
        /// <summary>
        /// On explicit disposal, releases the component container before the base item; when
        /// disposing is false, only the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ImageOptions.SvgImage = t.filter;
            ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);

        }

        #endregion
    }
}
