/*
 * A pop-up checklist for choosing which values stay checked. The caller fills Items with (checked,
 * value) pairs before showing the dialog. On Shown the list box is rebuilt from those pairs, and
 * OK writes each row's checked state back into the same list. A one-row "Select all" list shows
 * whether every row is checked, and clicking it sets all rows. The _updating flag lets code change
 * check states without the handlers reacting to their own changes.
 */
namespace LapMonitor.Views
{
	public class AlarmSummaryFilter : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// True while code is changing check states; both ItemCheck handlers and CheckSelectAll
		/// return at once while it is set.
		/// </summary>
		private bool _updating;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.CheckedListBoxControl checkedListBox1;
		private DevExpress.XtraEditors.SimpleButton buttonCancel;
		private DevExpress.XtraEditors.SimpleButton buttonOK;
		private DevExpress.XtraEditors.CheckedListBoxControl checkedListBox2;
		private DevExpress.XtraEditors.SimpleButton buttonClear;
		private DevExpress.XtraEditors.PanelControl PanelBottom;
		private DevExpress.XtraEditors.PanelControl panelTop;
		private DevExpress.XtraEditors.PanelControl panelFill;
		/// <summary>
		/// Item1 is the checked state and Item2 the value shown in the list.
		/// </summary>
		private readonly System.Collections.Generic.List<System.Tuple<bool, object>> _items = [];

		public AlarmSummaryFilter() => this.InitializeComponent();

		public System.Collections.Generic.List<System.Tuple<bool, object>> Items => this._items;

		private void AlarmSummaryFilter_Shown(object sender, System.EventArgs e)
		{
			try
			{
				this._updating = true;

				this.checkedListBox1.Items.Clear();
				foreach (var x in this._items)
				{
					this.checkedListBox1.Items.Add(x.Item2, x.Item1);
				}
			}
			finally
			{
				this._updating = false;
			}

			// This runs after the flag is cleared, because CheckSelectAll does nothing while
			// _updating is set.
			this.CheckSelectAll();
		}

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			var list = new System.Collections.Generic.List<System.Tuple<bool, object>>();
			foreach (var item in this._items)
			{
				// The state is looked up by value, not by position, because checkedListBox1 sorts
				// ascending and its row order can differ from _items.
				var isChecked = this.checkedListBox1.CheckedItems.IndexOf(item.Item2) > -1;
				list.Add(new System.Tuple<bool, object>(isChecked, item.Item2));
			}

