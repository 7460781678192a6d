// Stand-in for DevExpress (not available here): DevExpress.XtraRichEdit (RichEditControl, its
// Document API, commands, services, bar items) and DevExpress.XtraSpellChecker. It only covers the
// members LapMonitor calls. The RichEditControl is a WinForms RichTextBox; its Document works on
// character offsets of the box's text. Spell checking is not done.
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraSpellChecker;

namespace DevExpress.XtraRichEdit
{
    public enum AutoSizeMode
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    public enum DocumentCapability
    {
        Default,
        Disabled,
        Enabled,
        Hidden
    }

    public enum DocumentFormat
    {
        Undefined,
        PlainText,
        Rtf,
        Html,
        OpenXml
    }

    public enum DocumentLayoutUnit
    {
        Document,
        Twip,
        Pixel
    }

    public enum RichEditScrollbarVisibility
    {
        Auto,
        Visible,
        Hidden
    }

    public enum RichEditViewType
    {
        PrintLayout,
        Draft,
        Simple
    }

    public interface IRichEditControl
    {
        Document Document { get; }
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu)
        {
            Menu = menu;
        }

        public DXPopupMenu Menu { get; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class DocumentCapabilitiesOptions
    {
        public DocumentCapability Bookmarks { get; set; }
        public DocumentCapability Comments { get; set; }
        public DocumentCapability EndNotes { get; set; }
        public DocumentCapability Fields { get; set; }
        public DocumentCapability FootNotes { get; set; }
        public DocumentCapability HeadersFooters { get; set; }
        public DocumentCapability Hyperlinks { get; set; }
        public DocumentCapability InlinePictures { get; set; }
        public DocumentCapability InlineShapes { get; set; }
        public DocumentCapability ParagraphFrames { get; set; }
        public DocumentCapability ParagraphStyle { get; set; }
        public DocumentCapability ParagraphTabs { get; set; }
        public DocumentCapability Tables { get; set; }
    }

    public class RichEditBehaviorOptions
    {
        public DocumentCapability ShowPopupMenu { get; set; }
    }

    public class RichEditClipboardFormatOptions
    {
        public bool AllowImage { get; set; } = true;
        public bool AllowMetafile { get; set; } = true;
    }

    public class DocumentSaveOptions
    {
        public DocumentFormat CurrentFormat { get; set; }
        public DocumentFormat DefaultFormat { get; set; }
    }

    public class ExportFormatOptions
    {
        public Export.DocumentPropertyNames ExportedDocumentProperties { get; set; }
        public bool ExportTheme { get; set; } = true;
    }

    public class RichEditExportOptions
    {
        public ExportFormatOptions Html { get; } = new ExportFormatOptions();
        public ExportFormatOptions Rtf { get; } = new ExportFormatOptions();
    }

    public class ScrollbarOptions
    {
        private readonly RichEditControl m_owner;
        private readonly bool m_vertical;
        private RichEditScrollbarVisibility m_visibility;

        internal ScrollbarOptions(RichEditControl owner, bool vertical)
        {
            m_owner = owner;
            m_vertical = vertical;
        }

        public RichEditScrollbarVisibility Visibility
        {
            get => m_visibility;
            set
            {
                m_visibility = value;
                m_owner.ApplyScrollBars();
            }
        }

        internal bool Hidden => m_visibility == RichEditScrollbarVisibility.Hidden;
    }

    public class SpellCheckerOptions
    {
        public bool AutoDetectDocumentCulture { get; set; } = true;
    }

    public class RichEditControlOptions
    {
        internal RichEditControlOptions(RichEditControl owner)
        {
            HorizontalScrollbar = new ScrollbarOptions(owner, false);
            VerticalScrollbar = new ScrollbarOptions(owner, true);
        }

        public RichEditBehaviorOptions Behavior { get; } = new RichEditBehaviorOptions();
        /// <summary>
        /// DocumentCapabilities, ClipboardFormats, DocumentSaveOptions, Export and the SpellChecker
        /// options are stored but never read in this stub, so they limit nothing that is typed or
        /// pasted, unlike DevExpress.
        /// </summary>
        public RichEditClipboardFormatOptions ClipboardFormats { get; } = new RichEditClipboardFormatOptions();
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();
        public DocumentSaveOptions DocumentSaveOptions { get; } = new DocumentSaveOptions();
        public RichEditExportOptions Export { get; } = new RichEditExportOptions();
        public ScrollbarOptions HorizontalScrollbar { get; }
        public ScrollbarOptions VerticalScrollbar { get; }
        public SpellCheckerOptions SpellChecker { get; } = new SpellCheckerOptions();
    }

    public class RichEditView
    {
        public bool AdjustColorsToSkins { get; set; }
    }

    public class RichEditViews
    {
        public RichEditView SimpleView { get; } = new RichEditView();
    }

    public class RichEditAppearance
    {
        public AppearanceObject Text { get; } = new AppearanceObject();
    }

    public class RichEditControl : RichTextBox, IRichEditControl
    {
        private int m_updateCount;

        public RichEditControl()
        {
            Options = new RichEditControlOptions(this);
            Document = new RichTextDocument(this);
            Appearance.Text.Changed += (s, e) => Appearance.Text.ApplyTo(this);
        }

        public Document Document { get; }
        public RichEditControlOptions Options { get; }
        public RichEditAppearance Appearance { get; } = new RichEditAppearance();
        public RichEditViews Views { get; } = new RichEditViews();
        public RichEditView ActiveView => Views.SimpleView;
        /// <summary>
        /// ActiveViewType, LayoutUnit, AutoSizeMode and VerticalScrollValue are only stored in this
        /// stub; in DevExpress setting them switches the view, changes the layout units, resizes
        /// the control and scrolls it.
        /// </summary>
        public RichEditViewType ActiveViewType { get; set; }
        public DocumentLayoutUnit LayoutUnit { get; set; }
        public AutoSizeMode AutoSizeMode { get; set; }
        public ISpellChecker SpellChecker { get; set; }
        public long VerticalScrollValue { get; set; }
        public float DpiX => DeviceDpi;
        public float DpiY => DeviceDpi;

        /// <summary>The text as HTML paragraphs.</summary>
        public string HtmlText => RichTextDocument.ToHtml(Text);

        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
        }

        public event EventHandler ContentChanged;
        public event EventHandler DocumentLoaded;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Read through reflection by VirtualTextControl.</summary>
        internal XtraEditors.VScrollBar VScroll { get; } = new XtraEditors.VScrollBar();

        /// <summary>
        /// Only counts nesting, so that OnTextChanged holds back ContentChanged while the count is
        /// above zero; the box still repaints on every change and EndUpdate raises nothing for
        /// edits made meanwhile, whereas DevExpress suspends repainting until the matching
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            m_updateCount++;
        }

