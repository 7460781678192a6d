/*
 * A modal text-entry dialog that shows an optional prompt above a single-line editor. Every
 * keystroke in the editor first passes through the Cc checker. Enter and the OK button both run
 * CheckExit, which either closes the dialog with OK or shows ErrorMsg on the editor and keeps the
 * dialog open. Escape closes the dialog with Cancel. ValidationFunc and ErrorMsg should be set
 * before the dialog is shown, because they are read only when the entry is checked.
 */
using Atom.Core;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form;

public class InputBox : PopupWithButtons
{
    public delegate bool CharChecker(char c);
    /// <summary>
    /// Called for every typed character; returning false drops it. The default accepts all
    /// characters.
    /// </summary>
    public CharChecker Cc;

    /// <summary>
    /// Set through ValidationFunc and read only by IsValid. It receives InputText, which can be
    /// null.
    /// </summary>
    private Func<string, bool>? _valid;

    /// <summary>
    /// Set through ErrorMsg. It is copied to the editor's ErrorText when validation fails, and the
    /// next accepted keystroke clears it again.
    /// </summary>
    private string? _error;

    private System.ComponentModel.IContainer? components = null;
    private LabelControl promptLabel;
    private TextEdit inputText;
    private LayoutControl layoutControl;
    private LayoutControlGroup layoutRoot;
    private LayoutControlItem LabelItem;
    private LayoutControlItem inputItem;
    
    public InputBox()
    {
        InitializeComponent();
        Cc = CheckAllChars;
        
        ButtonOkText = "OK";
        ButtonCancelText = "取消";

        // The OK button runs the same validation as pressing Enter.
        ButtonOkClicked += Cancel_Click;
        Shown += MInput_Shown;
    }
    
    /// <summary>
    /// Chains to the default constructor, so the handlers and button texts are in place before
    /// OptionText is assigned.
    /// </summary>
    public InputBox(string checkOptionLabel) : this()
    {
        OptionText = checkOptionLabel;
    }

    public string? InputText
    {
        // Returns null when the editor holds no value.
        get => inputText.EditValue?.ToString()!;
        set => inputText.EditValue = value;
    }

    public string? PromptText
    {
        get=>promptLabel.Text;
        set
        {
            promptLabel.Text = value;
            var show = !EnumerableTools.IsNullOrEmpty(value);
            promptLabel.Visible=show;
            // Hiding the layout item as well keeps an empty prompt from leaving a blank row.
            LabelItem.Visibility = show ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        }
    }

    public Func<string?, bool>? ValidationFunc
    {
        get => _valid;
        set => _valid = value;
    }

    public string? ErrorMsg
    {
        get => _error;
        set => _error = value;
    }

