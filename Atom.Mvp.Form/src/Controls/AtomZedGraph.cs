/*
 * Wraps ZedGraphControl with themed grid defaults, color setters that spread one color over all
 * three axes, title properties, curve helpers and a redraw gate. The constructor calls
 * InitializeComponent, which hooks the context menu builder, before InitGrid sets the theme
 * colors. Refresh is gated: between BlockRefresh and AcceptRefresh, each redraw request only
 * raises a flag, and reopening the gate draws once. The context menu adds two checkable items for
 * axis title visibility, and mouse moves tolerate a missing native entry point.
 */
namespace Atom.Mvp.Form.Controls;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Atom.Mvp.Form.Themes;
using Atom.Properties;
using ZedGraph;

public class AtomZedGraph : ZedGraphControl
{
	/// <summary>
	/// While false, Refresh only records the request in _needRefresh. AcceptRefresh resets both
	/// flags and redraws at most once.
	/// </summary>
	private bool _acceptRefresh = true;
	private bool _needRefresh;
	private IContainer components;

	public AtomZedGraph()
	{
		InitializeComponent();

		InitGrid();
	}

	/// <summary>The chart itself, as ViewGraph reaches it (graph.ZedGraph.GraphPane...).</summary>
	public ZedGraphControl ZedGraph => this;

	public Color BackGroundColor
	{
		set
		{
			// Pane, chart area, legend and the text backgrounds of every axis's scale labels and
			// title take one fill. The setter ends with a gated Refresh.
			GraphPane.Fill = new Fill(value);
			GraphPane.Chart.Fill = new Fill(value);
			GraphPane.Legend.Fill = new Fill(value);
			GraphPane.YAxis.Scale.FontSpec.Fill = new Fill(value);
			GraphPane.Y2Axis.Scale.FontSpec.Fill = new Fill(value);
			GraphPane.XAxis.Scale.FontSpec.Fill = new Fill(value);
			GraphPane.YAxis.Title.FontSpec.Fill = new Fill(value);
			GraphPane.Y2Axis.Title.FontSpec.Fill = new Fill(value);
			GraphPane.XAxis.Title.FontSpec.Fill = new Fill(value);
			Refresh();
		}
	}

	public Color GridColor
	{
		set
		{
			// Every major and minor grid line shares the color. No redraw is triggered here.
			GraphPane.XAxis.MajorGrid.Color = value;
			GraphPane.XAxis.MinorGrid.Color = value;
			GraphPane.YAxis.MajorGrid.Color = value;
			GraphPane.YAxis.MinorGrid.Color = value;
			GraphPane.Y2Axis.MajorGrid.Color = value;
			GraphPane.Y2Axis.MinorGrid.Color = value;
		}
	}

	public Color ForeGroundColor
	{
		set
		{
			// Covers the axis lines, tics, label and title text of X, Y and Y2, plus the pane
			// title and chart border. It also does not redraw.
			GraphPane.XAxis.Color = value;
			GraphPane.XAxis.MajorTic.Color = value;
			GraphPane.XAxis.MinorTic.Color = value;
			GraphPane.XAxis.Title.FontSpec.FontColor = value;
			GraphPane.XAxis.Scale.FontSpec.FontColor = value;
			GraphPane.YAxis.Color = value;
			GraphPane.YAxis.MajorTic.Color = value;
			GraphPane.YAxis.MinorTic.Color = value;
			GraphPane.YAxis.Title.FontSpec.FontColor = value;
			GraphPane.YAxis.Scale.FontSpec.FontColor = value;
			GraphPane.Y2Axis.Color = value;
			GraphPane.Y2Axis.MajorTic.Color = value;
			GraphPane.Y2Axis.MinorTic.Color = value;
			GraphPane.Y2Axis.Title.FontSpec.FontColor = value;
			GraphPane.Y2Axis.Scale.FontSpec.FontColor = value;
			GraphPane.Title.FontSpec.FontColor = value;
			GraphPane.Chart.Border.Color = value;
        }
	}

	public string TitleText
	{
		get
		{
			return GraphPane.Title.Text;
		}
		set
		{
			GraphPane.Title.Text = value;
			Refresh();
		}
	}

	public bool TitleIsVisible
	{
		get
		{
			return GraphPane.Title.IsVisible;
		}
		set
		{
			GraphPane.Title.IsVisible = value;
			Refresh();
		}
	}

	public void BlockRefresh()
	{
		// Not counted: one AcceptRefresh reopens the gate after any number of BlockRefresh calls.
		_acceptRefresh = false;
	}

