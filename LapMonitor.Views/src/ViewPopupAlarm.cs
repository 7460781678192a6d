/*
 * Shows a list of alarms in a grid where each row can be ticked, opened or committed. Alarms
 * arrive through SetAlarms into a binding source that the grid and all handlers share; that
 * assignment happens inside a GUI scope, and the checkbox handlers do nothing while that scope is
 * open. A header checkbox added on Load ticks or clears every row, and each click on a row's
 * checkbox recomputes whether Apply is enabled. Apply passes the ids of unticked rows to the
 * presenter. Clicking the navigate column or double-clicking a row raises the main window and asks
 * the presenter to navigate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atom.Core;
using Atom.Mvp;
using Atom.Mvp.Form.Themes;
using DevExpress.Utils.Design;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using LapMonitor.IViews;
using LapMonitor.ObjectData;

namespace LapMonitor.Views
{
    /// <inheritdoc cref="IViewPopupAlarm"/>
    public class ViewPopupAlarm : ViewPopupAlarmDesigner, IViewPopupAlarm
    {
        #region Controls

        private CheckBox _checkboxHeader;
        private IContainer components;
        private DataGridView dataGrid;
        private DataGridViewCheckBoxColumn ColCheckBox;
        private DataGridViewTextBoxColumn ColAlarm;
        private DataGridViewButtonColumn ColNavigate;
        private SimpleButton btOk;
        private PanelControl panelBottom;
        private PanelControl panelFill;

        #endregion

        #region Binding Sources

        /// <summary>
        /// Row indexes from grid events are used directly as indexes into this source, so grid rows
        /// must stay in source order.
        /// </summary>
        private BindingSource _bindingSource = new BindingSource();

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewPopupAlarm()
            : base()
        {
            InitializeComponent();

            // Create columns
            dataGrid.AutoGenerateColumns = false;
            // Data source
            dataGrid.DataSource = _bindingSource;

            // Subscribe to events
            this.Load += ViewPopupAlarm_Load;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Set the alarms in the popup.
        /// </summary>
        /// <param name="data">List of data.</param>
        public void SetAlarms(List<PopupAlarmViewModel> data)
        {
            MethodInvoker inv = () =>
            {
                using (ScopeManager.Instance.GetScope(this.GuiScopeId))
                {
                    // Replacing the data source rebinds the grid, and the open scope makes the
                    // checkbox handlers skip any work triggered while it is set.
                    _bindingSource.DataSource = data;
                    this.TopMost = true;
                    // Overrides the designer's CenterParent.
                    this.StartPosition = FormStartPosition.CenterScreen;
                }
            };
            this.InvokeMethodeAsync(inv);
        }

        #endregion

        #region Protected methods

        protected override void SetThemeVS2015Dark()
        {
            base.SetThemeVS2015Dark();
            ThemeHelper.SetThemeDataGridView(dataGrid, ThemeStyle.Light);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The header checkbox is created in Load, so it is still null if the form never
            // loaded.
            if (_checkboxHeader != null)
            {
                _checkboxHeader.Dispose();
                _checkboxHeader = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void ViewPopupAlarm_Load(object sender, EventArgs e)
        {
            // Produce the rectangle where the header chcbox will be displayed (do it here ...)
            var rect = dataGrid.GetCellDisplayRectangle(0, -1, true);
            // Moves the checkbox a quarter of the header cell in from its top-left corner; for a
            // 25 by 20 cell at (0, 0) it lands at (5, 4).
            rect.X = rect.Location.X + (rect.Width / 4) - 1;
            rect.Y = rect.Location.Y + (rect.Height / 4) - 1;
            _checkboxHeader = new CheckBox();
            _checkboxHeader.Name = "checkboxHeader";
            _checkboxHeader.Size = new Size(14, 14);
            _checkboxHeader.Location = rect.Location;
            // Checked is set before the handler is attached, so starting checked does not run it.
            _checkboxHeader.Checked = true;
            _checkboxHeader.CheckedChanged += CheckboxHeader_CheckedChanged;
            dataGrid.Controls.Add(_checkboxHeader);
        }

        #endregion
        #region Events

        private void CheckboxHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (!ScopeManager.Instance.HasScope(this.GuiScopeId))
            {
                // Sets every row's IsSelected to the header state. Apply is enabled only when the
                // header is cleared, even on an empty list.
                foreach (var item in _bindingSource)
                {
                    (item as PopupAlarmViewModel).IsSelected = _checkboxHeader.Checked;
                }
                // Ends any pending cell edit and repaints so the grid shows the new values.
                dataGrid.EndEdit();
                dataGrid.Refresh();
                btOk.Enabled = !_checkboxHeader.Checked;         
            }
        }

        private void DataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null && e.RowIndex >= 0)
            {
                var alarmVm = _bindingSource[e.RowIndex] as PopupAlarmViewModel;
                if (alarmVm != null)
                {
                    var alarmId = alarmVm.AlarmId;
                    // Navigation is requested even when the view named Main is not a Form; only
                    // the restoring and activation depend on it.
                    if (this.Presenter.ViewManager.GetView("Main") is Form form)
                    {
                        // Maximize the window if it is minimized
                        if (form.WindowState == FormWindowState.Minimized)
                        {
                            form.WindowState = FormWindowState.Maximized;
                        }
                        form.BringToFront();
                        form.Activate();
                    }
                    this.Presenter.ViewAskNavigate(alarmId);
                }
            }
        }

        private void DataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 2 is ColNavigate by the order of the designer's AddRange, so a single click
            // there acts like a double-click.
            if (e != null && e.RowIndex >= 0 && e.ColumnIndex == 2)
            {
                DataGrid_CellDoubleClick(sender, e);
            }
        }

        private void DataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null && e.ColumnIndex == 0)                 // Checkbox column
            {
                // Commits the clicked checkbox into IsSelected before the rows are scanned.
                dataGrid.EndEdit();    // Stop editing the cell
                if (!ScopeManager.Instance.HasScope(this.GuiScopeId))
                {
                    foreach (var item in _bindingSource)
                    {
                        // Apply is enabled if any row is unticked and disabled when all rows are
                        // ticked or the list is empty.
                        if (!(item as PopupAlarmViewModel).IsSelected)
                        {
                            // At least one checkbox is not selected
                            btOk.Enabled = true;
                            return;
                        }
                    }
                    btOk.Enabled = false;
                }
            }
        }

        private void DataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e != null && e.RowIndex >= 0)
                {
                    var viewRow = dataGrid.Rows[e.RowIndex];
                    if (viewRow != null)
                    {
                        var item = _bindingSource[e.RowIndex] as PopupAlarmViewModel;
                        if (item != null)
                        {
                            // Bad alarms show white on red, and every other status shows black on
                            // orange. Any exception thrown while styling is caught and ignored.
                            viewRow.DefaultCellStyle.BackColor = item.AlarmStatus == ResultStatus.Bad ? Color.Red : Color.Orange;
                            viewRow.DefaultCellStyle.ForeColor = item.AlarmStatus == ResultStatus.Bad ? Color.White : Color.Black;
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void DataGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == dataGrid.Columns.IndexOf(ColNavigate) && e.RowIndex >= 0)
            {
                // Draws the SVG icon at 0.75 scale, centred in the cell; for a 40 by 20 cell at
                // left 100 and a 12 by 12 image, x is 100 + 20 - 6 = 114. Setting Handled stops
                // the default button drawing.
                var image = new SvgBitmap(LapMonitor.Views.Properties.Resources.Monitor).Render((ISvgPaletteProvider)null, 0.75, DevExpress.Utils.DefaultBoolean.Default, DevExpress.Utils.DefaultBoolean.True);
                e.Graphics.DrawImage(image, e.CellBounds.Left + e.CellBounds.Width / 2 - image.Width / 2, e.CellBounds.Top + e.CellBounds.Height / 2 - image.Height / 2);
                e.Handled = true;
            }
        }

        private void BtOk_Click(object sender, EventArgs e)
        {
            List<Guid> alarmIds = new List<Guid>();
            foreach (var vm in _bindingSource)
            {
                var x = vm as PopupAlarmViewModel;
                // Only rows left unticked are collected; if every row is ticked, nothing is sent
                // to the presenter.
                if (!x.IsSelected)
                {
                    alarmIds.Add(x.AlarmId);
                }
            }
            if (alarmIds.Count > 0)
            {
                this.Presenter.CommitAlarms(alarmIds);
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Builds the controls. The checkbox column binds IsSelected with string true/false values,
        /// the alarm column binds AlarmName read-only, the navigate column has no binding, and
        /// Apply starts disabled until a checkbox handler enables it.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewPopupAlarm));
            this.dataGrid = new DataGridView();
            this.ColCheckBox = new DataGridViewCheckBoxColumn();
            this.ColAlarm = new DataGridViewTextBoxColumn();
            this.ColNavigate = new DataGridViewButtonColumn();
            this.btOk = new SimpleButton();
            this.panelBottom = new PanelControl();
            this.panelFill = new PanelControl();
            ((ISupportInitialize)this.dataGrid).BeginInit();
            ((ISupportInitialize)this.panelBottom).BeginInit();
            this.panelBottom.SuspendLayout();
            ((ISupportInitialize)this.panelFill).BeginInit();
            this.panelFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGrid.BorderStyle = BorderStyle.None;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("Tahoma", 8.25F);
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.dataGrid.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.ColCheckBox,
                this.ColAlarm,
                this.ColNavigate});
            this.dataGrid.Dock = DockStyle.Fill;
            this.dataGrid.Location = new Point(0, 0);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new Size(350, 235);
            this.dataGrid.TabIndex = 1;
            this.dataGrid.CellClick += new DataGridViewCellEventHandler(this.DataGrid_CellClick);
            this.dataGrid.CellContentClick += new DataGridViewCellEventHandler(this.DataGrid_CellContentClick);
            this.dataGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.DataGrid_CellDoubleClick);
            this.dataGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGrid_CellFormatting);
            this.dataGrid.CellPainting += new DataGridViewCellPaintingEventHandler(this.DataGrid_CellPainting);
            // 
            // ColCheckBox
            // 
            this.ColCheckBox.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.ColCheckBox.DataPropertyName = "IsSelected";
            this.ColCheckBox.FalseValue = "false";
            this.ColCheckBox.FillWeight = 20.09611F;
            this.ColCheckBox.Frozen = true;
            this.ColCheckBox.HeaderText = "";
            this.ColCheckBox.MinimumWidth = 25;
            this.ColCheckBox.Name = "ColCheckBox";
            this.ColCheckBox.Resizable = DataGridViewTriState.False;
            this.ColCheckBox.ToolTipText = "Select the alarms you want to commit";
            this.ColCheckBox.TrueValue = "true";
            this.ColCheckBox.Width = 25;
            // 
            // ColAlarm
            // 
            this.ColAlarm.DataPropertyName = "AlarmName";
            this.ColAlarm.FillWeight = 150.0143F;
            this.ColAlarm.HeaderText = "Alarm";
            this.ColAlarm.MinimumWidth = 190;
            this.ColAlarm.Name = "ColAlarm";
            this.ColAlarm.ReadOnly = true;
            // 
            // ColNavigate
            // 
            this.ColNavigate.FillWeight = 93.8185F;
            this.ColNavigate.HeaderText = "Navigate";
            this.ColNavigate.MinimumWidth = 30;
            this.ColNavigate.Name = "ColNavigate";
            this.ColNavigate.Text = "";
            this.ColNavigate.ToolTipText = "Commit and navigate to the channel's layout";
            // 
            // btOk
            // 
            this.btOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOk.Enabled = false;
            this.btOk.Location = new Point(269, 6);
            this.btOk.Margin = new Padding(3, 3, 6, 6);
            this.btOk.Name = "btOk";
            this.btOk.Size = new Size(75, 23);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "Apply";
            this.btOk.Click += new EventHandler(this.BtOk_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelBottom.Controls.Add(this.btOk);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 235);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(350, 35);
            this.panelBottom.TabIndex = 3;
            // 
            // panelFill
            // 
            this.panelFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelFill.Controls.Add(this.dataGrid);
            this.panelFill.Dock = DockStyle.Fill;
            this.panelFill.Location = new Point(0, 0);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new Size(350, 235);
            this.panelFill.TabIndex = 4;
            // 
            // ViewPopupAlarm
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(350, 270);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelBottom);
            this.IconOptions.Icon = (Icon)resources.GetObject("ViewPopupAlarm.IconOptions.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewPopupAlarm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.TabText = "Alarm popup";
            this.Text = "Alarm popup";
            ((ISupportInitialize)this.dataGrid).EndInit();
            ((ISupportInitialize)this.panelBottom).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((ISupportInitialize)this.panelFill).EndInit();
            this.panelFill.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <inheritdoc cref="IViewPopupAlarm"/>
    public class ViewPopupAlarmDesigner : Atom.Mvp.Form.ViewWin<IPresenterPopupAlarm>
    {
        #region Ctor

        public ViewPopupAlarmDesigner()
        {
        }

        #endregion
    }
}
