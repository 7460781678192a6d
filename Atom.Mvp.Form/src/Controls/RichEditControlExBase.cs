/*
 * A read-only DevExpress rich edit control that grows vertically with its content, styles
 * link-like text and opens links under the mouse. When a document loads, FormatLinks uses regexes
 * to find link-like runs and colors and underlines them. Mouse moves and clicks call
 * GetWordAtPosition, which returns the whitespace-delimited word under the pointer; UrlHelpers
 * then decides whether that word is a link. External links go to UrlHelpers.OpenLink, and other
 * targets are raised through OpenLink. AllowInternalLinks controls whether "#"-prefixed words
 * count as links when formatting, hovering, clicking and inserting.
 */
namespace Atom.Mvp.Form.Controls
{
    using Atom.Core;
    using Atom.Mvp.Form.Helpers;
    using Atom.Mvp.Form.Themes;
    using DevExpress.Office.Utils;
    using DevExpress.Utils.Menu;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
#pragma warning disable CS0067
    public partial class RichEditControlExBase : RichEditControl, IControlEx
    {
        private int _minimumEditHeight;
        private bool _allowInternalLinks;
        private EventHandler<string>? _openLink;
        private bool _disableContextMenu;
        private bool _isContentChanging;
        /// <summary>
        /// Subscriptions use a compare-and-swap loop rather than a lock, so concurrent add and
        /// remove calls do not lose each other's handlers.
        /// </summary>
        public event EventHandler<string>? OpenLink
        {
            add
            {
                // Thread-safe subscription that properly handles null initial value
                EventHandler<string>? current = _openLink;
                EventHandler<string>? desired;
                do
                {
                    // With no handler stored yet, the new handler becomes the whole delegate;
                    // otherwise it is appended to the current invocation list.
                    desired = current is null
                        ? value
                        : (EventHandler<string>)Delegate.Combine(current, value);

                    // Writes desired only if the field still holds the value read earlier, and
                    // returns whatever the field held at that moment.
                    var original = Interlocked.CompareExchange(ref _openLink, desired, current);
                    if (ReferenceEquals(original, current))
                    {
                        break;
                    }

                    // Another thread changed the field in between, so the combine is retried
                    // against its newer value.
                    current = original;
                }
                while (desired is not null);
            }

            remove
            {
                var current = _openLink;
                EventHandler<string>? desired;

                do
                {
                    // With nothing subscribed there is nothing to remove.
                    if (current is null)
                    {
                        return;
                    }

                    // Delegate.Remove returns null once the last handler is removed, which leaves
                    // the field empty.
                    desired = (EventHandler<string>?)Delegate.Remove(current, value);

                    var original = Interlocked.CompareExchange(ref _openLink, desired, current);
                    if (ReferenceEquals(original, current))
                    {
                        break;
                    }

                    current = original;
                }
                while (true);
            }
        }

        public RichEditControlExBase()
        {
            // Simple view with vertical autosize lets the control grow to its text instead of
            // scrolling, matching the hidden scrollbar set below.
            ActiveViewType = RichEditViewType.Simple;
            AutoSizeMode = DevExpress.XtraRichEdit.AutoSizeMode.Vertical;
            BorderStyle = BorderStyles.NoBorder;
            LayoutUnit = DocumentLayoutUnit.Pixel;

            // disable spell check
            Options.SpellChecker.AutoDetectDocumentCulture = false;

            // Hide scrollbar
            Options.VerticalScrollbar.Visibility = RichEditScrollbarVisibility.Hidden;

            // Must be readonly with no caret
            ReadOnly = true;

            // Clile modifies the ActiveView.BackColor, this will ensure its synics with the skins
            ActiveView.AdjustColorsToSkins = true;

            // Events
            DocumentLoaded += this.RichTextZpl_DocumentLoaded;

            // Events
            this.PopupMenuShowing += this.RichTextBox_PopupMenuShowing;

            // Events
            this.MouseMove += this.RichEditControl_MouseMove;
            // These two handlers drive the hand cursor over links and the opening of a link on
            // click.
            this.MouseClick += this.RichEditControl_MouseClick;
        }

        /// <summary>
        /// Applied only by AdjustSize, and only while the control is editable.
        /// </summary>
        public int MinimumEditHeight { get => _minimumEditHeight; set => _minimumEditHeight = value; }

        public bool DisableContextMenu { get => _disableContextMenu; set => _disableContextMenu = value; }

        /// <summary>
        /// Set only for the duration of FormatLinks, so listeners can tell restyling from real
        /// edits.
        /// </summary>
        public bool IsContentChanging { get => _isContentChanging; private set => _isContentChanging = value; }

        public bool AllowInternalLinks { get => _allowInternalLinks; set => _allowInternalLinks = value; }

