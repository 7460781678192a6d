/*
 * Manages three kinds of state for a DevExpress TreeList: which rows are expanded, bulk checking
 * of visible rows, and named layout "filters" saved as byte arrays. DxTreeListExpander keeps one
 * flag per current item. The first restore after a reset expands the tree from scratch. Later
 * restores replay state held by a view-state helper bound to the same tree. DxTreeListHelper adds
 * extension methods that read or check only nodes whose Visible flag is set.
 * DxTreeListPersistenceHelper serialises the tree layout into DxTreeListFilterPersistenceData
 * records kept in a list the caller owns, adding, overwriting, deleting, importing and exporting
 * them through dialogs and the view's confirmation messages.
 */
using Atom.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Helpers
{
    /// <summary>
    /// Tracks expansion for whichever item the tree is showing, keyed by TID. Call SetCurrentItem
    /// before restoring, so that switching items drops the previous item's saved state.
    /// RestoreExpandedRows then either performs the first expansion or replays saved state,
    /// depending on the HasExpandedFirstLevel flag.
    /// </summary>
    public class DxTreeListExpander<TID>
    {
        private TreeList _treeList;
        private TID _currentItemId;
        /// <summary>
        /// Created once in the constructor over the same TreeList and reused for every save and
        /// load. ClearState empties it, but the instance is never replaced.
        /// </summary>
        private DxTreeListViewStateHelper<TID> _pendingExpansion;
        /// <summary>
        /// False until RestoreExpandedRows has done the first expansion. ClearEditableLevel and
        /// ClearState set it back to false, which makes the next restore start over.
        /// </summary>
        private bool _firstExpansion;

        public DxTreeListExpander(TreeList treeList)
        {
            this._treeList = treeList;
            this._pendingExpansion = new DxTreeListViewStateHelper<TID>(this._treeList);
        }

        public bool HasExpandedFirstLevel {get{return this._firstExpansion;}}
        private void HasExpandedFirstLevelSet(bool value) { this._firstExpansion = value; }

        /// <summary>
        /// object.Equals handles null and default TID values. Setting the same id again keeps the
        /// saved state, while a different id clears it before the id is stored.
        /// </summary>
        public void SetCurrentItem(TID value)
        {
            if(object.Equals(this._currentItemId, value) == false)
            {
                this.ClearState ();
            }
            this._currentItemId = value;
        }

        /// <summary>
        /// Returns false when this call performed the first expansion and true when it replayed
        /// saved state. With nodes null, the first expansion uses ExpandToLevel(0). Otherwise it
        /// runs OperationOpenNode over the root node collection with the given ids.
        /// </summary>
        public bool RestoreExpandedRows(IEnumerable<TID> nodes = null)
        {
            if(this.HasExpandedFirstLevel == false)
            {
                // The flag is set before expanding, so a second call, even right after this one,
                // goes to LoadState instead of expanding again.
                this.HasExpandedFirstLevelSet (true);
                if(nodes == null)
                {
                    this._treeList.ExpandToLevel (0);
                }
                else
                {
                    try
                    {
                        // BeginUpdate and EndUpdate bracket the node operation so the tree redraws
                        // once at the end. The finally block ensures EndUpdate still runs if the
                        // operation throws.
                        this._treeList.BeginUpdate ();
                        OperationOpenNode<TID> aActiveNodeIdsOperation = new OperationOpenNode<TID>(nodes);
                        this._treeList.NodesIterator.DoLocalOperation(aActiveNodeIdsOperation, this._treeList.Nodes);
                    }
                    finally
                    {
                        this._treeList.EndUpdate ();
                    }
                }
                return false;
            }
            this._pendingExpansion.LoadState ();
            return true;
        }

        /// <summary>
        /// Collapses everything and clears the flag first, so the following RestoreExpandedRows
        /// always takes the first-expansion branch and returns false. Any saved state is ignored
        /// here.
        /// </summary>
        public void ExpandEditableLevel(IEnumerable<TID> nodes = null)
        {
            this.ClearEditableLevel ();
            this.RestoreExpandedRows(nodes);
        }

        /// <summary>
        /// When resetFirstLevel is true, the tree is collapsed before SaveState runs, so the saved
        /// state is taken from the collapsed tree. The next restore also performs a fresh first
        /// expansion.
        /// </summary>
        public void SaveExpandedRows(bool resetFirstLevel = false)
        {
            if(resetFirstLevel)
            {
                this.ClearEditableLevel ();
            }
            this._pendingExpansion.SaveState (false);
        }

        /// <summary>
        /// Same as SaveExpandedRows without the reset, but passes true to SaveState.
        /// </summary>
        public void ForceSaveExpandedRows()
        {
            this._pendingExpansion.SaveState (true);
        }

        private void ClearEditableLevel()
        {
            this.HasExpandedFirstLevelSet (false);
            this._treeList.CollapseAll ();
        }

        /// <summary>
        /// Resets the flag, empties the saved view state and forgets the item id. SetCurrentItem
        /// overwrites the id right after this call.
        /// </summary>
        private void ClearState()
        {
            this.HasExpandedFirstLevelSet (false);
            this._pendingExpansion.Clear ();
            this._currentItemId = default(TID);
        }
    }

    /// <summary>
    /// Extension methods that act only on nodes whose Visible flag is true. A node hidden by
    /// filtering is skipped.
    /// </summary>
    public static class DxTreeListHelper
    {
        /// <summary>
        /// Walks the list returned by GetNodeList and keeps the row object of each visible node
        /// that casts to T. Rows of another type and null rows are dropped without error. A null
        /// tree, or an empty or null node list, gives an empty sequence rather than null.
        /// </summary>
        public static IEnumerable<T> GetFiltreredRows<T>(this TreeList treeList) where T : class
        {
            if (treeList == null)
            {
                return Enumerable.Empty<T>();
            }
            List<T> lResult = new List<T>();
            List<TreeListNode> lVisibleNodes = treeList.GetNodeList();
            if (!lVisibleNodes.IsNullOrEmpty())
            {
                foreach (TreeListNode lVisibleNode in lVisibleNodes)
                {
                    if (lVisibleNode.Visible)
                    {
                        T lRow = treeList.GetRow (lVisibleNode.Id) as T;
                        if (lRow != null)
                        {
                            lResult.Add (lRow);
                        }
                    }
                }
                return lResult;
            }
            return lResult;
        }

        public static void CheckAllFilteredNodes(this TreeList treeList, bool alwaysCheckParent)
        {
            SetAllFilteredNodes (treeList, true, alwaysCheckParent);
        }

        public static void UncheckAllFilteredNodes(this TreeList treeList, bool alwaysCheckParent)
        {
            SetAllFilteredNodes (treeList, false, alwaysCheckParent);
        }

        /// <summary>
        /// Sets visible nodes in two passes. The first pass sets every visible node that has a
        /// parent and collects the distinct parents. The second pass sets each collected parent
        /// from how many of its direct children are visible, not from the children's own check
        /// states. Root nodes are only changed when they are a collected parent. A parent that is
        /// itself a child gets its state from the first pass, then has it overwritten in the
        /// second.
        /// </summary>
        private static void SetAllFilteredNodes(this TreeList treeList, bool checkNode, bool alwaysCheckParent)
        {
            try
            {
                treeList.BeginUpdate ();

                List<TreeListNode> lVisibleNodes = treeList.GetNodeList();
                if (!lVisibleNodes.IsNullOrEmpty())
                {
                    List<TreeListNode> lParentNodes = new List<TreeListNode>();
                    foreach (TreeListNode lNode in lVisibleNodes)
                    {
                        if (lNode.Visible)
                        {
                            if (lNode.ParentNode != null)
                            {
                                lNode.CheckState = checkNode ? CheckState.Checked : CheckState.Unchecked;

                                // Contains keeps each parent in the list once, even when several
                                // of its children are visible. Parents keep the order in which
                                // they were first met.
                                if (lNode.ParentNode != null && !lParentNodes.Contains(lNode.ParentNode))
                                {
                                    lParentNodes.Add(lNode.ParentNode);
                                }
                            }
                        }
                    }

                    foreach (TreeListNode lParentNode in lParentNodes)
                    {
                        // Example: a parent with 3 children, 2 of them visible, becomes
                        // Indeterminate, or Checked when alwaysCheckParent is true. With 3 of 3
                        // visible it takes the state set on its children, and with 0 visible it
                        // becomes Unchecked.
                        int countChildren = lParentNode.Nodes?.Count(n => n.Visible) ?? 0;
                        if (countChildren == lParentNode.Nodes.Count)
                        {
                            lParentNode.CheckState = checkNode ? CheckState.Checked : CheckState.Unchecked;
                        }
                        else if (countChildren > 0 && countChildren < lParentNode.Nodes.Count)
                        {
                            lParentNode.CheckState = alwaysCheckParent ? CheckState.Checked : CheckState.Indeterminate;
                        }
                        else
                        {
                            lParentNode.CheckState = CheckState.Unchecked;
                        }
                    }
                    return;
                }
            }
            finally
            {
                treeList.EndUpdate ();
            }
        }
    }

    /// <summary>
    /// Turns the column layout and expansion state of a TreeList into
    /// DxTreeListFilterPersistenceData records, and back again. The list of records belongs to the
    /// caller. These methods add to it or remove from it in place and report the change through a
    /// bool return value.
    /// </summary>
    public static class DxTreeListPersistenceHelper
    {
        public const string CUSTOMFIELDNAMEPREFIX = "CUSTOMFIELD_";

        /// <summary>
        /// Returns the FieldName of each column in column order. When the tree or its Columns is
        /// null, it returns an empty array rather than null. Callers can keep the result as the
        /// original column set for the Remove and Restore methods.
        /// </summary>
        public static IEnumerable<string> GetCurrentColumnFieldNames(TreeList treelist)
        {
            if (treelist?.Columns == null)
            {
                return new string[0];
            }
            string[] aResult = new string[treelist.Columns.Count];
            int i = 0;
            foreach (TreeListColumn column in treelist.Columns)
            {
                aResult[i++] = column.FieldName;
            }
            return aResult;
        }

        /// <summary>
        /// Removes every column whose FieldName is not in the given names. The loop runs from the
        /// last index down, so RemoveAt never shifts a column that has not been checked yet. Names
        /// are compared with Contains, which is exact and case-sensitive.
        /// </summary>
        public static void RemoveColumnsNotAvailableOnOriginalCollection(TreeList treelist, IEnumerable<string> originalColumnFieldNames)
        {
            if (treelist == null || originalColumnFieldNames == null)
            {
                return ;
            }
            if (originalColumnFieldNames != null)
            {
                for (int i = treelist.Columns.Count - 1; i >= 0; i--)
                {
                    TreeListColumn column = treelist.Columns[i];
                    if (!originalColumnFieldNames.Contains(column.FieldName))
                    {
                        treelist.Columns.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// First prunes columns not in the original set. Then it makes every column that may appear
        /// in the customization form visible again. Columns excluded from that form keep their
        /// current visibility.
        /// </summary>
        public static void RestoreOriginalColumns(TreeList treelist, IEnumerable<string> originalColumnFieldNames)
        {
            if (treelist == null || originalColumnFieldNames == null)
            {
                return;
            }
            //-> remove columns that were not on the original collection of columns
            RemoveColumnsNotAvailableOnOriginalCollection (treelist, originalColumnFieldNames);

            //-> restore columns visibility to default
            foreach (TreeListColumn column in treelist.Columns)
            {
                if (column.OptionsColumn.ShowInCustomizationForm)
                {
                    column.Visible = true;
                    continue;
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from a saved filter. Cell editors are cached by FieldName, format
        /// rules are cleared, and the layout is restored from the stored bytes. Columns not in the
        /// original set are pruned and the cached editors put back. When expandAllByDefault is
        /// true, the tree is expanded and the nodes listed in IdxCollapseRow are collapsed again.
        /// If TreeListControlPersistenceData is null, only the editor caching and rule clearing
        /// take place. Any exception is caught and the method returns normally.
        /// </summary>
        public static void RestoreFilter(TreeList grid, Atom.Core.Persistence.DxTreeListFilterPersistenceData filter, IEnumerable<string> originalColumnFieldNames, out bool doSaveConfig, DevExpress.Utils.OptionsLayoutGrid options = null, bool expandAllByDefault = true)
        {
            doSaveConfig = false;
            if (grid == null || filter == null)
            {
                return;
            }
            try
            {
                // The editors are captured before the layout restore so they can be reattached by
                // FieldName afterwards. A column that comes back with a matching FieldName gets
                // its editor again, and columns without a cached entry keep whatever the layout
                // gave them.
                Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItem> aCellEditors = new Dictionary<string, DevExpress.XtraEditors.Repository.RepositoryItem>();
                foreach (TreeListColumn column in grid.Columns)
                {
                    if (column.ColumnEdit != null)
                    {
                        aCellEditors[column.FieldName] = column.ColumnEdit;
                    }
                }

                // Existing rules are dropped before the restore, so any rules left afterwards come
                // from the stored layout.
                ClearAllCustomFormattingRules(grid);

                if (grid.Columns != null)
                {
                    if (filter.TreeListControlPersistenceData != null)
                    {
                        using (var memoryStream = new System.IO.MemoryStream(filter.TreeListControlPersistenceData))
                        {
                            memoryStream.Position = 0;
                            if (options != null)
                            {
                                grid.RestoreLayoutFromStream(memoryStream, options);
                            }
                            else
                            {
                                grid.RestoreLayoutFromStream(memoryStream);
                            }
                        }

                        //-> remove columns that were not on the original collection of columns
                        RemoveColumnsNotAvailableOnOriginalCollection (grid, originalColumnFieldNames);

                        // restore cell editors
                        if (aCellEditors.Count > 0)
                        {
                            foreach (TreeListColumn column in grid.Columns)
                            {
                                if (aCellEditors.TryGetValue(column.FieldName, out var editor))
                                {
                                    column.ColumnEdit = editor;
                                }
                            }
                        }

                        if (!expandAllByDefault)
                        {
                            return;
                        }

                        // Expanding everything first means only the listed node IDs end up
                        // collapsed. For example, IdxCollapseRow [4, 9] leaves all nodes open
                        // except those with IDs 4 and 9. An ID with no matching node yields null
                        // and is skipped by the null-conditional call.
                        grid.ExpandAll ();

                        if (filter.IdxCollapseRow != null)
                        {
                            for (int i = 0; i < filter.IdxCollapseRow.Count; i++)
                            {
                                var item = grid.FindNodeByID (filter.IdxCollapseRow[i]);
                                item?.Collapse (false);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                doSaveConfig = false;
            }
        }

        /// <summary>
        /// Shows the conditional formatting menu item and makes layout saves include format rules.
        /// SaveGridControlConfig and RestoreFilter then carry those rules along with the layout.
        /// </summary>
        public static void EnabledCustomFormattingRules(this TreeList grid)
        {
            grid.OptionsMenu.ShowConditionalFormattingItem = true;
            grid.OptionsLayout.StoreFormatRules = DevExpress.Utils.DefaultBoolean.True;
        }

        public static void ClearAllCustomFormattingRules(this TreeList grid)
        {
            if (grid.FormatRules != null)
            {
                grid.FormatRules.Clear ();
            }
        }

        /// <summary>
        /// Saves the current layout into a fresh stream and stores its full contents on the filter,
        /// replacing any earlier bytes. ToArray copies the whole buffer no matter where Position
        /// points.
        /// </summary>
        public static void SaveGridControlConfig(TreeList grid, Atom.Core.Persistence.DxTreeListFilterPersistenceData filter)
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                grid.SaveLayoutToStream (memoryStream);
                memoryStream.Position = 0;
                filter.TreeListControlPersistenceData = memoryStream.ToArray ();
            }
        }

        /// <summary>
        /// Asks for a name and saves the current layout under it, returning true once a record has
        /// been added or overwritten. newFilterId returns the id of that record. Cancelling the
        /// dialog returns false, and newFilterId stays Guid.Empty. The dialog reopens until a
        /// non-blank name is accepted.
        /// </summary>
        public static bool SaveFilter(IView view, TreeList grid, System.Guid selectedFilterId, string currentFilterName, List<Atom.Core.Persistence.DxTreeListFilterPersistenceData> filterConfigs, string searchTextFilter, Atom.Core.Persistence.AtomPersistenceData advancedOptions, List<int> idxCollapseRow, out System.Guid newFilterId)
        {
            System.Guid selFilterId = selectedFilterId;
            newFilterId = System.Guid.Empty;
            if (view == null || grid == null || filterConfigs == null)
            {
                return false;
            }
            string filterNameToUse = string.Empty;
            if (selFilterId == Guid.Empty)
            {
                // With no filter selected, the dialog opens with an empty name rather than the
                // caller's current name.
                currentFilterName = string.Empty;
            }
            Atom.Core.Persistence.DxTreeListFilterPersistenceData filterItem;
            using (var iBox = new InputBox())
            {
                iBox.Text = "Selecione o nome que deseja usar para gravar o filtro atual.";
                iBox.InputText = currentFilterName ?? string.Empty;

                bool bKeep = true;
                do
                {
                    if (iBox.ShowDialog () == System.Windows.Forms.DialogResult.OK)
                    {
                        filterNameToUse = iBox.InputText;
                        if (!string.IsNullOrEmpty (filterNameToUse) && !string.IsNullOrWhiteSpace (filterNameToUse))
                        {
                            filterNameToUse = filterNameToUse.Trim ();
                            // Names are matched after trimming the stored name and without regard
                            // to case, and shared records are looked up before private ones. For
                            // example, typing " sales " finds a stored "Sales " after the input is
                            // trimmed to "sales", and a shared match wins over a private one with
                            // the same name.
                            filterItem = filterConfigs.FirstOrDefault (a => a.IsShared && string.Equals (a.FilterName.Trim (), filterNameToUse, StringComparison.OrdinalIgnoreCase));
                            if (filterItem == null || !filterItem.IsShared)
                            {
                                filterItem = filterConfigs.FirstOrDefault (a => !a.IsShared && string.Equals (a.FilterName.Trim (), filterNameToUse, StringComparison.OrdinalIgnoreCase));
                            }

                            // A matching record whose FilterId is Guid.Empty is not accepted, and
                            // the dialog is shown again.
                            if (filterItem == null || filterItem.FilterId != Guid.Empty)
                            {
                                bKeep = false;

                                if (filterItem == null)
                                {
                                    //->There is no record for this name, create a new DxTreeListFilterPersistenceData and save the config in grid to it.
                                    newFilterId = System.Guid.NewGuid ();
                                    // A new record gets a new Guid and the trimmed name. It is
                                    // appended to the caller's list only after its layout bytes
                                    // are filled in.
                                    var item = new Core.Persistence.DxTreeListFilterPersistenceData ()
                                    {
                                        FilterId = newFilterId,
                                        FilterName = filterNameToUse,
                                        SearchTextFilter = searchTextFilter,
                                        AdvancedOptions = advancedOptions,
                                        IdxCollapseRow = idxCollapseRow
                                    };

                                    SaveGridControlConfig (grid, item);
                                    filterConfigs.Add (item);
                                    return true;
                                }
                                else
                                {
                                    //-> OVERWRITE FILTER!
                                    newFilterId = filterItem.FilterId;

                                    // Overwriting keeps the record's id. Only a shared record
                                    // takes the newly typed spelling of the name, and a private
                                    // record keeps its stored name.
                                    filterItem.SearchTextFilter = searchTextFilter;
                                    filterItem.AdvancedOptions = advancedOptions;
                                    filterItem.IdxCollapseRow = idxCollapseRow;
                                    if (filterItem.IsShared)
                                    {
                                        filterItem.FilterName = filterNameToUse;
                                    }
                                    SaveGridControlConfig (grid, filterItem);
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                } while (bKeep);
                iBox?.Dispose ();
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation, and on a yes removes the first record with the given id. The
        /// method returns bResult as it stands when ShowConfirmationMessageWithCode returns, so
        /// true needs the callback to have run with a yes by then. A Guid.Empty id returns false
        /// without asking.
        /// </summary>
        public static bool DeleteFilter(IView view, System.Guid filterId, List<Atom.Core.Persistence.DxTreeListFilterPersistenceData> filterConfigs)
        {
            if (view == null || filterConfigs == null || filterId == Guid.Empty)
            {
                return false;
            }
            bool bResult = false;
            view.ShowConfirmationMessageWithCode("Tem certeza que deseja remover a configuração selecionada?", "Confirmação de exclusão", "confirmDeleteFilter", delegate (bool ret)
            {
                if (ret)
                {
                    var item = filterConfigs.FirstOrDefault (a => a.FilterId == filterId);
                    if (item != null)
                    {
                        filterConfigs.Remove (item);
                        bResult = true;
                    }
                }
            }, true, ConfirmationMessageIcon.Question, "Sim", "Não");

            return bResult;
        }

        /// <summary>
        /// Writes one record to an XML file chosen by the user, with the filter name as the
        /// suggested file name. Records with a Guid.Empty id are not exported.
        /// extraTypeForSerializer is passed to XmlSerializer as extra types it may meet inside the
        /// record. File.Create replaces an existing file after the dialog has asked to overwrite
        /// it.
        /// </summary>
        public static void ExportObjectListViewFilter(Core.Persistence.DxTreeListFilterPersistenceData item, Type[] extraTypeForSerializer = null)
        {
            if (item != null && item.FilterId != Guid.Empty)
            {
                using (var dlgSave = new SaveFileDialog())
                {
                    dlgSave.OverwritePrompt = true;
                    dlgSave.FileName = item.FilterName;
                    dlgSave.Filter = "Filter Config Files|*.xml";
                    if (dlgSave.ShowDialog () == System.Windows.Forms.DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty (dlgSave.FileName))
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer (typeof (Core.Persistence.DxTreeListFilterPersistenceData), extraTypeForSerializer);
                            using (System.IO.FileStream fs = System.IO.File.Create (dlgSave.FileName))
                            {
                                serializer.Serialize (fs, item);
                                fs.Close ();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a record from an XML file and appends it to the caller's list, returning true only
        /// when it was added. The file's contents are rejected if they do not deserialize to
        /// DxTreeListFilterPersistenceData, and so are those whose id matches an existing private
        /// record. Cancelling either dialog returns false.
        /// </summary>
        public static bool ImportObjectListViewFilter(IView view, List<Core.Persistence.DxTreeListFilterPersistenceData> filterConfigs, Type[] extraTypeForSerializer = null)
        {
            if (view == null || filterConfigs == null)
            {
                return false;
            }
            using (var dlgOpen = new OpenFileDialog())
            {
                dlgOpen.Filter = "Filter Config Files|*.xml";
                if (dlgOpen.ShowDialog () == System.Windows.Forms.DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty (dlgOpen.FileName))
                    {
                        Core.Persistence.DxTreeListFilterPersistenceData newFilter = null;
                        var serializer = new System.Xml.Serialization.XmlSerializer (typeof (Core.Persistence.DxTreeListFilterPersistenceData), extraTypeForSerializer);
                        using (System.IO.FileStream loadConfig = System.IO.File.OpenRead (dlgOpen.FileName))
                        {
                            var objLoaded = serializer.Deserialize (loadConfig);
                            newFilter = objLoaded as Core.Persistence.DxTreeListFilterPersistenceData;
                            loadConfig.Close ();
                        }
                        if (newFilter != null && filterConfigs != null)
                        {
                            var testItem = filterConfigs.FirstOrDefault (a => a.FilterId == newFilter.FilterId);
                            if (testItem != null && !testItem.IsShared)
                            {
                                view.ShowConfirmationMessage(@"As configurações dessa filtro foram exportadas por outro usuário, por esse motivo não será permitido sobrescrever e nem criar uma nova, caso o status de compartilhamento tenha sido alterado o usuário deve realizar o download dessa configuração.", delegate (bool ret) { }, 32, "Informação", null);
                               return false;
                            }

                            string newName = newFilter.FilterName;
                            // The name check here is exact and case-sensitive, unlike the trimmed,
                            // case-insensitive match in SaveFilter. The rename dialog reopens
                            // until the name is non-blank and not already used in the list.
                            if (filterConfigs.Any (a => a.FilterName == newName))
                            {
                                using (var iBox = new InputBox())
                                {
                                    iBox.Text = "Selecione o nome que deseja usar para gravar o filtro importado.";
                                    iBox.InputText = newName;

                                    bool bKeep = true;
                                    do
                                    {
                                        if (iBox.ShowDialog () == System.Windows.Forms.DialogResult.OK)
                                        {
                                            newName = iBox.InputText;
                                            if (!string.IsNullOrEmpty (newName) && !string.IsNullOrWhiteSpace (newName))
                                            {
                                                if (!filterConfigs.Any (a => a.FilterName == newName))
                                                {
                                                    bKeep = false;
                                                    newFilter.FilterName = newName;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    } while (bKeep);
                                }
                            }
                            // Reaching this point with testItem set means the existing record with
                            // this id is shared. Giving the import a new id leaves that record
                            // untouched, so both sit in the list.
                            if (testItem != null)//-> Recreate a new filter to avoid ovewriting filters that were not exported by this user 
                            {
                                newFilter.FilterId = System.Guid.NewGuid ();
                            }
                            filterConfigs.Add (newFilter);
                            return true;
                        }
                    }
                }
                dlgOpen?.Dispose ();
            }
            return false;
        }

        /// <summary>
        /// Runs OperationGetExpandedRows across all nodes of the tree and returns whatever it
        /// collected. A null grid gives null, not an empty sequence.
        /// </summary>
        public static IEnumerable<object> GetExpandedRows(TreeList grid)
        {
            if (grid == null)
            {
                return null;
            }

            OperationGetExpandedRows activeNodeIdsOperation = new OperationGetExpandedRows();
            grid.NodesIterator.DoOperation(activeNodeIdsOperation);
            return activeNodeIdsOperation.ExpandedRows;
        }

        /// <summary>
        /// Like GetExpandedRows, but the operation runs from the given node collection rather than
        /// the whole tree. It returns null when either argument is null.
        /// </summary>
        public static IEnumerable<TreeListNode> GetAllChildNodes(TreeList treelist, TreeListNodes nodes)
        {
            if (treelist == null || nodes == null)
            {
                return null;
            }

            OperationGetAllChild activeNodeIdsOperation = new OperationGetAllChild();
            treelist.NodesIterator.DoLocalOperation(activeNodeIdsOperation, nodes);
            return activeNodeIdsOperation.ChildNodes;
        }

        /// <summary>
        /// Casts each record to the interface into a new list holding the same references. A null
        /// list gives null.
        /// </summary>
        public static List<Atom.Core.Persistence.IFilterPersistenceData> ToBaseFilterPersistenceData(this List<Atom.Core.Persistence.DxTreeListFilterPersistenceData> filters)
        {
            return filters?.Cast<Atom.Core.Persistence.IFilterPersistenceData>().ToList();
        }

        /// <summary>
        /// The reverse cast. It throws InvalidCastException while the list is built if any element
        /// is not a DxTreeListFilterPersistenceData. A null list gives null.
        /// </summary>
        public static List<Atom.Core.Persistence.DxTreeListFilterPersistenceData> ToDxTreeListFilterPersistenceData(this List<Atom.Core.Persistence.IFilterPersistenceData> filters)
        {
            return filters?.Cast<Atom.Core.Persistence.DxTreeListFilterPersistenceData>().ToList();
        }
    }
}
