// Stand-in for DevExpress (not available here): DevExpress.XtraVerticalGrid (PropertyGridControl,
// rows, events). It only covers the members LapMonitor calls. The PropertyGridControl is a WinForms
// PropertyGrid; its rows are read from the selected object's property descriptors, and a changed
// value raises CellValueChanged. Custom editors and descriptor customization are not applied.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// Mirrors the DevExpress property grid on a WinForms PropertyGrid. PGridOptionsBehavior maps
    /// the sort mode both ways onto the inner grid, and rows are made on demand from the selected
    /// object's property descriptors. Selection and value changes of the inner grid are raised
    /// again as DataSourceChanged and CellValueChanged.
    /// </summary>
    public enum PropertySort
    {
        NoSort,
        Alphabetical,
        Categorized
    }

    public class PGridOptionsBehavior
    {
        private readonly PropertyGrid m_grid;

        internal PGridOptionsBehavior(PropertyGrid grid)
        {
            m_grid = grid;
        }

        public PropertySort PropertySort
        {
            get => m_grid.PropertySort switch
            {
                System.Windows.Forms.PropertySort.Alphabetical => PropertySort.Alphabetical,
                System.Windows.Forms.PropertySort.NoSort => PropertySort.NoSort,
                _ => PropertySort.Categorized
            };
            set => m_grid.PropertySort = value switch
            {
                PropertySort.Alphabetical => System.Windows.Forms.PropertySort.Alphabetical,
                PropertySort.NoSort => System.Windows.Forms.PropertySort.NoSort,
                _ => System.Windows.Forms.PropertySort.CategorizedAlphabetical
            };
        }
    }

    public class PGridOptionsView
    {
        public bool ShowRootCategories { get; set; } = true;
    }

    public class PGridOptionsMenu
    {
        public bool EnableContextMenu { get; set; }
    }

    public class PGridAppearance
    {
        public AppearanceObject ModifiedRecordValue { get; } = new AppearanceObject();
    }

    public class PGridViewInfo
    {
        internal PGridViewInfo(PGridAppearance appearance)
        {
            PaintAppearance = appearance;
        }

        public PGridAppearance PaintAppearance { get; }
    }

    public class VGridRows : List<BaseRow>
    {
    }

    public class PropertyGridControl : PropertyGrid, ISupportInitialize
    {
        public PropertyGridControl()
        {
            OptionsBehavior = new PGridOptionsBehavior(this);
            ViewInfo = new PGridViewInfo(Appearance);
        }

        public PGridOptionsBehavior OptionsBehavior { get; }
        public PGridOptionsView OptionsView { get; } = new PGridOptionsView();
        public PGridOptionsMenu OptionsMenu { get; } = new PGridOptionsMenu();
        public PGridAppearance Appearance { get; } = new PGridAppearance();
        public PGridViewInfo ViewInfo { get; }
        public List<DefaultEditor> DefaultEditors { get; } = new List<DefaultEditor>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        /// <summary>
        /// Stored only, so the control's border stays as it is. In DevExpress setting it changes
        /// the border.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }

        /// <summary>One row per property of the selected object.</summary>
        public VGridRows Rows
        {
            // Each read builds new rows, so a Caption, Visible or ReadOnly set on a row is lost
            // and never shown. DevExpress keeps its rows and applies such changes.
            get
            {
                var rows = new VGridRows();
                if (SelectedObject != null)
                {
                    foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(SelectedObject))
                    {
                        rows.Add(new BaseRow(descriptor));
                    }
                }
                return rows;
            }
        }

        public BaseRow FocusedRow => SelectedGridItem?.PropertyDescriptor == null ? null : new BaseRow(SelectedGridItem.PropertyDescriptor);

        public event CellValueChangedEventHandler CellValueChanged;
        public event CustomPropertyDescriptorsEventHandler CustomPropertyDescriptors;
        public event GetCustomRowCellEditEventHandler CustomRecordCellEdit;
        public event EventHandler DataSourceChanged;

        public PropertyDescriptor GetPropertyDescriptor(BaseRow row)
        {
            return row?.Descriptor;
        }

        public BaseRow GetRowByFieldName(string fieldName)
        {
            return Rows.FirstOrDefault(r => r.Properties.FieldName == fieldName);
        }

        public BaseRow GetRowByCaption(string caption)
        {
            return Rows.FirstOrDefault(r => r.Properties.Caption == caption);
        }

        /// <summary>
        /// Empty, so no row moves, whereas DevExpress reorders the rows.
        /// </summary>
        public void MoveRow(BaseRow row, BaseRow destination, bool before)
        {
        }

        public void ClearSelection()
        {
            SelectedObjects = new object[0];
        }

        public void UpdateRows()
        {
            Refresh();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
            if (e.ChangedItem?.PropertyDescriptor != null)
            {
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(new BaseRow(e.ChangedItem.PropertyDescriptor), e.ChangedItem.Value));
            }
        }
    }

    /// <summary>Shows the description of the grid's selected property.</summary>
    public class PropertyDescriptionControl : Label
    {
        private PropertyGridControl m_grid;

        public bool AutoHeight { get; set; }

        public PropertyGridControl PropertyGrid
        {
            get => m_grid;
            set
            {
                if (m_grid != null)
                {
                    m_grid.SelectedGridItemChanged -= OnSelectedGridItemChanged;
                }
                m_grid = value;
                if (m_grid != null)
                {
                    m_grid.HelpVisible = false;
                    m_grid.SelectedGridItemChanged += OnSelectedGridItemChanged;
                }
            }
        }

        private void OnSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            Text = e.NewSelection?.PropertyDescriptor?.Description ?? string.Empty;
        }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        internal RowProperties(PropertyDescriptor descriptor)
        {
            FieldName = descriptor?.Name;
            Caption = descriptor?.DisplayName;
            RowType = descriptor?.PropertyType;
            ReadOnly = descriptor?.IsReadOnly ?? false;
        }

        public string FieldName { get; }
        public string Caption { get; set; }
        public Type RowType { get; }
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; } = true;
        public RepositoryItem RowEdit { get; set; }
    }

    public class BaseRow
    {
        internal BaseRow(PropertyDescriptor descriptor)
        {
            Descriptor = descriptor;
            Properties = new RowProperties(descriptor);
        }

        public RowProperties Properties { get; }
        public XtraVerticalGrid.VGridRows ChildRows { get; } = new XtraVerticalGrid.VGridRows();
        public bool Visible { get; set; } = true;

        internal PropertyDescriptor Descriptor { get; }
    }

    public class DefaultEditor
    {
        public DefaultEditor(Type editingType, RepositoryItem editor)
        {
            EditingType = editingType;
            Editor = editor;
        }

        public Type EditingType { get; }
        public RepositoryItem Editor { get; }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, object value)
        {
            Row = row;
            Value = value;
        }

        public BaseRow Row { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomPropertyDescriptorsEventArgs : EventArgs
    {
        public CustomPropertyDescriptorsEventArgs(ITypeDescriptorContext context, object source, Attribute[] attributes, PropertyDescriptorCollection properties)
        {
            Context = context;
            Source = source;
            Attributes = attributes;
            Properties = properties;
        }

        public ITypeDescriptorContext Context { get; }
        public object Source { get; }
        public Attribute[] Attributes { get; }
        public PropertyDescriptorCollection Properties { get; set; }
    }

    public delegate void CustomPropertyDescriptorsEventHandler(object sender, CustomPropertyDescriptorsEventArgs e);

    public class GetCustomRowCellEditEventArgs : EventArgs
    {
        public GetCustomRowCellEditEventArgs(BaseRow row, RepositoryItem repositoryItem)
        {
            Row = row;
            RepositoryItem = repositoryItem;
        }

        public BaseRow Row { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomRowCellEditEventHandler(object sender, GetCustomRowCellEditEventArgs e);
}

