/*
 * Windows view base typed on IPresenterNLog, with no members of its own.
 */
namespace Atom.Mvp.Form.Lib.NLog
{
    public class ViewDesignNLog : ViewWin<IPresenterNLog>
    {
    }
}