        public void EndUpdate()
        {
            if (m_updateCount > 0)
            {
                m_updateCount--;
            }
        }

        /// <summary>Loads RTF, or plain text when the stream is not RTF.</summary>
        public void LoadDocument(Stream stream)
        {
            using var reader = new StreamReader(stream);
            string content = reader.ReadToEnd();
            if (content.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                Rtf = content;
            }
            else
            {
                Text = content;
            }
            DocumentLoaded?.Invoke(this, EventArgs.Empty);
        }

        public DocumentPosition GetPositionFromPoint(Point documentPoint)
        {
            // The point is always read as document units (1/300 inch) and converted to pixels,
            // whatever LayoutUnit says, where DevExpress reads it in LayoutUnit; the position is
            // made without a document, so BeginUpdateDocument on it gives null in this stub.
            Point pixels = Office.Utils.Units.DocumentsToPixels(documentPoint, DpiX, DpiY);
            return new TextPosition(GetCharIndexFromPosition(pixels));
        }

        internal void ApplyScrollBars()
        {
            bool vertical = !Options.VerticalScrollbar.Hidden;
            bool horizontal = !Options.HorizontalScrollbar.Hidden;
            ScrollBars = vertical && horizontal ? RichTextBoxScrollBars.Both : vertical ? RichTextBoxScrollBars.Vertical : horizontal ? RichTextBoxScrollBars.Horizontal : RichTextBoxScrollBars.None;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (m_updateCount == 0)
            {
                ContentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (mevent.Button == MouseButtons.Right && Options.Behavior.ShowPopupMenu != DocumentCapability.Hidden && Options.Behavior.ShowPopupMenu != DocumentCapability.Disabled)
            {
                var menu = new DXPopupMenu();
                menu.Items.Add(new DXMenuItem("Cut", (s, e) => Cut()) { Enabled = !ReadOnly && SelectionLength > 0 });
                menu.Items.Add(new DXMenuItem("Copy", (s, e) => Copy()) { Enabled = SelectionLength > 0 });
                menu.Items.Add(new DXMenuItem("Paste", (s, e) => Paste()) { Enabled = !ReadOnly });
                var args = new PopupMenuShowingEventArgs(menu);
                PopupMenuShowing?.Invoke(this, args);
                if (menu.Items.Count > 0)
                {
                    menu.ShowPopup(this, mevent.Location);
                }
            }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    [Flags]
    public enum SearchOptions
    {
        None = 0,
        CaseSensitive = 1,
        WholeWord = 2
    }

    public enum UnderlineType
    {
        None,
        Single,
        Double
    }

    public interface DocumentPosition
    {
        int ToInt();

        SubDocument BeginUpdateDocument();

        void EndUpdateDocument(SubDocument document);
    }

    public interface DocumentRange
    {
        DocumentPosition Start { get; }
        DocumentPosition End { get; }
        int Length { get; }
    }

    public interface SubDocument
    {
        DocumentRange InsertText(DocumentPosition position, string text);
    }

    public interface CharacterProperties
    {
        string FontName { get; set; }
        float? FontSize { get; set; }
        bool? Bold { get; set; }
        Color? ForeColor { get; set; }
        Color? BackColor { get; set; }
        UnderlineType? Underline { get; set; }
        Color? UnderlineColor { get; set; }
    }

    public interface DocumentSelectionCollection : IEnumerable<DocumentRange>
    {
        void Add(DocumentRange range);

        void Clear();
    }

    public interface Document : SubDocument
    {
        DocumentRange Range { get; }
        int Length { get; }
        bool IsEmpty { get; }
        DocumentPosition CaretPosition { get; set; }
        DocumentRange Selection { get; set; }
        DocumentSelectionCollection Selections { get; }
        CharacterProperties DefaultCharacterProperties { get; }

        void BeginUpdate();

        void EndUpdate();

        CharacterProperties BeginUpdateCharacters(DocumentRange range);

        void EndUpdateCharacters(CharacterProperties properties);

        DocumentPosition CreatePosition(int start);

        DocumentRange CreateRange(DocumentPosition start, int length);

        DocumentRange[] FindAll(Regex regex);

        DocumentRange[] FindAll(string text, SearchOptions options);

        string GetText(DocumentRange range);

        string GetHtmlText(DocumentRange range, object uriProvider);

        void Replace(DocumentRange range, string text);

        void ApplySyntaxHighlight(List<SyntaxHighlightToken> tokens);
    }

    public static class DocumentRangeExtensions
    {
        /// <summary>A copy of the ranges that later edits do not change.</summary>
        public static object GetAsFrozen(this DocumentRange[] ranges)
        {
            return ranges.ToArray();
        }
    }

    public class SyntaxHighlightProperties
    {
        public Color? ForeColor { get; set; }
        public Color? BackColor { get; set; }
    }

    public class SyntaxHighlightToken
    {
        public SyntaxHighlightToken(int start, int length, SyntaxHighlightProperties properties)
        {
            Start = start;
            Length = length;
            Properties = properties;
        }

        public int Start { get; }
        public int Length { get; }
        public int End => Start + Length;
        public SyntaxHighlightProperties Properties { get; }
    }

    internal sealed class TextPosition : DocumentPosition
    {
        private readonly RichTextDocument m_document;

        internal TextPosition(int offset, RichTextDocument document = null)
        {
            Offset = offset;
            m_document = document;
        }

        internal int Offset { get; }

        public int ToInt()
        {
            return Offset;
        }

        public SubDocument BeginUpdateDocument()
        {
            return m_document;
        }

        /// <summary>
        /// Does nothing in this stub; in DevExpress it ends the update begun by
        /// BeginUpdateDocument.
        /// </summary>
        public void EndUpdateDocument(SubDocument document)
        {
        }
    }

    internal sealed class TextRange : DocumentRange
    {
        internal TextRange(int start, int end, RichTextDocument document)
        {
            Start = new TextPosition(start, document);
            End = new TextPosition(end, document);
        }

        public DocumentPosition Start { get; }
        public DocumentPosition End { get; }
        public int Length => End.ToInt() - Start.ToInt();
    }

    /// <summary>Character properties applied at once to a range of the box.</summary>
    internal sealed class RangeCharacters : CharacterProperties
    {
        private readonly RichTextBox m_box;
        private readonly int m_start;
        private readonly int m_length;
        private string m_fontName;
        private float? m_fontSize;
        private bool? m_bold;
        private Color? m_foreColor;
        private Color? m_backColor;

        internal RangeCharacters(RichTextBox box, int start, int length)
        {
            m_box = box;
            m_start = start;
            m_length = length;
        }

        public string FontName
        {
            get => m_fontName ?? m_box.Font.Name;
            set
            {
                m_fontName = value;
                Apply(b => b.SelectionFont = new Font(value, b.SelectionFont?.Size ?? b.Font.Size, b.SelectionFont?.Style ?? FontStyle.Regular));
            }
        }

        public float? FontSize
        {
            get => m_fontSize ?? m_box.Font.Size;
            set
            {
                m_fontSize = value;
                if (value.HasValue)
                {
                    Apply(b => b.SelectionFont = new Font(b.SelectionFont ?? b.Font, FontStyle.Regular).WithSize(value.Value));
                }
            }
        }

        public bool? Bold
        {
            get => m_bold;
            set
            {
                m_bold = value;
                Apply(b =>
                {
                    Font font = b.SelectionFont ?? b.Font;
                    b.SelectionFont = new Font(font, value == true ? font.Style | FontStyle.Bold : font.Style & ~FontStyle.Bold);
                });
            }
        }

        public Color? ForeColor
        {
            get => m_foreColor;
            set
            {
                m_foreColor = value;
                Apply(b => b.SelectionColor = value ?? b.ForeColor);
            }
        }

        public Color? BackColor
        {
            get => m_backColor;
            set
            {
                m_backColor = value;
                Apply(b => b.SelectionBackColor = value ?? b.BackColor);
            }
        }

        /// <summary>
        /// Underline and UnderlineColor are only stored and never drawn in this stub, unlike
        /// DevExpress, which underlines the range.
        /// </summary>
        public UnderlineType? Underline { get; set; }
        public Color? UnderlineColor { get; set; }

        private void Apply(Action<RichTextBox> action)
        {
            if (m_length < 0)
            {
                return;
            }
            int selectionStart = m_box.SelectionStart;
            int selectionLength = m_box.SelectionLength;
            m_box.Select(m_start, m_length);
            action(m_box);
            m_box.Select(selectionStart, selectionLength);
        }
    }

    /// <summary>The whole-box character defaults: font, colours.</summary>
    internal sealed class DefaultCharacters : CharacterProperties
    {
        private readonly RichTextBox m_box;

        internal DefaultCharacters(RichTextBox box)
        {
            m_box = box;
        }

        public string FontName
        {
            get => m_box.Font.Name;
            set => m_box.Font = new Font(value, m_box.Font.Size, m_box.Font.Style);
        }

        public float? FontSize
        {
            get => m_box.Font.Size;
            set
            {
                if (value.HasValue)
                {
                    m_box.Font = new Font(m_box.Font.FontFamily, value.Value, m_box.Font.Style);
                }
            }
        }

        public bool? Bold
        {
            get => m_box.Font.Bold;
            set => m_box.Font = new Font(m_box.Font, value == true ? m_box.Font.Style | FontStyle.Bold : m_box.Font.Style & ~FontStyle.Bold);
        }

        public Color? ForeColor
        {
            get => m_box.ForeColor;
            set => m_box.ForeColor = value ?? SystemColors.WindowText;
        }

        public Color? BackColor
        {
            get => m_box.BackColor;
            set => m_box.BackColor = value ?? SystemColors.Window;
        }

        /// <summary>
        /// As with a range, the underline settings are only stored and never applied to the box.
        /// </summary>
        public UnderlineType? Underline { get; set; }
        public Color? UnderlineColor { get; set; }
    }

    internal sealed class SelectionCollection : List<DocumentRange>, DocumentSelectionCollection
    {
        private readonly RichTextDocument m_document;

        internal SelectionCollection(RichTextDocument document)
        {
            m_document = document;
        }

        /// <summary>
        /// A RichTextBox has a single selection, so each added range replaces the box's selection
        /// and only the last one shows, while DevExpress shows every range in Selections; Clear
        /// only empties the list and leaves the box's selection as it is.
        /// </summary>
        public new void Add(DocumentRange range)
        {
            base.Add(range);
            m_document.Selection = range;
        }
    }

    /// <summary>The Document API over the text of a RichTextBox (offsets are character indexes).</summary>
    internal sealed class RichTextDocument : Document
    {
        private readonly RichTextBox m_box;

        internal RichTextDocument(RichTextBox box)
        {
            m_box = box;
            DefaultCharacterProperties = new DefaultCharacters(box);
            Selections = new SelectionCollection(this);
        }

        public DocumentRange Range => new TextRange(0, m_box.TextLength, this);
        public int Length => m_box.TextLength;
        public bool IsEmpty => m_box.TextLength == 0;
        public CharacterProperties DefaultCharacterProperties { get; }
        public DocumentSelectionCollection Selections { get; }

        public DocumentPosition CaretPosition
        {
            get => new TextPosition(m_box.SelectionStart, this);
            set => m_box.Select(Math.Min(value?.ToInt() ?? 0, m_box.TextLength), 0);
        }

        public DocumentRange Selection
        {
            get => new TextRange(m_box.SelectionStart, m_box.SelectionStart + m_box.SelectionLength, this);
            set
            {
                if (value != null)
                {
                    m_box.Select(value.Start.ToInt(), value.End.ToInt() - value.Start.ToInt());
                }
            }
        }

        /// <summary>
        /// BeginUpdate and EndUpdate do nothing in this stub, so each edit between them reaches the
        /// box at once, whereas DevExpress defers the update until EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        public CharacterProperties BeginUpdateCharacters(DocumentRange range)
        {
            return new RangeCharacters(m_box, range.Start.ToInt(), range.End.ToInt() - range.Start.ToInt());
        }

        /// <summary>
        /// Does nothing in this stub, because each RangeCharacters setter has already changed the
        /// box; in DevExpress this call completes the changes begun with BeginUpdateCharacters.
        /// </summary>
        public void EndUpdateCharacters(CharacterProperties properties)
        {
        }

        public DocumentPosition CreatePosition(int start)
        {
            return new TextPosition(start, this);
        }

        public DocumentRange CreateRange(DocumentPosition start, int length)
        {
            return new TextRange(start.ToInt(), start.ToInt() + length, this);
        }

        public DocumentRange[] FindAll(Regex regex)
        {
            return regex.Matches(m_box.Text).Cast<Match>().Where(m => m.Length > 0).Select(m => (DocumentRange)new TextRange(m.Index, m.Index + m.Length, this)).ToArray();
        }

        public DocumentRange[] FindAll(string text, SearchOptions options)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new DocumentRange[0];
            }
            string pattern = Regex.Escape(text);
            if ((options & SearchOptions.WholeWord) != 0)
            {
                pattern = $@"\b{pattern}\b";
            }
            return FindAll(new Regex(pattern, (options & SearchOptions.CaseSensitive) != 0 ? RegexOptions.None : RegexOptions.IgnoreCase));
        }

        public string GetText(DocumentRange range)
        {
            int start = Math.Max(0, Math.Min(range.Start.ToInt(), m_box.TextLength));
            int end = Math.Max(start, Math.Min(range.End.ToInt(), m_box.TextLength));
            return m_box.Text.Substring(start, end - start);
        }

        public string GetHtmlText(DocumentRange range, object uriProvider)
        {
            // The uriProvider is ignored and only the plain text is exported, its lines joined by
            // line-break tags, while DevExpress writes the formatting of the range into the HTML
            // as well.
            return ToHtml(GetText(range));
        }

        public void Replace(DocumentRange range, string text)
        {
            m_box.Select(range.Start.ToInt(), range.End.ToInt() - range.Start.ToInt());
            m_box.SelectedText = text ?? string.Empty;
        }

        public DocumentRange InsertText(DocumentPosition position, string text)
        {
            int start = Math.Min(position.ToInt(), m_box.TextLength);
            m_box.Select(start, 0);
            m_box.SelectedText = text ?? string.Empty;
            return new TextRange(start, start + (text?.Length ?? 0), this);
        }

        public void ApplySyntaxHighlight(List<SyntaxHighlightToken> tokens)
        {
            // Only ForeColor is applied, and it is written into the box's own character
            // formatting; a token's BackColor is ignored, unlike DevExpress, which applies both
            // colours.
            foreach (SyntaxHighlightToken token in tokens.Where(t => t.Properties?.ForeColor != null))
            {
                new RangeCharacters(m_box, token.Start, token.Length).ForeColor = token.Properties.ForeColor;
            }
        }

        internal static string ToHtml(string text)
        {
            IEnumerable<string> lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n').Select(System.Net.WebUtility.HtmlEncode);
            return "<html><body>" + string.Join("<br>", lines) + "</body></html>";
        }
    }

