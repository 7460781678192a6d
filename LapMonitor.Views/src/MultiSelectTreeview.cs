/*
 * Keeps its own list of selected nodes beside the single native selection and shows that list by
 * recolouring nodes instead of using the native highlight. Clicks, keyboard selection and both
 * selection setters reset or extend the list through SelectNode and UnselectNode, the only places
 * that change a node's colours.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LapMonitor.Views
{
    /// <summary>
    /// Tree view whose nodes can be selected several at once (Ctrl+click adds or removes a node,
    /// Shift+click adds the visible nodes between the last clicked node and this one). Selected
    /// nodes are drawn with the system highlight colours; a node's own background colour, set by
    /// SetNodeBackgroundColor, comes back when it is unselected.
    /// </summary>
    public class MultiSelectTreeview : TreeView
    {
        /// <summary>
        /// Colour a node gets back when unselected; a node without an entry falls back to the
        /// tree's BackColor.
        /// </summary>
        private readonly Dictionary<TreeNode, Color> _nodeBackColors = new Dictionary<TreeNode, Color>();
        private List<TreeNode> _selectedNodes = new List<TreeNode>();
        /// <summary>
        /// Anchor of a Shift range: the node of the last click, whatever its button or modifier.
        /// </summary>
        private TreeNode _lastNode;

        public bool EnableMultiSelect { get; set; } = true;

        /// <summary>
        /// Set while something is dragged over the tree.
        /// </summary>
        public bool IsDragOver { get; set; }

        /// <summary>
        /// The getter hands out the internal list itself, not a copy; the setter treats null as
        /// empty, skips duplicates through SelectNode and leaves the base SelectedNode unchanged.
        /// </summary>
        public List<TreeNode> SelectedNodes
        {
            get => _selectedNodes;
            set
            {
                ClearSelectedNodes();
                foreach (var node in value ?? new List<TreeNode>())
                {
                    SelectNode(node);
                }
            }
        }

        public new TreeNode SelectedNode
        {
            get => base.SelectedNode;
            set
            {
                // Clearing first means that when setting base.SelectedNode below raises
                // AfterSelect, the node is already in the list and OnAfterSelect does not clear it
                // again.
                ClearSelectedNodes();
                if (value != null)
                {
                    SelectNode(value);
                }
                base.SelectedNode = value;
            }
        }

        public void ClearSelectedNodes()
        {
            // Iterates over a copy because UnselectNode removes from _selectedNodes, and changing
            // a list while enumerating it throws.
            foreach (var node in _selectedNodes.ToList())
            {
                UnselectNode(node);
            }
        }

        public void SetNodeBackgroundColor(TreeNode node, Color color)
        {
            if (node == null)
            {
                return;
            }

            _nodeBackColors[node] = color;
            // A selected node keeps the highlight; the stored colour shows once it is unselected.
            if (!_selectedNodes.Contains(node))
            {
                node.BackColor = color;
            }
        }

        public void SuspendDrawing()
        {
            BeginUpdate();
        }

        public void ResumeDrawing()
        {
            EndUpdate();
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // The base selection is left to this class's own list.
            base.OnBeforeSelect(e);
            // With Ctrl or Shift held the native selection does not move, so the multi-selection
            // is not reset by the AfterSelect of that click.
            e.Cancel = EnableMultiSelect && (ModifierKeys & (Keys.Control | Keys.Shift)) != 0;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left && EnableMultiSelect && (ModifierKeys & Keys.Control) != 0)
            {
                if (_selectedNodes.Contains(e.Node))
                {
                    UnselectNode(e.Node);
                }
                else
                {
                    SelectNode(e.Node);
                }
            }
            else if (e.Button == MouseButtons.Left && EnableMultiSelect && (ModifierKeys & Keys.Shift) != 0 && _lastNode != null)
            {
                // Adds the range without clearing the current selection; with no earlier click,
                // Shift falls through to the plain-click branch below.
                SelectRange(_lastNode, e.Node);
            }
            else if (e.Button == MouseButtons.Left || !_selectedNodes.Contains(e.Node))
            {
                // Reached by a plain left click, or by another button on an unselected node; a
                // right click on a selected node keeps the whole selection.
                ClearSelectedNodes();
                SelectNode(e.Node);
            }

            _lastNode = e.Node;
            base.OnNodeMouseClick(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // A selection by keyboard or code selects this node alone.
            if (e.Node != null && !_selectedNodes.Contains(e.Node))
            {
                ClearSelectedNodes();
                SelectNode(e.Node);
            }
            base.OnAfterSelect(e);
        }

        private void SelectRange(TreeNode from, TreeNode to)
        {
            var visible = new List<TreeNode>();
            // Walks the nodes as shown, from TopNode at the current scroll position, so nodes
            // scrolled above it or inside collapsed parents are left out.
            for (var node = TopNode ?? (Nodes.Count > 0 ? Nodes[0] : null); node != null; node = node.NextVisibleNode)
            {
                visible.Add(node);
            }

            int a = visible.IndexOf(from);
            int b = visible.IndexOf(to);
            if (a < 0 || b < 0)
            {
                SelectNode(to);
                return;
            }

            // Both ends are included in either click order: from at index 5 and to at index 2
            // selects indexes 2, 3, 4 and 5.
            for (int i = System.Math.Min(a, b); i <= System.Math.Max(a, b); i++)
            {
                SelectNode(visible[i]);
            }
        }

        private void SelectNode(TreeNode node)
        {
            if (node == null || _selectedNodes.Contains(node))
            {
                return;
            }

            _selectedNodes.Add(node);
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        private void UnselectNode(TreeNode node)
        {
            _selectedNodes.Remove(node);
            node.BackColor = _nodeBackColors.TryGetValue(node, out var color) ? color : BackColor;
            node.ForeColor = ForeColor;
        }
    }
}
