/*
 * Turns a TimeSpanDisplayFormatAttribute into a duration editor for a property grid row. The first
 * matching call builds a RepositoryItemTimeSpanEdit from the attribute's allowed units and mask,
 * with a minimum of zero, and caches it. Later calls on the same handler return that cached
 * editor, so the attribute settings from the first call stay in force. Any other attribute, a null
 * current item, or the cached editor itself passes through unchanged.
 */
using Atom.Core.Attributes;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace Atom.Mvp.Form.Lib.PropertyGridList.AttributeHandlers
{
    /// <summary>
    /// Handler pour les attributs d'affichage TimeSpan.
    /// Gère les RepositoryItemTimeSpanEdit et le masquage des unités non autorisées.
    /// </summary>
    public sealed class TimeSpanDisplayAttributeHandler : IRepositoryItemAttributeHandler
    {
        /// <summary>
        /// Built on first use and shared by every later call on this handler instance.
        /// </summary>
        private RepositoryItemTimeSpanEdit _timeSpanEdit;

        /// <summary>
        /// Handle les TimeSpanDisplayFormatAttribute en configurant le RepositoryItemTimeSpanEdit.
        /// </summary>
        public RepositoryItem HandleAttribute(Attribute attribute, RepositoryItem currentRepositoryItem)
        {
            // Skipping when the current item is already the cached editor makes a repeated call a
            // no-op.
            if (attribute is not TimeSpanDisplayFormatAttribute timeSpanAttr ||
                currentRepositoryItem == null ||
                currentRepositoryItem == _timeSpanEdit)
            {
                return currentRepositoryItem;
            }

            // Créer ou réutiliser le RepositoryItemTimeSpanEdit
            if (_timeSpanEdit == null)
            {
                _timeSpanEdit = new RepositoryItemTimeSpanEdit
                {
                    AllowEditDays = timeSpanAttr.AllowEditDays,
                    AllowEditHours = timeSpanAttr.AllowEditHours,
                    AllowEditMinutes = timeSpanAttr.AllowEditMinutes,
                    AllowEditSeconds = timeSpanAttr.AllowEditSeconds,
                    AllowEditMilliseconds = timeSpanAttr.AllowEditMilliseconds,
                    MinValue = TimeSpan.Zero,
                };

                // The TimeSpan mask type makes the editor parse input as a duration.
                _timeSpanEdit.Mask.MaskType = MaskType.TimeSpan;
                _timeSpanEdit.Mask.EditMask = timeSpanAttr.Mask;
                // Values are shown with the same mask when the editor is not active.
                _timeSpanEdit.Mask.UseMaskAsDisplayFormat = true;
            }

            return _timeSpanEdit ?? currentRepositoryItem;
        }
    }
}
