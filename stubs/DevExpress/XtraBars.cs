// Stand-in for DevExpress (not available here): DevExpress.XtraBars and its sub-namespaces
// (ToolbarForm, Controls, InternalItems, ViewInfo). It only covers the members LapMonitor calls.
// A BarManager builds WinForms ToolStrips: each Bar is a ToolStrip placed in the BarDockControl
// (a ToolStripPanel) of its side, each PopupMenu a ContextMenuStrip, each BarSubItem a drop-down;
// every link of an item gets its own ToolStripItem. Custom drawing and customization are not done.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// Items appear on screen through their links. Adding a link asks the item for a ToolStripItem,
    /// and the owning BarItemLinkCollection refills its strip in link order after every change.
    /// BarManager.UpdateDocking joins every bar's strip to its dock control again whenever bars,
    /// dock sides, visibility or a dock control's width change. A change to an item's properties
    /// reaches each link's ToolStripItem through UpdateLinks. Much of the DevExpress surface here
    /// is only stored and has no effect: painting events, layout files, customization and floating
    /// bars.
    /// </summary>
    public enum BarDockStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Standalone
    }

    [Flags]
    public enum BarCanDockStyle
    {
        None = 0,
        Floating = 1,
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16,
        Standalone = 32,
        All = 63
    }

    public enum BarItemLinkAlignment
    {
        Default,
        Left,
        Right
    }

    public enum BarItemPaintStyle
    {
        Standard,
        Caption,
        CaptionInMenu,
        CaptionGlyph
    }

    public enum BarItemVisibility
    {
        Always,
        Never,
        OnlyInCustomizing,
        OnlyInRuntime
    }

    [Flags]
    public enum BarLinkUserDefines
    {
        None = 0,
        Caption = 1,
        PaintStyle = 2,
        Width = 4,
        KeyTip = 8
    }

    public enum BarButtonStyle
    {
        Default,
        DropDown,
        Check,
        CheckDropDown
    }

    public enum BarAutoPopupMode
    {
        Default,
        All,
        OnlyMenu,
        None
    }

    public enum BarItemContentAlignment
    {
        Default,
        Near,
        Center,
        Far
    }

    public enum BarStaticItemSize
    {
        None,
        Content,
        Spring
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>Never raised: the ToolStrips draw their items themselves.</summary>
    public class BarItemCustomDrawEventArgs : EventArgs
    {
        internal BarItemCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, BarLinkViewInfo linkInfo)
        {
            Cache = cache;
            Bounds = bounds;
            LinkInfo = linkInfo;
        }

        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public BarLinkViewInfo LinkInfo { get; }
        public BarLinkState State { get; }
        public bool Handled { get; set; }

        /// <summary>
        /// These Draw methods paint nothing in this stub. In DevExpress, each one draws that part
        /// of the item's default look.
        /// </summary>
        public void DrawBackground()
        {
        }

        public void DrawBorder()
        {
        }

        public void DrawGlyph()
        {
        }

        public void DrawText()
        {
        }

        public void DrawArrow()
        {
        }

        public void DrawCheckBox()
        {
        }
    }

    public delegate void BarItemCustomDrawEventHandler(object sender, BarItemCustomDrawEventArgs e);

    public class BarItemImageOptions : ImageOptions
    {
    }

    public class BarManagerOptionsLayout
    {
        public bool AllowAddNewItems { get; set; } = true;
    }

    public class BarItems : List<BarItem>
    {
        private readonly BarManager m_manager;

        internal BarItems(BarManager manager)
        {
            m_manager = manager;
        }

        public new void Add(BarItem item)
        {
            base.Add(item);
            item.Manager = m_manager;
        }

        public new void AddRange(IEnumerable<BarItem> items)
        {
            foreach (BarItem item in items)
            {
                Add(item);
            }
        }
    }

    public class Bars : List<Bar>
    {
        private readonly BarManager m_manager;

        internal Bars(BarManager manager)
        {
            m_manager = manager;
        }

        public new void Add(Bar bar)
        {
            base.Add(bar);
            bar.Manager = m_manager;
            m_manager.UpdateDocking();
        }

        public new void AddRange(IEnumerable<Bar> bars)
        {
            foreach (Bar bar in bars)
            {
                Add(bar);
            }
        }
    }

    public class BarDockControls : List<BarDockControl>
    {
        private readonly BarManager m_manager;

        internal BarDockControls(BarManager manager)
        {
            m_manager = manager;
        }

        public new void Add(BarDockControl control)
        {
            base.Add(control);
            control.Manager = m_manager;
        }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }

    /// <summary>Holds the bars, items and dock controls of a form; see the file comment.</summary>
    public class BarManager : Component, ISupportInitialize, Utils.Menu.IDXMenuManager
    {
        private Control m_form;

        public BarManager()
        {
            Items = new BarItems(this);
            Bars = new Bars(this);
            DockControls = new BarDockControls(this);
        }

        public BarManager(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public BarItems Items { get; }
        public Bars Bars { get; }
        public BarDockControls DockControls { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public BarManagerOptionsLayout OptionsLayout { get; } = new BarManagerOptionsLayout();
        public int MaxItemId { get; set; }
        /// <summary>
        /// These Allow flags and DockingEnabled are only stored. This stub has no customization
        /// window, no toolbars popup and no bar dragging.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public bool DockingEnabled { get; set; } = true;
        public Bar MainMenu { get; set; }
        private Bar m_statusBar;

        /// <summary>The status bar spans its row, as the form's bottom edge.</summary>
        public Bar StatusBar
        {
            get => m_statusBar;
            set
            {
                m_statusBar = value;
                if (value != null)
                {
                    value.GetBarControl().Stretch = true;
                }
            }
        }

        public Control Form
        {
            get => m_form;
            set
            {
                m_form = value;
                UpdateDocking();
            }
        }

        public event BarItemCustomDrawEventHandler CustomDrawItem;
        public event ItemClickEventHandler ItemPress;
        public event ItemClickEventHandler ItemClick;

        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            control.ContextMenuStrip = menu?.Strip;
        }

        /// <summary>Bar layouts are not kept by the stand-in.</summary>
        public void SaveLayoutToXml(string xmlFile)
        {
        }

        /// <summary>
        /// Does nothing in this stub, so no bar layout is read back. DevExpress restores the bars
        /// and links from the file.
        /// </summary>
        public void RestoreFromXml(string xmlFile)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            UpdateDocking();
        }

        /// <summary>Disposes its items, whose ToolStripItems outside the form's controls nothing else disposes.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Items.ForEach(item => item.Dispose());
            }
            base.Dispose(disposing);
        }

        internal void RaiseItemPress(BarItem item, BarItemLink link)
        {
            ItemPress?.Invoke(this, new ItemClickEventArgs(item, link));
        }

        internal void RaiseItemClick(BarItem item, BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(item, link));
        }

        /// <summary>
        /// Puts each visible bar's ToolStrip into the dock control of its side, by row and column. Mono's panel takes no row (a
        /// strip goes to its last row when it fits), so all are taken out and joined again, which lays the rows out anew. They
        /// are taken out last first, so no strip moves meanwhile: Mono's row moves the strips after a taken-out one at once, and
        /// a strip moved under the mouse for that moment keeps the item there highlighted once it is joined again elsewhere.
        /// </summary>
        internal void UpdateDocking()
        {
            List<Bar> bars = Bars.OrderBy(b => b.DockRow).ThenBy(b => b.DockCol).ToList();
            Enumerable.Reverse(bars).ToList().ForEach(b => b.GetBarControl().Parent?.Controls.Remove(b.GetBarControl()));
            foreach (Bar bar in bars)
            {
                DockStyle side = bar.DockStyle switch
                {
                    BarDockStyle.Top => DockStyle.Top,
                    BarDockStyle.Bottom => DockStyle.Bottom,
                    BarDockStyle.Left => DockStyle.Left,
                    BarDockStyle.Right => DockStyle.Right,
                    _ => DockStyle.None
                };
                // A bar docked None or Standalone maps to DockStyle.None and joins only a dock
                // control docked None, if there is one; otherwise it is not shown. DevExpress
                // instead shows a None bar floating in its own window. Offset and FloatLocation
                // are never read here.
                BarDockControl dock = DockControls.FirstOrDefault(d => d.Dock == side);
                CustomBarControl strip = bar.GetBarControl();
                if (dock != null && bar.Visible)
                {
                    dock.Join(strip, bar.DockRow);
                }
            }
            DockControls.ForEach(d => d.PerformLayout());
        }
    }

    public class BarDockControl : ToolStripPanel
    {
        public BarDockControl()
        {
            RowMargin = Padding.Empty;
        }

        public BarManager Manager
        {
            get => m_manager;
            set
            {
                m_manager = value;
                m_manager?.UpdateDocking();
            }
        }

        private BarManager m_manager;
        private int m_width;

        /// <summary>
        /// Always null in this stub, whereas DevExpress returns the dock control's view info
        /// object.
        /// </summary>
        public virtual DockControlViewInfo ViewInfo
        {
            get { return null; }
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            m_manager?.UpdateDocking();
        }

        /// <summary>A new width lays the rows out again (Mono's panel keeps them as laid out at the width it first had).</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != m_width && IsHandleCreated)
            {
                m_width = Width;
                BeginInvoke(new Action(() => m_manager?.UpdateDocking()));
            }
        }
    }

    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public BarAutoPopupMode AutoPopupMode { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawBorder { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool MultiLine { get; set; }
        public bool RotateWhenVertical { get; set; } = true;
        /// <summary>
        /// None of these options are read in this stub. UseWholeRow does not stretch a bar, which
        /// here only the StatusBar setter does, whereas DevExpress makes such a bar fill its row.
        /// </summary>
        public bool UseWholeRow { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
            : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption)
            : this(item, false)
        {
            UserDefine = userDefine;
            UserCaption = caption;
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width)
            : this(item, beginGroup)
        {
            UserDefine = userDefine;
            UserCaption = caption;
            Visible = visible;
            UserWidth = width;
        }

        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width, Image glyph, BarItemPaintStyle paintStyle, string keyTip, string dropDownKeyTip)
            : this(userDefine, item, caption, beginGroup, mostRecentlyUsed, visible, width)
        {
            UserPaintStyle = paintStyle;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get; }
        public BarLinkUserDefines UserDefine { get; }
        public string UserCaption { get; }
        public bool Visible { get; } = true;
        public int UserWidth { get; }
        public BarItemPaintStyle UserPaintStyle { get; }
    }

    /// <summary>The persisted links of a bar or menu: adding one adds the link at once.</summary>
    public class LinksInfo : List<LinkPersistInfo>
    {
        private readonly BarItemLinkCollection m_links;

        internal LinksInfo(BarItemLinkCollection links)
        {
            m_links = links;
        }

        public new void Add(LinkPersistInfo info)
        {
            Insert(Count, info);
        }

        public new void AddRange(IEnumerable<LinkPersistInfo> infos)
        {
            foreach (LinkPersistInfo info in infos)
            {
                Add(info);
            }
        }

        public new void Insert(int index, LinkPersistInfo info)
        {
            base.Insert(index, info);
            if (info?.Item == null)
            {
                return;
            }
            BarItemLink link = m_links.Insert(Math.Min(index, m_links.Count), info.Item);
            link.BeginGroup = info.BeginGroup;
            link.Visible = info.Visible;
            if ((info.UserDefine & BarLinkUserDefines.Caption) != 0)
            {
                link.Caption = info.UserCaption;
            }
            if ((info.UserDefine & BarLinkUserDefines.Width) != 0 && info.UserWidth > 0)
            {
                link.UserWidth = info.UserWidth;
            }
        }
    }

    /// <summary>The links of a bar, menu or sub-item, mirrored into its ToolStrip.</summary>
    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly List<BarItemLink> m_links = new List<BarItemLink>();
        private int m_updateCount;

        internal BarItemLinkCollection(ToolStrip strip, bool inMenu)
        {
            Strip = strip;
            InMenu = inMenu;
        }

        internal ToolStrip Strip { get; }
        internal bool InMenu { get; }

        public int Count => m_links.Count;

        public BarItemLink this[int index] => m_links[index];

        public int IndexOf(BarItemLink link)
        {
            return m_links.IndexOf(link);
        }

        public BarItemLink Add(BarItem item)
        {
            return Insert(m_links.Count, item);
        }

        public void AddRange(IEnumerable<BarItem> items)
        {
            foreach (BarItem item in items)
            {
                Add(item);
            }
        }

        public BarItemLink Insert(int index, BarItem item)
        {
            BarItemLink link = item.CreateLink(this);
            m_links.Insert(Math.Max(0, Math.Min(index, m_links.Count)), link);
            item.Links.AddLink(link);
            Rebuild();
            return link;
        }

        public void Remove(BarItemLink link)
        {
            if (link != null && m_links.Remove(link))
            {
                link.Item.Links.RemoveLink(link);
                Rebuild();
                link.ToolStripItem.Dispose();
            }
        }

        public void RemoveAt(int index)
        {
            Remove(m_links[index]);
        }

        public void Clear()
        {
            List<BarItemLink> links = m_links.ToList();
            m_links.Clear();
            Rebuild();
            foreach (BarItemLink link in links)
            {
                link.Item.Links.RemoveLink(link);
                link.ToolStripItem.Dispose();
            }
        }

        public void ForEach(Action<BarItemLink> action)
        {
            m_links.ToList().ForEach(action);
        }

        public IEnumerator<BarItemLink> GetEnumerator()
        {
            return m_links.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void BeginUpdate()
        {
            m_updateCount++;
        }

        internal void EndUpdate()
        {
            if (m_updateCount > 0 && --m_updateCount == 0)
            {
                Rebuild();
            }
        }

        /// <summary>Puts the links' ToolStripItems into the strip, with separators for groups.</summary>
        internal void Rebuild()
        {
            if (m_updateCount > 0)
            {
                return;
            }
            Strip.SuspendLayout();
            try
            {
                foreach (ToolStripItem old in Strip.Items.OfType<ToolStripSeparator>().Where(s => s.Tag == this).ToList())
                {
                    Strip.Items.Remove(old);
                    old.Dispose();
                }
                Strip.Items.Clear();
                foreach (BarItemLink link in m_links)
                {
                    if (link.BeginGroup && Strip.Items.Count > 0)
                    {
                        Strip.Items.Add(new ToolStripSeparator { Tag = this });
                    }
                    Strip.Items.Add(link.ToolStripItem);
                }
            }
            finally
            {
                Strip.ResumeLayout();
                FitStrip();
            }
        }

        /// <summary>A bar in a dock control takes the width its items need (they grow with their captions).</summary>
        internal void FitStrip()
        {
            if (Strip.Parent is ToolStripPanel && Strip.AutoSize)
            {
                Strip.Size = Strip.PreferredSize;
            }
        }
    }

    /// <summary>The links of one item (read by the code, cleared to take the item out everywhere).</summary>
    public class BarItemLinks : IReadOnlyList<BarItemLink>
    {
        private readonly List<BarItemLink> m_links = new List<BarItemLink>();

        public int Count => m_links.Count;

        public BarItemLink this[int index] => m_links[index];

        public void Clear()
        {
            foreach (BarItemLink link in m_links.ToList())
            {
                link.Owner.Remove(link);
            }
            m_links.Clear();
        }

        public IEnumerator<BarItemLink> GetEnumerator()
        {
            return m_links.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void AddLink(BarItemLink link)
        {
            m_links.Add(link);
        }

        internal void RemoveLink(BarItemLink link)
        {
            m_links.Remove(link);
        }
    }

    /// <summary>One appearance of an item in a bar or menu, shown by its own ToolStripItem.</summary>
    public class BarItemLink
    {
        private bool m_visible = true;
        private bool m_beginGroup;
        private string m_caption;

        internal BarItemLink(BarItem item, BarItemLinkCollection owner)
        {
            Item = item;
            Owner = owner;
            CreateToolStripItem();
        }

        public BarItem Item { get; }
        public Rectangle Bounds => ToolStripItem.Bounds;

        /// <summary>The sub-item whose drop-down holds this link, if any.</summary>
        public BarItem OwnerItem => Owner.Strip is ToolStripDropDown dropDown ? (dropDown.OwnerItem?.Tag as BarItemLink)?.Item : null;

        public bool Visible
        {
            get => m_visible;
            set
            {
                m_visible = value;
                Item.UpdateToolStripItem(this);
            }
        }

        public bool BeginGroup
        {
            get => m_beginGroup;
            set
            {
                if (m_beginGroup != value)
                {
                    m_beginGroup = value;
                    Owner.Rebuild();
                }
            }
        }

        public string Caption
        {
            get => m_caption ?? Item.Caption;
            set
            {
                m_caption = value;
                Item.UpdateToolStripItem(this);
            }
        }

        public int ClickCount { get; set; } = 1;

        internal int UserWidth { get; set; }
        internal BarItemLinkCollection Owner { get; }
        internal ToolStripItem ToolStripItem { get; private set; }

        /// <summary>Makes the link's ToolStripItem; made anew, it takes the old one's place, which is disposed.</summary>
        internal void CreateToolStripItem()
        {
            ToolStripItem old = ToolStripItem;
            ToolStripItem = Item.CreateToolStripItem(this, Owner.InMenu);
            ToolStripItem.Tag = this;
            Item.UpdateToolStripItem(this);
            if (old != null)
            {
                Owner.Rebuild();
                old.Dispose();
            }
        }
    }

    public class BarButtonItemLink : BarItemLink
    {
        internal BarButtonItemLink(BarItem item, BarItemLinkCollection owner)
            : base(item, owner)
        {
        }

        public void ShowPopup()
        {
            if (ToolStripItem is ToolStripDropDownItem dropDown)
            {
                dropDown.ShowDropDown();
            }
            else if ((Item as BarButtonItem)?.DropDownControl?.Strip is ContextMenuStrip menu)
            {
                // The link was made before the item became a drop-down: its menu opens at it, owned
                // by no item (not by a drop-down link since removed, which Mono would measure).
                menu.OwnerItem = null;
                menu.Show(ToolStripItem.Owner, ToolStripItem.Bounds.Location);
            }
        }
    }

    public class BarEditItemLink : BarItemLink
    {
        internal BarEditItemLink(BarItem item, BarItemLinkCollection owner)
            : base(item, owner)
        {
        }

        public void ShowEditor()
        {
            (ToolStripItem as ToolStripControlHost)?.Focus();
        }
    }

    public abstract class BarItem : Component
    {
        private string m_caption;
        private bool m_enabled = true;
        private BarItemVisibility m_visibility;
        private BarItemLinkAlignment m_alignment;
        private string m_hint;

        protected BarItem()
        {
            ImageOptions.Changed += (s, e) => UpdateLinks();
            ItemAppearance.Normal.Changed += (s, e) => UpdateLinks();
        }

        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public string AccessibleName { get; set; }
        public string Description { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public StateAppearances ItemAppearance { get; } = new StateAppearances();
        public BarShortcut ItemShortcut { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public Size Size { get; set; }
        public BarManager Manager { get; set; }
        public BarItemLinks Links { get; } = new BarItemLinks();

        public string Caption
        {
            get => m_caption;
            set
            {
                m_caption = value;
                UpdateLinks();
            }
        }

        public bool Enabled
        {
            get => m_enabled;
            set
            {
                m_enabled = value;
                UpdateLinks();
            }
        }

        public BarItemVisibility Visibility
        {
            get => m_visibility;
            set
            {
                m_visibility = value;
                UpdateLinks();
            }
        }

        public BarItemLinkAlignment Alignment
        {
            get => m_alignment;
            set
            {
                m_alignment = value;
                UpdateLinks();
            }
        }

        public string Hint
        {
            get => m_hint;
            set
            {
                m_hint = value;
                UpdateLinks();
            }
        }

        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemPress;

        internal virtual BarItemLink CreateLink(BarItemLinkCollection owner)
        {
            return new BarItemLink(this, owner);
        }

        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem item = inMenu ? new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) => OnClick(link);
            item.MouseDown += (s, e) => OnPress(link);
            return item;
        }

        /// <summary>Copies caption (an edit box keeps its value: the caption is its tooltip), image, state and visibility onto the link's ToolStripItem.</summary>
        internal virtual void UpdateToolStripItem(BarItemLink link)
        {
            ToolStripItem item = link.ToolStripItem;
            if (item is not ToolStripControlHost)
            {
                item.Text = link.Caption;
            }
            item.Enabled = m_enabled;
            item.Available = link.Visible && m_visibility != BarItemVisibility.Never && m_visibility != BarItemVisibility.OnlyInCustomizing;
            item.Alignment = m_alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            item.Image = ImageOptions.Image;
            item.ToolTipText = m_hint;
            item.AccessibleName = AccessibleName;
            item.DisplayStyle = link.Owner.InMenu || PaintStyle == BarItemPaintStyle.CaptionGlyph || item.Image == null
                ? ToolStripItemDisplayStyle.ImageAndText
                : PaintStyle == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
            if (!ItemAppearance.Normal.ForeColor.IsEmpty)
            {
                item.ForeColor = ItemAppearance.Normal.ForeColor;
            }
            item.BackColor = ItemAppearance.Normal.BackColor;
            if (ItemAppearance.Normal.IsFontSet)
            {
                item.Font = ItemAppearance.Normal.Font;
            }
            // Only a link shown as a ToolStripMenuItem gets the shortcut keys, so a shortcut on an
            // item that appears only in a toolbar does nothing here. A DevExpress BarManager
            // handles item shortcuts wherever the item appears.
            if (item is ToolStripMenuItem menuItem && ItemShortcut != null)
            {
                menuItem.ShortcutKeys = ItemShortcut.Key;
            }
        }

        internal void UpdateLinks()
        {
            foreach (BarItemLink link in Links)
            {
                UpdateToolStripItem(link);
                link.Owner.FitStrip();
            }
        }

        internal virtual void OnClick(BarItemLink link)
        {
            if (!m_enabled)
            {
                return;
            }
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
            Manager?.RaiseItemClick(this, link);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Links.ToList().ForEach(link => link.ToolStripItem.Dispose());
            }
            base.Dispose(disposing);
        }

        internal void OnPress(BarItemLink link)
        {
            if (!m_enabled)
            {
                return;
            }
            ItemPress?.Invoke(this, new ItemClickEventArgs(this, link));
            Manager?.RaiseItemPress(this, link);
        }
    }

    public class BarButtonItem : BarItem
    {
        private PopupMenu m_dropDownControl;

        public BarButtonItem()
        {
        }

        public BarButtonItem(BarManager manager, string caption)
        {
            Caption = caption;
            manager?.Items.Add(this);
        }

        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool AllowDrawArrow { get; set; } = true;
        public int GroupIndex { get; set; }

        /// <summary>Setting it makes the links' ToolStripItems anew, so linked items become drop-downs too.</summary>
        public PopupMenu DropDownControl
        {
            get => m_dropDownControl;
            set
            {
                m_dropDownControl = value;
                foreach (BarItemLink link in Links)
                {
                    link.CreateToolStripItem();
                }
            }
        }

        public Font Font => ItemAppearance.Normal.Font ?? Control.DefaultFont;

        internal override BarItemLink CreateLink(BarItemLinkCollection owner)
        {
            return new BarButtonItemLink(this, owner);
        }

        /// <summary>With a drop-down menu the item becomes a drop-down button (or sub-menu).</summary>
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            if (DropDownControl == null || (ButtonStyle != BarButtonStyle.DropDown && !ActAsDropDown))
            {
                return base.CreateToolStripItem(link, inMenu);
            }
            ToolStripDropDownItem item;
            if (inMenu)
            {
                item = new ToolStripMenuItem();
            }
            else if (ActAsDropDown)
            {
                item = new ToolStripDropDownButton { ShowDropDownArrow = AllowDrawArrow };
            }
            else
            {
                var split = new ToolStripSplitButton();
                split.ButtonClick += (s, e) => OnClick(link);
                item = split;
            }
            item.DropDown = DropDownControl.Strip;
            item.MouseDown += (s, e) => OnPress(link);
            return item;
        }
    }

    public class BarCheckItem : BarItem
    {
        private bool m_checked;

        public bool Checked
        {
            get => m_checked;
            set
            {
                if (m_checked != value)
                {
                    m_checked = value;
                    UpdateLinks();
                    CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
                }
            }
        }

        public DefaultBoolean CloseSubMenuOnClickMode { get; set; }

        public event ItemClickEventHandler CheckedChanged;

        internal override void UpdateToolStripItem(BarItemLink link)
        {
            base.UpdateToolStripItem(link);
            switch (link.ToolStripItem)
            {
                case ToolStripButton button:
                    button.Checked = m_checked;
                    break;
                case ToolStripMenuItem menuItem:
                    menuItem.Checked = m_checked;
                    break;
            }
        }

        internal override void OnClick(BarItemLink link)
        {
            if (Enabled)
            {
                Checked = !Checked;
            }
            base.OnClick(link);
        }
    }

    public class BarStaticItem : BarItem
    {
        public BorderStyles Border { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public BarStaticItemSize AutoSize { get; set; }
        public BarItemContentAlignment ContentHorizontalAlignment { get; set; }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var label = new ToolStripLabel();
            label.Click += (s, e) => OnClick(link);
            return label;
        }

        /// <summary>A Spring item keeps a set width (its text clipped), so a long text does not push the bar's items into its overflow.</summary>
        internal override void UpdateToolStripItem(BarItemLink link)
        {
            base.UpdateToolStripItem(link);
            if (AutoSize == BarStaticItemSize.Spring)
            {
                link.ToolStripItem.AutoSize = false;
                // In DevExpress, a Spring item stretches over the bar's remaining width. In this
                // stub it is always 600 pixels wide, whatever the bar's width.
                link.ToolStripItem.Width = 600;
                link.ToolStripItem.TextAlign = ContentAlignment.MiddleLeft;
            }
        }
    }

    public class BarSubItem : BarItem
    {
        private readonly ToolStripDropDownMenu m_dropDown = new ToolStripDropDownMenu();

        public BarSubItem()
        {
            ItemLinks = new BarItemLinkCollection(m_dropDown, true);
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem item = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDown = m_dropDown;
            return item;
        }
    }

    public class BarEditItem : BarItem
    {
        private object m_editValue;
        private RepositoryItem m_edit;
        private bool m_syncing;

        /// <summary>Setting it makes the links' ToolStripItems anew, so links made before it take its box.</summary>
        public RepositoryItem Edit
        {
            get => m_edit;
            set
            {
                m_edit = value;
                foreach (BarItemLink link in Links)
                {
                    link.CreateToolStripItem();
                }
            }
        }

        public object EditValue
        {
            get => m_editValue;
            set
            {
                if (Equals(m_editValue, value))
                {
                    return;
                }
                m_editValue = value;
                UpdateLinks();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
                m_edit?.RaiseEditValueChanged(this);
            }
        }

        public int EditWidth { get; set; }
        public int MinWidth { get; set; }

        public event EventHandler EditValueChanged;

        internal override BarItemLink CreateLink(BarItemLinkCollection owner)
        {
            return new BarEditItemLink(this, owner);
        }

        /// <summary>A combo box for combo repository items, a text box otherwise.</summary>
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            if (m_edit is RepositoryItemComboBox combo)
            {
                var box = new ToolStripComboBox();
                combo.ItemsReplaced += (s, e) => UpdateToolStripItem(link);
                box.SelectedIndexChanged += (s, e) => FromControl(box.SelectedItem);
                // As the text box below, the typed text becomes the edit value on Enter or when the box is left.
                box.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        FromControl(box.Text);
                    }
                };
                box.Leave += (s, e) => FromControl(box.Text);
                return box;
            }
            // As in DevExpress, the typed text becomes the edit value on Enter or when the box is left.
            var text = new ToolStripTextBox();
            text.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    FromControl(text.Text);
                }
            };
            text.Leave += (s, e) =>
            {
                FromControl(text.Text);
                (m_edit as RepositoryItemTextEdit)?.RaiseLeave(this, e);
            };
            return text;
        }

        internal override void UpdateToolStripItem(BarItemLink link)
        {
            base.UpdateToolStripItem(link);
            if (m_syncing)
            {
                return;
            }
            m_syncing = true;
            try
            {
                // An edit with no width set takes DevExpress's default of 100.
                int width = link.UserWidth > 0 ? link.UserWidth : EditWidth > 0 ? EditWidth : Size.Width > 0 ? Size.Width : 100;
                if (width > 0 && link.ToolStripItem is ToolStripControlHost host)
                {
                    // Mono lays a box out at its preferred size (a text box: its text's width), which the size limits hold.
                    host.Control.MinimumSize = host.Control.MaximumSize = new Size(Math.Max(width, MinWidth), 0);
                    host.Width = Math.Max(width, MinWidth);
                }
                link.ToolStripItem.ToolTipText = Caption;
                switch (link.ToolStripItem)
                {
                    case ToolStripComboBox box when m_edit is RepositoryItemComboBox combo:
                        box.Items.Clear();
                        box.Items.AddRange(combo.Items.ToArray());
                        box.DropDownStyle = combo.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                        int index = m_editValue == null ? -1 : box.Items.IndexOf(m_editValue);
                        box.SelectedIndex = index;
                        if (index < 0 && box.DropDownStyle == ComboBoxStyle.DropDown)
                        {
                            box.Text = m_edit.GetDisplayText(m_editValue);
                        }
                        break;
                    case ToolStripTextBox text:
                        text.Text = m_edit?.GetDisplayText(m_editValue) ?? m_editValue?.ToString() ?? string.Empty;
                        text.ReadOnly = m_edit?.ReadOnly ?? false;
                        break;
                }
            }
            finally
            {
                m_syncing = false;
            }
        }

        private void FromControl(object value)
        {
            if (!m_syncing)
            {
                EditValue = value;
            }
        }
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu()
        {
            Strip = new ContextMenuStrip();
            ItemLinks = new BarItemLinkCollection(Strip, true);
            LinksPersistInfo = new LinksInfo(ItemLinks);
            Strip.Opening += OnStripOpening;
            // As in DevExpress, CloseUp comes after the clicked item's ItemClick (the strip closes first).
            Strip.Closed += (s, e) => Strip.BeginInvoke(new Action(() => CloseUp?.Invoke(this, EventArgs.Empty)));
        }

        public PopupMenu(IContainer container)
            : this()
        {
            container?.Add(this);
        }

        public string Name { get; set; }
        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }

        public int MinWidth
        {
            get => Strip.MinimumSize.Width;
            set => Strip.MinimumSize = new Size(value, 0);
        }

        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;

        internal ContextMenuStrip Strip { get; }

        public BarItemLink AddItem(BarItem item)
        {
            return ItemLinks.Add(item);
        }

        public void ClearLinks()
        {
            ItemLinks.Clear();
        }

        public void ShowPopup(Point screenPoint)
        {
            Strip.Show(screenPoint);
        }

        private void OnStripOpening(object sender, CancelEventArgs e)
        {
            BeforePopup?.Invoke(this, e);
            // Mono places the strip before Opening, so links added by BeforePopup may take it past
            // the screen's bottom: it then opens above its item or point, as in DevExpress.
            Strip.PerformLayout();
            Rectangle area = Screen.FromPoint(Strip.Location).WorkingArea;
            if (Strip.Bottom > area.Bottom)
            {
                ToolStripItem owner = Strip.OwnerItem;
                int top = owner?.Owner != null ? owner.Owner.PointToScreen(owner.Bounds.Location).Y : Strip.Top;
                Strip.Top = Math.Max(area.Top, top - Strip.Height);
            }
        }

        public void HidePopup()
        {
            Strip.Close();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Strip.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class Bar : Component
    {
        private CustomBarControl m_strip;
        private BarDockStyle m_dockStyle;
        private bool m_visible = true;

        public Bar()
        {
            m_strip = new CustomBarControl(this) { GripStyle = ToolStripGripStyle.Hidden, Stretch = false };
            ItemLinks = new BarItemLinkCollection(m_strip, false);
            LinksPersistInfo = new LinksInfo(ItemLinks);
        }

        public BarManager Manager { get; internal set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        public StateAppearances BarAppearance { get; } = new StateAppearances();
        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public int Offset { get; set; }
        public Point FloatLocation { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public int BarItemHorzIndent { get; set; }

        public string Text
        {
            get => m_strip.Text;
            set => m_strip.Text = value;
        }

        public BarDockStyle DockStyle
        {
            get => m_dockStyle;
            set
            {
                m_dockStyle = value;
                m_strip.LayoutStyle = value == BarDockStyle.Left || value == BarDockStyle.Right ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
                Manager?.UpdateDocking();
            }
        }

        public bool Visible
        {
            get => m_visible;
            set
            {
                if (m_visible != value)
                {
                    m_visible = value;
                    m_strip.Visible = value;
                    Manager?.UpdateDocking();
                    VisibleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibleChanged;

        public void BeginUpdate()
        {
            ItemLinks.BeginUpdate();
        }

        public void EndUpdate()
        {
            ItemLinks.EndUpdate();
        }

        public BarItemLink AddItem(BarItem item)
        {
            return ItemLinks.Add(item);
        }

        public void ClearLinks()
        {
            ItemLinks.Clear();
        }

        public CustomBarControl GetBarControl()
        {
            return m_strip;
        }

        /// <summary>Quick customization menus are not built by the stand-in.</summary>
        protected virtual void CreateQuickCustomizationLinksCore(BarSubItem item, bool addCustomizeButton)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_strip != null)
            {
                m_strip.Dispose();
                m_strip = null;
            }
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraBars.Controls
{
    /// <summary>A ToolStrip showing bar links.</summary>
    public class CustomLinksControl : ToolStrip
    {
        /// <summary>
        /// Null in this stub unless a subclass overrides it. DevExpress returns the manager that
        /// owns the control.
        /// </summary>
        public virtual BarManager Manager => null;
    }

    public class CustomBarControl : CustomLinksControl
    {
        private readonly Bar m_bar;

        internal CustomBarControl(Bar bar)
        {
            m_bar = bar;
            ViewInfo = new BarControlViewInfo(this);
        }

        public override BarManager Manager => m_bar.Manager;
        public BarControlViewInfo ViewInfo { get; }
    }
}

namespace DevExpress.XtraBars.ViewInfo
{
    [Flags]
    public enum BarLinkState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Checked = 4,
        Disabled = 8
    }

    public class DockControlViewInfo
    {
    }

    public class BarLinkViewInfo
    {
        internal BarLinkViewInfo(BarItemLink link, bool isLinkInMenu)
        {
            Link = link;
            IsLinkInMenu = isLinkInMenu;
        }

        public BarItemLink Link { get; }
        public bool IsLinkInMenu { get; }
    }

    public class BarControlViewInfo
    {
        private readonly ToolStrip m_strip;

        internal BarControlViewInfo(ToolStrip strip)
        {
            m_strip = strip;
        }

        /// <summary>
        /// includeSeparator is ignored, and IsLinkInMenu is always false, even on a menu strip. A
        /// point on a separator or between items gives null, since only link items carry a
        /// BarItemLink tag.
        /// </summary>
        public BarLinkViewInfo GetLinkViewInfoByPoint(Point point, bool includeSeparator)
        {
            ToolStripItem item = m_strip.GetItemAt(point);
            return item?.Tag is BarItemLink link ? new BarLinkViewInfo(link, false) : null;
        }
    }
}

namespace DevExpress.XtraBars.InternalItems
{
    public class BarQMenuCustomizationItemLink : BarItemLink
    {
        internal BarQMenuCustomizationItemLink(BarItem item, BarItemLinkCollection owner, BarItemLink innerLink)
            : base(item, owner)
        {
            InnerLink = innerLink;
        }

        public BarItemLink InnerLink { get; }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.WindowsUI
{
    internal static class WindowsUIPlaceholder
    {
    }
}

namespace DevExpress.XtraBars.ToolbarForm
{
    using DevExpress.XtraEditors;

    public class ToolbarForm : XtraForm
    {
        private bool m_showText = true;

        public ToolbarFormControl ToolbarFormControl { get; set; }

        public bool ShowText
        {
            get => m_showText;
            set => m_showText = value;
        }
    }

    /// <summary>The title bar of a ToolbarForm: a ToolStrip docked at the top with the title links.</summary>
    public class ToolbarFormControl : CustomLinksControl, ISupportInitialize
    {
        private BarManager m_manager;

        public ToolbarFormControl()
        {
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
            TitleItemLinks = new BarItemLinkCollection(this, false);
        }

        public BarItemLinkCollection TitleItemLinks { get; }
        public ToolbarForm ToolbarForm { get; set; }

        public new BarManager Manager
        {
            get => m_manager;
            set => m_manager = value;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ToolbarFormManager : BarManager
    {
        public ToolbarFormManager(IContainer container)
            : base(container)
        {
        }
    }
}
