/*
 * Builds and maintains the client-side WCF duplex channel to the service for contract T over a
 * net.tcp binding with security turned off. InitializeChannel, under a lock, creates the channel
 * when none exists or rebuilds it after a fault. It reuses one channel factory and endpoint
 * address made on the first call. InitializeHeartBeatChannelFactory separately prepares a
 * once-only factory with 30-second timeouts. Unlike the HTTPS proxy, it has no proxy server
 * setting and no certificate callback.
 */
using Atom.Communications.WcfNetwork;
using NLog;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Client-side network proxy using Windows Communication Framework over a Tcp Transport binding
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WcfNetTcpDuplexProxy<T> : WcfDuplexProxyBase<T>, IDisposable where T : class
    {
        /// <summary>
        /// Create a proxy to communicate over NetTcpBinding
        /// </summary>
        /// <param name="wcfClient"></param>
        /// <param name="knownTypes"></param>
        public WcfNetTcpDuplexProxy(IObjWcfClient wcfClient, List<Type> knownTypes = null)
            : base(wcfClient, null)
        {
            _logger = LogManager.GetCurrentClassLogger();
            // knownTypes defaults to null when the caller omits it.
            _knownTypes = knownTypes;
        }

        /// <summary>
        /// Create a proxy to communicate over NetTcpBinding
        /// </summary>
        /// <param name="wcfClient"></param>
        /// <param name="host"></param>
        /// <param name="knownTypes"></param>
        public WcfNetTcpDuplexProxy(IObjWcfClient wcfClient, string host, List<Type> knownTypes = null)
            : this(wcfClient, knownTypes)
        {
            // Only the host is stored; the endpoint URI is assembled from it and Port when the
            // first channel is created.
            _serverHost = host;
        }

        /// <summary>
        /// Destructor for cleanup
        /// </summary>
        ~WcfNetTcpDuplexProxy() => Dispose(false);

        /// <summary>
        /// Set the internal proxy to the current path and application
        /// </summary>
        /// <param name="wcfClient"></param>
        protected override void InitializeChannel(IObjWcfClient wcfClient)
        {
            // Serialises creation so that concurrent callers seeing a null or faulted channel do
            // not each build and open one.
            lock (_syncObj)
            {
                // Only a missing or faulted channel is rebuilt; any other state, including Closed,
                // leaves the current channel untouched.
                if (_channel == null ||
                    ((ICommunicationObject)_channel).State == CommunicationState.Faulted)
                {
                    // if we just got an exception on our end of the channel
                    // dispose and reset the channel
                    if (_channel != null &&
                        ((ICommunicationObject)_channel).State == CommunicationState.Faulted)
                    {
                        ResetChannel();
                    }

                    // if we need to create a specific port
                    // use this overload
                    var prependType = "net.tcp://";
                    string endpoint = null;
                    if (Port == 0)
                    {
                        endpoint = $"{ prependType }{ _serverHost }/Trackside/{ typeof(T).Name.Substring(1) }";
                    }
                    else
                    {
                        endpoint = $"{ prependType }{ _serverHost }:{ Port }/Trackside/{ typeof(T).Name.Substring(1) }";
                    }

                    // Create our binding
                    var binding = new NetTcpBinding();
                    // Quotas are raised to int.MaxValue so large messages are not rejected by the
                    // default limits.
                    binding.ListenBacklog = int.MaxValue;
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;
                    binding.PortSharingEnabled = false;
                    binding.TransactionFlow = false;
                    // TimeSpan takes days, hours, minutes, seconds, so sends may take up to 15
                    // minutes.
                    binding.SendTimeout = new TimeSpan(0, 0, 15, 0);
                    binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    // With security off, the endpoint address below is made without any DNS
                    // identity, unlike the HTTPS proxy.
                    binding.Security.Mode = SecurityMode.None;
                    binding.ReliableSession.Enabled = false;
                    // Limits the connections this binding keeps pooled to 200.
                    binding.MaxConnections = 200;

                    // Create the EndPointAddress if we don't already have one
                    if (_channelFactory == null)
                    {
                        // Made only on the first call, so host or Port changes afterwards do not
                        // move rebuilt channels.
                        _endPointAddress = new EndpointAddress(new Uri(endpoint));
                        _channelFactory = CreateChannelFactory(binding, wcfClient);
                    }

                    // Add our known types
                    AddKnownTypes(_channelFactory);

                    // Create the channel
                    _channel = _channelFactory.CreateChannel(_endPointAddress);

                    // Open the channel to ensure it is opened
                    ((ICommunicationObject)_channel).Open();
                }
            }
        }

        /// <summary>
        /// Built once and never rebuilt, with 30-second open, send, receive and close timeouts and
        /// the same security-free settings as the main channel.
        /// </summary>
        protected override void InitializeHeartBeatChannelFactory(IObjWcfClient wcfClient)
        {
            if (_channelFactoryHeartBeat == null)
            {
                var binding = new NetTcpBinding();
                binding.OpenTimeout = new TimeSpan(0, 0, 0, 30);
                binding.SendTimeout = new TimeSpan(0, 0, 0, 30);
                binding.ReceiveTimeout = new TimeSpan(0, 0, 0, 30);
                binding.CloseTimeout = new TimeSpan(0, 0, 0, 30);
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.PortSharingEnabled = false;
                binding.TransactionFlow = false;
                binding.Security.Mode = SecurityMode.None;
                binding.ReliableSession.Enabled = false;

                _channelFactoryHeartBeat = CreateChannelFactory(binding, wcfClient);
                AddKnownTypes(_channelFactoryHeartBeat);
            }
        }
    }
}
