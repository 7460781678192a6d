// Stand-in for DevExpress (not available here): DevExpress.XtraEditors and its sub-namespaces
// (Controls, Repository, Mask, ViewInfo, Drawing, ...). It only covers the members LapMonitor
// calls. Each editor sits on the nearest WinForms control, which does the work; the
// "Properties" (repository items) keep their settings and pass on to the control what it has.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        TopCenter,
        TopLeft,
        TopRight,
        MiddleCenter,
        MiddleLeft,
        MiddleRight,
        BottomCenter,
        BottomLeft,
        BottomRight
    }

    public enum ImageAlignToText
    {
        None,
        LeftTop,
        LeftCenter,
        LeftBottom,
        RightTop,
        RightCenter,
        RightBottom,
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal,
        Vertical
    }

    public enum HighlightStyle
    {
        Default,
        Standard,
        Skinned
    }

    /// <summary>Something that shares its look with editors (LayoutControl): nothing is shared.</summary>
    public interface IStyleController
    {
    }

    /// <summary>One WinForms ToolTip for the tool tips of the stand-in controls.</summary>
    internal static class ToolTips
    {
        private static ToolTip s_toolTip;

        internal static void Set(Control control, string text)
        {
            s_toolTip ??= new ToolTip();
            s_toolTip.SetToolTip(control, text);
        }
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
        }

        public FormIconOptions IconOptions { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool CloseBox { get; set; } = true;

        /// <summary>Keeps the minimum size, which Mono passes over when it sizes an AutoSize form (docked children count for no width).</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height), specified);
        }
    }

    public class FormIconOptions
    {
        private readonly Form m_form;

        internal FormIconOptions(Form form)
        {
            m_form = form;
        }

        public Icon Icon
        {
            get => m_form.Icon;
            set => m_form.Icon = value;
        }

        public bool ShowIcon
        {
            get => m_form.ShowIcon;
            set => m_form.ShowIcon = value;
        }

        /// <summary>
        /// An SVG icon set here is only stored and never becomes the form's icon in this stub.
        /// DevExpress draws the form icon from it.
        /// </summary>
        public SvgImage SvgImage { get; set; }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl()
        {
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>Raised after OnPaint, with a GraphicsCache on the paint Graphics.</summary>
        public event XtraPaintEventHandler PaintEx;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (PaintEx != null)
            {
                using var cache = new GraphicsCache(e.Graphics);
                PaintEx(this, new XtraPaintEventArgs(cache, e.ClipRectangle));
            }
        }
    }

    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// Setting this to false changes nothing in this stub, because the flag is only stored. In
        /// DevExpress, false stops the control from scrolling a newly focused child into view.
        /// </summary>
        public bool AlwaysScrollActiveControlIntoView { get; set; } = true;
    }

    public class BaseControl : Control
    {
        /// <summary>
        /// The super tip is only stored and never shown in this stub. DevExpress shows it as a rich
        /// tool tip when the pointer rests on the control.
        /// </summary>
        public SuperToolTip SuperTip { get; set; }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public bool AlwaysScrollActiveControlIntoView { get; set; } = true;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButtonImageOptions : ImageOptions
    {
        /// <summary>
        /// Location and ImageToTextAlignment are stored but never read in this stub, so the image
        /// keeps the plain Button placement. DevExpress places the button image by these two
        /// values.
        /// </summary>
        public ImageLocation Location { get; set; }
        public ImageAlignToText ImageToTextAlignment { get; set; }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            ImageOptions.Changed += (s, e) => Image = ImageOptions.Image;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// The hovered, pressed and disabled appearances are never applied in this stub, so the
        /// button looks the same in every state. DevExpress switches to these appearances as the
        /// button's state changes.
        /// </summary>
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();
        public IStyleController StyleController { get; set; }
        public BorderStyles ButtonStyle { get; set; }
        public DefaultBoolean ShowFocusRectangle { get; set; }
        /// <summary>
        /// AllowFocus is kept but never read in this stub, so the button still takes focus when
        /// clicked or tabbed to. In DevExpress, false keeps the button from getting focus.
        /// </summary>
        public bool AllowFocus { get; set; } = true;
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public string ToolTip
        {
            get => m_toolTip;
            set
            {
                m_toolTip = value;
                ToolTips.Set(this, value);
            }
        }

        private string m_toolTip;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Appearance.Options.UseTextOptions)
            {
                TextAlign = AppearanceObject.ToContentAlignment(Appearance.TextOptions.HAlignment, Appearance.TextOptions.VAlignment);
            }
        }
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode m_autoSizeMode;

        public LabelControl()
        {
            AutoSize = true;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// Only Appearance.Image is shown, when the control is created. An image set through these
        /// ImageOptions is never displayed in this stub, while DevExpress shows it on the label.
        /// </summary>
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public IStyleController StyleController { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => m_autoSizeMode;
            set
            {
                m_autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                FitHeight();
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Appearance.Image != null)
            {
                Image = Appearance.Image;
                ImageAlign = ContentAlignment.MiddleLeft;
            }
            if (Appearance.Options.UseTextOptions && Appearance.TextOptions.WordWrap == WordWrap.NoWrap)
            {
                AutoEllipsis = true;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitHeight();
        }

        /// <summary>Vertical auto-size: the height follows the wrapped text at the current width.</summary>
        private void FitHeight()
        {
            if (m_autoSizeMode == LabelAutoSizeMode.Vertical && Width > 0)
            {
                int height = GetPreferredSize(new Size(Width, 0)).Height;
                if (height != Height)
                {
                    Height = height;
                }
            }
        }
    }

    public class TextEdit : TextBox, ISupportInitialize
    {
        private readonly RepositoryItemTextEdit m_properties;
        private string m_toolTip;

        public TextEdit()
        {
            m_properties = CreateProperties();
            m_properties.OwnerEdit = this;
        }

        public RepositoryItemTextEdit Properties => m_properties;

        public object EditValue
        {
            // EditValue always reads back as the current text here: a string, and an empty one
            // after null is assigned. In DevExpress, EditValue keeps the object that was set,
            // including null.
            get => Text;
            set => Text = value?.ToString() ?? string.Empty;
        }

        public event EventHandler EditValueChanged;

        public IStyleController StyleController { get; set; }

        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
        }

        /// <summary>
        /// ErrorText is only stored in this stub, so no error icon or message appears. In
        /// DevExpress, a non-empty ErrorText shows an error icon beside the editor.
        /// </summary>
        public string ErrorText { get; set; }
        public bool ShowToolTips { get; set; } = true;

        public string ToolTip
        {
            get => m_toolTip;
            set
            {
                m_toolTip = value;
                ToolTips.Set(this, value);
            }
        }

        internal virtual RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        /// <summary>Copies the settings of Properties onto the TextBox.</summary>
        internal virtual void ApplyProperties()
        {
            ReadOnly = m_properties.ReadOnly;
            if (m_properties.PasswordChar != '\0')
            {
                PasswordChar = m_properties.PasswordChar;
            }
            HideSelection = m_properties.HideSelection;
            if (m_properties.MaxLength > 0)
            {
                MaxLength = m_properties.MaxLength;
            }
            m_properties.Appearance.ApplyTo(this);
            TextAlign = m_properties.Appearance.TextOptions.HAlignment switch
            {
                HorzAlignment.Center => HorizontalAlignment.Center,
                HorzAlignment.Far => HorizontalAlignment.Right,
                _ => HorizontalAlignment.Left
            };
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            m_properties.RaiseEditValueChanged(this);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            m_properties.RaiseLeave(this, e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyProperties();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ApplyProperties();
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        internal override RepositoryItemTextEdit CreateProperties()
        {
            return new RepositoryItemMemoEdit();
        }

        internal override void ApplyProperties()
        {
            base.ApplyProperties();
            RepositoryItemMemoEdit properties = Properties;
            AcceptsReturn = properties.AcceptsReturn;
            WordWrap = properties.WordWrap;
            ScrollBars = properties.ScrollBars;
        }
    }

    public class SearchControl : TextEdit
    {
    }

    /// <summary>Token editor: a plain text box here (DevExpress derives it from BaseEdit, not TextEdit).</summary>
    public class TokenEdit : TextBox
    {
        private readonly RepositoryItemTokenEdit m_properties;

        public TokenEdit()
        {
            m_properties = new RepositoryItemTokenEdit { OwnerToken = this };
        }

        public RepositoryItemTokenEdit Properties => m_properties;
    }

    public class ComboBoxEdit : ComboBox, ISupportInitialize
    {
        private readonly RepositoryItemComboBox m_properties;
        private string m_toolTip;

        public ComboBoxEdit()
        {
            // Only OwnerCombo is set. The inherited OwnerEdit stays null, so Properties.ReadOnly
            // never reaches this control in this stub. In DevExpress, Properties.ReadOnly blocks
            // editing of the combo box, and here only the control's own ReadOnly does.
            m_properties = new RepositoryItemComboBox { OwnerCombo = this };
        }

        public RepositoryItemComboBox Properties => m_properties;

        public object EditValue
        {
            get => SelectedItem ?? (DropDownStyle == ComboBoxStyle.DropDownList ? null : Text);
            set
            {
                int index = value == null ? -1 : Items.IndexOf(value);
                if (index >= 0 || DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    SelectedIndex = index;
                }
                else
                {
                    SelectedIndex = -1;
                    Text = value?.ToString() ?? string.Empty;
                }
            }
        }

        public event EventHandler EditValueChanged;

        public event ClosedEventHandler Closed;

        public IStyleController StyleController { get; set; }
        public bool ReadOnly { get; set; }

        public string ToolTip
        {
            get => m_toolTip;
            set
            {
                m_toolTip = value;
                ToolTips.Set(this, value);
            }
        }

        /// <summary>In a borderless drop-down (a property grid's editor) the list shows inside the box: Mono
        /// closes such a drop-down on a click in a popup list before the list takes the click.</summary>
        public void ShowPopup()
        {
            if (ReadOnly)
            {
                return;
            }
            if (Parent is Form { FormBorderStyle: FormBorderStyle.None } host)
            {
                DropDownStyle = ComboBoxStyle.Simple;
                host.Height += ItemHeight * (Math.Min(Items.Count, MaxDropDownItems) + 1) + 8;
            }
            else
            {
                DroppedDown = true;
            }
        }

        public void ClosePopup()
        {
            DroppedDown = false;
        }

        /// <summary>Copies the settings of Properties onto the ComboBox.</summary>
        internal void ApplyProperties()
        {
            DropDownStyle = m_properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Sorted = m_properties.Sorted;
            if (m_properties.DropDownRows > 0)
            {
                MaxDropDownItems = m_properties.DropDownRows;
            }
            m_properties.Appearance.ApplyTo(this);
        }

        /// <summary>Puts the items of Properties into the ComboBox, keeping the selection.</summary>
        internal void SyncItems()
        {
            object selected = SelectedItem;
            BeginUpdate();
            try
            {
                base.Items.Clear();
                base.Items.AddRange(m_properties.Items.ToArray());
                if (selected != null && base.Items.Contains(selected))
                {
                    SelectedItem = selected;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            RaiseEditValueChanged();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (SelectedIndex < 0)
            {
                RaiseEditValueChanged();
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (ReadOnly)
            {
                BeginInvoke((Action)(() => DroppedDown = false));
            }
            base.OnDropDown(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            Closed?.Invoke(this, new ClosedEventArgs(PopupCloseMode.Normal));
        }

        /// <summary>A click, Enter or Escape in the list shown inside the box closes it as in a popup list.</summary>
        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            if (DropDownStyle == ComboBoxStyle.Simple)
            {
                Closed?.Invoke(this, new ClosedEventArgs(PopupCloseMode.Normal));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (DropDownStyle == ComboBoxStyle.Simple && (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape))
            {
                Closed?.Invoke(this, new ClosedEventArgs(PopupCloseMode.Normal));
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyProperties();
        }

        private void RaiseEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            m_properties.RaiseEditValueChanged(this);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ApplyProperties();
        }
    }

    public class SpinEdit : NumericUpDown
    {
        private readonly RepositoryItemSpinEdit m_properties;

        public SpinEdit()
        {
            m_properties = new RepositoryItemSpinEdit { OwnerSpin = this };
        }

        public RepositoryItemSpinEdit Properties => m_properties;

        public object EditValue
        {
            get => Value;
            set => Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToDecimal(value ?? 0m)));
        }

        public IStyleController StyleController { get; set; }

        /// <summary>As in DevExpress, text written to the edit is parsed into Value at once.</summary>
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                if (decimal.TryParse(value, out decimal parsed))
                    EditValue = parsed;
            }
        }

        public bool DoValidate()
        {
            ValidateEditText();
            // Always returns true in this stub, even when the text does not parse. In DevExpress,
            // DoValidate returns false when validation fails or is cancelled.
            return true;
        }

        internal void ApplyProperties()
        {
            // When both limits are zero, the range stays at NumericUpDown's default of 0 to 100.
            // When both limits are equal but not zero, the range shrinks to that one value. In
            // DevExpress, equal MinValue and MaxValue mean no range limit at all.
            if (m_properties.MaxValue != 0m || m_properties.MinValue != 0m)
            {
                Minimum = m_properties.MinValue;
                Maximum = Math.Max(m_properties.MinValue, m_properties.MaxValue);
            }
            // The number of decimals shown is fixed here at 2 or 0, and DisplayFormat and
            // EditFormat are never read. DevExpress formats the value by those format settings.
            DecimalPlaces = m_properties.IsFloatValue ? 2 : 0;
            m_properties.Appearance.ApplyTo(this);
        }
    }

    public class CheckEdit : CheckBox, ISupportInitialize
    {
        private readonly RepositoryItemCheckEdit m_properties;

        public CheckEdit()
        {
            m_properties = new RepositoryItemCheckEdit { OwnerCheck = this };
        }

        public RepositoryItemCheckEdit Properties => m_properties;

        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        internal void ApplyProperties()
        {
            if (m_properties.Caption != null)
            {
                Text = m_properties.Caption;
            }
            AutoSize = m_properties.AutoWidth;
            AutoCheck = !m_properties.ReadOnly;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ApplyProperties();
        }
    }

    public class SvgImageBox : PictureBox
    {
        private string m_toolTip;

        /// <summary>
        /// The SVG image is only stored and never drawn in this stub, so the box stays empty unless
        /// its PictureBox Image is set. DevExpress renders the SvgImage.
        /// </summary>
        public SvgImage SvgImage { get; set; }
        public DefaultBoolean ShowToolTips { get; set; }
        public string ToolTipTitle { get; set; }

        public string ToolTip
        {
            get => m_toolTip;
            set
            {
                m_toolTip = value;
                ToolTips.Set(this, value);
            }
        }
    }

    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
    }

    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(int index, object item, AppearanceObject appearance)
        {
            Index = index;
            Item = item;
            Appearance = appearance;
        }

        public int Index { get; }
        public object Item { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        private ListBoxDrawItemEventHandler m_drawItem;

        public ListBoxControl()
        {
            IntegralHeight = false;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public bool ItemAutoHeight { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        public int ItemCount => Items.Count;

        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
        }

        /// <summary>With a handler the items are owner-drawn in the colours the handler sets.</summary>
        public new event ListBoxDrawItemEventHandler DrawItem
        {
            add
            {
                m_drawItem += value;
                DrawMode = DrawMode.OwnerDrawFixed;
            }
            remove
            {
                m_drawItem -= value;
            }
        }

        public void MakeItemVisible(int index)
        {
            if (index >= 0 && index < Items.Count)
            {
                TopIndex = Math.Max(0, index - Math.Max(1, ClientSize.Height / Math.Max(1, ItemHeight)) + 1);
            }
        }

        public void SelectAll()
        {
            if (SelectionMode == SelectionMode.MultiSimple || SelectionMode == SelectionMode.MultiExtended)
            {
                BeginUpdate();
                for (int i = 0; i < Items.Count; i++)
                {
                    SetSelected(i, true);
                }
                EndUpdate();
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }
            bool selected = (e.State & DrawItemState.Selected) != 0;
            var appearance = new AppearanceObject
            {
                BackColor = selected ? SystemColors.Highlight : BackColor,
                ForeColor = selected ? SystemColors.HighlightText : ForeColor
            };
            object item = Items[e.Index];
            // The handler gets only the index, the item and an appearance whose colours it may
            // change. This stub then draws the item as plain text in those colours. DevExpress's
            // draw-item arguments also carry the graphics and bounds, so a handler there can paint
            // the item itself.
            m_drawItem?.Invoke(this, new ListBoxDrawItemEventArgs(e.Index, item, appearance));
            using (var brush = new SolidBrush(appearance.BackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, GetItemText(item), Font, e.Bounds, appearance.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        private bool m_settingFromCode;

        public HighlightStyle HighlightedItemStyle { get; set; }

        public SortOrder SortOrder
        {
            get => Sorted ? SortOrder.Ascending : SortOrder.None;
            set => Sorted = value != SortOrder.None;
        }

        /// <summary>Raised after an item's check state changed (WinForms' ItemCheck comes before).</summary>
        public new event Controls.ItemCheckEventHandler ItemCheck;

        /// <summary>Owner drawing is not offered by CheckedListBox: the handlers are kept, never called.</summary>
        public new event ListBoxDrawItemEventHandler DrawItem;

        public new void SetItemChecked(int index, bool value)
        {
            bool changed = GetItemChecked(index) != value;
            m_settingFromCode = true;
            try
            {
                base.SetItemChecked(index, value);
            }
            finally
            {
                m_settingFromCode = false;
            }
            if (changed)
            {
                ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(index, value ? CheckState.Checked : CheckState.Unchecked));
            }
        }

        public void ForceInitialize()
        {
        }

        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            if (!m_settingFromCode && IsHandleCreated)
            {
                int index = ice.Index;
                CheckState state = ice.NewValue;
                BeginInvoke(() => ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(index, state)));
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors.ColorPick.Picker
{
    using DevExpress.XtraEditors.Repository;

    /// <summary>The colour picker form: a WinForms ColorDialog.</summary>
    public class FrmColorPicker : XtraForm
    {
        public FrmColorPicker(RepositoryItemColorPickEdit properties)
        {
            Properties = properties;
        }

        public RepositoryItemColorPickEdit Properties { get; }

        public Color SelectedColor { get; set; }

        public new DialogResult ShowDialog()
        {
            using var dialog = new ColorDialog { Color = SelectedColor, FullOpen = true };
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                SelectedColor = dialog.Color;
            }
            return result;
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using var dialog = new ColorDialog { Color = SelectedColor, FullOpen = true };
            DialogResult result = dialog.ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                SelectedColor = dialog.Color;
            }
            return result;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat,
        Style3D,
        Office2003
    }

    public enum ButtonPredefines
    {
        Ellipsis,
        Delete,
        OK,
        Plus,
        Minus,
        Redo,
        Undo,
        Down,
        Up,
        Left,
        Right,
        Combo,
        Close,
        Clear,
        Search,
        Glyph
    }

    public enum CheckStyles
    {
        Standard,
        Radio
    }

    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }

    public enum EditValueChangedFiringMode
    {
        Default,
        Buffered
    }

    public enum PictureSizeMode
    {
        Clip,
        Stretch,
        Zoom,
        StretchHorizontal,
        StretchVertical,
        Squeeze
    }

    public enum PopupCloseMode
    {
        Normal,
        Cancel,
        Immediate
    }

    public class EditorButton
    {
        public EditorButton()
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }

    public class ListBoxItem
    {
        public ListBoxItem(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }

    public class CheckedListBoxItem : ListBoxItem
    {
        public CheckedListBoxItem(object value)
            : base(value)
        {
        }
    }

    public class ComboBoxItem
    {
        public ComboBoxItem(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public override string ToString()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }

    public class ImageComboBoxItem : ComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
            : base(value)
        {
            Description = description;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public int ImageIndex { get; set; }

        public override string ToString()
        {
            return Description ?? base.ToString();
        }
    }

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode)
        {
            CloseMode = closeMode;
        }

        public PopupCloseMode CloseMode { get; }
    }

    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state)
        {
            Index = index;
            State = state;
        }

        public int Index { get; }
        public CheckState State { get; }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        DateTime,
        DateTimeAdvancingCaret,
        Numeric,
        RegEx,
        Regular,
        Simple,
        Custom,
        TimeSpan
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }
        public bool BeepOnError { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }

    /// <summary>The mask settings as a bag of named values; no mask is enforced.</summary>
    public class MaskSettings
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Type DataType { get; set; }

        public string MaskExpression
        {
            get => m_values.TryGetValue("mask", out object value) ? value as string ?? string.Empty : string.Empty;
            set => m_values["mask"] = value;
        }

        public void Set(string name, object value)
        {
            m_values[name] = value;
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item)
        {
            Item = item;
        }

        public RepositoryItem Item { get; }
        public Rectangle Bounds { get; set; }
        public object EditValue { get; set; }
        public string DisplayText { get; private set; }

        public void SetDisplayText(string text)
        {
            DisplayText = text;
        }

        public virtual void CalcViewInfo(Graphics g)
        {
        }
    }

    public class CheckEditViewInfo : BaseEditViewInfo
    {
        public CheckEditViewInfo(RepositoryItem item)
            : base(item)
        {
            CheckInfo = new CheckObjectInfoArgs(AppearanceObject.ControlAppearance);
        }

        public CheckObjectInfoArgs CheckInfo { get; }

        public override void CalcViewInfo(Graphics g)
        {
            // The glyph is always 14 by 14 pixels and centred in Bounds. GlyphAlignment is ignored
            // in this stub, while DevExpress sizes the glyph from the skin and aligns it by
            // GlyphAlignment.
            var glyph = new Rectangle(0, 0, 14, 14);
            glyph.Offset(Bounds.X + (Bounds.Width - glyph.Width) / 2, Bounds.Y + (Bounds.Height - glyph.Height) / 2);
            CheckInfo.GlyphRect = glyph;
            CheckInfo.CheckState = EditValue is true ? CheckState.Checked : CheckState.Unchecked;
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    using DevExpress.XtraEditors.ViewInfo;

    public class BaseEditPainter
    {
        /// <summary>
        /// Draws nothing in this stub, and only the check-edit painter overrides it. DevExpress
        /// painters draw the whole in-place editor.
        /// </summary>
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
        }
    }

    public class TextEditPainter : BaseEditPainter
    {
    }

    public class ButtonEditPainter : TextEditPainter
    {
    }

    /// <summary>Draws the check glyph with ControlPaint.</summary>
    public class CheckEditPainter : BaseEditPainter
    {
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            if (info.ViewInfo is CheckEditViewInfo viewInfo && info.Cache?.Graphics != null)
            {
                ButtonState state = viewInfo.CheckInfo.CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
                ControlPaint.DrawCheckBox(info.Cache.Graphics, viewInfo.CheckInfo.GlyphRect, state | ButtonState.Flat);
            }
        }
    }
}

