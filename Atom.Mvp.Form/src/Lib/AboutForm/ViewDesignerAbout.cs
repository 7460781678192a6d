/*
 * Declares an empty ViewWin<IPresenter> subclass that adds no members.
 */
using Atom.Mvp.Form.Base;

namespace Atom.Mvp.Form.Lib.AboutForm
{
    public class ViewDesignerAbout : ViewWin<IPresenter>
    {
    }
}
