using System;
using System.Collections.Generic;
using Atom.Network;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface du serveur.
    /// </summary>
    public interface IWcfServer
    {
        /// <summary>
        /// Porté du serveur en TCP.
        /// </summary>
        UInt16                                              TcpPort                     { get; set; }

        /// <summary>
        /// Uri d'ecoute du serveur.
        /// </summary>
        String                                              Uri                         { get; set; }

        /// <summary>
        /// Le serveur utilise les messages bruts pour les envois longs.
        /// </summary>
        Boolean                                             UseRawMessages              { get; set; }

        /// <summary>
        /// Parallelisation maximum.
        /// </summary>
        Int32                                               MaxDegreeOfParallelism      { get; set; }

        /// <summary>
        /// Utilisation du cache.
        /// </summary>
        Boolean                                             EnableCache                 { get; set; }

        /// <summary>
        /// Déconnexion de l'ensemble des clients.
        /// </summary>
        void                                                DetachAllClients();

        /// <summary>
        /// Déconnexion d'un client.
        /// </summary>
        /// <param name="clientId">Identifiant du client à déconnecter.</param>
        void                                                DetachClient(Guid clientId);

        /// <summary>
        /// Récupérer les infos du client en fonction de ses identifiants.
        /// </summary>
        /// <param name="iClient">Identifiants du client.</param>
        /// <returns>Les infos du client dont les identifiants sont spécifiés.</returns>
        WcfClientInfo<IObjWcfClient>                        GetInfoClient(ClientCredentials iClient);

        /// <summary>
        /// Le client est connu du serveur.
        /// </summary>
        /// <param name="iClient">Identfiant client.</param>
        /// <returns>Renvoi True si le client est connu.</returns>
        Boolean                                             ContainsClient(ClientCredentials iClient);

        /// <summary>
        /// Envoyer un message à l'ensemble des clients.
        /// </summary>
        /// <param name="msg">Message à envoyer.</param>
        void                                                SendToAllClient(IWcfMessage msg);

        /// <summary>
        /// Exécuter une liste de tâches en pralèle.
        /// </summary>
        /// <param name="subTasks">Liste de tâches.</param>
        /// <param name="clientInfo">Infos du client.</param>
        void                                                ExecuteSubTaskAsync(List<IWcfClientRequestTask> subTasks, WcfClientInfo<IObjWcfClient> clientInfo, Boolean aggregate = true);

        /// <summary>
        /// Stopper le heartbeat.
        /// </summary>
        void                                                StopHeartBeat();
    }
}
