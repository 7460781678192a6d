/*
 * Client side of the connection to the server. It holds the target host, port, binding mode and
 * proxy, along with Connect/Disconnect and the calls that send a message with the caller's user
 * level. Connection changes are reported through the Connected, Disconnected and ConnexionLosted
 * events and the IsConnected and IsChannelNull flags. MessageDone signals when a message leaves
 * the propagation wait list.
 */
using System;
using Atom.Core.Proxy;
using Atom.Network.Communication.Wcf;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface du client Wcf.
    /// </summary>
    public interface IWcfClient
    {
        /// <summary>
        /// Événement indiquant la connection au serveur.
        /// </summary>
        event EventHandler                           Connected;

        /// <summary>
        /// Événement indiquant la déconnection au serveur.
        /// </summary>
        event EventHandler                           Disconnected;

        /// <summary>
        /// Événement indiquant une perte de connection du client.
        /// </summary>
        event EventHandler<WcfClientEventArgs>       ConnexionLosted;

        /// <summary>
        /// Événement lorsqu'un message est traité et donc retiré de la liste d'attente des propagations.
        /// </summary>
        event EventHandler<WcfMessageEventArgs>      MessageDone;

        /// <summary>
        /// Connexion avec le serveur à t-elle aboutie.
        /// </summary>
        Boolean           IsConnected         { get; }

        /// <summary>
        /// Canal inopérationnel.
        /// </summary>
        Boolean           IsChannelNull       { get; }

        /// <summary>
        /// Identifiants du client.
        /// </summary>
        ClientCredentials ClientCredentials   { get; set; }

        /// <summary>
        /// Nom du serveur.
        /// </summary>
        String            ServerHost          { get; set; }

        /// <summary>
        /// Port du serveur.
        /// </summary>
        Int32             ServerPort          { get; set; }

        /// <summary>
        /// Type de connexion.
        /// </summary>
        WcfBindingMode    BindingMode         { get; set; }

        /// <summary>
        /// Proxy used when reaching the server, set alongside host, port and binding mode.
        /// </summary>
        ProxySetting ProxySetting { get; set; }

        /// <summary>
        /// Connection du client au serveur.
        /// </summary>
        void Connect(Boolean forceCreateChannel = false);

        /// <summary>
        /// Déconnexion du client au serveur.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Envoi d'un message identifie par nom au serveur.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="userLevel">Niveau de l'utilisateur.</param>
        WcfClientSendServerResult SendToServer(IWcfMessage msg, Int32 userLevel);

        /// <summary>
        /// Synchronous variant of SendToServer, taking the same message and user level and
        /// returning the same result type.
        /// </summary>
        WcfClientSendServerResult SendToServerSynchrone(IWcfMessage msg, Int32 userLevel);

    }
}
