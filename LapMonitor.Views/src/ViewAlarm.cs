/*
 * Shows a tree of alarm folders and alarms bound to the presenter's data source, and turns menu
 * clicks, drags, renames and combo changes into presenter calls keyed by node Id. Methods the
 * presenter calls wrap their control work in MethodInvoker lambdas handed to InvokeMethode. The
 * _updatingMode flag is shared state: it is raised while the view reports a selection, deletes
 * nodes or refills the layout combo, so SelectAlarm and CtrlLayout_EditValueChanged ignore changes
 * made inside those windows. Find-panel, sort and per-node expanded flags live in
 * _persistenceData, which LoadOptions replaces and SaveOptions returns, while _isReadOnly gates
 * dragging and the editing menu items.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.Persistence;
using Atom.Mvp;
using Atom.Mvp.Form;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using LapMonitor.IViews;

namespace LapMonitor.Views;

public partial class ViewAlarm : ViewAlarmDesigner, IViewAlarm, IDialogService
{
    /// <summary>
    /// Holds the find-panel, sort and per-node expanded flags; LoadOptions swaps in a loaded
    /// instance, otherwise the constructor's empty one is kept and returned by SaveOptions.
    /// </summary>
    private AlarmViewPersistenceData _persistenceData;

    /// <summary>
    /// Maps display name to layout Id; its keys fill the layout combo in SetPopupMenu and
    /// CtrlLayout_EditValueChanged maps the chosen text back to an Id.
    /// </summary>
    private Dictionary<string, Guid> _listLayoutDisplayName;

    /// <summary>
    /// Snapshot of the tree's selection taken by MemorizeSelectedNodes before the data source is
    /// rebound.
    /// </summary>
    private readonly List<TreeListNode> _selectedNodes = [];

    /// <summary>
    /// True while this view is itself changing selection or the layout combo, so a presenter
    /// callback or a programmatic combo fill does not loop back into the presenter.
    /// </summary>
    private bool _updatingMode;

    /// <summary>
    /// Set by SetReadOnly; blocks drag moves and disables the add, rename, delete and layout items
    /// when the popup menu is built.
    /// </summary>
    private bool _isReadOnly;

    /// <summary>
    /// Filled from permission key 0 in SetPermissions; decides whether the enable/disable item is
    /// shown at all.
    /// </summary>
    private bool _canAccessAlarms;

    public ViewAlarm()
    {
        InitializeComponent();
        ActivateRenameCopyPasteMenuOnTabPage = true;

        // Created here so SaveOptions and PersitIsNodeExpanded have an object even if LoadOptions
        // never runs or gets another type.
        _persistenceData = new AlarmViewPersistenceData();
        _listLayoutDisplayName = new Dictionary<string, Guid>();
    }

    public Dictionary<Guid, string> ListLayoutDisplayName
    {
        set
        {
            // The map is stored inverted, display name to id, so the layout combo can look up an
            // id by its text. If two layouts share a display name, the last one is kept.
            MethodInvoker method = () =>
            {
                // Clearing first means layouts absent from the new map drop out of the combo the
                // next time the menu is built.
                _listLayoutDisplayName.Clear();
                foreach (var pair in value)
                {
                    _listLayoutDisplayName[pair.Value] = pair.Key;
                }
            };
            InvokeMethode(method);
        }
    }

    /// <summary>
    /// Rebinds the tree between BeginUpdate and EndUpdate so the control repaints once; the field
    /// names tell the TreeList to read children from Nodes, icons from ImageIndex and hierarchy
    /// from Id and ParentId, and afterwards the sort matching BtnSort is applied again.
    /// </summary>
    public void RefreshAllTree()
    {
        MethodInvoker method = () =>
        {
            treeView.BeginUpdate();
            MemorizeSelectedNodes();

            treeView.ChildListFieldName = "Nodes";
            treeView.ImageIndexFieldName = "ImageIndex";
            treeView.KeyFieldName = "Id";
            treeView.ParentFieldName = "ParentId";
            treeView.OptionsBehavior.PopulateServiceColumns = true;

            treeView.DataSource = Presenter.TreeDataSource;
            treeView.RefreshDataSource();

            ApplyExpandedNodes();
            ApplySelectedNodes();
            SortTreeview();

            treeView.EndUpdate();
        };
        InvokeMethode(method);
    }

    public void SelectAlarm(Guid id)
    {
        // While OnSelectedNodeChanged is reporting to the presenter, a callback here is ignored so
        // the user's own selection, possibly several nodes, is not replaced by one.
        if (_updatingMode)
        {
            return;
        }

        MethodInvoker method = () =>
        {
            // Selection and focus are cleared first, so an Id that matches no node leaves nothing
            // selected.
            treeView.Selection.UnselectAll();
            treeView.FocusedNode = null;
            var node = treeView.FindNodeByFieldValue("Id", id);
            if (node != null)
            {
                node.Selected = true;
                treeView.MakeNodeVisible(node);
            }
        };
        InvokeMethode(method);
    }

    public void SetAlarmSets(List<string> sets)
    {
        MethodInvoker method = () =>
        {
            RepositoryItemComboBox boxAlarmSet = (RepositoryItemComboBox)CtrlAlarmSet.Edit;
            ((RepositoryItemComboBox)CtrlAlarmSet.Edit).Items.Clear();
            boxAlarmSet.Items.AddRange(sets.ToArray());
        };
        InvokeMethode(method);
    }

    public void SelectAlarmSet(string name)
    {
        // Assigning EditValue fires AlarmSet_EditValueChanged when the value changes, which passes
        // the same name to Presenter.AlarmSetSelected.
        MethodInvoker method = () => { CtrlAlarmSet.EditValue = name; };
        InvokeMethode(method);
    }

    public void SetReadOnly(bool readOnly)
    {
        // Read-only locks set management and dropping here; the other editing items read
        // _isReadOnly later in SetPopupMenu. EnableRemoveAlarmSet can still switch RemoveSet on
        // its own.
        _isReadOnly = readOnly;

        CtrlAlarmSet.Enabled = !readOnly;
        BtnAddSet.Enabled = !readOnly;
        RemoveSet.Enabled = !readOnly;
        treeView.AllowDrop = !readOnly;
    }

    public void EnableRemoveAlarmSet(bool enable)
    {
        RemoveSet.Enabled = enable;
    }

    public void BeginUpdate()
    {
        // Lets the presenter batch several changes; each BeginUpdate needs a matching EndUpdate or
        // the tree stays frozen.
        MethodInvoker method = () => { treeView.BeginUpdate(); };
        InvokeMethode(method);
    }

    public void EndUpdate()
    {
        MethodInvoker method = () => { treeView.EndUpdate(); };
        InvokeMethode(method);
    }

    public override void LoadOptions(AtomPersistenceData data)
    {
        // Only AlarmViewPersistenceData is accepted; any other object leaves the current state
        // untouched. The expanded flags are kept in the object for later use.
        if (data is AlarmViewPersistenceData persitenceData)
        {
            _persistenceData = persitenceData;
            treeView.FindPanelVisible = _persistenceData.IsFindPanelShown;
            btnSearch.Checked = _persistenceData.IsFindPanelShown;
            BtnSort.Checked = _persistenceData.IsSorted;
        }
    }

    public override AtomPersistenceData SaveOptions()
    {
        // Live control state is written into the same object, so the expanded flags gathered by
        // PersitIsNodeExpanded are saved with it.
        _persistenceData.IsFindPanelShown = treeView.FindPanelVisible;
        _persistenceData.IsSorted = BtnSort.Checked;
        return _persistenceData;
    }

    public override void SetPermissions(Dictionary<int, bool> permissions)
    {
        // A null or empty map leaves the previous permission and item visibility as they were.
        if (permissions.IsNullOrEmpty())
        {
            return;
        }

        // When key 0 is absent, TryGetValue sets the flag to false and the enable/disable item is
        // hidden.
        permissions.TryGetValue(0, out _canAccessAlarms);

        BtnEnableAlarm.Visibility = _canAccessAlarms ? BarItemVisibility.Always : BarItemVisibility.Never;
    }

    protected override void SetThemeVS2015Dark()
    {
        base.SetThemeVS2015Dark();
        treeView.BackColor = ColorVS2015Dark.DarkDark;
        treeView.ForeColor = ColorVS2015Dark.LightLight;
    }

    private void OnSelectedNodeChanged()
    {
        // Reports only a non-empty selection: exactly one alarm Id is sent as is, while several
        // Ids, or none because no selected record is an AlarmNode, send Guid.Empty. For example,
        // two selected alarms call TreeOnSelect(Guid.Empty). The finally clears the flag even if
        // the presenter throws.
        if (treeView.Selection.Count > 0)
        {
            _updatingMode = true;
            try
            {
                var selectedAlarmIds = GetSelectionIds();
                if (selectedAlarmIds.Count() == 1)
                {
                    Presenter.TreeOnSelect(selectedAlarmIds.First());
                }
                else
                {
                    Presenter.TreeOnSelect(Guid.Empty);
                }
            }
            finally
            {
                _updatingMode = false;
            }
        }
    }

    private void MemorizeSelectedNodes()
    {
        _selectedNodes.Clear();
        _selectedNodes.AddRange(treeView.Selection);
    }

    private void ApplySelectedNodes()
    {
    }

    private void TreeView_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
        // Focus and selection changes both route here, so one click can report to the presenter
        // twice.
        OnSelectedNodeChanged();
    }

    private void TreeView_SelectionChanged(object sender, EventArgs e)
    {
        OnSelectedNodeChanged();
    }

    private void Rename_Click(object sender, ItemClickEventArgs e)
    {
        // Editing is switched on just for this rename; TreeView_HiddenEditor switches it off when
        // the editor closes.
        treeView.OptionsBehavior.Editable = true;
        treeView.ShowEditor();
    }

    private void TreeView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
    {
        // The edited node is the focused one, since Rename_Click opened the editor on focus; the
        // value is never rejected here, only forwarded as text.
        var data = treeView.GetDataRecordByNode(treeView.FocusedNode);
        AlarmNode node = data as AlarmNode;
        if (node != null)
        {
            Presenter.NodeNameChanged(node.Id, e.Value.ToString());
        }
    }

    private void TreeView_HiddenEditor(object sender, EventArgs e)
    {
        treeView.OptionsBehavior.Editable = false;
    }

    private void AddAlarm_Click(object sender, ItemClickEventArgs e)
    {
        // The new alarm's parent comes from GetInsertNodeId, so it lands inside a focused folder
        // or beside a focused alarm.
        Guid parentId = GetInsertNodeId();
        Presenter.CreateAlarm(parentId);
    }

    private void AddGroup_Click(object sender, ItemClickEventArgs e)
    {
        Guid parentId = GetInsertNodeId();
        Presenter.AddGroup(parentId);
    }

    private void AddAllChannels_Click(object sender, ItemClickEventArgs e)
    {
        Guid parentId = GetInsertNodeId();
        Presenter.AddAllChannels(parentId);
    }

    private IEnumerable<Guid> GetSelectionIds()
    {
        // Ids follow the selection's order; records that are not AlarmNode are skipped, so the
        // list can be empty even when Selection.Count is above zero.
        var selection = treeView.Selection;
        List<Guid> ids = [];
        if (selection != null)
        {
            foreach (TreeListNode node in selection)
            {
                AlarmNode an = treeView.GetDataRecordByNode(node) as AlarmNode;
                if (an != null)
                {
                    ids.Add(an.Id);
                }
            }
        }
        return ids;
    }

    private Guid GetInsertNodeId()
    {
        // A focused folder yields its own Id, a focused alarm its ParentId so the new item becomes
        // a sibling; no focus or another type yields Guid.Empty, the same value TreeView_DragDrop
        // sends for a drop on empty space.
        Guid parentId = Guid.Empty;
        if (treeView.FocusedNode != null)
        {
            var node = treeView.FocusedNode;
            AlarmNode an = treeView.GetDataRecordByNode(node) as AlarmNode;
            if (an != null)
            {
                if (an.AlarmType == AlarmDataType.Folder)
                {
                    parentId = an.Id;
                }
                else if (an.AlarmType == AlarmDataType.Alarm)
                {
                    parentId = an.ParentId;
                }
            }
        }
        return parentId;
    }

    private void Enable_Click(object sender, ItemClickEventArgs e)
    {
        // Each selected record is toggled on its own; SetPopupMenu only enables this item when the
        // selection is all alarms in one shared state.
        foreach (TreeListNode node in treeView.Selection)
        {
            AlarmNode an = treeView.GetDataRecordByNode(node) as AlarmNode;
            if (an != null)
            {
                Presenter.ChangeAlarmEnable(an.Id);
            }
        }
    }

    private void Delete_Click(object sender, ItemClickEventArgs e)
    {
        if (treeView.Selection.Count > 0)
        {
            // Raising the flag makes SelectAlarm ignore presenter callbacks during the deletions;
            // Ids are gathered before the loop and the tree is refreshed once after all of them.
            _updatingMode = true;
            try
            {
                foreach (Guid id in GetSelectionIds())
                {
                    Presenter.DeleteNode(id);
                }
                Presenter.Refresh();
            }
            finally
            {
                _updatingMode = false;
            }
        }
    }

    private void TreeView_DragOver(object sender, DragEventArgs e)
    {
        // Move is allowed onto a folder that is not the dragged node, not one of its descendants
        // and not its current parent, or onto empty space with no node for the root; everything
        // else stays None. Example: dragging an alarm onto the folder it already sits in gives
        // None.
        var effect = DragDropEffects.None;
        if (!_isReadOnly)
        {
            TreeListNode movingNode = (TreeListNode)e.Data.GetData(typeof(TreeListNode));
            TreeList treeList = sender as TreeList;
            if (treeList != null && movingNode != null)
            {
                bool inRoot = false;
                Point point = new Point(e.X, e.Y);
                point = treeList.PointToClient(point);
                TreeListHitInfo hitInfo = treeList.CalcHitInfo(point);
                if (hitInfo.HitInfoType == HitInfoType.Empty)
                {
                    inRoot = true;
                }
                var node = GetTargetNode(sender, e);
                bool isFolder = false;
                AlarmNode an = treeList.GetDataRecordByNode(node) as AlarmNode;
                if (an != null)
                {
                    isFolder = an.AlarmType == AlarmDataType.Folder;
                }

                if (node != null && !inRoot)
                {
                    // Only the node carried in the drag data is checked, though TreeView_DragDrop
                    // moves every selected node.
                    if (isFolder && movingNode != node
                        && !node.HasAsParent(movingNode)
                        && movingNode.ParentNode != node)
                    {
                        effect = DragDropEffects.Move;
                    }
                }
                else if (inRoot && node == null)
                {
                    effect = DragDropEffects.Move;
                }
            }
        }

        e.Effect = effect;
    }

    private void TreeView_DragDrop(object sender, DragEventArgs e)
    {
        // Moves the whole selection, not only the dragged node, to the node under the cursor, or
        // to Guid.Empty when dropped on empty space.
        TreeList tree = sender as TreeList;
        if (!_isReadOnly)
        {
            IEnumerable<Guid> ids = GetSelectionIds();
            TreeListNode targetNode = GetTargetNode(sender, e);

            Guid targetNodeId = Guid.Empty;
            AlarmNode target = tree.GetDataRecordByNode(targetNode) as AlarmNode;
            if (target != null)
            {
                targetNodeId = target.Id;
            }
            if (ids != null)
            {
                foreach (Guid id in ids)
                {
                    Presenter.MoveAlarm(id, targetNodeId);
                }
            }
        }
    }

    /// <summary>
    /// Converts the drag's screen coordinates to client ones and returns the node under the cursor,
    /// or null over empty space.
    /// </summary>
    private TreeListNode GetTargetNode(object sender, DragEventArgs e)
    {
        TreeList treeList = sender as TreeList;
        Point point = treeList.PointToClient(new Point(e.X, e.Y));
        return treeList.CalcHitInfo(point).Node;
    }

    /// <summary>
    /// Wired to both MouseClick and MouseDown. A right click with at most one selected node moves
    /// focus to the node under the cursor so the menu acts on it, while a multi-selection is kept.
    /// </summary>
    private void TreeView_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            if (treeView.Selection.Count <= 1)
            {
                var node = treeView.GetNodeAt(e.Location);
                if (node != null)
                {
                    treeView.FocusedNode = node;
                }
            }
        }

        TreeList tree = sender as TreeList;
        // The menu opens only with no modifier keys, while the tree is not editing or dragging,
        // and over a row or empty area.
        if (e.Button == MouseButtons.Right && ModifierKeys == Keys.None && tree.State == TreeListState.Regular)
        {
            Point p = tree.PointToClient(Control.MousePosition);
            TreeListHitInfo info = tree.CalcHitInfo(p);
            if (info.HitInfoType == HitInfoType.Row || info.HitInfoType == HitInfoType.Empty)
            {
                SetPopupMenu();
                popupMenuNode.ShowPopup(Control.MousePosition);
            }
        }
    }

    private void SetPopupMenu()
    {
        bool selection = treeView.Selection.Count > 0;
        bool multiSelection = treeView.Selection.Count > 1;
        BtnAddAlarm.Enabled = !_isReadOnly && !multiSelection;
        BtnAddGroup.Enabled = !_isReadOnly && !multiSelection;
        btnAddAllChannels.Enabled = !_isReadOnly && !multiSelection;

        // isAlarmsEnable stays true only if every selected alarm is enabled, and
        // isGroupAlarmEnable only if every one is disabled. Two enabled alarms give "Disable
        // alarm", enabled; one of each clears both and disables the item; any folder clears
        // isAlarmSelected and disables it too.
        bool isAlarmSelected = true;
        bool isAlarmsEnable = true;
        bool isGroupAlarmEnable = true;
        Guid layoutId = Guid.Empty;
        bool doSetsLayoutChange = true;
        foreach (TreeListNode node in treeView.Selection)
        {
            AlarmNode an = treeView.GetDataRecordByNode(node) as AlarmNode;
            if (an != null)
            {
                // Guid.Empty doubles as not yet seen, so doSetsLayoutChange turns false only when
                // two selected nodes link different non-empty layouts.
                if (layoutId == Guid.Empty)
                {
                    layoutId = an.LinkedLayoutId;
                }
                else if (layoutId != an.LinkedLayoutId)
                {
                    doSetsLayoutChange = false;
                }

                if (an.AlarmType == AlarmDataType.Alarm)
                {
                    if (!an.IsEnable)
                    {
                        isAlarmsEnable = false;
                    }
                    else
                    {
                        isGroupAlarmEnable = false;
                    }
                }
                else
                {
                    isAlarmSelected = false;
                }
            }
        }

        BtnEnableAlarm.Enabled = selection && isAlarmSelected && (isAlarmsEnable || isGroupAlarmEnable);
        BtnEnableAlarm.Caption = isAlarmsEnable ? "Disable alarm" : "Enable alarm";
        btnRename.Enabled = treeView.Selection.Count == 1 && !_isReadOnly;
        BtnDelete.Enabled = treeView.Selection.Count > 0 && !_isReadOnly;

        // Clearing the items and setting EditValue can raise CtrlLayout_EditValueChanged; the flag
        // stops that from relinking every selected node.
        _updatingMode = true;

        CtrlLayout.Enabled = doSetsLayoutChange && !_isReadOnly;
        RepositoryItemComboBox boxLayout = (RepositoryItemComboBox)CtrlLayout.Edit;
        boxLayout.Items.Clear();
        if (doSetsLayoutChange)
        {
            // The blank first entry lets the user unlink a layout, since blank text has no map
            // entry and resolves to Guid.Empty.
            boxLayout.Items.Add(string.Empty);
            boxLayout.Items.AddRange(_listLayoutDisplayName.Keys.ToArray());
            CtrlLayout.EditValue = GetLayoutName(layoutId);
        }

        _updatingMode = false;
    }

    /// <summary>
    /// Reverse lookup by scanning the map; Guid.Empty or an unknown Id returns the blank entry.
    /// </summary>
    private string GetLayoutName(Guid layoutId)
    {
        foreach (var pair in _listLayoutDisplayName)
        {
            if (layoutId == pair.Value)
            {
                return pair.Key;
            }
        }

        return string.Empty;
    }

    private void AlarmSetAdd_Click(object sender, ItemClickEventArgs e)
    {
        Presenter.AddAlarmSet();
    }

    private void AlarmSetRemove_Click(object sender, ItemClickEventArgs e)
    {
        Presenter.RemoveAlarmSet((string)CtrlAlarmSet.EditValue);
    }

    private void AlarmSet_EditValueChanged(object sender, EventArgs e)
    {
        // Runs both on a user choice and when SelectAlarmSet assigns the value.
        Presenter.AlarmSetSelected((string)CtrlAlarmSet.EditValue);
    }

    private void ExpandAll_Click(object sender, ItemClickEventArgs e)
    {
        treeView.ExpandAll();
        // After expanding, the focused node is scrolled back into view.
        if (treeView.FocusedNode != null)
        {
            treeView.MakeNodeVisible(treeView.FocusedNode);
        }
    }

    private void CollapseAll_Click(object sender, ItemClickEventArgs e)
    {
        treeView.CollapseAll();
        if (treeView.FocusedNode != null)
        {
            treeView.MakeNodeVisible(treeView.FocusedNode);
        }
    }

    private void TreeView_AfterExpand(object sender, NodeEventArgs e)
    {
        PersitIsNodeExpanded(e.Node, true);
    }

    private void TreeView_AfterCollapse(object sender, NodeEventArgs e)
    {
        PersitIsNodeExpanded(e.Node, false);
    }

    private void PersitIsNodeExpanded(TreeListNode node, bool isExpanded)
    {
        // Flags are keyed by node Id, so they outlive rebinds of the tree and are saved through
        // SaveOptions.
        AlarmNode fn = treeView.GetDataRecordByNode(node) as AlarmNode;
        if (fn != null)
        {
            if (_persistenceData.IsExpanded.ContainsKey(fn.Id))
            {
                _persistenceData.IsExpanded[fn.Id] = isExpanded;
            }
            else
            {
                _persistenceData.IsExpanded.Add(fn.Id, isExpanded);
            }
        }
    }

    private void ApplyExpandedNodes()
    {
    }

    private void SortAlarms_Click(object sender, ItemClickEventArgs e)
    {
        SortTreeview();
    }

    private void SortTreeview()
    {
        // Ascending sorts by the name column; None drops sorting so the tree shows the data
        // source's order.
        if (BtnSort.Checked)
        {
            treeView.Sort(null, treeListColumnName, SortOrder.Ascending, true);
        }
        else
        {
            treeView.Sort(null, treeListColumnName, SortOrder.None, true);
        }
    }

    private void CtrlLayout_EditValueChanged(object sender, EventArgs e)
    {
        if (!_updatingMode)
        {
            // The chosen text is mapped back to a layout Id, with Guid.Empty for blank or unknown
            // text, and applied to every selected node before the menu closes.
            IEnumerable<Guid> ids = GetSelectionIds();
            Guid layoutId = Guid.Empty;
            _listLayoutDisplayName.TryGetValue(CtrlLayout.EditValue.ToString(), out layoutId);
            foreach (Guid id in ids)
            {
                Presenter.ChangeAlarmLayoutLink(id, layoutId);
            }

            popupMenuNode.HidePopup();
        }
    }

    private void BtnSearch_ItemClick(object sender, ItemClickEventArgs e)
    {
        // The toggled state is what SaveOptions stores.
        treeView.FindPanelVisible = !treeView.FindPanelVisible;
    }

    private void ViewAlarm_Shown(object sender, EventArgs e)
    {
        // Applies the sort state, which LoadOptions may have set, once the form first appears.
        SortTreeview();
    }
}
