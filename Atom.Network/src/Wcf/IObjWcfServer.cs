using System;
using System.ServiceModel;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface des connexions serveur à notre dépôt Wcf.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IObjWcfClient), SessionMode = SessionMode.Required, Namespace="Trackside.fr")]
    public interface IObjWcfServer
    {
        /// <summary>
        /// Connexion d'un client au serveur.
        /// </summary>
        /// <param name="iClient">Identifiant d'un client si il en possède un.</param>
        /// <param name="idClient">Identifiant du client local.</param>
        /// <param name="typeClient">Type du client (soft).</param>
        /// <param name="infoClient">Autre info.</param>
        /// <param name="loginClient">Login de client ( optionnel ).</param>
        /// <param name="passwordClient">Mot de passe de client ( optionnel ).</param>
        /// <param name="userName">Identifiant windows du client.</param>
        /// <param name="hostName">Nom de la machine du client.</param>
        /// <returns>Renvoi True si le serveur permet au client de ce connecter.</returns>
        [OperationContract]
        [FaultContract(typeof(LoginFailledWcfException))]
        [FaultContract(typeof(BadVersionWcfException))]
        [FaultContract(typeof(UserRestrictedWcfException))]
        Boolean AttachClient(ClientCredentials iClient, Guid idClient, string typeClient, string infoClient,
            string loginClient, string passwordClient, string userName, string hostName);

        /// <summary>
        /// Met à jour les identifiant du client sur le serveur.
        /// </summary>
        /// <param name="iClient">Identifiants du client.</param>
        /// <param name="requestFromClient">La déconnexion du client est à t-elle demandée par le client.</param>
        [OperationContract(IsOneWay = true)]
        void DetachClient(ClientCredentials iClient, Boolean requestFromClient);

        /// <summary>
        /// Test d'activité du client vis-à-vis duu serveur.
        /// </summary>
        /// <param name="iClient">Client dont on doit tester l'activité.</param>
        /// <returns>Renvoi True si le client est connu du serveur.</returns>
        [OperationContract]
        Boolean HearBeatClient(ClientCredentials iClient);

        /// <summary>
        /// Envoi d'un message vers le serveur.
        /// </summary>
        /// <param name="msg">Message à envoyer au serveur.</param>
        [OperationContract(IsOneWay = true)]
        void ReceiveMessage(IWcfMessage msg);

        /// <summary>
        /// Envoi synchrone d'un message vers le serveur.
        /// </summary>
        /// <param name="msg">Message à envoyer au serveur.</param>
        [OperationContract]
        IWcfMessage ReceiveMessageSynchrone(IWcfMessage msg);

        /// <summary>
        /// Récupérer les identifiants du client.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(LoginFailledWcfException))]
        ClientCredentials GetClientCredentials(ClientCredentials iClient, Guid idClient, string loginClient, string passwordClient);
    }
}
