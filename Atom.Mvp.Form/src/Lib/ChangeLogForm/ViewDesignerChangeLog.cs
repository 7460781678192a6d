/*
 * Empty ViewWin<IPresenter> subclass used as the base form of ViewChangeLog.
 */
using Atom.Mvp.Form.Base;

namespace Atom.Mvp.Form.Lib.ChangeLogForm
{
    public class ViewDesignerChangeLog : ViewWin<IPresenter>
    {
    }
}
