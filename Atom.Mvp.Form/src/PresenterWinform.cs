/*
 * Adds the IPresenterWinform interface to Presenter<T> without any members or behaviour of its
 * own.
 */
using System.Windows.Forms;
using Atom.Mvp;

namespace Atom.Mvp.Form
{
    public abstract class PresenterWinform<T> : Presenter<T>, IPresenterWinform where T : class, IView
    {
        protected PresenterWinform()
        {
        }
    }
}
