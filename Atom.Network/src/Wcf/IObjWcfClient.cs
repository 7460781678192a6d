/*
 * Callback contract through which the server reaches a connected client: one-way message delivery
 * plus host and user name queries.
 */
using System;
using System.ServiceModel;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface des connexions client à notre dépôt Wcf.
    /// </summary>
    public interface IObjWcfClient
    {
        /// <summary>
        /// Déconnexion du client.
        /// </summary>
        void DisconnectClient();

        /// <summary>
        /// Envoi d'un message au client.
        /// </summary>
        /// <param name="msg">Message à envoyer.</param>
        [OperationContract(IsOneWay = true)]
        void ReceiveMessage(IWcfMessage msg);
        /// <summary>
        /// Also one-way, so the server does not wait on the client. The bytes travel with a message
        /// id, a full size and an offset.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ReceiveRawMessage(Byte[] msg, Guid msgId, Int32 msgFullSize, Int32 msgOffset);

        /// <summary>
        /// Récupérer le nom de la machine associée à un client.
        /// </summary>
        /// <returns>Nom de la machine du client.</returns>
        String GetHostName();

        /// <summary>
        /// Like DisconnectClient and GetHostName, this has no OperationContract, so it is not an
        /// operation the server can call over the channel.
        /// </summary>
        String GetUserName();        
    }
}
