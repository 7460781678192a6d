namespace Atom.Mvp
{
    /// <summary>
    /// Receiver of MVP messages (models, services, presenters).
    /// </summary>
    internal interface IMvpMsgSubscriber
    {
        void OnMvpMsgreceived(string message, object args);
    }
}
