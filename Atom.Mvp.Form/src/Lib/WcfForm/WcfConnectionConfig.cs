/*
 * Connection settings kept between sessions through XML serialization under the root element
 * RemotingConnectionConfig: remembered server addresses and users, plus the last server, port,
 * user, binding mode and authentication choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Lib.WcfForm
{
    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "RemotingConnectionConfig")]
    public class WcfConnectionConfig
    {
        private List<string> _listServerAddress;

        private List<string> _listUser;

        private bool _useWindowsAuthentication;

        private string _lastServerAdress = string.Empty;

        private string _lastUserName = string.Empty;

        /// <summary>
        /// Default port, which stays in effect until a saved or assigned value replaces it.
        /// </summary>
        private int _lastServerPort = 5599;

        private string _lastBindingMode = "HTTP";

        /// <summary>
        /// Both lists start empty, so a new or deserialized instance has non-null lists unless a
        /// caller later assigns null.
        /// </summary>
        public WcfConnectionConfig()
        {
            _listServerAddress = new List<string>();
            _listUser = new List<string>();
        }

        public List<string> ListServerAddress
        {
            get => _listServerAddress;

            // Stores the caller's list reference itself, so later changes to that list also show
            // up here.
            set => _listServerAddress = value;
        }

        public List<string> ListUser
        {
            get => _listUser;

            set => _listUser = value;
        }

        public string LastServerAdress
        {
            get => _lastServerAdress;

            set => _lastServerAdress = value;
        }

        public string LastUserName
        {
            get => _lastUserName;

            set => _lastUserName = value;
        }

        public int LastServerPort
        {
            get => _lastServerPort;

            set => _lastServerPort = value;
        }

        public bool UseWindowsAuthentication
        {
            get => _useWindowsAuthentication;

            set => _useWindowsAuthentication = value;
        }

        public string LastBindingMode
        {
            get => _lastBindingMode;

            set => _lastBindingMode = value;
        }
    }
}