    internal static class FontExtensions
    {
        internal static Font WithSize(this Font font, float size)
        {
            return new Font(font.FontFamily, size, font.Style);
        }
    }
}

namespace DevExpress.XtraRichEdit.Export
{
    [Flags]
    public enum DocumentPropertyNames
    {
        None = 0,
        All = -1
    }
}

namespace DevExpress.XtraRichEdit.Model
{
    internal static class ModelPlaceholder
    {
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    using DevExpress.Utils.Commands;

    public class RichEditCommandId
    {
        private readonly string m_name;

        private RichEditCommandId(string name)
        {
            m_name = name;
        }

        public static readonly RichEditCommandId FileSave = new RichEditCommandId(nameof(FileSave));
        public static readonly RichEditCommandId PasteSelection = new RichEditCommandId(nameof(PasteSelection));
        public static readonly RichEditCommandId Undo = new RichEditCommandId(nameof(Undo));

        public override string ToString()
        {
            return m_name;
        }
    }

    public abstract class RichEditCommand
    {
        protected RichEditCommand(IRichEditControl control)
        {
            Control = control;
        }

        public IRichEditControl Control { get; }

        /// <summary>
        /// Runs the command with no UI state, and nothing in this stub checks first whether the
        /// command can run, whereas DevExpress checks that the command is enabled.
        /// </summary>
        public virtual void Execute()
        {
            ForceExecute(null);
        }

