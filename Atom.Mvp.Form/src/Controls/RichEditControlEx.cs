/*
 * Hosts a DevExpress rich edit control inside a user control and adds plain-text or RTF loading,
 * change tracking, search highlighting and cancel-on-Escape around it. Content goes in through
 * LoadRichText, which either hands a UTF-8 stream to the editor or assigns plain Text, and then
 * resets Modified, the undo history and the local modified flag. Internal changes such as loading,
 * recoloring and searching set m_bSearchModified so that the ContentChanged handler does not treat
 * them as user edits. User edits are detected from key releases and editor content events, and are
 * reported through ContentChanged, NewLineEntered and CancelEdit. The formatting toolbars are
 * built only the first time ReadOnly is set to false. From then on, AllowRichText and ReadOnly
 * together decide whether the toolbars are visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraLayout.Customization;
using DevExpress.XtraRichEdit;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraRichEdit.UI;
using DevExpress.XtraTab;
using DevExpress.XtraRichEdit.API.Native;
using Atom.Core;

namespace Atom.Mvp.Form.Controls
{
	public class RichEditControlEx : DevExpress.XtraEditors.XtraUserControl, IControlEx
    {
        /// <summary>
        /// Selects the LoadRichText path: a document stream when true, the Text property when
        /// false. Together with ReadOnly, it also decides toolbar visibility in AdaptReadOnly.
        /// </summary>
        bool m_bRichText = false;
        /// <summary>
        /// Set by qualifying key releases and user content changes, and cleared only by
        /// OnPreCoreControl_Load. It decides whether Escape asks for confirmation and whether
        /// SetColors resets the modified baseline.
        /// </summary>
        bool m_bPlainTextModified = false;
        /// <summary>
        /// True while this class changes the document itself, so that OnCoreControl_ContentChanged
        /// ignores the resulting events. Each method that sets it resets it in a finally block.
        /// </summary>
        bool m_bSearchModified = false;
        /// <summary>
        /// Null or empty means SearchForText only clears selections and adds no highlights.
        /// </summary>
        string m_strSearchText = null;
        /// <summary>
        /// Read only by AdjustSize, and applied there only while the control is editable. A value
        /// of 0 imposes no minimum.
        /// </summary>
        int m_nMinimumEditHeight = 0;

        public RichEditControlEx()
        {
            // Creates m_pRichEditControl and components. The font sync and the event wiring below
            // dereference the editor, so this call must come first.
            InitializeComponent();

            // Copies the document's default font into this control's Font. SyncRichEditFont later
            // copies it back when the document is emptied, so both start out matching.
            SyncControlFont();

            // Relays focus changes of the inner editor as this control's own focus events.
            m_pRichEditControl.GotFocus += new EventHandler(OnCoreControl_Enter);
            m_pRichEditControl.LostFocus += new EventHandler(OnCoreControl_Leave);

            // Every link-open request from the inner editor passes through OnOpenLink before
            // reaching subscribers of OpenLink.
            m_pRichEditControl.OpenLink += new EventHandler<string>(OnOpenLink);
        }

        /// <summary>
        /// Raised from the key handler when Enter is released while the control is editable. The
        /// modified flag has already been set by then.
        /// </summary>
        public event EventHandler NewLineEntered;
        public event EventHandler<string> OpenLink;
        /// <summary>
        /// Raised on Escape when AllowCancelWithEscape is true, provided there are no unsaved edits
        /// or the user confirmed the prompt.
        /// </summary>
        public event EventHandler CancelEdit;
        /// <summary>
        /// Raised only for content events that pass the filter in OnCoreControl_ContentChanged, not
        /// for loads, recoloring or search highlighting.
        /// </summary>
        public event EventHandler ContentChanged;

        [DescriptionAttribute("The internal richtextbox control"),
        CategoryAttribute("Internal Controls"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RichEditControl RichTextBox { get { return m_pRichEditControl; } }

        [DescriptionAttribute("Determines if the TAB key moves to the next control or enters a TAB character in the richtextbox"),
        CategoryAttribute("Behavior")]
        public bool AcceptsTab { get { return m_pRichEditControl.AcceptsTab; } set { m_pRichEditControl.AcceptsTab = value; } }

        /// <summary>
        /// The setter does nothing unless the value actually changes. Setting it to false restricts
        /// the document to basic formatting, makes HTML the default save format, strips document
        /// properties from HTML and RTF exports, and builds the toolbar. Setting it back to true
        /// leaves those options as they were and only hides the bars.
        /// </summary>
        [DescriptionAttribute("Determines if this control can be edited"),
        CategoryAttribute("Behavior")]
        public bool ReadOnly {
            get { return m_pRichEditControl.ReadOnly; }
            set
            {
                if (m_pRichEditControl.ReadOnly != value)
                {
                    m_pRichEditControl.ReadOnly = value;

                    if (value == false)
                    {
                        // These capabilities are disabled rather than hidden, so bookmarks,
                        // fields, pictures, tables and the other listed features are off while the
                        // document is edited.
                        m_pRichEditControl.Options.DocumentCapabilities.Bookmarks = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.Comments = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.EndNotes = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.Fields = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.FootNotes = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.HeadersFooters = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.Hyperlinks = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.InlinePictures = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.InlineShapes = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.ParagraphFrames = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.ParagraphStyle = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.ParagraphTabs = DocumentCapability.Disabled;
                        m_pRichEditControl.Options.DocumentCapabilities.Tables = DocumentCapability.Disabled;

                        // Applies to save operations on the editor that do not name a format.
                        m_pRichEditControl.Options.DocumentSaveOptions.DefaultFormat = DocumentFormat.Html;

                        // With None, HTML and RTF output carry no document property metadata.
                        m_pRichEditControl.Options.Export.Html.ExportedDocumentProperties = DevExpress.XtraRichEdit.Export.DocumentPropertyNames.None;
                        m_pRichEditControl.Options.Export.Rtf.ExportedDocumentProperties = DevExpress.XtraRichEdit.Export.DocumentPropertyNames.None;

                        m_pRichEditControl.Options.Export.Rtf.ExportTheme = false;

                        // Builds the toolbar once per instance; the barManager1 null check inside
                        // makes later calls no-ops.
                        InitRichEditToolBar();
                    }

                    // Called for both directions, so the bars appear when the control becomes
                    // editable and disappear when it returns to read-only.
                    AdaptReadOnly();
                }
            }
        }

        /// <summary>
        /// Changing this affects the next LoadRichText call, not content that is already loaded.
        /// Toolbar visibility is updated only if the bars have been built.
        /// </summary>
        public bool AllowRichText
        {			
			get { return m_bRichText; }
            set
            {
                if ( m_bRichText != value ) 
                { 
                    m_bRichText = value;
                    AdaptReadOnly();
                }
            }
        }

        /// <summary>
        /// Consumed by AdjustSize; setting it does not resize the control by itself.
        /// </summary>
        public int MinimumEditHeight
        {
            get { return m_nMinimumEditHeight; }
            set { m_nMinimumEditHeight = value; }
        }

        /// <summary>
        /// Every assignment reruns SearchForText immediately, even when the value is unchanged.
        /// </summary>
        public string SearchText
        {
            get { return m_strSearchText; }
            set
            {
                m_strSearchText = value; 
                
                SearchForText();
            }
        }

        public bool DisableContextMenu { get { return m_pRichEditControl.DisableContextMenu; } set { m_pRichEditControl.DisableContextMenu = value; } }

        public bool AllowInternalLinks { get { return m_pRichEditControl.AllowInternalLinks; } set { m_pRichEditControl.AllowInternalLinks = value; } }

        /// <summary>
        /// The top dock's height plus a 3-pixel margin; before the toolbar exists, only the margin
        /// counts. For example, a 24-pixel dock gives 27.
        /// </summary>
        public int ToolbarHeight { get { return m_barDockControl0 == null ? 3 : m_barDockControl0.Height + 3; } }

        /// <summary>
        /// Defaults to true through the field initializer below.
        /// </summary>
        public bool AllowCancelWithEscape { get { return m_bAllowCancelWithEscape; } set { m_bAllowCancelWithEscape = value; } }
        bool m_bAllowCancelWithEscape = true;

        public bool CanUndo { get { return m_pRichEditControl.CanUndo; } }

        public bool CanRedo { get { return m_pRichEditControl.CanRedo; } }
        
        public void DoUndo ()
        {
            m_pRichEditControl.Undo ();
        }

        public void DoRedo ()
        {
            m_pRichEditControl.Redo ();
        }

		/// <summary>
		/// Runs construction, toolbar creation and RTF loading once on a throwaway instance that is
		/// disposed immediately. The object initializer sets AllowRichText before ReadOnly, so the
		/// bars are already rich-text enabled when InitRichEditToolBar runs. Because the sample
		/// text is non-empty and rich text is on, it goes through LoadDocument.
		/// </summary>
		public static void PreLoad()
        {
            using (var pSample = new RichEditControlEx() { AllowRichText = true, ReadOnly = false })
            {
                pSample.LoadRichText("{\\rtf1\\ansi\\ansicpg1252\\fromhtml1 \\deff0\\deflang2057{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Microsoft Sans Serif;}{\\f1\\fnil\\fcharset0 Courier New;}}\r\n" +
                             "		 {\\colortbl ;\\red0\\green0\\blue0;\\red255\\green255\\blue255;}\r\n" +
                             "		 \\pard\\plain\\f0\\fs17\\cf1 This user does not have a signature on file. Please contact the system administrator.\\par");
            }
        }

        public void EnablePopupMenu(bool value)
        {
            // Turning the menu off maps to Hidden, not Disabled.
            m_pRichEditControl.Options.Behavior.ShowPopupMenu = value ? DocumentCapability.Enabled : DocumentCapability.Hidden;
        }

        /// <summary>
        /// Sizes this control to fit the inner editor plus the toolbar and returns the resulting
        /// height. The editor uses vertical auto-size, so its Height follows its content. Example:
        /// MaximumSize height 200 with a 27-pixel toolbar caps the editor at 173. An editor 22 high
        /// gives 49, which becomes 100 if the control is editable and MinimumEditHeight is 100.
        /// </summary>
        public int AdjustSize()
        {
            int nToolbarHeight = ToolbarHeight;
            
            // Size.Empty means no maximum was set, so the editor's own maximum is left untouched.
            if (this.MaximumSize != Size.Empty)
            {
                int nMaximumSize = this.MaximumSize.Height - nToolbarHeight;

                if (m_pRichEditControl.MaximumSize.Height != nMaximumSize)
                {
                    // The editor takes the outer maximum width and the remaining height.
                    m_pRichEditControl.MaximumSize = new Size(this.MaximumSize.Width, nMaximumSize);
                }
            }

            int nHeight = m_pRichEditControl.Height + nToolbarHeight;
            
            // The minimum applies only while editable, so read-only controls shrink to their
            // content.
            if ( !this.ReadOnly && nHeight < m_nMinimumEditHeight ) 
            { 
                nHeight = m_nMinimumEditHeight;
            }

            if (this.Height != nHeight)
            {
                this.Height = nHeight;
            }

            return nHeight;
        }

        /// <summary>
        /// Replaces the content and resets the change baseline. Null or empty text, or any text
        /// while rich mode is off, is assigned to Text. Otherwise the string is encoded as UTF-8
        /// and read through LoadDocument. The finally block ends the update batch and clears
        /// Modified, the undo history and the modified flag even if loading throws; the exception
        /// still propagates.
        /// </summary>
        public void LoadRichText ( string text )
        {
            try
            {
                // Keeps the content events raised during loading from counting as user edits.
                m_bSearchModified = true;

                m_pRichEditControl.BeginUpdate ();

                if ( m_bRichText && !EnumerableTools.IsNullOrEmpty(text) ) 
                {
                    // The stream only needs to live for the duration of LoadDocument, so it is
                    // disposed right after.
                    using (var pStream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                    {
                        m_pRichEditControl.LoadDocument(pStream);
                    }
                }
                else
                {
                    m_pRichEditControl.Text = text;
                }
            }
            finally
            {
                m_pRichEditControl.EndUpdate ();
                OnPreCoreControl_Load ();
                m_bSearchModified = false;
            }
        }

        /// <summary>
        /// Applies the colors to this control, to the editor's text appearance and to the
        /// document's default character properties. The modified flag is captured first. If the
        /// user had pending edits, the baseline is kept; otherwise Modified and undo are reset, so
        /// recoloring does not look like an edit.
        /// </summary>
        public void SetColors(Color foreColor, Color backColor)
        {
            BackColor = backColor;
            ForeColor = foreColor;

            if (m_pRichEditControl != null)
            {
                bool bPlainTextModified = m_bPlainTextModified;

                try
                {
                    m_bSearchModified = true;

                    m_pRichEditControl.BeginUpdate();

                    m_pRichEditControl.Appearance.Text.ForeColor = foreColor;
                    m_pRichEditControl.Appearance.Text.BackColor = backColor;

                    if (m_pRichEditControl.Document != null)
                    {
                        // Changes to the default character properties are batched; the finally
                        // block closes the batch when Document exists.
                        m_pRichEditControl.Document.BeginUpdate();

                        m_pRichEditControl.Document.DefaultCharacterProperties.ForeColor = foreColor;
                        m_pRichEditControl.Document.DefaultCharacterProperties.BackColor = backColor;
                    }
                }
                finally
                {
                    m_pRichEditControl?.Document?.EndUpdate();
                    m_pRichEditControl.EndUpdate();

                    // Uses the flag captured before the update, because content events during the
                    // update are suppressed and cannot change it.
                    if (!bPlainTextModified) { OnPreCoreControl_Load(); }

                    m_bSearchModified = false;
                }
            }
        }

        /// <summary>
        /// Marks Tab key presses as handled, so no tab character reaches the editor through
        /// KeyPress.
        /// </summary>
        private void OnCoreControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\t')
            {
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// After the inner editor passes validation, this control runs its own Validate.
        /// </summary>
        private void OnCoreControl_Validated(object sender, EventArgs e)
        {
            Validate();
        }

        #region Private Members

        /// <summary>
        /// Created in InitializeComponent. The bar manager and bar controller built later are added
        /// to it, so Dispose releases them through this container.
        /// </summary>
        IContainer components;
        BarManager barManager1;
        FontBar m_barFont;
        ChangeFontNameItem m_itemFontName;
        DevExpress.XtraEditors.Repository.RepositoryItemFontEdit m_itemRepositoryItemFontEdit;
        ChangeFontSizeItem m_itemFontSize;
        DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit m_itemRepositoryItemRichEditFontSizeEdit;
        ToggleFontBoldItem m_itemFontBold;
        ToggleFontItalicItem m_itemFontItalic;
        ToggleFontUnderlineItem m_itemFontUnderline;
        ToggleFontStrikeoutItem m_itemFontStrikeout;
        ChangeFontColorItem m_itemFontColor;
        ChangeFontHighlightColorItem m_itemFontHighlightColor;
        ClearFormattingItem m_itemClearFormatting;
        ShowFontFormItem m_itemShowFontForm;
        ParagraphBar m_barParagraph;
        ToggleBulletedListItem m_itemBullets;
        ToggleNumberingListItem m_itemNumbering;
        ToggleParagraphAlignmentLeftItem m_itemAlignLeft;
        ToggleParagraphAlignmentCenterItem m_itemAlignCenter;
        ToggleParagraphAlignmentRightItem m_itemAlignRight;
        ShowParagraphFormItem m_itemShowParagraphForm;
        CommonBar m_barCommon;
        PasteSpecialItem m_itemPaste;
        UndoItem m_itemUndo;
        RedoItem m_itemRedo;
        /// <summary>
        /// The top dock that holds the three bars. Its Height is what ToolbarHeight reads.
        /// </summary>
        DevExpress.XtraBars.BarDockControl m_barDockControl0;
        DevExpress.XtraBars.BarDockControl m_barDockControl1;
        DevExpress.XtraBars.BarDockControl m_barDockControl2;
        DevExpress.XtraBars.BarDockControl m_barDockControl3;
        RichEditBarController m_pBarController;

        /// <summary>
        /// Builds a bar manager with font, paragraph and common bars docked at the top and bound to
        /// the inner editor. It also builds a RichEditBarController that connects each item to the
        /// editor's commands. The barManager1 null check limits this to the first call per
        /// instance. Initial bar visibility follows m_bRichText, and AdaptReadOnly adjusts it
        /// afterwards.
        /// </summary>
        private void InitRichEditToolBar()
        {
            if (barManager1 == null)
            {
                this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
                this.m_barFont = new DevExpress.XtraRichEdit.UI.FontBar();
                this.m_itemShowFontForm = new DevExpress.XtraRichEdit.UI.ShowFontFormItem();
                this.m_itemFontName = new DevExpress.XtraRichEdit.UI.ChangeFontNameItem();
                this.m_itemRepositoryItemFontEdit = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
                this.m_itemFontSize = new DevExpress.XtraRichEdit.UI.ChangeFontSizeItem();
                this.m_itemRepositoryItemRichEditFontSizeEdit = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit();
                this.m_itemFontBold = new DevExpress.XtraRichEdit.UI.ToggleFontBoldItem();
                this.m_itemFontItalic = new DevExpress.XtraRichEdit.UI.ToggleFontItalicItem();
                this.m_itemFontUnderline = new DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem();
                this.m_itemFontStrikeout = new DevExpress.XtraRichEdit.UI.ToggleFontStrikeoutItem();
                this.m_itemFontColor = new DevExpress.XtraRichEdit.UI.ChangeFontColorItem();
                this.m_itemFontHighlightColor = new DevExpress.XtraRichEdit.UI.ChangeFontHighlightColorItem();
                this.m_itemClearFormatting = new DevExpress.XtraRichEdit.UI.ClearFormattingItem();
                this.m_barParagraph = new DevExpress.XtraRichEdit.UI.ParagraphBar();
                this.m_itemShowParagraphForm = new DevExpress.XtraRichEdit.UI.ShowParagraphFormItem();
                this.m_itemBullets = new DevExpress.XtraRichEdit.UI.ToggleBulletedListItem();
                this.m_itemAlignLeft = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem();
                this.m_itemAlignCenter = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem();
                this.m_itemAlignRight = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem();
                this.m_barCommon = new DevExpress.XtraRichEdit.UI.CommonBar();
                this.m_itemPaste = new DevExpress.XtraRichEdit.UI.PasteSpecialItem();
                this.m_itemUndo = new DevExpress.XtraRichEdit.UI.UndoItem();
                this.m_itemRedo = new DevExpress.XtraRichEdit.UI.RedoItem();
                this.m_barDockControl0 = new DevExpress.XtraBars.BarDockControl();
                this.m_barDockControl1 = new DevExpress.XtraBars.BarDockControl();
                this.m_barDockControl2 = new DevExpress.XtraBars.BarDockControl();
                this.m_barDockControl3 = new DevExpress.XtraBars.BarDockControl();
                this.m_itemNumbering = new DevExpress.XtraRichEdit.UI.ToggleNumberingListItem();
                this.m_pBarController = new DevExpress.XtraRichEdit.UI.RichEditBarController(this.components);
                ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_itemRepositoryItemFontEdit)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_itemRepositoryItemRichEditFontSizeEdit)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_pBarController)).BeginInit();
                // 
                // barManager1
                // 
                this.barManager1.AllowCustomization = false;
                // Users can neither customize, move nor pop up a list of these bars.
                this.barManager1.AllowMoveBarOnToolbar = false;
                this.barManager1.AllowQuickCustomization = false;
                this.barManager1.AllowShowToolbarsPopup = false;
                this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_barFont,
            this.m_barParagraph,
            this.m_barCommon});
                this.barManager1.DockControls.Add(this.m_barDockControl0);
                this.barManager1.DockControls.Add(this.m_barDockControl1);
                this.barManager1.DockControls.Add(this.m_barDockControl2);
                this.barManager1.DockControls.Add(this.m_barDockControl3);
                // Hosts the bar docks inside this user control.
                this.barManager1.Form = this;
                this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_itemFontName,
            this.m_itemFontSize,
            this.m_itemFontBold,
            this.m_itemFontItalic,
            this.m_itemFontUnderline,
            this.m_itemFontStrikeout,
            this.m_itemFontColor,
            this.m_itemFontHighlightColor,
            this.m_itemClearFormatting,
            this.m_itemShowFontForm,
            this.m_itemBullets,
            this.m_itemNumbering,
            this.m_itemAlignLeft,
            this.m_itemAlignCenter,
            this.m_itemAlignRight,
            this.m_itemShowParagraphForm,
            this.m_itemPaste,
            this.m_itemUndo,
            this.m_itemRedo});
                // Kept above the highest item Id assigned below, which is 59.
                this.barManager1.MaxItemId = 64;
                this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.m_itemRepositoryItemFontEdit,
            this.m_itemRepositoryItemRichEditFontSizeEdit});
                // 
                // m_barFont
                // 
                this.m_barFont.Control = this.m_pRichEditControl;
                // Each bar sits in row 0, with DockCol ordering them left to right: font 0,
                // paragraph 1, common 2.
                this.m_barFont.DockCol = 0;
                this.m_barFont.DockRow = 0;
                this.m_barFont.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
                this.m_barFont.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemShowFontForm),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemFontName, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "fontFaceName", ""),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemFontSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemFontBold),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemFontItalic),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemFontUnderline),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemFontStrikeout),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemFontColor, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "fontColor", ""),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemFontHighlightColor, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "highlightColor", ""),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemClearFormatting, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "clearFormating", "")});
                this.m_barFont.OptionsBar.AllowQuickCustomization = false;
                this.m_barFont.OptionsBar.DisableCustomization = true;
                this.m_barFont.OptionsBar.DrawDragBorder = false;
                this.m_barFont.OptionsBar.DrawBorder = false;
                // Visibility at creation time; AdaptReadOnly also takes ReadOnly into account
                // later.
                this.m_barFont.Visible = this.m_bRichText;
                // 
                // m_itemShowFontForm
                // 
                this.m_itemShowFontForm.Id = 24;
                this.m_itemShowFontForm .Name = "tsmiFonts";
                // 
                // m_itemFontName
                // 
                this.m_itemFontName.Edit = this.m_itemRepositoryItemFontEdit;
                // Font name box width in pixels.
                this.m_itemFontName.EditWidth = 100;
                this.m_itemFontName.Id = 4;
                this.m_itemFontName.Name = "tsmiFontName";
                // 
                // m_itemRepositoryItemFontEdit
                // 
                this.m_itemRepositoryItemFontEdit.AutoHeight = false;
                this.m_itemRepositoryItemFontEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
                this.m_itemRepositoryItemFontEdit.Name = "m_pRepositoryItemFontEdit";
                // 
                // m_itemFontSize
                // 
                this.m_itemFontSize.Edit = this.m_itemRepositoryItemRichEditFontSizeEdit;
                this.m_itemFontSize.Id = 5;
                this.m_itemFontSize.Name = "tsmiFontSize";
                // 
                // m_itemRepositoryItemRichEditFontSizeEdit
                // 
                this.m_itemRepositoryItemRichEditFontSizeEdit.AutoHeight = false;
                this.m_itemRepositoryItemRichEditFontSizeEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
                // The font size editor reads its size list from the inner editor.
                this.m_itemRepositoryItemRichEditFontSizeEdit.Control = this.m_pRichEditControl;
                this.m_itemRepositoryItemRichEditFontSizeEdit.Name = "m_pRepositoryItemRichEditFontSizeEdit";
                // 
                // m_itemFontBold
                // 
                this.m_itemFontBold.Id = 8;
                this.m_itemFontBold.Name = "tsmiFontBold";
                // 
                // m_itemFontItalic
                // 
                this.m_itemFontItalic.Id = 9;
                this.m_itemFontItalic.Name = "tsmiFontItalic";
                // 
                // m_itemFontUnderline
                // 
                this.m_itemFontUnderline.Id = 10;
                this.m_itemFontUnderline.Name = "tsmiFontUnderline";
                // 
                // m_itemFontStrikeout
                // 
                this.m_itemFontStrikeout.Id = 11;
                this.m_itemFontStrikeout.Name = "tsmiFontStrikeout";
                // 
                // m_itemFontColor
                // 
                this.m_itemFontColor.Id = 16;
                this.m_itemFontColor.Name = "tsmiFontColor";
                // 
                // m_itemFontHighlightColor
                // 
                this.m_itemFontHighlightColor.Id = 17;
                this.m_itemFontHighlightColor.Name = "tsmiHighlightColor";
                // 
                // m_itemClearFormatting
                // 
                this.m_itemClearFormatting.Id = 38;
                this.m_itemClearFormatting.Name = "tsmiClearFormatting";
                // 
                // m_barParagraph
                // 
                this.m_barParagraph.Control = this.m_pRichEditControl;
                // The second column of the top row, right after the font bar.
                this.m_barParagraph.DockCol = 1;
                this.m_barParagraph.DockRow = 0;
                this.m_barParagraph.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
                this.m_barParagraph.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemShowParagraphForm, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemBullets, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "paragraphBullets", ""),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemNumbering),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemAlignLeft, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "alignParagraphLeft", ""),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemAlignCenter, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "alignmentCenter", ""),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_itemAlignRight, "", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Standard, "alignParagraphRight", "")});
                this.m_barParagraph.OptionsBar.AllowQuickCustomization = false;
                this.m_barParagraph.OptionsBar.DisableCustomization = true;
                this.m_barParagraph.OptionsBar.DrawDragBorder = false;
                this.m_barParagraph.Visible = this.m_bRichText;
                // 
                // m_itemShowParagraphForm
                // 
                this.m_itemShowParagraphForm.Id = 59;
                this.m_itemShowParagraphForm.Name = "tsmiShowParagraphForm";
                // 
                // m_itemBullets
                // 
                this.m_itemBullets.Id = 25;
                this.m_itemBullets.Name = "tsmiBullets";
                // 
                // m_itemAlignLeft
                // 
                this.m_itemAlignLeft.Id = 37;
                this.m_itemAlignLeft.Name = "tsmiAlignLeft";
                // 
                // m_itemAlignCenter
                // 
                this.m_itemAlignCenter.Id = 38;
                this.m_itemAlignCenter.Name = "tsmiAlignCenter";
                // 
                // m_itemAlignRight
                // 
                this.m_itemAlignRight.Id = 39;
                this.m_itemAlignRight.Name = "tsmiAlignRight";
                // 
                // m_barCommon
                // 
                this.m_barCommon.Control = this.m_pRichEditControl;
                // The third and last column of the top row.
                this.m_barCommon.DockCol = 2;
                this.m_barCommon.DockRow = 0;
                this.m_barCommon.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
                this.m_barCommon.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemPaste, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemUndo),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_itemRedo)});
                this.m_barCommon.OptionsBar.AllowQuickCustomization = false;
                this.m_barCommon.OptionsBar.DisableCustomization = true;
                this.m_barCommon.OptionsBar.DrawDragBorder = false;
                this.m_barCommon.Visible = this.m_bRichText;
                // 
                // m_itemPaste
                // 
                this.m_itemPaste.Id = 18;
                this.m_itemPaste.Name = "tsmiPaste";
                // 
                // m_itemUndo
                // 
                this.m_itemUndo.Id = 40;
                this.m_itemUndo.Name = "tsmiUndo";
                // 
                // m_itemRedo
                // 
                this.m_itemRedo.Id = 41;
                this.m_itemRedo.Name = "tsmiRedo";
                // 
                // m_barDockControl0
                // 
                this.m_barDockControl0.CausesValidation = false;
                // Only the top dock holds bars. The other three docks are registered with zero
                // width or height.
                this.m_barDockControl0.Dock = System.Windows.Forms.DockStyle.Top;
                this.m_barDockControl0.Location = new System.Drawing.Point(0, 0);
                this.m_barDockControl0.Manager = this.barManager1;
                this.m_barDockControl0.Size = new System.Drawing.Size(970, 24);
                // 
                // m_barDockControl1
                // 
                this.m_barDockControl1.CausesValidation = false;
                this.m_barDockControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.m_barDockControl1.Location = new System.Drawing.Point(0, 47);
                this.m_barDockControl1.Manager = this.barManager1;
                this.m_barDockControl1.Size = new System.Drawing.Size(970, 0);
                // 
                // m_barDockControl2
                // 
                this.m_barDockControl2.CausesValidation = false;
                this.m_barDockControl2.Dock = System.Windows.Forms.DockStyle.Left;
                this.m_barDockControl2.Location = new System.Drawing.Point(0, 24);
                this.m_barDockControl2.Manager = this.barManager1;
                this.m_barDockControl2.Size = new System.Drawing.Size(0, 23);
                // 
                // m_barDockControl3
                // 
                this.m_barDockControl3.CausesValidation = false;
                this.m_barDockControl3.Dock = System.Windows.Forms.DockStyle.Right;
                this.m_barDockControl3.Location = new System.Drawing.Point(970, 24);
                this.m_barDockControl3.Manager = this.barManager1;
                this.m_barDockControl3.Size = new System.Drawing.Size(0, 23);
                // 
                // m_itemNumbering
                // 
                this.m_itemNumbering.Id = 26;
                this.m_itemNumbering.Name = "tsmiNumbering";
                // The numbering item is linked into the paragraph bar and registered with the
                // controller, but Never hides it from view.
                this.m_itemNumbering.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                // 
                // m_pBarController
                // 
                this.m_pBarController.BarItems.Add(this.m_itemFontName);
                this.m_pBarController.BarItems.Add(this.m_itemFontSize);
                this.m_pBarController.BarItems.Add(this.m_itemFontBold);
                this.m_pBarController.BarItems.Add(this.m_itemFontItalic);
                this.m_pBarController.BarItems.Add(this.m_itemFontUnderline);
                this.m_pBarController.BarItems.Add(this.m_itemFontStrikeout);
                this.m_pBarController.BarItems.Add(this.m_itemFontColor);
                this.m_pBarController.BarItems.Add(this.m_itemFontHighlightColor);
                this.m_pBarController.BarItems.Add(this.m_itemClearFormatting);
                this.m_pBarController.BarItems.Add(this.m_itemShowFontForm);
                this.m_pBarController.BarItems.Add(this.m_itemBullets);
                this.m_pBarController.BarItems.Add(this.m_itemNumbering);
                this.m_pBarController.BarItems.Add(this.m_itemAlignLeft);
                this.m_pBarController.BarItems.Add(this.m_itemAlignCenter);
                this.m_pBarController.BarItems.Add(this.m_itemAlignRight);
                this.m_pBarController.BarItems.Add(this.m_itemShowParagraphForm);
                this.m_pBarController.BarItems.Add(this.m_itemPaste);
                this.m_pBarController.BarItems.Add(this.m_itemUndo);
                this.m_pBarController.BarItems.Add(this.m_itemRedo);
                this.m_pBarController.Control = this.m_pRichEditControl;
                // 
                // RichEditControlEx
                // 
                this.Controls.Add(this.m_barDockControl2);
                this.Controls.Add(this.m_barDockControl3);
                this.Controls.Add(this.m_barDockControl1);
                this.Controls.Add(this.m_barDockControl0);
                ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_itemRepositoryItemFontEdit)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_itemRepositoryItemRichEditFontSizeEdit)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.m_pBarController)).EndInit();
            }
        }

        /// <summary>
        /// Bars are shown only when rich text is allowed and the control is editable. Before
        /// InitRichEditToolBar has run, the bars are null and nothing happens.
        /// </summary>
        private void AdaptReadOnly ()
        {
            if (this.m_barFont != null && this.m_barParagraph != null && this.m_barCommon != null)
            {
                m_barFont.Visible = m_bRichText && !ReadOnly;
                m_barParagraph.Visible = m_bRichText && !ReadOnly;
                m_barCommon.Visible = m_bRichText && !ReadOnly;
            }
        }

        /// <summary>
        /// Marks the current content as the unmodified baseline: Modified is cleared, undo history
        /// is dropped and the local modified flag is reset.
        /// </summary>
        private void OnPreCoreControl_Load ()
        {
            m_pRichEditControl.Modified = false;
            m_pRichEditControl.ClearUndo ();

            m_bPlainTextModified = false;
        }

        /// <summary>
        /// Highlights search hits as selections. Selections are cleared every time; matches are
        /// added only when the control is read-only and the text is non-empty. Results are sorted
        /// by start, and any match starting where a range in Selections already starts is skipped.
        /// Example: in "abcabc", searching "bc" adds ranges starting at 1 and 4. No search option
        /// flags are passed.
        /// </summary>
        private void SearchForText ()
        {
            try
            {
                m_bSearchModified = true;

                m_pRichEditControl.Document.Selections.Clear ();

                // In editable mode the search only clears the current selections.
                if ( ReadOnly && !string.IsNullOrEmpty(m_strSearchText) )
                {
                    var pResults = m_pRichEditControl.Document.FindAll(m_strSearchText, SearchOptions.None).OrderBy(pResult => pResult.Start.ToInt());

                    foreach (DocumentRange pResult in pResults)
                    {
                        int nStart = pResult.Start.ToInt();

                        if (!m_pRichEditControl.Document.Selections.Any(pExisting => pExisting.Start.ToInt() == nStart))
                        {
                            m_pRichEditControl.Document.Selections.Add(pResult);
                        }
                    }
                }
            }
            finally
            {
                m_bSearchModified = false;
            }
        }

        /// <summary>
        /// Forwards link requests to OpenLink subscribers, discarding any exception they throw.
        /// </summary>
        void OnOpenLink(object sender, string e)
        {
            try
            {
                if (OpenLink != null)
                {
                    OpenLink(sender, e);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Wired to the inner editor's KeyUp, so it runs on key release. When cancelling is
        /// allowed, Escape prompts only if the control is editable and has unsaved edits; any
        /// answer other than Yes keeps the editor open. In read-only mode CancelEdit fires without
        /// a prompt. In editable mode, keys not excluded below set the modified flag.
        /// </summary>
        private void OnCoreControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_bAllowCancelWithEscape && e.KeyCode == Keys.Escape)
            {
                // Item1 of the returned tuple holds the dialog result.
                if ( !ReadOnly && m_bPlainTextModified && 
                        (MessageHelper.ShowConfirmBox(this, "The text in this editor has been modified.\nAre you sure you want to close this editor?", "Confirm", MessageBoxIcon.Question, false).Item1 != DialogResult.Yes) ) 
                { 
                    return;
                }
                
                CancelEdit?.Invoke(this, EventArgs.Empty);
            }
            else if (!ReadOnly)
            {
                // Only modifier, navigation, lock and print keys are excluded; any other released
                // key code sets the modified flag.
                if (e.KeyCode == Keys.ShiftKey) return;
                else if (e.KeyCode == Keys.ControlKey) return;
                else if (e.KeyCode == Keys.Menu) return;
                else if (e.KeyCode == Keys.Apps) return;
                else if (e.KeyCode == Keys.Attn) return;
                else if (e.KeyCode == Keys.Up) return;
                else if (e.KeyCode == Keys.Down) return;
                else if (e.KeyCode == Keys.Left) return;
                else if (e.KeyCode == Keys.Right) return;
                else if (e.KeyCode == Keys.PageUp) return;
                else if (e.KeyCode == Keys.PageDown) return;
                else if (e.KeyCode == Keys.Home) return;
                else if (e.KeyCode == Keys.End) return;
                else if (e.KeyCode == Keys.PrintScreen) return;
                else if (e.KeyCode == Keys.CapsLock) return;
                else if (e.KeyCode == Keys.NumLock) return;

                OnPostTextBoxModified();

                // Raised after the flag is set, passing the KeyEventArgs as the event arguments.
                if (e.KeyCode == Keys.Enter && NewLineEntered != null) NewLineEntered(this, e);
            }
        }

        /// <summary>
        /// One-way flag; only OnPreCoreControl_Load clears it.
        /// </summary>
        private void OnPostTextBoxModified()
        {
            m_bPlainTextModified = true;
        }
        
        /// <summary>
        /// Counts a content event as a user edit only when the control is editable, this class is
        /// not changing the document, the editor is not mid-change and Modified is set.
        /// </summary>
        private void OnCoreControl_ContentChanged(object sender, EventArgs e)
        {
            if ( !ReadOnly && !m_bSearchModified && !m_pRichEditControl.IsContentChanging && m_pRichEditControl.Modified ) 
            {
                // When the user has deleted everything, the control's font is reapplied as the
                // document default, so new typing uses that font again.
                if (m_pRichEditControl.Document.IsEmpty)
                {
                    SyncRichEditFont();
                }

                OnPostTextBoxModified();

                this.ContentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised on the inner editor's GotFocus.
        /// </summary>
        private void OnCoreControl_Enter(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        /// <summary>
        /// Raised on the inner editor's LostFocus.
        /// </summary>
        private void OnCoreControl_Leave(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        /// <summary>
        /// Replaces this control's Font with the document's default font name and size, but only
        /// when one of them differs.
        /// </summary>
        private void SyncControlFont()
        {
            if (Font.Name != m_pRichEditControl.Document.DefaultCharacterProperties.FontName ||
                   Font.Size != m_pRichEditControl.Document.DefaultCharacterProperties.FontSize)
            {

                this.Font = new Font(m_pRichEditControl.Document.DefaultCharacterProperties.FontName,
                        m_pRichEditControl.Document.DefaultCharacterProperties.FontSize.Value);
            }
        }

        /// <summary>
        /// Copies this control's Font name and size into the document's default character
        /// properties, the reverse of SyncControlFont.
        /// </summary>
        private void SyncRichEditFont()
        {
            m_pRichEditControl.Document.DefaultCharacterProperties.FontName = this.Font.Name;
            m_pRichEditControl.Document.DefaultCharacterProperties.FontSize = this.Font.Size;
        }

        /// <summary>
        /// The components container also owns the bar manager and bar controller, if they were
        /// built; base disposal handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
        {
            // Created first because InitRichEditToolBar later passes this container to the bar
            // manager and bar controller.
            this.components = new System.ComponentModel.Container();

            this.m_pRichEditControl = new RichEditControlExBase();

            this.SuspendLayout();
            // 
            // m_pRichEditControl
            // 
            this.m_pRichEditControl.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
            this.m_pRichEditControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.m_pRichEditControl.AutoSizeMode = DevExpress.XtraRichEdit.AutoSizeMode.Vertical;
            this.m_pRichEditControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pRichEditControl.LayoutUnit = DevExpress.XtraRichEdit.DocumentLayoutUnit.Pixel;
            // Starts below the area the top toolbar dock uses.
            this.m_pRichEditControl.Location = new System.Drawing.Point(0, 24);
            this.m_pRichEditControl.MinimumEditHeight = 0;
            this.m_pRichEditControl.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_pRichEditControl.Name = "m_pRichEditControl";
            // Images and metafiles are not accepted from the clipboard.
            this.m_pRichEditControl.Options.ClipboardFormats.AllowImage = false;
            this.m_pRichEditControl.Options.ClipboardFormats.AllowMetafile = false;
            // Starts read-only, so the ReadOnly setter's editable branch and the toolbar build run
            // only once a caller sets ReadOnly to false.
            this.m_pRichEditControl.ReadOnly = true;
            this.m_pRichEditControl.Size = new System.Drawing.Size(970, 22);
            this.m_pRichEditControl.TabIndex = 1;
            this.m_pRichEditControl.ContentChanged += new EventHandler(OnCoreControl_ContentChanged);
            this.m_pRichEditControl.KeyPress += new KeyPressEventHandler(OnCoreControl_KeyPress);
            // Key release, not key press, triggers the modified, Escape and Enter logic.
            this.m_pRichEditControl.KeyUp += new KeyEventHandler(OnCoreControl_KeyDown);
            this.m_pRichEditControl.Validated += new EventHandler(OnCoreControl_Validated);

            this.Controls.Add(this.m_pRichEditControl);
            this.Name = "RichEditControlEx";
            this.Size = new System.Drawing.Size(970, 47);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        /// <summary>
        /// The inner editor, created in InitializeComponent and used by nearly every member of this
        /// class.
        /// </summary>
        private RichEditControlExBase m_pRichEditControl;
    }
}