	public void AcceptRefresh()
	{
		_acceptRefresh = true;
		// Example: after BlockRefresh, setting BackGroundColor and TitleText records two requests,
		// and AcceptRefresh paints once. It calls base.Refresh directly, skipping the gated
		// override.
		if (_needRefresh)
		{
			base.Refresh();
			_needRefresh = false;
		}
	}

	public void InitBarGraph(string[] labels)
	{
		// On a text axis, bars sit at label ordinals, and IsBetweenLabels moves the major tics to
		// the gaps between them.
		GraphPane.XAxis.Type = AxisType.Text;
		GraphPane.XAxis.MajorTic.IsBetweenLabels = true;

		GraphPane.XAxis.Scale.TextLabels = labels;

		//set autorange
		GraphPane.XAxis.Scale.MinAuto = true;
		GraphPane.XAxis.Scale.MaxAuto = true;
		// A step of 1 gives each label exactly one slot.
		GraphPane.XAxis.Scale.MinorStep = 1;
		GraphPane.XAxis.Scale.MajorStep = 1;

		GraphPane.XAxis.MinorGrid.IsVisible = false;
		GraphPane.XAxis.MinorTic.IsAllTics = false;

		//set autorange
		GraphPane.YAxis.Scale.MinorStepAuto = true;
		GraphPane.YAxis.Scale.MajorStepAuto = true;
		// Both value axes start at 0, and only their maximum follows the data.
		GraphPane.YAxis.Scale.MinAuto = false;
		GraphPane.YAxis.Scale.Min = 0;
		GraphPane.YAxis.Scale.MaxAuto = true;

		GraphPane.YAxis.MinorGrid.IsVisible = false;
		GraphPane.YAxis.MinorTic.IsAllTics = false;

		//set autorange
		GraphPane.Y2Axis.Scale.MinorStepAuto = true;
		GraphPane.Y2Axis.Scale.MajorStepAuto = true;
		GraphPane.Y2Axis.Scale.MinAuto = false;
		GraphPane.Y2Axis.Scale.Min = 0;
		GraphPane.Y2Axis.Scale.MaxAuto = true;

		GraphPane.Y2Axis.MinorGrid.IsVisible = false;
		GraphPane.Y2Axis.MinorTic.IsAllTics = false;

		GraphPane.Border.IsVisible = false;
	}

	public LineItem AddCurve(string curveLabel, System.Collections.Generic.List<PointF> listPoint, Color color)
	{
		// Float pairs are copied into a PointPairList for the PointPairList overload. An empty
		// list gives an empty curve.
		var pointList = new PointPairList();
		foreach (var item in listPoint)
			pointList.Add(item.X, item.Y);
		return AddCurve(curveLabel, pointList, color);
	}

	public LineItem AddCurve(string curveLabel, double[] x, double[] y, Color color)
	{
		return GraphPane.AddCurve(curveLabel, x, y, color);
	}

	public LineItem AddCurve(string curveLabel, double[] x, double[] y, Color color, SymbolType symbolType)
	{
		return GraphPane.AddCurve(curveLabel, x, y, color, symbolType);
	}

	public LineItem AddCurve(string curveLabel, PointPairList listPoint, Color color)
	{
		return GraphPane.AddCurve(curveLabel, listPoint, color);
	}

	public void AddPoint(ZedGraph.CurveItem curve, double x, double y, Color color)
	{
		// The point goes to the curve passed in, even when another curve shares its label.
		if (GraphPane.CurveList.Contains(curve))
			curve.AddPoint(x, y);
		else
		{
			// When the curve is not on this pane, a fresh one-point curve is added under its
			// label. The color is used only here.
			double[] xData = { x };
			double[] yData = { y };

			GraphPane.AddCurve(curve.Label.Text, xData, yData, color);
		}
	}

	public void SetBackgroundColor(Color color)
	{
		// Unlike BackGroundColor, this leaves the legend and label backgrounds untouched.
		GraphPane.Fill = new Fill(color);
		GraphPane.Chart.Fill = new Fill(color);
		Refresh();
	}

	public override void Refresh()
	{
		// Setters and menu handlers all redraw through this check, so BlockRefresh defers them
		// too.
		if (_acceptRefresh)
			base.Refresh();
		else
			_needRefresh = true;
	}

