/*
 * Wraps an IWcfClient to set its credentials, endpoint and proxy, connects it, and reports the
 * outcome as MVP messages, either "CONNECT" or "CONNECT_FAILLED" with a text. ActiveLocalMode
 * swaps the client for one resolved by name and sets a flag. That flag makes ConnectToServer skip
 * the host, port, binding and proxy setup, so the resolved client keeps its own endpoint.
 * ConnectToServer never throws: every failure becomes a message. The protected message properties
 * let derived classes change the fallback texts used for the handled connection exceptions.
 */
using System;

using Atom.Core.Proxy;
using Atom.Core.Security;
using Atom.Network.Communication.Wcf;
using Atom.Network.Wcf;

namespace Atom.Mvp.Lib.WcfView
{
    /// <summary>
    /// WCF service.
    /// </summary>
    public class WcfServiceBase<TM> : Service<TM>, IWcfService where TM : Model
    {
        #region Private fields

        /// <summary>
        /// The client used by every connection call. ActiveLocalMode replaces it, so a reference
        /// read from Client earlier may no longer be the one in use.
        /// </summary>
        private IWcfClient fieldClient;

        /// <summary>
        /// When true, ConnectToServer leaves the client's host, port, binding and proxy as they are
        /// and passes false for the new-configuration flag.
        /// </summary>
        private bool fieldIsLocalMode = false;

        /// <summary>
        /// Message indicates bad version exception.
        /// </summary>
        private string fieldBadVersionRmExceptionMessage = "Bad version";

        /// <summary>
        /// Message indicates login failled exception.
        /// </summary>
        private string fieldLoginFailledRmExceptionMessage = "Login failled.";

        /// <summary>
        /// Message indicates user restricted exception.
        /// </summary>
        private string fieldUserRestrictedWcfExceptionMessage = "Login failled.";

        #endregion 

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public WcfServiceBase(IWcfClient value)
        {
            fieldClient = value;
        }

        #endregion

        #region Properties

