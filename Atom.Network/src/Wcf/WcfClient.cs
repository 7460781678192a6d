/*
 * This is the client side of a duplex WCF link: it attaches to the server through a proxy chosen
 * by binding mode, sends messages, and runs the messages that come back. Incoming messages arrive
 * whole through ReceiveMessage, or in byte chunks through ReceiveRawMessage, which reassembles
 * them and deserializes them with protobuf-net. A reply awaited by a synchronous streaming send is
 * handed to the waiting thread; every other message goes into a queue that a 20 ms timer drains.
 * Each message runs through a task that the subclass builds in CreateTask. A heartbeat timer runs
 * only while connected, and a failed heartbeat or a failed send marks the client disconnected and
 * raises ConnexionLosted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.Threading;
using Atom.Core;
using Atom.Core.Proxy;
using Atom.Network.Communication.Wcf;
using ProtoBuf;
using Timer = System.Timers.Timer;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// T is the server contract type used by the duplex proxies.
    /// </summary>
    public abstract class WcfClient<T> : IObjWcfClient, IWcfClient where T : class, IObjWcfServer
    {
        /// <summary>
        /// Fires every 20 ms from construction onward and drains _listMsg; it is stopped while a
        /// drain runs.
        /// </summary>
        private readonly Timer _timerDequeueMessage;
        /// <summary>
        /// Only the IsConnected setter starts and stops it, so heartbeats run only while connected.
        /// </summary>
        private readonly Timer _heartBeatTimer;
        private WcfDuplexProxyBase<T> _duplexProxyBase;
        private WcfBindingMode _bindingMode;
        /// <summary>
        /// Queue of asynchronous messages waiting for the dequeue timer. It is also the lock shared
        /// by ReceiveRawMessage and by the timeout path of a synchronous send, which keeps the
        /// hand-off of a synchronous reply atomic.
        /// </summary>
        private readonly Queue<IWcfMessage> _listMsg = new Queue<IWcfMessage>(32);
        /// <summary>
        /// Reassembly buffers for chunked messages, keyed by message id and sized to the full
        /// message length when the first chunk arrives.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, byte[]> _pendingIncomingStreamMsg = new ConcurrentDictionary<Guid, byte[]>();
        /// <summary>
        /// Bytes received so far for each chunked message; when this reaches the full size, the
        /// buffer is deserialized and both entries are removed.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, long> _pendingIncomingStreamLength = new ConcurrentDictionary<Guid, long>();
        /// <summary>
        /// Holds 0 when no drain is running and 1 while one is; Interlocked makes overlapping timer
        /// callbacks skip instead of draining at the same time.
        /// </summary>
        private int _timerDequeueMessageSyncPoint;
        /// <summary>
        /// One wait object per synchronous streaming send, keyed by message id; its presence tells
        /// ReceiveRawMessage that a thread is waiting for that reply.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, object> _synchroneMessageMonitor = new ConcurrentDictionary<Guid, object>();
        /// <summary>
        /// Replies for synchronous streaming sends; ReceiveRawMessage stores them and the waiting
        /// sender takes them out.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IWcfMessage> _synchroneMessageResult = new ConcurrentDictionary<Guid, IWcfMessage>();

        private int _heartbeatvalue = 5000;
        private bool _isConnected;
        private List<Type> _knownTypes;
        private string _serverHost;
        private int _serverPort;

        /// <summary>
        /// The heartbeat interval is in milliseconds, as System.Timers.Timer uses it; the dequeue
        /// timer starts here, while the heartbeat timer waits for the first connection.
        /// </summary>
        protected WcfClient(int heartBeatValue, List<Type> knownTypes)
        {
            _knownTypes = knownTypes;
            _heartbeatvalue = heartBeatValue;
            _heartBeatTimer = new Timer(_heartbeatvalue);
            _heartBeatTimer.Elapsed += HeartBeatTimerElapsed;
            _timerDequeueMessage = new Timer(20);
            _timerDequeueMessage.Elapsed += TimerDequeueMessageElapsed;
            _timerDequeueMessage.Start();
        }

        public ClientCredentials ClientCredentials { get; set; }

        public bool IsConnected
        {
            get => _isConnected;
            private set
            {
                // Connected and Disconnected fire only on a real transition and before the field
                // changes, so handlers still read the previous value; setting the same value twice
                // raises nothing.
                if (value && _isConnected == false)
                    Connected?.Invoke(this, EventArgs.Empty);
                else if (_isConnected && value == false)
                    Disconnected?.Invoke(this, EventArgs.Empty);
                _isConnected = value;

                // Keeps the heartbeat timer in step with the connection state.
                if (_isConnected && !_heartBeatTimer.Enabled)
                    _heartBeatTimer.Start();
                else if (!_isConnected && _heartBeatTimer.Enabled)
                    _heartBeatTimer.Stop();
            }
        }

        public string ServerHost
        {
            get => _serverHost;
            set => _serverHost = value;
        }

        public int ServerPort
        {
            get => _serverPort;
            set => _serverPort = value;
        }

        public WcfBindingMode BindingMode
        {
            get => _bindingMode;
            set => _bindingMode = value;
        }

        public ProxySetting ProxySetting { get; set; }
        /// <summary>
        /// Also true when no proxy exists yet, as before the first Connect.
        /// </summary>
        public bool IsChannelNull => _duplexProxyBase == null || _duplexProxyBase.IsChannelNull;

        /// <summary>
        /// Detaches from the server without touching local state: IsConnected, the heartbeat timer
        /// and ConnectionStatus keep their values, unlike Disconnect.
        /// </summary>
        public void DisconnectClient()
        {
            _duplexProxyBase?.UseChannel(
                // ReSharper disable once RedundantArgumentDefaultValue
                c => { c.DetachClient(ClientCredentials, true); }, true);
        }

        /// <summary>
        /// Asynchronous path: a non-null message is queued for the dequeue timer, and a null one is
        /// dropped.
        /// </summary>
        public void ReceiveMessage(IWcfMessage msg)
        {
            if (msg != null)
            {
                if (msg.IsLogged) LogInfo("#Received Asynchrone# " + msg.GetType().Name + " " + msg);
                lock (_listMsg) _listMsg.Enqueue(msg);
            }
        }

        /// <summary>
        /// msgOffset and msgFullSize place this chunk inside the whole serialized message; msgId
        /// groups the chunks and matches a reply to a waiting synchronous send.
        /// </summary>
        public void ReceiveRawMessage(byte[] msg, Guid msgId, int msgFullSize, int msgOffset)
        {
            // Rejects chunks that would not fit. For example, with a full size of 100, a 40-byte
            // chunk at offset 70 fails because 70 > 100 - 40 = 60, so it is logged and ignored.
            if (msg == null || msgFullSize < 0 || msgOffset < 0 || msgOffset > msgFullSize - msg.Length)
            {
                LogError("Raw message chunk ignored: offset " + msgOffset + " and size " + msgFullSize + " do not match.");
                return;
            }

            lock (_listMsg)
            {
                // Read before deserializing, so the choice between a synchronous reply and the
                // queue is made under the same lock that the sender's timeout path takes.
                var synchroneMonitorExist = _synchroneMessageMonitor.ContainsKey(msgId);
                var isDeserialized = false;
                // A single chunk that covers the whole message is deserialized at once, with no
                // buffer.
                if (msgOffset == 0 && msg.Length == msgFullSize)
                    using (var ms = new MemoryStream(msg))
                    {
                        isDeserialized = true;
                        var fullMsg = Serializer.Deserialize<IWcfMessage>(ms);
                        if (fullMsg != null)
                        {
                            if (synchroneMonitorExist)
                            {
                                _synchroneMessageResult[msgId] = fullMsg;
                                if (fullMsg.IsLogged)
                                    LogInfo("#Received Synchrone# " + fullMsg.GetType().Name + " " + fullMsg);
                            }
                            else
                            {
                                _listMsg.Enqueue(fullMsg);
                                if (fullMsg.IsLogged)
                                    LogInfo("#Received Asynchrone# " + fullMsg.GetType().Name + " " + fullMsg);
                            }
                        }
                    }
                else
                {
                    // The first chunk of a message allocates a full-size buffer. For a 100-byte
                    // message sent as 60 bytes at offset 0 and then 40 bytes at offset 60, the
                    // count goes to 60 and then to 100, which triggers deserialization.
                    if (!_pendingIncomingStreamMsg.ContainsKey(msgId))
                    {
                        _pendingIncomingStreamMsg[msgId] = new byte[msgFullSize];
                        _pendingIncomingStreamLength[msgId] = 0;
                    }

                    var objStream = _pendingIncomingStreamMsg[msgId];
                    // A later chunk whose full size differs from the first chunk's for this id is
                    // dropped.
                    if (objStream.Length != msgFullSize)
                    {
                        LogError("Raw message chunk ignored: size " + msgFullSize + " differs from the pending message size.");
                        return;
                    }

                    msg.CopyTo(objStream, msgOffset);
                    _pendingIncomingStreamLength[msgId] += msg.Length;

                    if (_pendingIncomingStreamLength[msgId] >= msgFullSize)
                    {
                        using (var ms = new MemoryStream(objStream))
                        {
                            isDeserialized = true;
                            var fullMsg = Serializer.Deserialize<IWcfMessage>(ms);
                            if (fullMsg != null)
                                if (synchroneMonitorExist)
                                {
                                    _synchroneMessageResult[msgId] = fullMsg;
                                    if (fullMsg.IsLogged)
                                        LogInfo("#Received Synchrone# " + fullMsg.GetType().Name + " " + fullMsg);
                                }
                                else
                                {
                                    _listMsg.Enqueue(fullMsg);
                                    if (fullMsg.IsLogged)
                                        LogInfo("#Received Asynchrone# " + fullMsg.GetType().Name + " " + fullMsg);
                                }
                        }

                        // Removed after deserialization, so the id can be reused and the buffer is
                        // released.
                        _pendingIncomingStreamMsg.TryRemove(msgId, out _);
                        _pendingIncomingStreamLength.TryRemove(msgId, out _);
                    }
                }

                // Wakes the waiting sender only once its reply has been stored; removing the
                // monitor first tells the sender's timeout path that the reply was delivered.
                if (synchroneMonitorExist && isDeserialized)
                    if (_synchroneMessageMonitor.TryRemove(msgId, out var obj))
                        lock (obj)
                        {
                            Monitor.Pulse(obj);
                        }
            }
        }

        public string GetHostName()
        {
            return Dns.GetHostName();
        }

        public string GetUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// Clears pending synchronous waits and chunk buffers, so leftovers from an earlier session
        /// cannot match new ids.
        /// </summary>
        public void Connect(bool forceCreateChannel = false)
        {
            _synchroneMessageMonitor.Clear();
            _synchroneMessageResult.Clear();
            _pendingIncomingStreamMsg.Clear();
            _pendingIncomingStreamLength.Clear();
            if (IsConnected)
                Disconnect();

            // ResetChannel keeps the proxy object; CreateDuplexProxy then rebuilds the proxy only
            // when its channel is null.
            if (forceCreateChannel)
                _duplexProxyBase?.ResetChannel();

            CreateDuplexProxy();

            try
            {
                _duplexProxyBase.UseChannel(ch =>
                {
                    // Every Connect generates a new client id, which is sent with the credentials.
                    ClientCredentials.IdClient = Guid.NewGuid();
                    // When AttachClient returns false nothing is thrown: IsConnected stays false
                    // and Connect returns normally.
                    if (ch.AttachClient(ClientCredentials, ClientCredentials.IdClient, ClientCredentials.TypeClient,
                            ClientCredentials.VersionClient, ClientCredentials.UserLogin,
                            ClientCredentials.UserPassword, GetUserName(), GetHostName()))
                    {
                        // With Windows authentication, the credentials object is replaced by the
                        // one the server returns.
                        if (ClientCredentials.IsWindowsAuthentication)
                            ClientCredentials = ch.GetClientCredentials(ClientCredentials, ClientCredentials.IdClient,
                                ClientCredentials.WindowsUser, string.Empty);
                        IsConnected = true;
                        ConnectionStatus.IsRemoteConnected = true;
                    }
                }, false);
            }
            catch (Exception)
            {
                // Any failure leaves the client disconnected before the exception reaches the
                // caller.
                ResetConnexion();
                throw;
            }
        }

        /// <summary>
        /// Does nothing when not connected; ResetConnexion still runs if the detach call throws.
        /// </summary>
        public void Disconnect()
        {
            if (IsConnected)
                try
                {
                    _duplexProxyBase?.UseChannel(
                        c => { c.DetachClient(ClientCredentials, true); }, true);
                }
                finally
                {
                    ResetConnexion();
                }
        }

        /// <summary>
        /// Fire-and-forget send; any reply arrives later through ReceiveMessage or
        /// ReceiveRawMessage.
        /// </summary>
        public WcfClientSendServerResult SendToServer(IWcfMessage msg, int userLevel)
        {
            return SendToServer(msg, userLevel, false);
        }

        /// <summary>
        /// Blocks until the reply has been handled; a streaming message waits up to 60 s for its
        /// reply.
        /// </summary>
        public WcfClientSendServerResult SendToServerSynchrone(IWcfMessage msg, int userLevel)
        {
            return SendToServer(msg, userLevel, true);
        }

        /// <summary>
        /// Builds the task that executes an incoming message; HandleMessage calls it for every
        /// non-null message.
        /// </summary>
        protected abstract IWcfServerResultTask CreateTask(IWcfMessage msg);

        /// <summary>
        /// The logging hooks do nothing by default; subclasses override them.
        /// </summary>
        protected virtual void LogDebug(string txt)
        {
        }

        protected virtual void LogInfo(string txt)
        {
        }

        protected virtual void LogError(string txt)
        {
        }

        protected virtual void LogTrace(string txt)
        {
        }

        private WcfClientSendServerResult SendToServer(IWcfMessage msg, int userLevel, bool synchronous)
        {
            // A message whose AutorizationLevel is above userLevel is refused without being sent
            // and without changing the connection state.
            if (msg == null || userLevel < msg.AutorizationLevel) return new WcfClientSendServerResult(false, synchronous, null);

            try
            {
                // Every outgoing message carries the current credentials, including the id set by
                // Connect.
                msg.Client = ClientCredentials;
                if (msg.IsLogged)
                    LogInfo("#Send# " + msg.GetType().Name + " " + msg);
                var res = false;
                IWcfMessage result = null;
                try
                {
                    // Sending while disconnected takes the same failure path as a channel error,
                    // so ConnexionLosted is raised again.
                    if (!_isConnected)
                        throw new Exception("Unable to send the message to the server. The client is disconnected.");

                    _duplexProxyBase.UseChannel(
                        c =>
                        {
                            if (!synchronous)
                            {
                                c.ReceiveMessage(msg);
                                res = true;
                            }
                            else
                            {
                                if (msg.IsStreamingMessage)
                                {
                                    // The monitor is registered before sending, so a reply that
                                    // arrives at once finds it and goes to the result table
                                    // instead of the queue.
                                    var monitor = _synchroneMessageMonitor.GetOrAdd(msg.MsgId, _ => new object());
                                    c.ReceiveMessage(msg);
                                    bool received;
                                    lock (monitor)
                                    {
                                        // The ContainsKey check covers a reply that arrived and
                                        // pulsed before this thread took the lock; otherwise the
                                        // thread waits up to 60000 ms for the pulse.
                                        received = _synchroneMessageResult.ContainsKey(msg.MsgId) || Monitor.Wait(monitor, 60000);
                                    }

                                    // Under the receive lock, a monitor that is still present
                                    // means no reply was stored, so it is removed and a timeout is
                                    // thrown; if the receiver already removed it, the reply is in
                                    // the result table and is taken below.
                                    if (!received)
                                        lock (_listMsg)
                                            if (_synchroneMessageMonitor.TryRemove(msg.MsgId, out _))
                                                throw new TimeoutException("No reply from the server within 60000 ms.");

                                    // ReSharper disable once RedundantAssignment
                                    _synchroneMessageResult.TryRemove(msg.MsgId, out result);
                                }
                                else
                                {
                                    // A non-streaming synchronous message gets its reply as the
                                    // call's return value.
                                    result = c.ReceiveMessageSynchrone(msg);
                                    if (msg.IsLogged)
                                        LogInfo("#Received Synchrone# " + msg.GetType().Name + " " + msg);
                                }

                                // The reply runs on the calling thread, not on the dequeue timer.
                                HandleMessage(result);
                                res = true;
                            }
                        }, false);
                }
                catch (Exception)
                {
                    // Any send error, including the timeout above, counts as a lost connection;
                    // the monitor is dropped, so a late reply goes to the queue instead.
                    res = false;
                    _synchroneMessageMonitor.TryRemove(msg.MsgId, out _);
                }

                if (!res)
                {
                    // Marks the client disconnected, which stops heartbeats, and raises
                    // ConnexionLosted with a generic exception rather than the caught one.
                    IsConnected = false;
                    ConnectionStatus.IsRemoteConnected = false;
                    if (ConnexionLosted != null)
                    {
                        var ex = new Exception("Connection lost with the server " + ServerHost + ".");
                        ConnexionLosted(this, new WcfClientEventArgs(ex));
                    }
                }

                // res is true only when the channel call finished; result is null for asynchronous
                // sends.
                return new WcfClientSendServerResult(res, synchronous, result);
            }
            catch (Exception)
            {
                // Errors outside the channel call, such as one thrown by a ConnexionLosted
                // handler, become a failed result instead of propagating.
                return new WcfClientSendServerResult(false, synchronous, null);
            }
        }

        /// <summary>
        /// Keeps an existing proxy whose channel is still there; otherwise it disposes the old
        /// proxy and builds a new one for the current binding mode.
        /// </summary>
        private void CreateDuplexProxy()
        {
            if (_duplexProxyBase != null && !_duplexProxyBase.IsChannelNull)
                return;

            _duplexProxyBase?.Dispose();
            _duplexProxyBase = null;

            switch (_bindingMode)
            {
                case WcfBindingMode.Binary:
                    _duplexProxyBase = new WcfNetTcpDuplexProxy<T>(this, _serverHost, _knownTypes);
                    break;
                case WcfBindingMode.http:
                    _duplexProxyBase = new WcfHttpDuplexProxy<T>(this, _serverHost, _knownTypes);
                    break;
                case WcfBindingMode.Https:
                    // The HTTPS proxy gets a proxy address only when ProxySetting is set and
                    // reports itself valid; otherwise it gets null.
                    var proxyAdress = ProxySetting != null && ProxySetting.ProxyIsValid
                        ? ProxySetting.ProxyString
                        : null;
                    _duplexProxyBase = new WcfNetHttpsDuplexProxy<T>(this, _serverHost, proxyAdress, _knownTypes);
                    break;
                default:
                    // Transport protocol is not supported. So we force it to null.
                    _duplexProxyBase = null;
                    break;
            }

            // This is the only place where the port is passed to the proxy.
            if (_duplexProxyBase != null)
            {
                _duplexProxyBase.ServerHostName = _serverHost;
                _duplexProxyBase.Port = _serverPort;
            }
        }

        private void ResetConnexion()
        {
            // Setting IsConnected to false raises Disconnected if the client was connected, and
            // stops the heartbeat timer.
            IsConnected = false;
            ConnectionStatus.IsRemoteConnected = false;

            // Disposing _duplexProxy here, would bring exceptions if we try to get _duplexProxy.ChannelTransport.ClientInfo afterward.
            // So we will call _duplexProxy.Dispose() later in CreateDuplexProxy(), when launching Connect().
            if (_duplexProxyBase != null)
                _duplexProxyBase.IsClosingChannel = false;
        }

        /// <summary>
        /// Runs on the heartbeat timer thread at each heartbeat interval while connected.
        /// </summary>
        private void HeartBeatTimerElapsed(object sender, EventArgs e)
        {
            if (IsChannelNull)
                RaiseHeartbeatFailed();
            else
            {
                // Disabled during the call so a slow heartbeat cannot overlap the next tick; it is
                // re-enabled only on success.
                _heartBeatTimer.Enabled = false;
                var dt5 = DateTime.Now;
                var heartBeatResult = false;
                Exception ex = null;
                try
                {
                    _duplexProxyBase?.UseHeartBeatChannel(c => { heartBeatResult = c.HearBeatClient(ClientCredentials); });
                    
                }
                catch (Exception ex1)
                {
                    ex = ex1;
                    LogError("Heartbeat exception: " + ex.Message);
                }
                finally
                {
                    if (heartBeatResult)
                    {
                        // Slow heartbeats are logged: a 1500 ms round trip logs "Heartbeat success
                        // in 1500 ms", while 800 ms logs nothing.
                        var timeSinceLastHb = DateTime.Now.Subtract(dt5);
                        if (timeSinceLastHb.TotalMilliseconds > 1000)
                            LogInfo("Heartbeat success in " + Math.Round(timeSinceLastHb.TotalMilliseconds) + " ms");
                        _heartBeatTimer.Enabled = true;
                    }
                    else
                    {
                        LogInfo("Heartbeat failed.");
                        // Without a success, the timer stays off, and the caught exception, if
                        // any, becomes the ConnexionLosted argument.
                        RaiseHeartbeatFailed(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while connected, so this method raises ConnexionLosted at most once per
        /// connection; the disconnect also stops the heartbeat timer.
        /// </summary>
        private void RaiseHeartbeatFailed(Exception ex = null)
        {
            if (IsConnected)
            {
                IsConnected = false;
                ConnectionStatus.IsRemoteConnected = false;
                LogError("Heartbeats failed, client disconnected");
                if (ConnexionLosted != null)
                {
                    if (ex == null)
                        ex = new Exception("Connection lost with the server " + ServerHost + ".");
                    ConnexionLosted(this, new WcfClientEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// Drains the whole queue on a timer thread; the CompareExchange lets only one callback at
        /// a time run the loop, and other ticks simply return.
        /// </summary>
        private void TimerDequeueMessageElapsed(object sender, EventArgs e)
        {
            if (Interlocked.CompareExchange(ref _timerDequeueMessageSyncPoint, 1, 0) == 0)
                try
                {
                    // Stopped while draining and restarted in finally, so the next tick comes 20
                    // ms after the drain ends, even if a handler throws.
                    _timerDequeueMessage.Stop();
                    IWcfMessage msg = null;
                    while (_listMsg.Count > 0)
                    {
                        // The count is checked again under the lock because the receive methods
                        // enqueue from other threads.
                        lock (_listMsg)
                        {
                            if (_listMsg.Count > 0)
                                msg = _listMsg.Dequeue();
                        }

                        // Handlers run outside the lock, so receiving can go on during long tasks.
                        HandleMessage(msg);
                    }
                }
                finally
                {
                    _timerDequeueMessageSyncPoint = 0;
                    _timerDequeueMessage.Start();
                }
        }

        /// <summary>
        /// Executes one message: the subclass task runs ExecuteTask, its duration is traced, then
        /// FinalizeTask runs and MessageDone is raised; a null message is ignored.
        /// </summary>
        private void HandleMessage(IWcfMessage msg)
        {
            if (msg != null)
            {
                var task = CreateTask(msg);
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                task.ExecuteTask();
                sw.Stop();
                LogTrace("#ExecuteTask# " + msg.GetType().Name + " thread id " +
                         Thread.CurrentThread.ManagedThreadId + " in " + sw.Elapsed);
                
                task.FinalizeTask();
                if (MessageDone != null)
                    MessageDone(this, new WcfMessageEventArgs(msg));
            }
        }

        #region Events

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<WcfClientEventArgs> ConnexionLosted;
        public event EventHandler<WcfMessageEventArgs> MessageDone;

        #endregion
    }

    /// <summary>
    /// Carries the exception that describes why the connection was lost.
    /// </summary>
    public class WcfClientEventArgs : EventArgs
    {
        private readonly Exception _ex;

        public WcfClientEventArgs(Exception ex)
        {
            _ex = ex;
        }

        public Exception Ex => _ex;
    }
}
