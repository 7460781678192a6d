using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Atom.Core;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;

namespace Atom.Mvp.Form;

/// <summary>
/// Base form for modal views: it docks a fixed-height strip of buttons at the bottom and turns each
/// button click into a public event that derived views or presenters can subscribe to.
/// </summary>
public abstract class ModalViewWithButtons<T> : ViewWin<T> where T : IPresenter
{
    /// <summary>
    /// Private backing delegates for the public events; the click handlers raise them with the form
    /// as sender, not the button.
    /// </summary>
    event EventHandler<EventArgs>? ButtonResetClickedEvent;
    event EventHandler<EventArgs>? ButtonOkClickedEvent;
    event EventHandler<EventArgs>? ButtonApplyClickedEvent;
    event EventHandler<EventArgs>? ButtonCancelClickedEvent;
    private IContainer components = null!;
    private TablePanel tablePanel;
    private StackPanel stackPanel;
    private SimpleButton buttonReset;
    private SimpleButton stackButtonCancel;
    private SimpleButton stackButtonApply;
    private SimpleButton stackButtonOk;

    public ModalViewWithButtons()
    {
        // Builds the button strip; Reset, Apply and Cancel start hidden and only Ok is visible
        // until a text property is set.
        InitializeComponent();
    }

    public event EventHandler<EventArgs> ButtonResetClicked
    {
        add { ButtonResetClickedEvent += value; }
        remove { ButtonResetClickedEvent -= value; }
    }

    public event EventHandler<EventArgs> ButtonOkClicked
    {
        add { ButtonOkClickedEvent += value; }
        remove { ButtonOkClickedEvent -= value; }
    }

    public event EventHandler<EventArgs> ButtonApplyClicked
    {
        add { ButtonApplyClickedEvent += value; }
        remove { ButtonApplyClickedEvent -= value; }
    }

    public event EventHandler<EventArgs> ButtonCancelClicked
    {
        add { ButtonCancelClickedEvent += value; }
        remove { ButtonCancelClickedEvent -= value; }
    }

    public string ButtonResetText
    {
        get => buttonReset.Text;
        set
        {
            // A null or empty text hides Reset instead of clearing its label, so assigning ""
            // removes the button; the old text stays and is still returned by the getter.
            if (EnumerableTools.IsNullOrEmpty<char>(value))
            {
                buttonReset.Visible = false;
            }
            else
            {
                buttonReset.Visible = true;
                buttonReset.Text = value;
            }
        }
    }

    public string ButtonOkText
    {
        get => stackButtonOk.Text;
        set
        {
            // Ok never hides: a null or empty value is ignored and the previous label stays.
            if (!EnumerableTools.IsNullOrEmpty<char>(value))
            {
                stackButtonOk.Text = value;
            }
        }
    }

    public string ButtonApplyText
    {
        get => stackButtonApply.Text;
        set
        {
            if (EnumerableTools.IsNullOrEmpty<char>(value))
            {
                stackButtonApply.Visible = false;
            }
            else
            {
                stackButtonApply.Visible = true;
                stackButtonApply.Text = value;
            }
        }
    }

    public string ButtonCancelText
    {
        get => stackButtonCancel.Text;
        set
        {
            if (EnumerableTools.IsNullOrEmpty<char>(value))
            {
                stackButtonCancel.Visible = false;
            }
            else
            {
                stackButtonCancel.Visible = true;
                stackButtonCancel.Text = value;
            }
        }
    }

    /// <summary>
    /// Enabled is separate from visibility, so a hidden button keeps whatever enabled state was
    /// last set.
    /// </summary>
    public bool ButtonResetEnabled
    {
        get => buttonReset.Enabled;
        set => buttonReset.Enabled = value;
    }

    public bool ButtonOkEnabled
    {
        get => stackButtonOk.Enabled;
        set => stackButtonOk.Enabled = value;
    }

    public bool ButtonApplyEnabled
    {
        get => stackButtonApply.Enabled;
        set => stackButtonApply.Enabled = value;
    }

    public bool ButtonCancelEnabled
    {
        get => stackButtonCancel.Enabled;
        set => stackButtonCancel.Enabled = value;
    }

    private void ButtonResetClick(object sender, EventArgs e)
    {
        // The null-conditional invoke makes a click with no subscribers do nothing.
        ButtonResetClickedEvent?.Invoke(this, e);
    }

    private void ButtonOkClick(object sender, EventArgs e)
    {
        ButtonOkClickedEvent?.Invoke(this, e);
    }

    private void ButtonApplyClick(object sender, EventArgs e)
    {
        ButtonApplyClickedEvent?.Invoke(this, e);
    }

