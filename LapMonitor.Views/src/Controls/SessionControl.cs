/*
 * Shows one session as a header label above a horizontally scrolling panel of RunControls, one per
 * run of the SessionItem. SetValue, Refresh and EndUpdate all lead to UpdateRunCtrls, which keeps
 * controls whose run is still present, creates the missing ones, disposes those whose run is gone
 * and lays them out left to right; BeginUpdate holds that rebuild back until EndUpdate. Colour,
 * theme and tag-editing settings are stored here and pushed to every run, including runs created
 * later. Lap, run and tag events of the runs and the header click are raised again with the
 * session name.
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
/// <summary>
/// One session: a header bar with the session name (a click switches all its laps) and its runs
/// side by side in a strip that scrolls horizontally. Lap, run and tag clicks of the runs are
/// passed on with the session name.
/// </summary>
internal class SessionControl : UserControl
{
    /// <summary>
    /// Header height before the DPI correction applied in the constructor.
    /// </summary>
    public const int SessionItemHeight = 16;
    /// <summary>
    /// Run controls in run order, each with its LapClicked, RunClicked and EditTag events hooked to
    /// this control.
    /// </summary>
    private readonly List<RunControl> _runControls = [];
    private readonly int _sessionItemHeight;
    private SessionItem _value;
    /// <summary>
    /// True between BeginUpdate and EndUpdate; while set, UpdateRunCtrls returns without doing
    /// anything.
    /// </summary>
    private bool _isUpdate;
    private Color _onColor;
    private Color _offColor;
    /// <summary>
    /// When true, each rebuild and setting the flag scroll the last run into view.
    /// </summary>
    private bool _scrollAlwaysAtEnd;
    private bool _allowEditTag;
    private ThemeStyle _theme;
    private IContainer components;
    private Label sessionLabel;
    private Panel runPanel;

    public event EventHandler<LapClickedEventArgs> LapClicked;
    public event EventHandler<RunClickedEventArgs> RunClicked;
    public event EventHandler<SessionClickedEventArgs> SessionClicked;
    public event EventHandler<LapClickedEventArgs> EditTag;

    public SessionControl()
    {
        InitializeComponent();
        // The corrected height is kept because UpdateRunCtrls adds it to the control's height on
        // every rebuild.
        _sessionItemHeight = ControlHelper.GetDpiCorrected(this, SessionItemHeight, ControlHelper.GetDpiCorrection(this));
        sessionLabel.Height = _sessionItemHeight;
    }

    public SessionControl(ref SessionItem sessionItem)
        : this()
    {
        SetValue(ref sessionItem);
    }

    [Browsable(false)]
    public SessionItem Value => _value;

    /// <summary>
    /// Guid.Empty and null stand for no value set yet.
    /// </summary>
    public Guid SessionId => _value?.SessionId ?? Guid.Empty;

    public string SessionName => _value?.SessionName;

    public ThemeStyle Theme
    {
        get => _theme;
        set
        {
            _theme = value;
            BackColor = ColorVS2015Dark.Dark;
            runPanel.BackColor = ColorVS2015Dark.Dark;
            // Runs created later take the theme at creation; existing ones are updated here.
            foreach (var run in _runControls)
            {
                run.Theme = value;
            }
        }
    }

    /// <summary>
    /// Like OffColor and AllowEditTag, the value is stored for runs UpdateRunCtrls creates later
    /// and pushed at once to the existing runs.
    /// </summary>
    public Color OnColor
    {
        get => _onColor;
        set
        {
            _onColor = value;
            foreach (var run in _runControls)
            {
                run.OnColor = value;
            }
        }
    }

    public Color OffColor
    {
        get => _offColor;
        set
        {
            _offColor = value;
            foreach (var run in _runControls)
            {
                run.OffColor = value;
            }
        }
    }

    public bool ScrollAlwaysAtEnd
    {
        get => _scrollAlwaysAtEnd;
        set
        {
            _scrollAlwaysAtEnd = value;
            // Setting true scrolls at once if there are runs; setting false leaves the scroll
            // position where it is.
            ScrollToEnd();
        }
    }

    public bool AllowEditTag
    {
        get => _allowEditTag;
        set
        {
            _allowEditTag = value;
            foreach (var run in _runControls)
            {
                run.AllowEditTag = value;
            }
        }
    }

    public void SetValue(ref SessionItem value)
    {
        _value = value;
        // The header text is set here as well, so it shows even while the rebuild below is held
        // back by BeginUpdate.
        sessionLabel.Text = value?.SessionName;
        UpdateRunCtrls();
    }

    public override void Refresh()
    {
        // Runs are rebuilt before repainting so the painted state matches the current item.
        UpdateRunCtrls();
        base.Refresh();
        foreach (Control control in runPanel.Controls)
        {
            control.Refresh();
        }
    }

    public void BeginUpdate()
    {
        _isUpdate = true;
        foreach (var run in _runControls)
        {
            run.BeginUpdate();
        }
    }

    public void EndUpdate()
    {
        // The flag is cleared before the rebuild, or UpdateRunCtrls would return at once.
        _isUpdate = false;
        foreach (var run in _runControls)
        {
            run.EndUpdate();
        }
        UpdateRunCtrls();
    }

    /// <summary>
    /// Unhooks and disposes every run and empties the list; Dispose calls it.
    /// </summary>
    public void ReleaseMemory()
    {
        foreach (var run in _runControls)
        {
            run.LapClicked -= RunCtrlLapClicked;
            run.RunClicked -= RunCtrlRunClicked;
            run.EditTag -= RunCtrlEditTag;
            run.Dispose();
        }
        _runControls.Clear();
    }

    /// <summary>
    /// One RunControl per run, in the order of the runs, each starting at the lap index where the
    /// previous one ended.
    /// </summary>
    private void UpdateRunCtrls()
    {
        // No rebuild while updates are held back or before a value is set.
        if (_isUpdate || _value == null)
        {
            return;
        }

        sessionLabel.Text = _value.SessionName;
        // The runs are copied once so removal and layout work on the same list.
        var runs = _value.RunItems.ToList();
        // Controls whose item is no longer among the runs are unhooked, taken off the panel and
        // disposed; ToList takes a snapshot so _runControls can be changed inside the loop.
        foreach (var run in _runControls.Where(c => !runs.Contains(c.Value)).ToList())
        {
            run.LapClicked -= RunCtrlLapClicked;
            run.RunClicked -= RunCtrlRunClicked;
            run.EditTag -= RunCtrlEditTag;
            runPanel.Controls.Remove(run);
            _runControls.Remove(run);
            run.Dispose();
        }

        int left = 0;
        int firstLapIndex = 0;
        for (int i = 0; i < runs.Count; i++)
        {
            var runItem = runs[i];
            // A control already showing this item is reused and given the item again; otherwise a
            // new one is made with the run's index and its first lap index.
            var run = _runControls.FirstOrDefault(c => c.Value == runItem);
            if (run == null)
            {
                // New runs take the current colours, tag setting and theme, and their events are
                // hooked before they join the panel.
                run = new RunControl(ref runItem, i, firstLapIndex)
                {
                    OnColor = OnColor,
                    OffColor = OffColor,
                    AllowEditTag = AllowEditTag,
                };
                run.LapClicked += RunCtrlLapClicked;
                run.RunClicked += RunCtrlRunClicked;
                run.EditTag += RunCtrlEditTag;
                runPanel.Controls.Add(run);
                _runControls.Add(run);
                run.Theme = Theme;
            }
            else
            {
                run.SetValue(ref runItem);
            }

            // In a scrolled AutoScroll panel locations are relative to the visible area, so the
            // scroll offset is subtracted: with widths 100 and 120 and the strip scrolled by 50,
            // the runs go at -50 and 50.
            run.Location = new Point(left - runPanel.HorizontalScroll.Value, 0);
            left += run.Width;
            // Runs of 5 and 7 laps give first lap indexes 0 and 5, and 12 for a third run.
            firstLapIndex += runItem.LapItems.Count;
        }

        // Header plus the first run's height plus a horizontal scroll bar; with no runs, header
        // plus scroll bar only.
        Height = _sessionItemHeight + (_runControls.Count > 0 ? _runControls[0].Height : 0) + SystemInformation.HorizontalScrollBarHeight;
        ScrollToEnd();
    }

    private void ScrollToEnd()
    {
        if (_scrollAlwaysAtEnd && _runControls.Count > 0)
        {
            runPanel.ScrollControlIntoView(_runControls[_runControls.Count - 1]);
        }
    }

    private void RunCtrlLapClicked(object sender, EventArgs e)
    {
        // Only clicks whose sender is a LapItemControl are passed on, with that lap's number and
        // pushed state.
        if (sender is LapItemControl lap)
        {
            LapClicked?.Invoke(this, new LapClickedEventArgs(SessionName, lap.LapNumber, lap.Pushed));
        }
    }

    private void RunCtrlRunClicked(object sender, EventArgsOneParameter<bool> e)
    {
        if (sender is RunControl run)
        {
            // The boolean from the run's event is forwarded as it came.
            RunClicked?.Invoke(this, new RunClickedEventArgs(SessionName, run.Value.RunNumber, e.Arg));
        }
    }

    private void RunCtrlEditTag(object sender, LapClickedEventArgs e)
    {
        // Unlike the other handlers, this passes on the original sender instead of this control,
        // and rebuilds the arguments only to add the session name.
        EditTag?.Invoke(sender, new LapClickedEventArgs(SessionName, e.LapNumber, e.Enabled));
    }

    /// <summary>
    /// Like a run header, a click switches all enabled laps toward the minority state.
    /// </summary>
    private void SessionLabelClick(object sender, EventArgs e)
    {
        // Without a value the lap list is empty and both counts are zero.
        var laps = _value?.RunItems.SelectMany(r => r.LapItems).ToList() ?? [];
        // True only when more laps are unpushed than pushed: 3 unpushed and 2 pushed give true, 2
        // and 2 give false, and so does a session with no lap.
        bool newState = laps.Count(l => !l.Pushed) > laps.Count(l => l.Pushed);
        SessionClicked?.Invoke(this, new SessionClickedEventArgs(SessionName, newState));
    }

    protected override void Dispose(bool disposing)
    {
        // Runs are released before the designer components.
        if (disposing)
        {
            ReleaseMemory();
            components?.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// runPanel is added before sessionLabel because docking is laid out from the last-added
    /// control back, so the label takes the top strip first and the panel fills the rest.
    /// </summary>
    private void InitializeComponent()
    {
        sessionLabel = new Label();
        runPanel = new Panel();
        SuspendLayout();

        sessionLabel.Dock = DockStyle.Top;
        sessionLabel.Name = "sessionLabel";
        sessionLabel.TextAlign = ContentAlignment.MiddleLeft;
        sessionLabel.Click += SessionLabelClick;

        runPanel.AutoScroll = true;
        runPanel.Dock = DockStyle.Fill;
        runPanel.Name = "runPanel";

        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(runPanel);
        Controls.Add(sessionLabel);
        Name = "SessionControl";
        Size = new Size(450, 86);
        ResumeLayout(false);
    }
}
