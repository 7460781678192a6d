/*
 * Holds a record of one attached client: its credentials, id, type, version, login, host, user
 * name, connection time, last heartbeat, and message counters and rate that other code updates.
 * The generic subclass adds a callback object of type T, which it can swap for a new channel;
 * Dispose only drops that reference. One constructor takes every value explicitly; the other reads
 * id, type and version from the credentials and falls back to empty values.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// T is the callback type; WcfClientRequestTaskScheduler uses IObjWcfClient with a null
    /// callback.
    /// </summary>
    public class WcfClientInfo<T> : WcfClientInfo, IDisposable
    {
        private T _callBack;

        public WcfClientInfo(ClientCredentials aClient, string versionClient, Guid idClient, string typeClient, string userLogin, DateTime connectionTime, string userName, string machineHost, T callBack)
            : base(aClient, versionClient, idClient, typeClient, userLogin, connectionTime, userName, machineHost)
        {
            _callBack = callBack;
        }

        public WcfClientInfo(ClientCredentials aClient, T callBack)
            : base(aClient)
        {
            _callBack = callBack;
        }

        public T CallBack => _callBack;

        /// <summary>
        /// Only clears the reference; the callback object itself is not closed or disposed.
        /// </summary>
        public void Dispose()
        {
            _callBack = default(T);
        }

        /// <summary>
        /// A null argument is ignored. The callback is replaced only when the current one is an
        /// IChannel and the new one has a different hash code; otherwise the current callback
        /// stays.
        /// </summary>
        public void SetNewCallback(T callBack)
        {
            if (callBack != null)
            {
                var callBackType = _callBack.GetType().FullName;

                var currentChannel = _callBack as IChannel;
                if (currentChannel != null)
                {
                    // Equal hash codes are treated as the same channel, so reattaching it changes
                    // nothing.
                    if (currentChannel.GetHashCode() == callBack.GetHashCode())
                        return;

                    currentChannel = null;
                    _callBack = callBack;
                }
            }
        }
    }

    public class WcfClientInfo
    {
        private readonly ClientCredentials _iClient;
        private readonly Guid _idClient;
        private readonly string _typeClient;
        private readonly string _userLogin;
        private readonly DateTime _connectionTime;
        private string _versionClient;
        private string _userName;
        private string _hostMachine;
        private int _clientToServerMsgCount;
        private int _serverToClientMsgCount;
        private double _serverToClientRate;
        private DateTime _lastHeartBeat;

        public WcfClientInfo(ClientCredentials aClient, string versionClient, Guid idClient, string typeClient, string userLogin, DateTime connectionTime, string userName, string machineHost)
        {
            _iClient = aClient;
            _typeClient = typeClient;
            _idClient = idClient;
            _versionClient = versionClient;
            _userLogin = userLogin;
            _connectionTime = connectionTime;
            // LastHeartBeat starts at construction time.
            _lastHeartBeat = DateTime.Now;
            UserName = userName;
            HostMachine = machineHost;
        }

        /// <summary>
        /// The user login becomes "???" and the connection time becomes now, while the user name
        /// and host stay null until they are set.
        /// </summary>
        public WcfClientInfo(ClientCredentials aClient)
        {
            _iClient = aClient;
            _lastHeartBeat = DateTime.Now;
            _userLogin = "???";
            _connectionTime = DateTime.Now;
            // A FaultException, CommunicationException or TimeoutException while reading the
            // credentials sets id, version and type to Guid.Empty and empty strings; any other
            // exception propagates.
            try
            {
                _idClient = _iClient.IdClient;
                _typeClient = _iClient.TypeClient;
                _versionClient = _iClient.VersionClient;
            }
            catch (FaultException)
            {
                _idClient = Guid.Empty;
                VersionClient = string.Empty;
                _typeClient = string.Empty;
            }
            catch (CommunicationException)
            {
                _idClient = Guid.Empty;
                VersionClient = string.Empty;
                _typeClient = string.Empty;
            }
            catch (TimeoutException)
            {
                _idClient = Guid.Empty;
                VersionClient = string.Empty;
                _typeClient = string.Empty;
            }
        }

        public ClientCredentials IClient => _iClient;

        public Guid IdClient => _idClient;

        public string TypeClient => _typeClient;

        /// <summary>
        /// Settable, so the code that receives heartbeats can record their time.
        /// </summary>
        public DateTime LastHeartBeat
        {
            get => _lastHeartBeat;
            set => _lastHeartBeat = value;
        }

        public string UserLogin => _userLogin;

        public DateTime ConnectionTime => _connectionTime;

        public int ClientToServerMsgCount
        {
            get => _clientToServerMsgCount;
            set => _clientToServerMsgCount = value;
        }

        public int ServerToClientMsgCount
        {
            get => _serverToClientMsgCount;
            set => _serverToClientMsgCount = value;
        }

        public double ServerToClientRate
        {
            get => _serverToClientRate;
            set => _serverToClientRate = value;
        }

        public string VersionClient
        {
            get => _versionClient;
            set => _versionClient = value;
        }

        public string HostMachine
        {
            get => _hostMachine;
            set => _hostMachine = value;
        }

        public string UserName
        {
            get => _userName;
            set => _userName = value;
        }

        /// <summary>
        /// Fields are joined as "( type // host // user // version // id)"; any exception yields an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return "( " + TypeClient + " // " + _hostMachine + " // " + _userName + " // " + VersionClient + " // " + IdClient + ")";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