namespace DevExpress.XtraEditors.ButtonPanel
{
    internal static class ButtonPanelPlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.Filtering
{
    internal static class FilteringPlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.ImageEditor
{
    internal static class ImageEditorPlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.Paint
{
    internal static class PaintPlaceholder
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Drawing;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraEditors.ViewInfo;

    /// <summary>The settings of an editor, shared by in-place editors (bars, grids, trees).</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private int m_updateCount;

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocused { get; set; } = true;
        public bool AllowMouseWheel { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public event EventHandler EditValueChanged;

        public void BeginUpdate()
        {
            m_updateCount++;
        }

        public void EndUpdate()
        {
            if (m_updateCount > 0 && --m_updateCount == 0)
            {
                OnEndUpdate();
            }
        }

        internal bool IsUpdating => m_updateCount > 0;

        public virtual string GetDisplayText(object editValue)
        {
            return editValue?.ToString() ?? string.Empty;
        }

        internal virtual void OnEndUpdate()
        {
        }

        internal void RaiseEditValueChanged(object sender)
        {
            EditValueChanged?.Invoke(sender, EventArgs.Empty);
        }

        public void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private bool m_readOnly;

        internal TextEdit OwnerEdit { get; set; }

        public new bool ReadOnly
        {
            get => m_readOnly;
            set
            {
                m_readOnly = value;
                if (OwnerEdit != null)
                {
                    OwnerEdit.ReadOnly = value;
                }
            }
        }

        public char PasswordChar { get; set; }
        public bool HideSelection { get; set; } = true;
        public int MaxLength { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
        /// <summary>
        /// These mask settings are stored but never enforced, so any text can be typed. DevExpress
        /// restricts input to the mask.
        /// </summary>
        public MaskProperties Mask { get; } = new MaskProperties();
        public MaskSettings MaskSettings { get; } = new MaskSettings();

        public event EventHandler Leave;

        internal void RaiseLeave(object sender, EventArgs e)
        {
            Leave?.Invoke(sender, e);
        }

        public override void EndInit()
        {
            OwnerEdit?.ApplyProperties();
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public bool AcceptsReturn { get; set; } = true;
        public bool WordWrap { get; set; } = true;
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
    }

    public class RepositoryItemTokenEdit : RepositoryItem
    {
        private bool m_readOnly;

        internal TokenEdit OwnerToken { get; set; }

        public new bool ReadOnly
        {
            get => m_readOnly;
            set
            {
                m_readOnly = value;
                if (OwnerToken != null)
                {
                    OwnerToken.ReadOnly = value;
                }
            }
        }
    }

    public class ComboBoxItemCollection : List<object>
    {
        private readonly RepositoryItemComboBox m_owner;

        internal ComboBoxItemCollection(RepositoryItemComboBox owner)
        {
            m_owner = owner;
        }

        public new int Add(object item)
        {
            base.Add(item);
            m_owner.ItemsChanged();
            return Count - 1;
        }

        public new void AddRange(IEnumerable<object> items)
        {
            base.AddRange(items);
            m_owner.ItemsChanged();
        }

        public new void Insert(int index, object item)
        {
            base.Insert(index, item);
            m_owner.ItemsChanged();
        }

        public new void Clear()
        {
            base.Clear();
            m_owner.ItemsChanged();
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            m_owner.ItemsChanged();
        }

        public new bool Remove(object item)
        {
            bool removed = base.Remove(item);
            m_owner.ItemsChanged();
            return removed;
        }

        public void BeginUpdate()
        {
            m_owner.BeginUpdate();
        }

        public void EndUpdate()
        {
            m_owner.EndUpdate();
        }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public RepositoryItemComboBox()
        {
            Items = new ComboBoxItemCollection(this);
        }

        internal ComboBoxEdit OwnerCombo { get; set; }

        public ComboBoxItemCollection Items { get; }
        public TextEditStyles TextEditStyle { get; set; }
        public bool Sorted { get; set; }
        public bool AutoComplete { get; set; } = true;
        /// <summary>
        /// DropDownRows reaches the combo box only through ApplyProperties. AutoComplete,
        /// DropDownItemHeight and PopupFormSize are never read in this stub, while DevExpress uses
        /// them for typing completion and for the size of the drop-down.
        /// </summary>
        public int DropDownRows { get; set; } = 7;
        public int DropDownItemHeight { get; set; }
        public Size PopupFormSize { get; set; }

        /// <summary>Raised when the items change (bar items rebuild their combo boxes).</summary>
        internal event EventHandler ItemsReplaced;

        internal void ItemsChanged()
        {
            if (!IsUpdating)
            {
                OnEndUpdate();
            }
        }

        internal override void OnEndUpdate()
        {
            OwnerCombo?.SyncItems();
            ItemsReplaced?.Invoke(this, EventArgs.Empty);
        }

        public override void EndInit()
        {
            OwnerCombo?.ApplyProperties();
        }
    }

    public class RepositoryItemFontEdit : RepositoryItemComboBox
    {
        public RepositoryItemFontEdit()
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                Items.Add(family.Name);
            }
        }
    }

