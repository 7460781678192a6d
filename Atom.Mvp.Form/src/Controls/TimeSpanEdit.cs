/*
 * User control that frames a TimeSpanBoxEx inside a DevExpress PanelControl and forwards Value,
 * ReadOnly, AllowNullValue, Mask and BackColor to it. The inner box is kept inset 3 pixels on each
 * side on every resize, and every TextChanged of the box is raised again as ValueChanged with this
 * control as the sender. InitializeComponent must run before anything else in the constructor
 * because it creates both child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Atom.Mvp.Form.Controls;

public class TimeSpanEdit : XtraUserControl
{
    private EventHandler _valueChanged;
    private IContainer _components;
    private TimeSpanBoxEx _textBox;
    private PanelControl _panelBackground;

    public TimeSpanEdit()
    {
        InitializeComponent();
        // Overrides the designer's 5,5 position and 80x14 size; at the designer size of 100x22 the
        // box becomes 94x16 at 3,3.
        UpdateLayout();
        // The panel shows around the borderless box, so matching colors make the frame and the box
        // look like one field.
        _panelBackground.BackColor = _textBox.BackColor;
        // Subscribed after InitializeComponent, so the designer's initial Value assignment raises
        // no ValueChanged.
        _textBox.TextChanged += UpdateLayout;
    }

    #region Events

    /// <summary>
    /// The event that occurs when the control is changed successfully
    /// </summary>
    public event EventHandler ValueChanged
    {
        add
        {
            EventHandler eventHandler;
            EventHandler eventHandler2 = _valueChanged;

            // Lock-free subscription: the combine is retried until CompareExchange confirms no
            // other thread changed the delegate meanwhile.
            do
            {
                eventHandler = eventHandler2;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _valueChanged, value2, eventHandler);
            }
            while (eventHandler2 != eventHandler);
        }
        remove
        {
            EventHandler eventHandler;
            EventHandler eventHandler2 = _valueChanged;

            do
            {
                eventHandler = eventHandler2;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                eventHandler2 = System.Threading.Interlocked.CompareExchange(ref _valueChanged, value2, eventHandler);
            }
            while (eventHandler2 != eventHandler);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public TimeSpan? Value
    {
        get { return _textBox.Value; }
        set { _textBox.Value = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="T:System.Windows.Forms.TextBoxBase" /> can be modified by the user.
    /// </summary>
    public bool ReadOnly
    {
        get { return _textBox.ReadOnly; }
        set { _textBox.ReadOnly = value; }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether this instance can be empty.
    /// </summary>
    public bool AllowNullValue
    {
        get { return _textBox.AllowNullValue; }
        set { _textBox.AllowNullValue = value; }
    }

    /// <summary>
    /// Gets or sets the input mask to use at run time.
    /// </summary>
    public string Mask
    {
        get { return _textBox.Mask; }
        set { _textBox.Mask = value; }
    }

    /// <summary>
    /// Gets or sets the background color of the border.
    /// </summary>
    public override Color BackColor
    {
        get { return _textBox.BackColor; }
        // Only the panel and box colors change; base.BackColor is not set, and the getter reads
        // the box.
        set
        {
            _panelBackground.BackColor = value;
            _textBox.BackColor = value;
        }
    }

    #endregion

    #region Layou

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged" /> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        UpdateLayout();
    }

    private void UpdateLayout()
    {
        this._textBox.SuspendLayout();
        this._textBox.Size = new Size(Width - 6, Height - 6);
        this._textBox.Location = new Point(3, 3);
        this._textBox.ResumeLayout();
    }

    /// <summary>
    /// Despite its name, this only raises ValueChanged; it runs on every text change of the box,
    /// not only on complete values.
    /// </summary>
    private void UpdateLayout(object sender, EventArgs e)
    {
        _valueChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Component Designer Genetated code

    /// <summary>
    /// Sets Value to zero with AllowNullValue false, so a new control shows the mask's zero text
    /// instead of an empty box.
    /// </summary>
    private void InitializeComponent()
    {
        this._textBox = new TimeSpanBoxEx();
        this._panelBackground = new DevExpress.XtraEditors.PanelControl();
        ((System.ComponentModel.ISupportInitialize)(this._panelBackground)).BeginInit();
        this._panelBackground.SuspendLayout();
        this.SuspendLayout();
        // 
        // textBox
        // 
        this._textBox.AllowNullValue = false;
        this._textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this._textBox.Location = new System.Drawing.Point(5, 5);
        this._textBox.Mask = "000:00:00";
        this._textBox.Name = "_textBox";
        this._textBox.Size = new System.Drawing.Size(80, 14);
        this._textBox.TabIndex = 0;
        this._textBox.Text = (string)null;
        this._textBox.Value = System.TimeSpan.Parse("0.00:00:00");
        // 
        // _panel
        // 
        this._panelBackground.Controls.Add(this._textBox);
        this._panelBackground.Dock = System.Windows.Forms.DockStyle.Fill;
        this._panelBackground.Location = new System.Drawing.Point(0, 0);
        this._panelBackground.Name = "_panel";
        this._panelBackground.Size = new System.Drawing.Size(100, 22);
        this._panelBackground.TabIndex = 1;
        // 
        // TimeSpanEdit
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this._panelBackground);
        this.Name = "_controlPanel";
        this.Size = new System.Drawing.Size(100, 22);
        ((System.ComponentModel.ISupportInitialize)(this._panelBackground)).EndInit();
        this._panelBackground.ResumeLayout(false);
        this._panelBackground.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion
}
