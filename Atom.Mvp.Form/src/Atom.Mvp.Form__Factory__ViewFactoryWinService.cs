/*
 * A view factory for running as a service. It installs a service layout manager, and its overrides
 * for dialog, splash, modal, always-on-top and docked display have empty bodies, so requests to
 * show those views have no effect. GUI tasks run directly on whatever thread calls.
 */
using Atom.Mvp.Factory;

namespace Atom.Mvp.Form
{
    public class ViewFactoryWinService : ViewFactoryWin
    {
        public ViewFactoryWinService()
            : base()
        {
            base.LayoutManager = new LayoutManagerWinService(this);
        }

        public override void ShowDialog(string keyName, string suffix, object param, IView parent = null)
        {
        }

        public override void ShowSplash(string keyName, object param, IView parent = null)
        {
        }

        public override void ShowModal(string keyName, object param, IView parent = null)
        {
        }

        public override void ShowAllwaysOnTop(string keyName, string suffix, object param)
        {
        }

        public override void ShowDockContent(string keyName, string suffix, object param)
        {
        }

        public override void ShowNewDockContent(string keyName, object param)
        {
        }

        public override void DockViewAtPosition(string keyName, string suffix, ViewDockState viewDockState)
        {
        }

        /// <summary>
        /// There is no marshalling here: doWork runs synchronously on the calling thread.
        /// </summary>
        protected override void DoInGuiThread(GuiThreadTask doWork)
        {
            doWork();
        }

    }
}