    public class ImageComboBoxItemCollection : List<ImageComboBoxItem>
    {
        public void Add(string description, object value, int imageIndex)
        {
            Add(new ImageComboBoxItem(description, value, imageIndex));
        }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        /// <summary>
        /// This list hides the inherited Items, and nothing in this stub copies it into a combo
        /// box's list, so these items only feed GetDisplayText. In DevExpress, the image combo box
        /// lists these items.
        /// </summary>
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();

        public override string GetDisplayText(object editValue)
        {
            ImageComboBoxItem item = Items.FirstOrDefault(i => Equals(i.Value, editValue));
            return item?.Description ?? base.GetDisplayText(editValue);
        }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemTextEdit
    {
        public object DataSource { get; set; }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
    }

    public class RepositoryItemSearchControl : RepositoryItemTextEdit
    {
        /// <summary>
        /// The delay and firing mode are never read in this stub, so a search control raises
        /// EditValueChanged on every text change. DevExpress can buffer the change and raise the
        /// event only after the delay.
        /// </summary>
        public int EditValueChangedDelay { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
    }

    public class RepositoryItemColorPickEdit : RepositoryItemTextEdit
    {
        public Color AutomaticColor { get; set; }
        public Color NullColor { get; set; }
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemTextEdit
    {
        internal SpinEdit OwnerSpin { get; set; }

        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public bool IsFloatValue { get; set; } = true;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();

        public override void EndInit()
        {
            OwnerSpin?.ApplyProperties();
        }
    }