        public virtual void ForceExecute(ICommandUIState state)
        {
            ExecuteCore();
        }

        /// <summary>
        /// Empty in this stub, so SaveDocumentCommand and PasteSelectionCoreCommand do nothing when
        /// executed, whereas DevExpress saves the document or pastes.
        /// </summary>
        protected virtual void ExecuteCore()
        {
        }
    }

    public class PasteSelectionCommand : RichEditCommand
    {
        public PasteSelectionCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected virtual RichEditCommand CreateInsertObjectCommand()
        {
            return null;
        }

        /// <summary>
        /// Pastes only through a subclass's CreateInsertObjectCommand; with the default null
        /// nothing is pasted, unlike DevExpress, where this command pastes from the clipboard.
        /// </summary>
        protected override void ExecuteCore()
        {
            CreateInsertObjectCommand()?.ForceExecute(null);
        }
    }

    public class SaveDocumentCommand : RichEditCommand
    {
        public SaveDocumentCommand(IRichEditControl control)
            : base(control)
        {
        }
    }
}

namespace DevExpress.XtraRichEdit.Commands.Internal
{
    public abstract class PasteSource
    {
    }

    public class ClipboardPasteSource : PasteSource
    {
    }

    public class PasteSelectionCoreCommand : RichEditCommand
    {
        public PasteSelectionCoreCommand(IRichEditControl control, PasteSource pasteSource)
            : base(control)
        {
            PasteSource = pasteSource;
        }

