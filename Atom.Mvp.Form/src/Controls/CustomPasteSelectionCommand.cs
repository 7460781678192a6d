/*
 * Replaces DevExpress rich-edit pasting with plain-text insertion. The outer command keeps the
 * standard paste command but swaps in a core command that writes the clipboard text at the caret,
 * dropping any formatting.
 */
using DevExpress.Office.Commands.Internal;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;
using DevExpress.XtraRichEdit.Model;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls
{
    public class CustomPasteSelectionCommand : PasteSelectionCommand
    {
        public CustomPasteSelectionCommand(IRichEditControl control) : base(control) {}

        protected override RichEditCommand CreateInsertObjectCommand()
        {
            return new CustomPasteSelectionCoreCommand(Control, new ClipboardPasteSource());
        }
    }

    public class CustomPasteSelectionCoreCommand : PasteSelectionCoreCommand
    {
        public CustomPasteSelectionCoreCommand(IRichEditControl control, PasteSource pasteSource)
            : base(control, pasteSource) { }

        /// <summary>
        /// The UI state argument is not used; the text goes in at the caret position.
        /// </summary>
        public override void ForceExecute(ICommandUIState state)
        {
            // Insère le texte en plain-text uniquement
            this.Control.Document.InsertText(Control.Document.CaretPosition, Clipboard.GetText());
        }
    }
}
