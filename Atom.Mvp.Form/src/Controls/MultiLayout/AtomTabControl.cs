/*
 * A tab header that wraps an AtomButton for display and a hidden TextEdit for renaming, and turns
 * user actions into events for the owner. A left press followed by more than 10 pixels of
 * horizontal movement asks for drag-and-drop; a press and release without that movement selects
 * the tab. The Rename menu item shows the editor, and Enter, Tab or losing focus commits the new
 * name back to the button. The other context menu items raise remove, duplicate, hide and colour
 * events. Read-only tabs get no menu, and shared tabs cannot be removed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atom.Core.EventArguments;
using Atom.Core.Helpers;
using Atom.Mvp.Form.Themes;
using DevExpress.XtraEditors;

namespace Atom.Mvp.Form.Controls.MultiLayout;

public class AtomTabControl : XtraUserControl
{
    /// <summary>
    /// True while the rename editor is shown, so that leaving the whole control can still commit
    /// the pending name.
    /// </summary>
    private bool _bEditing;
    private bool _bMouseDown;
    private bool _bMovedStarted;
    /// <summary>
    /// X coordinate of the left press, compared against later moves to tell a drag from a click.
    /// </summary>
    private int _iFirstPos;
    private bool _bReadOnly;
    private bool _bShared;
    private ThemeStyle _themeStyle;
    /// <summary>
    /// Button colour read just after a theme is applied; the Default menu item restores it.
    /// </summary>
    private Color _colBackColor;
    private AtomButton atomButton1;
    private TextEdit textEdit1;
    private IContainer components;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem renameToolStripMenuItem;
    private ToolStripMenuItem removeToolStripMenuItem;
    private ToolStripMenuItem duplicateLayoutToolStripMenuItem;
    private ToolStripMenuItem hideTabToolStripMenuItem;
    private ToolStripMenuItem colorToolStripMenuItem;
    private ToolStripMenuItem backgroundToolStripMenuItem;
    private ToolStripMenuItem foregroundToolStripMenuItem;
    private ToolStripMenuItem defaultToolStripMenuItem;
    public event EventHandler OnRemoveTabClick;
    public event EventHandler<EventArgsTwoParameters<Guid, string>> OnTabRenamed;
    public event EventHandler OnButtonSelect;
    public event EventHandler OnDuplicateLayoutAsked;
    public event EventHandler OnDoDragDropAsked;
    public event EventHandler OnHideTab;
    public event EventHandler OnColorChanged;
    public override string Text
    {
        get => atomButton1.Text;
        // Writes both the button and the editor, so the rename box opens with the current name.
        set
        {
            atomButton1.Text = value;
            textEdit1.Text = value;
        }
    }

    public bool Selected
    {
        get => atomButton1.Pushed;
        set => atomButton1.Pushed = value;
    }

    public bool IsReadOnly
    {
        get => _bReadOnly;
        set
        {
            _bReadOnly = value;
            // The Opening handler also cancels the menu when read-only; disabling the strip adds a
            // second guard.
            contextMenuStrip1.Enabled = !value;
        }
    }

    public bool IsShared
    {
        get => _bShared;
        set
        {
            _bShared = value;
            if (value)
            {
                atomButton1.ImageAlign = ContentAlignment.MiddleLeft;
                atomButton1.BackgroundImage =
                    SvgFactory.GetImage(Internal.Tools.Images.IMG_SHARED, new Size(16, 16), this);
            }
            else
            {
                atomButton1.BackgroundImage = null;
            }
        }
    }

    public ThemeStyle Theme
    {
        get => _themeStyle;
        set
        {
            _themeStyle = value;
            atomButton1.Theme = value;
            // Read after the button's theme is set, so this captures the theme's colour rather
            // than a custom one.
            _colBackColor = atomButton1.ButtonColor;
        }
    }

    /// <summary>
    /// Maps to the button's fill colour, not the UserControl's own background.
    /// </summary>
    public override Color BackColor
    {
        get => atomButton1.ButtonColor;
        set => atomButton1.ButtonColor = value;
    }

    public AtomTabControl()
    {
        InitializeComponent();
        atomButton1.AutoSize = true;
        Selected = false;
    }

    /// <summary>
    /// Runs from the Rename menu item. While BackColor is still SystemColors.Control, the button's
    /// initial colour, the editor takes the theme's background instead. For example, WinUi with no
    /// custom colour gives ColorVS2015Light.Light.
    /// </summary>
    private void textEdit1_DoubleClick(object sender, EventArgs e)
    {
        _bEditing = true;
        textEdit1.Visible = true;
        textEdit1.SelectAll();
        textEdit1.Focus();
        //sets colours
        switch (Theme)
        {
            case ThemeStyle.WinUi:
            case ThemeStyle.WinUi_Base:
                textEdit1.BackColor = BackColor != SystemColors.Control ? BackColor : ColorVS2015Light.Light;
                break;
            case ThemeStyle.DarkUi:
            case ThemeStyle.DarkUi_Base:
                textEdit1.BackColor = BackColor != SystemColors.Control ? BackColor : ColorVS2015Dark.Dark;
                break;
            default:
                textEdit1.BackColor = BackColor != SystemColors.Control ? BackColor : ThemeHelper.CurrentThemeBackColor;
                break;
        }

        // Color.Empty means no custom foreground, so the editor keeps its own text colour.
        if (ForeColor != Color.Empty)
        {
            textEdit1.ForeColor = ForeColor;
        }
    }

    /// <summary>
    /// Leave and LostFocus both come here and send a synthetic Enter, so leaving commits the name
    /// exactly as pressing Enter does.
    /// </summary>
    private void textEdit1_Leave(object sender, EventArgs e)
    {
        AtomTabControl_Key(sender, new KeyEventArgs(Keys.Enter));
    }

    private void AtomTabControl_Leave(object sender, EventArgs e)
    {
        if (_bEditing)
        {
            textEdit1_Leave(sender, e);
        }
    }

    /// <summary>
    /// Only Enter and Tab act. Empty text keeps the old name but still closes the editor.
    /// OnTabRenamed fires only when Tag holds a Guid, and it carries the new button text.
    /// </summary>
    private void AtomTabControl_Key(object sender, KeyEventArgs e)
    {
        if (e.KeyCode is Keys.Enter or Keys.Tab)
        {
            if (!string.IsNullOrEmpty(textEdit1.Text))
            {
                atomButton1.Text = textEdit1.Text;
                if (OnTabRenamed!=null && Tag is Guid)
                {
                    OnTabRenamed(this, new EventArgsTwoParameters<Guid, string>((Guid)Tag, Text));
                }
            }
            textEdit1.Visible = false;
            _bEditing = false;
        }
    }

    /// <summary>
    /// The Remove menu item is wired to this handler.
    /// </summary>
    private void atomButton1_ButtonClicked(object sender, System.EventArgs e)
    {
        if (OnRemoveTabClick!=null)
        {
            OnRemoveTabClick.Invoke(this, e);
        }
    }

    private void AtomTabControl_Click(object sender, System.EventArgs e)
    {
        if (_bMovedStarted == false)
        {
            if (OnButtonSelect!= null)
            {
                OnButtonSelect.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    private void duplicateLayoutToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        if (OnDuplicateLayoutAsked != null)
        {
            OnDuplicateLayoutAsked.Invoke(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only the left button starts click or drag tracking.
    /// </summary>
    private void atomButton1_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            _iFirstPos = e.X;
            _bMouseDown = true;
        }
    }

    private void atomButton1_MouseMove(object sender, MouseEventArgs e)
    {
        // Example: a press at X=20 and a move to X=31 gives a difference of 11, which is above 10,
        // so a drag is requested. Clearing _bMouseDown means the later MouseUp does not also
        // select the tab.
        if (_bMouseDown && Math.Abs(_iFirstPos - e.X) > 10)
        {
            _bMouseDown = false;
            if (OnDoDragDropAsked != null)
            {
                OnDoDragDropAsked.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    private void atomButton1_MouseUp(object sender, MouseEventArgs e)
    {
        // Still set only if no drag was started since the press, so the release counts as a click.
        if (_bMouseDown)
        {
            _bMouseDown = false;
            AtomTabControl_Click(sender, System.EventArgs.Empty);
        }
    }

    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
        if (_bReadOnly)
        {
            e.Cancel = true;
        }
        // Shared tabs keep the menu but cannot be removed.
        removeToolStripMenuItem.Enabled = _bShared == false;
    }

    private void hideTabToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        if (OnHideTab != null)
        {
            OnHideTab.Invoke(this, System.EventArgs.Empty);
        }
    }

    private void backgroundToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        // The dialog opens preset to the current button colour. OnColorChanged is raised after the
        // colour is applied, so handlers read the new value.
        ColorDialog colorDialog = new ColorDialog();
        colorDialog.Color = BackColor;
        using(colorDialog)
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                BackColor = colorDialog.Color;
                this.Refresh();
                if (OnColorChanged != null)
                {
                    OnColorChanged.Invoke(this, System.EventArgs.Empty);
                }
            }
    }

    private void foregroundToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        var colorDialog = new ColorDialog
                {
                    Color = ForeColor
                };
        using (colorDialog)
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                // This ForeColor is also the text colour the rename editor takes.
                ForeColor = colorDialog.Color;
                if (OnColorChanged != null)
                {
                    OnColorChanged.Invoke(this, System.EventArgs.Empty);
                }
            }
    }

    private void defaultToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        // OnColorChanged is raised while BackColor is still set to Color.Empty. The theme colour
        // is restored only afterwards.
        BackColor = Color.Empty;
        ForeColor = Color.Empty;
        if (OnColorChanged != null)
        {
            OnColorChanged.Invoke(this, System.EventArgs.Empty);
        }
        atomButton1.ButtonColor = _colBackColor;
        atomButton1.Refresh();
    }

    protected override void Dispose(bool disposing)
    {
        // components owns the context menu strip.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// textEdit1 is added before atomButton1, which puts it in front in the z-order. When it is
    /// made visible, it covers the button.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        contextMenuStrip1 = new ContextMenuStrip(components);
        renameToolStripMenuItem = new ToolStripMenuItem();
        removeToolStripMenuItem = new ToolStripMenuItem();
        duplicateLayoutToolStripMenuItem = new ToolStripMenuItem();
        hideTabToolStripMenuItem = new ToolStripMenuItem();
        colorToolStripMenuItem = new ToolStripMenuItem();
        backgroundToolStripMenuItem = new ToolStripMenuItem();
        foregroundToolStripMenuItem = new ToolStripMenuItem();
        defaultToolStripMenuItem = new ToolStripMenuItem();
        textEdit1 = new TextEdit();
        atomButton1 = new AtomButton();
        contextMenuStrip1.SuspendLayout();
        ((ISupportInitialize)textEdit1.Properties).BeginInit();
        SuspendLayout();
        //
        // contextMenuStrip1
        //
        contextMenuStrip1.Items.AddRange(new ToolStripItem[]
        {
            renameToolStripMenuItem,
            removeToolStripMenuItem,
            duplicateLayoutToolStripMenuItem,
            hideTabToolStripMenuItem,
            colorToolStripMenuItem
        });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(125, 114);
        contextMenuStrip1.Opening += contextMenuStrip1_Opening;
        //
        // renameToolStripMenuItem
        //
        renameToolStripMenuItem.Name = "renameToolStripMenuItem";
        renameToolStripMenuItem.Size = new Size(124, 22);
        renameToolStripMenuItem.Text = "Rename";
        renameToolStripMenuItem.Click += textEdit1_DoubleClick;
        //
        // removeToolStripMenuItem
        //
        removeToolStripMenuItem.Name = "removeToolStripMenuItem";
        removeToolStripMenuItem.Size = new Size(124, 22);
        removeToolStripMenuItem.Text = "Remove";
        removeToolStripMenuItem.Click += atomButton1_ButtonClicked;
        //
        // duplicateLayoutToolStripMenuItem
        //
        duplicateLayoutToolStripMenuItem.Name = "duplicateLayoutToolStripMenuItem";
        duplicateLayoutToolStripMenuItem.Size = new Size(124, 22);
        duplicateLayoutToolStripMenuItem.Text = "Duplicate";
        duplicateLayoutToolStripMenuItem.Click += duplicateLayoutToolStripMenuItem_Click;
        //
        // hideTabToolStripMenuItem
        //
        hideTabToolStripMenuItem.Name = "hideTabToolStripMenuItem";
        hideTabToolStripMenuItem.Size = new Size(124, 22);
        hideTabToolStripMenuItem.Text = "Hide";
        hideTabToolStripMenuItem.Click += hideTabToolStripMenuItem_Click;
        //
        // colorToolStripMenuItem
        //
        colorToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
        {
            backgroundToolStripMenuItem,
            foregroundToolStripMenuItem,
            defaultToolStripMenuItem
        });
        colorToolStripMenuItem.Name = "colorToolStripMenuItem";
        colorToolStripMenuItem.Size = new Size(124, 22);
        colorToolStripMenuItem.Text = "Color";
        //
        // backgroundToolStripMenuItem
        //
        backgroundToolStripMenuItem.Name = "backgroundToolStripMenuItem";
        backgroundToolStripMenuItem.Size = new Size(138, 22);
        backgroundToolStripMenuItem.Text = "Background";
        backgroundToolStripMenuItem.Click += backgroundToolStripMenuItem_Click;
        //
        // foregroundToolStripMenuItem
        //
        foregroundToolStripMenuItem.Name = "foregroundToolStripMenuItem";
        foregroundToolStripMenuItem.Size = new Size(138, 22);
        foregroundToolStripMenuItem.Text = "Foreground";
        foregroundToolStripMenuItem.Click += foregroundToolStripMenuItem_Click;
        //
        // defaultToolStripMenuItem
        //
        defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
        defaultToolStripMenuItem.Size = new Size(138, 22);
        defaultToolStripMenuItem.Text = "Default";
        defaultToolStripMenuItem.Click += defaultToolStripMenuItem_Click;
        //
        // textEdit1
        //
        textEdit1.Dock = DockStyle.Fill;
        textEdit1.EditValue = "";
        textEdit1.Location = new Point(0, 0);
        textEdit1.Name = "textEdit1";
        textEdit1.Size = new Size(44, 20);
        textEdit1.TabIndex = 1;
        textEdit1.Visible = false;
        textEdit1.KeyDown += AtomTabControl_Key;
        textEdit1.Leave += textEdit1_Leave;
        textEdit1.LostFocus += textEdit1_Leave;
        //
        // atomButton1
        //
        atomButton1.Animated = true;
        atomButton1.BackColor = Color.Transparent;
        atomButton1.BorderSize = 0;
        atomButton1.ButtonColor = SystemColors.Control;
        atomButton1.ButtonType = AtomButtonType.Standard;
        atomButton1.ContextMenuStrip = contextMenuStrip1;
        atomButton1.CornerSize = 3;
        atomButton1.HighLight = false;
        atomButton1.ImageAlign = ContentAlignment.MiddleCenter;
        atomButton1.IsCrossed = false;
        atomButton1.Location = new Point(0, 0);
        atomButton1.Margin = new Padding(0);
        atomButton1.Name = "atomButton1";
        atomButton1.Pushed = false;
        atomButton1.Size = new Size(44, 23);
        atomButton1.TabIndex = 0;
        atomButton1.Text = "";
        atomButton1.TextAlign = ContentAlignment.MiddleCenter;
        atomButton1.Theme = default(ThemeStyle);
        atomButton1.MouseDown += atomButton1_MouseDown;
        atomButton1.MouseMove += atomButton1_MouseMove;
        atomButton1.MouseUp += atomButton1_MouseUp;
        //
        // AtomTabControl
        //
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Controls.Add(textEdit1);
        Controls.Add(atomButton1);
        Name = "AtomTabControl";
        Size = new Size(44, 23);
        Leave += AtomTabControl_Leave;
        contextMenuStrip1.ResumeLayout(false);
        ((ISupportInitialize)textEdit1.Properties).EndInit();
        ResumeLayout(false);
    }
}