        public PasteSource PasteSource { get; }
    }
}

namespace DevExpress.XtraRichEdit.Services
{
    public interface IRichEditCommandFactoryService
    {
        RichEditCommand CreateCommand(RichEditCommandId id);
    }

    public interface ISyntaxHighlightService
    {
        void Execute();

        void ForceExecute();
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    using DevExpress.XtraEditors.Repository;

    public class RepositoryItemRichEditFontSizeEdit : RepositoryItemComboBox
    {
        public RepositoryItemRichEditFontSizeEdit()
        {
            Items.AddRange(new object[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 });
        }

        public RichEditControl Control { get; set; }
    }
}

namespace DevExpress.XtraRichEdit.UI
{
    using System.ComponentModel;
    using DevExpress.XtraBars;

    /// <summary>Links rich-edit bar items to a control: the items only show, they do not act.</summary>
    public class RichEditBarController : Component, ISupportInitialize
    {
        public RichEditBarController(IContainer container)
        {
            container?.Add(this);
        }

        public RichEditControl Control { get; set; }
        public List<BarItem> BarItems { get; } = new List<BarItem>();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ControlCommandBarBase : Bar
    {
        public RichEditControl Control { get; set; }
    }

    public class CommonBar : ControlCommandBarBase
    {
    }

    public class FontBar : ControlCommandBarBase
    {
    }

