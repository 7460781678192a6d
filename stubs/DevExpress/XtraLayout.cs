// Stand-in for DevExpress (not available here): DevExpress.XtraLayout (LayoutControl, groups,
// items) and DevExpress.XtraTab. It only covers the members LapMonitor calls. A LayoutControl is a
// plain container: its controls keep the bounds the designer gave them, an item whose visibility
// is Never hides its control, and the text of a visible item label is shown in a Label beside it.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType
    {
        Default,
        Custom,
        SupportHorzAlignment,
        SupportVertAlignment
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutOptionsView
    {
        public bool UseDefaultDragAndDropRendering { get; set; } = true;
        public bool UseParentAutoScaleFactor { get; set; }
    }

    public class LayoutControl : ContainerControl, ISupportInitialize, IStyleController
    {
        private LayoutControlGroup m_root;

        public LayoutOptionsView OptionsView { get; } = new LayoutOptionsView();
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public bool AllowCustomization { get; set; } = true;

        public LayoutControlGroup Root
        {
            get => m_root;
            set
            {
                m_root = value;
                if (value != null)
                {
                    value.Owner = this;
                }
            }
        }

        /// <summary>
        /// Does nothing in this stub, whereas DevExpress holds back layout changes until EndInit;
        /// here only EndInit acts, by applying the root group.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
            m_root?.Apply();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_root?.Apply();
        }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        private LayoutVisibility m_visibility;

        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public object Tag { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public Locations TextLocation { get; set; }
        public Utils.Padding Padding { get; set; }
        public bool AllowHotTrack { get; set; } = true;

        public LayoutVisibility Visibility
        {
            get => m_visibility;
            set
            {
                m_visibility = value;
                Apply();
            }
        }

        internal LayoutControl Owner { get; set; }

        internal virtual void Apply()
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Apply();
        }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    public class LayoutItemImageOptions : ImageOptions
    {
        public ContentAlignment Alignment { get; set; }
    }

    public class LayoutGroupCaptionImageOptions : ImageOptions
    {
        public GroupElementLocation Location { get; set; }
    }

    public enum GroupElementLocation
    {
        Default,
        BeforeText,
        AfterText
    }

    public class OptionsToolTip
    {
        public bool IconImmediateToolTip { get; set; }
        public string IconToolTip { get; set; }
        public string IconToolTipTitle { get; set; }
    }

    public class OptionsTableLayoutItem
    {
        public int ColumnIndex { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public int RowIndex { get; set; }
        public int RowSpan { get; set; } = 1;
    }

    public class ColumnDefinition
    {
        public double Width { get; set; }
        public SizeType SizeType { get; set; }
    }

    public class RowDefinition
    {
        public double Height { get; set; }
        public SizeType SizeType { get; set; }
    }

    public class OptionsTableLayoutGroup
    {
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        private Control m_control;
        private Label m_label;

        public Control Control
        {
            get => m_control;
            set
            {
                m_control = value;
                Apply();
            }
        }

        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public VertAlignment ContentVertAlignment { get; set; }
        public double BestFitWeight { get; set; } = 100;
        public LayoutItemImageOptions ImageOptions { get; } = new LayoutItemImageOptions();
        public OptionsToolTip OptionsToolTip { get; } = new OptionsToolTip();
        public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();

        /// <summary>Shows or hides the control, and the label with the item text.</summary>
        internal override void Apply()
        {
            if (m_control == null)
            {
                return;
            }
            // Only Never hides the control here; in DevExpress an item set to OnlyInCustomization
            // is also hidden at runtime, while in this stub its control stays visible.
            bool visible = Visibility != LayoutVisibility.Never;
            m_control.Visible = visible;
            bool showText = visible && TextVisible && !string.IsNullOrEmpty(Text) && Owner != null;
            if (showText && m_label == null)
            {
                m_label = new Label { AutoSize = true, BackColor = Color.Transparent };
                Owner.Controls.Add(m_label);
            }
            if (m_label != null)
            {
                m_label.Text = Text;
                m_label.Visible = showText;
                // Only Top places the label above the control; every other TextLocation, such as
                // Bottom or Right, puts it to the left in this stub, unlike DevExpress, which
                // places the text on the side chosen.
                if (TextLocation == Locations.Top)
                {
                    m_label.Location = new Point(m_control.Left, Math.Max(0, m_control.Top - m_label.PreferredHeight - 2));
                }
                else
                {
                    m_label.Location = new Point(Math.Max(0, m_control.Left - m_label.PreferredWidth - 4), m_control.Top + Math.Max(0, (m_control.Height - m_label.PreferredHeight) / 2));
                }
            }
        }
    }

    public class BaseItemCollection : List<BaseLayoutItem>
    {
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        /// <summary>
        /// GroupBordersVisible and the group caption are only stored: this stub draws no group
        /// border or caption, where DevExpress draws them when borders are visible.
        /// </summary>
        public bool GroupBordersVisible { get; set; } = true;
        public bool AllowCustomizeChildren { get; set; } = true;
        public LayoutMode LayoutMode { get; set; }
        public BaseItemCollection Items { get; } = new BaseItemCollection();
        public OptionsTableLayoutGroup OptionsTableLayoutGroup { get; } = new OptionsTableLayoutGroup();
        public OptionsToolTip OptionsToolTip { get; } = new OptionsToolTip();
        public LayoutGroupCaptionImageOptions CaptionImageOptions { get; } = new LayoutGroupCaptionImageOptions();

        internal override void Apply()
        {
            foreach (BaseLayoutItem item in Items)
            {
                item.Owner = Owner;
                item.Apply();
            }
        }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutMode
    {
        Regular,
        Flow,
        Table
    }

    public enum LayoutVisibility
    {
        Always,
        Never,
        OnlyInCustomization,
        OnlyInRuntime
    }

    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout.Customization
{
    internal static class CustomizationPlaceholder
    {
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
        }

        /// <summary>The pages as XtraTabPage: a page added by its text is an XtraTabPage.</summary>
        public new XtraTabPageCollection TabPages { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class XtraTabPage : TabPage
    {
    }

    public class XtraTabPageCollection : System.Collections.IEnumerable
    {
        private readonly TabControl m_owner;

        internal XtraTabPageCollection(TabControl owner)
        {
            m_owner = owner;
        }

        public int Count => m_owner.TabPages.Count;

        public XtraTabPage this[int index] => (XtraTabPage)m_owner.TabPages[index];

        public XtraTabPage Add(string text)
        {
            var page = new XtraTabPage { Text = text };
            m_owner.TabPages.Add(page);
            return page;
        }

        public void Add(XtraTabPage page)
        {
            m_owner.TabPages.Add(page);
        }

        public void Clear()
        {
            m_owner.TabPages.Clear();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_owner.TabPages.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    internal static class ViewInfoPlaceholder
    {
    }
}