    public class RepositoryItemTimeSpanEdit : RepositoryItemSpinEdit
    {
        public new TimeSpan MinValue { get; set; }
        public bool AllowEditDays { get; set; } = true;
        public bool AllowEditHours { get; set; } = true;
        public bool AllowEditMinutes { get; set; } = true;
        public bool AllowEditSeconds { get; set; } = true;
        public bool AllowEditMilliseconds { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string m_caption;

        internal CheckEdit OwnerCheck { get; set; }

        public string Caption
        {
            get => m_caption;
            set
            {
                m_caption = value;
                OwnerCheck?.ApplyProperties();
            }
        }

        public bool AutoWidth { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }

        public BaseEditPainter CreatePainter()
        {
            return new CheckEditPainter();
        }

        public BaseEditViewInfo CreateViewInfo()
        {
            return new CheckEditViewInfo(this);
        }

        public override void EndInit()
        {
            OwnerCheck?.ApplyProperties();
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public string OpenFileDialogFilter { get; set; }
        public ContentAlignment PictureAlignment { get; set; }
        public DefaultBoolean ShowEditMenuItem { get; set; }
        public PictureSizeMode SizeMode { get; set; }

        /// <summary>
        /// Neither event is ever raised in this stub. DevExpress raises them to convert values
        /// between the edit value and the picture.
        /// </summary>
        public event ConvertEditValueEventHandler FormatEditValue;
        public event ConvertEditValueEventHandler ParseEditValue;
    }

    public class ClearButton : EditorButton
    {
        public ClearButton()
            : base(ButtonPredefines.Clear)
        {
        }
    }

    public class SearchButton : EditorButton
    {
        public SearchButton()
            : base(ButtonPredefines.Search)
        {
        }
    }
}
