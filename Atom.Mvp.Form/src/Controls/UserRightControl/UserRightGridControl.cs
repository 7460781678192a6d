/*
 * Shows a permission matrix in a DevExpress grid: one header row per module, followed by one row
 * per right of that module, with one unbound check box column per application field. LoadData
 * should run after ModuleDefinitions and ApplicationFields are set, because it builds the columns
 * and the per-field right lookup first, and the rows then read that lookup. Each row keeps its
 * cell values in its RightValues dictionary, keyed by application field. The unbound-column
 * handler reads and writes those values, and the RightValues property flattens them back into a
 * list. An optional extra row switches whole fields on or off, and while a field is off its right
 * cells show empty and get a read-only editor.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils.Menu;
using System.Runtime.CompilerServices;
using Atom;
using Atom.Core;

namespace Atom.Mvp.Form.Controls.UserRightControl {
  public class UserRightGridControl<TModule, TRight, TAppField> : System.Windows.Forms.UserControl {
    /// <summary>
    /// Rows bound to the grid. DefineDatasource replaces this with a new list on every load, so any
    /// reference taken earlier stops reflecting the grid.
    /// </summary>
    private BindingList<DataItem<TModule, TRight, TAppField>> _datasource = new();

    /// <summary>
    /// Maps each application field to the rights it supports. DefineColumns fills it, and it is
    /// consulted when seeding rows and in bulk set or reset, so a right outside a field's list
    /// never receives a value for that field.
    /// </summary>
    private Dictionary<TAppField, IEnumerable<TRight>> appFieldRightLookup = new();

    /// <summary>
    /// The optional row whose RightValues mark which application fields are enabled. It stays null
    /// unless LoadData asked for it, and the cell handlers treat a field with no entry here as
    /// enabled.
    /// </summary>
    private DataItem<TModule, TRight, TAppField> extraRow;
    /// <summary>
    /// Hooks the grid events that supply unbound cell values, choose per-cell editors, style module
    /// rows and extend the column header menu.
    /// </summary>
    public UserRightGridControl() {
      InitializeComponent();

      gridView.CustomRowCellEdit += OnGridView_CustomRowCellEdit;
      gridView.CustomUnboundColumnData += OnGridView_CustomUnboundColumnData;
      gridView.RowStyle += OnGridView_RowStyle;
      gridView.PopupMenuShowing += OnGridView_PopupMenuShowing;
    }

    public IEnumerable<ModuleDefinition<TModule, TRight>> ModuleDefinitions { get; set; }

    public IEnumerable<ApplicationField<TAppField, TRight>> ApplicationFields { get; set; }

    /// <summary>
    /// Builds a new list with one entry per stored field value of each right row, skipping module
    /// headers and the enable row, so a field never set for a right produces no entry. Example: a
    /// right row holding {A: true, B: false} yields two items that share its RightId, one false and
    /// one true.
    /// </summary>
    public IEnumerable<RightValue<TRight, TAppField>> RightValues {
      get {
        var rightValues = new List<RightValue<TRight, TAppField>>();
        foreach (var rowObj in _datasource) {
          if (!rowObj.IsModuleRow && !rowObj.IsRowEnableAppField && rowObj.RightValues != null) {
            foreach (var rightValue in rowObj.RightValues) {
              rightValues.Add(new RightValue<TRight, TAppField>() { AppFieldId = rightValue.Key, RightId = rowObj.RightId, Value = rightValue.Value });
            }
          }
        }
        return rightValues;
      }
    }

    public bool IsReadOnly {
      get => gridView.OptionsBehavior.ReadOnly;
      set => gridView.OptionsBehavior.ReadOnly = value;
    }

    /// <summary>
    /// Columns come before rows because DefineColumns fills appFieldRightLookup, which
    /// DefineDatasource uses to decide which incoming values belong to a row.
    /// </summary>
    public void LoadData(IEnumerable<RightValue<TRight, TAppField>> rightValues, bool addExtraRowEnableAppField = false) {
      DefineColumns();
      DefineDatasource(rightValues, addExtraRowEnableAppField);
    }

    /// <summary>
    /// Columns without an ApplicationField tag, such as the name column, are skipped inside
    /// SetRightColumnValues. RefreshData then makes the unbound cells re-read the dictionaries.
    /// </summary>
    public void EnableAllRights(bool value) {
      foreach (GridColumn column in gridView.Columns) {
        SetRightColumnValues(column, value);
      }
      gridView.RefreshData();
    }

    private void DefineColumns() {
      try {
        gridView.BeginUpdate();

        if (ApplicationFields != null) {
          foreach (var appField in (ApplicationFields)) {
            appFieldRightLookup[appField.AppFieldId] = appField.RightList;
            // The column is unbound and carries its ApplicationField in Tag; the event handlers
            // test that Tag to tell field columns from the name and module columns.
            var gridColumn = new GridColumn { Name = $"col{appField.AppFieldId}", Caption = appField.AppFieldName, FieldName = appField.AppFieldId.ToString(), UnboundType = DevExpress.Data.UnboundColumnType.Boolean, Visible = true, Tag = appField };
            gridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            gridColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            gridColumn.ColumnEdit = rechkEdit;
            gridView.Columns.Add(gridColumn);
          }
        }

        if (gridView.Columns != null) {
          // The last column stretches to fill the remaining width. That is the last added field
          // column, or the module column when no fields were added.
          this.gridView.AutoFillColumn = this.gridView.Columns.Last();
        }
      } catch (Exception) {
      } finally {
        // EndUpdate sits in finally so the grid resumes drawing even if building a column throws.
        gridView.EndUpdate();
      }
    }

    private void DefineDatasource(IEnumerable<RightValue<TRight, TAppField>> rightValues, bool addExtraRowEnableAppField) {
      try {
        _datasource = new BindingList<DataItem<TModule, TRight, TAppField>>();

        if (addExtraRowEnableAppField) {
          extraRow = new DataItem<TModule, TRight, TAppField>() {
            RowName = "Enabled application fields",
            IsRowEnableAppField = true,
            RightValues = new Dictionary<TAppField, bool>()
          };

          // Every field starts disabled and becomes enabled below only if at least one incoming
          // value for it is true. Example: values (A, r1, true) and (B, r2, false) leave A enabled
          // and B disabled.
          if (!ApplicationFields.IsNullOrEmpty()) {
            foreach (var appField in ApplicationFields) {
              extraRow.RightValues[appField.AppFieldId] = false;
            }
          }

          if (!rightValues.IsNullOrEmpty()) {
            foreach (var rightValue in rightValues) {
              if (rightValue.Value) {
                extraRow.RightValues[rightValue.AppFieldId] = true;
              }
            }
          }
          _datasource.Add(extraRow);
        }

        if (ModuleDefinitions != null) {
          foreach (var moduleDef in ModuleDefinitions) {
            // add module
            _datasource.Add(new DataItem<TModule, TRight, TAppField>() { IsModuleRow = true, ModuleId = moduleDef.ModuleId, RowName = moduleDef.ModuleName });
            // add rights of module
            if (moduleDef.RightList != null) {
              // Each module right is a pair: Item1 is the right id and Item2 is the text shown in
              // the row.
              foreach (var moduleRight in moduleDef.RightList) {
                var row = new DataItem<TModule, TRight, TAppField>() {
                  ModuleId = moduleDef.ModuleId,
                  RowName = moduleRight.Item2,
                  RightId = moduleRight.Item1,
                  RightValues = new Dictionary<TAppField, bool>()
                };

                if (rightValues != null && appFieldRightLookup != null) {
                  foreach (var rightValue in rightValues) {
                    // A value is copied only when its right matches this row and the field's right
                    // list includes that right, so values for rights a field does not offer are
                    // dropped.
                    if (rightValue.RightId.Equals(row.RightId) && appFieldRightLookup.TryGetValue(rightValue.AppFieldId, out var rightsOfAppField) && rightsOfAppField != null && rightsOfAppField.Any(x => x.Equals(rightValue.RightId))) {
                      row.RightValues[rightValue.AppFieldId] = rightValue.Value;
                    }
                  }
                }
                _datasource.Add(row);
              }
            }
          }
        }

        // Binding the new list makes the grid ask the unbound-column handler for every field cell.
        gridControl.DataSource = _datasource;
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Module header rows get no value. For a field column, the stored value is used only if the
    /// field lists the row's right or the row is the enable row. A column without an
    /// ApplicationField tag, or a row without a dictionary, reads as null.
    /// </summary>
    private void OnGridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e) {
      try {
        if (e.Row == null)
          return;

        if (e.Row is DataItem<TModule, TRight, TAppField> objRow) {
          if (objRow.IsModuleRow)
            return;

          if (e.Column.Tag is ApplicationField<TAppField, TRight> appField && objRow.RightValues != null) {
            if (appField.RightList != null && (appField.RightList.Contains(objRow.RightId) || objRow.IsRowEnableAppField)) {
              if (e.IsGetData) {
                // When the enable row marks this field off, the enable row itself shows false and
                // right rows show null, hiding their cells regardless of what is stored.
                if (extraRow?.RightValues != null && extraRow.RightValues.TryGetValue(appField.AppFieldId, out var isAppFieldActive) && !isAppFieldActive) {
                  if (objRow.IsRowEnableAppField) {
                    e.Value = false;
                  } else {
                    e.Value = null;
                  }
                } else {
                  // A field with no stored value for this right reads as unchecked.
                  if (objRow.RightValues.TryGetValue(appField.AppFieldId, out var isActive)) {
                    e.Value = isActive;
                  } else {
                    e.Value = false;
                  }
                }
              }

              // Null posts are ignored, leaving the stored value as it was.
              if (e.IsSetData && e.Value != null) {
                objRow.RightValues[appField.AppFieldId] = (bool)e.Value;
              }
            }
          } else {
            if (e.IsGetData) {
              e.Value = null;
            }
          }
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Swaps in the read-only text editor for module rows, for field cells whose field does not
    /// list the row's right, and for fields disabled in the enable row. The enable row and the name
    /// column keep the column's own editor.
    /// </summary>
    private void OnGridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e) {
      try {
        if (e.RowHandle >= 0 && e.Column != columnUserName) {
          DataItem<TModule, TRight, TAppField> row = gridView.GetRow(e.RowHandle) as DataItem<TModule, TRight, TAppField>;

          if (row.IsRowEnableAppField)
            return;

          bool hasEditRightOfApp = false;

          if (e.Column.Tag is ApplicationField<TAppField, TRight> appField) {
            hasEditRightOfApp = appField.RightList != null && appField.RightList.Contains(row.RightId);
            if (hasEditRightOfApp && extraRow != null) {
              if (extraRow.RightValues.TryGetValue(appField.AppFieldId, out var rightValue) && !rightValue) {
                hasEditRightOfApp = false;
              }
            }
          }

          if (row != null) {
            if (row.IsModuleRow || !hasEditRightOfApp) {
              e.RepositoryItem = retxtEdit;
            }
          }
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Module header rows use the theme's alternate back color and an 11-point bold font so they
    /// stand out as section headings.
    /// </summary>
    private void OnGridView_RowStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowStyleEventArgs e) {
      try {
        if (e.RowHandle >= 0) {
          if (gridView.GetRow(e.RowHandle) is DataItem<TModule, TRight, TAppField> row && row.IsModuleRow) {
            e.Appearance.BackColor = ThemeHelper.CurrentThemeAltBackColor;
            e.Appearance.ForeColor = ThemeHelper.CurrentThemeForeColor;
            e.Appearance.Font = new System.Drawing.Font(e.Appearance.Font.FontFamily, 11f, System.Drawing.FontStyle.Bold);
            e.Appearance.Options.UseFont = true;
          }
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Column header menus get two items tagged with the clicked column. Their handlers clear or
    /// grant that column for every applicable row.
    /// </summary>
    private void OnGridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e) {
      if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Column) {
        DXMenuItem resetAllRights = new DXMenuItem("Kolondaki tüm yetkileri kaldır", ResetAllRights);
        resetAllRights.Tag = e.HitInfo.Column;
        resetAllRights.BeginGroup = true;
        e.Menu.Items.Add(resetAllRights);

        DXMenuItem setAllRights = new DXMenuItem("Kolondaki tüm yetkileri ver", SetAllRights);
        setAllRights.Tag = e.HitInfo.Column;
        e.Menu.Items.Add(setAllRights);
      }
    }

    private void ResetAllRights(object sender, EventArgs e) {
      var gridColumn = (sender as DXMenuItem).Tag as GridColumn;
      SetRightColumnValues(gridColumn, false);
      gridView.RefreshData();
    }

    private void SetAllRights(object sender, EventArgs e) {
      var gridColumn = (sender as DXMenuItem).Tag as GridColumn;
      SetRightColumnValues(gridColumn, true);
      gridView.RefreshData();
    }

    /// <summary>
    /// Writes the value into the enable row and into every right row whose right the field lists,
    /// leaving module headers and other rights untouched. Callers refresh the grid afterwards.
    /// </summary>
    private void SetRightColumnValues(GridColumn gridColumn, bool value) {
      try {
        if (gridColumn == null || gridColumn.Tag == null)
          return;

        if (gridColumn.Tag is ApplicationField<TAppField, TRight> appField) {
          foreach (var rowObj in _datasource) {
            if (rowObj.IsRowEnableAppField || (!rowObj.IsModuleRow && appFieldRightLookup.TryGetValue(appField.AppFieldId, out var rightsOfAppField) && rightsOfAppField != null && rightsOfAppField.Contains(rowObj.RightId))) {
              if (rowObj.RightValues != null) {
                rowObj.RightValues[appField.AppFieldId] = value;
              }
            }
          }
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Wired to rechkEdit.EditValueChanged, so it runs on each check box change, but it acts only
    /// when the edited cell lies in the enable row.
    /// </summary>
    void gridView_ShownEditor(object sender, EventArgs e) {
      if (gridView.ActiveEditor != null) {
        DataItem<TModule, TRight, TAppField> dataItem = gridView.GetRow(gridView.FocusedRowHandle) as DataItem<TModule, TRight, TAppField>;
        GridColumn focusedColumn = gridView.FocusedColumn;
        if (focusedColumn != null && dataItem != null && dataItem.IsRowEnableAppField) {
          object cellValue = gridView.ActiveEditor.EditValue;
          if (cellValue is bool flag) {
            if (focusedColumn.Tag is ApplicationField<TAppField, TRight> appField) {
              // Turning a field off also removes that field's stored value from every right row.
              // RightValues then no longer reports them, and re-enabling the field shows those
              // cells unchecked.
              if (flag == false) {
                foreach (var rowObj in _datasource) {
                  if (!rowObj.IsModuleRow && !rowObj.RightValues.IsNullOrEmpty()) {
                    if (rowObj.IsRowEnableAppField) {
                      rowObj.RightValues[appField.AppFieldId] = flag;
                    } else if (rowObj.RightValues.ContainsKey(appField.AppFieldId)) {
                      rowObj.RightValues.Remove(appField.AppFieldId);
                    }
                  }
                }
              }
            }

            // Posting the editor commits the new enable state before RefreshData, so the other
            // rows re-read their cells against the updated extra row.
            if (gridView.PostEditor()) {
              gridView.UpdateCurrentRow();
            }
            gridView.RefreshData();
          }
        }
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.columnUserName = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridControl = new DevExpress.XtraGrid.GridControl();
      this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.columnPermissionModul = new DevExpress.XtraGrid.Columns.GridColumn();
      this.rechkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
      this.retxtEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rechkEdit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.retxtEdit)).BeginInit();
      this.SuspendLayout();
      // 
      // columnUserName
      // 
      this.columnUserName.Caption = "User name";
      this.columnUserName.FieldName = "RowName";
      this.columnUserName.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
      this.columnUserName.MinWidth = 100;
      this.columnUserName.Name = "columnUserName";
      this.columnUserName.OptionsColumn.AllowEdit = false;
      this.columnUserName.OptionsColumn.AllowFocus = false;
      this.columnUserName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
      this.columnUserName.OptionsColumn.AllowMove = false;
      this.columnUserName.OptionsColumn.AllowShowHide = false;
      this.columnUserName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
      this.columnUserName.OptionsColumn.ReadOnly = true;
      this.columnUserName.OptionsColumn.ShowInCustomizationForm = false;
      this.columnUserName.OptionsColumn.ShowInExpressionEditor = false;
      this.columnUserName.Visible = true;
      this.columnUserName.VisibleIndex = 0;
      this.columnUserName.Width = 200;
      // 
      // gridControl
      // 
      this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridControl.Location = new System.Drawing.Point(0, 0);
      this.gridControl.MainView = this.gridView;
      this.gridControl.Name = "gridControl";
      this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rechkEdit,
            this.retxtEdit});
      this.gridControl.Size = new System.Drawing.Size(951, 543);
      this.gridControl.TabIndex = 0;
      this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
      // 
      // gridView
      // 
      this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.columnUserName,
            this.columnPermissionModul});
      this.gridView.GridControl = this.gridControl;
      this.gridView.Name = "gridView";
      this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      this.gridView.OptionsCustomization.AllowGroup = false;
      this.gridView.OptionsCustomization.AllowMergedGrouping = DevExpress.Utils.DefaultBoolean.False;
      this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
      this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
      this.gridView.OptionsView.ColumnAutoWidth = false;
      this.gridView.OptionsView.ShowGroupPanel = false;
      // 
      // columnPermissionModul
      // 
      this.columnPermissionModul.Caption = "Yetki modulları";
      this.columnPermissionModul.FieldName = "ModuleId";
      this.columnPermissionModul.Name = "columnPermissionModul";
      this.columnPermissionModul.OptionsColumn.AllowEdit = false;
      this.columnPermissionModul.OptionsColumn.AllowFocus = false;
      this.columnPermissionModul.OptionsColumn.ReadOnly = true;
      this.columnPermissionModul.OptionsColumn.ShowInCustomizationForm = false;
      // 
      // rechkEdit
      // 
      this.rechkEdit.AutoHeight = false;
      this.rechkEdit.Name = "rechkEdit";
      this.rechkEdit.EditValueChanged += new System.EventHandler(this.gridView_ShownEditor);
      // 
      // retxtEdit
      // 
      this.retxtEdit.AllowFocused = false;
      this.retxtEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.retxtEdit.AutoHeight = false;
      this.retxtEdit.Name = "retxtEdit";
      this.retxtEdit.ReadOnly = true;
      // 
      // UserRightGridControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSize = true;
      this.Controls.Add(this.gridControl);
      this.Name = "UserRightGridControl";
      this.Size = new System.Drawing.Size(951, 543);
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rechkEdit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.retxtEdit)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraGrid.GridControl gridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    /// <summary>
    /// Fixed, read-only first column showing each row's RowName; CustomRowCellEdit leaves its
    /// editor alone.
    /// </summary>
    private DevExpress.XtraGrid.Columns.GridColumn columnUserName;
    private DevExpress.XtraGrid.Columns.GridColumn columnPermissionModul;
    /// <summary>
    /// Check box editor used by every field column; its value changes are routed to
    /// gridView_ShownEditor.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rechkEdit;
    /// <summary>
    /// Read-only, unfocusable text editor swapped in for cells that must not be edited.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit retxtEdit;
  }

}
