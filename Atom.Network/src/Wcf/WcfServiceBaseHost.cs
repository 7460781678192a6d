/*
 * Registers WCF service hosts, one per contract interface, and exposes each over net.tcp, WS dual
 * HTTP or HTTPS with WebSockets. Every endpoint uses the protobuf endpoint behavior and the same
 * throttling limits. The Host*Service methods create or reuse the host for an interface and add an
 * endpoint to it. AddKnownType then adds types to every operation already registered, and OpenHost
 * and CloseHost open or close all hosts. Every access to the host dictionary takes one lock, and
 * every step catches and logs its own exceptions instead of rethrowing, so failures show only in
 * the log.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Atom.Core;
using Atom.Network;
using NLog;
using ProtoBuf.ServiceModel;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Wrapper pour gérer les hosts wcf
    /// </summary>
    public class WcfServiceBaseHost
    {
        private readonly object _syncObj = new object();
        /// <summary>
        /// Keyed only by interface type, not by binding. The service type and base address of the
        /// first registration for an interface are kept, and later calls only add endpoints.
        /// </summary>
        private Dictionary<Type, ServiceHost> _host;
        private readonly Logger _logger = LogManager.CreateNullLogger();

        public WcfServiceBaseHost()
        {
            _logger = LogManager.GetCurrentClassLogger();
            _host = new Dictionary<Type, ServiceHost>();            
        }

        /// <summary>
        /// Ajoute le host d'un service qui utilisera wcf au travers d'un binding tcp.
        /// </summary>
        /// <typeparam name="TInterface">Interface du service à hoster</typeparam>
        /// <typeparam name="TService">Type du service à hoster</typeparam>
        /// <param name="port">Port pour le service tcp</param>
        /// <param name="uriServer">Uri du serveur</param>
        /// <param name="maxBufferPoolSize">tailles du buffer</param>
        public void HostTcpService<TInterface, TService>(ushort port, string uriServer, long maxBufferPoolSize)
        {
            try
            {
                String uriServeur;
                if (port == 0)
                    uriServeur = string.Format("net.tcp://{0}/{1}/{2}/", uriServer, "Trackside", typeof(TInterface).Name.Substring(1));
                else
                    uriServeur = string.Format("net.tcp://{0}:{1}/{2}/{3}/", uriServer, port, "Trackside", typeof(TInterface).Name.Substring(1));

                // A malformed host makes Uri throw; the catch below logs it and nothing is
                // registered.
                Uri uriService = new Uri(uriServeur);

                // Buffer and quota limits are raised to Int32.MaxValue so large messages are not
                // rejected; only the buffer pool size comes from the caller. Security is off and
                // reliable sessions are disabled.
                NetTcpBinding binding = new NetTcpBinding();
                binding.ListenBacklog = 200;
                binding.MaxBufferPoolSize = maxBufferPoolSize;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.PortSharingEnabled = false;
                binding.TransactionFlow = false;
                // A send may take up to 15 minutes. A session with no traffic is kept for up to 48
                // hours before the receive timeout closes it.
                binding.SendTimeout = new TimeSpan(0, 15, 0);
                binding.ReceiveTimeout = TimeSpan.FromHours(48);
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                binding.Security.Mode = SecurityMode.None;
                binding.ReliableSession.Enabled = false;
                binding.MaxConnections = 200;

                ServiceHost serviceHost = null;
                // The binding is built outside the lock; only the dictionary lookup and the host
                // description changes need it.
                lock (_syncObj)
                {
                    // The first call for an interface creates the host with this call's address as
                    // base address. A later call, even with another TService or address, reuses
                    // that host.
                    if (!_host.ContainsKey(typeof(TInterface)))
                    {
                        serviceHost = new ServiceHost(typeof(TService), new Uri[] { uriService });
                        _host.Add(typeof(TInterface), serviceHost);
                        _logger.Info("Add service host for {0}.", uriService.ToString());
                    }
                    else
                    {
                        serviceHost = _host[typeof(TInterface)];
                    }

                    // Throttling is added once per host, so repeated registrations do not add
                    // duplicates.
                    if (serviceHost.Description.Behaviors.Find<ServiceThrottlingBehavior>() == null)
                    {
                        ServiceThrottlingBehavior throttle = new ServiceThrottlingBehavior();
                        throttle.MaxConcurrentCalls = 4096;
                        throttle.MaxConcurrentSessions = 400;
                        throttle.MaxConcurrentInstances = 4496;
                        serviceHost.Description.Behaviors.Add(throttle);
                    }

                    // Every call adds a new endpoint at the absolute address built above, even
                    // when the host was reused.
                    serviceHost.AddServiceEndpoint(typeof(TInterface), binding, uriServeur).Behaviors.Add(new ProtoEndpointBehavior());
                }                
            }
            catch (Exception e)
            {
                // Failures are only logged; the caller gets no signal that the service was not
                // added.
                _logger.Error("Add service host error {0}.", e.ToString());
            }
        }

        /// <summary>
        /// Ajoute le host d'un service qui utilisera wcf au travers d'un binding WS-dualHttp ( pour tests ).
        /// </summary>
        /// <typeparam name="TInterface">Interface du service à hoster</typeparam>
        /// <typeparam name="TService">Type du service à hoster</typeparam>
        /// <param name="port">Port pour le service http</param>
        /// <param name="uriServer">Uri du serveur</param>
        /// <param name="maxBufferPoolSize">tailles du buffer</param>
        public void HostHttpService<TInterface, TService>(ushort port, string uriServer, long maxBufferPoolSize)
        {
            try
            {
                String uriServeur;
                if (port == 0)
                    uriServeur = string.Format("http://{0}/{1}/{2}/", uriServer, "Trackside", typeof(TInterface).Name.Substring(1));
                else
                    uriServeur = string.Format("http://{0}:{1}/{2}/{3}/", uriServer, port, "Trackside", typeof(TInterface).Name.Substring(1));

                Uri uriService = new Uri(uriServeur);

                WSDualHttpBinding binding = new WSDualHttpBinding();
                binding.MaxBufferPoolSize = maxBufferPoolSize;
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.TransactionFlow = false;
                // Sends time out after 1 minute here, against 15 minutes in the tcp variant; idle
                // receives still allow 48 hours.
                binding.SendTimeout = new TimeSpan(0, 1, 0);
                binding.ReceiveTimeout = TimeSpan.FromHours(48);
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                binding.Security.Mode = WSDualHttpSecurityMode.None;

                ServiceHost serviceHost = null;
                // The dictionary is shared with the tcp and HTTPS methods. An interface first
                // registered over tcp therefore gets this HTTP endpoint on the same host, whose
                // base address stays the tcp one.
                lock (_syncObj)
                {
                    if (!_host.ContainsKey(typeof(TInterface)))
                    {
                        serviceHost = new ServiceHost(typeof(TService), new Uri[] { uriService });
                        _host.Add(typeof(TInterface), serviceHost);
                        _logger.Info("Add service host for {0}.", uriService.ToString());
                    }
                    else
                    {
                        serviceHost = _host[typeof(TInterface)];
                    }

                    if (serviceHost.Description.Behaviors.Find<ServiceThrottlingBehavior>() == null)
                    {
                        ServiceThrottlingBehavior throttle = new ServiceThrottlingBehavior();
                        throttle.MaxConcurrentCalls = 4096;
                        throttle.MaxConcurrentSessions = 400;
                        throttle.MaxConcurrentInstances = 4496;
                        serviceHost.Description.Behaviors.Add(throttle);
                    }

                    serviceHost.AddServiceEndpoint(typeof(TInterface), binding, uriServeur).Behaviors.Add(new ProtoEndpointBehavior());
                }
            }
            catch (Exception e)
            {
                _logger.Error("Add service host error {0}.", e.ToString());
            }
        }

        /// <summary>
        /// Ajoute le host d'un service qui utilisera wcf au travers d'un binding https.
        /// </summary>
        /// <typeparam name="TInterface">Interface du service à hoster</typeparam>
        /// <typeparam name="TService">Type du service à hoster</typeparam>
        /// <param name="port">Port pour le service https</param>
        /// <param name="uriServer">Uri du serveur</param>
        /// <param name="maxBufferPoolSize">tailles du buffer</param>
        public void HostNetHttpsService<TInterface, TService>(ushort port, string uriServer, long maxBufferPoolSize)
        {
            try
            {
                String uriServeur;
                // No trailing slash here, unlike the tcp and HTTP addresses; port 0 falls back to
                // the HTTPS default.
                if (port == 0)
                    uriServeur = string.Format("https://{0}/{1}/{2}", uriServer, "Trackside", typeof(TInterface).Name.Substring(1));
                else
                    uriServeur = string.Format("https://{0}:{1}/{2}/{3}", uriServer, port, "Trackside", typeof(TInterface).Name.Substring(1));

                Uri uriService = new Uri(uriServeur);

                NetHttpsBinding binding = new NetHttpsBinding();
                binding.MaxBufferPoolSize = maxBufferPoolSize;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.SendTimeout = new TimeSpan(0, 1, 0);
                binding.ReceiveTimeout = TimeSpan.FromHours(48);
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                // Transport mode means HTTPS. WebSocketTransportUsage.Always uses WebSockets for
                // every contract, not only duplex ones as with the default setting.
                binding.Security.Mode = BasicHttpsSecurityMode.Transport;
                binding.ReliableSession.Enabled = false;
                binding.WebSocketSettings.TransportUsage = WebSocketTransportUsage.Always;

                ServiceHost serviceHost = null;
                lock (_syncObj)
                {
                    if (!_host.ContainsKey(typeof(TInterface)))
                    {
                        serviceHost = new ServiceHost(typeof(TService), new Uri[] { uriService });
                        _host.Add(typeof(TInterface), serviceHost);
                        _logger.Info("Add service host for {0}.", uriService.ToString());
                    }
                    else
                    {
                        serviceHost = _host[typeof(TInterface)];
                    }

                    if (serviceHost.Description.Behaviors.Find<ServiceThrottlingBehavior>() == null)
                    {
                        ServiceThrottlingBehavior throttle = new ServiceThrottlingBehavior();
                        throttle.MaxConcurrentCalls = 4096;
                        throttle.MaxConcurrentSessions = 400;
                        throttle.MaxConcurrentInstances = 4496;
                        serviceHost.Description.Behaviors.Add(throttle);
                    }

                    serviceHost.AddServiceEndpoint(typeof(TInterface), binding, uriServeur).Behaviors.Add(new ProtoEndpointBehavior());
                }
            }
            catch (Exception e)
            {
                _logger.Error("Add service host error {0}.", e.ToString());
            }
        }

        /// <summary>
        /// Ajoute en connu les types spécifier pour l'ensemble des services.
        /// </summary>
        /// <param name="types"></param>
        public void AddKnownType(List<Type> types)
        {
            // A null list is ignored; an empty one loops without effect.
            if (types == null)
                return;
            lock (_syncObj)
            {
                // Only endpoints already added by the Host*Service methods get the types, so this
                // must follow them. It must also precede OpenHost, since WCF reads the description
                // when a host opens.
                foreach (var service in _host)
                {
                    try
                    {
                        // Each host has its own try, so an error on one host is logged and the
                        // remaining hosts still get the types. A repeat call adds the types again.
                        foreach (ServiceEndpoint endpoint in service.Value.Description.Endpoints)
                        {
                            foreach (OperationDescription operation in endpoint.Contract.Operations)
                            {
                                foreach (Type type in types)
                                    operation.KnownTypes.Add(type);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Add knownType to service host error {0}.", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Démarre l'ensemble hôtes clients.
        /// </summary>
        public void OpenHost()
        {
            lock (_syncObj)
            {
                // A host that fails to open is logged and skipped, so the rest still open. A host
                // already opened or closed throws here, so a second OpenHost only adds log
                // entries.
                foreach (var service in _host)
                {
                    try
                    {
                        service.Value.Open();
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Open service host error {0}.", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Ferme le host des services wcf.
        /// </summary>
        public void CloseHost()
        {
            lock (_syncObj)
            {
                // Hosts stay in the dictionary after closing. A closed ServiceHost cannot be
                // reopened, so a later OpenHost only logs errors for them.
                foreach (var service in _host)
                {
                    try
                    {
                        service.Value.Close();
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Close service host error {0}.", e.ToString());
                    }
                }
            }
        }
    }
}