	/// <summary>
	/// ZedGraph draws the rectangle-zoom frame on mouse moves through gdi32 (CreatePen, SetROP2),
	/// which Mono lacks: there the frame is not drawn, and the zoom still applies on release.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		try
		{
			// Only EntryPointNotFoundException is swallowed. Any other exception from the base
			// handler still propagates.
			base.OnMouseMove(e);
		}
		catch (System.EntryPointNotFoundException)
		{
		}
	}

	private void InitGrid()
	{
		// Major grids are shown on all three axes in the alternate theme border color, and minor
		// grids in the plain border color.
		GraphPane.XAxis.MajorGrid.IsVisible = true;
		GraphPane.YAxis.MajorGrid.IsVisible = true;
		GraphPane.Y2Axis.MajorGrid.IsVisible = true;
		GraphPane.XAxis.MajorGrid.Color = ThemeHelper.CurrentThemeAltBorderColor;
		GraphPane.YAxis.MajorGrid.Color = ThemeHelper.CurrentThemeAltBorderColor;
		GraphPane.Y2Axis.MajorGrid.Color = ThemeHelper.CurrentThemeAltBorderColor;

		GraphPane.YAxis.MinorGrid.IsVisible = true;
		GraphPane.YAxis.MinorGrid.Color = ThemeHelper.CurrentThemeBorderColor;
		// Y2's minor grid receives a color only, and its visibility stays at the ZedGraph default.
		GraphPane.Y2Axis.MinorGrid.Color = ThemeHelper.CurrentThemeBorderColor;

		GraphPane.XAxis.MinorGrid.IsVisible = true;
		GraphPane.XAxis.MinorGrid.Color = ThemeHelper.CurrentThemeBorderColor;

		// Axis titles start empty, non-bold and hidden, and the context menu can show them later.
		GraphPane.XAxis.Title.Text = string.Empty;
		GraphPane.YAxis.Title.Text = string.Empty;
		GraphPane.Y2Axis.Title.Text = string.Empty;

		GraphPane.XAxis.Title.FontSpec.IsBold = false;
		GraphPane.YAxis.Title.FontSpec.IsBold = false;
		GraphPane.Y2Axis.Title.FontSpec.IsBold = false;

		GraphPane.XAxis.Title.IsVisible = false;
		GraphPane.YAxis.Title.IsVisible = false;
		GraphPane.Y2Axis.Title.IsVisible = false;

		GraphPane.Border.IsVisible = false;
	}

	private void AtomZedGraph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ContextMenuObjectState objState)
	{
		// Runs on every menu opening, so the check marks mirror current title visibility each
		// time.
		var item = new AtomToolStripMenuItem
		{
			Text = Resources.StrMain_ShowChartAxisTitle,
			CheckOnClick = true,
			Checked = GraphPane.XAxis.Title.IsVisible
		};
		item.Click += AtomZedGraph_ShowXAxisTitle_Click;
		menuStrip.Items.Add(item);

		item = new AtomToolStripMenuItem
		{
			Text = Resources.StrMain_ShowYAxisTitle,
			CheckOnClick = true,
			Checked = GraphPane.YAxis.Title.IsVisible
		};
		// The Y item switches both Y and Y2 titles, but its check mark follows YAxis alone.
		item.Click += AtomZedGraph_ShowYAxisTitle_Click;
		menuStrip.Items.Add(item);
	}

	private void AtomZedGraph_ShowXAxisTitle_Click(object sender, System.EventArgs e)
	{
		// The ternary equals negating IsVisible. The redraw waits if BlockRefresh is active.
		var value = !GraphPane.XAxis.Title.IsVisible ? true : false;
        GraphPane.XAxis.Title.IsVisible = value;
		Refresh();
	}

	private void AtomZedGraph_ShowYAxisTitle_Click(object sender, System.EventArgs e)
	{
		var value = !GraphPane.YAxis.Title.IsVisible ? true : false;
		GraphPane.YAxis.Title.IsVisible = value;
		GraphPane.Y2Axis.Title.IsVisible = value;
		Refresh();
	}

	protected override void Dispose(bool disposing)
	{
		// Disposes the designer container when one exists before the base control cleans up.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Uses DPI autoscaling from a 96 DPI baseline and a default size of 428 by 196. Layout is
	/// suspended while properties are set, and the context menu builder is hooked here.
	/// </summary>
	private void InitializeComponent()
	{
		SuspendLayout();
		// 
		// AtomZedGraph
		// 
		AutoScaleDimensions = new SizeF(96F, 96F);
		AutoScaleMode = AutoScaleMode.Dpi;
		Name = "AtomZedGraph";
		Size = new Size(428, 196);
		ContextMenuBuilder += AtomZedGraph_ContextMenuBuilder;
		ResumeLayout(false);
	}
}
