using Atom.Core;

using DevExpress.Utils.DragDrop;

namespace Atom.Mvp.Form.Lib.PropertyGridList
{
    /// <summary>
    /// Designer base of ViewPropertyGridBase: a ViewWin bound to an
    /// IPresenterPropertyGridBase presenter.
    /// </summary>
    public class ViewPropertyGridListBaseDesign<TListItem> : ViewWin<IPresenterPropertyGridBase<TListItem>>
        where TListItem : CoupleGuidText
    {
        /// <summary>
        /// Drop on the item list. The tree list's drag-drop behaviour moves the dragged rows
        /// itself; a derived view overrides this to hand the move to its presenter.
        /// </summary>
        protected virtual void dragDropEventsGrid_DragDrop(object sender, DragDropEventArgs e)
        {
        }
    }
}
