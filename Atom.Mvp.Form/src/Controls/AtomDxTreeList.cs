using System;
using System.ComponentModel;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Atom.Mvp.Form.Controls
{
    /// <summary>
    /// Tree list that can lock its focused node (EnableFocusChange) while an edit is pending.
    /// </summary>
    public class AtomDxTreeList : TreeList
    {
        private bool _enableFocusChange = true;
        private bool _isRestoringFocus;
        private TreeListNode _lastFocusedNode;

        public AtomDxTreeList()
        {
            FocusedNodeChanged += AtomDxTreeList_FocusedNodeChanged;
        }

        /// <summary>
        /// While false, a change of the focused node is undone at once.
        /// </summary>
        [DefaultValue(true)]
        public bool EnableFocusChange
        {
            get => _enableFocusChange;
            set
            {
                _enableFocusChange = value;
                _lastFocusedNode = FocusedNode;
            }
        }

        /// <summary>
        /// Text typed for the incremental search of the list.
        /// </summary>
        [DefaultValue("")]
        public string IncrementalSearchText { get; set; } = string.Empty;

        private void AtomDxTreeList_FocusedNodeChanged(object sender, EventArgs e)
        {
            if (_isRestoringFocus)
            {
                return;
            }
            if (_enableFocusChange)
            {
                _lastFocusedNode = FocusedNode;
                return;
            }
            try
            {
                _isRestoringFocus = true;
                FocusedNode = _lastFocusedNode;
            }
            finally
            {
                _isRestoringFocus = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FocusedNodeChanged -= AtomDxTreeList_FocusedNodeChanged;
                _lastFocusedNode = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Bar dock control that fills its background with Appearance.BackColor when
    /// Appearance.Options.UseBackColor is set, so the bar strip follows the theme.
    /// </summary>
    public class ThemedBarDockControl : DevExpress.XtraBars.BarDockControl
    {
        public ThemedBarDockControl()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty)
            {
                using (var brush = new System.Drawing.SolidBrush(Appearance.BackColor))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                return;
            }
            base.OnPaintBackground(e);
        }
    }

    /// <summary>
    /// Chart panel whose layout can be stored in a filter persistence record (SaveLayout) and
    /// read back (RestoreLayout).
    /// </summary>
    public class AtomDXChart : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The layout as XML bytes: the chart's name and size.
        /// </summary>
        public byte[] SaveLayout()
        {
            var doc = new System.Xml.Linq.XElement("ChartLayout",
                new System.Xml.Linq.XAttribute("Name", Name ?? string.Empty),
                new System.Xml.Linq.XAttribute("Width", Width),
                new System.Xml.Linq.XAttribute("Height", Height));
            return System.Text.Encoding.UTF8.GetBytes(doc.ToString());
        }

        /// <summary>
        /// Applies a layout written by SaveLayout; anything else is ignored.
        /// </summary>
        public void RestoreLayout(byte[] layout)
        {
            if (layout == null || layout.Length == 0)
            {
                return;
            }
            try
            {
                var doc = System.Xml.Linq.XElement.Parse(System.Text.Encoding.UTF8.GetString(layout));
                if (int.TryParse((string)doc.Attribute("Width"), out int width) && int.TryParse((string)doc.Attribute("Height"), out int height) && Dock == System.Windows.Forms.DockStyle.None)
                {
                    Size = new System.Drawing.Size(width, height);
                }
            }
            catch (System.Xml.XmlException)
            {
            }
        }
    }
}
