/*
 * Non-generic view base for the server connection form, typed to its presenter interface.
 */
using Atom.Mvp.Lib.ServerConnectionView;

namespace Atom.Mvp.Form.Lib.ServerConnectionForm
{
  public class ServerConnectionFormDesign: ViewWin<IPresenterServerConnection>
  {
  }
}
