/*
 * The report screen: the presenter fills it through SetGraphList, SetPresetList, SetOptions and
 * SetReportDataSource, each (apart from SetReportDataSource) run through InvokeMethode, and
 * RefreshReport draws whatever data was last stored. User actions go the other way: GetPreset
 * turns the ticked graphs and the option controls into a PrintPreset, and that preset rides on
 * ReportPreviewAsked or ReportPresetOperationAsked. The _updating flag is raised while code
 * refills the lists, so the preset box's selection handler does not ask for a Load during a
 * refill. _selectedPresetName links the preset buttons, giving Rename the old name to rename from.
 * SetReportDataSource does not redraw, so RefreshReport must follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.StaticData;
using ZedGraph;
using AxisType = LapMonitor.StaticData.AxisType;

namespace LapMonitor.Views
{
    /// <summary>
    /// Reports screen: the graphs of every layout to put in the report, the report options, the
    /// named presets (saved, loaded, renamed, deleted) and the preview, one chart per graph.
    /// </summary>
    public class ViewPrintPreview : ViewPrintPreviewDesigner, IViewPrintPreview
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Replaced by SetGraphList and never null, since a null list is swapped for an empty one.
        /// </summary>
        private GraphList _graphList = new GraphList();
        /// <summary>
        /// Read only by RefreshReport; SetReportDataSource keeps it non-null.
        /// </summary>
        private GraphData _reportData = new GraphData();
        /// <summary>
        /// Name of the preset last loaded, saved or renamed; Rename sends it as the old name and
        /// Delete clears it.
        /// </summary>
        private string _selectedPresetName;
        /// <summary>
        /// True while SetGraphList or SetPresetList refill their lists; only
        /// CbPreset_SelectedIndexChanged reads it, to ignore the selection changes those refills
        /// cause.
        /// </summary>
        private bool _updating;

        public ViewPrintPreview()
        {
            InitializeComponent();

            // The axis choices offered by default; SetOptions appends any other value it is given.
            foreach (var axisType in new[] { AxisType.None, AxisType.CrossLap, AxisType.CrossTime, AxisType.CrossTimeOfTheDay, AxisType.Timestamp })
            {
                this.cbAxisType.Properties.Items.Add(axisType);
            }
        }

        public event ReportPreviewAskedEventHandler ReportPreviewAsked;

        public event ReportPresetOperationAskedEventHandler ReportPresetOperationAsked;

        /// <summary>
        /// The chart of the preview, one pane per graph of the report.
        /// </summary>
        public ZedGraphControl Preview => this.zgPreview;

        public void SetGraphList(GraphList graphList)
        {
            InvokeMethode(() =>
            {
                // A null list clears the graph list and leaves it empty.
                _graphList = graphList ?? new GraphList();
                try
                {
                    _updating = true;
                    this.clbGraphs.Items.Clear();
                    // Ordered by key, so the list order, and the order in which GetPreset rebuilds
                    // the preset's graphs, follow the keys.
                    foreach (var item in _graphList.GraphItems.OrderBy(x => x.Key))
                    {
                        // The tick comes from IsSelected. GetPreset later writes the ticks onto
                        // the Clone result, never onto the item stored here.
                        this.clbGraphs.Items.Add(new GraphEntry(item.Key, item.Value), item.Value.IsSelected);
                    }
                }
                finally
                {
                    _updating = false;
                }
            });
        }

        public void SetPresetList(IEnumerable<string> presetList)
        {
            InvokeMethode(() =>
            {
                try
                {
                    _updating = true;
                    // The typed or chosen name is kept across the refill and put back afterwards,
                    // so refreshing the names does not lose it.
                    var text = this.cbPreset.Text;
                    this.cbPreset.Properties.Items.Clear();
                    foreach (var name in presetList ?? Enumerable.Empty<string>())
                    {
                        this.cbPreset.Properties.Items.Add(name);
                    }
                    this.cbPreset.Text = text;
                }
                finally
                {
                    _updating = false;
                }
            });
        }

        public void SetOptions(bool showTags, bool showRuns, bool enableGlobalHScale, double? globalHScaleMin, double? globalHScaleMax, bool enableTimeOfTheDayAxis, AxisType axisType, double? globalHScaleTimeMin, double? globalHScaleTimeMax, bool landscape, bool enableAxesRounding)
        {
            InvokeMethode(() =>
            {
                this.chkShowTags.Checked = showTags;
                this.chkShowRuns.Checked = showRuns;
                this.chkGlobalHScale.Checked = enableGlobalHScale;
                // ToText shows a null limit as an empty box.
                this.txtHScaleMin.Text = ToText(globalHScaleMin);
                this.txtHScaleMax.Text = ToText(globalHScaleMax);
                this.txtHScaleTimeMin.Text = ToText(globalHScaleTimeMin);
                this.txtHScaleTimeMax.Text = ToText(globalHScaleTimeMax);
                // The time boxes are only enabled or disabled here; their values are still filled
                // in, and GetPreset reads them either way.
                this.txtHScaleTimeMin.Enabled = enableTimeOfTheDayAxis;
                this.txtHScaleTimeMax.Enabled = enableTimeOfTheDayAxis;
                // An axis type missing from the list is added first, so EditValue can show it and
                // GetPreset reads it back as an AxisType instead of falling back to None.
                if (!this.cbAxisType.Properties.Items.Contains(axisType))
                {
                    this.cbAxisType.Properties.Items.Add(axisType);
                }
                this.cbAxisType.EditValue = axisType;
                this.chkLandscape.Checked = landscape;
                this.chkAxesRounding.Checked = enableAxesRounding;
            });
        }

        /// <summary>
        /// Only stores the data; nothing is drawn until RefreshReport.
        /// </summary>
        public void SetReportDataSource(GraphData dataSource)
        {
            _reportData = dataSource ?? new GraphData();
        }

        /// <summary>
        /// Draws the report data: one pane per graph, one curve per series of the graph.
        /// </summary>
        public void RefreshReport()
        {
            InvokeMethode(() =>
            {
                var master = this.zgPreview.MasterPane;
                master.PaneList.Clear();
                master.Title.Text = string.Empty;
                // One pane per distinct SerieName. For example, items with SerieName A, A, B give
                // two panes, titled with the GraphName of each group's first item.
                foreach (var graph in _reportData.GroupBy(x => x.SerieName))
                {
                    var first = graph.First();
                    var pane = new GraphPane { Title = { Text = first.GraphName } };
                    // The axis titles and scale limits come only from the group's first item;
                    // later items' values for them are ignored.
                    pane.XAxis.Title.Text = first.XAxisTitle ?? string.Empty;
                    pane.YAxis.Title.Text = first.YAxisTitle ?? string.Empty;
                    pane.Y2Axis.Title.Text = first.Y2AxisTitle ?? string.Empty;
                    // The right axis is shown if any item in the pane plots against it.
                    pane.Y2Axis.IsVisible = graph.Any(x => x.IsY2Axis);
                    pane.XAxis.Scale.Min = first.XAxisMin;
                    pane.XAxis.Scale.Max = first.XAxisMax;
                    pane.YAxis.Scale.Min = first.YAxisMin;
                    pane.YAxis.Scale.Max = first.YAxisMax;
                    pane.Y2Axis.Scale.Min = first.Y2AxisMin;
                    pane.Y2Axis.Scale.Max = first.Y2AxisMax;
                    // Inside a pane, each CurveId becomes one curve. Its name, colour, marks and
                    // style come from its first item, and its points keep their order in the data.
                    foreach (var serie in graph.GroupBy(x => x.CurveId))
                    {
                        var item = serie.First();
                        var points = new PointPairList();
                        foreach (var p in serie)
                        {
                            points.Add(p.XValue, p.YValue);
                        }
                        // A hidden name gives an empty legend text, and the label is also made
                        // invisible below.
                        var curve = pane.AddCurve(item.HideName ? string.Empty : item.CurveName, points, ToColor(item.Color),
                            item.MarkType == GraphDataItem.MarkTypeNone ? SymbolType.None : SymbolType.Circle);
                        // With the no-line style only the markers remain. If the marks are none as
                        // well, the curve draws nothing visible.
                        curve.Line.IsVisible = item.Style != GraphDataItem.StyleNone;
                        curve.IsY2Axis = item.IsY2Axis;
                        curve.Label.IsVisible = !item.HideName;
                    }
                    master.Add(pane);
                }

                // SetLayout needs a Graphics to measure the panes. SingleColumn stacks them top to
                // bottom, one per graph.
                using (var g = this.zgPreview.CreateGraphics())
                {
                    master.SetLayout(g, PaneLayout.SingleColumn);
                }
                // AxisChange recomputes the scales after the panes are rebuilt, and Invalidate
                // repaints the control.
                this.zgPreview.AxisChange();
                this.zgPreview.Invalidate();
            });
        }

        /// <summary>
        /// Only the buttons that change stored presets are locked. Loading from the list and
        /// Preview stay available.
        /// </summary>
        public void SetReadOnly(bool isReadOnly)
        {
            InvokeMethode(() =>
            {
                this.btSave.Enabled = !isReadOnly;
                this.btRename.Enabled = !isReadOnly;
                this.btDelete.Enabled = !isReadOnly;
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The preset the screen shows: its options and the graphs in their order, ticked or not.
        /// </summary>
        private PrintPreset GetPreset()
        {
            // Limits that fail to parse become null, and an axis box holding something other than
            // an AxisType gives None.
            var preset = new PrintPreset
            {
                ShowTags = this.chkShowTags.Checked,
                ShowRuns = this.chkShowRuns.Checked,
                EnableGlobalHScale = this.chkGlobalHScale.Checked,
                GlobalHScaleMin = ToValue(this.txtHScaleMin.Text),
                GlobalHScaleMax = ToValue(this.txtHScaleMax.Text),
                GlobalHScaleTimeMin = ToValue(this.txtHScaleTimeMin.Text),
                GlobalHScaleTimeMax = ToValue(this.txtHScaleTimeMax.Text),
                AxisType = this.cbAxisType.EditValue is AxisType axisType ? axisType : AxisType.None,
                Landscape = this.chkLandscape.Checked,
                EnableAxesRounding = this.chkAxesRounding.Checked
            };
            // The preset is rebuilt from the list in display order, with each item's tick copied
            // onto its clone.
            for (var index = 0; index < this.clbGraphs.Items.Count; index++)
            {
                var entry = (GraphEntry)this.clbGraphs.Items[index];
                var item = (GraphItem)entry.Item.Clone();
                item.IsSelected = this.clbGraphs.GetItemChecked(index);
                preset.GraphList.GraphItems.Add(entry.Key, item);
            }
            return preset;
        }

        private void AskPresetOperation(ReportPresetOperationAskedEventArgs.ReportPresetOperation operation, string presetName, string newPresetName = null)
        {
            // A blank name raises nothing, so Save, Load and Delete do nothing without one.
            if (string.IsNullOrWhiteSpace(presetName))
            {
                return;
            }
            // Every operation carries the full current preset, even Load and Delete.
            ReportPresetOperationAsked?.Invoke(this, new ReportPresetOperationAskedEventArgs(presetName, GetPreset(), operation, newPresetName));
        }

        private void BtPreview_Click(object sender, EventArgs e)
        {
            ReportPreviewAsked?.Invoke(this, new ReportPreviewAskedEventArgs(GetPreset()));
        }

        /// <summary>
        /// Saves the screen's preset under the name typed in the preset box.
        /// </summary>
        private void BtSave_Click(object sender, EventArgs e)
        {
            // The typed name becomes the selected preset, so a later Rename starts from the name
            // just saved.
            _selectedPresetName = this.cbPreset.Text;
            AskPresetOperation(ReportPresetOperationAskedEventArgs.ReportPresetOperation.Save, this.cbPreset.Text);
        }

        /// <summary>
        /// Renames the preset last chosen in the list to the name typed in the preset box.
        /// </summary>
        private void BtRename_Click(object sender, EventArgs e)
        {
            var newName = this.cbPreset.Text;
            // A blank name or an unchanged name does nothing.
            if (string.IsNullOrWhiteSpace(newName) || newName == _selectedPresetName)
            {
                return;
            }
            AskPresetOperation(ReportPresetOperationAskedEventArgs.ReportPresetOperation.Rename, _selectedPresetName, newName);
            _selectedPresetName = newName;
        }

        private void BtDelete_Click(object sender, EventArgs e)
        {
            AskPresetOperation(ReportPresetOperationAskedEventArgs.ReportPresetOperation.Delete, this.cbPreset.Text);
            // The name and the box are cleared after the request, so a following Rename has no old
            // name to use.
            _selectedPresetName = null;
            this.cbPreset.Text = string.Empty;
        }

        /// <summary>
        /// Choosing a preset in the list loads it.
        /// </summary>
        private void CbPreset_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the refills made by SetPresetList and any change that leaves no item selected.
            if (_updating || this.cbPreset.SelectedIndex < 0)
            {
                return;
            }
            _selectedPresetName = this.cbPreset.Text;
            AskPresetOperation(ReportPresetOperationAskedEventArgs.ReportPresetOperation.Load, _selectedPresetName);
        }

        private static string ToText(double? value)
        {
            // Uses the current culture so ToValue reads the text back. For example, 1.5 shows as
            // "1,5" under a comma-decimal culture and parses back to 1.5.
            return value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
        }

        private static double? ToValue(string text)
        {
            // Empty or unreadable text such as "abc" gives null rather than an error.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) ? value : null;
        }

        private static Color ToColor(string color)
        {
            try
            {
                // Null or empty gives black. Otherwise an HTML colour is read, such as "#FF0000"
                // for red, and any value that fails to convert also falls back to black.
                return string.IsNullOrEmpty(color) ? Color.Black : ColorTranslator.FromHtml(color);
            }
            catch (Exception)
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// A graph of the list, under its key in the preset.
        /// </summary>
        private sealed class GraphEntry
        {
            /// <summary>
            /// Holds a graph with its key, so GetPreset can file it under the same key it had in
            /// the graph list.
            /// </summary>
            public GraphEntry(int key, GraphItem item)
            {
                Key = key;
                Item = item;
            }

            public int Key { get; }

            public GraphItem Item { get; }

            /// <summary>
            /// The checked list shows each entry by this text, the graph's name.
            /// </summary>
            public override string ToString()
            {
                return Item.GraphName;
            }
        }

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            this.panelLeft = new DevExpress.XtraEditors.PanelControl();
            this.cbPreset = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btSave = new DevExpress.XtraEditors.SimpleButton();
            this.btRename = new DevExpress.XtraEditors.SimpleButton();
            this.btDelete = new DevExpress.XtraEditors.SimpleButton();
            this.chkShowTags = new DevExpress.XtraEditors.CheckEdit();
            this.chkShowRuns = new DevExpress.XtraEditors.CheckEdit();
            this.chkGlobalHScale = new DevExpress.XtraEditors.CheckEdit();
            this.txtHScaleMin = new DevExpress.XtraEditors.TextEdit();
            this.txtHScaleMax = new DevExpress.XtraEditors.TextEdit();
            this.txtHScaleTimeMin = new DevExpress.XtraEditors.TextEdit();
            this.txtHScaleTimeMax = new DevExpress.XtraEditors.TextEdit();
            this.cbAxisType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkLandscape = new DevExpress.XtraEditors.CheckEdit();
            this.chkAxesRounding = new DevExpress.XtraEditors.CheckEdit();
            this.clbGraphs = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.btPreview = new DevExpress.XtraEditors.SimpleButton();
            this.zgPreview = new ZedGraph.ZedGraphControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).BeginInit();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPreset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowTags)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowRuns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkGlobalHScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleTimeMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleTimeMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAxisType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLandscape)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAxesRounding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clbGraphs)).BeginInit();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelLeft.Controls.Add(this.clbGraphs);
            this.panelLeft.Controls.Add(this.btPreview);
            this.panelLeft.Controls.Add(this.chkAxesRounding);
            this.panelLeft.Controls.Add(this.chkLandscape);
            this.panelLeft.Controls.Add(this.cbAxisType);
            this.panelLeft.Controls.Add(this.txtHScaleTimeMax);
            this.panelLeft.Controls.Add(this.txtHScaleTimeMin);
            this.panelLeft.Controls.Add(this.txtHScaleMax);
            this.panelLeft.Controls.Add(this.txtHScaleMin);
            this.panelLeft.Controls.Add(this.chkGlobalHScale);
            this.panelLeft.Controls.Add(this.chkShowRuns);
            this.panelLeft.Controls.Add(this.chkShowTags);
            this.panelLeft.Controls.Add(this.btDelete);
            this.panelLeft.Controls.Add(this.btRename);
            this.panelLeft.Controls.Add(this.btSave);
            this.panelLeft.Controls.Add(this.cbPreset);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(260, 600);
            this.panelLeft.TabIndex = 0;
            // 
            // cbPreset
            // 
            this.cbPreset.Location = new System.Drawing.Point(6, 6);
            this.cbPreset.Name = "cbPreset";
            this.cbPreset.Size = new System.Drawing.Size(248, 20);
            this.cbPreset.TabIndex = 0;
            this.cbPreset.SelectedIndexChanged += new System.EventHandler(this.CbPreset_SelectedIndexChanged);
            // 
            // btSave
            // 
            this.btSave.Location = new System.Drawing.Point(6, 32);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(78, 23);
            this.btSave.TabIndex = 1;
            this.btSave.Text = "Save";
            this.btSave.Click += new System.EventHandler(this.BtSave_Click);
            // 
            // btRename
            // 
            this.btRename.Location = new System.Drawing.Point(91, 32);
            this.btRename.Name = "btRename";
            this.btRename.Size = new System.Drawing.Size(78, 23);
            this.btRename.TabIndex = 2;
            this.btRename.Text = "Rename";
            this.btRename.Click += new System.EventHandler(this.BtRename_Click);
            // 
            // btDelete
            // 
            this.btDelete.Location = new System.Drawing.Point(176, 32);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(78, 23);
            this.btDelete.TabIndex = 3;
            this.btDelete.Text = "Delete";
            this.btDelete.Click += new System.EventHandler(this.BtDelete_Click);
            // 
            // chkShowTags
            // 
            this.chkShowTags.Location = new System.Drawing.Point(6, 64);
            this.chkShowTags.Name = "chkShowTags";
            this.chkShowTags.Size = new System.Drawing.Size(120, 20);
            this.chkShowTags.TabIndex = 4;
            this.chkShowTags.Text = "Show tags";
            // 
            // chkShowRuns
            // 
            this.chkShowRuns.Location = new System.Drawing.Point(134, 64);
            this.chkShowRuns.Name = "chkShowRuns";
            this.chkShowRuns.Size = new System.Drawing.Size(120, 20);
            this.chkShowRuns.TabIndex = 5;
            this.chkShowRuns.Text = "Show runs";
            // 
            // chkGlobalHScale
            // 
            this.chkGlobalHScale.Location = new System.Drawing.Point(6, 90);
            this.chkGlobalHScale.Name = "chkGlobalHScale";
            this.chkGlobalHScale.Size = new System.Drawing.Size(248, 20);
            this.chkGlobalHScale.TabIndex = 6;
            this.chkGlobalHScale.Text = "Global horizontal scale (min / max)";
            // 
            // txtHScaleMin
            // 
            this.txtHScaleMin.Location = new System.Drawing.Point(6, 116);
            this.txtHScaleMin.Name = "txtHScaleMin";
            this.txtHScaleMin.Size = new System.Drawing.Size(120, 20);
            this.txtHScaleMin.TabIndex = 7;
            // 
            // txtHScaleMax
            // 
            this.txtHScaleMax.Location = new System.Drawing.Point(134, 116);
            this.txtHScaleMax.Name = "txtHScaleMax";
            this.txtHScaleMax.Size = new System.Drawing.Size(120, 20);
            this.txtHScaleMax.TabIndex = 8;
            // 
            // txtHScaleTimeMin
            // 
            this.txtHScaleTimeMin.Location = new System.Drawing.Point(6, 142);
            this.txtHScaleTimeMin.Name = "txtHScaleTimeMin";
            this.txtHScaleTimeMin.Size = new System.Drawing.Size(120, 20);
            this.txtHScaleTimeMin.TabIndex = 9;
            // 
            // txtHScaleTimeMax
            // 
            this.txtHScaleTimeMax.Location = new System.Drawing.Point(134, 142);
            this.txtHScaleTimeMax.Name = "txtHScaleTimeMax";
            this.txtHScaleTimeMax.Size = new System.Drawing.Size(120, 20);
            this.txtHScaleTimeMax.TabIndex = 10;
            // 
            // cbAxisType
            // 
            this.cbAxisType.Location = new System.Drawing.Point(6, 168);
            this.cbAxisType.Name = "cbAxisType";
            this.cbAxisType.Size = new System.Drawing.Size(248, 20);
            this.cbAxisType.TabIndex = 11;
            // 
            // chkLandscape
            // 
            this.chkLandscape.Location = new System.Drawing.Point(6, 194);
            this.chkLandscape.Name = "chkLandscape";
            this.chkLandscape.Size = new System.Drawing.Size(120, 20);
            this.chkLandscape.TabIndex = 12;
            this.chkLandscape.Text = "Landscape";
            // 
            // chkAxesRounding
            // 
            this.chkAxesRounding.Location = new System.Drawing.Point(134, 194);
            this.chkAxesRounding.Name = "chkAxesRounding";
            this.chkAxesRounding.Size = new System.Drawing.Size(120, 20);
            this.chkAxesRounding.TabIndex = 13;
            this.chkAxesRounding.Text = "Round axes";
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(6, 220);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(248, 23);
            this.btPreview.TabIndex = 14;
            this.btPreview.Text = "Preview";
            this.btPreview.Click += new System.EventHandler(this.BtPreview_Click);
            // 
            // clbGraphs
            // 
            this.clbGraphs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.clbGraphs.CheckOnClick = true;
            this.clbGraphs.Location = new System.Drawing.Point(6, 250);
            this.clbGraphs.Name = "clbGraphs";
            this.clbGraphs.Size = new System.Drawing.Size(248, 344);
            this.clbGraphs.TabIndex = 15;
            // 
            // zgPreview
            // 
            this.zgPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zgPreview.Location = new System.Drawing.Point(260, 0);
            this.zgPreview.Name = "zgPreview";
            this.zgPreview.Size = new System.Drawing.Size(540, 600);
            this.zgPreview.TabIndex = 16;
            // 
            // ViewPrintPreview
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.zgPreview);
            this.Controls.Add(this.panelLeft);
            this.Name = "ViewPrintPreview";
            this.TabText = "Reports";
            this.Text = "Reports";
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).EndInit();
            this.panelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbPreset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowTags)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkShowRuns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkGlobalHScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleTimeMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHScaleTimeMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAxisType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLandscape)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAxesRounding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clbGraphs)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelLeft;
        private DevExpress.XtraEditors.ComboBoxEdit cbPreset;
        private DevExpress.XtraEditors.SimpleButton btSave;
        private DevExpress.XtraEditors.SimpleButton btRename;
        private DevExpress.XtraEditors.SimpleButton btDelete;
        private DevExpress.XtraEditors.CheckEdit chkShowTags;
        private DevExpress.XtraEditors.CheckEdit chkShowRuns;
        private DevExpress.XtraEditors.CheckEdit chkGlobalHScale;
        private DevExpress.XtraEditors.TextEdit txtHScaleMin;
        private DevExpress.XtraEditors.TextEdit txtHScaleMax;
        private DevExpress.XtraEditors.TextEdit txtHScaleTimeMin;
        private DevExpress.XtraEditors.TextEdit txtHScaleTimeMax;
        private DevExpress.XtraEditors.ComboBoxEdit cbAxisType;
        private DevExpress.XtraEditors.CheckEdit chkLandscape;
        private DevExpress.XtraEditors.CheckEdit chkAxesRounding;
        private DevExpress.XtraEditors.CheckedListBoxControl clbGraphs;
        private DevExpress.XtraEditors.SimpleButton btPreview;
        private ZedGraph.ZedGraphControl zgPreview;
    }
}
