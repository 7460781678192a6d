/*
 * Shows its content as a painted HTML template and swaps in a DevExpress rich edit control only
 * while the user edits. Setting Text stores the string, and RefreshContent rebuilds the template.
 * The PaintEx handler draws the template, runs CalculateAutoSize to detect overflow, and overlays
 * an ellipsis and an optional image button. A left click that misses the button and any link calls
 * EnterEdit, which creates the editor. ValidateEdit copies the edited content back into the text
 * field, while CancelEdit discards it; both tear the editor down again. While an editor exists,
 * the selection, scroll and Text members read through it; otherwise they use cached fields.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Atom.Core;
using Atom.Core.EventArguments;
using Atom.Mvp.Form.Themes;
using Atom.Mvp.Form.UIServices;
using DevExpress.Utils.Html;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraSpellChecker;

namespace Atom.Mvp.Form.Controls.VirtualControl
{
  public class VirtualTextControl : XtraUserControl, IVirtualControl, IVirtualEditableText
  {
    /// <summary>
    /// These static resources are created once, when the type is first used. They capture the theme
    /// colors current at that moment and are shared by every instance.
    /// </summary>
    private static readonly Font EllipsisFont = new Font(FontFamily.GenericSansSerif, 8f);
    private static readonly Brush EllipsisBackBrush = new SolidBrush(Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeAltBackColor);
    private static readonly Brush EllipsisForeBrush = new SolidBrush(Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeForeColor);
    /// <summary>
    /// Only one editor is created per edit session, chosen by useRichEditEx. Both fields are null
    /// while the control is only painting, which is what makes IsEditing false.
    /// </summary>
    private RichEditControlEx richEditEx;
    private RichEditControlExBase richEditBase;
    /// <summary>
    /// Set around programmatic loads and reads of the editor so that OnEditContentChanged ignores
    /// them and does not mark the control as modified.
    /// </summary>
    private bool isLoadingContent;
    private bool useRichEditEx;
    /// <summary>
    /// The committed content, either HTML or plain text. While editing it can lag behind the editor
    /// until the Text getter or UpdateTextFromEdit syncs it.
    /// </summary>
    private string text;
    private bool isTextOverflow;
    /// <summary>
    /// Holds the ellipsis rectangle from the last paint; a right-aligned button is shifted left by
    /// its width.
    /// </summary>
    private Rectangle ellipsisBounds;
    private Rectangle contentBounds;
    private Size preferredSize;
    /// <summary>
    /// A null template means the next paint rebuilds it from the text field.
    /// </summary>
    private HtmlTemplate htmlTemplate;
    /// <summary>
    /// Created only when the HTML contains links, and kept afterwards. Clicks and mouse moves
    /// hit-test against it.
    /// </summary>
    private DxHtmlPainterContext htmlContext;
    private bool readOnly;
    private bool keepEditFocus;
    /// <summary>
    /// ValidateEdit commits edited content only when this flag is set and the control is not
    /// read-only.
    /// </summary>
    private bool isModified;
    private bool autoSize;
    private Size minAutoSize;
    /// <summary>
    /// Cleared whenever the content changes or ForceCalcAutoSize is called; the measurement is then
    /// redone lazily on the next paint or GetPreferredSize call.
    /// </summary>
    private bool isAutoSizeCalculated;
    private bool showButton;
    private ContentAlignment buttonAlignment;
    private string buttonText;
    private Image buttonImage;
    /// <summary>
    /// Client offset of the button image, computed during paint and read by IsMouseOverButton; it
    /// is (0,0) until the first paint.
    /// </summary>
    private Point buttonLocation;
    /// <summary>
    /// The cached selection used when no editor exists. The selection setters also reapply it to a
    /// live editor.
    /// </summary>
    private int selectionStart = -1;
    private int selectionLength;
    private Point autoScrollOffset;
    private string searchText;
    private SpellChecker spellChecker;
    private bool disableContextMenu;
    private bool allowInternalLinks;
    private bool setEditFont = true;
    private ContentAlignment textAlign;
    private IVirtualContainer virtualParent;
    private IContainer components;
    /// <summary>
    /// The constructor chooses the RichEditControlEx wrapper path and wires painting and mouse
    /// handling to this control's own events.
    /// </summary>
    public VirtualTextControl()
    {
      this.InitializeComponent();
      this.useRichEditEx = true;
      ControlHelper.SetDoubleBuffered(this);
      this.PaintEx += new DevExpress.Utils.XtraPaintEventHandler(this.VirtualTextControl_PaintEx);
      this.MouseClick += new MouseEventHandler(this.VirtualTextControl_MouseClick);
      this.MouseMove += new MouseEventHandler(this.VirtualTextControl_MouseMove);
    }

    public event EventHandler<EventArgsOneParameter<string>> LinkClick;

    public event EventHandler ContentChanged;

    public event EventHandler ButtonClicked;

    public event EventHandler NewLineEntered;

    public event EventHandler EditCancelled;

    /// <summary>
    /// The color setters also push both colors into an open RichEditControlEx through SetColors.
    /// </summary>
    public override Color ForeColor
    {
      get => base.ForeColor;
      set
      {
        base.ForeColor = value;
        this.SetColors();
      }
    }

    public override Color BackColor
    {
      get => base.BackColor;
      set
      {
        base.BackColor = value;
        this.SetColors();
      }
    }

    /// <summary>
    /// While editing, the getter returns the selection as HTML for the wrapper editor and as plain
    /// text for the base editor. Without an editor it returns the whole text.
    /// </summary>
    public string SelectedText
    {
      get
      {
        RichEditControl edit = this.GetEditControl();
        if (edit != null)
        {
          DocumentRange selection = edit.Document.Selection;
          if (selection != null)
            return !this.useRichEditEx ? edit.Document.GetText(selection) : edit.Document.GetHtmlText(selection, null);
        }
        return this.text;
      }
      // The setter replaces the range described by the cached selectionStart and selectionLength,
      // not the editor's live selection, and does nothing when no editor exists.
      set
      {
        RichEditControl edit = this.GetEditControl();
        if (edit == null)
          return;
        edit.Document.Replace(edit.Document.CreateRange(edit.Document.CreatePosition(this.selectionStart), this.selectionLength), value);
      }
    }

    /// <summary>
    /// The getter always returns plain text from the editor's selection; the setter goes through
    /// SelectedText.
    /// </summary>
    public string SelectedRawText
    {
      get
      {
        RichEditControl edit = this.GetEditControl();
        if (edit != null)
        {
          DocumentRange selection = edit.Document.Selection;
          if (selection != null)
            return edit.Document.GetText(selection);
        }
        return this.text;
      }
      set => this.SelectedText = value;
    }

    /// <summary>
    /// The getter prefers the editor's live selection start and falls back to the cached value. The
    /// setter caches the value, then reselects in the editor using the cached length.
    /// </summary>
    public int SelectionStart
    {
      get
      {
        int? nullable = this.GetEditControl()?.Document?.Selection?.Start?.ToInt();
        return !nullable.HasValue ? this.selectionStart : nullable.GetValueOrDefault();
      }
      set
      {
        this.selectionStart = value;
        RichEditControl edit = this.GetEditControl();
        if (edit == null)
          return;
        edit.Document.Selection = edit.Document.CreateRange(edit.Document.CreatePosition(this.selectionStart), this.selectionLength);
      }
    }

    /// <summary>
    /// Mirrors SelectionStart: the setter caches the length and reselects using the cached start.
    /// </summary>
    public int SelectionLength
    {
      get
      {
        int? length = this.GetEditControl()?.Document?.Selection?.Length;
        return !length.HasValue ? this.selectionLength : length.GetValueOrDefault();
      }
      set
      {
        this.selectionLength = value;
        RichEditControl edit = this.GetEditControl();
        if (edit == null)
          return;
        edit.Document.Selection = edit.Document.CreateRange(edit.Document.CreatePosition(this.selectionStart), this.selectionLength);
      }
    }

    public override Point AutoScrollOffset
    {
      get => this.GetEditControl()?.AutoScrollOffset ?? this.autoScrollOffset;
      set
      {
        this.autoScrollOffset = value;
        RichEditControl edit = this.GetEditControl();
        if (edit == null)
          return;
        edit.AutoScrollOffset = this.autoScrollOffset;
      }
    }

    /// <summary>
    /// The value is forwarded to whichever editor is open. CreateEditControl also reads it to set
    /// the new editor's mode and its scrollbar visibility.
    /// </summary>
    public bool ReadOnly
    {
      get => this.readOnly;
      set
      {
        if (this.readOnly == value)
          return;
        this.readOnly = value;
        if (this.richEditBase != null)
        {
          this.richEditBase.ReadOnly = value;
        }
        else
        {
          if (this.richEditEx == null)
            return;
          this.richEditEx.ReadOnly = value;
        }
      }
    }

    /// <summary>
    /// While editing, the getter pulls the editor's content into the text field and clears the
    /// template so the next paint rebuilds it.
    /// </summary>
    public override string Text
    {
      get
      {
        if (this.IsEditing)
        {
          string editContent = this.GetEditContent();
          if (this.text != editContent)
          {
            this.text = this.GetEditContent();
            this.htmlTemplate = null;
          }
        }
        return this.text;
      }
      // Assigning an equal string does nothing. Any other value rebuilds the template and, if an
      // editor is open, reloads it.
      set
      {
        if (!(this.text != value))
          return;
        this.text = value;
        this.RefreshContent();
      }
    }

    /// <summary>
    /// Returns the editor's plain text while editing; otherwise it returns the stored text with
    /// markup removed by HtmlHelper.TrimHtml.
    /// </summary>
    public string RawText
    {
      get
      {
        RichEditControl edit = this.GetEditControl();
        return edit != null ? edit.Text : HtmlHelper.TrimHtml(this.text);
      }
    }

    public bool IsEditing => this.GetEditControl() != null;

    public bool KeepEditFocus
    {
      get => this.keepEditFocus;
      set => this.keepEditFocus = value;
    }

    /// <summary>
    /// The value is kept in a field only; GetPreferredSize and CalculateAutoSize read it.
    /// </summary>
    public override bool AutoSize
    {
      get => this.autoSize;
      set => this.autoSize = value;
    }

    /// <summary>
    /// Acts as the floor and the width of preferredSize in auto-size mode. Its height divided by 10
    /// also sets the first thumbnail row scanned for content.
    /// </summary>
    public Size MinAutoSize
    {
      get => this.minAutoSize;
      set => this.minAutoSize = value;
    }

    public bool IsTextOverflow => this.isTextOverflow;

    public bool ShowButton
    {
      get => this.showButton;
      set
      {
        if (this.showButton == value)
          return;
        this.showButton = value;
        this.Invalidate();
      }
    }

    public ContentAlignment ButtonAlignment
    {
      get => this.buttonAlignment;
      set
      {
        if (this.buttonAlignment == value)
          return;
        this.buttonAlignment = value;
        this.Invalidate();
      }
    }

    public string ButtonText
    {
      get => this.buttonText;
      set
      {
        if (!(this.buttonText != value))
          return;
        this.buttonText = value;
        this.Invalidate();
      }
    }

    public Image ButtonImage
    {
      get => this.buttonImage;
      set
      {
        if (object.ReferenceEquals(this.buttonImage, value))
          return;
        this.buttonImage = value;
        this.Invalidate();
      }
    }

    /// <summary>
    /// A change rebuilds the highlight only when not editing, because GetHighlightedText returns
    /// the text unhighlighted while an editor is open.
    /// </summary>
    public string SearchText
    {
      get => this.searchText;
      set
      {
        if (!(this.searchText != value))
          return;
        this.searchText = value;
        if (this.IsEditing)
          return;
        this.RefreshContent();
      }
    }

    /// <summary>
    /// The checker is attached at once if an editor is open. Otherwise CreateEditControl attaches
    /// it to editable editors.
    /// </summary>
    public SpellChecker SpellChecker
    {
      get => this.spellChecker;
      set
      {
        this.spellChecker = value;
        if (this.spellChecker == null || !this.IsEditing)
          return;
        RichEditControl ctl = this.GetEditControl();
        ctl.SpellChecker = this.spellChecker;
        this.spellChecker.SetShowSpellCheckMenu(ctl, true);
      }
    }

    /// <summary>
    /// The value is forwarded to whichever editor instance exists.
    /// </summary>
    public bool DisableContextMenu
    {
      get => this.disableContextMenu;
      set
      {
        this.disableContextMenu = value;
        if (this.richEditEx != null)
          this.richEditEx.DisableContextMenu = this.disableContextMenu;
        if (this.richEditBase == null)
          return;
        this.richEditBase.DisableContextMenu = this.disableContextMenu;
      }
    }

    public bool AllowInternalLinks
    {
      get => this.allowInternalLinks;
      set => this.allowInternalLinks = value;
    }

    public bool SetEditFont
    {
      get => this.setEditFont;
      set => this.setEditFont = value;
    }

    public bool IsReallyVisible
    {
      get => this.Visible;
      set => this.Visible = value;
    }

    public ContentAlignment TextAlign
    {
      get => this.textAlign;
      set => this.textAlign = value;
    }

    public IVirtualContainer VirtualParent
    {
      get => this.virtualParent;
      set => this.virtualParent = value;
    }

    public bool CanFocus => true;

    /// <summary>
    /// Reports focus whenever an editor exists, regardless of actual keyboard focus.
    /// </summary>
    public override bool Focused => this.GetEditControl() != null;

    public void DoPaint(Graphics graphics, Rectangle clipRectangle)
    {
    }

    public void DoClick()
    {
    }

    public void DoDoubleClick()
    {
    }

    public void DoMouseDown(MouseEventArgs e)
    {
    }

    public void DoMouseUp(MouseEventArgs e)
    {
    }

    public void DoMouseMove(MouseEventArgs e)
    {
    }

    public void DoKeyPress(KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// With AutoSize off, this returns the size from the base implementation and ignores
    /// proposedSize. With AutoSize on, it returns the lazily measured preferredSize.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      if (!this.AutoSize)
        return base.GetPreferredSize(this.Size);
      if (!this.isAutoSizeCalculated)
        this.CalculateAutoSize();
      return this.preferredSize;
    }

    /// <summary>
    /// Always returns true after entering edit mode.
    /// </summary>
    public bool Focus()
    {
      this.EnterEdit();
      return true;
    }

    public void UnFocus() => this.ValidateEdit();

    /// <summary>
    /// Only marks the measurement stale; the next paint or GetPreferredSize call recomputes it.
    /// </summary>
    public void ForceCalcAutoSize() => this.isAutoSizeCalculated = false;

    /// <summary>
    /// Creates the editor if needed, then focuses it. KeepEditFocus is forced to true during the
    /// Focus call and restored in the finally block even if Focus throws.
    /// </summary>
    public void EnterEdit()
    {
      if (!this.IsEditing)
        this.CreateEditControl();
      bool keepEditFocus = this.KeepEditFocus;
      try
      {
        this.KeepEditFocus = true;
        this.GetEditControl().Focus();
      }
      finally
      {
        this.KeepEditFocus = keepEditFocus;
      }
    }

    /// <summary>
    /// Read-only or unmodified content goes through CancelEdit, which raises EditCancelled.
    /// Otherwise the editor's content must be read before DestroyEditControl disposes it; Validated
    /// and LostFocus are raised afterwards.
    /// </summary>
    public void ValidateEdit()
    {
      if (this.ReadOnly || !this.isModified)
      {
        this.CancelEdit();
      }
      else
      {
        if (this.GetEditControl() == null)
          return;
        this.UpdateTextFromEdit();
        this.DestroyEditControl();
        this.OnValidated(EventArgs.Empty);
        this.OnLostFocus(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Discards any editor changes and leaves the text field untouched. EditCancelled and LostFocus
    /// are raised even if no editor was open.
    /// </summary>
    public void CancelEdit()
    {
      this.DestroyEditControl();
      this.EditCancelled?.Invoke(this, EventArgs.Empty);
      this.OnLostFocus(EventArgs.Empty);
    }

    /// <summary>
    /// Returns the editor's vertical scroll range beyond one page (Maximum minus LargeChange), or 0
    /// when not editing.
    /// </summary>
    public int GetEditControlVerticalScrollAddHeight()
    {
      if (!this.IsEditing)
        return 0;
      DevExpress.XtraEditors.VScrollBar vscrollBar = this.GetEditVerticalScrollBar();
      return vscrollBar.Maximum - vscrollBar.LargeChange;
    }

    public void ResetEditControlVerticalScroll()
    {
      if (!this.IsEditing)
        return;
      RichEditControl richEditControl = this.GetEditControl();
      richEditControl.VerticalScrollValue = 0L;
      richEditControl.Options.VerticalScrollbar.Visibility = RichEditScrollbarVisibility.Hidden;
    }

    /// <summary>
    /// Commits or cancels the edit before the base raises Validating.
    /// </summary>
    protected override void OnValidating(CancelEventArgs e)
    {
      this.ValidateEdit();
      base.OnValidating(e);
    }

    /// <summary>
    /// The editor is torn down first so its handlers are detached before the base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.DestroyEditControl();
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer defaults: 401x155 at 96 DPI, with DPI-based scaling.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = (IContainer) new System.ComponentModel.Container();
      this.SuspendLayout();
      this.AllowDrop = true;
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Name = nameof (VirtualTextControl);
      this.Size = new Size(401, 155);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Colors are applied only to the RichEditControlEx wrapper; the base editor is left unchanged.
    /// </summary>
    protected void SetColors()
    {
      if (this.richEditEx == null)
        return;
      this.richEditEx.SetColors(this.ForeColor, this.BackColor);
    }

    /// <summary>
    /// For the wrapper path this returns its inner RichTextBox. A null result means no edit session
    /// is open.
    /// </summary>
    private RichEditControl GetEditControl()
    {
      if (!this.useRichEditEx)
        return this.richEditBase;
      return this.richEditEx?.RichTextBox;
    }

    private void RefreshContent()
    {
      this.BuildHtmlTemplate(this.text);
      if (!this.IsEditing)
        return;
      this.LoadEditContent(this.text);
    }

    /// <summary>
    /// Has three cases. Empty content clears both the template and the link context, so paint draws
    /// nothing. Content containing "&lt;html&gt;" in exactly lower or upper case goes through the
    /// HTML pipeline. Anything else is treated as plain text.
    /// </summary>
    private void BuildHtmlTemplate(string content)
    {
      if (content.IsNullOrEmpty())
      {
        this.htmlTemplate = null;
        this.htmlContext = null;
      }
      else if (content.Contains("<html>") || content.Contains("<HTML>"))
      {
        string html = this.GetHighlightedText();
        // Collapses up to two levels of escaped ampersands, decodes entities, and then re-escapes
        // every ampersand. Example: "A &amp;amp; B" becomes "A & B", stays "A & B" after decoding,
        // and ends as "A &amp; B".
        html = html.Replace("&amp;", "&").Replace("&amp;", "&");
        html = HttpUtility.HtmlDecode(html);
        html = html.Replace("&", "&amp;");
        // Styles are collected before the body rule is removed. The regex drops any body { ... }
        // rule and keeps the preceding character through $1.
        Dictionary<string, string> styles = HtmlHelper.GetStyles(html);
        html = Regex.Replace(html, "([^\\w]|^)\\s*body\\s*{[^}]*}", "$1");
        // For each style that sets a font family, size and color, a <p class> tag built from the
        // key (with "class-" removed) is inserted after each match of the pattern built from that
        // tag.
        foreach (KeyValuePair<string, string> keyValuePair in styles)
        {
          if (keyValuePair.Value.Contains("font-family:") && keyValuePair.Value.Contains("font-size:") && keyValuePair.Value.Contains("color:"))
          {
            string paragraphTag = $"<p class=\"{keyValuePair.Key.Replace("class-", string.Empty)}\">";
            html = Regex.Replace(html, $"(<p[^>]*class=\"{paragraphTag}\"[^>]*>)", $"$1{paragraphTag}");
          }
        }
        // A link context is needed only when a link is present. It is then used for hit-testing,
        // and the links are wrapped in href anchors.
        if (UrlHelpers.GetNextLinkStartIndex(html, 0, this.allowInternalLinks) >= 0)
        {
          if (this.htmlContext == null)
            this.htmlContext = new DxHtmlPainterContext();
          html = HtmlHelper.AddHtmlHrefForLinks(html, this.allowInternalLinks);
        }
        this.htmlTemplate = new HtmlTemplate(html, html);
        // The content changed, so overflow and the auto-size must be measured again.
        this.isAutoSizeCalculated = false;
      }
      else
      {
        string newValue = "<br/>";
        // Plain text is turned into a template by converting every line ending into a <br/> break.
        this.htmlTemplate = new HtmlTemplate(content.ReplaceLineEndings(newValue), (string) null);
        this.isAutoSizeCalculated = false;
      }
      this.Invalidate();
    }

    /// <summary>
    /// The wrapper loads the content as rich text. The base editor receives it as plain Text inside
    /// a BeginUpdate/EndUpdate batch. The flag is reset in finally even if loading throws.
    /// </summary>
    private void LoadEditContent(string content)
    {
      this.isLoadingContent = true;
      try
      {
        if (this.useRichEditEx)
        {
          this.richEditEx.LoadRichText(content);
        }
        else
        {
          this.richEditBase.BeginUpdate();
          try
          {
            this.richEditBase.Text = content;
          }
          finally
          {
            this.richEditBase.EndUpdate();
          }
        }
      }
      finally
      {
        this.isLoadingContent = false;
      }
    }

    /// <summary>
    /// Returns HTML from the wrapper editor and plain text from the base editor. The flag makes any
    /// ContentChanged raised during the read ignored. Callers check that an editor exists first.
    /// </summary>
    private string GetEditContent()
    {
      try
      {
        this.isLoadingContent = true;
        RichEditControl richEditControl = this.GetEditControl();
        return this.useRichEditEx ? richEditControl.HtmlText : richEditControl.Text;
      }
      finally
      {
        this.isLoadingContent = false;
      }
    }

    /// <summary>
    /// Runs with layout suspended. The handlers subscribed here must match those removed in
    /// DestroyEditControl. Only the wrapper path wires CancelEdit and NewLineEntered.
    /// </summary>
    private void CreateEditControl()
    {
      this.SuspendLayout();
      try
      {
        // The scrollbar stays hidden only for read-only content that the last CalculateAutoSize
        // found fits. Example: read-only and no overflow gives Hidden; editable content always
        // gives Auto.
        bool hideScrollbar = this.ReadOnly && !this.IsTextOverflow;
        if (this.useRichEditEx)
        {
          this.richEditEx = new RichEditControlEx();
          this.richEditEx.AcceptsTab = true;
          this.richEditEx.AllowInternalLinks = this.allowInternalLinks;
          this.richEditEx.AllowRichText = true;
          this.richEditEx.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
          this.richEditEx.Location = new Point(0, 0);
          // The wrapper is sized to this control and anchored on all sides, while its inner box
          // fills the wrapper.
          this.richEditEx.Size = this.Size;
          this.richEditEx.Margin = new Padding(0);
          this.richEditEx.Name = "xtraRichEditControl1";
          this.richEditEx.ReadOnly = this.ReadOnly;
          this.richEditEx.DisableContextMenu = this.disableContextMenu;
          if (this.SetEditFont)
            this.richEditEx.Font = this.Font;
          this.richEditEx.RichTextBox.AutoSizeMode = DevExpress.XtraRichEdit.AutoSizeMode.None;
          this.richEditEx.RichTextBox.Dock = DockStyle.Fill;
          this.richEditEx.RichTextBox.Location = new Point(0, 0);
          this.richEditEx.RichTextBox.TabIndex = 1;
          this.richEditEx.RichTextBox.Options.VerticalScrollbar.Visibility = hideScrollbar ? RichEditScrollbarVisibility.Hidden : RichEditScrollbarVisibility.Auto;
          this.richEditEx.ContentChanged += new EventHandler(this.OnEditContentChanged);
          this.richEditEx.CancelEdit += new EventHandler(this.OnEditCancel);
          this.richEditEx.RichTextBox.MouseDown += new MouseEventHandler(this.OnEditMouseDown);
          this.richEditEx.NewLineEntered += new EventHandler(this.OnEditNewLineEntered);
          this.richEditEx.LostFocus += new EventHandler(this.OnEditLostFocus);
          this.richEditEx.OpenLink += new EventHandler<string>(this.OnEditOpenLink);
          this.Controls.Add(this.richEditEx);
        }
        else
        {
          this.richEditBase = new RichEditControlExBase();
          this.richEditBase.AcceptsTab = true;
          this.richEditBase.AllowInternalLinks = this.allowInternalLinks;
          this.richEditBase.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
          this.richEditBase.Dock = DockStyle.Fill;
          this.richEditBase.Location = new Point(0, 0);
          this.richEditBase.Margin = new Padding(0);
          this.richEditBase.Name = "VirtualTextControl_RichEdit";
          this.richEditBase.ReadOnly = this.ReadOnly;
          this.richEditBase.DisableContextMenu = this.disableContextMenu;
          this.richEditBase.MinimumEditHeight = 100;
          this.richEditBase.MinimumSize = new Size(22, 22);
          this.richEditBase.Options.VerticalScrollbar.Visibility = hideScrollbar ? RichEditScrollbarVisibility.Hidden : RichEditScrollbarVisibility.Auto;
          this.richEditBase.ContentChanged += new EventHandler(this.OnEditContentChanged);
          this.richEditBase.MouseDown += new MouseEventHandler(this.OnEditMouseDown);
          this.richEditBase.LostFocus += new EventHandler(this.OnEditLostFocus);
          this.richEditBase.OpenLink += new EventHandler<string>(this.OnEditOpenLink);
          if (this.SetEditFont)
            this.richEditEx.Font = this.Font;
          this.Controls.Add(this.richEditBase);
        }
        // Content, colors and the spell checker are applied after the editor is added to Controls.
        // Read-only editors get no spell checker.
        this.LoadEditContent(this.text);
        this.SetColors();
        if (this.spellChecker != null && !this.ReadOnly)
        {
          RichEditControl ctl = this.GetEditControl();
          ctl.SpellChecker = this.spellChecker;
          this.spellChecker.SetShowSpellCheckMenu(ctl, true);
        }
      }
      finally
      {
        this.ResumeLayout();
      }
    }

    /// <summary>
    /// Copies the edited content into the text field only if it differs, then clears the template
    /// so the next paint rebuilds it.
    /// </summary>
    private void UpdateTextFromEdit()
    {
      string editContent = this.GetEditContent();
      if (!(this.text != editContent))
        return;
      this.text = editContent;
      this.htmlTemplate = null;
      this.Invalidate();
    }

    /// <summary>
    /// Each field is nulled before teardown so IsEditing reports false while the editor is being
    /// disposed. The spell checker is detached and every handler added in CreateEditControl is
    /// removed. Controls.Clear then removes all child controls, and Invalidate brings back the
    /// painted template.
    /// </summary>
    private void DestroyEditControl()
    {
      if (this.richEditEx != null)
      {
        RichEditControlEx ctl = this.richEditEx;
        this.richEditEx = null;
        ctl.RichTextBox.SpellChecker = null;
        this.spellChecker?.SetShowSpellCheckMenu(ctl, false);
        ctl.ContentChanged -= new EventHandler(this.OnEditContentChanged);
        ctl.CancelEdit -= new EventHandler(this.OnEditCancel);
        ctl.RichTextBox.MouseDown -= new MouseEventHandler(this.OnEditMouseDown);
        ctl.NewLineEntered -= new EventHandler(this.OnEditNewLineEntered);
        ctl.LostFocus -= new EventHandler(this.OnEditLostFocus);
        ctl.OpenLink -= new EventHandler<string>(this.OnEditOpenLink);
        ctl.Dispose();
      }
      if (this.richEditBase != null)
      {
        RichEditControlExBase ctl = this.richEditBase;
        this.richEditBase = null;
        ctl.SpellChecker = null;
        this.spellChecker?.SetShowSpellCheckMenu(ctl, false);
        ctl.ContentChanged -= new EventHandler(this.OnEditContentChanged);
        ctl.MouseDown -= new MouseEventHandler(this.OnEditMouseDown);
        ctl.LostFocus -= new EventHandler(this.OnEditLostFocus);
        ctl.OpenLink -= new EventHandler<string>(this.OnEditOpenLink);
        ctl.Dispose();
      }
      this.Controls.Clear();
      this.Invalidate();
    }

    /// <summary>
    /// Renders the template off-screen at logical (DPI-divided) size, shrinks the result to a
    /// tenth, and scans thumbnail rows for non-background pixels. Each thumbnail row stands for
    /// about 10 logical pixels.
    /// </summary>
    private void CalculateAutoSize()
    {
      float dpiCorrection = ControlHelper.GetDpiCorrection(this);
      // Example at a DPI correction of 1.0 with a border: a control 401 pixels wide renders at 401
      // - 2 = 399 pixels.
      int width = (int) Math.Round((this.Width - (this.BorderStyle == BorderStyle.None ? 0 : 2)) / (double) dpiCorrection);
      int height = (int) Math.Round(this.Height / (double) dpiCorrection);
      // Auto-size renders a fixed 1000 pixels tall. Otherwise the render is 100 pixels taller than
      // the control so content just below the visible area can be detected.
      int bitmapHeight = this.AutoSize ? 1000 : height + 100;
      Bitmap thumbnailImage;
      using (Bitmap bitmap = new Bitmap(width, bitmapHeight))
      {
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
          graphics.SetClip(new Region(new Rectangle(0, 0, bitmap.Width, bitmap.Height)), CombineMode.Replace);
          graphics.Clear(this.BackColor);
          using (DevExpress.Utils.Drawing.GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(graphics))
          {
            DxHtmlPainterArgs dxHtmlPainterArgs = new DxHtmlPainterArgs();
            dxHtmlPainterArgs.Bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            dxHtmlPainterArgs.Cache = cache;
            dxHtmlPainterArgs.LookAndFeel = DevExpress.LookAndFeel.UserLookAndFeel.Default;
            cache.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            cache.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            cache.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            cache.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
            DxHtmlPainter.Default.Draw(this.htmlTemplate, dxHtmlPainterArgs, (DxHtmlPainterContext) null);
            graphics.Flush();
          }
        }
        // Example: a 399x255 render becomes a 39x25 thumbnail.
        thumbnailImage = bitmap.GetThumbnailImage(bitmap.Width / 10, bitmap.Height / 10, null, IntPtr.Zero) as Bitmap;
      }
      this.isTextOverflow = false;
      Color backColor = this.BackColor;
      // Example: with a height of 155, startRow = round(15.3) = 15 and endRow = min(25, 25) = 25.
      // Rows 15 to 24 cover roughly pixels 150 to 249, so any content there counts as overflow.
      int startRow = (int) Math.Round((height - 2) / 10.0);
      int endRow = Math.Min((height + 100) / 10, thumbnailImage.Height);
      int overflowRow = -1;
      for (int index = startRow; index < endRow; ++index)
      {
        if (this.RowHasContent(thumbnailImage, index, backColor))
        {
          this.isTextOverflow = true;
          overflowRow = index;
          break;
        }
      }
      // Example at a DPI correction of 1.0: with MinAutoSize height 40 and no overflow row, minRow
      // = max(4, 0) = 4. If the last content row found scanning up from row 99 is 42, the height
      // becomes 430. The result is flagged as overflow when the height exceeds 980, meaning
      // content in row 98 or 99. It is then raised to the minimum height if needed.
      if (this.AutoSize)
      {
        this.preferredSize = this.minAutoSize;
        if (this.isTextOverflow)
          this.preferredSize.Height = (int) Math.Round((overflowRow + 1) * 10 * (double) dpiCorrection);
        this.isTextOverflow = false;
        int minRow = Math.Max(this.minAutoSize.Height / 10, overflowRow + 1);
        this.preferredSize.Height = (int) Math.Round(minRow * 10 * (double) dpiCorrection);
        for (int index = thumbnailImage.Height - 1; index >= minRow; --index)
        {
          if (this.RowHasContent(thumbnailImage, index, backColor))
          {
            this.preferredSize.Height = (int) Math.Round((index + 1) * 10 * (double) dpiCorrection);
            break;
          }
        }
        this.isTextOverflow = this.preferredSize.Height > (int) Math.Round(980.0 * (double) dpiCorrection);
        if (this.preferredSize.Height < this.minAutoSize.Height)
          this.preferredSize.Height = this.minAutoSize.Height;
      }
      this.isAutoSizeCalculated = true;
    }

    /// <summary>
    /// Compares pixels by exact color, so anti-aliased or scaled-down pixels that differ from the
    /// background also count as content. Each pixel is read with GetPixel.
    /// </summary>
    private bool RowHasContent(Bitmap bmp, int y, Color color)
    {
      for (int x = 0; x < bmp.Width; ++x)
      {
        if (bmp.GetPixel(x, y) != color)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Compares in screen coordinates, using the button position from the last paint. Returns false
    /// when the button is hidden or has no image.
    /// </summary>
    private bool IsMouseOverButton()
    {
      if (!this.showButton || this.buttonImage == null)
        return false;
      Rectangle rectangle = new Rectangle(this.PointToScreen(this.buttonLocation), this.buttonImage.Size);
      return rectangle.Contains(Control.MousePosition);
    }

    /// <summary>
    /// Returns the text unchanged while editing, when either string is empty, or when the encoded
    /// search text does not occur. The search text is HTML-encoded so it matches encoded content;
    /// for example "a&amp;b" is searched as "a&amp;amp;b".
    /// </summary>
    private string GetHighlightedText()
    {
      if (this.IsEditing || this.text.IsNullOrEmpty<char>() || this.searchText.IsNullOrEmpty<char>())
        return this.text;
      string encodedSearchText = HttpUtility.HtmlEncode(this.searchText);
      if (!this.text.Contains(encodedSearchText, StringComparison.InvariantCultureIgnoreCase))
        return this.text;
      Color searchHighlightColor = Atom.Mvp.Form.Themes.ThemeHelper.CurrentThemeSearchHighlightColor;
      string highlightStart = $"<span style=\"background-color: {HtmlHelper.ColorToHex(searchHighlightColor)};\">";
      // Inline data images are removed before matching so the search cannot hit their encoded
      // payload. Each case-insensitive match is then wrapped in a span using the theme highlight
      // color, and two fixed attribute fragments are stripped.
      string withoutImages = Regex.Replace(this.text, "<img [^>]*src=\"data:image/[^\"]+\"[^>]*>", m => string.Empty);
      return Regex.Replace(withoutImages, Regex.Escape(encodedSearchText), m => highlightStart + m.Value + "</span>", RegexOptions.IgnoreCase).Replace("\"NSHighlightAttributeName\" = \"NSColor\";", string.Empty).Replace("{ \"NSColor\" = ns-characters: 1; }", string.Empty);
    }

    /// <summary>
    /// Reads the non-public VScroll property of RichEditControl by reflection.
    /// </summary>
    private DevExpress.XtraEditors.VScrollBar GetEditVerticalScrollBar()
    {
      RichEditControl richEditControl = this.GetEditControl();
      return typeof (RichEditControl).GetProperty("VScroll", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(richEditControl, null) as DevExpress.XtraEditors.VScrollBar;
    }

    /// <summary>
    /// Changes from programmatic loads, and any change while read-only, are ignored. Other changes
    /// mark the control as modified and raise ContentChanged.
    /// </summary>
    private void OnEditContentChanged(object sender, EventArgs e)
    {
      if (this.ReadOnly || this.isLoadingContent)
        return;
      this.isModified = true;
      this.ContentChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnEditCancel(object sender, EventArgs e) => this.CancelEdit();

    private void OnEditMouseDown(object sender, MouseEventArgs e) => this.OnMouseDown(e);

    private void OnEditNewLineEntered(object sender, EventArgs e) => this.NewLineEntered?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Only read-only editors close when they lose focus. Editable ones stay open until
    /// ValidateEdit or CancelEdit runs.
    /// </summary>
    private void OnEditLostFocus(object sender, EventArgs e)
    {
      if (!this.ReadOnly)
        return;
      this.CancelEdit();
    }

    private void OnEditOpenLink(object sender, string e)
    {
      this.LinkClick?.Invoke(this, new EventArgsOneParameter<string>(e));
    }

    /// <summary>
    /// Skipped while editing because the editor covers the control. A template cleared by an edit
    /// is rebuilt lazily here.
    /// </summary>
    private void VirtualTextControl_PaintEx(object sender, DevExpress.Utils.XtraPaintEventArgs e)
    {
      if (this.IsEditing)
        return;
      if (this.htmlTemplate == null)
        this.BuildHtmlTemplate(this.text);
      if (this.htmlTemplate != null)
      {
        DxHtmlPainterArgs dxHtmlPainterArgs = new DxHtmlPainterArgs();
        // With a border, the drawing area shrinks by 2 pixels in each dimension.
        int borderWidth = this.BorderStyle == BorderStyle.None ? 0 : 2;
        this.contentBounds = new Rectangle(0, 0, this.Width - borderWidth, this.Height - borderWidth);
        dxHtmlPainterArgs.Bounds = this.contentBounds;
        dxHtmlPainterArgs.Cache = e.Cache;
        dxHtmlPainterArgs.LookAndFeel = DevExpress.LookAndFeel.UserLookAndFeel.Default;
        DxHtmlPainter.Default.Draw(this.htmlTemplate, dxHtmlPainterArgs, this.htmlContext);
        if (!this.isAutoSizeCalculated)
          this.CalculateAutoSize();
        // The ellipsis is measured on every paint and drawn over the bottom-right corner of the
        // content bounds.
        if (this.isTextOverflow)
        {
          SizeF sizeF;
          using (Graphics measureGraphics = this.CreateGraphics())
            sizeF = measureGraphics.MeasureString("...", VirtualTextControl.EllipsisFont);
          int width = (int) Math.Round((double) sizeF.Width);
          int height = (int) Math.Round((double) sizeF.Height);
          int x = this.contentBounds.X + this.contentBounds.Width - width;
          int y = this.contentBounds.Y + this.contentBounds.Height - height;
          this.ellipsisBounds = new Rectangle(x, y, width, height);
          e.Cache.FillRectangle(VirtualTextControl.EllipsisBackBrush, this.ellipsisBounds);
          e.Cache.DrawString("...", VirtualTextControl.EllipsisFont, VirtualTextControl.EllipsisForeBrush, (RectangleF) this.ellipsisBounds);
        }
      }
      if (!this.showButton || this.buttonImage == null)
        return;
      // Example: with a 401x155 client area, a 16x16 image, BottomRight alignment and a 12-pixel
      // ellipsis, x = 401 - 16 - 13 = 372 and y = 155 - 16 = 139.
      int buttonX = 0;
      int buttonY = 0;
      switch (this.buttonAlignment)
      {
        case ContentAlignment.TopLeft:
        case ContentAlignment.MiddleLeft:
        case ContentAlignment.BottomLeft:
          buttonX = 0;
          break;
        case ContentAlignment.TopCenter:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.BottomCenter:
          buttonX = (this.ClientSize.Width - this.buttonImage.Width) / 2;
          break;
        case ContentAlignment.TopRight:
        case ContentAlignment.MiddleRight:
        case ContentAlignment.BottomRight:
          int ellipsisWidth = 0;
          if (this.isTextOverflow)
            ellipsisWidth = this.ellipsisBounds.Width + 1;
          buttonX = this.ClientSize.Width - this.buttonImage.Width - ellipsisWidth;
          break;
      }
      switch (this.buttonAlignment)
      {
        case ContentAlignment.TopLeft:
        case ContentAlignment.TopCenter:
        case ContentAlignment.TopRight:
          buttonY = 0;
          break;
        case ContentAlignment.MiddleLeft:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.MiddleRight:
          buttonY = (this.ClientSize.Height - this.buttonImage.Height) / 2;
          break;
        case ContentAlignment.BottomLeft:
        case ContentAlignment.BottomCenter:
        case ContentAlignment.BottomRight:
          buttonY = this.ClientSize.Height - this.buttonImage.Height;
          break;
      }
      // The stored location is what IsMouseOverButton tests against. contentBounds starts at
      // (0,0), so the drawn position matches it.
      this.buttonLocation = new Point(buttonX, buttonY);
      Point location = new Point(this.contentBounds.X + buttonX, this.contentBounds.Y + buttonY);
      e.Cache.DrawImage(this.buttonImage, location);
    }

    /// <summary>
    /// Handles only left clicks. The button takes priority, then a link under the pointer; any
    /// other click starts editing.
    /// </summary>
    private void VirtualTextControl_MouseClick(object sender, MouseEventArgs e)
    {
      if (e.Button != System.Windows.Forms.MouseButtons.Left)
        return;
      if (this.IsMouseOverButton())
      {
        this.ButtonClicked?.Invoke(this, EventArgs.Empty);
      }
      else
      {
        if (this.htmlContext != null)
        {
          DxHtmlHitInfo dxHtmlHitInfo = this.htmlContext.CalcHitInfo(this.PointToClient(Control.MousePosition), null);
          if (dxHtmlHitInfo != null && dxHtmlHitInfo.InLink)
          {
            this.LinkClick?.Invoke(this, new EventArgsOneParameter<string>(dxHtmlHitInfo.Href));
            return;
          }
        }
        this.EnterEdit();
      }
    }

    /// <summary>
    /// Shows a hand cursor over the button or a link, and the default cursor elsewhere.
    /// </summary>
    private void VirtualTextControl_MouseMove(object sender, MouseEventArgs e)
    {
      if (this.IsMouseOverButton())
      {
        this.Cursor = Cursors.Hand;
      }
      else
      {
        if (this.htmlContext == null)
        {
          this.Cursor = null;
        }
        else
        {
          DxHtmlHitInfo dxHtmlHitInfo = this.htmlContext.CalcHitInfo(this.PointToClient(Control.MousePosition), null);
          if (dxHtmlHitInfo != null && dxHtmlHitInfo.InLink)
            this.Cursor = Cursors.Hand;
          else
            this.Cursor = null;
        }
      }
    }

    /// <summary>
    /// The explicit IVirtualControl members delegate straight to the matching Control properties.
    /// </summary>
    bool IVirtualControl.Visible
    {
      get => this.Visible;
      set => this.Visible = value;
    }

    Point IVirtualControl.Location
    {
      get => this.Location;
      set => this.Location = value;
    }

    int IVirtualControl.Width => this.Width;

    int IVirtualControl.Height => this.Height;

    BorderStyle IVirtualControl.BorderStyle
    {
      get => this.BorderStyle;
      set => this.BorderStyle = value;
    }

    int IVirtualControl.TabIndex
    {
      get => this.TabIndex;
      set => this.TabIndex = value;
    }

    Size IVirtualControl.Size
    {
      get => this.Size;
      set => this.Size = value;
    }
  }
}
