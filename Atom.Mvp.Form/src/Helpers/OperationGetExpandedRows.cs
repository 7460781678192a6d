/*
 * Node visitor that records the key-field value of each visited node that has children and is
 * expanded, read from the column named by the tree's KeyFieldName. Values are kept as objects,
 * nulls included, in visiting order.
 */
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Collections.Generic;

namespace Atom.Mvp.Form.Helpers
{
    public class OperationGetExpandedRows : TreeListOperation
    {
        public OperationGetExpandedRows()
        { }

        private IList<object> expandedRows = new List<object>();

        public IList<object> ExpandedRows
        {
            get { return expandedRows; }
            private set { this.expandedRows = value; }
        }

        public override void Execute(TreeListNode node)
        {
            if (node == null)
                return;

            if (node.HasChildren && node.Expanded)
                ExpandedRows.Add(node.GetValue(node.TreeList.KeyFieldName));
        }
    }
}
