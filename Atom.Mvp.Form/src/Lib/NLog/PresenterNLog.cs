/*
 * Fills an IViewNLog view from the listening service that PresenterNLogBase resolves. On first
 * readiness it subscribes to new-log notifications and replays the service's stored logs. Every
 * line, old or new, goes through LogAdded to WriteMessage. Closing unsubscribes before the base
 * close runs.
 */
using Atom.Core.EventArguments;

namespace Atom.Mvp.Form.Lib.NLog
{
    /// <summary>
    /// Le presenter NLog est une classe qui permet d'administrer une vue IViewNLog
    /// </summary>
    public class PresenterNLog : PresenterNLogBase<IViewNLog>, IPresenterWinform
    {
        #region Constructeurs

        public PresenterNLog(IViewNLog view):base(view)
        {
        }

        #endregion

        #region Methodes heritées

        public override void Refresh()
        {

        }

        public override void OnViewReady()
        {
            // Subscribing only while the view is not yet loaded keeps a repeated OnViewReady from
            // adding the handler twice. A second subscription would write each new line twice.
            if (!View.IsViewLoaded)
            {
                 
                _srvListening.LogAdded += LogAdded;
                InitLog();
            }
        }

        public override void CloseView()
        {
            _srvListening.LogAdded -= LogAdded;
            base.CloseView();
        }

        public override void InitLog()
        {
            // Clears the view first so the replay does not duplicate lines already shown.
            View.ClearLog();
            string[] logs = _srvListening.ReadOldLogs();
            foreach (var Log in logs)
            {
                LogAdded(this, new EventArgsOneParameter<string>(Log));
            }
        }

        #endregion

        #region Methodes privees

        private void LogAdded(object sender, EventArgsOneParameter<string> e)
        {
            WriteMessage(e.Arg);       
        }

        #endregion
    }
}
