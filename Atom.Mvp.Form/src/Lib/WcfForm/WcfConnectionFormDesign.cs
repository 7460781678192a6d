/*
 * Concrete, non-generic ViewWin form typed to the connection presenter.
 */
using System.Windows.Forms;
using Atom.Mvp.Lib.ViewModel;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    public class WcfConnectionFormDesign : ViewWin<IPresenterWcfConnection>
    {
    }
}