			// The list is refilled in place, so a reference taken from Items earlier sees the new
			// states.
			this._items.Clear();
			this._items.AddRange(list);
		}

		private void CheckedListBox2_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (this._updating)
			{
				return;
			}

			for (var index = 0; index < this.checkedListBox1.Items.Count; index++)
			{
				// e.State is the new state of the "Select all" row, and every row is set to match
				// it.
				this.checkedListBox1.SetItemChecked(index, e.State == System.Windows.Forms.CheckState.Checked);
			}
		}

		private void CheckedListBox1_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (this._updating)
			{
				return;
			}

			try
			{
				this._updating = true;
				this.checkedListBox1.SetItemChecked(e.Index, e.State == System.Windows.Forms.CheckState.Checked);
			}
			finally
			{
				this._updating = false;
			}

			this.CheckSelectAll();
		}

		private void ButtonClear_Click(object sender, System.EventArgs e)
		{
			try
			{
				this._updating = true;
				for (var index = 0; index < this.checkedListBox1.Items.Count; index++)
				{
					this.checkedListBox1.SetItemChecked(index, false);
				}
			}
			finally
			{
				this._updating = false;
			}

			// The click writes the cleared states back through ButtonOK_Click, and buttonOK's
			// DialogResult of OK then ends the dialog.
			this.buttonOK.PerformClick();
		}

		private void CheckSelectAll()
		{
			if (this._updating)
			{
				return;
			}

			try
			{
				this._updating = true;
				// Row 0 is the only row. With 3 of 3 rows checked it becomes checked; with 2 of 3
				// it is unchecked. An empty list gives 0 == 0, so it shows checked.
				this.checkedListBox2.SetItemChecked(0, this.checkedListBox1.CheckedItems.Count == this.checkedListBox1.Items.Count);
			}
			finally
			{
				this._updating = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.checkedListBox1 = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.buttonCancel = new DevExpress.XtraEditors.SimpleButton();
			this.buttonOK = new DevExpress.XtraEditors.SimpleButton();
			this.checkedListBox2 = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.buttonClear = new DevExpress.XtraEditors.SimpleButton();
			this.PanelBottom = new DevExpress.XtraEditors.PanelControl();
			this.panelTop = new DevExpress.XtraEditors.PanelControl();
			this.panelFill = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.checkedListBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkedListBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PanelBottom)).BeginInit();
			this.PanelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelFill)).BeginInit();
			this.panelFill.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.CheckOnClick = true;
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox1.Location = new System.Drawing.Point(0, 0);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(291, 232);
			this.checkedListBox1.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			this.checkedListBox1.TabIndex = 2;
			this.checkedListBox1.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.CheckedListBox1_ItemCheck);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(225, 6);
			this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(60, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(159, 6);
			this.buttonOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(60, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// checkedListBox2
			// 
			this.checkedListBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListBox2.CheckOnClick = true;
			this.checkedListBox2.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("Select all")});
			this.checkedListBox2.Location = new System.Drawing.Point(0, 30);
			this.checkedListBox2.Margin = new System.Windows.Forms.Padding(0);
			this.checkedListBox2.Name = "checkedListBox2";
			this.checkedListBox2.Size = new System.Drawing.Size(291, 23);
			this.checkedListBox2.TabIndex = 3;
			this.checkedListBox2.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.CheckedListBox2_ItemCheck);
			// 
			// buttonClear
			// 
			this.buttonClear.ImageOptions.SvgImage = global::LapMonitor.Views.Properties.Resources.FilterDelete;
			this.buttonClear.ImageOptions.SvgImageSize = new System.Drawing.Size(16, 16);
			this.buttonClear.Location = new System.Drawing.Point(3, 3);
			this.buttonClear.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(87, 24);
			this.buttonClear.TabIndex = 4;
			this.buttonClear.Text = "Clear filter";
			this.buttonClear.Click += new System.EventHandler(this.ButtonClear_Click);
			// 
			// PanelBottom
			// 
			this.PanelBottom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.PanelBottom.Controls.Add(this.buttonOK);
			this.PanelBottom.Controls.Add(this.buttonCancel);
			this.PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PanelBottom.Location = new System.Drawing.Point(0, 284);
			this.PanelBottom.Name = "PanelBottom";
			this.PanelBottom.Size = new System.Drawing.Size(291, 35);
			this.PanelBottom.TabIndex = 5;
			// 
			// panelTop
			// 
			this.panelTop.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelTop.Controls.Add(this.checkedListBox2);
			this.panelTop.Controls.Add(this.buttonClear);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(291, 52);
			this.panelTop.TabIndex = 6;
			// 
			// panelFill
			// 
			this.panelFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelFill.Controls.Add(this.checkedListBox1);
			this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFill.Location = new System.Drawing.Point(0, 52);
			this.panelFill.Name = "panelFill";
			this.panelFill.Size = new System.Drawing.Size(291, 232);
			this.panelFill.TabIndex = 7;
			// 
			// AlarmSummaryFilter
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(291, 319);
			this.ControlBox = false;
			this.Controls.Add(this.panelFill);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.PanelBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.IconOptions.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(162, 200);
			this.Name = "AlarmSummaryFilter";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Shown += new System.EventHandler(this.AlarmSummaryFilter_Shown);
			((System.ComponentModel.ISupportInitialize)(this.checkedListBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkedListBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PanelBottom)).EndInit();
			this.PanelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
			this.panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelFill)).EndInit();
			this.panelFill.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