    private void MInput_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Enter does not close the dialog by itself; the return also keeps it out of the
            // Escape branch.
            CheckExit();
            return;
        }

        if (e.KeyCode == Keys.Escape)
        {
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.Cancel;
        }
    }

    private void InputTextOnKeyPress(object? sender, KeyPressEventArgs e)
    {
        if (!Cc(e.KeyChar))
        {
            // Marking the event handled stops the editor from inserting the character. For
            // example, a checker that accepts only digits drops a typed 'a'.
            e.Handled = true;
            return;
        }

        // An accepted keystroke clears an error shown by a failed check.
        inputText.ErrorText = null;
    }

    private void Cancel_Click(object? sender, EventArgs e)
    {
        CheckExit();
    }

    private void MInput_Load(object? sender, EventArgs? e)
    {
        // Selecting all means the first keystroke replaces any preset InputText.
        inputText.Focus();
        inputText.SelectAll();
    }

    public void SelectInputText()
    {
        inputText.SelectAll();
    }

    private bool CheckAllChars(char c)
    {
        return true;
    }

    private void MInput_Shown(object? sender, EventArgs e)
    {
        // Focus is set again once the form is visible; Load already selected the text.
        inputText.Focus();
    }

    private void CheckExit()
    {
        if (IsValid())
        {
            DialogResult = DialogResult.OK;
            // DialogResult is set to OK before Close, so the caller reads OK rather than Cancel.
            Close();
        }
        else
        {
            inputText.ErrorText = ErrorMsg;
            // None keeps the dialog open so the user can correct the entry.
            DialogResult = DialogResult.None;
        }
    }

    private bool IsValid()
    {
        // Without a validator any entry, including null, is accepted.
        if (_valid == null)
            return true;

        return _valid(InputText);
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
        promptLabel = new LabelControl();
        layoutControl = new LayoutControl();
        inputText = new TextEdit();
        layoutRoot = new LayoutControlGroup();
        LabelItem = new LayoutControlItem();
        inputItem = new LayoutControlItem();
        ((System.ComponentModel.ISupportInitialize)layoutControl).BeginInit();
        layoutControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)inputText.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)layoutRoot).BeginInit();
        ((System.ComponentModel.ISupportInitialize)LabelItem).BeginInit();
        ((System.ComponentModel.ISupportInitialize)inputItem).BeginInit();
        SuspendLayout();
        // 
        // promptLabel
        // 
        promptLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
        promptLabel.Location = new Point(6, 6);
        promptLabel.Name = "promptLabel";
        promptLabel.Size = new Size(489, 13);
        promptLabel.StyleController = layoutControl;
        promptLabel.TabIndex = 3;
        promptLabel.Text = "promptLabel";
        promptLabel.Visible = false;
        // 
        // layoutControl
        // 
        layoutControl.AllowCustomization = false;
        layoutControl.AutoScroll = false;
        layoutControl.AutoSize = true;
        layoutControl.Controls.Add(inputText);
        layoutControl.Controls.Add(promptLabel);
        layoutControl.Dock = DockStyle.Top;
        layoutControl.Location = new Point(0, 0);
        layoutControl.Margin = new Padding(0);
        layoutControl.Name = "layoutControl";
        layoutControl.Root = layoutRoot;
        layoutControl.Size = new Size(501, 45);
        layoutControl.TabIndex = 6;
        layoutControl.Text = "layoutControl1";
        // 
        // inputText
        // 
        inputText.Location = new Point(6, 25);
        inputText.Name = "inputText";
        inputText.Size = new Size(489, 20);
        inputText.StyleController = layoutControl;
        inputText.TabIndex = 1;
        inputText.KeyDown += MInput_KeyDown;
        inputText.KeyPress += InputTextOnKeyPress;
        // 
        // layoutRoot
        // 
        layoutRoot.AllowCustomizeChildren = false;
        layoutRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        layoutRoot.GroupBordersVisible = false;
        layoutRoot.Items.AddRange(new BaseLayoutItem[] { LabelItem, inputItem });
        layoutRoot.Name = "Root";
        layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
        layoutRoot.Size = new Size(501, 45);
        layoutRoot.TextVisible = false;
        // 
        // LabelItem
        // 
        LabelItem.Control = promptLabel;
        LabelItem.Location = new Point(0, 0);
        LabelItem.Name = "LabelItem";
        LabelItem.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 6, 3);
        LabelItem.Size = new Size(501, 22);
        LabelItem.TextSize = new Size(0, 0);
        LabelItem.TextVisible = false;
        LabelItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        // 
        // inputItem
        // 
        inputItem.Control = inputText;
        inputItem.Location = new Point(0, 22);
        inputItem.Name = "inputItem";
        inputItem.Padding = new DevExpress.XtraLayout.Utils.Padding(6, 6, 3, 0);
        inputItem.Size = new Size(501, 23);
        inputItem.TextSize = new Size(0, 0);
        inputItem.TextVisible = false;
        // 
        // InputBox
        // 
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ClientSize = new Size(501, 90);
        Controls.Add(layoutControl);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        IconOptions.ShowIcon = false;
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(450, 50);
        Name = "InputBox";
        ShowInTaskbar = false;
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterParent;
        Text = "InputBox";
        TopMost = true;
        Load += MInput_Load;
        ((System.ComponentModel.ISupportInitialize)layoutControl).EndInit();
        layoutControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)inputText.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)layoutRoot).EndInit();
        ((System.ComponentModel.ISupportInitialize)LabelItem).EndInit();
        ((System.ComponentModel.ISupportInitialize)inputItem).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
