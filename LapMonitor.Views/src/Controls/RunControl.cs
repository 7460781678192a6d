/*
 * Displays one run as a clickable header strip with a row of fixed-size lap tiles under it.
 * SetValue passes the run to the header and rebuilds the tiles. Tiles for laps that no longer
 * exist are disposed, the control is resized, and tiles for new laps are appended under ascending
 * indices that start at the run's first lap index. Each lap's data is then pushed into its tile.
 * Theme, colours and tag editing are stored here and copied into every tile. Between BeginUpdate
 * and EndUpdate no rebuilding happens, and a header click switches all enabled tiles together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using Atom.Mvp;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Themes;
namespace LapMonitor.Views.Controls;
internal class RunControl : UserControl
{
    /// <summary>
    /// Scale factor from ControlHelper; the pixel constants below are corrected with it once, in
    /// the constructor.
    /// </summary>
    private readonly float _dpiFactor;
    public const int LapItemWidth = 38;
    public const int LapItemHeight = 38;
    public const int RunItemHeight = 12;
    public const int RunSpaceWidth = 5;
    public const int LapSpaceWidth = 1;
    private readonly int _lapItemWidth;
    private readonly int _lapItemHeight;
    /// <summary>
    /// Tiles are keyed by their running lap index, counting up from the first lap index, not by lap
    /// number; each tile's Tag holds the same index.
    /// </summary>
    private readonly Dictionary<int, LapItemControl> _lapItemControls = [];
    private readonly int _runItemHeight;
    private readonly int _runSpaceWidth;
    private readonly int _lapSpaceWidth;
    private RunItem _value;
    /// <summary>
    /// True between BeginUpdate and EndUpdate; while it is set, UpdateLapItemCtrls changes nothing
    /// and returns the cached last index.
    /// </summary>
    private bool _isUpdate;
    private Color _onColor;
    private Color _offColor;
    private int _firstLapIndex;
    /// <summary>
    /// Index the next new tile receives; it only grows, so the indices of disposed tiles are never
    /// reused.
    /// </summary>
    private int _currentLapIndex;
    private int _lastLapIndex;
    private int _runIndex;
    private bool _allowEditTag;

    // Lap item offset of the run item
    private int _lapOffset;

    private ThemeStyle _theme;
    private IContainer components;
    private RunItemControl runItemCtrl;
    public event EventHandler LapClicked;
    public event EventHandler<EventArgsOneParameter<bool>> RunClicked;
    public event EventHandler<LapClickedEventArgs> EditTag;

    public RunControl()
    {
        InitializeComponent();

        _dpiFactor = ControlHelper.GetDpiCorrection(this);

        _lapItemHeight = ControlHelper.GetDpiCorrected(this, LapItemHeight, _dpiFactor);
        _lapItemWidth = ControlHelper.GetDpiCorrected(this, LapItemWidth, _dpiFactor);
        _lapSpaceWidth = ControlHelper.GetDpiCorrected(this, LapSpaceWidth, _dpiFactor);
        _runItemHeight = ControlHelper.GetDpiCorrected(this, RunItemHeight, _dpiFactor);
        _runSpaceWidth = ControlHelper.GetDpiCorrected(this, RunSpaceWidth, _dpiFactor);

        // The header's height becomes the top edge of every tile, so it must be fixed before any
        // tile is added.
        runItemCtrl.Height = _runItemHeight;
    }

    /// <summary>
    /// The running lap index starts at firstLapIndex, so tile indices for this run begin there
    /// rather than at 0.
    /// </summary>
    public RunControl(ref RunItem runItem, int runIndex, int firstLapIndex)
        : this()
    {
        _runIndex = runIndex;
        _firstLapIndex = firstLapIndex;
        _currentLapIndex = firstLapIndex;
        SetValue(ref runItem);
    }

    public ThemeStyle Theme
    {
        get => _theme;
        set
        {
            _theme = value;
            runItemCtrl.Theme = value;

            BackColor = ColorVS2015Dark.Dark;
            runItemCtrl.BackColor = ColorVS2015Dark.Dark;
            foreach (Control control in Controls)
            {
                if (control is LapItemControl itemControl)
                {
                    itemControl.Theme = value;
                }
            }
        }
    }

    public int RunNumber
    {
        get => runItemCtrl.RunNumber;
        set => runItemCtrl.RunNumber = value;
    }

    [Browsable(false)]
    public RunItem Value => _value;

    public Color OnColor
    {
        get => _onColor;
        set
        {
            _onColor = value;
            foreach (Control control in Controls)
            {
                if (control is LapItemControl item)
                {
                    item.OnColor = value;
                }
            }
        }
    }

    public Color OffColor
    {
        get => _offColor;
        set
        {
            _offColor = value;
            foreach (Control control in Controls)
            {
                if (control is LapItemControl item)
                {
                    item.OffColor = value;
                }
            }
        }
    }

    public int RunIndex => _runIndex;

    public int FirstLapIndex => _firstLapIndex;

    public int LastLapIndex => _lastLapIndex;

    public bool AllowEditTag
    {
        get => _allowEditTag;
        set
        {
            _allowEditTag = value;
            foreach (Control control in Controls)
            {
                if (control is LapItemControl item)
                {
                    item.AllowEditTag = value;
                }
            }
        }
    }

    /// <summary>
    /// This is used to set partially visible run item 
    /// </summary>
    public int LapOffset
    {
        get => _lapOffset;
        set
        {
            // Skipping an unchanged value avoids a full resize and re-layout.
            if (_lapOffset == value)
            {
                return;
            }

            _lapOffset = value;
            ResizeRunControl();
            ResizeLapControls();
        }
    }

    public void ReleaseMemory()
    {
        if (Controls == null)
        {
            return;
        }

        // Tiles are copied to a list first, because disposing a child removes it from Controls
        // while the loop is running; unhooking the handlers stops disposed tiles from reaching
        // LapClicked or EditTag.
        foreach (var control in Controls.OfType<LapItemControl>().ToList())
        {
            if (control == null)
            {
                continue;
            }

            control.AfterClick -= LapCtrlClick;
            control.EditTag -= LapCtrlEditTag;
            control.Dispose();
        }
    }

    public int SetValue(ref RunItem value)
    {
        _value = value;
        runItemCtrl.SetValue(value);
        // Returns the last lap index assigned; for example, first index 20 with three laps gives
        // 22.
        return UpdateLapItemCtrls();
    }

    public override void Refresh()
    {
        base.Refresh();

        // Tiles are rebuilt before the children repaint, so the repaint shows the current laps.
        UpdateLapItemCtrls();
        foreach (Control control in Controls)
        {
            control.Refresh();
        }
    }

    public void BeginUpdate()
    {
        _isUpdate = true;
        foreach (Control control in Controls)
        {
            LapItemControl item = control as LapItemControl;
            item?.BeginUpdate();
        }
    }

    public void EndUpdate()
    {
        _isUpdate = false;
        foreach (Control control in Controls)
        {
            LapItemControl item = control as LapItemControl;
            item?.EndUpdate(false);
        }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        // Height is pinned to the header plus one row of tiles, whatever size is requested.
        Height = _lapItemHeight + _runItemHeight;
        base.OnSizeChanged(e);
    }

    private void ResizeRunControl()
    {
        // Width fits the laps not scrolled away; with unscaled sizes, 10 laps at offset 2 give
        // (10-2)*(38+1)+5 = 317.
        Size = new Size((Value.LapItems.Count - _lapOffset) * (_lapItemWidth + _lapSpaceWidth) + _runSpaceWidth,
                        _runItemHeight + _lapItemHeight);
        // When wider than the parent, the width snaps to whole tile steps plus one, so the last
        // tile is cut off; a parent 200 wide gives (200/39+1)*39+5 = 239.
        if (Parent != null && Width > Parent.Width)
        {
            Width = (Parent.Width / (_lapItemWidth + _lapSpaceWidth) + 1) * (_lapItemWidth + _lapSpaceWidth)
                      + _runSpaceWidth;
        }
        // The header spans the tiles and leaves the run gap free on the right.
        runItemCtrl.Width = Width - _runSpaceWidth;
        runItemCtrl.Refresh();
    }

    private void ResizeLapControls()
    {
        foreach (var lapItemControl in _lapItemControls)
        {
            // Tiles past the right edge are hidden rather than removed, so changing the offset
            // only moves and shows or hides them.
            int labCtrlLef = (lapItemControl.Key - _firstLapIndex - _lapOffset) * (_lapItemWidth + _lapSpaceWidth);
            if (lapItemControl.Key >= _lapOffset && labCtrlLef <= Width)
            {
                lapItemControl.Value.Left = labCtrlLef;
                lapItemControl.Value.Visible = true;
            }
            else
            {
                lapItemControl.Value.Visible = false;
            }
        }
    }

    /// <summary>
    /// Returns the last lap index, which is _currentLapIndex - 1
    /// </summary>
    /// <returns></returns>
    private int UpdateLapItemCtrls()
    {
        if (!_isUpdate)
        {
            // Keys are gathered first because a Dictionary cannot be changed while it is being
            // enumerated.
            List<int> remove = [];
            foreach (var lapItemControl in _lapItemControls)
            {
                if (!ContainsLapItem(lapItemControl.Value.LapNumber))
                {
                    lapItemControl.Value.Dispose();
                    remove.Add(lapItemControl.Key);
                }
            }

            foreach (int indexLapCtrl in remove)
            {
                _lapItemControls.Remove(indexLapCtrl);
            }

            ResizeRunControl();
            for (int i = 0; i < Value.LapItems.Count; i++)
            {
                var lap = Value.LapItems[i];
                // Laps already shown are skipped by lap number, so only new laps use up an index.
                AddLapItemCtrl(ref lap);
            }

            // With first index 20 and three tiles added, _currentLapIndex is 23 and the last index
            // is 22.
            _lastLapIndex = _currentLapIndex - 1;

            // This runs for every lap, so existing tiles also receive updated lap data.
            UpdateLapsValue();
        }
        return _lastLapIndex;
    }

    private void UpdateLapsValue()
    {
        for (int i = 0; i < Value.LapItems.Count; i++)
        {
            var lapItem = Value.LapItems[i];
            // Each lap's tile is found by its lap number, since list positions shift when laps go.
            int lapNumber = lapItem.LapNumber;
            LapItemControl lapCtrl = _lapItemControls.Values.FirstOrDefault(c => c.LapNumber == lapNumber);
            if (lapCtrl != null)
            {
                lapCtrl.SetValue(ref lapItem);
            }
        }
    }

    private void AddLapItemCtrl(ref LapItem item)
    {
        if (ContainsLapItemCtrl(item.LapNumber))
        {
            return;
        }

        LapItemControl lapCtrl = new(ref item) { Size = new Size(_lapItemWidth, _lapItemHeight) };
        // Position comes from the running index; for example, first 20, current 23 and offset 1
        // give (23-20-1)*39 = 78 unscaled.
        int lapCtrlLeft = (_currentLapIndex - _firstLapIndex - _lapOffset) * (_lapItemWidth + _lapSpaceWidth);
        int lapCtrlTop = runItemCtrl.Height;

        lapCtrl.Location = new Point(lapCtrlLeft, lapCtrlTop);

        // A tile is hidden once it lies a full step or more left of the strip; at offset 2, the
        // first tile starts at -78 and is hidden.
        lapCtrl.Visible = lapCtrl.Left > -(_lapItemWidth + _lapSpaceWidth);
        lapCtrl.OnColor = OnColor;
        lapCtrl.OffColor = OffColor;
        lapCtrl.Tag = _currentLapIndex;
        Controls.Add(lapCtrl);
        _lapItemControls.Add(_currentLapIndex, lapCtrl);
        lapCtrl.AfterClick += LapCtrlClick;
        lapCtrl.EditTag += LapCtrlEditTag;
        lapCtrl.Theme = Theme;
        // The index advances only after a tile is actually added, so new laps get contiguous
        // indices.
        _currentLapIndex++;
    }

    private void LapCtrlEditTag(object sender, LapClickedEventArgs e)
    {
        if (EditTag != null)
        {
            EditTag(sender, e);
        }
    }

    private void LapCtrlClick(object sender, EventArgs e)
    {
        if (LapClicked != null)
        {
            LapClicked(sender, e);
        }
    }

    private bool ContainsLapItemCtrl(int lapNumber)
    {
        foreach (Control control in Controls)
        {
            if (control is LapItemControl cmd &&
                cmd.LapNumber == lapNumber)
            {
                return true;
            }
        }

        return false;
    }

    private bool ContainsLapItem(int lapNumber)
    {
        foreach (LapItem item in Value.LapItems)
        {
            if (item.LapNumber == lapNumber)
            {
                return true;
            }
        }

        return false;
    }

    private void RunItemCtrlClick(object sender, EventArgs e)
    {
        CountLapOnAndOff(out int countOn, out int countOff);

        // Majority rule: if more tiles are released than pushed, all are switched on; otherwise,
        // ties included, all are switched off. For example, 3 off and 2 on gives true. Disabled
        // tiles are counted but not changed.
        bool newState = false;
        if (countOff > countOn)
        {
            newState = true;
        }

        SetNewStateForAllLap(newState);
        if (RunClicked != null)
        {
            EventArgsOneParameter<bool> a = new(newState);
            // The header's own Click handler, attached in its constructor, runs first, so the
            // run's IsActive has already flipped by this point.
            RunClicked(this, a);
        }
    }

    private void SetNewStateForAllLap(bool newState)
    {
        foreach (Control control in Controls)
        {
            if (control is not LapItemControl lapControl)
            {
                continue;
            }

            if (lapControl.Enabled)
            {
                lapControl.Pushed = newState;
            }
        }
    }

    private void CountLapOnAndOff(out int countOn, out int countOff)
    {
        countOn = 0;
        countOff = 0;
        foreach (Control control in Controls)
        {
            if (control is not LapItemControl lapControl)
            {
                continue;
            }

            if (lapControl.Pushed)
            {
                countOn++;
            }
            else
            {
                countOff++;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Tiles are unhooked and disposed before the designer container.
            ReleaseMemory();
            components?.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        runItemCtrl = new RunItemControl();
        SuspendLayout();

        runItemCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        runItemCtrl.Animated = true;
        runItemCtrl.IsActive = false;
        runItemCtrl.Location = new Point(0, 0);
        runItemCtrl.Name = "runItemCtrl";
        runItemCtrl.RunNumber = 0;
        runItemCtrl.Size = new Size(450, 14);
        runItemCtrl.TabIndex = 0;
        runItemCtrl.Text = "runItemControl1";
        runItemCtrl.Click += RunItemCtrlClick;

        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(runItemCtrl);
        Name = "RunControl";
        Size = new Size(450, 52);
        ResumeLayout(false);
    }
}
