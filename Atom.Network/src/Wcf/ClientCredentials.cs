/*
 * A data contract that carries a client's login, password, type, id, version and
 * Windows-authentication details. The explicit DataMember orders 1 to 7 fix the member order when
 * it is serialized. WcfClient fills it in Connect and sends it with every outgoing message, and
 * WcfClientInfo reads id, type and version from it.
 */
using System;
using System.Runtime.Serialization;

namespace Atom.Network.Wcf
{
    [DataContract]
    public class ClientCredentials
    {
        /// <summary>
        /// Defaults to false, so Connect asks the server for replacement credentials only when this
        /// is set.
        /// </summary>
        private bool _isWindowsAuthentication;

        [DataMember(Order = 1)]
        public string UserLogin
        {
            get => _userLogin;
            set => _userLogin = value;
        }

        [DataMember(Order = 2)]
        public string UserPassword
        {
            get => _userPassword;
            set => _userPassword = value;
        }

        [DataMember(Order = 3)]
        public string TypeClient
        {
            get => _typeClient;
            set => _typeClient = value;
        }

        [DataMember(Order = 4)]
        public Guid IdClient
        {
            get => _idClient;
            set => _idClient = value;
        }

        [DataMember(Order = 5)]
        public string VersionClient
        {
            get => _versionClient;
            set => _versionClient = value;
        }

        [DataMember(Order = 6)]
        public bool IsWindowsAuthentication
        {
            get => _isWindowsAuthentication;
            set => _isWindowsAuthentication = value;
        }

        [DataMember(Order = 7)]
        public string WindowsUser
        {
            get => _windowsUser;
            set => _windowsUser = value;
        }

        /// <summary>
        /// Joins login, id and version, separated by a space-padded double backslash.
        /// </summary>
        public override string ToString()
        {
            return UserLogin + " \\\\ " + IdClient.ToString() + " \\\\ " + VersionClient;
        }

        /// <summary>
        /// Backing fields start empty, so an unset string member is an empty string and an unset id
        /// is Guid.Empty.
        /// </summary>
        private string _userLogin = string.Empty;
        private string _userPassword = string.Empty;
        private string _typeClient = string.Empty;
        private Guid _idClient = Guid.Empty;
        private string _versionClient = string.Empty;
        private string _windowsUser = string.Empty;
    }
}
