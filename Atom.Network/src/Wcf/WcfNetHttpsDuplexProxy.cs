/*
 * Builds and maintains the client-side WCF duplex channel to the service for contract T over an
 * HTTPS binding that carries every message on WebSockets, optionally routed through a given proxy
 * server. The constructors store the host, proxy address and known types. If no process-wide
 * certificate check exists yet, they also install one that accepts only error-free certificates.
 * InitializeChannel, under a lock, opens the main channel or rebuilds it after a fault, reusing
 * one channel factory and endpoint address made on the first call.
 * InitializeHeartBeatChannelFactory separately prepares a once-only factory with 30-second
 * timeouts.
 */
using Atom.Communications.WcfNetwork;
using NLog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Atom.Network.Wcf
{

    /// <summary>
    /// Client-side network proxy using Windows Communication Framework over a Secure Http Transport binding
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WcfNetHttpsDuplexProxy<T> : WcfDuplexProxyBase<T>, IDisposable where T : class
    {
        /// <summary>
        /// Where to send the data
        /// </summary>
        private string _proxyServerAddress;

        /// <summary>
        /// Create a proxy to communicate over NetHttpsBinding
        /// </summary>
        /// <param name="wcfClient"></param>
        /// <param name="knownTypes"></param>
        public WcfNetHttpsDuplexProxy(IObjWcfClient wcfClient, List<Type> knownTypes = null)
            : base(wcfClient, null)
        {
            _logger = LogManager.GetCurrentClassLogger();
            // knownTypes defaults to null when the caller omits it.
            _knownTypes = knownTypes;

            // The callback lives on ServicePointManager and affects the whole process, so one is
            // added only when none is set; an existing callback is left in place.
            if (ServicePointManager.ServerCertificateValidationCallback == null)
            {
                ServicePointManager.ServerCertificateValidationCallback += (se, cert, chain, sslerror) =>
                {
                    // A server certificate passes only when SSL validation reported no errors, so
                    // for example a name mismatch or an untrusted chain fails the handshake.
                    return sslerror == SslPolicyErrors.None;
                };
            }
        }

        /// <summary>
        /// Create a proxy to communicate over NetHttpsBinding
        /// </summary>
        /// <param name="wcfClient"></param>
        /// <param name="host"></param>
        /// <param name="proxyServerAddr"></param>
        /// <param name="knownTypes"></param>
        public WcfNetHttpsDuplexProxy(IObjWcfClient wcfClient, string host, string proxyServerAddr, List<Type> knownTypes = null)
            : this(wcfClient, knownTypes)
        {
            // The host is used both in the endpoint URI and as the expected DNS identity; a null
            // or blank proxy address means no explicit proxy.
            _serverHost = host;
            _proxyServerAddress = proxyServerAddr;
        }

        /// <summary>
        /// Destructor for cleanup
        /// </summary>
        ~WcfNetHttpsDuplexProxy() => Dispose(false);

        /// <summary>
        /// Set the internal proxy to the current path and application
        /// </summary>
        /// <param name="wcfClient"></param>
        protected override void InitializeChannel(IObjWcfClient wcfClient)
        {
            // Serialises creation so that two callers who both see a null or faulted channel do
            // not each build and open one.
            lock (_syncObj)
            {
                // Only a missing or faulted channel is rebuilt; any other state, including Closed,
                // leaves the current channel as it is.
                if (_channel == null ||
                    ((ICommunicationObject)_channel).State == CommunicationState.Faulted)
                {
                    // if we just got an exception on our end of the channel
                    // dispose and reset the channel
                    if (_channel != null &&
                        ((ICommunicationObject)_channel).State == CommunicationState.Faulted)
                    {
                        // Reached only for a faulted channel, before its replacement is created
                        // below.
                        ResetChannel();
                    }

                    // if we need to create a specific port
                    // use this overload
                    var prependType = "https://";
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
                    var binding = new NetHttpsBinding();
                    // Buffer, message and reader quotas are raised to int.MaxValue so large
                    // payloads are not rejected by the default limits.
                    binding.MaxBufferPoolSize = int.MaxValue;
                    binding.MaxBufferSize = int.MaxValue;
                    binding.MaxReceivedMessageSize = int.MaxValue;
                    // TimeSpan takes days, hours, minutes, seconds, so this is a 15-minute send
                    // timeout.
                    binding.SendTimeout = new TimeSpan(0, 0, 15, 0);
                    binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    binding.Security.Mode = BasicHttpsSecurityMode.Transport;
                    binding.ReliableSession.Enabled = false;
                    // Every message goes over WebSockets, which NetHttpsBinding needs in order to
                    // carry duplex callbacks.
                    binding.WebSocketSettings.TransportUsage = WebSocketTransportUsage.Always;
                    if (!String.IsNullOrWhiteSpace(_proxyServerAddress))
                    {
                        // A malformed address throws UriFormatException here; otherwise this
                        // channel's traffic goes through that proxy instead of the system default.
                        binding.ProxyAddress = new Uri(_proxyServerAddress);
                        binding.UseDefaultWebProxy = false;
                    }

                    // Create the EndPointAddress if we don't already have one
                    if (_channelFactory == null)
                    {
                        // The address and factory are made only on the first call, so later
                        // changes to the host or Port do not change where rebuilt channels
                        // connect. The DNS identity expects the service to identify itself with
                        // the same host name.
                        _endPointAddress = new EndpointAddress(new Uri(endpoint),
                            EndpointIdentity.CreateDnsIdentity(_serverHost));
                        _channelFactory = CreateChannelFactory(binding, wcfClient);
                    }

                    // Add our known types
                    AddKnownTypes(_channelFactory);

                    // Create the channel
                    _channel = _channelFactory.CreateChannel(_endPointAddress);
                    ((ICommunicationObject)_channel).Open();
                }
            }
        }

        /// <summary>
        /// Setup the heart beat channel factory
        /// </summary>
        /// <param name="wcfClient"></param>
        protected override void InitializeHeartBeatChannelFactory(IObjWcfClient wcfClient)
        {
            // Built once and never rebuilt. This binding sets no proxy address, and all four
            // timeouts are 30 seconds.
            if (_channelFactoryHeartBeat == null)
            {
                var binding = new NetHttpsBinding();
                binding.OpenTimeout = new TimeSpan(0, 0, 0, 30);
                binding.SendTimeout = new TimeSpan(0, 0, 0, 30);
                binding.ReceiveTimeout = new TimeSpan(0, 0, 0, 30);
                binding.CloseTimeout = new TimeSpan(0, 0, 0, 30);
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.Security.Mode = BasicHttpsSecurityMode.Transport;
                binding.ReliableSession.Enabled = false;
                binding.WebSocketSettings.TransportUsage = WebSocketTransportUsage.Always;

                _channelFactoryHeartBeat = CreateChannelFactory(binding, wcfClient);
                AddKnownTypes(_channelFactoryHeartBeat);
            }
        }
    }
}
