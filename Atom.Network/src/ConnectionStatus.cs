/*
 * Process-wide flags for remote and local connection state; WcfClient writes the remote flag.
 */
namespace Atom.Network
{
    public static class ConnectionStatus
    {
        public static bool IsRemoteConnected { get; set; } = false;
        public static bool IsLocalConnected { get; set; } = false;
    }
}
