/*
 * Splash-screen presenter that reacts to the same two high-priority MVP messages. A string payload
 * updates the loading message and the other message closes the view. Refresh does nothing.
 */
using System;

namespace Atom.Mvp.Form.Lib
{
    public sealed class PresenterSplashScreen : Presenter<IViewSplashScreen>
    {

        #region Public methodes

        public PresenterSplashScreen(IViewSplashScreen view) : base(view)
        {
            SubscribeMvpMsg(StringTable.Get(484195995), MsgPriority.High);
            SubscribeMvpMsg(StringTable.Get(484195968), MsgPriority.High);
        }

        #endregion

        #region Heritage

        public override void Refresh()
        {

        }

        public override void OnMvpMsgreceived(string message, object? args)
        {
            // Any exception from updating or closing the view is logged as a warning and
            // swallowed, so it does not propagate to the message sender.
            try
            {
                if (message == StringTable.Get(484195995))
                {
                    if (args is string)
                        View.LoadingMessage = (string)args;
                }
                else if (message == StringTable.Get(484195968))
                {
                    CloseView();
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(StringTable.Get(484195945) + ex.Message);
            }

        }

        #endregion
    }
}
