/*
 * Captures and restores a DevExpress TreeList's view state: which nodes are expanded and selected,
 * the focused node and column, and the top visible row. It stores node identifiers of type TID
 * rather than node objects, so the state survives a reload of the tree's data. SaveState reads
 * identifiers either through the optional getID delegate or from the column named by KeyFieldName,
 * and LoadState later finds the nodes again by those identifiers. LoadState works from whatever
 * was last stored; after Clear that is empty lists and default identifiers.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Helpers
{
    public class DxTreeListViewStateHelper<TID>
    {
        public DxTreeListViewStateHelper(TreeList treeList)
        {
            _treeList = treeList;
            _listExpandedNodeId = new List<TID>();
            _listSelectedNodeId = new List<TID>();
        }

        /// <summary>
        /// When getID is given, every save and restore goes through it and lookups scan nodes with
        /// FindNode. When it is null, key-field values and FindNodeByKeyID are used instead.
        /// </summary>
        public DxTreeListViewStateHelper(TreeList treeList, Func<TreeListNode, TID> getID) 
            : this(treeList)
        {
            _extIDGetNode = getID;
        }

        private TreeList _treeList;
        private Func<TreeListNode, TID> _extIDGetNode;

        private List<TID> _listExpandedNodeId;
        private List<TID> _listSelectedNodeId;

        private TID _focusedNodeId;
        private TreeListColumn _focusedColumn;
        private TID _topVisibleNodeId;

        /// <summary>
        /// Counts every SaveState call, including calls that end in Clear; Clear itself does not
        /// reset it.
        /// </summary>
        private int _saveStateCount;

        public int SaveCount
        {
            get { return _saveStateCount; }
        }

        /// <summary>
        /// Resets only the stored state. The tree, the delegate and the save counter are kept.
        /// </summary>
        public void Clear()
        {
            _listExpandedNodeId.Clear();
            _listSelectedNodeId.Clear();

            _focusedNodeId = default(TID);
            _focusedColumn = null;
            _topVisibleNodeId = default(TID);
        }

        /// <summary>
        /// Restores inside BeginUpdate/EndUpdate in a fixed order: collapse all, re-expand, focus,
        /// select, focused column, then top row. The top row is set in finally, so EndUpdate still
        /// runs if a lookup throws. Expansion comes first so the parents of the focused and top
        /// nodes are already open when their visible index is computed.
        /// </summary>
        public void LoadState()
        {
            //    load expanded now
            //    then focused node
            //    then selected node
            //    then top visible node
            _treeList.BeginUpdate();

            try
            {
                // Collapsing first means any node not in the saved list ends up collapsed rather
                // than keeping its current state.
                _treeList.CollapseAll();

                foreach (TID id in _listExpandedNodeId)
                {
                    TreeListNode node = null;

                    if (_extIDGetNode != null)
                        node = _treeList.FindNode(a =>
                        {
                            var currentId = _extIDGetNode(a);
                            // A node whose delegate result is null never matches, so Equals is
                            // never called on null.
                            if (currentId is null)
                                return false;

                            return currentId.Equals(id);
                        });
                    else
                        node = _treeList.FindNodeByKeyID(id);

                    // Identifiers that no longer exist in the tree are skipped without error.
                    if (node != null)
                        node.Expanded = true;
                }

                if (_extIDGetNode != null)
                    _treeList.FocusedNode = _treeList.FindNode(a => 
                    {
                        var currentId = _extIDGetNode(a);
                        if (currentId is null)
                            return false;

                        return currentId.Equals(_focusedNodeId);
                    });
                else
                    _treeList.FocusedNode = _treeList.FindNodeByKeyID(_focusedNodeId);

                foreach (TID id in _listSelectedNodeId)
                {
                    TreeListNode node = null;

                    if (_extIDGetNode != null)
                        node = _treeList.FindNode(a =>
                        {
                            var currentId = _extIDGetNode(a);
                            if (currentId is null)
                                return false;

                            return currentId.Equals(id);
                        });
                    else
                        node = _treeList.FindNodeByKeyID(id);

                    // Stored nodes are added to the current selection; nothing here clears that
                    // selection first.
                    if (node != null)
                        _treeList.Selection.Add(node);
                }

                _treeList.FocusedColumn = _focusedColumn;
            }
            finally
            {
                // When no top-row identifier was stored (null for a reference-type TID), the
                // focused node's identifier is used for scrolling instead.
                if (_topVisibleNodeId == null)
                    _topVisibleNodeId = _focusedNodeId;

                TreeListNode topNode = null;
                if (_extIDGetNode != null)
                    topNode = _treeList.FindNode(a =>
                    {
                        var currentId = _extIDGetNode(a);
                        if (currentId is null)
                            return false;

                        return currentId.Equals(_topVisibleNodeId);
                    });
                else
                    topNode = _treeList.FindNodeByKeyID(_topVisibleNodeId);

                // Converts the found node back to a visible index, because the grid scrolls by
                // index and the index may differ after a reload.
                _treeList.TopVisibleNodeIndex = _treeList.GetVisibleIndexByNode(topNode);

                _treeList.EndUpdate();
            }
        }

        /// <summary>
        /// Saves only when a node has focus or forceSaveState is true; otherwise it clears the
        /// stored state, so a later LoadState collapses the tree. With force and no focused node,
        /// the expanded and selected lists are refreshed but the previous focused identifier is
        /// kept.
        /// </summary>
        public void SaveState(bool forceSaveState = false)
        {
            _saveStateCount++;
            if (_treeList.FocusedNode != null || forceSaveState)
            {
                // Fresh lists replace the old ones, and the null fallback yields an empty list.
                _listExpandedNodeId = new List<TID>(GetExpandedRows() ?? new TID[0]);
                _listSelectedNodeId = new List<TID>(GetSelectedRows() ?? new TID[0]);

                if (_treeList.FocusedNode != null)
                {
                    object id = null;
                    if (_extIDGetNode != null)
                        id = _extIDGetNode(_treeList.FocusedNode);
                    else
                        id = _treeList.FocusedNode?.GetValue(_treeList.KeyFieldName);

                    // The key value is unboxed to TID, so the key column must hold TID values; a
                    // null key becomes default(TID).
                    _focusedNodeId = id == null ? default(TID) : (TID)id;
                }

                _focusedColumn = _treeList.FocusedColumn;

                // The top row is taken by visible index but stored as an identifier, since indexes
                // shift when the data changes.
                var topNode = _treeList.GetNodeByVisibleIndex(_treeList.TopVisibleNodeIndex);
                object tid = null;
                if (_extIDGetNode != null)
                    tid = topNode != null ? _extIDGetNode(topNode) : null;
                else
                    tid = topNode != null ? topNode.GetValue(_treeList.KeyFieldName) : null;

                _topVisibleNodeId = tid == null ? default(TID) : (TID)tid;
            }
            else
                Clear();
        }

        /// <summary>
        /// NodesIterator calls the operation once per node, and the result holds identifiers of
        /// expanded nodes that have children.
        /// </summary>
        private IEnumerable<TID> GetExpandedRows()
        {
            OperationGetExpandedRows action = new OperationGetExpandedRows(_extIDGetNode);

            _treeList.NodesIterator.DoOperation(action);

            return action.ExpandedRows();
        }

        private IEnumerable<TID> GetSelectedRows()
        {
            List<TID> result = new List<TID>();

            // Nodes whose identifier is null are left out of the result.
            if (_treeList?.Selection != null)
            {
                foreach (TreeListNode node in _treeList.Selection)
                {
                    object id = null;
                    if (_extIDGetNode != null)
                        id = _extIDGetNode(node);
                    else
                        id = node.GetValue(_treeList.KeyFieldName);

                    if (id != null)
                        result.Add((TID)id);
                }
            }

            return result;
        }

        /// <summary>
        /// Per-node visitor that records the identifier of each node that has children and is
        /// expanded. A leaf node is skipped even if its Expanded flag is set, and so is a node
        /// whose identifier is null.
        /// </summary>
        internal sealed class OperationGetExpandedRows : TreeListOperation
        {
            public OperationGetExpandedRows(Func<TreeListNode, TID> getID)
            {
                _extIDGetNode = getID;
            }

            private Func<TreeListNode, TID> _extIDGetNode;

            private List<TID> _expandedRows = new List<TID>();

            public IEnumerable<TID> ExpandedRows()
            {
                return _expandedRows;
            }

            public override void Execute(TreeListNode node)
            {
                if (node == null)
                    return;

                if (node.HasChildren && node.Expanded)
                {
                    object id = null;
                    if (_extIDGetNode != null)
                        id = _extIDGetNode(node);
                    else
                        id = node.GetValue(node.TreeList.KeyFieldName);

                    if (id != null)
                        _expandedRows.Add((TID)id);
                }
            }
        }
    }
}
