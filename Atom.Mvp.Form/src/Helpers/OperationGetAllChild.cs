/*
 * Node visitor for a DevExpress tree list that collects every non-null node it receives into
 * ChildNodes, in the order the iterator visits them. Reusing the same instance keeps appending to
 * the same list.
 */
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Helpers
{
    public class OperationGetAllChild : TreeListOperation
    {
        private List<TreeListNode> _childNodes = new List<TreeListNode>();

        public OperationGetAllChild()
        { }

        public List<TreeListNode> ChildNodes
        {
            get { return _childNodes; }
            private set { this._childNodes = value; }
        }

        public override void Execute(TreeListNode node)
        {
            if (node == null)
                return;

            ChildNodes.Add(node);
        }
    }
}
