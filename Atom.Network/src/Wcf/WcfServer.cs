/*
 * Hosts the server side of a duplex WCF service: clients attach with credentials, send messages
 * that a subclass turns into tasks, and get results pushed back through their callback channels.
 * Each session gets its own instance, which remembers its attached client and runs a 5-second
 * timer that detaches it after 60 seconds without a heartbeat. The registry of all attached
 * clients, the message cache and the send settings are static and shared by every session.
 * Messages run either asynchronously, with WorkCommandFinished routing the finished result by its
 * propagation type, or synchronously, returning the result (optionally protobuf-serialized) and
 * broadcasting it when asked. AttachClient must come first, since every handler ignores clients
 * missing from the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Atom.Core;
using Timer = System.Timers.Timer;
using ProtoBuf;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// PerSession gives each client session its own instance, so _connectedClient and
    /// _heartBeatChecker are per session while the static fields are shared by all sessions;
    /// Multiple concurrency lets calls on one instance overlap; no synchronization context means
    /// calls are not marshalled to a UI thread.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public abstract class WcfServer<T> : IObjWcfServer where T : IObjWcfClient
    {
        protected const int MutexTimeout = 30 * 1000;
        /// <summary>
        /// Passed to Clients.Add when a client attaches.
        /// </summary>
        private const int MaxClient = 128;
        /// <summary>
        /// Compared in milliseconds against the time since the client's last heartbeat by the
        /// 5-second timer tick.
        /// </summary>
        private const int ClientTimeout = 1 * 60 * 1000;

        public static WcfTaskAggregator TaskAggregator { get; set; }

        private string _uri = string.Empty;
        /// <summary>
        /// Registry of every attached client across all sessions, keyed by client id; exposed to
        /// subclasses through Clients.
        /// </summary>
        private static readonly ThreadSafeDictionary<Guid, WcfClientInfo<IObjWcfClient>> StaticClients = new ThreadSafeDictionary<Guid, WcfClientInfo<IObjWcfClient>>();
        /// <summary>
        /// Static, so one cache is shared by all sessions; it exists only while EnableCache is
        /// true.
        /// </summary>
        private static WcfMessageCache _cache = null;

        /// <summary>
        /// These three settings are static but exposed through instance properties, so setting them
        /// on any server instance changes the behaviour of every session.
        /// </summary>
        private static bool _useRawMessages = true;
        private static int _maxDegreeOfParallelism = 4;
        private static bool _enableCache = false; 

        private Timer _heartBeatChecker = null;

        /// <summary>
        /// The client attached through this session; GetInfoClient checks it before the shared
        /// registry, and the heartbeat timer only watches this client.
        /// </summary>
        private WcfClientInfo<IObjWcfClient> _connectedClient = null;

        #region ConstructorAndAccesseur

        protected WcfServer(ushort port, string uri)
            : this()
        {
            _uri = uri;
            _tcpPort = port;
        }

        protected WcfServer()
        { }

        private ushort _tcpPort;
        public ushort TcpPort
        {
            get { return _tcpPort;}
            set { _tcpPort = value;}
        }

        public string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        public bool UseRawMessages
        {
            get { return _useRawMessages; }
            set { _useRawMessages = value; }
        }

        public int MaxDegreeOfParallelism
        {
            get { return _maxDegreeOfParallelism; }
            set { _maxDegreeOfParallelism = value; }
        }

        public bool EnableCache
        {
            get { return _enableCache; }
            set 
            {
                _enableCache = value;
                // Replaces the shared cache for every session: turning it on again discards
                // earlier entries, turning it off drops the cache.
                if (value)
                    _cache = new WcfMessageCache();
                else
                    _cache = null;
            }
        }

        protected static ThreadSafeDictionary<Guid, WcfClientInfo<IObjWcfClient>> Clients
        {
            get { return StaticClients; }
        }

        protected T Callback
        {
            // Reads the duplex channel of the current WCF call, so it only works inside an
            // operation; the timer thread never uses it.
            get { return OperationContext.Current.GetCallbackChannel<T>(); }
        }

        #endregion

        #region Methodes Abstraites

        /// <summary>
        /// Turns an incoming message into an executable task; returning null makes every receive
        /// path drop the message without a reply.
        /// </summary>
        protected abstract IWcfClientRequestTask CreateTask(IWcfMessage msg);

        #endregion

        #region Methodes Virtuelles

        /// <summary>
        /// Validates a client and registers it in the shared registry and in this session.
        /// Windows-authenticated clients are valid only when GetUserNameFromWindowsAuthentication
        /// maps their WindowsUser to a non-empty name, which the base implementation never does.
        /// Others go through ClientIsAllowToConnnect. Returns false without throwing when iClient
        /// is null or the session has no callback channel.
        /// </summary>
        public virtual bool AttachClient(ClientCredentials iClient, Guid idClient, string typeClient, string versionClient, string loginClient, string passwordClient, string userName, string hostName)
        {
            var result = false;
            if (iClient != null)
            {
                var validClient = false;
                if (iClient.IsWindowsAuthentication == true)
                {
                    // The resolved name overwrites both the credentials' UserLogin and the
                    // loginClient stored in the registry entry.
                    iClient.UserLogin = GetUserNameFromWindowsAuthentication(iClient.WindowsUser);
                    loginClient = iClient.UserLogin ?? string.Empty;
                    validClient = string.IsNullOrEmpty(loginClient) == false;
                }
                else
                    validClient = ClientIsAllowToConnnect(loginClient, passwordClient);

                // The entry captures the callback channel of this attach call; later receive calls
                // refresh it through SetNewCallback.
                var info = new WcfClientInfo<IObjWcfClient>(iClient, versionClient, idClient, typeClient, loginClient, DateTime.Now, userName, hostName, Callback) {};
                if (info.CallBack != null)
                {
                    string badVersionErrMsg;
                    string userRestrictedErrMsg;
                    var goodVersion = ClientIsGoodVersion(versionClient, out badVersionErrMsg);
                    var restrictedUser = ClientIsRestricted(loginClient, userName, hostName, out userRestrictedErrMsg);
                    // Registration happens only when all three checks pass, so a rejected client
                    // is never added before the faults below are thrown.
                    if (validClient && goodVersion && !restrictedUser)
                        result = Clients.Add(info.IdClient, info, MaxClient);

                    // Faults are raised in a fixed order: a bad version is reported before a
                    // failed login, and a failed login before a restriction, even when several
                    // checks fail.
                    if (goodVersion == false)
                        throw new FaultException<BadVersionWcfException>(new BadVersionWcfException(badVersionErrMsg));

                    if (validClient == false)
                        throw new FaultException<LoginFailledWcfException>(new LoginFailledWcfException());

                    if (restrictedUser == true)
                        throw new FaultException<UserRestrictedWcfException>(new UserRestrictedWcfException(userRestrictedErrMsg));

                    // result can still be false when Add refuses the entry, for example past the
                    // client limit; then the session keeps no client and starts no timer.
                    if (result)
                    {
                        _connectedClient = info;
                        StartHeartbeat();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Detach client (client must be connected)
        /// </summary>

        [OperationBehavior(ReleaseInstanceMode = ReleaseInstanceMode.AfterCall)]
        public virtual void DetachClient(ClientCredentials iClient, bool requestFromClient)
        {
            // Stops the heartbeat only when the detached client belongs to this session, and then
            // removes the entry from the shared registry. When the server initiates the detach,
            // the client's callback channel is aborted first; a client-requested detach leaves the
            // channel alone because the client is closing it itself.
            if (iClient != null)
            {
                var id = iClient.IdClient;
                if (_connectedClient != null && _connectedClient.IdClient == id)
                {
                    StopHeartBeat();
                    _connectedClient = null;
                }
                WcfClientInfo<IObjWcfClient> info;
                if (Clients.TryGetValue(id, out info))
                {
                    if (info != null)
                    {
                        if (requestFromClient == false)
                        {
                            var objClient = info.CallBack as ICommunicationObject;
                            try
                            {
                                if (objClient != null)
                                    objClient.Abort();
                            }
                            catch (Exception ex)
                            {
                                LogError("DetachClient : " + ex.Message);
                            }       
                        }
                        // The entry is disposed before it is removed from the registry, so another
                        // thread can briefly find a disposed entry.
                        info.Dispose();
                    }

                    // Only a successful removal is logged, so a detach racing another detach of
                    // the same id logs once.
                    if (Clients.Remove(id))
                    {
                        LogInfo("Client Detached (rq from client " + requestFromClient + ") : " + iClient);
                    }
                }
            }
        }

        /// <summary>
        /// Detach client (client must be connected)
        /// </summary>

        [OperationBehavior(ReleaseInstanceMode = ReleaseInstanceMode.AfterCall)]
        public virtual void DetachClient(Guid clientId)
        {
            // Server-initiated detach by id: always aborts the callback channel. Unlike the
            // credentials overload, it stops this instance's timer and clears _connectedClient
            // whenever the id is registered, whichever session owns it.
            var id = clientId;
            WcfClientInfo<IObjWcfClient> info;
            if (Clients.TryGetValue(id, out info))
            {
                StopHeartBeat();
                if (info != null)
                {
                    var objClient = info.CallBack as ICommunicationObject;
                    try
                    {
                        if (objClient != null)
                            objClient.Abort();
                    }
                    catch (Exception ex)
                    {
                        LogError("DetachClient : " + ex.Message);
                    }
                    info.Dispose();
                }
                _connectedClient = null;
                if (Clients.Remove(id))
                {
                    LogInfo("Client Detached (rq from server) : " + clientId);
                }
            }
        }

        /// <summary>
        /// Indique au server qu'il manipule encore le client
        /// </summary>
        public virtual bool HearBeatClient(ClientCredentials client)
        {
            // Refreshes the timestamp that HeartBeatChecker_Elapsed compares with ClientTimeout;
            // returns false for an unknown client so the caller can tell it has been detached.
            try
            {
                var info = GetInfoClient(client);
                if (info != null)
                {
                    info.LastHeartBeat = DateTime.Now;
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError("Methodes WcfServer.HearBeatClient: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Asynchronous entry point: the task runs in the background and its result reaches the
        /// client later through WorkCommandFinished, which routes it by the message's propagation
        /// type.
        /// </summary>
        public virtual void ReceiveMessage(IWcfMessage msg)
        {
            WcfClientInfo<IObjWcfClient> clientInfo = null;
            try
            {
                if (msg != null && msg.Client != null)
                {
                    clientInfo = GetInfoClient(msg.Client);
                    if (clientInfo != null)
                    {
                        // Refreshing the callback on every call keeps pushes aimed at the channel
                        // of the latest call from this client.
                        clientInfo.SetNewCallback(Callback);
                        // msgCache refers to the same object as msg, so on a cache hit the cached
                        // result is stored on msg itself before CreateTask sees it; the returned
                        // flag is not used here and the task is still created.
                        var msgCache = msg;
                        GetResultFromCache(ref msgCache);
                        var cmd = CreateTask(msg);
                        if (cmd == null)
                            return;
                        cmd.TaskFinished += WorkCommandFinished;
                        clientInfo.ClientToServerMsgCount += 1;
                        if (msg.IsLogged)
                            cmd.LogMessage(clientInfo);
                        // TaskFinished was subscribed just above, so the result of this task is
                        // handled by WorkCommandFinished once it finishes.
                        cmd.ExecuteAsync();
                    }
                    else
                        OperationContext.Current.InstanceContext.ReleaseServiceInstance();
                }
            }
            catch (Exception ex)
            { LogError("Methode WcfServer.ReceiveMessageAsync from " + clientInfo + ": " + ex.Message); }
        }

        /// <summary>
        /// Synchronous entry point: returns the result message to the caller, or null for an
        /// unknown client, a null task or any exception, which is only logged.
        /// </summary>
        public virtual IWcfMessage ReceiveMessageSynchrone(IWcfMessage msg)
        {
            WcfClientInfo<IObjWcfClient> clientInfo = null;
            try
            {
                if (msg != null && msg.Client != null)
                {
                    clientInfo = GetInfoClient(msg.Client);
                    if (clientInfo != null)
                    {
                        clientInfo.SetNewCallback(Callback);

                        var resultMsg = msg;
                        // On a cache hit resultMsg is the incoming message carrying the cached
                        // result and no task runs; on a miss the task runs on this thread and its
                        // subtasks are started on the thread pool without being awaited.
                        if (GetResultFromCache(ref resultMsg) == false)
                        {
                            var cmd = CreateTask(msg);
                            if (cmd == null)
                                return null;
                            clientInfo.ClientToServerMsgCount += 1;
                            if (msg.IsLogged)
                                cmd.LogMessage(clientInfo);
                            resultMsg = cmd.Execute();
                            Task.Run(() => ExecuteSubTaskAsync(cmd.SubTasks, clientInfo));
                            resultMsg.ResetArgs();
                        }
                        // SetToCache skips results flagged as coming from the cache, so a hit is
                        // not written back.
                        SetToCache(resultMsg);

                        // The caller already receives the result as the return value, so the
                        // broadcast uses sendToSourceClient false and reaches only the other
                        // clients.
                        if (msg.Propagation == PropagationType.All)
                            Task.Run(() => SendMessageToAll(resultMsg, false));

                        return resultMsg;
                    }
                    else
                    {
                        OperationContext.Current.InstanceContext.ReleaseServiceInstance();
                    }
                }
                return null;
            }
            catch (Exception ex)
            { LogError("Methode WcfServer.ReceiveMessageSynchrone from " + clientInfo + " : " + ex.Message); return null; }
        }

        /// <summary>
        /// Checks credentials again for the client attached to this session and returns the same
        /// object. Windows clients pass when WindowsUser equals loginClient, getting the stored
        /// UserLogin; others must carry the same login and password and pass
        /// ClientIsAllowToConnnect. Any other case, including a client of another session, throws
        /// the login fault.
        /// </summary>
        public  ClientCredentials GetClientCredentials(ClientCredentials iClient, Guid idClient, string loginClient, string passwordClient)
        {
            var validClient = false;
            if (iClient != null && _connectedClient != null && iClient.IdClient == _connectedClient.IdClient)
            {
                if (iClient.IsWindowsAuthentication == true && iClient.WindowsUser == loginClient)
                {
                    iClient.UserLogin = _connectedClient.UserLogin;
                    validClient = true;
                }
                else if (iClient.UserLogin == loginClient && iClient.UserPassword == passwordClient)
                    validClient = ClientIsAllowToConnnect(loginClient, passwordClient);
            }
            if (validClient == false)
                throw new FaultException<LoginFailledWcfException>(new LoginFailledWcfException());
            return iClient;
        }

        /// <summary>
        /// Same flow as ReceiveMessageSynchrone, but the result is protobuf-serialized here and
        /// returned as bytes, and the broadcast reuses those bytes instead of serializing again.
        /// </summary>
        public byte[] ReceiveRawMessageSynchrone(IWcfMessage msg)
        {
            WcfClientInfo<IObjWcfClient> clientInfo = null;
            try
            {
                if (msg != null && msg.Client != null)
                {
                    clientInfo = GetInfoClient(msg.Client);
                    if (clientInfo != null)
                    {
                        clientInfo.SetNewCallback(Callback);

                        var resultMsg = msg;
                        if (GetResultFromCache(ref resultMsg) == false)
                        {
                            var cmd = CreateTask(msg);
                            if (cmd == null)
                                return null;
                            clientInfo.ClientToServerMsgCount += 1;
                            if (msg.IsLogged)
                                cmd.LogMessage(clientInfo);
                            resultMsg = cmd.Execute();
                            Task.Run(() => ExecuteSubTaskAsync(cmd.SubTasks, clientInfo));
                        }
                        SetToCache(resultMsg);

                        // A task returning null yields null to the caller, and nothing is
                        // broadcast.
                        if (resultMsg != null)
                        {
                            resultMsg.ResetArgs();
                            byte[] byteMsg = null;
                            using (var msgStream = new MemoryStream())
                            {
                                Serializer.Serialize(msgStream, resultMsg);
                                byteMsg = msgStream.ToArray();
                            }
                            // Size is logged in kilobytes: for example 5,120 bytes gives 5.00KB.
                            var msgSize = byteMsg != null ? byteMsg.Length / 1024.0 : 0;
                            if (msg.IsLogged)
                                LogInfo(String.Format(CultureInfo.InvariantCulture, "Handle {0} with size {1:#0.00}KB.", resultMsg.GetType().Name, msgSize));

                            if (msg.Propagation == PropagationType.All)
                                Task.Run(() => SendMessageToAllRaw(resultMsg, byteMsg, false));

                            return byteMsg;
                        }
                        else
                            return null; 
                    }
                    else
                    {
                        OperationContext.Current.InstanceContext.ReleaseServiceInstance();
                    }
                }
                return null;
            }
            catch (Exception ex)
            { LogError("Methode WcfServer.ReceiveMessageSynchrone from " + clientInfo + " : " + ex.Message); return null; }
        }

        /// <summary>
        /// Starts each subtask in the background and routes its result through WorkCommandFinished
        /// like a top-level task. A failure of one subtask is logged and the rest still start; a
        /// null or empty list does nothing.
        /// </summary>
        public virtual void ExecuteSubTaskAsync(List<IWcfClientRequestTask> subTasks, WcfClientInfo<IObjWcfClient> clientInfo, bool aggregate = true)
        {
            if (subTasks.IsNullOrEmpty())
                return;

            try
            {
                foreach (var task in subTasks)
                {
                    try
                    {
                        if (task == null)
                            continue;

                        task.TaskFinished += WorkCommandFinished;
                        // Subtasks are logged whenever client info is known, regardless of the
                        // message's IsLogged flag.
                        if (clientInfo  != null)
                            task.LogMessage(clientInfo);
                        task.ExecuteAsync();
                    }
                    catch (Exception ex)
                    { 
                        LogError("Methode WcfServer.ExecuteSubTaskAsync " + task.GetType().Name + " from " + clientInfo + " : " + ex.Message);
                    }
                }
            } 
            catch(Exception ex)
            { 
                LogError("Methode WcfServer.ExecuteSubTaskAsync from  : " + ex.Message); 
            }
        }

        public void DetachAllClients()
        {
            // Empties the shared registry only: callback channels are not aborted, entries are not
            // disposed and session timers keep running.
            Clients.Clear();
        }

        /// <summary>
        /// Uses this session's client first to skip the shared registry lookup; returns null for
        /// null credentials or an unknown id.
        /// </summary>
        public WcfClientInfo<IObjWcfClient> GetInfoClient(ClientCredentials iClient)
        {
            //optimisation of connectedClient.
            if (_connectedClient != null && iClient != null && _connectedClient.IdClient == iClient.IdClient)
                return _connectedClient;

            WcfClientInfo<IObjWcfClient> info = null;
            if(iClient != null)
                Clients.TryGetValue(iClient.IdClient, out info);

            return info;
        }

        /// <summary>
        /// Sends through WorkCommandFinished with no subtasks, so the message also goes through
        /// caching, gets the host name and reaches every registered client, including its source.
        /// </summary>
        public void SendToAllClient(IWcfMessage msg)
        {
            if (msg.Propagation == PropagationType.All)
                WorkCommandFinished(msg, null);
            else
                throw new ArgumentException("Unable to send to clients a message different of type WcfPropagationType.All");
        }

        public bool ContainsClient(ClientCredentials iClient)
        {
            if (iClient == null)
                return false;
            return Clients.ContainsKey(iClient.IdClient);
        }

        /// <summary>
        /// Only forgets the session's client; it neither stops the heartbeat timer nor removes the
        /// client from the shared registry.
        /// </summary>
        public virtual void Dispose()
        {
            _connectedClient = null;
        }

        /// <summary>
        /// Stops and disposes the timer but keeps the field, so a second call disposes the same
        /// timer again; any exception is swallowed.
        /// </summary>
        public void StopHeartBeat()
        {
            if(_heartBeatChecker != null)
            {
                try
                {
                    _heartBeatChecker.Stop();
                    _heartBeatChecker.Dispose();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returning null, as here, makes every Windows-authenticated attach fail with the login
        /// fault.
        /// </summary>
        protected virtual string GetUserNameFromWindowsAuthentication(string windowsAuthenticationHash)
        {
            // l'application serveur doit implementer cette methode : retourner le nom de l'utilisateur correspondant au hascode de signature fourni en paramètre
            // ou mettre la signature windows correspondant à un utilisateur dans la base de données si c'est la premiere fois que l'on reçoit le hashcode de signature
            return null;
        }

        /// <summary>
        /// Default accepts any login; overrides decide password checks for AttachClient and
        /// GetClientCredentials.
        /// </summary>
        protected virtual bool ClientIsAllowToConnnect(string login, string password)
        {
            return true;
        }

        /// <summary>
        /// Default accepts every version; a false return makes AttachClient throw
        /// BadVersionWcfException carrying errMsg.
        /// </summary>
        protected virtual bool ClientIsGoodVersion(string numVersion, out string errMsg)
        {
            errMsg = null;
            return true;
        }

        /// <summary>
        /// Default restricts nobody; a true return makes AttachClient throw
        /// UserRestrictedWcfException carrying errMsg.
        /// </summary>
        protected virtual bool ClientIsRestricted(string login, string userName, string hostName, out string errMsg)
        {
            errMsg = null;
            return false;
        }

        /// <summary>
        /// Both logging hooks do nothing unless a subclass overrides them.
        /// </summary>
        protected virtual void LogInfo(string txt)
        {
        }

        protected virtual void LogError(string txt)
        {
        }

        /// <summary>
        /// Pushes one message to one client and returns its serialized size in kilobytes, or 0 when
        /// raw messages are off or any argument is null.
        /// </summary>
        protected double SendToClient(IObjWcfClient client, WcfClientInfo<IObjWcfClient> clientInfo, IWcfMessage msg)
        {
            var msgSize = 0.0;
            if (client != null && clientInfo != null && msg != null)
            {
                if (UseRawMessages)
                {
                    byte[] byteMessage = null;
                    using (var msgStream = new MemoryStream())
                    {
                        Serializer.Serialize(msgStream, msg);
                        byteMessage = msgStream.ToArray();
                    }
                    msgSize = byteMessage != null ? byteMessage.Length / 1024.0 : 0;

                    // StreamingSizeTrigger is divided by 1024 to compare it with the size in
                    // kilobytes: a trigger of 65,536 bytes means messages of 64 KB or more are
                    // sliced.
                    if (msg.IsStreamingMessage && msg.StreamingSizeTrigger / 1024.0 <= msgSize)
                    {
                        Span<byte> byteSpan = byteMessage;

                        // Slices carry the full length and their own offset so the client can
                        // reassemble them. Example with 4,096-byte packets and a 10,000-byte
                        // message: 10000/4096+1 = 3 slices of 4,096, 4,096 and 1,808 bytes at
                        // offsets 0, 4,096 and 8,192.
                        var slicePacketCount = (byteMessage.Length / msg.StreamingPacketSize) + 1;
                        var BytesSent = 0;
                        var remainingBytes = byteMessage.Length;

                        for (var i = 0; i < slicePacketCount; i++)
                        {
                            var bytesToSend = remainingBytes < msg.StreamingPacketSize ? remainingBytes : msg.StreamingPacketSize;
                            SendMsgToClient(client, clientInfo.IClient, byteSpan.Slice(BytesSent, bytesToSend).ToArray(), msg.GetType().Name, msg.MsgId, byteMessage.Length, BytesSent);
                            BytesSent += bytesToSend;
                            remainingBytes -= bytesToSend;
                        }
                    }
                    else
                        SendMsgToClient(client, clientInfo.IClient, byteMessage, msg.GetType().Name, msg.MsgId, byteMessage.Length, 0);
                }
                else
                    SendMsgToClient(client, clientInfo.IClient, msg, msg.GetType().Name);
            }
            return msgSize;
        }

        private static double GetMsgSize(IWcfMessage msg)
        {
            using (var msgStream = new MemoryStream())
            {
                Serializer.Serialize(msgStream, msg);
                return msgStream.ToArray().Length / 1024.0;
            }
        }

        private void SetToCache(IWcfMessage msg)
        {
            // Only results flagged IsCached are stored, and never ones whose result was itself
            // filled from the cache.
            if (_cache != null && EnableCache && msg != null && msg.IsCached && msg.IsResultSettedFromCache == false)
                _cache.SetMessage(msg);
        }

        /// <summary>
        /// On a hit the cached result and the lookup time are written into msg, and true is
        /// returned; msg must be non-null when the cache is enabled, since its IsCached flag is
        /// read.
        /// </summary>
        private bool GetResultFromCache(ref IWcfMessage msg)
        {
            if (_cache != null && EnableCache)
            {
                var resultFromCache = false;
                if (msg.IsCached)
                {
                    // The key is built before the lookup, so SetToCache can later store the result
                    // under the same key.
                    msg.CreateCacheKey();
                    var sw = Stopwatch.StartNew();
                    resultFromCache = _cache.TryGetMessage(msg.CacheKey, out var msgFromCache);
                    sw.Stop();
                    if (resultFromCache)
                        msg.SetObjResultFromCache(msgFromCache.GetObjResult(), sw.Elapsed);
                }
                return resultFromCache;
            }
            return false;
        }

        private int GetClientHashCode(string userName, string pwd)
        {
            return (userName + "#" + pwd).GetHashCode();
        }

        /// <summary>
        /// Runs on a timer thread every 5 seconds; with 61 seconds since the last heartbeat, 61,000
        /// ms exceeds ClientTimeout (60,000 ms) and the client is detached as if by the server,
        /// aborting its channel.
        /// </summary>
        private void HeartBeatChecker_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (_connectedClient != null)
                {
                    var lastHeartBeatTimeOut = DateTime.Now.Subtract(_connectedClient.LastHeartBeat);
                    if (lastHeartBeatTimeOut.TotalMilliseconds > ClientTimeout)
                        DetachClient(_connectedClient.IClient, false);
                }
            }
            catch(Exception ex)
            {
                LogError("HeartBeatChecker_Elapsed error : " + ex.Message);
            }
        }

        /// <summary>
        /// Completion handler for tasks and subtasks: clears arguments, caches the result, stamps
        /// the host name, delivers it by propagation type, logs the send time, then starts any
        /// follow-up subtasks. Exceptions are logged and not rethrown.
        /// </summary>
        private void WorkCommandFinished(IWcfMessage msg, List<IWcfClientRequestTask> subTasks)
        {
            try
            {
                msg.ResetArgs();
                SetToCache(msg);
                msg.Server = Dns.GetHostName();
                var msgSize = 0.0;
                var starSend = DateTime.Now;
                switch (msg.Propagation)
                {
                    case PropagationType.OnlyMe:
                        IObjWcfClient client = null;
                        if (msg.Client == null)
                            break;
                        // The client is looked up first in this session, then in the registry; if
                        // neither has it, client stays null and SendToClient sends nothing.
                        var clientInfo = (_connectedClient != null && _connectedClient.IdClient == msg.Client.IdClient) ? _connectedClient : null;
                        if (clientInfo == null)
                        {
                            if (Clients.TryGetValue(msg.Client.IdClient, out clientInfo) && clientInfo != null)
                                client = clientInfo.CallBack;
                        }
                        else
                            client = clientInfo.CallBack;

                        msgSize = SendToClient(client, clientInfo, msg);
                        break;
                    case PropagationType.All:
                        // A broadcast from a finished task also reaches the client that sent the
                        // request.
                        msgSize = SendMessageToAll(msg);
                        break;
                    case PropagationType.None:
                        break;
                    default:
                        // Reached only for propagation values outside the three handled cases; the
                        // exception is caught and logged below.
                        throw new ArgumentOutOfRangeException("msg", "Propagation Type invalid.");
                }

                var sendTime = DateTime.Now.Subtract(starSend);
                if(msg.IsLogged)
                    LogInfo(String.Format(CultureInfo.InvariantCulture, "Send {0} in {1}s with size {2:#0.00}KB. Total clients {3}", msg.GetType().Name, sendTime.TotalSeconds.ToString("0.000"), msgSize, Clients.Count));

                if (!subTasks.IsNullOrEmpty())
                {
                    // Subtasks get client info only when the message came from this session's
                    // client; otherwise they run without per-task logging.
                    WcfClientInfo<IObjWcfClient> clientInfo = null;
                    if (msg.Client != null)
                        clientInfo = (_connectedClient != null && _connectedClient.IdClient == msg.Client.IdClient) ? _connectedClient : null;
                    ExecuteSubTaskAsync(subTasks, clientInfo);
                }                
            }
            catch (Exception ex)
            { LogError("WorkCommandFinished " + (msg?.GetType()?.Name ?? String.Empty) + " error : " + ex.Message); }
        }

        /// <summary>
        /// Serializes once and sends to every registered client in parallel, at most
        /// MaxDegreeOfParallelism at a time. With sendToSourceClient false, the sender is skipped,
        /// and a message without a client reaches nobody. A failed send detaches only that client.
        /// </summary>
        private double SendMessageToAll(IWcfMessage msg, bool sendToSourceClient = true)
        {
            var msgSize = 0.0;
            byte[] byteMessage = null;
            var msgName = msg?.GetType()?.Name ?? String.Empty;

            if (UseRawMessages)
            {
                using (var msgStream = new MemoryStream())
                {
                    Serializer.Serialize(msgStream, msg);
                    byteMessage = msgStream.ToArray();
                }
                msgSize = byteMessage != null ? byteMessage.Length / 1024.0 : 0;
            }


            Parallel.ForEach(Clients.Values, new ParallelOptions() { MaxDegreeOfParallelism = MaxDegreeOfParallelism }, info =>
            {
                if (info != null)
                {
                    if ((sendToSourceClient == true) || (sendToSourceClient == false && msg.Client != null && info.IdClient != msg.Client.IdClient))
                    {
                        if (UseRawMessages)
                        {
                            if (msg.IsStreamingMessage && msg.StreamingSizeTrigger / 1024.0 <= msgSize)
                            {
                                Span<byte> byteSpan = byteMessage;

                                var slicePacketCount = (byteMessage.Length / msg.StreamingPacketSize) + 1;
                                var BytesSent = 0;
                                var remainingBytes = byteMessage.Length;

                                for (var i = 0; i < slicePacketCount; i++)
                                {
                                    var bytesToSend = remainingBytes < msg.StreamingPacketSize ? remainingBytes : msg.StreamingPacketSize;
                                    SendMsgToClient(info.CallBack, info.IClient, byteSpan.Slice(BytesSent, bytesToSend).ToArray(), msg.GetType().Name, msg.MsgId, byteMessage.Length, BytesSent);
                                    BytesSent += bytesToSend;
                                    remainingBytes -= bytesToSend;
                                }
                            }
                            else
                                SendMsgToClient(info.CallBack, info.IClient, byteMessage, msgName, msg.MsgId, byteMessage.Length, 0);
                        }
                        else
                            SendMsgToClient(info.CallBack, info.IClient, msg, msgName);
                     }
                }
            });

            return msgSize;
        }

        /// <summary>
        /// Broadcasts bytes already serialized by the caller, so they are always sent raw whatever
        /// UseRawMessages says; returns 0 and sends nothing when either argument is null.
        /// </summary>
        private double SendMessageToAllRaw(IWcfMessage msg, byte[] byteMsg, bool sendToSourceClient = true)
        {
            if (msg == null || byteMsg == null)
                return 0;
            
            var msgSize = byteMsg.Length / 1024.0;
            var msgName = msg?.GetType()?.Name ?? String.Empty;

            Parallel.ForEach(Clients.Values, new ParallelOptions() { MaxDegreeOfParallelism = MaxDegreeOfParallelism }, info =>
            {
                if (info != null)
                {
                    if ((sendToSourceClient == true) || (sendToSourceClient == false && msg.Client != null && info.IdClient != msg.Client.IdClient))
                    {
                        // Slicing follows the same rule and packet arithmetic as SendToClient.
                        if (msg.IsStreamingMessage && msg.StreamingSizeTrigger / 1024.0 <= msgSize)
                        {
                            Span<byte> byteSpan = byteMsg;

                            var slicePacketCount = (byteMsg.Length / msg.StreamingPacketSize) + 1;
                            var BytesSent = 0;
                            var remainingBytes = byteMsg.Length;

                            for (var i = 0; i < slicePacketCount; i++)
                            {
                                var bytesToSend = remainingBytes < msg.StreamingPacketSize ? remainingBytes : msg.StreamingPacketSize;
                                SendMsgToClient(info.CallBack, info.IClient, byteSpan.Slice(BytesSent, bytesToSend).ToArray(), msg.GetType().Name, msg.MsgId, byteMsg.Length, BytesSent);
                                BytesSent += bytesToSend;
                                remainingBytes -= bytesToSend;
                            }
                        }
                        else
                            SendMsgToClient(info.CallBack, info.IClient, byteMsg, msgName, msg.MsgId, byteMsg.Length, 0);
                    }
                }
            });

            return msgSize;
        }

        private void SendMsgToClient(IObjWcfClient client, ClientCredentials clientCredentials, IWcfMessage msg, string msgName)
        {
            SendMsgToClient(client, clientCredentials, () => client.ReceiveMessage(msg), msgName);
        }

        private void SendMsgToClient(IObjWcfClient client, ClientCredentials clientCredentials, byte[] msg, string msgName, Guid msgId, int msgFullSize, int msgOffet)
        {
            SendMsgToClient(client, clientCredentials, () => client.ReceiveRawMessage(msg, msgId, msgFullSize, msgOffet), msgName);
        }

        /// <summary>
        /// Wraps every push: times the call and updates the receiving client's counters;
        /// ServerToClientRate holds the duration in seconds of the latest send. Nothing is sent
        /// when the callback or credentials are null.
        /// </summary>
        private void SendMsgToClient(IObjWcfClient client, ClientCredentials clientCredentials, Action action, string msgName)
        {
            if (client != null && clientCredentials != null)
            {
                try
                {
                    var timeStamp = DateTime.Now;
                    action.Invoke();
                    var sendTimes = DateTime.Now.Subtract(timeStamp);
                    var ci = GetInfoClient(clientCredentials);
                    if (ci != null)
                    {
                        ci.ServerToClientMsgCount += 1;
                        ci.ServerToClientRate = sendTimes.TotalSeconds;
                    }
                }
                catch (Exception ex)
                {
                    var innerException = ex;
                    var errMsg = new StringBuilder();
                    // Walks the exception chain, stopping at the first exception whose message is
                    // empty.
                    while (innerException != null && string.IsNullOrWhiteSpace(innerException.Message) == false)
                    {
                        errMsg.AppendLine(innerException.Message);
                        innerException = innerException.InnerException;
                    }
                    if (errMsg.Length > 0)
                        LogError("Failed to send a message " + msgName + " to the client " + clientCredentials + " : " + ex.Message + " - INNEREXCEPTION : " + errMsg);
                    // Any send failure detaches the client as a server-side detach, aborting its
                    // callback channel, so later broadcasts skip it.
                    DetachClient(clientCredentials, false);
                }
            }
        }

        private void StartHeartbeat()
        {
            // Ticks every 5 seconds on a thread-pool thread; each successful attach creates a new
            // timer in this field.
            _heartBeatChecker = new Timer(5 * 1000);
            _heartBeatChecker.Elapsed += HeartBeatChecker_Elapsed;
            _heartBeatChecker.Start();
        }
        #endregion
    }

    /// <summary>
    /// Base for tasks built around one message of type TM; subclasses implement ExecuteTask and
    /// FinalizeTask, and Msg stays null when the constructor gets null.
    /// </summary>
    public abstract class WcfServerResultTask<TM> : IWcfServerResultTask where TM : class, IWcfMessage
    {
        private readonly TM _msg;

        protected WcfServerResultTask(TM msg)
        {
            if (msg != null)
                _msg = msg;
        }

        public TM Msg { get { return _msg; } }

        public abstract void ExecuteTask();

        public abstract void FinalizeTask();
    }
}
