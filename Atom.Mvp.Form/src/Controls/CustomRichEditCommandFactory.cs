/*
 * Wraps the rich-edit control's standard command factory. Saving runs a caller-supplied action,
 * pasting goes through the plain-text paste command, Undo yields null while the document is
 * unmodified, and every other command comes from the wrapped service.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using System;

namespace Atom.Mvp.Form.Controls
{
    public class CustomRichEditCommandFactory : IRichEditCommandFactoryService
    {
        private readonly IRichEditCommandFactoryService standardService;
        private readonly RichEditControl control;
        /// <summary>
        /// Read when a save command is created, so SetSaveAction affects only the commands created
        /// after it is called.
        /// </summary>
        private Action onSave;

        public CustomRichEditCommandFactory(RichEditControl control, IRichEditCommandFactoryService service)
        {
            this.control = control;
            this.standardService = service;
        }

        public RichEditCommand CreateCommand(RichEditCommandId id)
        {
            if (id == RichEditCommandId.FileSave)
            {
                return new CustomSaveDocumentCommand(control, onSave);
            }
            if(id == RichEditCommandId.PasteSelection)
            {
                return new CustomPasteSelectionCommand(control);
            }
            if(id == RichEditCommandId.Undo)
            {
                if(!control.Modified)
                {
                    return null;
                }
            }
            return standardService.CreateCommand(id);
        }

        public void SetSaveAction(Action saveAction)
        {
            onSave = saveAction;
        }
    }

    public class CustomSaveDocumentCommand : SaveDocumentCommand
    {
        private readonly Action onSave;

        public CustomSaveDocumentCommand(IRichEditControl control, Action saveAction) : base(control)
        {
            onSave = saveAction;
        }

        /// <summary>
        /// Replaces the built-in save with the supplied action; with none set, saving does nothing.
        /// </summary>
        protected override void ExecuteCore()
        {
            onSave?.Invoke();
        }
    }
}
