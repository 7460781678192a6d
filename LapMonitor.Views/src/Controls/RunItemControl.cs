/*
 * Header strip for a run that draws the run number centred on a flat background and flips the
 * run's active flag on each click. It keeps the RunItem it is given, so RunNumber and IsActive
 * read and write that object directly. With no item set, they read 0 and false, and their setters
 * do nothing.
 */
using System;
using System.Drawing;
using Atom.Mvp.Form.Controls;
using Atom.Mvp.Form.Themes;

namespace LapMonitor.Views.Controls;

internal class RunItemControl : AtomCustomControl
{
    private const int CornerSize = 0;
    private const int BorderSize = 0;
    private RunItem _value;

    public RunItemControl() => Click += RunItemControl_Click;

    public RunItemControl(RunItem value)
        : this()
    {
        SetValue(value);
    }

    public event EventHandler IsActiveChanged;

    public int RunNumber
    {
        get
        {
            if (_value != null)
            {
                return _value.RunNumber;
            }

            return 0;
        }
        set
        {
            if (_value == null ||
                _value.RunNumber == value)
            {
                return;
            }

            _value.RunNumber = value;
            // A changed number sets the inherited redraw flag so the background is drawn again.
            _isRedrawBackground = true;
        }
    }

    public bool IsActive
    {
        get => _value != null && _value.IsActive;
        set
        {
            if (_value == null ||
                value == _value.IsActive)
            {
                return;
            }

            _value.IsActive = value;
            // Raised only on a real change, so setting the same value twice fires once.
            if (IsActiveChanged != null)
            {
                IsActiveChanged(this, EventArgs.Empty);
            }
        }
    }

    public void SetValue(RunItem value) => _value = value;

    protected override void Dispose(bool disposing)
    {
        // Detaches the handler the constructor attached before the base disposal.
        Click -= RunItemControl_Click;
        base.Dispose(disposing);
    }

    protected override void DrawBackground(Graphics gfx)
    {
        Rectangle rectangle = new(0, 0, Size.Width, Size.Height);
        Draw3DRectangle(gfx, rectangle, BackColor, CornerSize, BorderSize, false);
    }

    protected override void DrawForeground(Graphics gfx)
    {
        var paintRec = new RectangleF(0, 0, Width, Height);
        Brush foreBrush = new SolidBrush(ForeColor);
        StringFormat strFormat = new(StringFormatFlags.LineLimit)
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        gfx.DrawString(RunNumber.ToString(), Font, foreBrush, paintRec, strFormat);
    }

    private void RunItemControl_Click(object sender, EventArgs e)
    {
        IsActive = !IsActive;
    }
}
