/*
 * Wraps a WCF duplex client that has two kinds of channel. The main channel is set up by derived
 * classes through InitializeChannel, which runs every time Channel is read. A separate heartbeat
 * channel is made fresh for each UseHeartBeatChannel call from a factory prepared by
 * InitializeHeartBeatChannelFactory. UseChannel and UseHeartBeatChannel run a caller's action on a
 * channel and turn the three typed faults into exceptions; on any other error they tear down the
 * channel involved and throw a general exception. CloseChannel, ResetChannel and Dispose close the
 * main channel and drop its factory, so the next Channel read has to rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.ServiceModel;
using NLog;
using ProtoBuf.ServiceModel;

namespace Atom.Network.Wcf
{
    public abstract class WcfDuplexProxyBase<T> : IDisposable where T : class
    {
        /// <summary>
        /// Callback object given to both initialization methods; CreateChannelFactory wraps it in
        /// an InstanceContext so server callbacks reach it.
        /// </summary>
        private readonly IObjWcfClient _wcfClient;

        /// <summary>
        /// ResetChannel locks on this; it is protected so derived classes can take the same lock.
        /// </summary>
        protected readonly object _syncObj = new object();

        protected int _port;
        protected string _serverHost;

        /// <summary>
        /// Only a placeholder; both constructors end up with the class logger set in the first one.
        /// </summary>
        protected Logger _logger = LogManager.CreateNullLogger();

        protected T _channel;
        protected DuplexChannelFactory<T> _channelFactory;

        /// <summary>
        /// While this is null, UseHeartBeatChannel runs nothing and reports no error.
        /// </summary>
        protected EndpointAddress _endPointAddress;
        /// <summary>
        /// Set by Dispose(bool), so any later dispose call returns at once.
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// May be null, in which case AddKnownTypes adds nothing.
        /// </summary>
        protected List<Type> _knownTypes;
        /// <summary>
        /// Kept apart from _channelFactory so heartbeat channels never replace or close the main
        /// channel.
        /// </summary>
        protected DuplexChannelFactory<T> _channelFactoryHeartBeat;

        public WcfDuplexProxyBase(IObjWcfClient wcfClient, List<Type> knownTypes = null)
        {
            _wcfClient = wcfClient;
            _logger = LogManager.GetCurrentClassLogger();
            _knownTypes = knownTypes;
        }


        public WcfDuplexProxyBase(IObjWcfClient wcfClient, string host, List<Type> knownTypes = null)
            : this(wcfClient, knownTypes)
        {
            _serverHost = host;
        }


        ~WcfDuplexProxyBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Each read calls InitializeChannel before returning _channel, so the derived class
        /// decides when a channel is created.
        /// </summary>
        public T Channel
        {
            get
            {
                InitializeChannel(_wcfClient);
                return _channel;
            }
        }


        public string ServerHostName
        {
            get => _serverHost;
            set => _serverHost = value;
        }


        public int Port
        {
            get => _port;
            set => _port = value;
        }


        public bool IsChannelNull => null == _channel;

        /// <summary>
        /// Raised by CloseChannel while it closes; while it is true, UseChannel skips the action
        /// without any error.
        /// </summary>
        public bool IsClosingChannel { get; set; }

        public void UseChannel(Action<T> action, bool withCloseChannel = false)
        {
            try
            {
                if (!IsClosingChannel)
                {
                    // Invoke message sending
                    action(Channel);

                    // Close channel if specified
                    if (withCloseChannel)
                    {
                        CloseChannel();
                    }
                }
            }
            catch (FaultException<LoginFailledWcfException> ex)
            {
                // Rethrow exceptions without the detail part
                throw new LoginFailledWcfException(ex.Detail.Message);
            }
            catch (FaultException<BadVersionWcfException> ex)
            {
                // Typed faults are rethrown as their own exception types with only the detail
                // message, and the channel is left as it is.
                throw new BadVersionWcfException(ex.Detail.Message);
            }
            catch (FaultException<UserRestrictedWcfException> ex)
            {
                throw new UserRestrictedWcfException(ex.Detail.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, including one from CloseChannel when withCloseChannel is set,
                // ends here.
                _logger.Warn("Client UseChannel error {0}", ex.Message);

                // Clear current channel
                if (_channel != null)
                {
                    var clientChannel = (IClientChannel) _channel;

                    // A faulted channel cannot be closed gracefully, so it and its factory are
                    // aborted; otherwise they are closed unless already closed.
                    if (clientChannel.State == CommunicationState.Faulted)
                    {
                        clientChannel.Abort();
                        _channelFactory.Abort();
                    }
                    else if (clientChannel.State != CommunicationState.Closed)
                    {
                        clientChannel.Close();
                        _channelFactory.Close();
                    }

                    // Both are cleared so the next Channel read starts from a new factory and
                    // channel.
                    _channel = null;
                    _channelFactory = null;
                }

                // The original message is kept after two line breaks; with host "srv" and port
                // 8000 the text starts "Unable to join the server at srv:8000."
                throw new Exception(string.Format(
                    "Unable to join the server at {0}:{1}. Please check the server address, your network configuration or contact your admin." +
                    "{2}{2}Error details : {3}", _serverHost, _port, Environment.NewLine, ex.Message));
            }
        }


        /// <summary>
        /// A new channel is made from _channelFactoryHeartBeat for each call and closed afterwards,
        /// so heartbeats never touch _channel.
        /// </summary>
        public void UseHeartBeatChannel(Action<T> action)
        {
            // Create a dedicated channel
            T wcfMessageSenderChannel = null;
            try
            {
                // Runs first, so the derived class can prepare the factory and _endPointAddress
                // before the check below.
                InitializeHeartBeatChannelFactory(_wcfClient);

                if (_endPointAddress != null)
                {
                    wcfMessageSenderChannel = _channelFactoryHeartBeat.CreateChannel(_endPointAddress);
                    action(wcfMessageSenderChannel);

                    if (wcfMessageSenderChannel != null)
                    {
                        var communicationObject = (ICommunicationObject) wcfMessageSenderChannel;
                        if (communicationObject.State == CommunicationState.Faulted)
                        {
                            communicationObject.Abort();
                        }

                        communicationObject.Close();
                    }
                }
            }
            catch (FaultException<LoginFailledWcfException> ex)
            {
                // Unlike UseChannel, the typed faults here become plain Exception objects carrying
                // only the detail message.
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<BadVersionWcfException> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (FaultException<UserRestrictedWcfException> ex)
            {
                throw new Exception(ex.Detail.Message);
            }
            catch (Exception ex)
            {
                _logger.Warn("Client UseHeartbeatChannel error {0}", ex.Message);

                // Only the per-call channel is cleaned up; the heartbeat factory is kept for later
                // calls.
                if (wcfMessageSenderChannel != null)
                {
                    var communicationObject = (ICommunicationObject) wcfMessageSenderChannel;
                    if (communicationObject.State == CommunicationState.Faulted)
                    {
                        communicationObject.Abort();
                    }
                    else
                    {
                        if (communicationObject.State != CommunicationState.Closed)
                        {
                            communicationObject.Close();
                        }
                    }
                }

                // The underlying error is only logged; callers see this fixed message.
                throw new Exception("Communication with the server failed.");
            }
        }


        /// <summary>
        /// Only the channel is closed; _channelFactory is kept, so InitializeChannel can build a
        /// new channel from it on the next Channel read.
        /// </summary>
        public void CloseChannel()
        {
            IsClosingChannel = true;

            if (null != _channel)
            {
                var communicationObject = (ICommunicationObject) _channel;

                if (communicationObject.State == CommunicationState.Faulted)
                {
                    communicationObject.Abort();
                }

                communicationObject.Close();
                _channel = null;
            }
            IsClosingChannel = false;
        }

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the object and frees resources for the Garbage Collector.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Reset the channel passed in parameter and recreates a new one.
        /// </summary>
        public void ResetChannel()
        {
            lock (_syncObj)
            {
                // Actual channel closing
                CloseChannel();
                IsClosingChannel = false;

                // The factory is disposed and cleared here, unlike in CloseChannel, so the next
                // Channel read has to build a new one.
                if (null != _channelFactory)
                {
                    ((IDisposable) _channelFactory).Dispose();
                }

                _channel = null;
                _channelFactory = null;
            }
        }

        #region IDisposable Methods

        /// <summary>
        /// When called from the finalizer with false, only the flag is set, because managed WCF
        /// objects may already have been finalized.
        /// </summary>
        protected void Dispose(bool disposedManaged)
        {
            // Avoid double Dispose
            if (_disposed)
            {
                return;
            }

            // Dispose of managed object
            if (disposedManaged)
            {
                ResetChannel();
            }

            // Specifies that Disposed has been called
            _disposed = true;
        }

        #endregion

        #region CreateChannel()

        /// <summary>
        /// The caller chooses the binding; ProtoEndpointBehavior makes the endpoint use
        /// protobuf-net serialization.
        /// </summary>
        protected DuplexChannelFactory<T> CreateChannelFactory(System.ServiceModel.Channels.Binding tcp, IObjWcfClient wcfClient)
        {
            DuplexChannelFactory<T> channelFactory = new DuplexChannelFactory<T>(new InstanceContext(wcfClient), tcp);
            channelFactory.Endpoint.Behaviors.Add(new ProtoEndpointBehavior());

            return channelFactory;
        }

        /// <summary>
        /// Every known type is added to every contract operation; with 3 operations and 2 types
        /// that makes 6 additions.
        /// </summary>
        protected void AddKnownTypes(DuplexChannelFactory<T> channelFactory)
        {
            if (_knownTypes != null)
            {
                foreach (var operation in channelFactory.Endpoint.Contract.Operations)
                {
                    foreach (var knownType in _knownTypes)
                    {
                        operation.KnownTypes.Add(knownType);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every Channel read, so an implementation must handle being called again after a
        /// channel already exists.
        /// </summary>
        protected abstract void InitializeChannel(IObjWcfClient wcfClient);
        /// <summary>
        /// Runs at the start of each UseHeartBeatChannel; that method then uses
        /// _channelFactoryHeartBeat and _endPointAddress.
        /// </summary>
        protected abstract void InitializeHeartBeatChannelFactory(IObjWcfClient wcfClient);

        #endregion
    }
}
