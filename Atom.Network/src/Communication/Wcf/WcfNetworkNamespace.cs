// Atom.Communications.WcfNetwork is the former name of Atom.Network.Communication.Wcf. The two duplex
// proxies still import it and need nothing from it, so it is declared here empty.
namespace Atom.Communications.WcfNetwork
{
}
