/*
 * Contract for every message exchanged over the service. It covers identity and routing (id,
 * target server, sending client, propagation), authorization level, delayed-task queueing,
 * optional streaming in packets and result caching.
 */
using System;
using Atom.Network;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface d'un message Wcf.
    /// </summary>
    public interface IWcfMessage
    {
        Guid MsgId { get; }

        /// <summary>
        /// Streaming is described by three members together: a flag, a packet size and a size
        /// trigger.
        /// </summary>
        Boolean IsStreamingMessage { get; }

        Int32 StreamingPacketSize { get; }

        Int32 StreamingSizeTrigger { get; }

        /// <summary>
        /// Type de propagation du message.
        /// </summary>
        PropagationType       Propagation { get; }

        /// <summary>
        /// Nom du serveur qui doit recevoir le message.
        /// </summary>
        String                Server      { get; set; }

        /// <summary>
        /// Client ayant envoyé le message.
        /// </summary>
        ClientCredentials     Client      { get; set; }

        /// <summary>
        /// Niveau d'autorisation du message.
        /// </summary>
        Int32                 AutorizationLevel    { get; }

        Boolean IsDelayedTask { get; set; }

        Boolean IsLogged { get; }

        Int32 DelayedTaskPriority { get; set; }

        Boolean HasResult { get; }

        /// <summary>
        /// Caching members form one group: a lifetime, a flag, two keys built by CreateCacheKey,
        /// and a way to set a result from the cache and read it back through GetObjResult.
        /// </summary>
        Int32 CacheLifeTime { get; }

        Boolean IsCached { get; }

        String CacheKey { get; }

        String CacheArgKey { get; }

        Boolean IsResultSettedFromCache { get; }

        TimeSpan CacheAssessTime { get; }

        String ToString();

        Boolean IsSameArgument(IWcfMessage msg);

        void ResetResult();

        void ResetArgs();

        void SetObjResultFromCache(Object objResult, TimeSpan cacheAccessTime);

        Object GetObjResult();

        void CreateCacheKey();
    }
}