    private void ButtonCancelClick(object sender, EventArgs e)
    {
        ButtonCancelClickedEvent?.Invoke(this, e);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The designer code never assigns components, so the null check avoids a failure when
            // disposing.
            components?.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Column 0 is 81 pixels wide for Reset (75 wide plus a 3 left offset), and column 1 fills the
    /// rest with a right-to-left stack. Cancel is added first, so it sits rightmost, then Apply,
    /// then Ok. Both panels are clamped to 35 pixels high.
    /// </summary>
    private void InitializeComponent()
    {
        this.tablePanel = new DevExpress.Utils.Layout.TablePanel();
        this.buttonReset = new DevExpress.XtraEditors.SimpleButton();
        this.stackPanel = new DevExpress.Utils.Layout.StackPanel();
        this.stackButtonCancel = new DevExpress.XtraEditors.SimpleButton();
        this.stackButtonApply = new DevExpress.XtraEditors.SimpleButton();
        this.stackButtonOk = new DevExpress.XtraEditors.SimpleButton();
        ((System.ComponentModel.ISupportInitialize)(this.tablePanel)).BeginInit();
        this.tablePanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.stackPanel)).BeginInit();
        this.stackPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // tablePanel
        // 
        this.tablePanel.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 81F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 1F)});
        this.tablePanel.Controls.Add(this.buttonReset);
        this.tablePanel.Controls.Add(this.stackPanel);
        this.tablePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.tablePanel.Location = new System.Drawing.Point(0, 123);
        this.tablePanel.MaximumSize = new System.Drawing.Size(0, 35);
        this.tablePanel.MinimumSize = new System.Drawing.Size(0, 35);
        this.tablePanel.Margin = new System.Windows.Forms.Padding(0);
        this.tablePanel.Padding = new System.Windows.Forms.Padding(0);
        this.tablePanel.Name = "tablePanel";
        this.tablePanel.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 29F)});
        this.tablePanel.Size = new System.Drawing.Size(394, 35);
        this.tablePanel.TabIndex = 1;
        // 
        // buttonReset
        // 
        this.tablePanel.SetColumn(this.buttonReset, 0);
        this.buttonReset.Location = new System.Drawing.Point(3, 6);
        this.buttonReset.MaximumSize = new System.Drawing.Size(75, 23);
        this.buttonReset.MinimumSize = new System.Drawing.Size(75, 23);
        this.buttonReset.Name = "buttonReset";
        this.tablePanel.SetRow(this.buttonReset, 0);
        this.buttonReset.Size = new System.Drawing.Size(75, 23);
        this.buttonReset.TabIndex = 1;
        this.buttonReset.Text = "Reset";
        this.buttonReset.Visible = false;
        this.buttonReset.Click += new System.EventHandler(this.ButtonResetClick);
        // 
        // stackPanel
        // 
        this.tablePanel.SetColumn(this.stackPanel, 1);
        this.stackPanel.Controls.Add(this.stackButtonCancel);
        this.stackPanel.Controls.Add(this.stackButtonApply);
        this.stackPanel.Controls.Add(this.stackButtonOk);
        this.stackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.stackPanel.LayoutDirection = DevExpress.Utils.Layout.StackPanelLayoutDirection.RightToLeft;
        this.stackPanel.Location = new System.Drawing.Point(81, 0);
        this.stackPanel.Margin = new System.Windows.Forms.Padding(0);
        this.stackPanel.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.stackPanel.MaximumSize = new System.Drawing.Size(0, 35);
        this.stackPanel.MinimumSize = new System.Drawing.Size(0, 35);
        this.stackPanel.Name = "stackPanel";
        this.tablePanel.SetRow(this.stackPanel, 0);
        this.stackPanel.Size = new System.Drawing.Size(313, 35);
        this.stackPanel.TabIndex = 0;
        // 
        // stackButtonCancel
        // 
        this.stackButtonCancel.Location = new System.Drawing.Point(235, 6);
        this.stackButtonCancel.MaximumSize = new System.Drawing.Size(75, 23);
        this.stackButtonCancel.MinimumSize = new System.Drawing.Size(75, 23);
        this.stackButtonCancel.Margin = new System.Windows.Forms.Padding(3);
        this.stackButtonCancel.Name = "stackButtonCancel";
        this.stackButtonCancel.Size = new System.Drawing.Size(75, 23);
        this.stackButtonCancel.TabIndex = 0;
        this.stackButtonCancel.Text = "Cancel";
        this.stackButtonCancel.Visible = false;
        this.stackButtonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
        // 
        // stackButtonApply
        // 
        this.stackButtonApply.Location = new System.Drawing.Point(154, 6);
        this.stackButtonApply.MaximumSize = new System.Drawing.Size(75, 23);
        this.stackButtonApply.MinimumSize = new System.Drawing.Size(75, 23);
        this.stackButtonApply.Margin = new System.Windows.Forms.Padding(3);
        this.stackButtonApply.Name = "stackButtonApply";
        this.stackButtonApply.Size = new System.Drawing.Size(75, 23);
        this.stackButtonApply.TabIndex = 1;
        this.stackButtonApply.Text = "Apply";
        this.stackButtonApply.Visible = false;
        this.stackButtonApply.Click += new System.EventHandler(this.ButtonApplyClick);
        // 
        // stackButtonOk
        // 
        this.stackButtonOk.Location = new System.Drawing.Point(73, 6);
        this.stackButtonOk.MaximumSize = new System.Drawing.Size(75, 23);
        this.stackButtonOk.MinimumSize = new System.Drawing.Size(75, 23);
        this.stackButtonOk.Margin = new System.Windows.Forms.Padding(3);
        this.stackButtonOk.Name = "stackButtonOk";
        this.stackButtonOk.Size = new System.Drawing.Size(75, 23);
        this.stackButtonOk.TabIndex = 2;
        this.stackButtonOk.Text = "Ok";
        this.stackButtonOk.Click += new System.EventHandler(this.ButtonOkClick);
        // 
        // ModalViewWithButtons
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(394, 158);
        this.Controls.Add(this.tablePanel);
        this.Name = "ModalViewWithButtons";
        this.Text = "ModalViewWithButtons";
        ((System.ComponentModel.ISupportInitialize)(this.tablePanel)).EndInit();
        this.tablePanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.stackPanel)).EndInit();
        this.stackPanel.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    
    #endregion
}
