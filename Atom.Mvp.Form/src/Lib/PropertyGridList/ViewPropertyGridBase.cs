/*
 * A generic form that lists items in a tree list on the left and edits the selected objects in a
 * property grid on the right, passing each user action on to its Presenter. SetListItem loads and
 * sorts the list inside a GUI scope, and while that scope is open the selection and value-change
 * handlers do not notify the presenter. Instead, the load restores a selection and reports once.
 * Public setters that touch controls marshal their work through InvokeMethode or
 * InvokeMethodeAsync. Toolbar buttons, both the built-in ones and any added at run time, are kept
 * in one list so that edit mode can disable them all at once. Per-property editors are adjusted
 * from attributes through a handler table and from image-typed rows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using Atom.Mvp.Form.Lib.PropertyGridList.AttributeHandlers;
using DevExpress.Utils;
using DevExpress.Utils.DragDrop;
using DevExpress.Utils.Layout;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using ImageEditor = DevExpress.XtraEditors.ImageEditor;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using Atom.Core;
using Atom.Core.Attributes;
using Atom.Core.Editors;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Languages;

namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    public partial class ViewPropertyGridBase<TListItem> : ViewPropertyGridListBaseDesign<TListItem>,
        IViewPropertyGridBase<TListItem>
        where TListItem : CoupleGuidText
    {
        #region Private Field

        /// <summary>
        /// True only while the SetListItem delegate runs, from before the data source swap until
        /// its finally block.
        /// </summary>
        private bool _isLoadingList;
        /// <summary>
        /// Starts with Add, Delete and Duplicate, and also receives every button added through
        /// AddMainMenuButton. EnableEditMode toggles all of them together.
        /// </summary>
        private readonly List<BarItem> _otherButtons = new List<BarItem>();
        private readonly PropertySorter _propertySorter = new PropertySorter();
        /// <summary>
        /// One-shot flag: the next added menu button starts a new group, and then the flag is
        /// cleared.
        /// </summary>
        private bool _hasMainMenuSeparator;
        private bool _multiDelete;
        private bool _multiEdit;
        /// <summary>
        /// Mirrors the focused node and is updated even while loading. SelectedItems falls back to
        /// it when multi-select is off.
        /// </summary>
        private TListItem _selectedItem;
        private bool _disableFocusedChangedWhenDataHasPendingChanges;
        private bool _disableItemSort;

        /// <summary>
        /// Keyed by the exact attribute type, so a subclass of a registered attribute finds no
        /// handler.
        /// </summary>
        private Dictionary<Type, IRepositoryItemAttributeHandler> _attributeHandlers = new()
        {
            { typeof(TimeSpanDisplayFormatAttribute), new TimeSpanDisplayAttributeHandler() }
        };
        private List<RowStyleCondition> _rowStyles = new();
        #endregion

        #region Constructors

        public ViewPropertyGridBase()
        {
            // Designer controls must exist before the built-in buttons are collected and the extra
            // grid and list handlers are attached.
            InitializeComponent();

            _otherButtons.Add(bbtnAdd);
            _otherButtons.Add(bbtnDelete);
            _otherButtons.Add(bbtnDuplicate);

            propertyGrid.DataSourceChanged += PropertyGrid_DataSourceChanged;
            propertyGrid.CustomRecordCellEdit += PropertyGrid_CustomRecordCellEdit;

            // Row colouring from AddRowStyleCondition is applied through this event.
            listBox.NodeCellStyle += ListBox_NodeCellStyle;
            listBox.AllowDrop = true;
            CloseBox = false;
        }
        #endregion

        #region IViewPropertyGridBase<TListItem> Members
        /// <summary>
        /// With multi-select, every selected node's record is returned. Otherwise at most the
        /// focused item is returned, and an empty list means nothing is focused.
        /// </summary>
        public List<TListItem> SelectedItems
        {
            get
            {
                var selectedItems = new List<TListItem>();
                if (MultiSelect)
                {
                    foreach (var node in listBox.Selection)
                    {
                        selectedItems.Add((TListItem)listBox.GetDataRecordByNode(node));
                    }
                }
                else
                {
                    if (_selectedItem != null)
                        selectedItems.Add(_selectedItem);
                }

                return selectedItems;
            }
        }


        /// <summary>
        /// Getter returns an empty list rather than null when the grid has no selected objects.
        /// </summary>
        public List<Object> Items
        {
            get
            {
                return propertyGrid.SelectedObjects == null ? new List<Object>() : propertyGrid.SelectedObjects.ToList();
            }
            set
            {

                // Null clears the grid selection instead of assigning an empty array.
                if (value == null)
                {
                    propertyGrid.ClearSelection();
                }
                else
                {
                    propertyGrid.SelectedObjects = value.Cast<object>().ToArray();
                }

                // The grid rebuilds its rows for new objects, so image editors must be reassigned
                // afterwards.
                UpdateRepositoryItemForImageEdit(propertyGrid.Rows);
            }
        }

        public bool MultiSelect
        {
            get
            {
                return listBox.OptionsSelection.MultiSelect;
            }
            set
            {
                if (value)
                {
                    listBox.OptionsSelection.MultiSelect = true;
                }
                else
                {
                    // Turning multi-select off also turns off multi-delete and multi-edit. Turning
                    // it on leaves both as they were.
                    listBox.OptionsSelection.MultiSelect = false;
                    MultiDelete = false;
                    MultiEdit = false;
                }
            }
        }

        public bool MultiDelete
        {
            get
            {
                return _multiDelete;
            }
            set
            {
                _multiDelete = value;
            }
        }
        public bool MultiEdit
        {
            get
            {
                return _multiEdit;
            }
            set
            {
                _multiEdit = value;
            }
        }
        public bool IsLoadingList
        {
            get
            {
                return _isLoadingList;
            }
        }
        public bool DisableFocusedChangedWhenDataHasPendingChanges
        {
            get
            {
                return _disableFocusedChangedWhenDataHasPendingChanges;
            }
            set
            {
                _disableFocusedChangedWhenDataHasPendingChanges = value;
            }
        }

        public bool DisableItemSort
        {
            get
            {
                return _disableItemSort;
            }
            set
            {
                _disableItemSort = value;
            }
        }

        public bool AllowDragDrop
        {
            get
            {
                return listBox.AllowDrop;
            }
            set
            {
                listBox.AllowDrop = value;
            }
        }

        /// <summary>
        /// Null or invalid conditions are dropped silently. Valid ones are evaluated in the order
        /// they were added.
        /// </summary>
        public void AddRowStyleCondition(RowStyleCondition rowStyleCondition)
        {
            if (rowStyleCondition != null && rowStyleCondition.IsValid)
            {
                _rowStyles.Add(rowStyleCondition);
            }
        }

        public void SetTitle(string title)
        {
            this.Text = title;
        }
        /// <summary>
        /// A null list is ignored entirely. An empty list still loads, then disables Delete and
        /// Duplicate.
        /// </summary>
        public void SetListItem(List<TListItem> items, TListItem itemToSelect, bool cancelAction)
        {
            if (items == null)
                return;

            MethodInvoker inv = delegate
            {
                // The open GuiScopeId scope makes listBox_SelectionChanged,
                // listBox_FocusedNodeChanged and propertyGrid_CellValueChanged skip their
                // presenter calls while the data source is replaced.
                using (ScopeManager.Instance.GetScope(GuiScopeId))
                {
                    _isLoadingList = true;
                    try
                    {
                        // The selection to restore comes from the old nodes on cancel, or from the
                        // presenter otherwise. It must be captured before DataSource is replaced.
                        List<TListItem> currentSelection = null;

                        // if cancelAction is true, we must store the current selection to select it after refreshing the list
                        if (cancelAction)
                        {
                            currentSelection = new List<TListItem>(listBox.Selection.Count);
                            foreach (var node in listBox.Selection)
                            {
                                currentSelection.Add((TListItem)listBox.GetDataRecordByNode(node));
                            }
                        }
                        else // not a cancel action --> get newly added item (if any) to select
                        {
                            currentSelection = this.Presenter.ViewGetUpdatedItem();
                        }

                        if (!DisableItemSort)
                        {
                            // OrderBy builds a new sorted list, so the caller's list is not
                            // reordered. For example, texts "b", "a" are shown as "a", "b".
                            items = items.OrderBy(x => x.Text).ToList();
                        }
                        listBox.DataSource = items;
                        listBox.ExpandAll();

                        // Runs inside the scope, but SelectItem calls ViewItemSelectionChanged
                        // itself, so the presenter hears about the new selection once.
                        SelectItem(itemToSelect, currentSelection);

                    }
                    finally
                    {
                        _isLoadingList = false;

                        // Runs even if loading throws, so the loading flag is cleared and
                        // ViewListLoaded is still reported.
                        if (items.Count == 0)
                        {
                            bbtnDelete.Enabled = false;
                            bbtnDuplicate.Enabled = false;
                        }

                        this.Presenter.ViewListLoaded();
                    }
                }
            };
            InvokeMethodeAsync(inv);
        }

        public void SelectItem(TListItem item)
        {
            MethodInvoker inv = delegate
            {
                SelectItem(item, null);
            };
            InvokeMethodeAsync(inv);
        }



        /// <summary>
        /// While edits are pending, Apply is enabled and all collected toolbar buttons are
        /// disabled. When the flag is set, focus is also locked so the user cannot switch items.
        /// </summary>
        public void EnableEditMode(bool enable)
        {
            btnApply.Enabled = enable;
            if (DisableFocusedChangedWhenDataHasPendingChanges)
            {
                listBox.EnableFocusChange = !enable;
            }
            foreach (BarItem bt in _otherButtons)
            {
                bt.Enabled = !enable;
            }
        }

        public void EnablePropertyGrid(bool enable)
        {
            EnabledControl(propertyGrid, enable);
        }

        public void EnableButtonAdd(bool enable)
        {
            EnabledControl(this.bbtnAdd, enable);
        }

        public void EnableButtonDelete(bool enable)
        {
            EnabledControl(this.bbtnDelete, enable);
        }

        public void EnableButtonDuplicate(bool enable)
        {
            // Duplicate stays disabled whenever the presenter disallows duplicates, whatever the
            // caller passes.
            EnabledControl(this.bbtnDuplicate, enable && Presenter.AllowDuplicate);
        }

        public void EnableCustomPropertySortBasedOnPropertyOrderAttribut(bool enable)
        {
            MethodInvoker inv = delegate
            {
                // Alphabetical is used as the on-marker: propertyGrid_CustomPropertyDescriptors
                // only reorders while this mode is set.
                propertyGrid.OptionsBehavior.PropertySort = enable ? DevExpress.XtraVerticalGrid.PropertySort.Alphabetical : DevExpress.XtraVerticalGrid.PropertySort.NoSort;
                // de/register event if enabled
                propertyGrid.CustomPropertyDescriptors -= propertyGrid_CustomPropertyDescriptors;
                // The handler is always removed first, so repeated calls with true never attach it
                // twice.
                if (enable)
                    propertyGrid.CustomPropertyDescriptors += propertyGrid_CustomPropertyDescriptors;

                propertyGrid.Refresh();
            };
            InvokeMethodeAsync(inv);
        }

        public void SetVisibleButtonDuplicate()
        {
            // Visibility follows AllowDuplicate at the moment of the call, and is not updated
            // later.
            this.bbtnDuplicate.Visibility = (this.Presenter.AllowDuplicate) ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        public void AddMainMenuSeparator()
        {
            // Has no effect until the next AddMainMenuButton call consumes it.
            _hasMainMenuSeparator = true;
        }

        public void AddMainMenuButton(string name, string toolTip, Bitmap imageBitmap, Action action, bool enabled = false, int insertIndex = -1)
        {
            AddMainMenuButtonInternal(name, toolTip, imageBitmap, null, action, enabled, insertIndex);
        }

        public void AddMainMenuButton(string name, string toolTip, SvgImage imageSvg, Action action, bool enabled = false,
            int insertIndex = -1)
        {
            AddMainMenuButtonInternal(name, toolTip, null, imageSvg, action, enabled, insertIndex);
        }
        

        /// <summary>
        /// Only buttons whose Tag holds an Action are affected. Those are the ones added with a
        /// non-null action, so Add, Delete and Duplicate are skipped.
        /// </summary>
        public void EnableAdditionalButtons(bool value)
        {
            foreach (BarItem item in _otherButtons)
            {
                if (item.Tag is Action a)
                {
                    item.Enabled = value;
                }
            }
        }

        public void RefreshProperties()
        {
            MethodInvoker invoker = RefreshPropertiesInternal;
            // Uses InvokeMethode rather than the async variant, and includes the image-editor
            // reassignment.
            InvokeMethode(invoker);
        }

        public void SetPropertyReadonly(string propertyName, bool isReadonly)
        {
            // Null or empty names are ignored. An unknown name is ignored too, because no row is
            // found.
            if (String.IsNullOrEmpty(propertyName))
            {
                return;
            }

            InvokeMethode(delegate
            {
                // Get the GridRow which represents the property.
                BaseRow row = propertyGrid.GetRowByFieldName(propertyName);
                if (row?.Properties != null)
                {
                    // Both flags are set so that the row is shown as read-only and its editor also
                    // refuses input.
                    row.Properties.ReadOnly = isReadonly;
                    row.Properties.AllowEdit = !isReadonly;
                }

            });
        }

        public void SetPropertyHidden(string propertyName, bool isHidden)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                return;
            }

            InvokeMethode(delegate
            {
                // Get the GridRow which represents the property.
                BaseRow row = propertyGrid.GetRowByFieldName(propertyName);
                if (row != null)
                {
                    row.Visible = !isHidden;
                }

            });
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                // The drag handlers are detached before the component container that owns
                // dragDropEventsGrid is disposed.
                if (dragDropEventsGrid != null)
                {
                    dragDropEventsGrid.DragOver -= dragDropEventsGrid_DragOver;
                    dragDropEventsGrid.DragDrop -= dragDropEventsGrid_DragDrop;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Protected Method
        protected override void DisplayReadOnlyView(bool value)
        {
            // Computed before the invoke. The cast assumes DataSource is the List assigned in
            // SetListItem, and a null source counts as having no items.
            bool hasItems = !EnumerableTools.IsNullOrEmpty((List<TListItem>)listBox.DataSource);

            MethodInvoker invoker = delegate
            {
                bbtnAdd.Enabled = !value;
                // if ReadOnlyView is false and there is at least 1 item, buttons Delete and duplicate are enabled
                bbtnDelete.Enabled = !value && hasItems;
                bbtnDuplicate.Enabled = !value && hasItems;
            };
            InvokeMethode(invoker);
        }

        protected void UnSelectAll()
        {
            listBox.Selection.Clear();
            _selectedItem = null;
        }

        /// <summary>
        /// Reads isConfirmed right after ShowConfirmationMessage returns, so the result is true
        /// only if the callback has already run by then. Subclasses can override the prompt.
        /// </summary>
        protected virtual bool AskForDeletionConfirmation()
        {
            bool isConfirmed = false;
            ShowConfirmationMessage(FormMessageResource.FormMessage_DoYouReallyWantToDeleteSelecteObject, (value) =>
            {
                isConfirmed = value;
            });
            return isConfirmed;
        }

        #endregion

        #region Private Method
        private void PropertyGrid_DataSourceChanged(object sender, EventArgs e)
        {
            // Guards against the event firing during teardown or before a presenter is attached.
            if (!this.IsDisposed && this.Presenter != null)
            {
                this.Presenter.ViewSelectedObjectsSourceChanged();
            }
        }

        /// <summary>
        /// Called per grid row. The row's field name is looked up as a public property on the first
        /// selected object's type, and each of its attributes may change the editor.
        /// </summary>
        private void PropertyGrid_CustomRecordCellEdit(object sender, GetCustomRowCellEditEventArgs e)
        {
            if (e.Row.Properties.FieldName != null && propertyGrid.SelectedObject != null)
            {
                PropertyInfo prop = propertyGrid.SelectedObject.GetType().GetProperty(e.Row.Properties.FieldName);
                if (prop != null)
                {
                    var customAttributes = prop.GetCustomAttributes(true);
                    if (customAttributes != null)
                    {
                        foreach (Attribute attr in customAttributes)
                        {
                            // A registered handler receives the current editor and returns the one
                            // to use, which may be a replacement.
                            if (this._attributeHandlers.TryGetValue(attr.GetType(), out var attributeHandler))
                            {
                                e.RepositoryItem = attributeHandler.HandleAttribute(attr, e.RepositoryItem);
                            }

                            if (attr is ImageLimitsAttribute imgLimits)
                            {
                                // Formats ["PNG","Jpg"] give the filter "(*.png,
                                // *.jpg)|*.png;*.jpg". It is set on the shared picture editor, so
                                // it applies to every image row after this one.
                                if (!EnumerableTools.IsNullOrEmpty(imgLimits.AllowedFormats))
                                {
                                    repositoryItemPictureEdit.OpenFileDialogFilter = "(*." + String.Join(", *.", imgLimits.AllowedFormats).ToLower() + ")|*." + String.Join(";*.", imgLimits.AllowedFormats).ToLower();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void bbtnAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Presenter.ViewAddItem();
        }

        private void bbtnDelete_ItemClick(object sender, ItemClickEventArgs e)
        {         
            // Nothing happens, not even a prompt, when no item is selected.
            if (SelectedItems.Count == 0)
                return;


            if (AskForDeletionConfirmation())
            {
                this.Presenter.ViewDeleteItem();
            }            
        }

        private void bbtnDuplicate_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItems.Count == 0)
                return;

            // Unlike delete, the presenter is called from inside the confirmation callback.
            ShowConfirmationMessage(FormMessageResource.FormMessage_DoYouReallyWantToDuplicateSelectedItem, (isConfirmed) =>
            {
                if (isConfirmed)
                {
                    this.Presenter.ViewDuplicateItem();
                }
            });
        }

        /// <summary>
        /// The designer wires this to the OK button: it saves, and closes only if the save
        /// succeeds.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (this.Presenter.ViewSaveItem())
            {
                this.Presenter.CloseView();
            }
        }

        /// <summary>
        /// The designer wires this to the Apply button: it saves and keeps the view open.
        /// </summary>
        private void btnApply_Click2(object sender, EventArgs e)
        {
            this.Presenter.ViewSaveItem();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // With pending changes, Cancel first only discards them and the view stays open. Only
            // a second click with no changes closes it.
            if (this.Presenter.HasChanges)
            {
                this.Presenter.ViewCancelChanges();
            }
            else
            {
                this.Presenter.CloseView();
            }
        }

        private void listBox_SelectionChanged(object sender, EventArgs e)
        {
            // if not loading data
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                this.Presenter.ViewItemSelectionChanged();
            }            
        }

        private void listBox_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Updated before the scope check so that SelectedItems stays correct even during a
            // list load.
            _selectedItem = (e.Node != null) ? (TListItem)listBox.GetDataRecordByNode(e.Node) : default(TListItem);
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                this.Presenter.ViewItemSelectionChanged();
            }

        }

        private void propertyGrid_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            // Edits reported while the view is read-only never reach the presenter.
            if (this.ReadOnlyView)
                return;

            // if not loading data
            if (!ScopeManager.Instance.HasScope(GuiScopeId))
            {
                this.Presenter.ViewPropertyValueChanged();
            }
        }      

        private void bbtnShowSelectItemMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Used by added menu buttons. The action to run travels in the item's Tag.
            if (e.Item?.Tag is Action action)
            {
                action();
            }
        }

        private void btnResetProperties_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Works on the focused grid row. If no row is focused, no descriptor is found and
            // nothing is reset.
            var curRow = propertyGrid.GetPropertyDescriptor(propertyGrid.FocusedRow);
            if (curRow == null)
            {
                return;
            }

            var propName = curRow.Name;
            this.Presenter.ResetSelectedProperty(propName);

            this.RefreshProperties(); // Bezeichnungen rechts auch Updaten
        }

        private void repositoryItemPictureEdit1_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            // Wired to both ParseEditValue and FormatEditValue, so byte arrays are shown as images
            // in both directions. Any other value passes through unchanged.
            if (e.Value is byte[] bytes)
            {
                // The stream stays open because the image reads from it for its whole lifetime.
                var stream = new MemoryStream(bytes);
                e.Value = Image.FromStream(stream);
            }
        }

        private void propertyGrid_ShowingEditor(object sender, CancelEventArgs e)
        {
            var curRow = propertyGrid.GetPropertyDescriptor(propertyGrid.FocusedRow);
            if (curRow == null || curRow.PropertyType.IsSubclassOf(typeof(Image)))
            {
                e.Cancel = true;
            }

        }

        private void propertyGrid_CustomPropertyDescriptors(object sender, CustomPropertyDescriptorsEventArgs e)
        {
            if (propertyGrid.OptionsBehavior.PropertySort == DevExpress.XtraVerticalGrid.PropertySort.Alphabetical)
            {
                // Names are collected in the sorter's order and passed to Sort, which reorders the
                // grid's descriptors by that name sequence. Null descriptors are skipped.
                var props = _propertySorter.GetProperties(e.Context, propertyGrid.SelectedObject, e.Attributes);
                if (props != null)
                {
                    var i = 0;
                    var order = new string[props.Count];
                    foreach (PropertyDescriptor prop in props)
                    {
                        if (prop != null)
                            order[i++] = prop.Name;
                    }
                    e.Properties.Sort(order);
                }
            }
        }



        void dragDropEventsGrid_DragOver(object sender, DragOverEventArgs e)
        {

            // When drag-drop is turned off, every drag over the list is refused. Otherwise the
            // behavior's default handling applies.
            if (!this.AllowDragDrop)
            {
                e.Action = DragDropActions.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks the rows depth-first, including child rows of expanded objects. IsSubclassOf
        /// matches derived types such as Bitmap but not a property declared exactly as Image.
        /// </summary>
        private void UpdateRepositoryItemForImageEdit(VGridRows rows)
        {
            foreach (BaseRow row in rows)
            {
                if (row.Properties.RowType.IsSubclassOf(typeof(Image)))
                {
                    row.Properties.RowEdit = repositoryItemPictureEdit;
                }

                UpdateRepositoryItemForImageEdit(row.ChildRows);
            }
        }

        private void RefreshPropertiesInternal()
        {
            propertyGrid.Refresh();
            UpdateRepositoryItemForImageEdit(propertyGrid.Rows);
        }
        #endregion

        #region Bar Menu
        /// <summary>
        /// Ermöglicht es eigene Buttons innerhalb der Toolbar-Buttons hinzunzufügen.
        /// </summary>
        /// <param name="name">Name der Komponente für den Designer.</param>
        /// <param name="toolTip">Tooltip darauf.</param>
        /// <param name="imageBitmap">Bild von der Bitmap (alternativ muss Bild als SVG-Bitmap übergeben werden).</param>
        /// <param name="imageSvg">Bild als SVG-Bitmap (alternativ muss Bild von der Bitmap übergeben werden).</param>
        /// <param name="action">Aktion beim Klick auf der Button.</param>
        /// <param name="enabled">Flag ob der Button aktiv ist.</param>
        /// <param name="insertIndex">Index ab dem der Button in die Toolbar eingefügt wird (-1 = Ende).</param>
        private void AddMainMenuButtonInternal(string name, string toolTip, Bitmap? imageBitmap, SvgImage? imageSvg, Action action, bool enabled, int insertIndex)
        {
            // Tag carries the click action, which bbtnShowSelectItemMenu_ItemClick and
            // EnableAdditionalButtons both rely on. The toolTip text becomes the caption.
            BarButtonItem button = new BarButtonItem()
            {
                Name = name,
                Tag = action,
                Caption = toolTip,
                Enabled = enabled,
            };
            // Both images may be set. A null action leaves the button without any click handler.
            if (imageBitmap != null)
            {
                button.ImageOptions.Image = imageBitmap;
            }
            if (imageSvg != null)
            {
                button.ImageOptions.SvgImage = imageSvg;
                button.ImageOptions.SvgImageColorizationMode = SvgImageColorizationMode.Full;
            }

            if (action != null)
            {
                button.ItemClick += this.bbtnShowSelectItemMenu_ItemClick;
            }

            // Joining _otherButtons makes EnableEditMode disable this button during edits.
            _otherButtons.Add(button);


            // The separator flag is passed as the link's begin-group setting and then reset, so it
            // applies to one button only.
            LinkPersistInfo lp = new LinkPersistInfo(button, _hasMainMenuSeparator);
            _hasMainMenuSeparator = false;

            // Negative appends. Otherwise the index counts existing links, so with only the
            // built-in links 0 inserts before Add and 3 appends after Duplicate.
            if (insertIndex < 0)
            {
                bar.LinksPersistInfo.Add(lp);
            }
            else
            {
                bar.LinksPersistInfo.Insert(insertIndex, lp);
            }
        }

        #endregion

        #region Private Member

        private void SelectItem(TListItem item, IEnumerable<TListItem>? itemsToSelect)
        {
            listBox.Selection.Clear();
            // Flatten visits nested nodes too, so items under parent nodes can be selected.
            foreach (var node in EnumerableTools.Flatten<TreeListNode>(listBox.Nodes, n => n.Nodes))
            {
                var nodeItem = (TListItem)listBox.GetDataRecordByNode(node);

                // check for item selection
                if (item != null && item.Equals(nodeItem))
                {
                    node.Selected = true;
                    // The break also ends the itemsToSelect scan. For nodes A, B, C with item B
                    // and itemsToSelect {C}, only B ends up selected.
                    break; // only 1 selection allowed here
                }

                // check for itemsToSelect
                if (itemsToSelect != null && itemsToSelect.Contains(nodeItem))
                {
                    node.Selected = true;
                    // no break here. may have more than one node to select
                }
            }

            // normally, only when there is nothing in the listbox, so the count check is not really necessary,
            // but it can be used for some specific case... (never mind)
            if (listBox.Selection.Count == 0)
            {
                // With nothing selected, single-select mode focuses the first node. The grid is
                // still cleared and Delete and Duplicate disabled below.
                if (MultiSelect == false)
                {
                    if (listBox.Nodes.Count > 0)
                    {
                        listBox.FocusedNode = listBox.Nodes[0];
                    }
                }
                propertyGrid.SelectedObjects = null;
                this.EnableButtonDelete(false);
                this.EnableButtonDuplicate(false);
            }
            // Called even though SetListItem runs this inside the GUI scope, so the presenter
            // always sees the final selection.
            this.Presenter.ViewItemSelectionChanged();
        }

        private void ListBox_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {           
            // Does nothing until at least one row style has been registered.
            if(e.Node != null && _rowStyles.Count > 0)
            {
                foreach (var ruleContent in _rowStyles)
                {
                    // Every matching rule is applied in order, so a later match overwrites colours
                    // set by an earlier one.
                    if (ruleContent.IsValid && ruleContent.Condition.Invoke(listBox.GetRow(e.Node.Id)))
                    {
                        if (ruleContent.BackColor != null)
                            e.Appearance.BackColor = ruleContent.BackColor.Value;
                        if (ruleContent.ForeColor != null)
                            e.Appearance.ForeColor = ruleContent.ForeColor.Value;
                    }
                }

                // Focused and selected appearances win over rule colours for the background. The
                // focused one returns early, so it also takes precedence over the selected one.
                if (e.Node.Focused)
                {
                    if (listBox.Appearance?.FocusedRow != null)
                    {
                        e.Appearance.BackColor = listBox.Appearance.FocusedRow.BackColor;
                        return;
                    }
                }

                if (e.Node.IsSelected)
                {
                    if (listBox.Appearance?.SelectedRow != null)
                    {
                        e.Appearance.BackColor = listBox.Appearance.SelectedRow.BackColor;
                    }
                }
            }
        }

        #endregion Private Member
    }
}