        /// <summary>
        /// Raises the height to MinimumEditHeight when editable and never lowers it. Example:
        /// editable, Height 40, minimum 60 gives Height 60 and returns 60. Read-only at 40 stays at
        /// 40.
        /// </summary>
        public int AdjustSize()
        {
            int height = this.Height;
            if (!this.ReadOnly && height < _minimumEditHeight)
            {
                height = _minimumEditHeight;
            }

            if (this.Height != height)
            {
                this.Height = height;
            }

            return height;
        }

        private void RichTextBox_PopupMenuShowing(object? sender, PopupMenuShowingEventArgs? e)
        {
            // The menu is emptied rather than cancelled, so a read-only or disabled control shows
            // no items.
            if (this.ReadOnly || this.DisableContextMenu)
            {
                e?.Menu.Items.Clear();
                return;
            }

            // Finds the index of the Delete Hyperlink item. If no such item exists, the index
            // equals Count, the loop below hides nothing, and Insert Hyperlink is added.
            int deleteLinkMenuItemPosition = 0;
            foreach (DXMenuItem menuItem in e!.Menu.Items)
            {
                if (!string.IsNullOrEmpty(menuItem.Caption) && menuItem.Caption.Equals(MenuItems.DeleteHyperlink, StringComparison.InvariantCultureIgnoreCase))
                {
                    break;
                }

                deleteLinkMenuItemPosition++;
            }

            bool addInsertLink = true;
            int i;
            // Hides every item after Delete Hyperlink except Delete Image. Example: [Cut, Copy,
            // Paste, Delete Hyperlink, X, Delete Image] hides X and keeps Delete Image, which also
            // suppresses Insert Hyperlink.
            for (i = deleteLinkMenuItemPosition + 1; i < e.Menu.Items.Count; ++i)
            {
                if (e.Menu.Items[i].Caption != MenuItems.DeleteImage)
                {
                    e.Menu.Items[i].Visible = false;
                }
                else
                {
                    addInsertLink = false;
                }
            }

            // Insert Hyperlink is appended as a new group only when no Delete Image item followed
            // Delete Hyperlink.
            if (addInsertLink)
            {
                DXMenuItem menuItemInsertLink = new DXMenuItem(MenuItems.InsertHyperlink, this.btnInsertLink_Click)
                {
                    BeginGroup = true
                };

                e.Menu.Items.Add(menuItemInsertLink);
            }
        }

        private void RichTextZpl_DocumentLoaded(object? sender, EventArgs e)
        {
            this.FormatLinks();
            // FormatLinks leaves the selection on the last styled link, so the caret is moved back
            // to the start of the document.
            this.Document.CaretPosition = this.Document.Range.Start;
        }

