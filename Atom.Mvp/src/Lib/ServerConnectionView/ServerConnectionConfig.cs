/*
 * Data holder that is serialized to XML. It keeps the lists offered in the dialog and the values
 * last used.
 */
#region using directives

using System.Collections.Generic;

#endregion

namespace Atom.Mvp.Lib.ServerConnectionView
{
    /// <summary>
    /// Connection settings remembered between sessions (XML file).
    /// </summary>
    public class ServerConnectionConfig
    {
        /// <summary>
        /// Initialized to empty lists so that a new instance can be added to without null checks.
        /// </summary>
        public List<string> ListServerAddress { get; set; } = new List<string>();

        public List<string> ListUser { get; set; } = new List<string>();

        public string LastUserName { get; set; }

        public string LastServerAdress { get; set; }

        /// <summary>
        /// 0 when no port has been saved.
        /// </summary>
        public int LastServerPort { get; set; }

        public string LastBindingMode { get; set; }

        public bool UseWindowsAuthentication { get; set; }
    }
}