        public string ServerHostName
        {
            get
            {
                // Without a client this returns an empty string, never null.
                if (fieldClient != null)
                {
                    // The host is compared in upper invariant case, so "localhost" or "LocalHost"
                    // is shown as the machine name, and any other host is returned as is.
                    var result = (string)fieldClient.ServerHost.Clone();

                    if (result.ToUpperInvariant() == "LOCALHOST")
                    {
                        result = Environment.MachineName;
                    }

                    return result;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public IWcfClient Client
        {
            get
            {
                return fieldClient;
            }
        }

        public bool IsLocalMode
        {
            get
            {
                return fieldIsLocalMode;
            }
        }

        /// <summary>
        /// Gets binding modes.
        /// </summary>
        public virtual string[] GetBindingModes
        {
            get
            {
                // Derived classes may override this. ConnectToServer falls back to http for any
                // mode string that does not parse as a WcfBindingMode.
                return new string[] { WcfBindingMode.http.ToString(), WcfBindingMode.Https.ToString() };
            }
        }

        /// <summary>
        /// The bad-version and user-restricted texts are used only when the caught exception has an
        /// empty message. The login-failed text is always used.
        /// </summary>
        protected string BadVersionRmExceptionMessage
        {
            get
            {
                return fieldBadVersionRmExceptionMessage;
            }
            set
            {
                fieldBadVersionRmExceptionMessage = value;
            }
        }

        protected string LoginFailledRmExceptionMessage
        {
            get
            {
                return fieldLoginFailledRmExceptionMessage;
            }
            set
            {
                fieldLoginFailledRmExceptionMessage = value;
            }
        }


        protected string UserRestrictedWcfExceptionMessage
        {
            get
            {
                return fieldUserRestrictedWcfExceptionMessage;
            }
            set
            {
                fieldUserRestrictedWcfExceptionMessage = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Use localhost if value is true.
        /// </summary>
        public void ActiveLocalMode(bool value)
        {
            fieldIsLocalMode = value;
                        
            // The client is chosen by name from the kernel: "NativeWcfClient" in local mode and
            // "DotNetWcfClient" otherwise.
            fieldClient = Kernel.Resolve<IWcfClient>(value ? "NativeWcfClient" : "DotNetWcfClient");
        }

        /// <summary>
        /// Connect to the wcf server.
        /// </summary>
        /// <param name="serverAddress">Host.</param>
        /// <param name="serverPort">Port.</param>
        /// <param name="connectionMode">Mode</param>
        /// <param name="user">User id.</param>
        /// <param name="password">User password.</param>
        /// <param name="proxySetting">Proxy settings.</param>
        public void ConnectToServer(string serverAddress, int serverPort, string connectionMode, string user, string password, bool isWindowsAuthentication, ProxySetting proxySetting)
        {
            //
            // Connect to wcf server.
            //

            try
            {
                // An existing credentials object is reused, so only login and password are
                // overwritten and its other settings are kept.
                if (fieldClient.ClientCredentials != null)
                {
                    fieldClient.ClientCredentials.UserLogin = user;
                    fieldClient.ClientCredentials.UserPassword = password;
                }
                else
                {
                    fieldClient.ClientCredentials = new ClientCredentials() { UserLogin = user, UserPassword = password };
                }

                fieldClient.ClientCredentials.IsWindowsAuthentication = isWindowsAuthentication;

                // With Windows authentication, the supplied login and password are cleared and
                // replaced by an encoded "domain~user" string for the current process user.
                if (isWindowsAuthentication)
                {
                    fieldClient.ClientCredentials.UserLogin = string.Empty;
                    fieldClient.ClientCredentials.UserPassword = string.Empty;

                    fieldClient.ClientCredentials.WindowsUser = AtomSecurity.EncodeWindowsAuthentication(Environment.UserDomainName + "~" + Environment.UserName);
                }

                // This stays false in local mode, so Connect is told the endpoint did not change.
                var newConfiguration = false;
                
                if (!fieldIsLocalMode)
                {
                    // The parse is case-sensitive. "Https" matches, but "https", null or unknown
                    // text gives http.
                    if (!Enum.TryParse<WcfBindingMode>(connectionMode, out
                        var wcfBindingMode))
                    {
                        wcfBindingMode = WcfBindingMode.http;
                    }

                    // The values are compared before they are assigned, so this is true only when
                    // something changed. For example, the same host and port moving from http to
                    // Https gives true.
                    newConfiguration = fieldClient.ServerHost != serverAddress || fieldClient.ServerPort != serverPort || fieldClient.BindingMode != wcfBindingMode;

                    fieldClient.ServerHost = serverAddress;
                    fieldClient.ServerPort = serverPort;
                    fieldClient.BindingMode = wcfBindingMode;

                    // The proxy is applied only for Https with a valid setting. Otherwise any
                    // proxy set on the client earlier is left in place.
                    if (proxySetting != null && proxySetting.ProxyIsValid && wcfBindingMode == WcfBindingMode.Https)
                    {
                        fieldClient.ProxySetting = proxySetting;
                    }
                }

                // This stays null when Connect returns without one of the three handled
                // exceptions.
                string exceptionMessage = null;
                
                try
                {                    
                    // Any other exception type skips the checks below and goes to the outer catch.
                    fieldClient.Connect(newConfiguration);
                }
                catch (BadVersionWcfException errorVersion)
                {
                    if (!string.IsNullOrEmpty(errorVersion.Message))
                    {
                        exceptionMessage = errorVersion.Message;
                    }
                    else
                    {
                        exceptionMessage = fieldBadVersionRmExceptionMessage;
                    }
                }
                catch (LoginFailledWcfException)
                {
                    // A login failure always reports the fallback text and ignores the exception's
                    // own message.
                    exceptionMessage = fieldLoginFailledRmExceptionMessage;
                }
                catch (Atom.Network.Wcf.UserRestrictedWcfException errorUserRestricted)
                {
                    if (!string.IsNullOrEmpty(errorUserRestricted.Message))
                    {
                        exceptionMessage = errorUserRestricted.Message;
                    }
                    else
                    {
                        exceptionMessage = fieldUserRestrictedWcfExceptionMessage;
                    }
                }

                // The result is decided by IsConnected, not by whether an exception was caught. A
                // handled exception with a connected client still sends "CONNECT".
                if (fieldClient.IsConnected)
                {
                    SendMvpMsg("CONNECT", null);
                }
                else
                {
                    if (exceptionMessage != null)
                    {
                        SendMvpMsg("CONNECT_FAILLED", exceptionMessage);
                    }
                    else
                    {
                        // This generic text covers Connect returning normally while the client is
                        // still not connected.
                        SendMvpMsg("CONNECT_FAILLED", "WCF Connection Failled.");
                    }
                }
            }
            catch (Exception err)
            {
                // This catches failures anywhere above, including a null client or an error during
                // credential setup. Each one is reported as a failure message instead of being
                // rethrown.
                SendMvpMsg("CONNECT_FAILLED", err.Message);
            }
        }

        /// <summary>
        /// Disconnect to the wcf server.
        /// </summary>
        public void DisconnectToServer()
        {
            //
            // Disconnect to wcf server.
            //

            if (fieldClient != null)
            {
                // This does nothing when no client was supplied.
                fieldClient.Disconnect();
            }
        }

        #endregion 
    }
}
