/*
 * A floating, draggable legend that sits on top of a chart. It lists one item per curve in
 * panelFl, lists secondary projects in panelSecondary, and offers manual scale boxes and toolbar
 * buttons, but it changes nothing on the chart; every user action becomes an event for the host.
 * The host normally fills it between BeginUpdate and EndUpdate with AddCurve and AddSecondary, and
 * the _isUpdating flag defers reordering, button states, highlighting and the scale event until
 * EndUpdate. Opening an item's context menu sets _currentLegendItem, which every menu handler then
 * changes before raising its event. Dragging an item within panelFl rewrites _listLegendIndex and
 * raises LegendItemReorganized. The legend's position is kept as a ratio of the parent's size and
 * reapplied whenever the parent resizes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using Atom.Mvp.Form.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using LapMonitor.StaticData;

namespace LapMonitor.Views.Controls;

/// <summary>
/// Floating legend over the chart. It shows the curves in panelFl, the manual scale boxes and the
/// secondary projects, and sends user actions out as events instead of changing the chart itself.
/// </summary>
public class LegendControl : DevExpress.XtraEditors.XtraUserControl
{
    /// <summary>
    /// Holds one flag per alarm Guid. SetAlarmIsXyGraph writes it, adding or overwriting, and
    /// ReleaseMemory empties it.
    /// </summary>
    private readonly Dictionary<Guid, bool> _isXyGraph;
    /// <summary>
    /// Holds the left edge as a fraction of the parent's width, so 0.25 on an 800-pixel-wide parent
    /// places the legend at x = 200 before clamping.
    /// </summary>
    private double _ratioLocationX;
    private double _ratioLocationY;
    /// <summary>
    /// Holds the point where the mouse was pressed, in button1 coordinates; Button1_MouseMove and
    /// Label1_MouseUp treat Point.Empty as no drag in progress.
    /// </summary>
    private Point _previusPoint = Point.Empty;
    /// <summary>
    /// Maps each item's vertical midpoint in screen Y (the key) to the child index a dropped item
    /// should take. FlPanel_DragEnter rebuilds it, and it is sorted so GetLimiteIndex can walk the
    /// keys in ascending order.
    /// </summary>
    private readonly SortedDictionary<int, int> _tableMousePositionInsertionIndex = new SortedDictionary<int, int>();
    /// <summary>
    /// Uses the same keys as the insertion table, but each value is the Y, in panelMain
    /// coordinates, where the drop indicator line is drawn just under that item.
    /// </summary>
    private readonly SortedDictionary<int, int> _tableMousePositionIndicateurPosition = new SortedDictionary<int, int>();
    /// <summary>
    /// Curve items keyed by alarm Guid. ItemOnContextMenu, SetEnableAlarmLapUsedButton and the
    /// remove handler accept only a Guid that is in this key set.
    /// </summary>
    private Dictionary<Guid, LegendItemControl> _listLegendItem;
    /// <summary>
    /// Holds the wanted child index of each curve item. AddCurve fills it from its index argument,
    /// SetLegentItemClassification overwrites it with the real order after a drag, and
    /// ReorganizeLegendItem applies it.
    /// </summary>
    private Dictionary<LegendItemControl, int> _listLegendIndex;
    /// <summary>
    /// Secondary items keyed by the index given to AddSecondary; key k occupies child slot k + 1 of
    /// panelSecondary.
    /// </summary>
    private Dictionary<int, LegendSecondaryItemControl> _listLegendSecondaryItem;
    /// <summary>
    /// The axis mode last chosen in popupMenu3 or set by the host; BtAxisType_Click reads it only
    /// to check the matching menu item.
    /// </summary>
    private AxisType _axisType;
    private bool _isSecondaryAlwaysVisible;
    /// <summary>
    /// Set by BeginUpdate and cleared by EndUpdate. While it is set, AddCurve, AddSecondary,
    /// ReorganizeLegendItem and ChangeScaleMinMax skip their follow-up work.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// Records that a reorder was asked for while an update was open, so EndUpdate runs
    /// ReorganizeLegendItem exactly once.
    /// </summary>
    private bool _doReorganize;
    /// <summary>
    /// Decides whether the manual scale panel, and with it the secondary panel, is shown; a
    /// double-click on the grip toggles it.
    /// </summary>
    private bool _legendItemVisible = true;
    private bool _isLocked;
    /// <summary>
    /// Starting at None keeps all three cancel buttons disabled until the host sets a mode.
    /// </summary>
    private LapSelectionDisplayMode _lapSelectionMode = LapSelectionDisplayMode.None;
    private Guid _selectedAlarmID = Guid.Empty;
    /// <summary>
    /// The item whose context menu was opened last. The handlers of popupMenu1 and popupMenu2 all
    /// write to it and pass it as the sender of their events.
    /// </summary>
    private LegendItemControl _currentLegendItem;
    /// <summary>
    /// The parent whose Resize event is currently subscribed. It is kept so the subscription can be
    /// removed from the old parent once Parent already points at the new one.
    /// </summary>
    private System.Windows.Forms.Control _resizeParent;

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.SimpleButton button1;
    private System.Windows.Forms.ToolTip toolTip1;
    private DevExpress.XtraBars.BarManager barManager3;
    private DevExpress.XtraBars.BarCheckItem barButtonItemLaps;
    private DevExpress.XtraBars.BarCheckItem barButtonItemTime;
    private DevExpress.XtraBars.BarCheckItem barButtonItemSortLaps;
    private DevExpress.XtraBars.BarCheckItem barButtonItemSortRuns;
    private DevExpress.XtraBars.PopupMenu popupMenu3;
    private DevExpress.XtraEditors.SimpleButton btAxisType;
    private DevExpress.XtraEditors.SimpleButton btShowRunBounds;
    private DevExpress.XtraEditors.SimpleButton btSetLapNotUsedOutWindow;
    private DevExpress.XtraEditors.SimpleButton btSetLapNotUsedInWindow;
    private DevExpress.XtraEditors.SimpleButton btDisableAlarmInWindow;
    private DevExpress.XtraEditors.SimpleButton btZoomOutAll;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private System.Windows.Forms.FlowLayoutPanel panelMain;
    private System.Windows.Forms.FlowLayoutPanel panelFl;
    private DevExpress.XtraEditors.PanelControl panelManualScale;
    private DevExpress.XtraEditors.LabelControl label2;
    private DevExpress.XtraEditors.TextEdit tbV2ScaleMax;
    private DevExpress.XtraEditors.TextEdit tbV2ScaleMin;
    private DevExpress.XtraEditors.TextEdit tbHScaleMax;
    private DevExpress.XtraEditors.TextEdit tbHScaleMin;
    private DevExpress.XtraEditors.TextEdit tbVScaleMax;
    private DevExpress.XtraEditors.TextEdit tbVScaleMin;
    private DevExpress.XtraEditors.LabelControl label1;
    private DevExpress.XtraEditors.TextEdit tbHScaleTimeMin;
    private DevExpress.XtraEditors.TextEdit tbHScaleTimeMax;
    private System.Windows.Forms.FlowLayoutPanel panelSecondary;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.SimpleButton dragdropIndicator;
    private DevExpress.XtraEditors.CheckEdit btVManualScale;
    private DevExpress.XtraEditors.CheckEdit btHManualScale;
    private DevExpress.XtraBars.PopupMenu popupMenu1;
    private DevExpress.XtraBars.BarManager barManager1;
    private DevExpress.XtraBars.BarButtonItem barButtonItemColor;
    private DevExpress.XtraBars.BarSubItem barSubItemLineStyle;
    private DevExpress.XtraBars.BarSubItem barSubItemLineSize;
    private DevExpress.XtraBars.BarSubItem barSubItemSymbolType;
    private DevExpress.XtraBars.BarSubItem barSubItemSymbolSize;
    private DevExpress.XtraBars.BarSubItem barSubItemVerticalAxis;
    private DevExpress.XtraBars.BarButtonItem barButtonItemRemove;
    private DevExpress.XtraBars.BarCheckItem barCheckItemHide;
    private DevExpress.XtraBars.BarCheckItem barCheckItemHideThreshold;
    private DevExpress.XtraBars.BarCheckItem barCheckItemHideSecondarySession;
    private DevExpress.XtraBars.BarCheckItem barCheckItemDisplayAllPoints;
    private DevExpress.XtraBars.BarCheckItem barCheckItemStyleNone;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSolid;
    private DevExpress.XtraBars.BarCheckItem barCheckItemDashes;
    private DevExpress.XtraBars.BarCheckItem barCheckItemDots;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSize1;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSize2;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSize3;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSymbolNone;
    private DevExpress.XtraBars.BarCheckItem barCheckItemCircle;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSquare;
    private DevExpress.XtraBars.BarCheckItem barCheckItemDiamond;
    private DevExpress.XtraBars.BarCheckItem barCheckItemTriangle;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSmall;
    private DevExpress.XtraBars.BarCheckItem barCheckItemMedium;
    private DevExpress.XtraBars.BarCheckItem barCheckItemLarge;
    private DevExpress.XtraBars.BarCheckItem barCheckItemLeft;
    private DevExpress.XtraBars.BarCheckItem barCheckItemRight;
    private DevExpress.XtraBars.BarSubItem barSubItemTrendline;
    private DevExpress.XtraBars.BarCheckItem barCheckItemTrendlineLinear;
    private DevExpress.XtraBars.BarCheckItem barCheckItemTrendlinePolynomial;
    private DevExpress.XtraBars.BarCheckItem barCheckItemTrendlineNone;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly2;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly3;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly4;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly5;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly6;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly7;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly8;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly9;
    private DevExpress.XtraBars.BarCheckItem barCheckItemPoly10;
    private DevExpress.XtraBars.PopupMenu popupMenu2;
    private DevExpress.XtraBars.BarManager barManager2;

    public LegendControl()
    {
        InitializeComponent();

        // This handler is attached before the control has any parent, so the first parent
        // assignment also subscribes to that parent's Resize.
        ParentChanged += MovablePanelParentChanged;

        _isXyGraph = new Dictionary<Guid, bool>();
        _listLegendItem = new Dictionary<Guid, LegendItemControl>();
        _listLegendIndex = new Dictionary<LegendItemControl, int>();
        _listLegendSecondaryItem = new Dictionary<int, LegendSecondaryItemControl>();
        Type typeID = GetType();
        // The toolbar and style icons are scaled for DPI; the axis-type menu icons are not.
        var dpiCorrection = ControlHelper.GetDpiCorrection(this);
        // Every icon is requested at 16 by 16 logical pixels; only the calls that pass
        // dpiCorrection get an adjusted size.
        var size = new Size(16, 16);
        btAxisType.ImageOptions.Image = SvgFactory.GetImage("SortData", size, typeID, dpiCorrection);
        btShowRunBounds.ImageOptions.Image = SvgFactory.GetImage("RunBounds", size, typeID, dpiCorrection);
        btSetLapNotUsedOutWindow.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("RemoveLapOutZone", size, typeID, dpiCorrection);
        btSetLapNotUsedInWindow.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("RemoveLapInZone", size, typeID, dpiCorrection);
        btDisableAlarmInWindow.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("AlarmCancel", size, typeID, dpiCorrection);
        btZoomOutAll.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Scale", size, typeID, dpiCorrection);
        barButtonItemLaps.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Lap", size, typeID);
        barButtonItemTime.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("HorizontalScaleTimeOfDay", size, typeID);
        barButtonItemSortLaps.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("SortedAllLaps", size, typeID);
        barButtonItemSortRuns.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("SortedByRun", size, typeID);
        barCheckItemSize1.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("LineSolid_1px", size, typeID, dpiCorrection);
        barCheckItemSize2.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("LineSolid_2px", size, typeID, dpiCorrection);
        barCheckItemSize3.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("LineSolid_3px", size, typeID, dpiCorrection);
        barCheckItemSmall.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Circle_Small", size, typeID, dpiCorrection);
        barCheckItemMedium.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Circle_Medium", size, typeID, dpiCorrection);
        barCheckItemLarge.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Circle_Large", size, typeID, dpiCorrection);
        barCheckItemSolid.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("LineSolid_2px", size, typeID, dpiCorrection);
        barCheckItemDashes.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Dashes", size, typeID, dpiCorrection);
        barCheckItemDots.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Dots", size, typeID, dpiCorrection);
        barCheckItemCircle.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Circle_Large", size, typeID, dpiCorrection);
        barCheckItemSquare.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Square", size, typeID, dpiCorrection);
        barCheckItemDiamond.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Diamond", size, typeID, dpiCorrection);
        barCheckItemTriangle.ImageOptions.Image = Atom.Mvp.Form.Controls.SvgFactory.GetImage("Triangle", size, typeID, dpiCorrection);
    }

    public event EventHandler LegendItemColorChanged;
    /// <summary>
    /// The argument carries the Guid of the curve the user chose to remove, and the sender is the
    /// legend itself.
    /// </summary>
    public event EventHandler<EventArgsOneParameter<Guid>> LegendItemSuppressionAsked;
    public event EventHandler RatioLocationChanged;
    /// <summary>
    /// Raised with the clicked legend item as the sender, through ItemClick.
    /// </summary>
    public event EventHandler LegendItemClick;
    public event EventHandler CurveVisibleChanged;
    public event EventHandler RangeCurveVisibleChange;
    public event EventHandler SecondaryCurveVisibleChange;
    public event EventHandler AllPointsVisibleChanged;
    /// <summary>
    /// The dictionary maps each curve Guid still in panelFl to its current child index, 0 being the
    /// top.
    /// </summary>
    public event EventHandler<EventArgsOneParameter<Dictionary<Guid, int>>> LegendItemReorganized;
    public event EventHandler BtDisableAlarmInWindowClick;
    public event EventHandler BtSetLapNotUsedInWindowClick;
    public event EventHandler BtSetLapNotUsedOutWindowClick;
    public event EventHandler BtShowRunBoundsClick;
    /// <summary>
    /// Raised by ChangeScaleMinMax with both check states and all eight bounds; a bound is NaN when
    /// its box is empty or cannot be parsed.
    /// </summary>
    public event ScaleMinMaxChangedEventHandler ScaleMinMaxChanged;
    public event EventHandler ZoomOutAll;
    public event EventHandler LegendItemVisibleChanged;
    public event EventHandler BtSortDataClick;
    /// <summary>
    /// Raised with _currentLegendItem as the sender after it already holds the new line or symbol
    /// setting.
    /// </summary>
    public event EventHandler LegendItemStyleChanged;
    public event EventHandler LegendItemAxisChanged;
    public event EventHandler LegendItemTrendlineChanged;

    /// <summary>
    /// The four axis-type handlers work the same way: each stores its mode and raises
    /// BtSortDataClick with the clicked menu item as the sender.
    /// </summary>
    private void BarButtonItemLaps_ItemClick(object sender, ItemClickEventArgs e)
    {
        AxisType = AxisType.Laps;

        // AxisType is set before the event fires, so handlers read the new value.
        BtSortDataClick?.Invoke(sender, new EventArgs());
    }

    private void BarButtonItemSortLaps_ItemClick(object sender, ItemClickEventArgs e)
    {
        AxisType = AxisType.SortLaps;

        BtSortDataClick?.Invoke(sender, new EventArgs());
    }

    private void BarButtonItemSortRuns_ItemClick(object sender, ItemClickEventArgs e)
    {
        AxisType = AxisType.SortLapsByRuns;

        BtSortDataClick?.Invoke(sender, new EventArgs());
    }

    private void BarButtonItemTime_ItemClick(object sender, ItemClickEventArgs e)
    {
        AxisType = AxisType.Time;

        BtSortDataClick?.Invoke(sender, new EventArgs());
    }

    /// <summary>
    /// Opens a color dialog owned by the parent. Cancelling leaves the item unchanged and raises
    /// nothing.
    /// </summary>
    private void BarButtonItemColor_ItemClick(object sender, ItemClickEventArgs e)
    {
        var colorDialog = new ColorDialog();
        if (colorDialog.ShowDialog(Parent) == DialogResult.OK)
        {
            // The color is set on the item before the event, so listeners can read it from the
            // sender.
            _currentLegendItem.Color = colorDialog.Color;

            LegendItemColorChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Applies one line or symbol setting to _currentLegendItem, chosen by the Tag of the clicked
    /// menu item.
    /// </summary>
    private void BarButtonItemStyle_ItemClick(object sender, ItemClickEventArgs e)
    {
        // A Tag that is not a string, or that matches no case, changes nothing, but
        // LegendItemStyleChanged is still raised.
        switch (e.Item.Tag as string)
        {
            // DashStyle.Custom stands for no line, and ItemOnContextMenu reads it back the same
            // way to check the None item.
            case "LineStyleNone": _currentLegendItem.LineStyle = DashStyle.Custom; break;
            case "LineStyleSolid": _currentLegendItem.LineStyle = DashStyle.Solid; break;
            case "LineStyleDash": _currentLegendItem.LineStyle = DashStyle.Dash; break;
            case "LineStyleDot": _currentLegendItem.LineStyle = DashStyle.Dot; break;
            case "LineSize1": _currentLegendItem.LineSize = 1; break;
            case "LineSize2": _currentLegendItem.LineSize = 2; break;
            case "LineSize3": _currentLegendItem.LineSize = 3; break;
            case "SymbolTypeNone": _currentLegendItem.SymbolType = GraphSymbolType.None; break;
            case "SymbolTypeCircle": _currentLegendItem.SymbolType = GraphSymbolType.Circle; break;
            case "SymbolTypeSquare": _currentLegendItem.SymbolType = GraphSymbolType.Square; break;
            case "SymbolTypeDiamond": _currentLegendItem.SymbolType = GraphSymbolType.Diamond; break;
            case "SymbolTypeTriangle": _currentLegendItem.SymbolType = GraphSymbolType.Triangle; break;
            // Symbol sizes 3, 5 and 7 must match the values checked in ItemOnContextMenu, or no
            // size item will appear checked.
            case "SymbolSize1": _currentLegendItem.SymbolSize = 3; break;
            case "SymbolSize2": _currentLegendItem.SymbolSize = 5; break;
            case "SymbolSize3": _currentLegendItem.SymbolSize = 7; break;
        }

        LegendItemStyleChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    /// <summary>
    /// Asks for confirmation with No as the default button; declining leaves everything unchanged
    /// and raises no event.
    /// </summary>
    private void BarButtonItemRemove_ItemClick(object sender, ItemClickEventArgs e)
    {
        if (MessageBox.Show(this, "Are you sure you want to remove the curve \" " + _currentLegendItem.LblName + " \"?", "Remove curve", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
        {
            // The Guid is taken before removal, because the control is removed from the dictionary
            // and the panel and is then only referenced by _currentLegendItem.
            Guid alarmId = _currentLegendItem.ID;

            if (_listLegendItem.ContainsKey(alarmId))
            {
                // The removed control is not disposed here, and its handlers stay attached.
                panelFl.Controls.Remove(_listLegendItem[alarmId]);
                _listLegendItem.Remove(alarmId);
            }

            // The suppression event is raised even when the Guid was not in the dictionary, so the
            // host always hears about a confirmed removal.
            LegendItemSuppressionAsked?.Invoke(this, new EventArgsOneParameter<Guid>(alarmId));

            // Renumbers the remaining items and reports their order. The removed item's entry
            // stays in _listLegendIndex, but ReorganizeLegendItem skips it because it is no longer
            // in panelFl.
            SetLegentItemClassification();
            // The removed curve may be the selected alarm, so the cancel buttons are checked again
            // and end up disabled in that case.
            SetEnableAlarmLapUsedButton();
            SetHighLight();
        }
    }

    /// <summary>
    /// Moves the current curve to the left or right axis, then refreshes which scale boxes can be
    /// edited before telling listeners.
    /// </summary>
    private void BarButtonItemVerticalAxis_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Only the tag "0" means the left axis; any other value, including null, means the right
        // axis.
        _currentLegendItem.IsY2Axis = e.Item.Tag as string != "0";
        // UpdateUI runs before the event, so the right-axis boxes are already enabled by the time
        // listeners react to the first curve moved to the right.
        UpdateUI();

        LegendItemAxisChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    /// <summary>
    /// Copies the menu check into the item. A hidden curve loses its highlight only at the next
    /// SetHighLight call, for example when SelectedAlarmID changes or EndUpdate runs.
    /// </summary>
    private void BarCheckItemHide_ItemClick(object sender, ItemClickEventArgs e)
    {
        _currentLegendItem.CurveIsMasked = barCheckItemHide.Checked;

        CurveVisibleChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    /// <summary>
    /// The next three handlers work the same way: they copy the menu check into one flag of
    /// _currentLegendItem and raise that flag's event.
    /// </summary>
    private void BarCheckItemHideSecondarySession_ItemClick(object sender, ItemClickEventArgs e)
    {
        _currentLegendItem.SecondaryCurveIsMasked = barCheckItemHideSecondarySession.Checked;

        SecondaryCurveVisibleChange?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    private void BarCheckItemHideThreshold_ItemClick(object sender, ItemClickEventArgs e)
    {
        _currentLegendItem.RangeCurveAreMasked = barCheckItemHideThreshold.Checked;

        RangeCurveVisibleChange?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    private void BarCheckItemDisplayAllPoints_ItemClick(object sender, ItemClickEventArgs e)
    {
        _currentLegendItem.AllPointsVisible = barCheckItemDisplayAllPoints.Checked;

        AllPointsVisibleChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    /// <summary>
    /// Choosing Polynomial opens the order submenu instead of applying; the change is sent only
    /// when an order is picked in BarCheckItemPolyOrder_ItemClick.
    /// </summary>
    private void BarCheckItemTrendline_ItemClick(object sender, ItemClickEventArgs e)
    {
        var type = e.Item.Tag as string;

        // The None item has no Tag, so a null type falls to the default case and clears the
        // trendline.
        switch (type)
        {
            case "Linear":
                _currentLegendItem.Trendline = RegressionType.Linear;
                break;

            case "Polynomial":
                // Orders below 2 are raised to 2, because the order menu only offers 2 to 10 and
                // one entry needs to be checked.
                if (_currentLegendItem.PolynomialOrder < 2)
                {
                    _currentLegendItem.PolynomialOrder = 2;
                }

                // The order items carry int Tags from 2 to 10; each is checked only when it equals
                // the curve's current order, so an order of 7 checks only "7th order".
                foreach (BarItemLink link in popupMenu2.ItemLinks)
                {
                    if (link.Item is BarCheckItem item)
                    {
                        if (item.Tag is int tag)
                        {
                            item.Checked = tag == _currentLegendItem.PolynomialOrder;
                        }
                    }
                }

                // The Polynomial item stays unchecked until an order is actually picked when the
                // curve had another trendline, because Trendline is not changed in this branch.
                barCheckItemTrendlinePolynomial.Checked = _currentLegendItem.Trendline == RegressionType.Polynomial;

                // The order submenu opens at the cursor while popupMenu1 stays open, so the user
                // picks an order next.
                popupMenu2.ShowPopup(MousePosition);
                break;

            default:
                _currentLegendItem.Trendline = RegressionType.None;
                break;
        }

        // The trendline items do not close their menus on click, so both popups are closed here
        // explicitly for None and Linear.
        if (type != "Polynomial")
        {
            popupMenu1.HidePopup();
            popupMenu2.HidePopup();

            LegendItemTrendlineChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Sets both the Polynomial type and the order together, closes both menus and only then raises
    /// LegendItemTrendlineChanged.
    /// </summary>
    private void BarCheckItemPolyOrder_ItemClick(object sender, ItemClickEventArgs e)
    {
        _currentLegendItem.Trendline = RegressionType.Polynomial;
        // The Tag of each order item is a boxed int; a missing tag falls back to order 2.
        _currentLegendItem.PolynomialOrder = (e.Item.Tag as int?) ?? 2;

        popupMenu1.HidePopup();
        popupMenu2.HidePopup();

        LegendItemTrendlineChanged?.Invoke(_currentLegendItem, EventArgs.Empty);
    }

    /// <summary>
    /// Sets _currentLegendItem, which every menu handler uses; those handlers assume the menu was
    /// opened from here, so it is never null.
    /// </summary>
    private void ItemOnContextMenu(object sender, EventArgsOneParameter<Guid> e)
    {
        // A Guid that has no item here opens no menu and leaves _currentLegendItem as it was.
        if (_listLegendItem.ContainsKey(e.Arg))
        {
            _currentLegendItem = _listLegendItem[e.Arg];

            // The menu items are shared by every curve, so each check mark is recomputed from this
            // item's state before the menu is shown.
            barCheckItemSolid.Checked = _currentLegendItem.LineStyle == DashStyle.Solid;
            barCheckItemDashes.Checked = _currentLegendItem.LineStyle == DashStyle.Dash;
            barCheckItemDots.Checked = _currentLegendItem.LineStyle == DashStyle.Dot;
            barCheckItemStyleNone.Checked = _currentLegendItem.LineStyle == DashStyle.Custom;
            barCheckItemSize1.Checked = _currentLegendItem.LineSize == 1;
            barCheckItemSize2.Checked = _currentLegendItem.LineSize == 2;
            barCheckItemSize3.Checked = _currentLegendItem.LineSize == 3;
            barCheckItemSymbolNone.Checked = _currentLegendItem.SymbolType == GraphSymbolType.None;
            barCheckItemCircle.Checked = _currentLegendItem.SymbolType == GraphSymbolType.Circle;
            barCheckItemSquare.Checked = _currentLegendItem.SymbolType == GraphSymbolType.Square;
            barCheckItemDiamond.Checked = _currentLegendItem.SymbolType == GraphSymbolType.Diamond;
            barCheckItemTriangle.Checked = _currentLegendItem.SymbolType == GraphSymbolType.Triangle;
            barCheckItemSmall.Checked = _currentLegendItem.SymbolSize == 3;
            barCheckItemMedium.Checked = _currentLegendItem.SymbolSize == 5;
            barCheckItemLarge.Checked = _currentLegendItem.SymbolSize == 7;
            barCheckItemLeft.Checked = !_currentLegendItem.IsY2Axis;
            barCheckItemRight.Checked = _currentLegendItem.IsY2Axis;
            barCheckItemTrendlineNone.Checked = _currentLegendItem.Trendline == RegressionType.None;
            barCheckItemTrendlineLinear.Checked = _currentLegendItem.Trendline == RegressionType.Linear;
            barCheckItemTrendlinePolynomial.Checked = _currentLegendItem.Trendline == RegressionType.Polynomial;
            barCheckItemHide.Checked = _currentLegendItem.CurveIsMasked;
            barCheckItemHideThreshold.Checked = _currentLegendItem.RangeCurveAreMasked;
            barCheckItemHideSecondarySession.Checked = _currentLegendItem.SecondaryCurveIsMasked;
            barCheckItemDisplayAllPoints.Checked = _currentLegendItem.AllPointsVisible;

            popupMenu1.ShowPopup(MousePosition);
        }
    }

    /// <summary>
    /// Stored as a fraction of the parent size, clamped to [0, 1], so the legend keeps its relative
    /// place when the chart resizes.
    /// </summary>
    public double RatioLocationX
    {
        get { return _ratioLocationX; }
        set
        {
            _ratioLocationX = Math.Max(0, Math.Min(1, value));
        }
    }

    /// <summary>
    /// Clamped the same way as RatioLocationX; for example, a value of -0.2 is stored as 0.
    /// </summary>
    public double RatioLocationY
    {
        get { return _ratioLocationY; }
        set
        {
            _ratioLocationY = Math.Max(0, Math.Min(1, value));
        }
    }

    /// <summary>
    /// Changing the mode immediately re-evaluates which cancel buttons are enabled.
    /// </summary>
    public LapSelectionDisplayMode LapSelectionMode
    {
        get { return _lapSelectionMode; }
        set
        {
            _lapSelectionMode = value;
            SetEnableAlarmLapUsedButton();
        }
    }

    /// <summary>
    /// Buttons and highlight update at once, even while an update is open, because this setter does
    /// not check _isUpdating.
    /// </summary>
    public Guid SelectedAlarmID
    {
        get { return _selectedAlarmID; }
        set
        {
            _selectedAlarmID = value;
            SetEnableAlarmLapUsedButton();
            SetHighLight();
        }
    }

    /// <summary>
    /// Setting this property raises no event and does not move any menu check; checks are refreshed
    /// when popupMenu3 is next opened.
    /// </summary>
    public AxisType AxisType
    {
        get
        {
            return _axisType;
        }
        set
        {
            _axisType = value;
        }
    }

    /// <summary>
    /// The setter refreshes panel visibility but raises nothing; only the grip double-click raises
    /// LegendItemVisibleChanged.
    /// </summary>
    public bool IsLegendItemVisible
    {
        get { return _legendItemVisible; }
        set
        {
            _legendItemVisible = value;
            UpdateUI();
        }
    }

    /// <summary>
    /// When true, the secondary panel stays visible while the scale panel is hidden, provided it
    /// holds at least one item.
    /// </summary>
    public bool IsSecondaryAlwaysVisible
    {
        get
        {
            return _isSecondaryAlwaysVisible;
        }
        set
        {
            _isSecondaryAlwaysVisible = value;
            UpdateUI();
        }
    }

    /// <summary>
    /// Sets one background color on the legend, both item panels and the grip, then repaints at
    /// once; secondary items created later pick up this.BackColor in AddSecondary.
    /// </summary>
    public void SetColors(Color controlColor)
    {
        this.BackColor = controlColor;
        panelFl.BackColor = controlColor;
        panelSecondary.BackColor = controlColor;
        button1.BackColor = controlColor;
        this.Refresh();
    }

    /// <summary>
    /// A masked curve is never highlighted, even when it is the selected alarm.
    /// </summary>
    private void SetHighLight()
    {
        foreach (LegendItemControl legendItemControl in _listLegendItem.Values)
        {
            if (legendItemControl.CurveIsMasked == false)
            {
                // Guid keys are unique, so at most one visible item is highlighted at a time.
                if (legendItemControl.ID == _selectedAlarmID)
                {
                    legendItemControl.HighLight = true;
                }
                else
                {
                    legendItemControl.HighLight = false;
                }
            }
            else
            {
                legendItemControl.HighLight = false;
            }
        }
    }

    /// <summary>
    /// The cancel buttons require a selected alarm that has a legend item; the display mode then
    /// decides which one is enabled.
    /// </summary>
    private void SetEnableAlarmLapUsedButton()
    {
        if ((_selectedAlarmID == Guid.Empty) || (!_listLegendItem.ContainsKey(_selectedAlarmID)))
        {
            btDisableAlarmInWindow.Enabled = false;
            btSetLapNotUsedInWindow.Enabled = false;
            btSetLapNotUsedOutWindow.Enabled = false;
            return;
        }

        // A mode not listed in this switch leaves the three buttons in whatever state they already
        // had.
        switch (_lapSelectionMode)
        {
            case LapSelectionDisplayMode.None:
                btDisableAlarmInWindow.Enabled = false;
                btSetLapNotUsedInWindow.Enabled = false;
                btSetLapNotUsedOutWindow.Enabled = false;
                break;

            case LapSelectionDisplayMode.LapValidation:
                btSetLapNotUsedInWindow.Enabled = true;
                btSetLapNotUsedOutWindow.Enabled = true;
                btDisableAlarmInWindow.Enabled = false;
                break;

            case LapSelectionDisplayMode.AlarmValidation:
                btDisableAlarmInWindow.Enabled = true;
                btSetLapNotUsedInWindow.Enabled = false;
                btSetLapNotUsedOutWindow.Enabled = false;
                break;
        }
    }

    /// <summary>
    /// Detaches every handler and empties the lookup tables; Dispose calls it, and the control
    /// cannot be used afterwards.
    /// </summary>
    public void ReleaseMemory()
    {
        ParentChanged -= MovablePanelParentChanged;
        // Parent can already be null when this runs from Dispose, so the Resize detach is guarded.
        if (Parent != null)
        {
            Parent.Resize -= ParentResize;
        }
        // The designer fields are checked for null so that ReleaseMemory still works if
        // InitializeComponent did not complete.
        if (button1 != null)
        {
            button1.DoubleClick -= Button1_DoubleClick;
            button1.MouseMove -= Button1_MouseMove;
            button1.MouseDown -= Label1_MouseDown;
            button1.MouseUp -= Label1_MouseUp;
        }

        if (this.tbHScaleTimeMax != null)
        {
            this.tbHScaleTimeMax.KeyDown -= TbScale_KeyDown;
            this.tbHScaleTimeMax.Leave -= TbScale_Leave;
        }
        if (this.tbHScaleTimeMin != null)
        {
            this.tbHScaleTimeMin.KeyDown -= TbScale_KeyDown;
            this.tbHScaleTimeMin.Leave -= TbScale_Leave;
        }
        if (this.tbHScaleMax != null)
        {
            this.tbHScaleMax.KeyDown -= TbScale_KeyDown;
            this.tbHScaleMax.Leave -= TbScale_Leave;
        }
        if (this.tbHScaleMin != null)
        {
            this.tbHScaleMin.KeyDown -= TbScale_KeyDown;
            this.tbHScaleMin.Leave -= TbScale_Leave;
        }
        if (this.tbVScaleMax != null)
        {
            this.tbVScaleMax.KeyDown -= TbScale_KeyDown;
            this.tbVScaleMax.Leave -= TbScale_Leave;
        }
        if (this.tbVScaleMin != null)
        {
            this.tbVScaleMin.KeyDown -= TbScale_KeyDown;
            this.tbVScaleMin.Leave -= TbScale_Leave;
        }
        if (this.tbV2ScaleMax != null)
        {
            this.tbV2ScaleMax.KeyDown -= TbScale_KeyDown;
            this.tbV2ScaleMax.Leave -= TbScale_Leave;
        }
        if (this.tbV2ScaleMin != null)
        {
            this.tbV2ScaleMin.KeyDown -= TbScale_KeyDown;
            this.tbV2ScaleMin.Leave -= TbScale_Leave;
        }
        if (btHManualScale != null)
        {
            btHManualScale.CheckedChanged -= BtHManualScale_PushedChanged;
        }
        if (btVManualScale != null)
        {
            btVManualScale.CheckedChanged -= BtVManualScale_PushedChanged;
        }
        if (panelFl != null)
        {
            panelFl.DragOver -= FlPanel_DragOver;
            panelFl.DragDrop -= FlPanel_DragDrop;
            panelFl.DragLeave -= FlPanel_DragLeave;
            panelFl.DragEnter -= FlPanel_DragEnter;
        }
        if (this.btSetLapNotUsedOutWindow != null)
        {
            this.btSetLapNotUsedOutWindow.Click -= BtSetLapNotUsedOutWindow_Click;
        }
        if (this.btSetLapNotUsedInWindow != null)
        {
            this.btSetLapNotUsedInWindow.Click -= BtSetLapNotUsedInWindow_Click;
        }
        if (this.btDisableAlarmInWindow != null)
        {
            this.btDisableAlarmInWindow.Click -= BtDisableAlarmInWindow_Click;
        }
        if (this.btZoomOutAll != null)
        {
            this.btZoomOutAll.Click -= BtZoomOutAll_Click;
        }
        if (this.btShowRunBounds != null)
        {
            this.btShowRunBounds.Click -= BtShowRunBounds_Click;
        }
        if (this.btAxisType != null)
        {
            this.btAxisType.Click -= BtAxisType_Click;
        }
        this.SizeChanged -= this.LegendControl_SizeChanged;
        // The item handlers are detached before the dictionaries are cleared, because clearing
        // drops the only references used to reach them.
        this.ReleaseLegendItems();
        this.ReleaseSecondaryLegendItems();
        this._isXyGraph?.Clear();
        this._listLegendItem?.Clear();
        this._listLegendIndex?.Clear();
        this._listLegendSecondaryItem?.Clear();
    }

    /// <summary>
    /// Detaches the click and menu handlers of every curve item but leaves the items in the
    /// dictionary and in panelFl; ClearMain and ReleaseMemory call it.
    /// </summary>
    public void ReleaseLegendItems()
    {
        if (this._listLegendItem != null)
        {
            foreach (var item in this._listLegendItem.Values)
            {
                item.Click -= ItemClick;
                item.OnContextMenu -= ItemOnContextMenu;
            }
        }
    }

    /// <summary>
    /// Detaches ItemClick from every secondary item; ClearSecondary calls it before removing the
    /// items.
    /// </summary>
    public void ReleaseSecondaryLegendItems()
    {
        if (this._listLegendSecondaryItem != null)
        {
            foreach (var item in this._listLegendSecondaryItem.Values)
            {
                item.Click -= ItemClick;
            }
        }
    }

    /// <summary>
    /// Stores or overwrites the flag per alarm, then updates the cancel buttons' enabled state.
    /// </summary>
    public void SetAlarmIsXyGraph(Guid alarmId, bool isXyGraph)
    {
        if (!_isXyGraph.ContainsKey(alarmId))
        {
            _isXyGraph.Add(alarmId, isXyGraph);
        }
        else
        {
            _isXyGraph[alarmId] = isXyGraph;
        }
        // The button states are rechecked after each change, even while an update is open.
        SetEnableAlarmLapUsedButton();
    }

    /// <summary>
    /// While an update is open the reorder is only flagged, and EndUpdate runs it once, so a batch
    /// of AddCurve calls does not relayout the panel for each item.
    /// </summary>
    private void ReorganizeLegendItem()
    {
        if (_isUpdating)
        {
            _doReorganize = true;
            return;
        }

        _doReorganize = false;
        try
        {
            panelFl.SuspendLayout();
            // Items are placed in ascending index order, so each SetChildIndex moves one item into
            // its slot without disturbing the slots already filled.
            foreach (var item in this._listLegendIndex.OrderBy(x => x.Value))
            {
                if (panelFl.Controls.Contains(item.Key))
                {
                    // -1 (an item added without a stored place) goes last, as WinForms does with
                    // it; Mono's SetChildIndex throws on it.
                    panelFl.Controls.SetChildIndex(item.Key, item.Value < 0 ? panelFl.Controls.Count - 1 : item.Value);
                }
            }
        }
        finally
        {
            // Passing true makes the panel lay out at once, so its auto size reflects the new
            // order before the next paint.
            panelFl.ResumeLayout(true);
        }
    }

    public void AddCurve(Guid alarmId, string alarmName, Color color, StatusType curveStatus, bool isAllMasked,
            bool isRangeCurveMasked, bool isSecondaryCurveMasked, bool isAllPointsVisible, int index,
            DashStyle lineStyle, int lineSize, GraphSymbolType symbolType, int symbolSize, bool isY2Axis, RegressionType trendline, int polynomialOrder)
    {
        // Once any curve is on the right axis, new names get an L or R prefix; names added before
        // the first right-axis curve keep no prefix.
        if (this._listLegendItem.Any(x => x.Value.IsY2Axis) || isY2Axis)
        {
            // For example, adding "Speed" on the left, then "Temp" on the right, then "Rpm" on the
            // left gives "Speed", "R: Temp" and "L: Rpm".
            alarmName = (isY2Axis ? "R" : "L") + ": " + alarmName;
        }

        // A known alarmId updates the existing item in place; its index, colour and masking flags
        // are kept.
        if (!_listLegendItem.ContainsKey(alarmId))
        {
            // The color, status and masking flags are set through the constructor here; only the
            // later in-place update path leaves them unchanged.
            LegendItemControl legendItem = new LegendItemControl(alarmId, alarmName, color, curveStatus,
                isAllMasked, isRangeCurveMasked, isSecondaryCurveMasked, isAllPointsVisible)
            {
                LineStyle = lineStyle,
                LineSize = lineSize,
                SymbolType = symbolType,
                SymbolSize = symbolSize,
                IsY2Axis = isY2Axis,
                Trendline = trendline,
                PolynomialOrder = polynomialOrder,
                AutoSize = true
            };

            legendItem.Click += ItemClick;
            legendItem.OnContextMenu += ItemOnContextMenu;

            _listLegendItem.Add(alarmId, legendItem);
            // The index is only recorded at this point; ReorganizeLegendItem moves the control
            // into that slot, or defers the move while an update is open.
            this._listLegendIndex.Add(legendItem, index);
            panelFl.Controls.Add(legendItem);

            this.ReorganizeLegendItem();
        }
        else
        {
            LegendItemControl legendItem = _listLegendItem[alarmId];
            legendItem.LblName = alarmName;
            legendItem.Status = curveStatus;
            legendItem.LineStyle = lineStyle;
            legendItem.LineSize = lineSize;
            legendItem.SymbolType = symbolType;
            legendItem.SymbolSize = symbolSize;
            legendItem.IsY2Axis = isY2Axis;
            legendItem.Trendline = trendline;
            legendItem.PolynomialOrder = polynomialOrder;
        }

        // While an update is open these three calls are skipped, and EndUpdate makes the same
        // calls once at the end.
        if (!_isUpdating)
        {
            SetEnableAlarmLapUsedButton();
            SetHighLight();
            UpdateUI();
        }
    }

    /// <summary>
    /// The child index is key + 1 because slot 0 holds the "Secondary projects" label; the keys are
    /// assumed to be consecutive from 0.
    /// </summary>
    public void AddSecondary(int index, string name, System.Drawing.Color color)
    {
        // A new index creates an item; a known index only renames it, and the color argument is
        // then ignored.
        if (!_listLegendSecondaryItem.ContainsKey(index))
        {
            // The item receives the legend's current background color so it blends with
            // panelSecondary.
            LegendSecondaryItemControl legendItem = new LegendSecondaryItemControl(name, color, this.BackColor);
            _listLegendSecondaryItem.Add(index, legendItem);
            panelSecondary.Controls.Add(legendItem);

            // Every item's slot is reset on each insertion, so indices 2, 0 and 1 added in that
            // order still end up in slots 1, 2 and 3, under the label.
            foreach (var item in this._listLegendSecondaryItem)
            {
                if (panelSecondary.Controls.Contains(item.Value))
                {
                    panelSecondary.Controls.SetChildIndex(item.Value, item.Key + 1);
                }
            }
        }
        else
        {
            _listLegendSecondaryItem[index].LblName = name;
        }

        if (!_isUpdating)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Removes and disposes every secondary item. The "Secondary projects" label is not in the
    /// dictionary, so it stays, and UpdateUI then hides the empty panel.
    /// </summary>
    public void ClearSecondary()
    {
        ReleaseSecondaryLegendItems();
        foreach (var item in _listLegendSecondaryItem)
        {
            panelSecondary.Controls.Remove(item.Value);
            item.Value.Dispose();
        }
        _listLegendSecondaryItem.Clear();
        UpdateUI();
    }

    /// <summary>
    /// The items are disposed here, unlike BarButtonItemRemove_ItemClick, which only detaches them.
    /// </summary>
    public void ClearMain()
    {
        // Detaches, removes and disposes every curve item, then empties both item lookups so the
        // next AddCurve starts from a blank order.
        ReleaseLegendItems();
        foreach (var item in this._listLegendItem)
        {
            panelFl.Controls.Remove(item.Value);
            item.Value.Dispose();
        }
        this._listLegendItem.Clear();
        this._listLegendIndex.Clear();
        UpdateUI();
    }

    /// <summary>
    /// Unlike the RatioLocation setters, this path does not clamp the ratios to [0, 1].
    /// </summary>
    public void SetRatioLocation(double ratioX, double ratioY)
    {
        // The values are applied as given, so a ratio of 1.2 is later pulled back inside the
        // parent by GetNewValideLocation rather than stored as 1.
        _ratioLocationX = ratioX;
        _ratioLocationY = ratioY;
        ModifyLocationByRatio();
    }

    /// <summary>
    /// Fills every scale box from the host's values, writing NaN as an empty box, then sets the
    /// check boxes and shows either the numeric or the time pair for the horizontal axis.
    /// </summary>
    public void SetManualScalingInformation(bool isManualScaleV, double scaleMinV, double scaleMaxV,
            bool isManualScaleH, double scaleMinH, double scaleMaxH, bool isScaleTime, double scaleTimeMinH, double scaleTimeMaxH
        , double scaleMinV2, double scaleMaxV2)
    {
        // Invariant culture is used for both writing and reading back in GetScaleDouble, so a
        // decimal comma in the user's locale would not parse.
        tbVScaleMin.Text = double.IsNaN(scaleMinV) ? string.Empty : scaleMinV.ToString(CultureInfo.InvariantCulture.NumberFormat);
        tbVScaleMax.Text = double.IsNaN(scaleMaxV) ? string.Empty : scaleMaxV.ToString(CultureInfo.InvariantCulture.NumberFormat);
        tbV2ScaleMin.Text = double.IsNaN(scaleMinV2) ? string.Empty : scaleMinV2.ToString(CultureInfo.InvariantCulture.NumberFormat);
        tbV2ScaleMax.Text = double.IsNaN(scaleMaxV2) ? string.Empty : scaleMaxV2.ToString(CultureInfo.InvariantCulture.NumberFormat);
        tbHScaleMin.Text = double.IsNaN(scaleMinH) ? string.Empty : scaleMinH.ToString(CultureInfo.InvariantCulture.NumberFormat);
        tbHScaleMax.Text = double.IsNaN(scaleMaxH) ? string.Empty : scaleMaxH.ToString(CultureInfo.InvariantCulture.NumberFormat);

        if (double.IsNaN(scaleTimeMinH))
        {
            tbHScaleTimeMin.Text = string.Empty;
        }
        else
        {
            // Time-axis values are fractions of a day; 0.5 shows as 12:00, and hh drops whole
            // days, so 1.25 shows as 06:00.
            tbHScaleTimeMin.Text = TimeSpan.FromDays(scaleTimeMinH).ToString(@"hh\:mm");
        }

        if (double.IsNaN(scaleTimeMaxH))
        {
            tbHScaleTimeMax.Text = string.Empty;
        }
        else
        {
            tbHScaleTimeMax.Text = TimeSpan.FromDays(scaleTimeMaxH).ToString(@"hh\:mm");
        }
        // When Checked actually changes, its CheckedChanged handler calls ChangeScaleMinMax; the
        // boxes were filled first, so that handler reads the new values and, outside an update,
        // raises ScaleMinMaxChanged.
        btVManualScale.Checked = isManualScaleV;
        btHManualScale.Checked = isManualScaleH;
        // The numeric and time boxes share the same positions, so only one horizontal pair is
        // visible at a time.
        tbHScaleMin.Visible = !isScaleTime;
        tbHScaleMax.Visible = !isScaleTime;
        tbHScaleTimeMin.Visible = isScaleTime;
        tbHScaleTimeMax.Visible = isScaleTime;
    }

    /// <summary>
    /// Reads btHManualScale.Checked, so its result depends on calling it after
    /// SetManualScalingInformation has set the check.
    /// </summary>
    public void SetGlobalScalingInformation(bool isGlobalScaleH)
    {
        btHManualScale.Enabled = !isGlobalScaleH;
        // The horizontal boxes are editable only when manual scaling is checked and no global
        // scale controls the axis.
        tbHScaleMin.Enabled = btHManualScale.Checked && !isGlobalScaleH;
        tbHScaleMax.Enabled = btHManualScale.Checked && !isGlobalScaleH;
        tbHScaleTimeMin.Enabled = btHManualScale.Checked && !isGlobalScaleH;
        tbHScaleTimeMax.Enabled = btHManualScale.Checked && !isGlobalScaleH;
    }

    public void SetRunBoundsEnabled(bool isRunBoundsEnabled)
    {
        btShowRunBounds.Enabled = isRunBoundsEnabled;
    }

    /// <summary>
    /// Returns null for an empty legend panel; the caller owns the returned bitmap.
    /// </summary>
    public Image GetLegendImage()
    {
        // Only panelFl is captured, so the scale boxes and secondary projects are not part of the
        // image.
        int width = panelFl.Size.Width;
        int height = panelFl.Size.Height;

        if (height == 0 || width == 0)
            return null;

        Bitmap bmp = new Bitmap(width, height);
        this.panelFl.DrawToBitmap(bmp, new Rectangle(0, 0, width, height));

        return bmp;
    }

    /// <summary>
    /// Calls must be paired with EndUpdate; until then reordering, button states and highlighting
    /// are deferred.
    /// </summary>
    public void BeginUpdate()
    {
        // The flag is a bool and not a counter, so a single EndUpdate ends any number of
        // BeginUpdate calls.
        _isUpdating = true;
        this.SuspendDrawing();
    }

    /// <summary>
    /// Does nothing unless an update is open, so an extra EndUpdate does not call ResumeDrawing
    /// twice.
    /// </summary>
    public void EndUpdate()
    {
        // Reordering runs first, then panel visibility, buttons and highlight, so drawing resumes
        // on the final state and Refresh paints it once.
        if (_isUpdating)
        {
            _isUpdating = false;
            if (_doReorganize)
            {
                this.ReorganizeLegendItem();
            }
            this.UpdateUI();
            SetEnableAlarmLapUsedButton();
            SetHighLight();
            this.ResumeDrawing();
            this.Refresh();
        }
    }

    /// <summary>
    /// Sets AutoSize on every curve and secondary item. The finally block resumes drawing and
    /// repaints even if one of the assignments throws.
    /// </summary>
    public void SetAutoResize()
    {
        try
        {
            this.SuspendDrawing();
            foreach (var item in this._listLegendItem.Values)
            {
                item.AutoSize = true;
            }
            foreach (var item in this._listLegendSecondaryItem.Values)
            {
                item.AutoSize = true;
            }
        }
        finally
        {
            this.ResumeDrawing();
            Refresh();
        }
    }

    /// <summary>
    /// Only the Remove menu item depends on the lock; every other menu action stays available.
    /// </summary>
    public void SetLocked(bool isLocked)
    {
        _isLocked = isLocked;
        barButtonItemRemove.Enabled = !_isLocked;
    }

    public void SetAxisTypeEnabled(bool enabled)
    {
        btAxisType.Enabled = enabled;
    }

    #region Movable
    /// <summary>
    /// Reapplies the stored ratios, so the legend keeps its relative place as the chart resizes.
    /// </summary>
    private void ParentResize(object sender, EventArgs e)
    {
        ModifyLocationByRatio();
    }

    /// <summary>
    /// With a parent of 801 by 600 and ratios 0.5 and 0.25, x = Convert.ToInt32(400.5) = 400,
    /// because it rounds halves to even, and y = 150; GetNewValideLocation then clamps both.
    /// </summary>
    private void ModifyLocationByRatio()
    {
        // Parent must be non-null; SetRatioLocation calls this directly.
        int x = Convert.ToInt32(Parent.Width * this._ratioLocationX);
        int y = Convert.ToInt32(Parent.Height * this._ratioLocationY);

        GetNewValideLocation(ref x, ref y);
        Location = new Point(x, y);
    }

    /// <summary>
    /// Every parent change unsubscribes from the old parent's Resize and subscribes to the new
    /// parent's Resize; ReleaseMemory only detaches the current parent.
    /// </summary>
    private void MovablePanelParentChanged(object sender, EventArgs e)
    {
        // Detaching from _resizeParent, not from Parent, matters because Parent already refers to
        // the new parent when this runs.
        if (_resizeParent != null)
        {
            _resizeParent.Resize -= ParentResize;
        }
        _resizeParent = Parent;
        if (Parent != null)
        {
            Parent.Resize += new EventHandler(ParentResize);
        }
    }

    /// <summary>
    /// Clamps x and y so the legend stays inside its parent when it fits; when the legend is larger
    /// than the parent, it is only pulled back once fully outside, leaving a quarter of the
    /// parent's width or height visible.
    /// </summary>
    private void GetNewValideLocation(ref int x, ref int y)
    {
        // Legend narrower than parent: with a parent width of 800, a legend width of 133 and x =
        // 750, the right edge 883 overflows, so x becomes 667. Legend wider than parent: with a
        // parent width of 100 and a legend width of 133, x = 50 is kept, while x = 120 becomes 75.
        int xPlusWidth = x;
        int yPlusHeight = y;
        if (Parent != null)
        {
            if (Parent.Width < x + this.Width)
            {
                if (this.Width < Parent.Width)
                {
                    xPlusWidth = Parent.Width - this.Width;
                }
                else if (Parent.Width < x)
                {
                    xPlusWidth = Parent.Width - Parent.Width / 4;
                }
            }
            else if (x < 0)
            {
                // With a parent width of 100 and a legend width of 133, x = -140 puts the right
                // edge at -7, so x becomes -75 and the legend spans -75 to 58.
                if (this.Width < Parent.Width)
                {
                    xPlusWidth = 0;
                }
                else if (x + this.Width < 0)
                {
                    xPlusWidth = Parent.Width / 4 - Parent.Width;
                }
            }

            if (Parent.Height < y + this.Height)
            {
                if (this.Height < Parent.Height)
                {
                    yPlusHeight = Parent.Height - this.Height;
                }
                else if (Parent.Height < y)
                {
                    yPlusHeight = Parent.Height - Parent.Height / 4;
                }
            }
            else if (y < 0)
            {
                if (this.Height < Parent.Height)
                {
                    yPlusHeight = 0;
                }
                else if (y + this.Height < 0)
                {
                    // Unlike the horizontal case, this uses the legend's own height rather than
                    // the parent height.
                    yPlusHeight = Parent.Height / 4 - this.Height;
                }
            }

            x = xPlusWidth;
            y = yPlusHeight;
        }
    }

    /// <summary>
    /// Any mouse button starts a drag; the point is relative to button1, which moves with the
    /// legend.
    /// </summary>
    private void Label1_MouseDown(object sender, MouseEventArgs e)
    {
        _previusPoint = new Point(e.Location.X, e.Location.Y);
    }

    /// <summary>
    /// Because button1 moves with the legend, e.X minus the press X gives the movement, so Location
    /// (100, 50), a press at (10, 4) and a move to (30, 4) give (120, 50).
    /// </summary>
    private void Button1_MouseMove(object sender, MouseEventArgs e)
    {
        // Point.Empty marks no drag in progress, so a press exactly at (0,0) on the grip is
        // ignored as a drag start.
        if (_previusPoint != Point.Empty)
        {
            int xPlusWidth = this.Location.X + e.X - _previusPoint.X;
            int yPlusHeight = this.Location.Y + e.Y - _previusPoint.Y;

            GetNewValideLocation(ref xPlusWidth, ref yPlusHeight);
            this.Location = new Point(xPlusWidth, yPlusHeight);
        }
    }

    /// <summary>
    /// With Location.X 200 and a parent width of 800 the ratio becomes 0.25. The drag result is
    /// stored without the clamp applied by the RatioLocation setters.
    /// </summary>
    private void Label1_MouseUp(object sender, MouseEventArgs e)
    {
        if (_previusPoint != Point.Empty)
        {
            // The ratio is recomputed only after an actual drag, so a plain click does not fire
            // RatioLocationChanged; it divides by the parent size, which must not be zero.
            _ratioLocationX = Convert.ToDouble(this.Location.X) / Convert.ToDouble(this.Parent.Width);
            _ratioLocationY = Convert.ToDouble(this.Location.Y) / Convert.ToDouble(this.Parent.Height);

            RatioLocationChanged?.Invoke(this, EventArgs.Empty);
        }

        // Cleared on every release, so the next mouse move without a press does not drag.
        _previusPoint = Point.Empty;
    }
    #endregion

    /// <summary>
    /// Forwards item clicks with the item as the sender; ReleaseLegendItems and
    /// ReleaseSecondaryLegendItems detach this same handler.
    /// </summary>
    private void ItemClick(object sender, EventArgs e)
    {
        LegendItemClick?.Invoke(sender, e);
    }

    #region dnd
    /// <summary>
    /// Only a LegendItemControl already in panelFl is accepted, so items cannot be dragged in from
    /// another legend.
    /// </summary>
    private void FlPanel_DragOver(object sender, DragEventArgs e)
    {
        // The default is no drop, so any data other than a LegendItemControl from this panel shows
        // the no-drop cursor.
        e.Effect = DragDropEffects.None;

        if (e.Data.GetDataPresent(typeof(LegendItemControl)))
        {
            LegendItemControl legendItem = (LegendItemControl)e.Data.GetData(typeof(LegendItemControl));
            if (panelFl.Controls.Contains(legendItem))
            {
                //Search limit
                int limit = this.GetLimiteIndex(e.Y);
                //Set indicator location
                int placement = this._tableMousePositionIndicateurPosition[limit] + this.panelMain.Top;
                // The indicator is placed in LegendControl coordinates, so panelMain.Top is added
                // to the panel-relative placement stored at DragEnter.
                this.dragdropIndicator.Location = new Point(0, placement);
                // The indicator stays at its last position between DragOver calls, and DragLeave
                // and DragDrop hide it.
                this.dragdropIndicator.Visible = true;
                e.Effect = DragDropEffects.All & ~DragDropEffects.Link;
            }
        }
    }

    private void FlPanel_DragLeave(object sender, EventArgs e)
    {
        dragdropIndicator.Visible = false;
    }

    /// <summary>
    /// Returns the largest key in the midpoint table that is not above positionY, or 0 when
    /// positionY is above every midpoint; the keys are visited in ascending order.
    /// </summary>
    private int GetLimiteIndex(int positionY)
    {
        // Starts at 0, the top key added by FlPanel_DragEnter. With keys 0, 329, 347 and 365, a
        // cursor at 350 returns 347 and a cursor at 100 returns 0.
        int limit = 0;
        foreach (var position in this._tableMousePositionIndicateurPosition.Keys)
        {
            if (positionY < position)
            {
                break;
            }
            limit = position;
        }

        return limit;
    }

    /// <summary>
    /// Moves the dragged item to the slot chosen by the cursor's position relative to the other
    /// items' midpoints, then stores and reports the new order.
    /// </summary>
    private void FlPanel_DragDrop(object sender, DragEventArgs e)
    {
        dragdropIndicator.Visible = false;
        if (e.Data.GetDataPresent(typeof(LegendItemControl)))
        {
            LegendItemControl legendItem = (LegendItemControl)e.Data.GetData(typeof(LegendItemControl));
            if (panelFl.Controls.Contains(legendItem))
            {
                //Search limit
                int limit = this.GetLimiteIndex(e.Y);

                //Search position
                int oldIndex = panelFl.Controls.IndexOf(legendItem);
                // The insertion index is the slot after the last item whose vertical midpoint is
                // above the cursor, or 0 above the first midpoint.
                int newIndex = this._tableMousePositionInsertionIndex[limit];

                //Move to new position
                if (oldIndex != newIndex)
                {
                    if (oldIndex < newIndex)
                    {
                        // SetChildIndex first removes the item, so every slot after it shifts up
                        // by one; moving from 1 to slot 4 lands at index 3.
                        newIndex = Math.Max(0, newIndex - 1);
                    }
                    panelFl.Controls.SetChildIndex(legendItem, newIndex);
                }
                // Runs even when the item did not move, so listeners receive LegendItemReorganized
                // after every accepted drop.
                this.SetLegentItemClassification();
            }
        }
    }

    /// <summary>
    /// Reads the current child order back into _listLegendIndex, so a later ReorganizeLegendItem
    /// keeps the user's order, and reports the new order to listeners.
    /// </summary>
    private void SetLegentItemClassification()
    {
        // The dictionary holds only items still in panelFl, so a removed curve is left out of both
        // the event and the stored indices.
        Dictionary<Guid, int> classification = new Dictionary<Guid, int>();
        foreach (KeyValuePair<Guid, LegendItemControl> control in this._listLegendItem)
        {
            if (panelFl.Controls.Contains(control.Value))
            {
                int index = panelFl.Controls.IndexOf(control.Value);
                classification.Add(control.Key, index);

                if (_listLegendIndex.ContainsKey(control.Value))
                {
                    this._listLegendIndex[control.Value] = index;
                }
                else
                {
                    this._listLegendIndex.Add(control.Value, index);
                }
            }
        }

        LegendItemReorganized?.Invoke(this, new EventArgsOneParameter<Dictionary<Guid, int>>(classification));
    }
    #endregion

    /// <summary>
    /// Double-clicking the grip hides or shows the scaling panel, and the secondary panel too
    /// unless it is always visible.
    /// </summary>
    private void Button1_DoubleClick(object sender, EventArgs e)        //hide or display legend
    {
        // Going through the property runs UpdateUI, so the panels hide or show before listeners
        // hear of it.
        this.IsLegendItemVisible = !_legendItemVisible;

        LegendItemVisibleChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Keeps the legend inside its parent when auto-size makes it grow.
    /// </summary>
    private void LegendControl_SizeChanged(object sender, EventArgs e)
    {
        // Clamps the current location without touching the stored ratios, so RatioLocationX and
        // RatioLocationY keep their old values after growth.
        int x = this.Location.X;
        int y = this.Location.Y;

        GetNewValideLocation(ref x, ref y);
        this.Location = new Point(x, y);
    }

    #region manual scaling
    /// <summary>
    /// UpdateUI comes first, so the boxes are enabled before the new scale state is sent.
    /// </summary>
    private void BtVManualScale_PushedChanged(object sender, EventArgs e)
    {
        this.UpdateUI();
        ChangeScaleMinMax();
    }

    private void BtHManualScale_PushedChanged(object sender, EventArgs e)
    {
        // All four horizontal boxes are enabled from the check alone, numeric and time alike, even
        // though only one pair is visible at a time.
        if (sender is CheckEdit cbCtrl)
        {
            tbHScaleMin.Enabled = cbCtrl.Checked;
            tbHScaleMax.Enabled = cbCtrl.Checked;
            tbHScaleTimeMin.Enabled = cbCtrl.Checked;
            tbHScaleTimeMax.Enabled = cbCtrl.Checked;
            ChangeScaleMinMax();
        }
    }

    /// <summary>
    /// Reads all eight boxes on every call; for example, a left-axis minimum of "0.5" and an empty
    /// maximum send 0.5 and NaN.
    /// </summary>
    private void ChangeScaleMinMax()
    {
        double scalemin = this.GetScaleDouble(this.tbHScaleMin.Text);
        double scalemax = this.GetScaleDouble(this.tbHScaleMax.Text);
        double scaleTimemin = this.GetScaleTime(this.tbHScaleTimeMin);
        double scaleTimemax = this.GetScaleTime(this.tbHScaleTimeMax);
        double scaleVmin = this.GetScaleDouble(this.tbVScaleMin.Text);
        double scaleVmax = this.GetScaleDouble(this.tbVScaleMax.Text);
        double scaleV2min = this.GetScaleDouble(this.tbV2ScaleMin.Text);
        double scaleV2max = this.GetScaleDouble(this.tbV2ScaleMax.Text);

        // Editing values while an update is open raises no event; the new values only take effect
        // on the next change made outside an update.
        if (!_isUpdating)
        {
            // Both check states go with the values, so a listener can tell unchecked axes apart
            // and ignore their bounds.
            ScaleMinMaxChanged?.Invoke(this, btVManualScale.Checked, scaleVmin, scaleVmax, btHManualScale.Checked, scalemin, scalemax, scaleTimemin, scaleTimemax, scaleV2min, scaleV2max);
        }
    }

    /// <summary>
    /// Any parse failure gives NaN instead of an exception, so a half-typed value turns off that
    /// bound and does not crash.
    /// </summary>
    private double GetScaleDouble(string text)
    {
        double value = double.NaN;

        if (!string.IsNullOrEmpty(text))
        {
            try
            {
                // The default number styles accept the invariant thousands separator, so "1.5"
                // reads as 1.5 while "1,5" reads as 15.
                value = double.Parse(text, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
        }

        return value;
    }

    /// <summary>
    /// An empty or unparsable time gives NaN, which listeners receive as no bound, just like an
    /// empty numeric box.
    /// </summary>
    private double GetScaleTime(DevExpress.XtraEditors.TextEdit ctrl)
    {
        double value = double.NaN;
        // TimeSpan.TryParse uses the current culture; "12:30" gives 12.5 / 24 = 0.5208 days and
        // "06:00" gives 0.25.
        if (TimeSpan.TryParse(ctrl.Text, out var time))
        {
            value = time.TotalDays;
        }

        return value;
    }

    /// <summary>
    /// The time boxes subscribe only to KeyDown, so their values are sent on Return, or together
    /// with the next send triggered by another box.
    /// </summary>
    private void TbScale_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            ChangeScaleMinMax();
        }
    }

    /// <summary>
    /// Leaving a numeric box sends all the bounds, so a value typed without pressing Return is
    /// still applied.
    /// </summary>
    private void TbScale_Leave(object sender, EventArgs e)
    {
        ChangeScaleMinMax();
    }
    #endregion manual scaling

    private void BtZoomOutAll_Click(object sender, EventArgs e)
    {
        ZoomOutAll?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The three cancel forwarders and BtShowRunBounds_Click pass the button as the sender, while
    /// BtZoomOutAll_Click passes the legend.
    /// </summary>
    private void BtDisableAlarmInWindow_Click(object sender, EventArgs e)
    {
        BtDisableAlarmInWindowClick?.Invoke(sender, e);
    }

    private void BtSetLapNotUsedInWindow_Click(object sender, EventArgs e)
    {
        BtSetLapNotUsedInWindowClick?.Invoke(sender, e);
    }

    private void BtSetLapNotUsedOutWindow_Click(object sender, EventArgs e)
    {
        BtSetLapNotUsedOutWindowClick?.Invoke(sender, e);
    }

    private void BtShowRunBounds_Click(object sender, EventArgs e)
    {
        BtShowRunBoundsClick?.Invoke(sender, e);
    }

    #region dnd
    /// <summary>
    /// Rebuilds the midpoint tables once per drag, because DragOver and DragDrop only look them up
    /// and assume the layout stays the same during the drag.
    /// </summary>
    private void FlPanel_DragEnter(object sender, DragEventArgs e)
    {
        e.Effect = DragDropEffects.None;

        if (e.Data.GetDataPresent(typeof(LegendItemControl)))
        {
            //Adapt indicator size (dpi zoom support)
            this.dragdropIndicator.Size = new Size(panelFl.Width, this.dragdropIndicator.Height);

            //Reset position tables
            this._tableMousePositionIndicateurPosition.Clear();
            this._tableMousePositionInsertionIndex.Clear();

            //Set top limit
            this._tableMousePositionIndicateurPosition.Add(0, panelFl.Location.Y - 2);
            this._tableMousePositionInsertionIndex.Add(0, 0);

            //Set other limit and indicator position
            foreach (System.Windows.Forms.Control control in panelFl.Controls)
            {
                //Get limit (horizontal middle)
                int limit = panelFl.PointToScreen(control.Location).Y + Convert.ToInt32(control.Height / 2);

                //Get index
                int index = panelFl.Controls.IndexOf(control) + 1;

                //Get position (1 line left = -2)
                int placement = panelFl.Location.Y + control.Location.Y + control.Height - 2;

                // SortedDictionary.Add throws on a duplicate key, so two controls whose midpoints
                // land on the same screen Y would fail here.
                this._tableMousePositionIndicateurPosition.Add(limit, placement);
                this._tableMousePositionInsertionIndex.Add(limit, index);
            }

            //authorize drop effect only when dragging LegendItemControl control
            LegendItemControl legendItem = (LegendItemControl)e.Data.GetData(typeof(LegendItemControl));
            // A LegendItemControl from another panel passes the type check but is refused here, so
            // the effect stays None.
            if (panelFl.Controls.Contains(legendItem))
            {
                e.Effect = DragDropEffects.All & ~DragDropEffects.Link;
            }
        }
    }
    #endregion

    /// <summary>
    /// The check marks are set before showing the menu, because AxisType can change from outside.
    /// </summary>
    private void BtAxisType_Click(object sender, EventArgs e)
    {
        // Exactly one of the four items ends up checked for each mode the menu offers.
        barButtonItemLaps.Checked = _axisType == AxisType.Laps;
        barButtonItemTime.Checked = _axisType == AxisType.Time;
        barButtonItemSortLaps.Checked = _axisType == AxisType.SortLaps;
        barButtonItemSortRuns.Checked = _axisType == AxisType.SortLapsByRuns;
        popupMenu3.ShowPopup(MousePosition);

    }

    /// <summary>
    /// The left and right vertical boxes can be edited only when some curve uses that axis and
    /// vertical manual scaling is on.
    /// </summary>
    private void UpdateUI()
    {
        // For example, with every curve on the left axis the left boxes follow the vertical check
        // and the right boxes stay disabled, whatever the check says.
        if (_listLegendItem.Any(x => !x.Value.IsY2Axis))
        {
            tbVScaleMin.Enabled = btVManualScale.Checked;
            tbVScaleMax.Enabled = btVManualScale.Checked;
        }
        else
        {
            tbVScaleMin.Enabled = false;
            tbVScaleMax.Enabled = false;
        }

        if (_listLegendItem.Any(x => x.Value.IsY2Axis))
        {
            tbV2ScaleMin.Enabled = btVManualScale.Checked;
            tbV2ScaleMax.Enabled = btVManualScale.Checked;
        }
        else
        {
            tbV2ScaleMin.Enabled = false;
            tbV2ScaleMax.Enabled = false;
        }

        // Hiding the scale panel lets the auto-sized panelMain shrink, and the legend shrinks with
        // it.
        this.panelManualScale.Visible = _legendItemVisible;
        // The secondary panel is hidden when it is empty, even if it is set always visible.
        this.panelSecondary.Visible = (_legendItemVisible || _isSecondaryAlwaysVisible) && _listLegendSecondaryItem.Count > 0;
    }

    /// <summary>
    /// ReleaseMemory runs before the component container is disposed, so the handlers come off
    /// controls that still exist.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseMemory();
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout that creates the buttons, the three bar managers with their popup menus, and
    /// the nested flow panels, and wires every handler. It also sets the string Tags that
    /// BarButtonItemStyle_ItemClick switches on, the "0" and "1" axis Tags and the int Tags 2 to 10
    /// of the order items, so renaming one requires changing its handler too. The dragdropIndicator
    /// is added first, which puts it in front of panelMain, and the time boxes share the numeric
    /// boxes' positions.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.btAxisType = new DevExpress.XtraEditors.SimpleButton();
        this.btShowRunBounds = new DevExpress.XtraEditors.SimpleButton();
        this.btSetLapNotUsedOutWindow = new DevExpress.XtraEditors.SimpleButton();
        this.btSetLapNotUsedInWindow = new DevExpress.XtraEditors.SimpleButton();
        this.btDisableAlarmInWindow = new DevExpress.XtraEditors.SimpleButton();
        this.btZoomOutAll = new DevExpress.XtraEditors.SimpleButton();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.button1 = new DevExpress.XtraEditors.SimpleButton();
        this.barManager3 = new DevExpress.XtraBars.BarManager(this.components);
        this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        this.barButtonItemLaps = new DevExpress.XtraBars.BarCheckItem();
        this.barButtonItemTime = new DevExpress.XtraBars.BarCheckItem();
        this.barButtonItemSortLaps = new DevExpress.XtraBars.BarCheckItem();
        this.barButtonItemSortRuns = new DevExpress.XtraBars.BarCheckItem();
        this.popupMenu3 = new DevExpress.XtraBars.PopupMenu(this.components);
        this.panelMain = new System.Windows.Forms.FlowLayoutPanel();
        this.panelFl = new System.Windows.Forms.FlowLayoutPanel();
        this.panelManualScale = new DevExpress.XtraEditors.PanelControl();
        this.btHManualScale = new DevExpress.XtraEditors.CheckEdit();
        this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
        this.barButtonItemColor = new DevExpress.XtraBars.BarButtonItem();
        this.barSubItemLineStyle = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemStyleNone = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemSolid = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemDashes = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemDots = new DevExpress.XtraBars.BarCheckItem();
        this.barSubItemLineSize = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemSize1 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemSize2 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemSize3 = new DevExpress.XtraBars.BarCheckItem();
        this.barSubItemSymbolType = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemSymbolNone = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemCircle = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemSquare = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemDiamond = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemTriangle = new DevExpress.XtraBars.BarCheckItem();
        this.barSubItemSymbolSize = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemSmall = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemMedium = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemLarge = new DevExpress.XtraBars.BarCheckItem();
        this.barSubItemVerticalAxis = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemLeft = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemRight = new DevExpress.XtraBars.BarCheckItem();
        this.barButtonItemRemove = new DevExpress.XtraBars.BarButtonItem();
        this.barCheckItemHide = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemHideThreshold = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemHideSecondarySession = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemDisplayAllPoints = new DevExpress.XtraBars.BarCheckItem();
        this.barSubItemTrendline = new DevExpress.XtraBars.BarSubItem();
        this.barCheckItemTrendlineNone = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemTrendlineLinear = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemTrendlinePolynomial = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly2 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly3 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly4 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly5 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly6 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly7 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly8 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly9 = new DevExpress.XtraBars.BarCheckItem();
        this.barCheckItemPoly10 = new DevExpress.XtraBars.BarCheckItem();
        this.btVManualScale = new DevExpress.XtraEditors.CheckEdit();
        this.label2 = new DevExpress.XtraEditors.LabelControl();
        this.tbV2ScaleMax = new DevExpress.XtraEditors.TextEdit();
        this.tbV2ScaleMin = new DevExpress.XtraEditors.TextEdit();
        this.tbHScaleMax = new DevExpress.XtraEditors.TextEdit();
        this.tbHScaleMin = new DevExpress.XtraEditors.TextEdit();
        this.tbVScaleMax = new DevExpress.XtraEditors.TextEdit();
        this.tbVScaleMin = new DevExpress.XtraEditors.TextEdit();
        this.label1 = new DevExpress.XtraEditors.LabelControl();
        this.tbHScaleTimeMin = new DevExpress.XtraEditors.TextEdit();
        this.tbHScaleTimeMax = new DevExpress.XtraEditors.TextEdit();
        this.panelSecondary = new System.Windows.Forms.FlowLayoutPanel();
        this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
        this.dragdropIndicator = new DevExpress.XtraEditors.SimpleButton();
        this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
        this.popupMenu2 = new DevExpress.XtraBars.PopupMenu(this.components);
        this.barManager2 = new DevExpress.XtraBars.BarManager(this.components);
        ((System.ComponentModel.ISupportInitialize)(this.barManager3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu3)).BeginInit();
        this.panelMain.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelManualScale)).BeginInit();
        this.panelManualScale.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.btHManualScale.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.btVManualScale.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbV2ScaleMax.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbV2ScaleMin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleMax.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleMin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbVScaleMax.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbVScaleMin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleTimeMin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleTimeMax.Properties)).BeginInit();
        this.panelSecondary.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager2)).BeginInit();
        this.SuspendLayout();
        // 
        // btAxisType
        // 
        this.btAxisType.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btAxisType.AppearanceHovered.Options.UseBackColor = true;
        this.btAxisType.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btAxisType.Location = new System.Drawing.Point(110, 11);
        this.btAxisType.Margin = new System.Windows.Forms.Padding(0);
        this.btAxisType.Name = "btAxisType";
        this.btAxisType.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btAxisType.Size = new System.Drawing.Size(22, 22);
        this.btAxisType.TabIndex = 6;
        this.toolTip1.SetToolTip(this.btAxisType, "Axis type");
        this.btAxisType.Click += new System.EventHandler(this.BtAxisType_Click);
        // 
        // btShowRunBounds
        // 
        this.btShowRunBounds.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btShowRunBounds.AppearanceHovered.Options.UseBackColor = true;
        this.btShowRunBounds.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btShowRunBounds.Location = new System.Drawing.Point(88, 11);
        this.btShowRunBounds.Margin = new System.Windows.Forms.Padding(0);
        this.btShowRunBounds.Name = "btShowRunBounds";
        this.btShowRunBounds.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btShowRunBounds.Size = new System.Drawing.Size(22, 22);
        this.btShowRunBounds.TabIndex = 5;
        this.toolTip1.SetToolTip(this.btShowRunBounds, "Show runs");
        this.btShowRunBounds.Click += new System.EventHandler(this.BtShowRunBounds_Click);
        // 
        // btSetLapNotUsedOutWindow
        // 
        this.btSetLapNotUsedOutWindow.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btSetLapNotUsedOutWindow.AppearanceHovered.Options.UseBackColor = true;
        this.btSetLapNotUsedOutWindow.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btSetLapNotUsedOutWindow.Enabled = false;
        this.btSetLapNotUsedOutWindow.Location = new System.Drawing.Point(66, 11);
        this.btSetLapNotUsedOutWindow.Margin = new System.Windows.Forms.Padding(0);
        this.btSetLapNotUsedOutWindow.Name = "btSetLapNotUsedOutWindow";
        this.btSetLapNotUsedOutWindow.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btSetLapNotUsedOutWindow.Size = new System.Drawing.Size(22, 22);
        this.btSetLapNotUsedOutWindow.TabIndex = 4;
        this.toolTip1.SetToolTip(this.btSetLapNotUsedOutWindow, "Cancelling laps of the datasource outside the visible area");
        this.btSetLapNotUsedOutWindow.Click += new System.EventHandler(this.BtSetLapNotUsedOutWindow_Click);
        // 
        // btSetLapNotUsedInWindow
        // 
        this.btSetLapNotUsedInWindow.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btSetLapNotUsedInWindow.AppearanceHovered.Options.UseBackColor = true;
        this.btSetLapNotUsedInWindow.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btSetLapNotUsedInWindow.Enabled = false;
        this.btSetLapNotUsedInWindow.Location = new System.Drawing.Point(44, 11);
        this.btSetLapNotUsedInWindow.Margin = new System.Windows.Forms.Padding(0);
        this.btSetLapNotUsedInWindow.Name = "btSetLapNotUsedInWindow";
        this.btSetLapNotUsedInWindow.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btSetLapNotUsedInWindow.Size = new System.Drawing.Size(22, 22);
        this.btSetLapNotUsedInWindow.TabIndex = 3;
        this.toolTip1.SetToolTip(this.btSetLapNotUsedInWindow, "Cancelling laps of the datasource inside the visible area");
        this.btSetLapNotUsedInWindow.Click += new System.EventHandler(this.BtSetLapNotUsedInWindow_Click);
        // 
        // btDisableAlarmInWindow
        // 
        this.btDisableAlarmInWindow.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btDisableAlarmInWindow.AppearanceHovered.Options.UseBackColor = true;
        this.btDisableAlarmInWindow.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btDisableAlarmInWindow.Enabled = false;
        this.btDisableAlarmInWindow.Location = new System.Drawing.Point(22, 11);
        this.btDisableAlarmInWindow.Margin = new System.Windows.Forms.Padding(0);
        this.btDisableAlarmInWindow.Name = "btDisableAlarmInWindow";
        this.btDisableAlarmInWindow.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btDisableAlarmInWindow.Size = new System.Drawing.Size(22, 22);
        this.btDisableAlarmInWindow.TabIndex = 2;
        this.toolTip1.SetToolTip(this.btDisableAlarmInWindow, "Cancelling alarms inside the visible area");
        this.btDisableAlarmInWindow.Click += new System.EventHandler(this.BtDisableAlarmInWindow_Click);
        // 
        // btZoomOutAll
        // 
        this.btZoomOutAll.AppearanceHovered.BackColor = System.Drawing.SystemColors.HotTrack;
        this.btZoomOutAll.AppearanceHovered.Options.UseBackColor = true;
        this.btZoomOutAll.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.btZoomOutAll.Location = new System.Drawing.Point(0, 11);
        this.btZoomOutAll.Margin = new System.Windows.Forms.Padding(0);
        this.btZoomOutAll.Name = "btZoomOutAll";
        this.btZoomOutAll.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.btZoomOutAll.Size = new System.Drawing.Size(22, 22);
        this.btZoomOutAll.TabIndex = 1;
        this.toolTip1.SetToolTip(this.btZoomOutAll, "Reset scale");
        this.btZoomOutAll.Click += new System.EventHandler(this.BtZoomOutAll_Click);
        // 
        // toolTip1
        // 
        this.toolTip1.ShowAlways = true;
        // 
        // button1
        // 
        this.button1.Appearance.Font = new System.Drawing.Font("Tahoma", 3.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.button1.Appearance.Options.UseFont = true;
        this.button1.Appearance.Options.UseTextOptions = true;
        this.button1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.button1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
        this.button1.Dock = System.Windows.Forms.DockStyle.Top;
        this.button1.Location = new System.Drawing.Point(0, 0);
        this.button1.Margin = new System.Windows.Forms.Padding(0);
        this.button1.MinimumSize = new System.Drawing.Size(123, 0);
        this.button1.Name = "button1";
        this.button1.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
        this.button1.Size = new System.Drawing.Size(133, 10);
        this.button1.TabIndex = 0;
        this.button1.Text = ". . .";
        this.button1.DoubleClick += new System.EventHandler(this.Button1_DoubleClick);
        this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Label1_MouseDown);
        this.button1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Button1_MouseMove);
        this.button1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Label1_MouseUp);
        // 
        // barManager3
        // 
        this.barManager3.AllowCustomization = false;
        this.barManager3.AllowMoveBarOnToolbar = false;
        this.barManager3.AllowQuickCustomization = false;
        this.barManager3.AllowShowToolbarsPopup = false;
        this.barManager3.DockControls.Add(this.barDockControlTop);
        this.barManager3.DockControls.Add(this.barDockControlBottom);
        this.barManager3.DockControls.Add(this.barDockControlLeft);
        this.barManager3.DockControls.Add(this.barDockControlRight);
        this.barManager3.Form = this;
        this.barManager3.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemLaps,
            this.barButtonItemTime,
            this.barButtonItemSortLaps,
            this.barButtonItemSortRuns});
        this.barManager3.MaxItemId = 9;
        this.barManager3.OptionsLayout.AllowAddNewItems = false;
        // 
        // barDockControlTop
        // 
        this.barDockControlTop.CausesValidation = false;
        this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
        this.barDockControlTop.Manager = this.barManager3;
        this.barDockControlTop.Size = new System.Drawing.Size(133, 0);
        // 
        // barDockControlBottom
        // 
        this.barDockControlBottom.CausesValidation = false;
        this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.barDockControlBottom.Location = new System.Drawing.Point(0, 188);
        this.barDockControlBottom.Manager = this.barManager3;
        this.barDockControlBottom.Size = new System.Drawing.Size(133, 0);
        // 
        // barDockControlLeft
        // 
        this.barDockControlLeft.CausesValidation = false;
        this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
        this.barDockControlLeft.Manager = this.barManager3;
        this.barDockControlLeft.Size = new System.Drawing.Size(0, 188);
        // 
        // barDockControlRight
        // 
        this.barDockControlRight.CausesValidation = false;
        this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        this.barDockControlRight.Location = new System.Drawing.Point(133, 0);
        this.barDockControlRight.Manager = this.barManager3;
        this.barDockControlRight.Size = new System.Drawing.Size(0, 188);
        // 
        // barButtonItemLaps
        // 
        this.barButtonItemLaps.AccessibleName = "lapsToolStripMenuItem";
        this.barButtonItemLaps.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.barButtonItemLaps.Caption = "Laps";
        this.barButtonItemLaps.Hint = null;
        this.barButtonItemLaps.Id = 0;
        this.barButtonItemLaps.Name = "barButtonItemLaps";
        this.barButtonItemLaps.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.barButtonItemLaps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemLaps_ItemClick);
        // 
        // barButtonItemTime
        // 
        this.barButtonItemTime.AccessibleName = "timeOfTheDayToolStripMenuItem";
        this.barButtonItemTime.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.barButtonItemTime.Caption = "Time of the day";
        this.barButtonItemTime.Hint = null;
        this.barButtonItemTime.Id = 1;
        this.barButtonItemTime.Name = "barButtonItemTime";
        this.barButtonItemTime.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.barButtonItemTime.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemTime_ItemClick);
        // 
        // barButtonItemSortLaps
        // 
        this.barButtonItemSortLaps.AccessibleName = "sortToolStripMenuItem";
        this.barButtonItemSortLaps.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.barButtonItemSortLaps.Caption = "Sort data (all laps)";
        this.barButtonItemSortLaps.Hint = null;
        this.barButtonItemSortLaps.Id = 2;
        this.barButtonItemSortLaps.Name = "barButtonItemSortLaps";
        this.barButtonItemSortLaps.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.barButtonItemSortLaps.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemSortLaps_ItemClick);
        // 
        // barButtonItemSortRuns
        // 
        this.barButtonItemSortRuns.AccessibleName = "sortByRunToolStripMenuItem";
        this.barButtonItemSortRuns.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.barButtonItemSortRuns.Caption = "Sort data (group by run)";
        this.barButtonItemSortRuns.Hint = null;
        this.barButtonItemSortRuns.Id = 3;
        this.barButtonItemSortRuns.Name = "barButtonItemSortRuns";
        this.barButtonItemSortRuns.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.barButtonItemSortRuns.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemSortRuns_ItemClick);
        // 
        // popupMenu3
        // 
        this.popupMenu3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemLaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemTime),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSortLaps),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSortRuns)});
        this.popupMenu3.Manager = this.barManager3;
        this.popupMenu3.Name = "popupMenu3";
        // 
        // panelMain
        // 
        this.panelMain.AutoSize = true;
        this.panelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.panelMain.Controls.Add(this.panelFl);
        this.panelMain.Controls.Add(this.panelManualScale);
        this.panelMain.Controls.Add(this.panelSecondary);
        this.panelMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.panelMain.Location = new System.Drawing.Point(0, 36);
        this.panelMain.Margin = new System.Windows.Forms.Padding(0);
        this.panelMain.Name = "panelMain";
        this.panelMain.Size = new System.Drawing.Size(133, 152);
        this.panelMain.TabIndex = 0;
        // 
        // panelFl
        // 
        this.panelFl.AllowDrop = true;
        this.panelFl.AutoSize = true;
        this.panelFl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.panelFl.BackColor = System.Drawing.Color.DarkRed;
        this.panelFl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.panelFl.Location = new System.Drawing.Point(0, 0);
        this.panelFl.Margin = new System.Windows.Forms.Padding(0);
        this.panelFl.MinimumSize = new System.Drawing.Size(133, 0);
        this.panelFl.Name = "panelFl";
        this.panelFl.Size = new System.Drawing.Size(133, 0);
        this.panelFl.TabIndex = 2;
        this.panelFl.DragDrop += new System.Windows.Forms.DragEventHandler(this.FlPanel_DragDrop);
        this.panelFl.DragEnter += new System.Windows.Forms.DragEventHandler(this.FlPanel_DragEnter);
        this.panelFl.DragOver += new System.Windows.Forms.DragEventHandler(this.FlPanel_DragOver);
        this.panelFl.DragLeave += new System.EventHandler(this.FlPanel_DragLeave);
        // 
        // panelManualScale
        // 
        this.panelManualScale.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.panelManualScale.Controls.Add(this.btHManualScale);
        this.panelManualScale.Controls.Add(this.btVManualScale);
        this.panelManualScale.Controls.Add(this.label2);
        this.panelManualScale.Controls.Add(this.tbV2ScaleMax);
        this.panelManualScale.Controls.Add(this.tbV2ScaleMin);
        this.panelManualScale.Controls.Add(this.tbHScaleMax);
        this.panelManualScale.Controls.Add(this.tbHScaleMin);
        this.panelManualScale.Controls.Add(this.tbVScaleMax);
        this.panelManualScale.Controls.Add(this.tbVScaleMin);
        this.panelManualScale.Controls.Add(this.label1);
        this.panelManualScale.Controls.Add(this.tbHScaleTimeMin);
        this.panelManualScale.Controls.Add(this.tbHScaleTimeMax);
        this.panelManualScale.Location = new System.Drawing.Point(0, 0);
        this.panelManualScale.Margin = new System.Windows.Forms.Padding(0);
        this.panelManualScale.MinimumSize = new System.Drawing.Size(133, 65);
        this.panelManualScale.Name = "panelManualScale";
        this.panelManualScale.Size = new System.Drawing.Size(133, 133);
        this.panelManualScale.TabIndex = 4;
        // 
        // btHManualScale
        // 
        this.btHManualScale.Location = new System.Drawing.Point(3, 86);
        this.btHManualScale.MenuManager = this.barManager1;
        this.btHManualScale.Name = "btHManualScale";
        this.btHManualScale.Properties.AllowFocused = false;
        this.btHManualScale.Properties.AutoWidth = true;
        this.btHManualScale.Properties.Caption = "Horizontal scale";
        this.btHManualScale.Size = new System.Drawing.Size(98, 20);
        this.btHManualScale.TabIndex = 10;
        this.btHManualScale.CheckedChanged += new System.EventHandler(this.BtHManualScale_PushedChanged);
        // 
        // barManager1
        // 
        this.barManager1.AllowCustomization = false;
        this.barManager1.AllowMoveBarOnToolbar = false;
        this.barManager1.AllowQuickCustomization = false;
        this.barManager1.DockingEnabled = false;
        this.barManager1.Form = this;
        this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemColor,
            this.barSubItemLineStyle,
            this.barSubItemLineSize,
            this.barSubItemSymbolType,
            this.barSubItemSymbolSize,
            this.barSubItemVerticalAxis,
            this.barButtonItemRemove,
            this.barCheckItemHide,
            this.barCheckItemHideThreshold,
            this.barCheckItemHideSecondarySession,
            this.barCheckItemDisplayAllPoints,
            this.barCheckItemStyleNone,
            this.barCheckItemSolid,
            this.barCheckItemDashes,
            this.barCheckItemDots,
            this.barCheckItemSize1,
            this.barCheckItemSize2,
            this.barCheckItemSize3,
            this.barCheckItemSymbolNone,
            this.barCheckItemCircle,
            this.barCheckItemSquare,
            this.barCheckItemDiamond,
            this.barCheckItemTriangle,
            this.barCheckItemSmall,
            this.barCheckItemMedium,
            this.barCheckItemLarge,
            this.barCheckItemLeft,
            this.barCheckItemRight,
            this.barSubItemTrendline,
            this.barCheckItemTrendlineLinear,
            this.barCheckItemTrendlinePolynomial,
            this.barCheckItemTrendlineNone,
            this.barCheckItemPoly2,
            this.barCheckItemPoly3,
            this.barCheckItemPoly4,
            this.barCheckItemPoly5,
            this.barCheckItemPoly6,
            this.barCheckItemPoly7,
            this.barCheckItemPoly8,
            this.barCheckItemPoly9,
            this.barCheckItemPoly10});
        this.barManager1.MaxItemId = 46;
        // 
        // barButtonItemColor
        // 
        this.barButtonItemColor.Caption = "Color";
        this.barButtonItemColor.Id = 0;
        this.barButtonItemColor.Name = "barButtonItemColor";
        this.barButtonItemColor.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemColor_ItemClick);
        // 
        // barSubItemLineStyle
        // 
        this.barSubItemLineStyle.Caption = "Line style";
        this.barSubItemLineStyle.Id = 1;
        this.barSubItemLineStyle.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemStyleNone),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSolid),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemDashes),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemDots)});
        this.barSubItemLineStyle.Name = "barSubItemLineStyle";
        // 
        // barCheckItemStyleNone
        // 
        this.barCheckItemStyleNone.Caption = "None";
        this.barCheckItemStyleNone.Id = 15;
        this.barCheckItemStyleNone.Name = "barCheckItemStyleNone";
        this.barCheckItemStyleNone.Tag = "LineStyleNone";
        this.barCheckItemStyleNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemSolid
        // 
        this.barCheckItemSolid.Caption = "Solid";
        this.barCheckItemSolid.Id = 16;
        this.barCheckItemSolid.Name = "barCheckItemSolid";
        this.barCheckItemSolid.Tag = "LineStyleSolid";
        this.barCheckItemSolid.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemDashes
        // 
        this.barCheckItemDashes.Caption = "Dashes";
        this.barCheckItemDashes.Id = 17;
        this.barCheckItemDashes.Name = "barCheckItemDashes";
        this.barCheckItemDashes.Tag = "LineStyleDash";
        this.barCheckItemDashes.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemDots
        // 
        this.barCheckItemDots.Caption = "Dots";
        this.barCheckItemDots.Id = 18;
        this.barCheckItemDots.Name = "barCheckItemDots";
        this.barCheckItemDots.Tag = "LineStyleDot";
        this.barCheckItemDots.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barSubItemLineSize
        // 
        this.barSubItemLineSize.Caption = "Line size";
        this.barSubItemLineSize.Id = 2;
        this.barSubItemLineSize.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSize1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSize2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSize3)});
        this.barSubItemLineSize.Name = "barSubItemLineSize";
        // 
        // barCheckItemSize1
        // 
        this.barCheckItemSize1.Caption = "1";
        this.barCheckItemSize1.Id = 19;
        this.barCheckItemSize1.Name = "barCheckItemSize1";
        this.barCheckItemSize1.Tag = "LineSize1";
        this.barCheckItemSize1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemSize2
        // 
        this.barCheckItemSize2.Caption = "2";
        this.barCheckItemSize2.Id = 20;
        this.barCheckItemSize2.Name = "barCheckItemSize2";
        this.barCheckItemSize2.Tag = "LineSize2";
        this.barCheckItemSize2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemSize3
        // 
        this.barCheckItemSize3.Caption = "3";
        this.barCheckItemSize3.Id = 21;
        this.barCheckItemSize3.Name = "barCheckItemSize3";
        this.barCheckItemSize3.Tag = "LineSize3";
        this.barCheckItemSize3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barSubItemSymbolType
        // 
        this.barSubItemSymbolType.Caption = "Symbol type";
        this.barSubItemSymbolType.Id = 3;
        this.barSubItemSymbolType.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSymbolNone),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemCircle),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSquare),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemDiamond),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemTriangle)});
        this.barSubItemSymbolType.Name = "barSubItemSymbolType";
        // 
        // barCheckItemSymbolNone
        // 
        this.barCheckItemSymbolNone.Caption = "None";
        this.barCheckItemSymbolNone.Id = 22;
        this.barCheckItemSymbolNone.Name = "barCheckItemSymbolNone";
        this.barCheckItemSymbolNone.Tag = "SymbolTypeNone";
        this.barCheckItemSymbolNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemCircle
        // 
        this.barCheckItemCircle.Caption = "Circle";
        this.barCheckItemCircle.Id = 23;
        this.barCheckItemCircle.Name = "barCheckItemCircle";
        this.barCheckItemCircle.Tag = "SymbolTypeCircle";
        this.barCheckItemCircle.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemSquare
        // 
        this.barCheckItemSquare.Caption = "Square";
        this.barCheckItemSquare.Id = 24;
        this.barCheckItemSquare.Name = "barCheckItemSquare";
        this.barCheckItemSquare.Tag = "SymbolTypeSquare";
        this.barCheckItemSquare.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemDiamond
        // 
        this.barCheckItemDiamond.Caption = "Diamond";
        this.barCheckItemDiamond.Id = 25;
        this.barCheckItemDiamond.Name = "barCheckItemDiamond";
        this.barCheckItemDiamond.Tag = "SymbolTypeDiamond";
        this.barCheckItemDiamond.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemTriangle
        // 
        this.barCheckItemTriangle.Caption = "Triangle";
        this.barCheckItemTriangle.Id = 26;
        this.barCheckItemTriangle.Name = "barCheckItemTriangle";
        this.barCheckItemTriangle.Tag = "SymbolTypeTriangle";
        this.barCheckItemTriangle.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barSubItemSymbolSize
        // 
        this.barSubItemSymbolSize.Caption = "Symbol size";
        this.barSubItemSymbolSize.Id = 4;
        this.barSubItemSymbolSize.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemSmall),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemMedium),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemLarge)});
        this.barSubItemSymbolSize.Name = "barSubItemSymbolSize";
        // 
        // barCheckItemSmall
        // 
        this.barCheckItemSmall.Caption = "Small";
        this.barCheckItemSmall.Id = 27;
        this.barCheckItemSmall.Name = "barCheckItemSmall";
        this.barCheckItemSmall.Tag = "SymbolSize1";
        this.barCheckItemSmall.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemMedium
        // 
        this.barCheckItemMedium.Caption = "Medium";
        this.barCheckItemMedium.Id = 28;
        this.barCheckItemMedium.Name = "barCheckItemMedium";
        this.barCheckItemMedium.Tag = "SymbolSize2";
        this.barCheckItemMedium.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barCheckItemLarge
        // 
        this.barCheckItemLarge.Caption = "Large";
        this.barCheckItemLarge.Id = 29;
        this.barCheckItemLarge.Name = "barCheckItemLarge";
        this.barCheckItemLarge.Tag = "SymbolSize3";
        this.barCheckItemLarge.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStyle_ItemClick);
        // 
        // barSubItemVerticalAxis
        // 
        this.barSubItemVerticalAxis.Caption = "Vertical axis";
        this.barSubItemVerticalAxis.Id = 5;
        this.barSubItemVerticalAxis.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemLeft),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemRight)});
        this.barSubItemVerticalAxis.Name = "barSubItemVerticalAxis";
        // 
        // barCheckItemLeft
        // 
        this.barCheckItemLeft.Caption = "Left";
        this.barCheckItemLeft.Id = 30;
        this.barCheckItemLeft.Name = "barCheckItemLeft";
        this.barCheckItemLeft.Tag = "0";
        this.barCheckItemLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemVerticalAxis_ItemClick);
        // 
        // barCheckItemRight
        // 
        this.barCheckItemRight.Caption = "Right";
        this.barCheckItemRight.Id = 31;
        this.barCheckItemRight.Name = "barCheckItemRight";
        this.barCheckItemRight.Tag = "1";
        this.barCheckItemRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemVerticalAxis_ItemClick);
        // 
        // barButtonItemRemove
        // 
        this.barButtonItemRemove.Caption = "Remove";
        this.barButtonItemRemove.Id = 8;
        this.barButtonItemRemove.Name = "barButtonItemRemove";
        this.barButtonItemRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRemove_ItemClick);
        // 
        // barCheckItemHide
        // 
        this.barCheckItemHide.Caption = "Hide";
        this.barCheckItemHide.Id = 10;
        this.barCheckItemHide.Name = "barCheckItemHide";
        this.barCheckItemHide.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemHide_ItemClick);
        // 
        // barCheckItemHideThreshold
        // 
        this.barCheckItemHideThreshold.Caption = "Hide threshold";
        this.barCheckItemHideThreshold.Id = 12;
        this.barCheckItemHideThreshold.Name = "barCheckItemHideThreshold";
        this.barCheckItemHideThreshold.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemHideThreshold_ItemClick);
        // 
        // barCheckItemHideSecondarySession
        // 
        this.barCheckItemHideSecondarySession.Caption = "Hide secondary session";
        this.barCheckItemHideSecondarySession.Id = 13;
        this.barCheckItemHideSecondarySession.Name = "barCheckItemHideSecondarySession";
        this.barCheckItemHideSecondarySession.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemHideSecondarySession_ItemClick);
        // 
        // barCheckItemDisplayAllPoints
        // 
        this.barCheckItemDisplayAllPoints.Caption = "Display all points";
        this.barCheckItemDisplayAllPoints.Id = 14;
        this.barCheckItemDisplayAllPoints.Name = "barCheckItemDisplayAllPoints";
        this.barCheckItemDisplayAllPoints.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemDisplayAllPoints_ItemClick);
        // 
        // barSubItemTrendline
        // 
        this.barSubItemTrendline.Caption = "Trendline";
        this.barSubItemTrendline.Id = 32;
        this.barSubItemTrendline.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemTrendlineNone),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemTrendlineLinear),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemTrendlinePolynomial)});
        this.barSubItemTrendline.Name = "barSubItemTrendline";
        // 
        // barCheckItemTrendlineNone
        // 
        this.barCheckItemTrendlineNone.Caption = "None";
        this.barCheckItemTrendlineNone.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemTrendlineNone.Id = 35;
        this.barCheckItemTrendlineNone.Name = "barCheckItemTrendlineNone";
        this.barCheckItemTrendlineNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemTrendline_ItemClick);
        // 
        // barCheckItemTrendlineLinear
        // 
        this.barCheckItemTrendlineLinear.Caption = "Linear";
        this.barCheckItemTrendlineLinear.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemTrendlineLinear.Id = 33;
        this.barCheckItemTrendlineLinear.Name = "barCheckItemTrendlineLinear";
        this.barCheckItemTrendlineLinear.Tag = "Linear";
        this.barCheckItemTrendlineLinear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemTrendline_ItemClick);
        // 
        // barCheckItemTrendlinePolynomial
        // 
        this.barCheckItemTrendlinePolynomial.Caption = "Polynomial";
        this.barCheckItemTrendlinePolynomial.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemTrendlinePolynomial.Id = 34;
        this.barCheckItemTrendlinePolynomial.Name = "barCheckItemTrendlinePolynomial";
        this.barCheckItemTrendlinePolynomial.Tag = "Polynomial";
        this.barCheckItemTrendlinePolynomial.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemTrendline_ItemClick);
        // 
        // barCheckItemPoly2
        // 
        this.barCheckItemPoly2.Caption = "2nd order";
        this.barCheckItemPoly2.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly2.Id = 37;
        this.barCheckItemPoly2.Name = "barCheckItemPoly2";
        this.barCheckItemPoly2.Tag = 2;
        this.barCheckItemPoly2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly3
        // 
        this.barCheckItemPoly3.Caption = "3rd order";
        this.barCheckItemPoly3.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly3.Id = 38;
        this.barCheckItemPoly3.Name = "barCheckItemPoly3";
        this.barCheckItemPoly3.Tag = 3;
        this.barCheckItemPoly3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly4
        // 
        this.barCheckItemPoly4.Caption = "4th order";
        this.barCheckItemPoly4.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly4.Id = 39;
        this.barCheckItemPoly4.Name = "barCheckItemPoly4";
        this.barCheckItemPoly4.Tag = 4;
        this.barCheckItemPoly4.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly5
        // 
        this.barCheckItemPoly5.Caption = "5th order";
        this.barCheckItemPoly5.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly5.Id = 40;
        this.barCheckItemPoly5.Name = "barCheckItemPoly5";
        this.barCheckItemPoly5.Tag = 5;
        this.barCheckItemPoly5.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly6
        // 
        this.barCheckItemPoly6.Caption = "6th order";
        this.barCheckItemPoly6.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly6.Id = 41;
        this.barCheckItemPoly6.Name = "barCheckItemPoly6";
        this.barCheckItemPoly6.Tag = 6;
        this.barCheckItemPoly6.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly7
        // 
        this.barCheckItemPoly7.Caption = "7th order";
        this.barCheckItemPoly7.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly7.Id = 42;
        this.barCheckItemPoly7.Name = "barCheckItemPoly7";
        this.barCheckItemPoly7.Tag = 7;
        this.barCheckItemPoly7.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly8
        // 
        this.barCheckItemPoly8.Caption = "8th order";
        this.barCheckItemPoly8.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly8.Id = 43;
        this.barCheckItemPoly8.Name = "barCheckItemPoly8";
        this.barCheckItemPoly8.Tag = 8;
        this.barCheckItemPoly8.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly9
        // 
        this.barCheckItemPoly9.Caption = "9th order";
        this.barCheckItemPoly9.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly9.Id = 44;
        this.barCheckItemPoly9.Name = "barCheckItemPoly9";
        this.barCheckItemPoly9.Tag = 9;
        this.barCheckItemPoly9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // barCheckItemPoly10
        // 
        this.barCheckItemPoly10.Caption = "10th order";
        this.barCheckItemPoly10.CloseSubMenuOnClickMode = DevExpress.Utils.DefaultBoolean.False;
        this.barCheckItemPoly10.Id = 45;
        this.barCheckItemPoly10.Name = "barCheckItemPoly10";
        this.barCheckItemPoly10.Tag = 10;
        this.barCheckItemPoly10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemPolyOrder_ItemClick);
        // 
        // btVManualScale
        // 
        this.btVManualScale.Location = new System.Drawing.Point(3, 3);
        this.btVManualScale.MenuManager = this.barManager1;
        this.btVManualScale.Name = "btVManualScale";
        this.btVManualScale.Properties.AllowFocused = false;
        this.btVManualScale.Properties.AutoWidth = true;
        this.btVManualScale.Properties.Caption = "Vertical scale";
        this.btVManualScale.Size = new System.Drawing.Size(85, 20);
        this.btVManualScale.TabIndex = 9;
        this.btVManualScale.CheckedChanged += new System.EventHandler(this.BtVManualScale_PushedChanged);
        // 
        // label2
        // 
        this.label2.Location = new System.Drawing.Point(71, 25);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(29, 13);
        this.label2.TabIndex = 7;
        this.label2.Text = "Right:";
        // 
        // tbV2ScaleMax
        // 
        this.tbV2ScaleMax.Enabled = false;
        this.tbV2ScaleMax.Location = new System.Drawing.Point(69, 60);
        this.tbV2ScaleMax.Name = "tbV2ScaleMax";
        this.tbV2ScaleMax.Size = new System.Drawing.Size(60, 20);
        this.tbV2ScaleMax.TabIndex = 4;
        this.tbV2ScaleMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbV2ScaleMax.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // tbV2ScaleMin
        // 
        this.tbV2ScaleMin.Enabled = false;
        this.tbV2ScaleMin.Location = new System.Drawing.Point(69, 40);
        this.tbV2ScaleMin.Name = "tbV2ScaleMin";
        this.tbV2ScaleMin.Size = new System.Drawing.Size(60, 20);
        this.tbV2ScaleMin.TabIndex = 3;
        this.tbV2ScaleMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbV2ScaleMin.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // tbHScaleMax
        // 
        this.tbHScaleMax.Enabled = false;
        this.tbHScaleMax.Location = new System.Drawing.Point(69, 107);
        this.tbHScaleMax.Name = "tbHScaleMax";
        this.tbHScaleMax.Size = new System.Drawing.Size(60, 20);
        this.tbHScaleMax.TabIndex = 6;
        this.tbHScaleMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbHScaleMax.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // tbHScaleMin
        // 
        this.tbHScaleMin.Enabled = false;
        this.tbHScaleMin.Location = new System.Drawing.Point(3, 107);
        this.tbHScaleMin.Name = "tbHScaleMin";
        this.tbHScaleMin.Size = new System.Drawing.Size(60, 20);
        this.tbHScaleMin.TabIndex = 5;
        this.tbHScaleMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbHScaleMin.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // tbVScaleMax
        // 
        this.tbVScaleMax.Enabled = false;
        this.tbVScaleMax.Location = new System.Drawing.Point(3, 60);
        this.tbVScaleMax.Name = "tbVScaleMax";
        this.tbVScaleMax.Size = new System.Drawing.Size(60, 20);
        this.tbVScaleMax.TabIndex = 2;
        this.tbVScaleMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbVScaleMax.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // tbVScaleMin
        // 
        this.tbVScaleMin.Enabled = false;
        this.tbVScaleMin.Location = new System.Drawing.Point(3, 40);
        this.tbVScaleMin.Name = "tbVScaleMin";
        this.tbVScaleMin.Size = new System.Drawing.Size(60, 20);
        this.tbVScaleMin.TabIndex = 1;
        this.tbVScaleMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        this.tbVScaleMin.Leave += new System.EventHandler(this.TbScale_Leave);
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(5, 24);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(23, 13);
        this.label1.TabIndex = 8;
        this.label1.Text = "Left:";
        // 
        // tbHScaleTimeMin
        // 
        this.tbHScaleTimeMin.Enabled = false;
        this.tbHScaleTimeMin.Location = new System.Drawing.Point(3, 107);
        this.tbHScaleTimeMin.Name = "tbHScaleTimeMin";
        this.tbHScaleTimeMin.Properties.Mask.BeepOnError = true;
        this.tbHScaleTimeMin.Properties.Mask.EditMask = "HH:mm";
        this.tbHScaleTimeMin.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
        this.tbHScaleTimeMin.Size = new System.Drawing.Size(60, 20);
        this.tbHScaleTimeMin.TabIndex = 5;
        this.tbHScaleTimeMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        // 
        // tbHScaleTimeMax
        // 
        this.tbHScaleTimeMax.Enabled = false;
        this.tbHScaleTimeMax.Location = new System.Drawing.Point(69, 107);
        this.tbHScaleTimeMax.Name = "tbHScaleTimeMax";
        this.tbHScaleTimeMax.Properties.Mask.EditMask = "HH:mm";
        this.tbHScaleTimeMax.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
        this.tbHScaleTimeMax.Size = new System.Drawing.Size(60, 20);
        this.tbHScaleTimeMax.TabIndex = 6;
        this.tbHScaleTimeMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbScale_KeyDown);
        // 
        // panelSecondary
        // 
        this.panelSecondary.AutoSize = true;
        this.panelSecondary.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.panelSecondary.Controls.Add(this.labelControl1);
        this.panelSecondary.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.panelSecondary.Location = new System.Drawing.Point(0, 133);
        this.panelSecondary.Margin = new System.Windows.Forms.Padding(0);
        this.panelSecondary.MinimumSize = new System.Drawing.Size(133, 0);
        this.panelSecondary.Name = "panelSecondary";
        this.panelSecondary.Size = new System.Drawing.Size(133, 19);
        this.panelSecondary.TabIndex = 8;
        // 
        // labelControl1
        // 
        this.labelControl1.Location = new System.Drawing.Point(3, 3);
        this.labelControl1.Name = "labelControl1";
        this.labelControl1.Size = new System.Drawing.Size(97, 13);
        this.labelControl1.TabIndex = 10;
        this.labelControl1.Text = "Secondary projects:";
        // 
        // dragdropIndicator
        // 
        this.dragdropIndicator.Appearance.ForeColor = System.Drawing.Color.FromArgb(96, 96, 96);
        this.dragdropIndicator.Appearance.Options.UseForeColor = true;
        this.dragdropIndicator.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
        this.dragdropIndicator.Enabled = false;
        this.dragdropIndicator.Location = new System.Drawing.Point(1, 1);
        this.dragdropIndicator.Margin = new System.Windows.Forms.Padding(0);
        this.dragdropIndicator.Name = "dragdropIndicator";
        this.dragdropIndicator.Size = new System.Drawing.Size(24, 5);
        this.dragdropIndicator.TabIndex = 0;
        this.dragdropIndicator.Visible = false;
        // 
        // popupMenu1
        // 
        this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemColor),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemLineStyle),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemLineSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemSymbolType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemSymbolSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemVerticalAxis),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemTrendline),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRemove, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemHide, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemHideThreshold),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemHideSecondarySession),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemDisplayAllPoints)});
        this.popupMenu1.Manager = this.barManager1;
        this.popupMenu1.Name = "popupMenu1";
        // 
        // popupMenu2
        // 
        this.popupMenu2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly2),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly3),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly4),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly5),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly6),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly7),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly8),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly9),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemPoly10)});
        this.popupMenu2.Manager = this.barManager2;
        this.popupMenu2.Name = "popupMenu2";
        // 
        // barManager2
        // 
        this.barManager2.AllowCustomization = false;
        this.barManager2.AllowMoveBarOnToolbar = false;
        this.barManager2.AllowQuickCustomization = false;
        this.barManager2.DockingEnabled = false;
        this.barManager2.Form = this;
        // 
        // LegendControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.dragdropIndicator);
        this.Controls.Add(this.panelMain);
        this.Controls.Add(this.btAxisType);
        this.Controls.Add(this.btShowRunBounds);
        this.Controls.Add(this.btSetLapNotUsedOutWindow);
        this.Controls.Add(this.btSetLapNotUsedInWindow);
        this.Controls.Add(this.btZoomOutAll);
        this.Controls.Add(this.btDisableAlarmInWindow);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.barDockControlLeft);
        this.Controls.Add(this.barDockControlRight);
        this.Controls.Add(this.barDockControlBottom);
        this.Controls.Add(this.barDockControlTop);
        this.Margin = new System.Windows.Forms.Padding(0);
        this.Name = "LegendControl";
        this.Size = new System.Drawing.Size(133, 188);
        this.SizeChanged += new System.EventHandler(this.LegendControl_SizeChanged);
        ((System.ComponentModel.ISupportInitialize)(this.barManager3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu3)).EndInit();
        this.panelMain.ResumeLayout(false);
        this.panelMain.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelManualScale)).EndInit();
        this.panelManualScale.ResumeLayout(false);
        this.panelManualScale.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.btHManualScale.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.btVManualScale.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbV2ScaleMax.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbV2ScaleMin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleMax.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleMin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbVScaleMax.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbVScaleMin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleTimeMin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tbHScaleTimeMax.Properties)).EndInit();
        this.panelSecondary.ResumeLayout(false);
        this.panelSecondary.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barManager2)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