    public class ParagraphBar : ControlCommandBarBase
    {
    }

    public class ChangeFontNameItem : BarEditItem
    {
    }

    public class ChangeFontSizeItem : BarEditItem
    {
    }

    public class ChangeFontColorItem : BarButtonItem
    {
    }

    public class ChangeFontHighlightColorItem : BarButtonItem
    {
    }

    public class ClearFormattingItem : BarButtonItem
    {
    }

    public class PasteSpecialItem : BarButtonItem
    {
    }

    public class RedoItem : BarButtonItem
    {
    }

    public class UndoItem : BarButtonItem
    {
    }

    public class ShowFontFormItem : BarButtonItem
    {
    }

    public class ShowParagraphFormItem : BarButtonItem
    {
    }

    public class ToggleBulletedListItem : BarCheckItem
    {
    }

    public class ToggleNumberingListItem : BarCheckItem
    {
    }

    public class ToggleFontBoldItem : BarCheckItem
    {
    }

    public class ToggleFontItalicItem : BarCheckItem
    {
    }

    public class ToggleFontStrikeoutItem : BarCheckItem
    {
    }

    public class ToggleFontUnderlineItem : BarCheckItem
    {
    }

    public class ToggleParagraphAlignmentCenterItem : BarCheckItem
    {
    }

    public class ToggleParagraphAlignmentLeftItem : BarCheckItem
    {
    }

    public class ToggleParagraphAlignmentRightItem : BarCheckItem
    {
    }
}

namespace DevExpress.XtraSpellChecker
{
    public interface ISpellChecker
    {
    }

    /// <summary>No spell checking is done.</summary>
    public class SpellChecker : Component, ISpellChecker
    {
        public void SetShowSpellCheckMenu(Control control, bool show)
        {
        }
    }
}
