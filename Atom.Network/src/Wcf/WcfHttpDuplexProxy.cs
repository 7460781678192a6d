/*
 * Builds the duplex channel over WSDualHttpBinding with security turned off. The service address
 * is derived from the host, the optional port and the contract name. The main channel is rebuilt
 * under _syncObj only when it is missing or faulted. The heartbeat factory uses its own binding
 * with 30-second timeouts and is built once.
 */
using System;
using System.ServiceModel;
using NLog;

namespace Atom.Network.Wcf
{
	public class WcfHttpDuplexProxy<T> : WcfDuplexProxyBase<T>, IDisposable where T : class
	{
		/// <summary>
		/// Known types are stored here instead of being passed to the base constructor, and the
		/// logger is replaced so that entries carry this class's name.
		/// </summary>
		public WcfHttpDuplexProxy(IObjWcfClient wcfClient, System.Collections.Generic.List<Type> knownTypes = null)
			: base(wcfClient)
		{
			_logger = LogManager.GetCurrentClassLogger();
			_knownTypes = knownTypes;
		}


		public WcfHttpDuplexProxy(IObjWcfClient wcfClient, string host, System.Collections.Generic.List<Type> knownTypes = null)
			: this(wcfClient, knownTypes)
		{
			_serverHost = host;
		}


		~WcfHttpDuplexProxy()
		{
			Dispose(false);
		}


		protected override void InitializeChannel(IObjWcfClient wcfClient)
		{
			lock (_syncObj)
			{
				// A faulted channel triggers ResetChannel, which also drops the factory, so the
				// address below is rebuilt from the current host and port.
				if ((_channel == null) || (_channel as ICommunicationObject).State == CommunicationState.Faulted)
				{
					if (_channel != null && (_channel as ICommunicationObject).State == CommunicationState.Faulted)
					{
						// recycle channel if possible
						ResetChannel();
					}

					string protocol = "http://";

					string uri = null;
					if (Port == 0)
					{
						uri = string.Format("{0}{1}/{2}/{3}", protocol, _serverHost, "Trackside", typeof(T).Name.Substring(1));
					}
					else
					{
						uri = string.Format("{0}{1}:{2}/{3}/{4}", protocol, _serverHost, _port, "Trackside", typeof(T).Name.Substring(1));
					}

					// http binding using compression encoding
					WSDualHttpBinding bindingHTTP = new WSDualHttpBinding();
					bindingHTTP.MaxBufferPoolSize = Int32.MaxValue;
					bindingHTTP.MaxReceivedMessageSize = Int32.MaxValue;
					bindingHTTP.TransactionFlow = false;
					// Sends may run up to 15 minutes before timing out, and the size quotas are
					// raised to Int32.MaxValue so large payloads are not rejected.
					bindingHTTP.SendTimeout = new TimeSpan(0, 0, 15, 0);
					bindingHTTP.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
					bindingHTTP.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
					// Disables the secure clientside WSDualHTTP binding
					bindingHTTP.Security.Mode = WSDualHttpSecurityMode.None;

					// The address is computed only together with a new factory, so changing
					// ServerHostName or Port has no effect until ResetChannel clears the factory.
					if (_channelFactory == null)
					{
						// Creates the channel factory for the client side service endpoint
						_endPointAddress = new EndpointAddress(new Uri(uri), EndpointIdentity.CreateDnsIdentity(_serverHost));
						_channelFactory = CreateChannelFactory(bindingHTTP, wcfClient);
					}

					// Add the known classes to all operations
					AddKnownTypes(_channelFactory);

					// Creates the channel to the service interface WCF service and open the channel
					_channel = _channelFactory.CreateChannel(_endPointAddress);
					(_channel as ICommunicationObject).Open();
				}
			}
		}


		protected override void InitializeHeartBeatChannelFactory(IObjWcfClient wcfClient)
		{
			// Created on the first call only; its 30-second timeouts make a heartbeat fail far
			// sooner than the main channel's 15-minute send timeout.
			if (_channelFactoryHeartBeat == null)
			{
				WSDualHttpBinding tcp = new WSDualHttpBinding();
				tcp.OpenTimeout = new TimeSpan(0, 0, 0, 30);
				tcp.SendTimeout = new TimeSpan(0, 0, 0, 30);
				tcp.ReceiveTimeout = new TimeSpan(0, 0, 0, 30);
				tcp.CloseTimeout = new TimeSpan(0, 0, 0, 30);
				tcp.MaxReceivedMessageSize = Int32.MaxValue;
				tcp.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
				tcp.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
				tcp.TransactionFlow = false;
				// Disables the secure clientside WSDualHTTP binding
				tcp.Security.Mode = WSDualHttpSecurityMode.None;

				_channelFactoryHeartBeat = CreateChannelFactory(tcp, wcfClient);
				// Add the known classes to all operations
				AddKnownTypes(_channelFactoryHeartBeat);
			}
		}
	}
}
