// Stand-in for DevExpress (not available here): DevExpress.XtraTreeList (TreeList, columns,
// nodes, operations, events). It only covers the members LapMonitor calls. The TreeList is a
// WinForms TreeView filled from its DataSource (child lists or key/parent fields), again when a
// bound list changes; it shows the first column's value, selects one node at a time and edits
// labels in place.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Mirrors the DevExpress tree list on a WinForms TreeView. Each TreeListNode wraps one
    /// TreeNode whose Tag points back to it, and TreeListNodes lists those wrappers over a
    /// TreeNodeCollection. TreeList builds the wrappers from DataSource and numbers them through
    /// NextId. It turns the TreeView's select, expand, collapse, label-edit and drag events into
    /// DevExpress-style events, and Selection and the focused-node events follow the TreeView's
    /// single selected node.
    /// </summary>
    public enum DragNodesMode
    {
        None,
        Single,
        Multiple
    }

    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public enum HitInfoType
    {
        None,
        Empty,
        Row,
        Cell,
        Button
    }

    public enum TreeListState
    {
        Regular,
        Editing,
        Dragging
    }

    public class TreeListHitInfo
    {
        internal TreeListHitInfo(TreeListNode node, HitInfoType hitInfoType)
        {
            Node = node;
            HitInfoType = hitInfoType;
        }

        public TreeListNode Node { get; }
        public HitInfoType HitInfoType { get; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
            : base(node)
        {
            OldNode = oldNode;
        }

        public TreeListNode OldNode { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance)
        {
            Node = node;
            Column = column;
            Appearance = appearance;
        }

        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    /// <summary>The drag source type named by the drag-and-drop behaviour.</summary>
    public class TreeListDragDropSource
    {
    }

    public class FilterPopupExcelDataEventArgs : Utils.FilterPopupExcelDataEventArgs<TreeListColumn>
    {
    }

    public class FilterPopupExcelParseFilterCriteriaEventArgs : Utils.FilterPopupExcelParseFilterCriteriaEventArgs<TreeListColumn>
    {
    }

    public class FilterPopupExcelQueryFilterCriteriaEventArgs : Utils.FilterPopupExcelQueryFilterCriteriaEventArgs<TreeListColumn>
    {
    }

    /// <summary>
    /// Only Editable is read, by ShowEditor. ReadOnly and PopulateServiceColumns are stored but
    /// change nothing, while in DevExpress ReadOnly blocks editing.
    /// </summary>
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool PopulateServiceColumns { get; set; }
    }

    /// <summary>
    /// None of these flags is read, so the view never changes with them. DevExpress shows or hides
    /// column headers, grid lines, the indicator and root lines by them.
    /// </summary>
    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowRoot { get; set; } = true;
        public DrawFocusRectStyle FocusRectStyle { get; set; }
    }

    public class TreeListOptionsFind
    {
        public bool AllowIncrementalSearch { get; set; }
        public bool ExpandNodesOnIncrementalSearch { get; set; }
        public bool ShowCloseButton { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool ShowConditionalFormattingItem { get; set; }
        public bool ShowExpandCollapseItems { get; set; } = true;
    }

    public class TreeListOptionsDragAndDrop
    {
        public DragNodesMode DragNodesMode { get; set; }
    }

    public class TreeListOptionsLayout
    {
        public DefaultBoolean StoreFormatRules { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool SelectNodesOnRightClick { get; set; }
    }

    public class TreeListFormatRuleCollection : List<object>
    {
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
    }

    /// <summary>The selected nodes: the focused node (one at a time) or those added by code.</summary>
    public class TreeListMultiSelection : List<TreeListNode>
    {
        public void UnselectAll()
        {
            Clear();
        }
    }

    public class TreeListNodesIterator
    {
        private readonly TreeList m_treeList;

        internal TreeListNodesIterator(TreeList treeList)
        {
            m_treeList = treeList;
        }

        public void DoOperation(TreeListOperation operation)
        {
            DoLocalOperation(operation, m_treeList.Nodes);
        }

        public void DoLocalOperation(TreeListOperation operation, TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes.ToList())
            {
                operation.Execute(node);
                DoLocalOperation(operation, node.Nodes);
            }
        }
    }

    public class TreeList : TreeView, ISupportInitialize
    {
        private object m_dataSource;
        private bool m_raisingFocus;
        private TreeListNode m_lastFocused;
        private int m_nextId;
        private readonly List<IBindingList> m_boundLists = new List<IBindingList>();

        public TreeList()
        {
            HideSelection = false;
            FullRowSelect = true;
            Nodes = new TreeListNodes(this, null, base.Nodes);
            NodesIterator = new TreeListNodesIterator(this);
        }

        public new TreeListNodes Nodes { get; }
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListMultiSelection Selection { get; } = new TreeListMultiSelection();
        public TreeListNodesIterator NodesIterator { get; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        /// <summary>
        /// Rules added here are never applied, unlike DevExpress, which formats cells by them.
        /// </summary>
        public TreeListFormatRuleCollection FormatRules { get; } = new TreeListFormatRuleCollection();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public string ChildListFieldName { get; set; }
        public string ImageIndexFieldName { get; set; }
        public bool EnableDynamicLoading { get; set; }
        /// <summary>
        /// Setting this shows nothing, whereas DevExpress shows or hides its find panel.
        /// </summary>
        public bool FindPanelVisible { get; set; }
        public TreeListColumn FocusedColumn { get; set; }
        public TreeListState State => SelectedNode != null && SelectedNode.IsEditing ? TreeListState.Editing : TreeListState.Regular;

        public object SelectImageList
        {
            get => ImageList;
            set => ImageList = value as ImageList;
        }

        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
        }

        public object DataSource
        {
            get => m_dataSource;
            set
            {
                m_dataSource = value;
                RefreshDataSource();
            }
        }

        public TreeListNode FocusedNode
        {
            get => SelectedNode?.Tag as TreeListNode;
            set
            {
                SelectedNode = value?.TreeNode;
                if (value == null)
                {
                    Selection.Clear();
                    RaiseFocusChanged();
                }
            }
        }

        public int TopVisibleNodeIndex
        {
            get => TopNode?.Tag is TreeListNode node ? GetVisibleIndexByNode(node) : 0;
            set
            {
                TreeListNode node = GetNodeByVisibleIndex(value);
                if (node != null)
                {
                    TopNode = node.TreeNode;
                }
            }
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event EventHandler SelectionChanged;
        public new event NodeEventHandler AfterExpand;
        public new event NodeEventHandler AfterCollapse;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event EventHandler HiddenEditor;

        /// <summary>With a handler the node texts are owner-drawn in the colours the handler sets.</summary>
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle
        {
            add
            {
                m_nodeCellStyle += value;
                DrawMode = TreeViewDrawMode.OwnerDrawText;
            }
            remove
            {
                m_nodeCellStyle -= value;
            }
        }

        private GetCustomNodeCellStyleEventHandler m_nodeCellStyle;

        /// <summary>
        /// Builds the nodes again from the data source, keeping the focused record. As a bound
        /// TreeList does, it follows the changes of the data source's lists (and child lists).
        /// </summary>
        public void RefreshDataSource()
        {
            object focused = FocusedNode?.DataRecord;
            BeginUpdate();
            try
            {
                base.Nodes.Clear();
                Selection.Clear();
                m_nextId = 0;
                foreach (IBindingList list in m_boundLists)
                {
                    list.ListChanged -= OnBoundListChanged;
                }
                m_boundLists.Clear();
                Follow(m_dataSource);
                if (m_dataSource is System.Collections.IEnumerable records)
                {
                    List<object> all = records.Cast<object>().ToList();
                    if (!string.IsNullOrEmpty(ChildListFieldName) && all.Any(r => GetProperty(r, ChildListFieldName) != null))
                    {
                        AddChildren(Nodes, all);
                    }
                    else
                    {
                        AddByParent(all);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
            TreeListNode again = focused == null ? null : FindNode(n => ReferenceEquals(n.DataRecord, focused));
            if (again != null)
            {
                SelectedNode = again.TreeNode;
            }
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            return node?.DataRecord;
        }

        public object GetRow(int nodeId)
        {
            return FindNodeByID(nodeId)?.DataRecord;
        }

        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            Collect(Nodes, list);
            return list;
        }

        public TreeListNode FindNode(Predicate<TreeListNode> match)
        {
            return GetNodeList().FirstOrDefault(n => match(n));
        }

        public TreeListNode FindNodeByID(int nodeId)
        {
            return FindNode(n => n.Id == nodeId);
        }

        public TreeListNode FindNodeByKeyID(object keyId)
        {
            return FindNode(n => Equals(GetProperty(n.DataRecord, KeyFieldName), keyId));
        }

        public TreeListNode FindNodeByFieldValue(string fieldName, object value)
        {
            return FindNode(n => Equals(GetProperty(n.DataRecord, fieldName), value));
        }

        public new TreeListNode GetNodeAt(Point point)
        {
            return base.GetNodeAt(point)?.Tag as TreeListNode;
        }

        /// <summary>
        /// Only Row or Empty is reported, taken from the node under the point. DevExpress also
        /// tells cells, expand buttons, column headers and other areas apart.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeListNode node = GetNodeAt(point);
            return new TreeListHitInfo(node, node == null ? HitInfoType.Empty : HitInfoType.Row);
        }

        public int GetVisibleIndexByNode(TreeListNode node)
        {
            return VisibleNodes().IndexOf(node);
        }

        public TreeListNode GetNodeByVisibleIndex(int index)
        {
            List<TreeListNode> visible = VisibleNodes();
            return index >= 0 && index < visible.Count ? visible[index] : null;
        }

        public void MakeNodeVisible(TreeListNode node)
        {
            node?.TreeNode.EnsureVisible();
        }

        public void ExpandToLevel(int level)
        {
            foreach (TreeListNode node in GetNodeList())
            {
                if (node.Level <= level)
                {
                    node.TreeNode.Expand();
                }
            }
        }

        /// <summary>Sorts the nodes by the column's text (SortOrder.None restores the data order).</summary>
        public void Sort(TreeListNode node, TreeListColumn column, SortOrder order, bool recursive)
        {
            if (order == SortOrder.None)
            {
                TreeViewNodeSorter = null;
                RefreshDataSource();
                return;
            }
            int sign = order == SortOrder.Descending ? -1 : 1;
            TreeViewNodeSorter = new NodeSorter(sign);
            base.Sort();
        }

        public void ShowEditor()
        {
            if (OptionsBehavior.Editable && SelectedNode != null)
            {
                LabelEdit = true;
                SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Reads nothing from the stream, while DevExpress restores the saved layout from it.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
        }

        public void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
        }

        /// <summary>
        /// Writes nothing to the stream, unlike DevExpress, which saves the layout there.
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal int NextId()
        {
            return m_nextId++;
        }

        internal string GetDisplayText(object record)
        {
            TreeListColumn column = Columns.FirstOrDefault(c => c.Visible && !string.IsNullOrEmpty(c.FieldName));
            object value = column == null ? record : GetProperty(record, column.FieldName);
            return value?.ToString() ?? string.Empty;
        }

        internal static object GetProperty(object record, string name)
        {
            if (record == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            return TypeDescriptor.GetProperties(record).Find(name, true)?.GetValue(record);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            if (m_nodeCellStyle == null || !(e.Node?.Tag is TreeListNode node))
            {
                e.DrawDefault = true;
                return;
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            var appearance = new AppearanceObject
            {
                BackColor = selected ? SystemColors.Highlight : BackColor,
                ForeColor = selected ? SystemColors.HighlightText : ForeColor
            };
            m_nodeCellStyle(this, new GetCustomNodeCellStyleEventArgs(node, Columns.FirstOrDefault(), appearance));
            using (var brush = new SolidBrush(appearance.BackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, e.Node.Text, appearance.IsFontSet ? appearance.Font : Font, e.Bounds, appearance.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }

        /// <summary>
        /// Each selection change leaves only the new node in Selection, even with
        /// OptionsSelection.MultiSelect, where DevExpress keeps several selected nodes.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            Selection.Clear();
            if (e.Node?.Tag is TreeListNode node)
            {
                Selection.Add(node);
            }
            RaiseFocusChanged();
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            AfterExpand?.Invoke(this, new NodeEventArgs(e.Node?.Tag as TreeListNode));
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            AfterCollapse?.Invoke(this, new NodeEventArgs(e.Node?.Tag as TreeListNode));
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            LabelEdit = false;
            if (e.Label != null)
            {
                var args = new BaseContainerValidateEditorEventArgs(e.Label);
                ValidatingEditor?.Invoke(this, args);
                e.CancelEdit = !args.Valid;
            }
            HiddenEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the drag is started. A drop onto the tree moves nothing here, whereas DevExpress
        /// moves the dropped nodes when DragNodesMode is set.
        /// </summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (OptionsDragAndDrop.DragNodesMode != DragNodesMode.None && e.Item is TreeNode treeNode && treeNode.Tag is TreeListNode node)
            {
                DoDragDrop(node, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private void Follow(object list)
        {
            if (list is IBindingList bindingList && !m_boundLists.Contains(bindingList))
            {
                bindingList.ListChanged += OnBoundListChanged;
                m_boundLists.Add(bindingList);
            }
        }

        private void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshDataSource));
            }
            else
            {
                RefreshDataSource();
            }
        }

        private void RaiseFocusChanged()
        {
            if (m_raisingFocus)
            {
                return;
            }
            m_raisingFocus = true;
            try
            {
                TreeListNode node = FocusedNode;
                FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(m_lastFocused, node));
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                m_lastFocused = node;
            }
            finally
            {
                m_raisingFocus = false;
            }
        }

        private void AddChildren(TreeListNodes parent, IEnumerable<object> records)
        {
            foreach (object record in records)
            {
                TreeListNode node = parent.AddNode(record);
                if (GetProperty(record, ChildListFieldName) is System.Collections.IEnumerable children && !(children is string))
                {
                    Follow(children);
                    AddChildren(node.Nodes, children.Cast<object>());
                }
            }
        }

        private void AddByParent(List<object> records)
        {
            var byKey = new Dictionary<object, TreeListNode>();
            var pending = new List<(object Record, TreeListNode Node)>();
            foreach (object record in records)
            {
                TreeListNode node = new TreeListNode(this, record);
                object key = GetProperty(record, KeyFieldName);
                if (key != null && !byKey.ContainsKey(key))
                {
                    byKey[key] = node;
                }
                pending.Add((record, node));
            }
            foreach ((object record, TreeListNode node) in pending)
            {
                object parentKey = GetProperty(record, ParentFieldName);
                if (parentKey != null && byKey.TryGetValue(parentKey, out TreeListNode parent) && parent != node)
                {
                    parent.Nodes.Attach(node);
                }
                else
                {
                    Nodes.Attach(node);
                }
            }
        }

        private static void Collect(TreeListNodes nodes, List<TreeListNode> list)
        {
            foreach (TreeListNode node in nodes)
            {
                list.Add(node);
                Collect(node.Nodes, list);
            }
        }

        private List<TreeListNode> VisibleNodes()
        {
            var list = new List<TreeListNode>();
            for (TreeNode node = base.Nodes.Count > 0 ? base.Nodes[0] : null; node != null; node = node.NextVisibleNode)
            {
                if (node.Tag is TreeListNode listNode)
                {
                    list.Add(listNode);
                }
            }
            return list;
        }

        private sealed class NodeSorter : System.Collections.IComparer
        {
            private readonly int m_sign;

            public NodeSorter(int sign)
            {
                m_sign = sign;
            }

            public int Compare(object x, object y)
            {
                return m_sign * string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.CurrentCultureIgnoreCase);
            }
        }
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class TreeListAppearanceCollection
    {
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    }

    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool ShowInCustomizationForm { get; set; } = true;
    }

    public class TreeListColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>The child nodes of a node (or the roots), over the TreeNodes of the TreeView.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly TreeList m_treeList;
        private readonly TreeListNode m_parent;
        private readonly TreeNodeCollection m_treeNodes;

        internal TreeListNodes(TreeList treeList, TreeListNode parent, TreeNodeCollection treeNodes)
        {
            m_treeList = treeList;
            m_parent = parent;
            m_treeNodes = treeNodes;
        }

        public int Count => m_treeNodes.Count;

        public TreeListNode this[int index] => (TreeListNode)m_treeNodes[index].Tag;

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return m_treeNodes.Cast<TreeNode>().Select(n => (TreeListNode)n.Tag).ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal TreeListNode AddNode(object record)
        {
            var node = new TreeListNode(m_treeList, record);
            Attach(node);
            return node;
        }

        internal void Attach(TreeListNode node)
        {
            m_treeNodes.Add(node.TreeNode);
        }
    }

    public class TreeListNode
    {
        internal TreeListNode(XtraTreeList.TreeList treeList, object record)
        {
            TreeList = treeList;
            DataRecord = record;
            Id = treeList.NextId();
            TreeNode = new TreeNode(treeList.GetDisplayText(record)) { Tag = this };
            Nodes = new TreeListNodes(treeList, this, TreeNode.Nodes);
            if (!string.IsNullOrEmpty(treeList.ImageIndexFieldName) && XtraTreeList.TreeList.GetProperty(record, treeList.ImageIndexFieldName) is int imageIndex)
            {
                TreeNode.ImageIndex = imageIndex;
                TreeNode.SelectedImageIndex = imageIndex;
            }
        }

        public XtraTreeList.TreeList TreeList { get; }
        public int Id { get; }
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode => TreeNode.Parent?.Tag as TreeListNode;
        public bool HasChildren => TreeNode.Nodes.Count > 0;
        /// <summary>
        /// Always true here, while in DevExpress a node can be hidden.
        /// </summary>
        public bool Visible => true;
        public int Level => TreeNode.Level;
        public bool Focused => TreeList.FocusedNode == this;
        public bool IsSelected => TreeList.Selection.Contains(this);
        public CheckState CheckState { get; set; }

        public bool Selected
        {
            get => IsSelected;
            set
            {
                if (value && !TreeList.OptionsSelection.MultiSelect)
                {
                    // Without multi-selection, as in DevExpress, the selected node is the focused one.
                    TreeList.FocusedNode = this;
                }
                if (value && !IsSelected)
                {
                    TreeList.Selection.Add(this);
                }
                else if (!value)
                {
                    TreeList.Selection.Remove(this);
                }
            }
        }

        public bool Expanded
        {
            get => TreeNode.IsExpanded;
            set
            {
                if (value)
                {
                    TreeNode.Expand();
                }
                else
                {
                    TreeNode.Collapse();
                }
            }
        }

        internal object DataRecord { get; }
        internal TreeNode TreeNode { get; }

        public object GetValue(object column)
        {
            string field = column is TreeListColumn treeListColumn ? treeListColumn.FieldName : column?.ToString();
            return XtraTreeList.TreeList.GetProperty(DataRecord, field);
        }

        public void Expand(bool recursive = false)
        {
            if (recursive)
            {
                TreeNode.ExpandAll();
            }
            else
            {
                TreeNode.Expand();
            }
        }

        public void Collapse(bool recursive = false)
        {
            TreeNode.Collapse(!recursive);
        }

        public bool HasAsParent(TreeListNode node)
        {
            for (TreeListNode parent = ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (parent == node)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);
    }
}
