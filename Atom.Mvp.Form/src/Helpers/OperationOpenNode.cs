/*
 * Node visitor that expands each visited node whose key-field value matches one of the given
 * identifiers, provided the node has children and is still collapsed. Nodes that are already
 * expanded, leaf nodes and null nodes are left alone.
 */
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Helpers
{
    public class OperationOpenNode<TID> : TreeListOperation
    {
        private IEnumerable<TID> _nodeIDs;

        public OperationOpenNode(IEnumerable<TID> nodeIds)
        {
            _nodeIDs = nodeIds;
        }

        public override void Execute(TreeListNode node)
        {
            var nodeId = node?.GetValue(node.TreeList.KeyFieldName);
            if (node != null && node.HasChildren && !node.Expanded && IsMatch(nodeId))
            {
                node.Expand(false);
            }
        }

        /// <summary>
        /// A key matches only when it is boxed as TID exactly; an int key with TID set to long
        /// never matches. Null entries in the list are skipped, and a null list matches nothing.
        /// </summary>
        bool IsMatch(object nodeId)
        {
            if (nodeId is TID && nodeId != null)
            {
                var tid = (TID)nodeId;

                if (tid != null && _nodeIDs != null)
                    foreach (var id in _nodeIDs)
                        if (id != null && tid.Equals(id))
                            return true;
            }

            return false;
        }
    }
}