        private void FormatLinks()
        {
            try
            {
                if (string.IsNullOrEmpty(this.Text))
                {
                    return;
                }

                this.IsContentChanging = true;
                var links =
                    this.Document.FindAll(new Regex(@"\S+?\@\w+\.\w+"))
                    .Concat(this.Document.FindAll(new Regex(@"\S+?:\/\/.+?\..+(?=\s|$)")))
                    .Concat(this.Document.FindAll(new Regex(@"\S*?www\.*\..+(?=\s|$)", RegexOptions.IgnoreCase)));

                if (this.AllowInternalLinks)
                {
                    var matches = this.Document.FindAll(new Regex(@"#+.+(?=\s|$)"));
                    if (links != null)
                    {
                        links = links.Concat(matches);
                    }
                    else
                    {
                        links = matches;
                    }
                }

                if (links != null)
                {
                    foreach (DocumentRange link in links)
                    {
                        // Each match is selected in turn, so after the loop the selection sits on
                        // the last match.
                        this.Document.Selection = link;

                        // The character properties for the range take effect only when
                        // EndUpdateCharacters is called with them.
                        var characters = this.Document.BeginUpdateCharacters(link);
                        characters.ForeColor = ThemeHelper.CurrentThemeLinkColor;
                        characters.Underline = UnderlineType.Single;
                        characters.UnderlineColor = ThemeHelper.CurrentThemeLinkColor;
                        this.Document.EndUpdateCharacters(characters);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.IsContentChanging = false;
            }
        }

        private void btnInsertLink_Click(object? sender, EventArgs e)
        {

            string inputText = InputBoxHelper.GetLink(this.FindForm(), null, this.AllowInternalLinks);

            if (!string.IsNullOrEmpty(inputText))
            {
                // With internal links on, input that the helper does not report as a link at index
                // 0 is turned into an internal link. Example: "Intro" becomes "#Intro".
                if (this.AllowInternalLinks && Core.UrlHelpers.GetNextLinkStartIndex(inputText, 0, false) != 0)
                {
                    if (!inputText.StartsWith("#"))
                    {
                        inputText = "#" + inputText;
                    }
                }

                DocumentPosition originalPosition = this.Document.CaretPosition;
                var characterPropertiesHistory = originalPosition.BeginUpdateDocument();
                // The trailing space ends the word, so GetWordAtPosition and the regexes stop at
                // the inserted link.
                characterPropertiesHistory.InsertText(originalPosition, inputText + " ");
                originalPosition.EndUpdateDocument(characterPropertiesHistory);
                // Restyles the whole document so the new text picks up link formatting, then marks
                // it modified and restores the stored caret position.
                this.FormatLinks();
                this.Modified = true;
                this.Document.CaretPosition = originalPosition;
            }
        }

        /// <summary>
        /// The interface property forwards straight to the base ReadOnly, so it follows the same
        /// context-menu and AdjustSize rules.
        /// </summary>
        bool IControlEx.ReadOnly
        {
            get => base.ReadOnly;
            set => base.ReadOnly = value;
        }

        private void RichEditControl_MouseMove(object? sender, global::System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                string? toClick = this.GetWordAtPosition(e.Location);
                if (string.IsNullOrEmpty(toClick))
                {
                    return;
                }

                // A word the helper reports as starting a link at index 0 gets the hand cursor. If
                // there is no word under the pointer, the cursor is left as it was.
                if (Core.UrlHelpers.GetNextLinkStartIndex(toClick, 0, this.AllowInternalLinks) == 0)
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.IBeam;
                }
            }
            catch (Exception)
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void RichEditControl_MouseClick(object? sender, global::System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                string? toClick = this.GetWordAtPosition(e.Location);
                if (!string.IsNullOrEmpty(toClick))
                {
                    // if it's internal link with #, remove the #
                    string? urlToOpen = null;
                    // An internal link loses its "#" before dispatch. Example: "#Intro" becomes
                    // "Intro".
                    if (this.AllowInternalLinks && toClick.StartsWith("#"))
                    {
                        urlToOpen = toClick.Substring(1);
                    }
                    else
                    {
                        if (Core.UrlHelpers.GetNextLinkStartIndex(toClick, 0, false) == 0)
                        {
                            urlToOpen = toClick;
                        }
                    }

                    if (!string.IsNullOrEmpty(urlToOpen))
                    {
                        // Targets the helper recognises as links open externally. Anything else,
                        // such as a stripped internal name, is raised through OpenLink with the
                        // original sender.
                        if (Core.UrlHelpers.IsLink(urlToOpen))
                        {
                            Core.UrlHelpers.OpenLink(urlToOpen);
                        }
                        else
                        {
                            _openLink?.Invoke(sender, urlToOpen);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private string? GetWordAtPosition(Point p)
        {
            try
            {
                if (this.Document.Length == 0)
                {
                    return null;
                }

                // The mouse location is in pixels and is converted to document units before the
                // hit test.
                var ptDoc = Units.PixelsToDocuments(p, this.DpiX, this.DpiY);
                var pl = this.GetPositionFromPoint(ptDoc);
                if (pl == null)
                {
                    return null;
                }

                int start = pl.ToInt(), orig = start;
                // Each "\r\n" becomes one character before the document offset is used as an index
                // into the text.
                string txt = this.Text.Replace("\r\n", "\n");
                if (start >= txt.Length)
                {
                    return null;
                }

                int i;
                for (i = 0; i < txt.Length - 1; i++)
                {
                    // The scan passed the beginning of the text, so the word starts at index 0.
                    if (start - i < 0)
                    {
                        start = 0;
                        break;
                    }
                    else
                    {
                        string s = txt.Substring(start - i, i + 1);
                        if (this.ContainsWhiteSpace(s))
                        {
                            // if it's internal link, url should start with #
                            if (!this.AllowInternalLinks || !s.StartsWith("#"))
                            {
                                // The window includes one whitespace character at its left edge,
                                // so the word starts one character to the right of that edge.
                                start = start - i + 1;
                                break;
                            }
                        }

                        // safety check - many iterations have passed and we didn't stop - characters belong to different objects
                        if (i > 300)
                        {
                            return null;
                        }
                    }
                }

                int j;
                for (j = 0; j < txt.Length; j++)
                {
                    // Reaching the end of the text makes the word run to the end.
                    if (orig + j >= txt.Length)
                    {
                        orig = txt.Length;
                        break;
                    }

                    string s = txt.Substring(orig, j + 1);
                    if (this.ContainsWhiteSpace(s))
                    {
                        // The window's last character is whitespace, so orig becomes that
                        // whitespace index, an exclusive end.
                        orig += j;
                        break;
                    }

                    if (j > 300)
                    {
                        return null;
                    }
                }

                // A pointer on whitespace gives an end at or before the start. For example, a
                // space at index 2 gives start 3 and end 2, so null is returned.
                if (orig <= start)
                {
                    return null;
                }

                return txt.Substring(start, orig - start);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Returns true if any character passes char.IsWhiteSpace. An empty or null string returns
        /// false.
        /// </summary>
        private bool ContainsWhiteSpace(string word)
        {
            if (string.IsNullOrEmpty(word))
            {
                return false;
            }

            for (int i = 0; i < word.Length; i++)
            {
                if (char.IsWhiteSpace(word[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
