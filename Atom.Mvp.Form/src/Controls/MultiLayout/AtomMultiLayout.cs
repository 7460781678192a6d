/*
 * Hosts a bottom bar of layout tabs above a docking panel that shows the views. Each tab is a
 * LayoutTab kept in a dictionary by Guid, whether visible or hidden. The bar's links always start
 * with the warning button and end with the add/dropdown button, and visible tabs sit between them.
 * Clicks, the right-click menu, drag and drop, inline rename and colour pickers become events for
 * a presenter, most of them after an OnCanContinueAction veto. The presenter answers through the
 * public methods AddLayout, RenameLayout, RemoveLayout and SelectLayout. A per-instance scope from
 * ScopeManager blocks editor events from re-entering while the control changes its own state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp.Form.Themes;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using WeifenLuo.WinFormsUI.Docking;

using System.Threading.Tasks;

using DevExpress.Mvvm.Native;

namespace Atom.Mvp.Form.Controls.MultiLayout
{
    /// <summary>
    ///     Permet de gérer un ensemble d'onglets d'écran (layout) de manière assez flexible.
    /// </summary>
    /// <char-set>iso-latin-1</char-set>
    /// <category>Atom.GUI</category>
    public class AtomMultiLayout : XtraUserControl, ILayoutControl
    {
        /// <summary>
        /// Drawn in the application accent colour at a DPI-corrected width of one pixel. It is
        /// passed to each tab's own drawing and also draws the line across the top of the bar.
        /// </summary>
        private readonly Pen    m_accentPen;
        /// <summary>
        /// Created on the first call that makes the warning visible, then only enabled or disabled
        /// afterwards; Dispose releases it.
        /// </summary>
        private System.Timers.Timer m_warningTimer;
        /// <summary>
        /// The tab OnLayoutClick last marked as selected, or null before the first selection;
        /// HideLayout and DeleteLayout compare against it to decide whether another tab must be
        /// selected.
        /// </summary>
        private LayoutTab m_selectedLayout;
        /// <summary>
        /// Set when a tab is pressed, with m_dragStartPosition, and cleared in OnMouseUp only after
        /// a real drag.
        /// </summary>
        private LayoutTab m_draggedLayout;
        /// <summary>
        /// Screen coordinates of the mouse when the tab was pressed; the drag threshold in
        /// OnMouseMove is measured from here.
        /// </summary>
        private Point? m_dragStartPosition;
        /// <summary>
        /// Becomes true only once the mouse has moved horizontally past the system drag width while
        /// the left button is held.
        /// </summary>
        private bool m_isDragging;
        private bool m_isReadOnly;
        /// <summary>
        /// Holds every registered tab, hidden ones included, while the bar only carries links for
        /// visible tabs; removal from here happens in DeleteLayout and DeleteAllLayout.
        /// </summary>
        private Dictionary<Guid, LayoutTab> m_layouts = new Dictionary<Guid, LayoutTab>();
        /// <summary>
        /// The tab under the last right click; context menu commands, colour changes and rename all
        /// act on it, and it is cleared when the menu closes unless a rename is in progress.
        /// </summary>
        private LayoutTab m_contextLayout;
        private BarEditItem m_renameEditItem;
        private RepositoryItemTextEdit m_renameTextEdit;
        /// <summary>
        /// Bar position where the inline editor replaced the tab link; -1 once RenameLayout has
        /// swapped the tab back.
        /// </summary>
        private int m_renameIndex;
        private bool m_isRenaming;
        private ThemeStyle m_theme;
        /// <summary>
        /// When true, UpdateItemEnabled disables every context menu item, as read-only mode also
        /// does.
        /// </summary>
        private bool m_isLayoutLoadIncomplete;
        /// <summary>
        /// Bounds of the selected tab from the last custom draw, used to break the accent line
        /// above it.
        /// </summary>
        private RectangleF m_selectedBounds;
        private Color m_selectedBackColor;

        public AtomMultiLayout()
        {
            // A new Guid makes the scope key unique per control, so a scope held by one instance
            // does not silence another.
            GuiScopeId = "__GuiScopeId#" + Guid.NewGuid();
            InitializeComponent();
            Update_Color();
            // The warning and the trailing button start hidden; the trailing button appears once
            // IsReadOnly is set to false or UpdateContentVisibility runs, as it does in AddLayout.
            m_miPopup.Visibility    = BarItemVisibility.Never;
            m_btnPopupMenu.Visibility = BarItemVisibility.Never;
            m_lblControlIsLostOrUnexpected.Visible = false;

            this.m_accentPen = new Pen(new SolidBrush(Atom.Mvp.Form.Themes.ThemeHelper.ApplicationAccentColor), ControlHelper.GetDpiCorrected(this, 1));

            // The inline rename editor is built here rather than in InitializeComponent and is put
            // into the bar only while a rename is under way.
            m_renameEditItem                  = new BarEditItem();
            this.m_renameTextEdit       = new RepositoryItemTextEdit();
            m_renameEditItem.Caption          = "texteditItem";
            m_renameEditItem.Edit             = this.m_renameTextEdit;
            m_renameEditItem.Id               = 1;
            m_renameEditItem.Name             = "texteditItem";
            // Both this handler and the editor's Leave handler end in RaiseLayoutRenamed, so each
            // edit-value change and leaving the editor can report a name.
            m_renameEditItem.EditValueChanged += OnTextChanged;

            this.m_renameTextEdit.AutoHeight = false;
            this.m_renameTextEdit.Name       = "aaw";
            this.m_renameTextEdit.Leave      += OnLayoutTextLeft;
            // Mouse handlers on the bar control are hooked on Load because the bar control is
            // fetched there.
            Load              += OnLabelLayoutTabLoad;
            // Routed to the two-argument UpdateContentVisibility overload, which raises
            // OnActiveViewChanged, not to the parameterless one that updates the trailing button.
            this.TabLayout.ActiveContentChanged +=  UpdateContentVisibility;
            m_barManager.CustomDrawItem += OnLabelLayoutTabCustomDraw;
        }

        /// <summary>
        /// Raised from the trailing button or its menu entry with Guid.Empty and two null names.
        /// </summary>
        public event EventHandler<EventArgsThreeParameters<Guid, string, string>> OnLayoutAdded;
        public event EventHandler<EventArgsOneParameter<Guid>>                    OnDuplicateLayoutAsked;
        public event EventHandler<EventArgsTwoParameters<Guid, string>>           OnLayoutRenamed;
        public event EventHandler<EventArgsOneParameter<Guid>>                    OnLayoutRemoved;

        public event EventHandler<EventArgsOneParameter<Guid>>                    OnLayoutSelected;
        /// <summary>
        /// Cancellable request sent before most user actions; a handler sets Cancelled to refuse.
        /// </summary>
        public event EventHandler<EventArgsOneParameterCancellable<Guid>>         OnCanContinueAction;

        /// <summary>
        /// Carries the ids of all tab links in their bar order after a drag and drop.
        /// </summary>
        public event EventHandler<EventArgsOneParameter<Guid[]>> OnLayoutReorganized;

        public event EventHandler                               ControlLoaded;
        /// <summary>
        /// The bool is true when a tab was hidden and false when it was shown again.
        /// </summary>
        public event EventHandler<EventArgsTwoParameters<Guid, bool>>         OnLayoutHidden;
        /// <summary>
        /// Arguments are the tab id, its background colour and its text colour, in that order.
        /// </summary>
        public event EventHandler<EventArgsThreeParameters<Guid, Color, Color>> OnColorChanged;

        public event EventHandler OnWarningClicked;

        /// <summary>
        /// The argument is the dock panel's active content cast to IView, which is null when that
        /// content is not an IView.
        /// </summary>
        public event EventHandler<IView> OnActiveViewChanged;

        public DockPanel TabLayout => m_dockPanel;

        [Category("Atom")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DisplayName("LayoutTabIsVisible")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool LayoutTabIsVisible
        {
            // Maps straight onto the bar's own visibility; nothing else in the control changes.
            get => m_barMultiLayout.Visible;

            set => m_barMultiLayout.Visible = value;
        }

        /// <summary>
        /// Display names of every registered tab, hidden ones included, in dictionary order;
        /// GetUniqueName checks new names against it.
        /// </summary>
        public List<string> ListLayout => m_layouts.Values.Select(a => a.DisplayName).ToList();

        public string GuiScopeId { get; }

        /// <summary>
        ///     Charge le panel en mode runtime uniquement
        ///     <list type="bullet">
        ///         <item>
        ///             <description>Les layouts de désactive, pas de edition possible, pas de suppression</description>
        ///         </item>
        ///         <item>
        ///             <description>
        ///                 On masque le menu, ajouter de layout, edition de layout, supression de layout,
        ///                 etc...
        ///             </description>
        ///         </item>
        ///         <item>
        ///             <description>
        ///                 On désactive bouton de fermeture X, ajout de lien pour la suppession de tous les layouts
        ///                 (pattern contamination) etc...
        ///             </description>
        ///         </item>
        ///     </list>
        /// </summary>
        public bool IsReadOnly
        {
            get => m_isReadOnly;
            set
            {
                // The flag is stored before the menu items are refreshed because UpdateItemEnabled
                // reads m_isReadOnly.
                m_isReadOnly = value;

                this.m_popMenu.ItemLinks.ForEach(UpdateItemEnabled);

                m_btnPopupMenu.Visibility = value ? BarItemVisibility.Never : BarItemVisibility.Always;

                // Read-only state is pushed to each tab, visible or hidden.
                foreach (LayoutTab tab in this.m_layouts.Values)
                if(tab is not null)
                    tab.IsReadOnly = value;
            }
        }

        public ThemeStyle Theme
        {
            get => m_theme;
            set
            {
                m_theme = value;
                // Only the four listed styles change BackColor; any other value is stored but
                // leaves the colour as it was.
                switch (Theme)
                {
                    case ThemeStyle.Light:
                    case ThemeStyle.LightOS:
                    {
                        BackColor = ColorVS2015Light.LightDark;
                        break;
                    }
                    case ThemeStyle.Dark:
                    case ThemeStyle.DarkOS:
                    {
                        BackColor = ColorVS2015Dark.DarkDark;
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     Montrer ou cacher le warning
        /// </summary>
        public bool IsWarningVisible
        {
            get => m_miPopup.Visibility == BarItemVisibility.Always;
            set
            {
                BarItemVisibility visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never;
                // Nothing happens when the visibility is already the requested one, so repeated
                // sets do not restart the timer.
                if (m_miPopup.Visibility != visibility)
                {
                    m_miPopup.Visibility = visibility;
                    if (value && m_warningTimer == null)
                    {
                        this.m_warningTimer         =  new System.Timers.Timer(500);
                        this.m_warningTimer.Elapsed += OnTimer;
                    }

                    // Hiding only stops the timer and keeps it for later reuse.
                    if (this.m_warningTimer != null)
                        this.m_warningTimer.Enabled = value;
                }
            }
        }

        /// <summary>
        ///     Le texte de tooltip du bouton d'alarme
        /// </summary>
        public string WarningToolTipText
        {
            // The caption doubles as the tooltip text.
            get => m_miPopup.Caption;
            set => m_miPopup.Caption = value;
        }

        public bool IsLayoutLoadIncomplete
        {
            get => m_isLayoutLoadIncomplete;
            set
            {
                // Menu items are enabled again only when read-only mode is also off.
                m_isLayoutLoadIncomplete = value;
                this.m_popMenu.ItemLinks.ForEach(UpdateItemEnabled);
            }
        }

        /// <summary>
        /// Visible tabs sorted by display name; the shown callers use it only to test whether any
        /// tab is visible.
        /// </summary>
        private List<Guid> GetSortedLayoutIds() => m_layouts.Values.Where(a => a.IsVisible).OrderBy(a=>a.DisplayName).Select(a => a.LayoutId).ToList();

        public string AddLayout(Guid layoutId, string layoutName, string displayName)
        {
            // Shortcut for a visible tab with default colours, placed at the end and not shared.
            return AddLayout(layoutId, layoutName, displayName, false);
        }

        public string AddLayout(Guid layoutId, string layoutName, string displayName, bool isHidden)
        {
            // Color.Empty for both colours and int.MaxValue as the index, which ends up appended
            // before the trailing button.
            return AddLayout(layoutId, layoutName, displayName, isHidden, Color.Empty, Color.Empty, int.MaxValue, false);
        }

        /// <summary>
        /// Returns layoutName unchanged in both the new and the existing case.
        /// </summary>
        public string AddLayout(Guid layoutId, string layoutName, string displayName, bool isHidden, Color backColor, Color foreColor, int index, bool isShared)
        {
            // The incoming index is shifted by one because bar link 0 is the warning button; a
            // caller's index 0 lands at link 1, just after it.
            index++;

            if (m_layouts.ContainsKey(layoutId))
            {
                // An existing id is never added twice; its properties are refreshed and, if it is
                // shown, its link is moved to the requested position.
                if (!m_layouts[layoutId].Links.IsNullOrEmpty())
                {
                    // Only the first link of the item is looked at; a tab is only ever inserted
                    // once into this bar.
                    BarItemLink link = m_layouts[layoutId].Links[0];
                    if (link?.Item is not null)
                    {
                        if (link.Item is LayoutTab lt)
                        {
                            SetLayoutProperties(lt, layoutName, displayName, isHidden, backColor, foreColor, isShared);
                        }

                        // IndexOf gives -1 when the link is not in this bar, and then nothing
                        // moves.
                        int i = m_barMultiLayout.ItemLinks.IndexOf(link);
                        if (i >= 0 && i != index)
                        {
                            // When the tab moves right, removing it first shifts every later link
                            // left by one, so the target drops by one but never below 1, keeping
                            // the warning button first. Example: tab at 2, target 5, inserted at
                            // 4.
                            if (i < index)
                                index = Math.Max(1, index - 1);

                            // BeginUpdate and EndUpdate bracket the remove and insert so the bar
                            // lays out once.
                            m_barMultiLayout.BeginUpdate();
                            BarItem bi = link.Item;
                            m_barMultiLayout.ItemLinks.RemoveAt(i);
                            // The last link is always the add/reset button; any target past it,
                            // including int.MaxValue, inserts just before that button so it stays
                            // last.
                            if (index < 1 || index > m_barMultiLayout.ItemLinks.Count - 1)
                                m_barMultiLayout.ItemLinks.Insert(m_barMultiLayout.ItemLinks.Count - 1, bi);
                            else
                                m_barMultiLayout.ItemLinks.Insert(index, bi);

                            m_barMultiLayout.EndUpdate();
                        }
                    }
                }

                return layoutName;
            }

            // The Name is set at once, while DisplayName and colours arrive later through
            // SetLayoutProperties.
            LayoutTab layout = new LayoutTab
                               {
                                   Name = layoutName
                               };

            // Properties are applied through BeginInvoke, so DisplayName and colours are set later
            // on the UI thread, not yet when this method returns.
            SetLayoutProperties(layout, layoutName, displayName, isHidden, backColor, foreColor, isShared);
            // OnSelect leads to selection or showing again, and ItemPress arms a possible drag.
            layout.OnSelect    += OnLayoutTabItemPress;
            layout.ItemPress +=  OnLabelLayoutTabMouseDown;
            layout.LayoutId    =  layoutId;
            // Visibility is set at once here so the bar insertion below and GetSortedLayoutIds see
            // it before the invoked delegate runs.
            layout.IsVisible   =  !isHidden;
            if (!isHidden)
            {
                m_barMultiLayout.BeginUpdate();
                // Only indexes strictly between the warning button and the trailing button are
                // used as given; anything else, such as the int.MaxValue default after the
                // increment wraps to int.MinValue, appends before the trailing button.
                if (index > 0 && index < m_barMultiLayout.ItemLinks.Count - 1)
                    m_barMultiLayout.ItemLinks.Insert(index, layout);
                else
                    m_barMultiLayout.ItemLinks.Insert(m_barMultiLayout.ItemLinks.Count - 1, layout);

                m_barMultiLayout.EndUpdate();
            }


            // Hidden tabs are still registered here with no bar link; ShowLayout adds the link
            // when they are shown again.
            this.m_layouts.Add(layout.LayoutId, layout);

            // Refreshes the trailing button, which becomes a dropdown once a tab is visible.
            UpdateContentVisibility();
            return layoutName;
        }

        public void CloseAll(bool clearLayoutTab)
        {
            // The contents are copied first because closing a content removes it from the
            // collection being iterated.
            var contents = m_dockPanel.Contents.ToList() ;
            foreach (IDockContent content in contents)
            {
                DockContentHandler handler = content.DockHandler;
                if (handler != null)
                {
                    // Each handler is closed, detached from the panel and its context menu, then
                    // disposed.
                    handler.Close();
                    handler.DockPanel = null;
                    handler.TabPageContextMenuStrip = null;
                    handler.Dispose();
                    handler = null;
                }
            }

            // Only with clearLayoutTab are the tabs themselves dropped; otherwise the bar stays as
            // it was.
            if (clearLayoutTab)
            {
                DeleteAllLayout();
            }
        }

        public void DeleteAllLayout()
        {
            // Rebuilds the bar with only the warning button and the trailing button, and forgets
            // every tab, hidden ones included; no removal events are raised.
            m_barMultiLayout.ClearLinks();
            m_barMultiLayout.AddItem(m_miPopup);
            // The spacer present at design time is not re-added here, and the trailing button is
            // re-added with a very large click count.
            m_barMultiLayout.AddItem(m_btnPopupMenu).ClickCount = 2147482647;
            this.m_layouts.Clear();
            UpdateContentVisibility();
        }

        public void RemoveLayout(Guid layoutId)
        {
            // Unknown ids are ignored. Passing false skips the confirmation and shared-tab check,
            // but the presenter can still refuse through OnCanContinueAction.
            if (m_layouts.ContainsKey(layoutId))
                this.DeleteLayout(layoutId, false);
        }

        public void RenameLayout(Guid layoutId, string newDisplayName)
        {
            // The scope check stops re-entry: the link swap below raises editor events that would
            // otherwise call back into the rename path.
            if (!this.m_layouts.ContainsKey(layoutId) || ScopeManager.Instance.HasScope(GuiScopeId))
                return;

            using (ScopeManager.Instance.GetScope(GuiScopeId))
            {
                // This acts on the tab captured by the context menu and the index saved when
                // rename began, not on layoutId; both must still be set from OnRenameTabItemClick.
                this.m_contextLayout.DisplayName = newDisplayName;
                m_barMultiLayout.BeginUpdate();
                // The inline text editor link put in at m_renameIndex is swapped back for the tab
                // link.
                m_barMultiLayout.ItemLinks.RemoveAt(m_renameIndex);
                m_barMultiLayout.ItemLinks.Insert(m_renameIndex, this.m_contextLayout);
                m_barMultiLayout.EndUpdate();
                this.m_contextLayout = null;
                this.m_renameIndex        = -1;
                this.m_isRenaming   = false;
            }
        }

        /// <summary>
        /// Pairs with SuspendDrawing on the same dock panel; each suspend is expected to be
        /// followed by a resume.
        /// </summary>
        public void ResumeDrawing() { ControlHelper.ResumeDrawing(TabLayout); }

        public void SelectLayout(Guid layoutId)
        {
            // Goes through the same path as a user click, so it is ignored for an unknown id or
            // the current tab and can be refused.
            if (this.m_layouts.ContainsKey(layoutId))
                OnLayoutClick(this.m_layouts[layoutId]);
        }

        public void SuspendDrawing() { ControlHelper.SuspendDrawing(TabLayout); }

        #region Desing

        protected override void Dispose(bool disposing)
        {
            // The designer container is only disposed on an explicit dispose, while the timer is
            // released on both paths.
            if (disposing)
                components?.Dispose();
            m_warningTimer?.Dispose() ;
            this.m_warningTimer = null ;
            base.Dispose(disposing);
        }
        #endregion

        #region LayoutActions

        /// <summary>
        /// Any exception thrown by a presenter handler is treated as a refusal, so a failing
        /// handler blocks the action.
        /// </summary>
        private bool CanContinue(Guid layoutId)
        {
            try
            {
                // With no subscriber the action is always allowed.
                if (OnCanContinueAction != null)
                {
                    EventArgsOneParameterCancellable<Guid> args2 = new EventArgsOneParameterCancellable<Guid>(layoutId);
                    OnCanContinueAction(this, args2);
                    return !args2.Cancelled;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The spacer link is removed first so the gap search runs over the tab links alone and at
        /// most one placeholder is ever shown.
        /// </summary>
        private void ShowDropPlaceHolder(Point point)
        {
            // Called on each mouse move once a drag has started, so the placeholder follows the
            // pointer.
            this.m_barMultiLayout.BeginUpdate();
            int index = -1;
            if (!this.m_StaticItemSpacer.Links.IsNullOrEmpty())
                this.m_barMultiLayout.ItemLinks.Remove(this.m_StaticItemSpacer.Links[0]);
            // The loop stops one short of the end so each link is compared with its right
            // neighbour. Example: a tab at X 0, width 100 gives right 90, the next at X 100 gives
            // left 110, so a point at X 95 yields index i + 1.
            for (int i = 0; i < this.m_barMultiLayout.ItemLinks.Count - 1; i++)
            {
                BarItemLink link  = this.m_barMultiLayout.ItemLinks[i];
                BarItemLink nLink = this.m_barMultiLayout.ItemLinks[i + 1];
                // A drop point counts as between two links only when it lies in the gap widened by
                // 10 pixels into each neighbour; points over the middle of a tab give no position.
                int         right = link.Bounds.X + link.Bounds.Width - 10;
                int         left  = nLink.Bounds.X + 10;
                if (point.X > right && point.X < left)
                {
                    index = i + 1;
                    break;
                }
            }

            // With no gap found the spacer stays out of the bar, so no placeholder is shown.
            if (index != -1)
                this.m_barMultiLayout.ItemLinks.Insert(index, this.m_StaticItemSpacer);
            this.m_barMultiLayout.EndUpdate();
        }

        private void AskDuplicateLayout(Guid layoutId)
        {
            // The request only goes out after the presenter allows it; the control itself adds
            // nothing.
            if (!this.CanContinue(layoutId))
                return;
            if (this.OnDuplicateLayoutAsked == null)
                return;
            this.OnDuplicateLayoutAsked(this, new EventArgsOneParameter<Guid>(layoutId));
        }

        private void HideLayout(Guid layoutId, bool demand)
        {
            // Unknown ids give a null tab and the method returns without effect.
            this.m_layouts.TryGetValue(layoutId, out LayoutTab layout);
            if (layout == null)
                return;
            // With demand set, anything other than Yes in the confirmation box leaves the tab as
            // it was.
            if (demand && MessageHelper.ShowConfirmBox(this, "Suppression", "Voulez-vous supprimer l'onglet " + layout.DisplayName + " ?", MessageBoxIcon.Question, false).Item1 != DialogResult.Yes)
                return;

            // On cache l'onglet. Le code service pour la gestion de la fenetre doit gerer sa supression si besoin à l'evenement OnLayoutHidden.
            bool wasSelected = this.IsSelectedLayout(layout.LayoutId); // Avant update car update.layout.IsVisible = false ; supprime la selection.
            layout.IsVisible = false;
            this.m_barMultiLayout.BeginUpdate();
            if (!layout.Links.IsNullOrEmpty())
            {
                this.m_barMultiLayout.ItemLinks.Remove(layout.Links[0]);
            }

            // Links are cleared so ShowLayout starts from an item with no stale link before
            // inserting it again.
            this.m_layouts[layoutId].Links.Clear();
            this.m_barMultiLayout.EndUpdate();
            
            if(this.OnLayoutHidden != null)
                this.OnLayoutHidden(this, new EventArgsTwoParameters<Guid,bool>(layoutId, true));

            //Si c'est l'actif qu'on vient de désactiver on actif le premier layout.
            if (wasSelected && ((this.m_layouts != null) && this.m_layouts.Values.Any(d => d.IsVisible)) && (this.OnLayoutSelected != null))
            {
                this.OnLayoutSelected(
                                      this,
                                      new EventArgsOneParameter<Guid>(
                                                                      this.m_layouts.Values.FirstOrDefault(d => d.IsVisible).LayoutId));
            }

            // Refreshes the trailing button, which stops being a dropdown when no tab is left
            // visible.
            UpdateContentVisibility();
        }

        /// <summary>
        /// False when nothing has been selected yet.
        /// </summary>
        private bool IsSelectedLayout(Guid layoutId) { return this.m_selectedLayout is not null && this.m_selectedLayout.LayoutId == layoutId; }

        private void DeleteLayout(Guid layoutId, bool demand)
        {
            // The presenter's veto comes before any lookup or dialog.
            if (!this.CanContinue(layoutId))
                return;
            this.m_layouts.TryGetValue(layoutId, out LayoutTab layout);
            if (layout == null)
                return;
            // Shared tabs cannot be deleted from the menu; the user is told to hide them instead.
            // Calls with demand false, as from RemoveLayout, skip this check.
            if (demand && layout.IsShared)
            {
                MessageHelper.ShowMessageBox("Deleting a shared layer tab would delete the saved layouts of the entire group.\rPlease hide this tab.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error, false, MessageBoxDefaultButton.Button1);
                return;
            }

            if (demand && MessageHelper.ShowConfirmBox(this, "Delete", "Do you want to delete the " + layout.DisplayName + " tab?", MessageBoxIcon.Question, false).Item1 != DialogResult.Yes)
                return;
            // Read before removal, since the tab leaves the dictionary just below.
            bool wasSelected = this.IsSelectedLayout(layout.LayoutId);
            this.m_barMultiLayout.BeginUpdate();
            if (!layout.Links.IsNullOrEmpty())
            {
                this.m_barMultiLayout.ItemLinks.Remove(layout.Links[0]);
            }

            // The tab leaves the dictionary entirely, unlike HideLayout, which keeps it.
            this.m_layouts.Remove(layout.LayoutId);
            this.m_barMultiLayout.EndUpdate();
            // Raised after the bar and dictionary are updated, so a handler sees the tab already
            // gone.
            if (this.OnLayoutRemoved != null)
                this.OnLayoutRemoved(this, new EventArgsOneParameter<Guid>(layout.LayoutId));
            //Si c'est l'actif qu'on vient de supprimer on actif le premier layout.
            if (wasSelected && ((this.m_layouts != null) && this.m_layouts.Values.Any(d => d.IsVisible)) && (this.OnLayoutSelected != null))
            {
                this.OnLayoutSelected(
                                      this,
                                      new EventArgsOneParameter<Guid>(
                                                                      this.m_layouts.Values.FirstOrDefault(d => d.IsVisible).LayoutId));
            }

            UpdateContentVisibility();
        }

        private void RaiseLayoutRenamed()
        {
            // Skipped while the control holds its own scope, as during RenameLayout's link swap.
            if (ScopeManager.Instance.HasScope(GuiScopeId))
                return;
            string newName = m_renameEditItem.EditValue as string;
            // Empty names are ignored; the presenter is expected to confirm by calling
            // RenameLayout.
            if ((newName == null) || string.IsNullOrEmpty(newName) || (this.OnLayoutRenamed == null))
                return;
            // A context tab with an empty id gets no rename event.
            if (m_contextLayout.LayoutId != Guid.Empty)
                this.OnLayoutRenamed(this, new EventArgsTwoParameters<Guid, string>(m_contextLayout.LayoutId, GetUniqueName(newName)));
        }

        #endregion

        #region Events

        private void OnMivoveTab(Point point)
        {
            // Unlike ShowDropPlaceHolder, the spacer is still in the bar during this search, so
            // positions count it.
            int index = -1;
            // The same gap search as ShowDropPlaceHolder; when the drop is not in a gap, the tab
            // stays where it was but the order is still reported.
            for (int i = 0; i < this.m_barMultiLayout.ItemLinks.Count - 1; i++)
            {
                BarItemLink link = this.m_barMultiLayout.ItemLinks[i];
                BarItemLink nLink = this.m_barMultiLayout.ItemLinks[i + 1];
                int right = link.Bounds.X + link.Bounds.Width - 10;
                int left = nLink.Bounds.X + 10;
                if (point.X > right && point.X < left)
                {
                    index = i + 1;
                    break;
                }
            }

            if (index != -1)
            {
                m_barMultiLayout.BeginUpdate();
                // The dragged tab's old link is removed before the tab is inserted at the target
                // index.
                if (!this.m_draggedLayout.Links.IsNullOrEmpty())
                    this.m_barMultiLayout.ItemLinks.Remove(this.m_draggedLayout.Links[0]);
                this.m_barMultiLayout.ItemLinks.Insert(index, this.m_draggedLayout);
                m_barMultiLayout.EndUpdate();
            }

            // The placeholder spacer is taken out once the drop is handled.
            if (!this.m_StaticItemSpacer.Links.IsNullOrEmpty())
                this.m_barMultiLayout.ItemLinks.Remove(this.m_StaticItemSpacer.Links[0]);
            // The reported order lists only links holding a tab, so the warning, spacer and
            // trailing button are left out.
            var layouts = m_barMultiLayout.ItemLinks.Where(t => t.Item is LayoutTab).Select(t => (t.Item as LayoutTab).LayoutId).ToArray();
            // Raised on every drop, even when the order did not change.
            OnLayoutReorganized?.Invoke(this, new EventArgsOneParameter<Guid[]>(layouts));
        }

        private void OnLayoutClick(LayoutTab newLayout)
        {
            if (newLayout == null)
                return;
            // A tab with an empty id cannot be selected.
            if (newLayout.LayoutId == Guid.Empty)
                return;
            // Reselecting the current tab does nothing, and the presenter is asked only when
            // another tab was already selected; the very first selection is never vetoed.
            if (this.m_selectedLayout != null)
            {
                if (this.m_selectedLayout.LayoutId == newLayout.LayoutId)
                    return;
                // Unlike CanContinue, an exception thrown by a handler here is ignored and the
                // switch goes on.
                try
                {
                    if (this.OnCanContinueAction != null)
                    {
                        EventArgsOneParameterCancellable<Guid> args2 = new EventArgsOneParameterCancellable<Guid>(newLayout.LayoutId);
                        this.OnCanContinueAction(this, args2);
                        if (args2.Cancelled)
                        {
                            // The refused tab's selected flag is cleared and m_selectedLayout
                            // stays on the previous tab.
                            newLayout.Selected = false;
                            return;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The previous tab is deselected only after the veto has passed.
                this.m_selectedLayout.Selected = false;
            }

            // The presenter is told before the tab's own selected state changes.
            if (this.OnLayoutSelected != null)
                this.OnLayoutSelected(this, new EventArgsOneParameter<Guid>(newLayout.LayoutId));
            newLayout.Selected = true;
            this.m_selectedLayout     = newLayout;
        }

        private void SetLayoutProperties(LayoutTab layout, string name, string displayName, bool isHidden, Color backColor, Color foreColor, bool isShared)
        {
            // An empty display name falls back to the layout name; for example name "Main" with
            // display name "" shows "Main".
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = name;
            }

            // BeginInvoke needs a window handle; calling this before the control has one throws.
            MethodInvoker invoker = () => //Il faut appeler invoke pour s'assurer du thread en cours
            {
                layout.DisplayName  = displayName;
                layout.IsVisible    = !isHidden;
                layout.BackColor    = backColor;
                layout.ForeColor    = foreColor;
                layout.IsShared     = isShared;
            };
            // Queued to the control's UI thread, so the tab's properties change after the caller
            // returns.
            BeginInvoke(invoker);
        }
        private void Update_Color()
        {
            // Theme colours are read once; in the shown code this runs only from the constructor.
            m_lblControlIsLostOrUnexpected.Appearance.ForeColor = Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeDisableForeColor;
            m_lblControlIsLostOrUnexpected.Appearance.Options.UseForeColor = true;

            this.m_barMultiLayout.BarAppearance.Normal.BackColor = Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeBorderColor;
            this.m_dockControl1.Appearance.BackColor = Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeBorderColor;

        }
        private void ShowLayout(Guid layoutId)
        {
            if (!this.CanContinue(layoutId))
                return;
            // Unknown ids leave lt null and nothing happens.
            LayoutTab lt = null;
            if (m_layouts.ContainsKey(layoutId))
                lt = m_layouts[layoutId];

            if (lt != null)
            {
                this.m_barMultiLayout.BeginUpdate();
                lt.IsVisible = true;
                // Old links are cleared before the new insert so Links[0] refers to the link in
                // the bar.
                this.m_layouts[layoutId].Links.Clear();
                // A re-shown tab is appended just before the trailing button, not put back at its
                // former place.
                this.m_barMultiLayout.ItemLinks.Insert(this.m_barMultiLayout.ItemLinks.Count - 1, lt);
                this.m_barMultiLayout.EndUpdate();
                if (this.OnLayoutHidden != null)
                    this.OnLayoutHidden(this, new EventArgsTwoParameters<Guid, bool>(layoutId, false));
                //Active le layout qui vient de s'afficher.
                if (this.OnLayoutSelected != null)
                    this.OnLayoutSelected(this, new EventArgsOneParameter<Guid>(layoutId));
                UpdateContentVisibility();
            }
        }

        private void UpdateContentVisibility()
        {
            // The trailing button is hidden in read-only mode and shown otherwise.
            this.m_btnPopupMenu.Visibility         = this.m_isReadOnly ? BarItemVisibility.Never : BarItemVisibility.Always;
            if (!this.m_isReadOnly)
            {
                // The trailing button acts as a dropdown only when at least one tab is visible;
                // otherwise a click goes straight to the add request.
                bool visible = !this.GetSortedLayoutIds().IsNullOrEmpty();
                this.m_btnPopupMenu.ActAsDropDown       = visible;
                this.m_btnPopupMenu.ButtonStyle         = visible ? BarButtonStyle.DropDown : BarButtonStyle.Default;
            }
        }

        private string GetUniqueName(string newName)
        {
            string result = newName;
            // A free, non-empty name is returned as given; only taken or empty names go further.
            if (string.IsNullOrEmpty(result) || this.ListLayout.Contains(result))
            {
                // Keeping the tab's own current name is allowed without a suffix. Otherwise a
                // number is appended from 0 upward until the name is free, e.g. "Main (no.0", then
                // "Main (no.1".
                if (!this.m_contextLayout.DisplayName.Equals(newName))
                {
                    int copyNumber = 0;
                    result = newName + @" (no." + copyNumber;
                    // Names of hidden tabs count too, since ListLayout covers every registered
                    // tab.
                    while (this.ListLayout.Contains(result))
                    {
                        copyNumber++;
                        result = newName + @" (no." + copyNumber;
                    }
                }
            }

            return result;
        }

        private void UpdateContentVisibility(object sender, EventArgs e)
        {
            if (OnActiveViewChanged != null)
            {
                // Null is passed on when the active content is not an IView or there is none.
                IView active = this.TabLayout.ActiveContent as IView;
                OnActiveViewChanged(this, active);
            }
        }

        private void OnDockPanelContentsChanged(object sender, DockContentEventArgs e)
        {
            // The warning label is shown only when tabs exist yet the dock panel holds no content.
            if (this.TabLayout.Contents.Count == 0 && m_layouts.Count > 0)
            {
                this.m_lblControlIsLostOrUnexpected.BackColor  = TabLayout.DockBackColor;
                this.m_lblControlIsLostOrUnexpected.Visible    = true;
                this.m_lblControlIsLostOrUnexpected.BringToFront();
            }
            else
            {
                // The label is only sent behind the dock panel here, its Visible flag is not
                // reset.
                this.m_lblControlIsLostOrUnexpected.SendToBack();
            }
        }

        private void OnDockPanelPanelResize(object sender, EventArgs e)
        {
            // Centres the label in the dock panel; a width of 607 and a label of 389 give a left
            // of 109.
            this.m_lblControlIsLostOrUnexpected.Left = (this.TabLayout.Width - this.m_lblControlIsLostOrUnexpected.Width) / 2;
            this.m_lblControlIsLostOrUnexpected.Top  = (TabLayout.Height - this.m_lblControlIsLostOrUnexpected.Height) / 2;
        }

        private void OnLabelLayoutTabLoad(object sender, EventArgs e)
        {
            // Subscribers are told first, then the bar's mouse events are hooked.
            ControlLoaded?.Invoke(this, e);

            // GetBarControl can return null, in which case no drag or right-click handling is
            // hooked.
            CustomBarControl bar = m_barMultiLayout.GetBarControl();
            if (bar != null)
            {
                bar.MouseUp   += OnMouseUp;
                bar.MouseMove += OnMouseMove;
                bar.MouseDown += OnLabelLayoutTabMouseDown;
            }
        }

        /// <summary>
        /// Shared by the trailing button and the add entry in its dropdown menu.
        /// </summary>
        private void OnButtonItemClick(object sender, ItemClickEventArgs e)
        {
            // In read-only mode neither the menu nor the add request goes out.
            if (this.m_isReadOnly == true)
                return;
            // With visible tabs the trailing button opens its menu; the add request below only
            // goes out when there are none, or when the menu entry is clicked.
            if (e.Item == this.m_btnPopupMenu && !this.GetSortedLayoutIds().IsNullOrEmpty() && !e.Item.Links.IsNullOrEmpty())
            {
                (e.Item.Links[0] as BarButtonItemLink).ShowPopup();
                return;
            }

            // Guid.Empty is passed to the veto because no tab exists yet.
            if (!CanContinue(Guid.Empty))
                return;
            if (this.OnLayoutAdded != null)
                this.OnLayoutAdded(this, new EventArgsThreeParameters<Guid, string, string>(Guid.Empty, null, null));
        }

        private void OnWarningButtonClicked(object sender, ItemClickEventArgs e)
        {
            // Raised without arguments; the control does nothing else on a warning click.
            if (this.OnWarningClicked != null)
                this.OnWarningClicked(this, EventArgs.Empty);
        }

        private void OnLabelLayoutTabCustomDraw(object sender, BarItemCustomDrawEventArgs e)
        {
            // Items without link info fall back to default drawing since Handled stays false.
            if (e.LinkInfo == null)
                return;

            // Menu entries keep their default drawing; only links on the bar are drawn here.
            if (e.LinkInfo.IsLinkInMenu)
                return;
            if (e.LinkInfo.Link != null)
                if (e.LinkInfo.Link.Item is LayoutTab layoutTab)
                {
                    // Tabs draw themselves with the shared accent pen; other items get the default
                    // parts below.
                    layoutTab.DrawLayoutTab(e.Cache, e.Bounds, e.State, m_accentPen);
                    if (layoutTab.Selected)
                    {
                        // The selected tab's bounds are kept so the accent line drawn along the
                        // top of the bar can be broken above it, joining the tab to the content.
                        this.m_selectedBounds            = e.Bounds;
                        this.m_selectedBackColor = ThemeHelper.CurrentThemeAltBackColor;
                    }
                }
                else
                {
                    e.DrawBackground();
                    e.DrawBorder();
                    e.DrawGlyph();
                    e.DrawText();
                    e.DrawArrow();
                    e.DrawCheckBox();
                }
            else
            {
                e.DrawBackground();
                e.DrawBorder();
                e.DrawGlyph();
                e.DrawText();
                e.DrawArrow();
                e.DrawCheckBox();
            }

            float midHeigth = this.m_accentPen.Width / 2.0f;
            // The accent line is drawn on every item draw, at half the pen width so the whole
            // stroke stays inside the top edge.
            e.Graphics.DrawLine(this.m_accentPen, 0f, midHeigth, Width, midHeigth);
            // A Top of 0 means the selected tab is on the first row of the multi-line bar, right
            // under the accent line.
            if (!this.m_selectedBounds.IsEmpty && this.m_selectedBounds.Top == 0)
            {
                // The gap starts one pixel left of the tab but never before X 1; for a tab at Left
                // 50 it spans from 49 to the tab's right edge, one pen width high.
                var l         = Math.Max(this.m_selectedBounds.Left - 1, 1);
                var lineWidth = this.m_accentPen.Width;
                var mode            = e.Graphics.SmoothingMode;
                // Anti-aliasing is off while filling the gap so its edges stay crisp, and the
                // previous mode is restored afterwards.
                e.Graphics.SmoothingMode = SmoothingMode.None;
                e.Graphics.FillRectangle(new SolidBrush(this.m_selectedBackColor), l, 0, this.m_selectedBounds.Right - l, lineWidth);
                e.Graphics.SmoothingMode = mode;
            }

            // Marks the item as drawn so the default painting does not run over it.
            e.Handled = true;
        }

        /// <summary>
        /// The timer raises Elapsed on a pool thread, so the colour change goes to the UI thread
        /// through BeginInvoke.
        /// </summary>
        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            // Ticks after the warning was hidden do nothing, since the timer only stops on the
            // next visibility change.
            if (m_miPopup.Visibility == BarItemVisibility.Always)
            {
                var updater = new MethodInvoker(ToggleWarningColor);
                BeginInvoke(updater);
            }
        }

        private void OnLabelLayoutTabMouseDown(object sender, MouseEventArgs e)
        {
            // Only right clicks on the bar are handled here; left presses come through the item
            // press handler.
            if (e.Button == MouseButtons.Right)
            {
                // A second right click while a context tab is set only clears it, so the next
                // right click opens the menu again.
                if (this.m_contextLayout == null)
                {
                    var bar    = sender as CustomBarControl;
                    var point  = e.Location;
                    // Hit-tests the bar at the click point; clicks on empty bar areas find no
                    // link.
                    var result = bar.ViewInfo.GetLinkViewInfoByPoint(point, true);
                    if (result != null)
                    {
                        LayoutTab newItem = result.Link.Item as LayoutTab;
                        // Right clicks on the warning or trailing button are not tabs and open
                        // nothing.
                        if (newItem != null)
                        {
                            // The tab is looked up again by id so the context tab is the
                            // registered instance.
                            this.m_contextLayout = this.m_layouts[newItem.LayoutId];
                            // The scope keeps the colour pickers' change handlers from reporting a
                            // colour change while they are loaded with the tab's current colours.
                            using (ScopeManager.Instance.GetScope(GuiScopeId))
                            {
                                m_cpeLayoutBColor.EditValue = this.m_contextLayout.BackColor;
                                m_cpeLayoutFColor.EditValue = this.m_contextLayout.ForeColor;
                            }

                            // The tab opens the shared context menu itself.
                            this.m_contextLayout?.ShowLayoutContextualMenu(m_popMenu);
                        }
                    }
                }
                else
                {
                    this.m_contextLayout = null;
                }
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only a pressed tab with the left button down can start a drag.
            if (this.m_draggedLayout is null)
                return;
            if (e.Button != MouseButtons.Left)
                return;
            if (this.m_dragStartPosition is null)
                return;
                // Both positions are in screen coordinates, and only horizontal movement beyond
                // the system drag width starts a drag.
                var distance = Control.MousePosition;
                if (Math.Abs(distance.X - this.m_dragStartPosition.Value.X) > SystemInformation.DragSize.Width)
                {
                    this.m_isDragging = true;
                    // e.Location is in bar control coordinates, matching the link bounds the
                    // placeholder search uses.
                    ShowDropPlaceHolder(e.Location);
                    Cursor.Current = Cursors.Hand;
                }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Without a started drag the release changes nothing.
            if (this.m_isDragging && this.m_draggedLayout != null)
            {
                Point point = e.Location;
                // The drop position is taken from the release point.
                OnMivoveTab(point);
                Cursor.Current = Cursors.Default;
                this.m_draggedLayout       = null;
                this.m_isDragging = false;
                this.m_dragStartPosition       = null;
            }
        }

        private void OnLabelLayoutTabMouseDown(object sender, ItemClickEventArgs e)
        {
            // The item is cast directly, so this handler is only hooked on LayoutTab items.
            LayoutTab layout = (LayoutTab) e.Item;
            // Hidden tabs listed in the popup menu cannot start a drag.
            if (!layout.IsVisible)
                return;
            // Pressing a tab only arms a possible drag; OnMouseMove decides whether it becomes
            // one.
            this.m_draggedLayout = this.m_layouts[layout.LayoutId];
            this.m_dragStartPosition = Control.MousePosition;
        }

        private void OnLayoutTabItemPress(object sender, EventArgs e)
        {
            // Senders that are not LayoutTab are ignored.
            LayoutTab lt = sender as LayoutTab ;
            if (lt != null)
            {
                // Clicking a hidden tab in the popup menu shows it again rather than selecting it.
                if (lt.IsVisible)
                    OnLayoutClick(lt);
                else
                    ShowLayout(lt.LayoutId);
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Without a context tab there is nothing to rename.
            if (this.m_contextLayout != null)
                RaiseLayoutRenamed();
        }

        private void OnLayoutTextLeft(object sender, EventArgs e)
        {
            // Leaving the editor reports the current text, like a value change does.
            if (this.m_contextLayout != null)
                RaiseLayoutRenamed();
        }

        private void OnPopupMenuPopping(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool group = true;
            // The menu is rebuilt on every opening so it matches the current tabs.
            this.m_popupMenu.ClearLinks();
            this.m_popupMenu.AddItem(this.m_btnDupliquer);
            // Tabs are listed by display name after the add entry, with a separator before the
            // first one.
            foreach (Guid p in this.m_layouts.Values.OrderBy(a => a.DisplayName).Select(a => a.LayoutId))
            {
                this.m_popupMenu.AddItem(this.m_layouts[p]).BeginGroup = group;
                group                                                      = false;
            }
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            // Changes made while the control holds its scope, such as loading a tab's colours in
            // the right-click handler, are not reported.
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                BarEditItem editItem = sender as BarEditItem;
                if (editItem != null)
                {
                    if (editItem == this.m_cpeLayoutBColor && this.m_contextLayout != null)
                    {
                        // The picker's value is cast straight to Color.
                        Color newColor = (Color) this.m_cpeLayoutBColor.EditValue;
                        // The tab's background is set through the dictionary entry for the context
                        // tab.
                        this.m_layouts[this.m_contextLayout.LayoutId].BackColor = newColor;
                        if (OnColorChanged != null)
                            OnColorChanged(this,
                                           new EventArgsThreeParameters<Guid, Color, Color>(this.m_contextLayout.LayoutId, newColor, this.m_contextLayout.ForeColor));
                    }
                }
            }
        }

        private void OnDeleteTabItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem item = e.Item as BarButtonItem;
            if (item != null)
            {
                if (item == this.m_btnBack && this.m_contextLayout != null)
                {
                    // The presenter is asked here, and DeleteLayout asks it again before deleting.
                    if (!CanContinue(this.m_contextLayout.LayoutId))
                        return;
                    // With demand true the shared-tab check and the confirmation box apply.
                    DeleteLayout(this.m_contextLayout.LayoutId, true);
                }
            }
        }

        private void OnCloneItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem item = e.Item as BarButtonItem;
            if (item != null)
            {
                if (item == this.m_btnDuplicate && this.m_contextLayout != null)
                {
                    // Duplication is left to the presenter through OnDuplicateLayoutAsked.
                    AskDuplicateLayout(this.m_contextLayout.LayoutId);
                }
            }
        }

        private void OnhideTabItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem item = e.Item as BarButtonItem;
            if (item != null)
            {
                if (item == this.m_btnSelectedToAllLayout && this.m_contextLayout != null)
                {
                    if (!CanContinue(this.m_contextLayout.LayoutId))
                        return;
                    // With demand true the user confirms before the tab is hidden.
                    HideLayout(this.m_contextLayout.LayoutId, true);
                }
            }
        }

        private void OnRenameTabItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem item = e.Item as BarButtonItem;
            // Renaming swaps the tab link for an inline text editor at the same position;
            // m_isRenaming keeps the menu close-up from clearing the context tab meanwhile.
            if (item != null && item == this.m_btnSeparate && this.m_contextLayout != null && !this.m_contextLayout.Links.IsNullOrEmpty())
            {
                this.m_isRenaming = true;
                // The position is kept so RenameLayout can put the tab back in the same place.
                this.m_renameIndex = this.m_barMultiLayout.ItemLinks.IndexOf(this.m_contextLayout.Links[0]);
                this.m_barMultiLayout.BeginUpdate();
                this.m_barMultiLayout.ItemLinks.RemoveAt(this.m_renameIndex);
                // Insert returns the new editor link, which is later asked to open its editor.
                BarItemLink editLink = this.m_barMultiLayout.ItemLinks.Insert(this.m_renameIndex, this.m_renameEditItem);
                this.m_barMultiLayout.EndUpdate();
                // The editor is opened after a short delay and back on the UI thread, once the bar
                // has finished rebuilding its links.
                Task.Delay(10).ContinueWith(t => BeginInvoke(new MethodInvoker(() => (editLink as BarEditItemLink)?.ShowEditor())));
            }
        }

        private void OnCloneButtonClick(object sender, EventArgs e)
        {
            // Colours loaded into the picker under the control's own scope are not reported.
            if (ScopeManager.Instance.HasScope(GuiScopeId))
                return;
            BarEditItem editItem = sender as BarEditItem;
            if (editItem != null)
            {
                if (editItem == this.m_cpeLayoutFColor && this.m_contextLayout != null)
                {
                    Color newColor = (Color) this.m_cpeLayoutFColor.EditValue;
                    // Only the text colour changes; the event carries the current background with
                    // it.
                    this.m_layouts[this.m_contextLayout.LayoutId].ForeColor = newColor;
                    if (OnColorChanged != null)
                        OnColorChanged(this,
                                       new EventArgsThreeParameters<Guid, Color, Color>(this.m_contextLayout.LayoutId, this.m_contextLayout.BackColor, newColor));
                }
            }
        }

        private void OnDelItemClick(object sender, ItemClickEventArgs e)
        {
            // Reset is ignored while the control holds its own scope.
            if (ScopeManager.Instance.HasScope(GuiScopeId))
                return;
            BarButtonItem item = e.Item as BarButtonItem;
            if (item != null)
            {
                if (item == this.m_btnPopResetColor && this.m_contextLayout != null)
                {
                    // Both colours return to Color.Empty and the presenter receives Color.Empty
                    // for both.
                    this.m_layouts[this.m_contextLayout.LayoutId].ForeColor = Color.Empty;
                    this.m_layouts[this.m_contextLayout.LayoutId].BackColor = Color.Empty;

                    if (OnColorChanged != null)
                        OnColorChanged(this, new EventArgsThreeParameters<Guid, Color, Color>(this.m_contextLayout.LayoutId, Color.Empty, Color.Empty));
                }
            }
        }

        private void OnBarLabelLayoutTabButtonPoping(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Menus for read-only tabs are cancelled before they open.
            if (this.m_contextLayout != null && this.m_contextLayout.IsReadOnly)
            {
                // Cancelling keeps the menu closed, so no command can target a read-only tab.
                e.Cancel = true;
            }
        }

        private void OnBarLabelLayoutTabCloseUp(object sender, EventArgs e)
        {
            // During a rename the context tab must survive the menu closing, since RenameLayout
            // uses it later.
            if (!this.m_isRenaming)
                this.m_contextLayout = null;
        }

        #endregion
        #region Code généré par le Concepteur de composants


        private System.ComponentModel.IContainer components = null;
        private DockPanel m_dockPanel;
        private Panel m_pnlFondLayoutTab;
        private DevExpress.XtraEditors.LabelControl m_lblControlIsLostOrUnexpected;
        private BarManager m_barManager;
        /// <summary>
        /// The tab bar itself, docked at the bottom and used as the manager's main menu.
        /// </summary>
        private Bar m_barMultiLayout;
        private BarDockControl m_dockAtom;
        private ThemedBarDockControl m_dockControl1;
        private BarDockControl m_dockControl2;
        private BarDockControl m_dockControl3;
        private BarButtonItem m_btnPopupMenu;
        private BarButtonItem m_miPopup;
        private BarButtonItem m_btnSeparate;
        private BarButtonItem m_btnSelectedToAllLayout;
        private BarEditItem m_cpeLayoutBColor;
        private RepositoryItemColorPickEdit m_cpColorPickEdit;
        private BarEditItem m_cpeLayoutFColor;
        private RepositoryItemColorPickEdit m_cpChange;
        private PopupMenu m_popMenu;
        private BarSubItem m_popMenuLayoutColor;
        private BarButtonItem m_btnPopResetColor;
        private BarButtonItem m_btnBack;
        private BarButtonItem m_btnDuplicate;
        private BarButtonItem m_btnDupliquer;
        private PopupMenu m_popupMenu;
        /// <summary>
        /// Shown during a drag as the drop placeholder between tabs.
        /// </summary>
        private BarStaticItem m_StaticItemSpacer;

        /// <summary>
        /// Sets up the bar with links in the order warning button, spacer, trailing button, which
        /// the index rules in AddLayout rely on for the first and last positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.m_pnlFondLayoutTab = new System.Windows.Forms.Panel();
            this.m_lblControlIsLostOrUnexpected = new DevExpress.XtraEditors.LabelControl();
            this.m_barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.m_barMultiLayout = new DevExpress.XtraBars.Bar();
            this.m_miPopup = new DevExpress.XtraBars.BarButtonItem();
            this.m_StaticItemSpacer = new DevExpress.XtraBars.BarStaticItem();
            this.m_btnPopupMenu = new DevExpress.XtraBars.BarButtonItem();
            this.m_popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.m_btnDupliquer = new DevExpress.XtraBars.BarButtonItem();
            this.m_dockAtom = new DevExpress.XtraBars.BarDockControl();
            this.m_dockControl1 = new ThemedBarDockControl();
            this.m_dockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.m_dockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.m_btnSeparate = new DevExpress.XtraBars.BarButtonItem();
            this.m_btnSelectedToAllLayout = new DevExpress.XtraBars.BarButtonItem();
            this.m_cpeLayoutBColor = new DevExpress.XtraBars.BarEditItem();
            this.m_cpColorPickEdit = new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit();
            this.m_cpeLayoutFColor = new DevExpress.XtraBars.BarEditItem();
            this.m_cpChange = new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit();
            this.m_popMenuLayoutColor = new DevExpress.XtraBars.BarSubItem();
            this.m_btnPopResetColor = new DevExpress.XtraBars.BarButtonItem();
            this.m_btnBack = new DevExpress.XtraBars.BarButtonItem();
            this.m_btnDuplicate = new DevExpress.XtraBars.BarButtonItem();
            this.m_popMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.m_pnlFondLayoutTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpColorPickEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // m_dockPanel
            // 
            this.m_dockPanel.DefaultFloatWindowSize = new System.Drawing.Size(600, 600);
            this.m_dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.m_dockPanel.Location = new System.Drawing.Point(0, 0);
            this.m_dockPanel.Name = "m_dockPanel";
            this.m_dockPanel.Size = new System.Drawing.Size(607, 203);
            this.m_dockPanel.TabIndex = 1;
            this.m_dockPanel.ContentAdded += OnDockPanelContentsChanged;
            this.m_dockPanel.ContentRemoved += OnDockPanelContentsChanged;
            this.m_dockPanel.Resize += OnDockPanelPanelResize;
            // 
            // m_pnlFondLayoutTab
            // 
            this.m_pnlFondLayoutTab.Controls.Add(this.m_lblControlIsLostOrUnexpected);
            this.m_pnlFondLayoutTab.Controls.Add(this.m_dockPanel);
            this.m_pnlFondLayoutTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlFondLayoutTab.Location = new System.Drawing.Point(0, 0);
            this.m_pnlFondLayoutTab.Margin = new System.Windows.Forms.Padding(0);
            this.m_pnlFondLayoutTab.Name = "m_pnlFondLayoutTab";
            this.m_pnlFondLayoutTab.Size = new System.Drawing.Size(607, 203);
            this.m_pnlFondLayoutTab.TabIndex = 3;
            // 
            // m_lblControlIsLostOrUnexpected
            // 
            this.m_lblControlIsLostOrUnexpected.Appearance.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblControlIsLostOrUnexpected.Appearance.ForeColor = System.Drawing.Color.DarkGray;
            this.m_lblControlIsLostOrUnexpected.Appearance.Options.UseFont = true;
            this.m_lblControlIsLostOrUnexpected.Appearance.Options.UseForeColor = true;
            this.m_lblControlIsLostOrUnexpected.Location = new System.Drawing.Point(42, 41);
            this.m_lblControlIsLostOrUnexpected.Name = "m_lblSeSomethingWentWrong";
            this.m_lblControlIsLostOrUnexpected.Size = new System.Drawing.Size(389, 25);
            this.m_lblControlIsLostOrUnexpected.TabIndex = 2;
            this.m_lblControlIsLostOrUnexpected.Text = "Something has gone wrong, try to restart the App.";
            // 
            // m_barManager
            // 
            this.m_barManager.AllowCustomization = false;
            this.m_barManager.AllowQuickCustomization = false;
            this.m_barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_barMultiLayout});
            this.m_barManager.DockControls.Add(this.m_dockAtom);
            this.m_barManager.DockControls.Add(this.m_dockControl1);
            this.m_barManager.DockControls.Add(this.m_dockControl2);
            this.m_barManager.DockControls.Add(this.m_dockControl3);
            this.m_barManager.Form = this;
            this.m_barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_btnPopupMenu,
            this.m_miPopup,
            this.m_btnSeparate,
            this.m_btnSelectedToAllLayout,
            this.m_cpeLayoutBColor,
            this.m_cpeLayoutFColor,
            this.m_popMenuLayoutColor,
            this.m_btnPopResetColor,
            this.m_btnBack,
            this.m_btnDuplicate,
            this.m_btnDupliquer,
            this.m_StaticItemSpacer});
            this.m_barManager.MainMenu = this.m_barMultiLayout;
            this.m_barManager.MaxItemId = 20;
            this.m_barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_cpColorPickEdit,
            this.m_cpChange});
            // 
            // m_barMultiLayout
            // 
            this.m_barMultiLayout.BarName = "Tools";
            this.m_barMultiLayout.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.m_barMultiLayout.DockCol = 0;
            this.m_barMultiLayout.DockRow = 0;
            this.m_barMultiLayout.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.m_barMultiLayout.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.m_miPopup),
                new DevExpress.XtraBars.LinkPersistInfo(this.m_StaticItemSpacer, true),
                new DevExpress.XtraBars.LinkPersistInfo(this.m_btnPopupMenu)});
            this.m_barMultiLayout.OptionsBar.AllowQuickCustomization = false;
            this.m_barMultiLayout.OptionsBar.DisableClose = true;
            this.m_barMultiLayout.OptionsBar.DisableCustomization = true;
            this.m_barMultiLayout.OptionsBar.DrawBorder = false;
            this.m_barMultiLayout.OptionsBar.DrawDragBorder = false;
            this.m_barMultiLayout.OptionsBar.MultiLine = true;
            this.m_barMultiLayout.OptionsBar.UseWholeRow = true;
            this.m_barMultiLayout.OptionsBar.AutoPopupMode = DevExpress.XtraBars.BarAutoPopupMode.OnlyMenu;
            // 
            // m_miPopup
            // 
            this.m_miPopup.Caption = "You must reset at least 2 layout";
            this.m_miPopup.Id = 2;
            this.m_miPopup.ImageOptions.SvgImage = global::MultiLayoutImages.WarningIcon();
            this.m_miPopup.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_miPopup.Name = "m_miPopup";
            this.m_miPopup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnWarningButtonClicked);
            // 
            // m_StaticItemSpacer
            // 
            this.m_StaticItemSpacer.Caption = "Spacer";
            this.m_StaticItemSpacer.ContentHorizontalAlignment = DevExpress.XtraBars.BarItemContentAlignment.Far;
            this.m_StaticItemSpacer.Id = 19;
            this.m_StaticItemSpacer.Name = "m_StaticItemSpacer";
            this.m_StaticItemSpacer.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // m_btnPopupMenu
            // 
            this.m_btnPopupMenu.ActAsDropDown = true;
            this.m_btnPopupMenu.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.m_btnPopupMenu.Caption = "Reset a layout";
            this.m_btnPopupMenu.DropDownControl = this.m_popupMenu;
            this.m_btnPopupMenu.Id = 0;
            this.m_btnPopupMenu.ImageOptions.SvgImage = global::MultiLayoutImages.AddIcon();
            this.m_btnPopupMenu.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_btnPopupMenu.Name = "m_btnPopupMenu";
            this.m_btnPopupMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnButtonItemClick);
            // 
            // m_popupMenu
            // 
            this.m_popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnDupliquer, true)});
            this.m_popupMenu.Manager = this.m_barManager;
            this.m_popupMenu.Name = "m_popupMenu";
            this.m_popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(OnPopupMenuPopping);
            // 
            // m_btnDupliquer
            // 
            this.m_btnDupliquer.Caption = "Reset a layout";
            this.m_btnDupliquer.Id = 18;
            this.m_btnDupliquer.Name = "m_btnLayoutDupliquer";
            this.m_btnDupliquer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnButtonItemClick);
            // 
            // m_dockAtom
            // 
            this.m_dockAtom.CausesValidation = false;
            this.m_dockAtom.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_dockAtom.Location = new System.Drawing.Point(0, 0);
            this.m_dockAtom.Manager = this.m_barManager;
            this.m_dockAtom.Size = new System.Drawing.Size(607, 0);
            // 
            // m_dockControl1
            // 
            this.m_dockControl1.Appearance.Options.UseBackColor = true;
            this.m_dockControl1.CausesValidation = false;
            this.m_dockControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_dockControl1.Location = new System.Drawing.Point(0, 203);
            this.m_dockControl1.Manager = this.m_barManager;
            this.m_dockControl1.Size = new System.Drawing.Size(607, 39);
            // 
            // m_dockControl2
            // 
            this.m_dockControl2.CausesValidation = false;
            this.m_dockControl2.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_dockControl2.Location = new System.Drawing.Point(0, 0);
            this.m_dockControl2.Manager = this.m_barManager;
            this.m_dockControl2.Size = new System.Drawing.Size(0, 203);
            // 
            // m_dockControl3
            // 
            this.m_dockControl3.CausesValidation = false;
            this.m_dockControl3.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_dockControl3.Location = new System.Drawing.Point(607, 0);
            this.m_dockControl3.Manager = this.m_barManager;
            this.m_dockControl3.Size = new System.Drawing.Size(0, 203);
            // 
            // m_btnSeparate
            // 
            this.m_btnSeparate.Caption = "Hide layout";
            this.m_btnSeparate.Id = 7;
            this.m_btnSeparate.ImageOptions.SvgImage = global::MultiLayoutImages.RenameIcon();
            this.m_btnSeparate.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_btnSeparate.Name = "m_btnLayoutSeparate";
            this.m_btnSeparate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnRenameTabItemClick);
            // 
            // m_btnSelectedToAllLayout
            // 
            this.m_btnSelectedToAllLayout.Caption = "Reset all tabs";
            this.m_btnSelectedToAllLayout.Id = 8;
            this.m_btnSelectedToAllLayout.ImageOptions.SvgImage = global::MultiLayoutImages.HideIcon();
            this.m_btnSelectedToAllLayout.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_btnSelectedToAllLayout.Name = "m_btnLayoutSelectedToAllLayout";
            this.m_btnSelectedToAllLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnhideTabItemClick);
            // 
            // m_cpeLayoutBColor
            // 
            this.m_cpeLayoutBColor.Caption = "Background Color";
            this.m_cpeLayoutBColor.Edit = this.m_cpColorPickEdit;
            this.m_cpeLayoutBColor.Id = 11;
            this.m_cpeLayoutBColor.Name = "m_cpeLayoutBColor";
            this.m_cpeLayoutBColor.EditValueChanged += new System.EventHandler(OnItemChanged);
            // 
            // m_cpColorPickEdit
            // 
            this.m_cpColorPickEdit.AutoHeight = false;
            this.m_cpColorPickEdit.AutomaticColor = System.Drawing.Color.Black;
            this.m_cpColorPickEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cpColorPickEdit.Name = "m_cpColorPickEdit";
            this.m_cpColorPickEdit.NullColor = System.Drawing.Color.Empty;
            // 
            // m_cpeLayoutFColor
            // 
            this.m_cpeLayoutFColor.Caption = "Text Color";
            this.m_cpeLayoutFColor.Edit = this.m_cpChange;
            this.m_cpeLayoutFColor.Id = 12;
            this.m_cpeLayoutFColor.Name = "m_cpeLayoutFColor";
            this.m_cpeLayoutFColor.EditValueChanged += new System.EventHandler(OnCloneButtonClick);
            // 
            // m_cpChange
            // 
            this.m_cpChange.AutoHeight = false;
            this.m_cpChange.AutomaticColor = System.Drawing.Color.Black;
            this.m_cpChange.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cpChange.Name = "m_cpChange";
            this.m_cpChange.NullColor = System.Drawing.Color.Empty;
            // 
            // m_popMenuLayoutColor
            // 
            this.m_popMenuLayoutColor.Caption = "Colors";
            this.m_popMenuLayoutColor.Id = 13;
            this.m_popMenuLayoutColor.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_cpeLayoutBColor),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_cpeLayoutFColor),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnPopResetColor)});
            this.m_popMenuLayoutColor.Name = "m_popMenuLayoutColor";
            // 
            // m_btnPopResetColor
            // 
            this.m_btnPopResetColor.Caption = "Reset";
            this.m_btnPopResetColor.Id = 14;
            this.m_btnPopResetColor.Name = "m_btnPopResetColor";
            this.m_btnPopResetColor.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnDelItemClick);
            // 
            // m_btnBack
            // 
            this.m_btnBack.Caption = "Reset a layout";
            this.m_btnBack.Id = 15;
            this.m_btnBack.ImageOptions.SvgImage = global::MultiLayoutImages.DeleteIcon();
            this.m_btnBack.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_btnBack.Name = "m_btnBack";
            this.m_btnBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnDeleteTabItemClick);
            // 
            // m_btnDuplicate
            // 
            this.m_btnDuplicate.Caption = "Duplicate";
            this.m_btnDuplicate.Id = 16;
            this.m_btnDuplicate.ImageOptions.SvgImage = global::MultiLayoutImages.DuplicateIcon();
            this.m_btnDuplicate.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
            this.m_btnDuplicate.Name = "m_btnDuplicate";
            this.m_btnDuplicate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnCloneItemClick);
            // 
            // m_popMenu
            // 
            this.m_popMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnSeparate),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnDuplicate),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnSelectedToAllLayout),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_popMenuLayoutColor)});
            this.m_popMenu.Manager = this.m_barManager;
            this.m_popMenu.Name = "m_popMenu";
            this.m_popMenu.CloseUp += new System.EventHandler(OnBarLabelLayoutTabCloseUp);
            this.m_popMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(OnBarLabelLayoutTabButtonPoping);
            // 
            // LabelLayoutTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_pnlFondLayoutTab);
            this.Controls.Add(this.m_dockControl2);
            this.Controls.Add(this.m_dockControl3);
            this.Controls.Add(this.m_dockControl1);
            this.Controls.Add(this.m_dockAtom);
            this.Name = "LabelLayoutTab";
            this.Size = new System.Drawing.Size(607, 242);
            this.m_pnlFondLayoutTab.ResumeLayout(false);
            this.m_pnlFondLayoutTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpColorPickEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_popMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void ILayoutControl.SuspendLayout()
        {
            // The interface's layout calls go straight to the base control.
            base.SuspendLayout();
        }

        void ILayoutControl.ResumeLayout()
        {
            // Matches the explicit SuspendLayout above; the two calls are expected to be paired.
            base.ResumeLayout();
        }

        #endregion

        /// <summary>
        /// Applied to each context menu link whenever read-only or load state changes.
        /// </summary>
        private void UpdateItemEnabled(DevExpress.XtraBars.BarItemLink obj)
        {
            // Menu items are enabled only when the control is editable and layout loading has
            // completed.
            obj.Item.Enabled = !m_isReadOnly && !m_isLayoutLoadIncomplete;
        }
        /// <summary>
        /// Runs on the UI thread through the timer's BeginInvoke; any other starting colour turns
        /// into the attention colour on the first tick.
        /// </summary>
        private void ToggleWarningColor()
        {
            // Each tick swaps between the attention and border colours, which makes the warning
            // button blink every 500 ms.
            this.m_miPopup.ItemAppearance.Normal.BackColor = m_miPopup.ItemAppearance.Normal.BackColor == Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeAttentionColor ? Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeBorderColor:Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeAttentionColor;
        }
    }
}
