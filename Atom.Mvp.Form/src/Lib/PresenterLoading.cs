/*
 * Presenter for a loading screen, driven by two high-priority MVP messages subscribed in the
 * constructor. One message carries a string that replaces the view's loading message, and the
 * other closes the view. Refresh copies Param to the message when Param is a string.
 */
namespace Atom.Mvp.Form.Lib
{
    /// <summary>
    /// Représente un présenteur d'un écran de chargement
    /// </summary>
    public sealed class PresenterLoading : Presenter<IViewLoading>
    {
        #region Constructeur(s)

        public PresenterLoading(IViewLoading view) : base(view)
        {

            SubscribeMvpMsg(StringTable.Get(484195995), MsgPriority.High);
            SubscribeMvpMsg(StringTable.Get(484195968), MsgPriority.High);
        }

        #endregion

        #region Implémentation de la classe "Presenter"

        public override void Refresh()
        {
            if (Param is string paramString)
                View.LoadingMessage = paramString;
        }

        public override void OnMvpMsgreceived(string message, object? args)
        {
            if (message == StringTable.Get(484195995))
            {
                // Payloads that are not strings, including null, are ignored and leave the current
                // message unchanged.
                if (args is string)
                    View.LoadingMessage = (string)args;
            }
            else if (message == StringTable.Get(484195968))
            {
                CloseView();
            }
        }

        #endregion
    }

}
