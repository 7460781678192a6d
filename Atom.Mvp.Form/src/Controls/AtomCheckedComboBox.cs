/*
 * Provides a combo box whose list is a pop-up form holding a checkable list box, and whose text
 * shows the checked values. CheckBoxItemForm owns the list. The combo forwards Items,
 * CheckedItems, CheckOnClick and DisplayMember to it, and refreshes its own Text from the form's
 * GetValue after each change made through its methods. Dropping down (by mouse or the Down key)
 * places the form under the combo and sizes it to fit the items. Activating the form records the
 * current text and check states. Deactivating it closes the form with a result: Enter gives true,
 * Escape gives false, and losing focus gives true. The inner CheckedListBoxCustom adds
 * single-select mode, disabled rows, hover highlighting and optional per-item images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Atom.Mvp.Form.Controls
{
    [Designer(typeof(ComponentDesigner))]
    public partial class AtomCheckedComboBox : ComboBox
    {
        #region 字段

        private IContainer components;

        /// <summary>
        /// Created in the constructor and disposed with the combo; every forwarding property and
        /// method below reads through it, so it must exist before any of them is used.
        /// </summary>
        private CheckBoxItemForm itemForm;

        private string valueSeparator = "_";

        #endregion

        #region 构造函数

        public AtomCheckedComboBox()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            valueSeparator = "_";
            // The native drop-down is kept one pixel high because the items are shown in itemForm
            // instead.
            DropDownHeight = 1;
            DropDownStyle = ComboBoxStyle.DropDown;
            // The form must be built before the next line, since CheckOnClick writes to
            // itemForm.CheckedListBox and would fail on a null form.
            itemForm = new CheckBoxItemForm(this);
            CheckOnClick = true;
            // An empty strip means a right-click shows no items instead of the text box's default
            // edit menu.
            ContextMenuStrip = new ContextMenuStrip();
        }

        #endregion

        #region 事件

        public event ItemCheckEventHandler? ItemCheck;

        public event EventHandler<object>? ItemChecked;

        #endregion

        #region 属性

        /// <summary>
        /// 值的分隔符
        /// </summary>
        public string ValueSeparator
        {
            get => valueSeparator;
            set => valueSeparator = value;
        }

        /// <summary>
        /// These properties reach into the pop-up's list box, so setting them affects what the
        /// pop-up shows, not the base ComboBox list.
        /// </summary>
        public bool CheckOnClick
        {
            get => itemForm.CheckedListBox.CheckOnClick;
            set => itemForm.CheckedListBox.CheckOnClick = value;
        }

        public string DisplayMember
        {
            get => itemForm.CheckedListBox.DisplayMember;
            set => itemForm.CheckedListBox.DisplayMember = value;
        }

        /// <summary>
        /// Adding items here fills the pop-up list; the base ComboBox item collection is not used
        /// for display.
        /// </summary>
        public CheckedListBox.ObjectCollection Items => itemForm.CheckedListBox.Items;

        public CheckedListBox.CheckedItemCollection CheckedItems => itemForm.CheckedListBox.CheckedItems;

        public CheckedListBox.CheckedIndexCollection CheckedIndices => itemForm.CheckedListBox.CheckedIndices;

        /// <summary>
        /// Computed by the form on every read rather than stored.
        /// </summary>
        public bool ValueChanged => itemForm.ValueChanged();

        /// <summary>
        /// 弹窗单选模式
        /// </summary>
        public bool UseSingleMode
        {
            get => itemForm.UseSingleMode();
            set
            {
                itemForm.UseSingleMode(value);
                // Switching mode can change which items count as checked, so the text is rebuilt
                // from the form.
                Text = itemForm.GetValue();
            }
        }

        /// <summary>
        /// 内容项图片处理器
        /// </summary>
        public Func<object, Image> ImageGetter
        {
            get => itemForm.CheckedListBox.ImageGetter();
            set => itemForm.CheckedListBox.SetImageGetter(value);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取项是否选中
        /// </summary>
        /// <param name="index">索引位置</param>
        public bool GetItemChecked(int index)
        {
            if (index < 0 || Items == null || index > Items.Count)
            {
                throw new ArgumentOutOfRangeException("index", "超出项范围");
            }

            return itemForm.CheckedListBox.GetItemChecked(index);
        }

        /// <summary>
        /// 设置项是否选中
        /// </summary>
        /// <param name="index">索引位置</param>
        /// <param name="isChecked">是否选中</param>
        /// <param name="raiseEvent">是否引发事件，默认为true</param>
        public void SetItemChecked(int index, bool isChecked, bool raiseEvent = true)
        {
            if (index < 0 || Items == null || index > Items.Count)
            {
                throw new ArgumentOutOfRangeException("index", "超出项范围");
            }

            // The finally block resumes event raising even if SetItemChecked throws, so a failed
            // silent call does not leave the list muted.
            try
            {
                if (!raiseEvent)
                {
                    itemForm.CheckedListBox.SuspendRaiseEvent();
                }

                itemForm.CheckedListBox.SetItemChecked(index, isChecked);
            }
            finally
            {
                if (!raiseEvent)
                {
                    itemForm.CheckedListBox.ResumeRaiseEvent();
                }
            }

            // Text is refreshed in both cases, so a silent change still updates what the combo
            // shows.
            Text = itemForm.GetValue();
        }

        /// <summary>
        /// 获取项状态
        /// </summary>
        /// <param name="index">索引位置</param>
        public CheckState GetItemCheckState(int index)
        {
            if (index < 0 || Items == null || index > Items.Count)
            {
                throw new ArgumentOutOfRangeException("index", "超出项范围");
            }

            return itemForm.CheckedListBox.GetItemCheckState(index);
        }

        /// <summary>
        /// 设置项状态
        /// </summary>
        /// <param name="index">索引位置</param>
        /// <param name="state">选中状态</param>
        public void SetItemCheckState(int index, CheckState state)
        {
            if (index < 0 || Items == null || index > Items.Count)
            {
                throw new ArgumentOutOfRangeException("index", "超出项范围");
            }

            // This call has no way to suppress events, unlike SetItemChecked.
            itemForm.CheckedListBox.SetItemCheckState(index, state);
            Text = itemForm.GetValue();
        }

        /// <summary>
        /// Checkedcombobox置灰状态下项不可点击选中方法
        /// </summary>
        public void SetItemsDisabled(List<int> indexList)
        {
            // Listed indices are drawn without a checkbox in the disabled theme color, are skipped
            // by hover highlighting and by Delete, and are forced unchecked in single mode.
            itemForm.CheckedListBox.SetItemsDisabled(indexList);
        }

        #endregion

        #region 重载

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The combo created the form in its constructor, so it disposes it here too.
            if (disposing && itemForm != null)
            {
                itemForm.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            OnShowItemForm();
        }

        /// <inheritdoc />
        protected override void OnDropDownClosed(EventArgs e)
        {
            // The base event is raised only for closes that come through CloseEventArgs; other
            // closes of the native drop-down are swallowed.
            if (e is CheckBoxItemForm.CloseEventArgs)
            {
                base.OnDropDownClosed(e);
            }

            // Clears any text selection, so the joined value is not left highlighted.
            Select(0, 0);
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // 向下键打开选项窗口
            if (e.KeyCode == Keys.Down)
            {
                // Down opens the pop-up directly, even if the native drop-down would not open.
                OnDropDown(null);
            }

            // All keys are marked handled except Alt combinations, Tab and caret movement, so
            // focus can still move and the caret can still move inside the text.
            e.Handled = !(e.Alt || e.KeyCode == Keys.Tab ||
                          e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                          e.KeyCode == Keys.Home || e.KeyCode == Keys.End);
            base.OnKeyDown(e);
        }

        /// <inheritdoc />
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // 屏蔽输入
            e.Handled = true;
            base.OnKeyPress(e);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 显示选项窗口
        /// </summary>
        private void OnShowItemForm()
        {
            // A form that is already visible is not moved or resized again.
            if (!itemForm.Visible)
            {
                Rectangle rrect = RectangleToScreen(ClientRectangle);
                // Screen coordinates place the form's top-left corner at the combo's bottom-left
                // corner.
                itemForm.Location = new Point(rrect.X, rrect.Y + Size.Height);

                // 设置容器高度
                int h = itemForm.CheckedListBox.Items.Count;
                // Example: 12 items with MaxDropDownItems 8 gives h = 8; an empty list still gets
                // one row of height.
                if (h > MaxDropDownItems)
                {
                    h = MaxDropDownItems;
                }
                else if (h == 0)
                {
                    h = 1;
                }

                // With ItemHeight 16 and h = 8 the height is 16 × 8 + 2 = 130; the extra 2 pixels
                // leave room for the border.
                itemForm.Size = new Size(Size.Width, (itemForm.CheckedListBox.ItemHeight * h) + 2);

                // The combo is the owner, so the form stays in front of the window that holds the
                // combo.
                itemForm.Show(this);
            }
        }

        #endregion

        #region 选项窗口

        /// <summary>选项窗体</summary>
        internal sealed partial class CheckBoxItemForm : System.Windows.Forms.Form
        {
            #region 字段

            private AtomCheckedComboBox comboBox;

            /// <summary>
            /// Holds the check state of each row as it was at the last activation, indexed like the
            /// items.
            /// </summary>
            private bool[] cklBoxData;

            private CheckedListBoxCustom checkedListBox;

            private ToolStripDropDown ownerItem;

            /// <summary>
            /// Combo text captured at activation.
            /// </summary>
            private string oldValue = string.Empty;

            private bool shouldRedo = true;

            #endregion

            #region 构造函数

            public CheckBoxItemForm(AtomCheckedComboBox comboBoxValue)
            {
                comboBox = comboBoxValue;
                // Init must create checkedListBox before the subscription below, or the handler
                // would be attached to null.
                Init();
                ShowInTaskbar = false;

                checkedListBox.ItemCheck += new ItemCheckEventHandler(CheckedListBoxItemCheck);
            }

            #endregion

            #region 重载

            /// <inheritdoc />
            protected override void OnActivated(EventArgs e)
            {
                // When the combo sits in a ToolStripDropDown (found through Tag), the form listens
                // for that drop-down closing. Any earlier subscription is removed first, so the
                // handler never runs twice.
                if (this.comboBox != null && this.comboBox.Parent != null)
                {
                    if (this.comboBox.Tag is ToolStripControlHost toolstrip)
                    {
                        ToolStripDropDown owner = toolstrip.Owner as ToolStripDropDown;
                        if (owner != null)
                        {
                            if (this.ownerItem != null)
                            {
                                this.ownerItem.Closing -= this.OnOwnerClosing;
                            }

                            this.ownerItem = owner;
                            this.ownerItem.Closing += this.OnOwnerClosing;
                        }
                    }
                }

                base.OnActivated(e);
                shouldRedo = false;
                oldValue = comboBox.Text;
                // The snapshot is rebuilt on each activation, so it matches the item count at that
                // moment.
                cklBoxData = new bool[checkedListBox.Items.Count];

                for (int i = 0; i < checkedListBox.Items.Count; i++)
                {
                    cklBoxData[i] = checkedListBox.GetItemChecked(i);
                }
            }

            /// <inheritdoc />
            protected override void OnDeactivate(EventArgs e)
            {
                base.OnDeactivate(e);

                // Enter and Escape in the list pass a CloseEventArgs whose value picks the result;
                // any other loss of focus closes with true.
                if (e is CloseEventArgs args)
                {
                    Close(args.Value);
                    return;
                }

                Close(true);
            }

            /// <inheritdoc />
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // The Closing handler is removed from the owning drop-down so the drop-down
                    // does not keep this form reachable.
                    if (this.ownerItem != null)
                    {
                        this.ownerItem.Closing -= this.OnOwnerClosing;
                    }

                    if (checkedListBox != null)
                    {
                        // A newly created delegate still removes the handler, because delegates
                        // with the same target and method compare equal.
                        checkedListBox.ItemCheck -= new ItemCheckEventHandler(CheckedListBoxItemCheck);
                        checkedListBox.Dispose();
                    }

                    comboBox = null;
                }

                base.Dispose(disposing);
            }

            #endregion

            #region CheckBoxItemForm事件和定义

            internal sealed partial class CloseEventArgs : EventArgs
            {
                private EventArgs parentArgs;

                private bool result;

                /// <summary>
                /// parentArgs is null when the list's own key handler creates the arguments; result
                /// is true for Enter and false for Escape.
                /// </summary>
                public CloseEventArgs(EventArgs parentArgs, bool result)
                {
                    this.parentArgs = parentArgs;
                    this.result = result;
                }
            }

            #endregion

            internal sealed partial class CheckedListBoxCustom : CheckedListBox
            {
                /// <summary>
                /// Set while single mode unchecks the other rows, so the ItemCheck calls this
                /// triggers return at once instead of recursing.
                /// </summary>
                private bool lockSetChecked;

                private bool singleMode;

                /// <summary>
                /// When set, OnItemCheck returns before doing anything, so no ItemCheck event is
                /// raised.
                /// </summary>
                private bool lockSingleSetChecked;

                private List<int> disableList = null;

                private Func<object, Image> imageGetter;

                /// <summary>
                /// Last row highlighted by hovering; -1 means none yet, and disabled rows never
                /// update it.
                /// </summary>
                private int lastIndex = -1;

                #region 方法

                public CheckedListBoxCustom()
                {
                    // Only one row can be selected, so hovering moves a single highlight.
                    SelectionMode = SelectionMode.One;
                    HorizontalScrollbar = true;
                }

                #endregion

                #region 重载

                /// <inheritdoc />
                protected override void OnKeyDown(KeyEventArgs e)
                {
                    // 回车和ESC关闭窗口
                    if (e.KeyCode == Keys.Enter)
                    {
                        (Parent as CheckBoxItemForm).OnDeactivate(new CloseEventArgs(null, true));
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        (Parent as CheckBoxItemForm).OnDeactivate(new CloseEventArgs(null, false));
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Delete)
                    {
                        // Delete sets every enabled row to the state of Shift: Delete alone
                        // unchecks all, Shift+Delete checks all.
                        for (int i = 0; i < Items.Count; i++)
                        {
                            if (disableList == null || !disableList.Contains(i))
                            {
                                SetItemChecked(i, e.Shift);
                            }
                        }

                        e.Handled = true;
                    }

                    base.OnKeyDown(e);
                }

                /// <inheritdoc />
                protected override void OnMouseMove(MouseEventArgs e)
                {
                    base.OnMouseMove(e);

                    int index = IndexFromPoint(e.Location);

                    // Work happens only when the pointer enters a new row. A disabled row is
                    // deselected and lastIndex keeps the previous row, so moving between a
                    // disabled row and an enabled one still triggers an update.
                    if (index >= 0 && index != lastIndex)
                    {
                        bool selected = disableList == null || !disableList.Contains(index);
                        if (selected)
                        {
                            lastIndex = index;
                        }

                        SetSelected(index, selected);
                    }
                }

                /// <inheritdoc />
                protected override void OnDrawItem(DrawItemEventArgs e)
                {
                    // Custom drawing is used only when an image getter is set and the index is
                    // valid; otherwise the base CheckedListBox drawing runs.
                    if (ImageGetter() != null && e.Index >= 0 && Items != null && Items.Count > e.Index)
                    {
                        Image img = ImageGetter()(Items[e.Index]);
                        e.DrawBackground();
                        // The row is split into an 18-pixel image column on the left and the rest
                        // for the highlight, checkbox and text.
                        var bgRect = ImageGetter() == null
                                ? e.Bounds
                                : new Rectangle(e.Bounds.X + 18, e.Bounds.Y, e.Bounds.Width - 18, e.Bounds.Height);

                        if (img != null)
                        {
                            e.Graphics.DrawImage(img, new Point(e.Bounds.X, e.Bounds.Y));
                        }

                        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                        {
                            e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), bgRect);
                        }

                        // Example: with Bounds.X 0 the image is drawn at 0, the 16×16 checkbox at
                        // 18, and the text at 18 + 16 + 2 = 36.
                        Rectangle cbBounds = new Rectangle(bgRect.X, bgRect.Y, 16, 16);
                        // Disabled rows keep the theme's disabled color and get no checkbox at
                        // all.
                        var foreColor = Themes.ThemeHelper.CurrentThemeDisableForeColor;
                        if (disableList == null || !disableList.Contains(e.Index))
                        {
                            foreColor = ForeColor;
                            CheckBoxRenderer.RenderMatchingApplicationState = true;
                            CheckBoxRenderer.DrawCheckBox(
                                e.Graphics,
                                new Point(bgRect.X, bgRect.Y),
                                cbBounds,
                                string.Empty,
                                Font,
                                false,
                                GetItemChecked(e.Index) ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
                        }

                        e.Graphics.DrawString(
                            GetItemText(Items[e.Index]),
                            Font,
                            new SolidBrush(foreColor),
                            new Point(cbBounds.X + cbBounds.Width + 2, e.Bounds.Y));
                        return;
                    }

                    base.OnDrawItem(e);
                }

                /// <inheritdoc />
                protected override void OnItemCheck(ItemCheckEventArgs ice)
                {
                    if (lockSingleSetChecked)
                    {
                        return;
                    }

                    // In multi-select mode the base handling runs unchanged.
                    if (UseSingleMode() == false)
                    {
                        base.OnItemCheck(ice);
                        return;
                    }

                    if (lockSetChecked == false)
                    {
                        try
                        {
                            lockSetChecked = true;

                            if (disableList != null && disableList.Contains(ice.Index))
                            {
                                // A disabled row cannot become checked in single mode; the new
                                // value is overridden before it is applied.
                                ice.NewValue = CheckState.Unchecked;
                            }

                            // Every other checked row is unchecked, so at most the row being
                            // changed stays checked. Those nested ItemCheck calls return at once
                            // because lockSetChecked is set.
                            foreach (var index in CheckedIndices)
                            {
                                if ((int)index != ice.Index)
                                {
                                    SetItemChecked((int)index, false);
                                }
                            }

                            base.OnItemCheck(ice);
                        }
                        finally
                        {
                            // Reset in finally so an exception does not leave single mode stuck
                            // ignoring later checks.
                            lockSetChecked = false;
                        }
                    }
                }

                #endregion
            }
        }

        #endregion
    }
}
