using System;
using System.ComponentModel;

namespace Atom.Network.Communication.Wcf
{
    /// <summary>
    /// Type du mode de connection wcf.
    /// </summary>
    public enum WcfBindingMode
    {
        /// <summary>
        /// Connection binaire.
        /// </summary>
        Binary,

        /// <summary>
        /// Connection Http. (D'office pour tests).
        /// </summary>
        [Browsable(false)]
        http,

        /// <summary>
        /// Connection Https.
        /// </summary>
        Https
    }
}
