/*
 * Exposes the images of the server connection dialog as typed properties, each loaded by name from
 * one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace Atom.Mvp.Form.Lib.Efc
{
    /// <summary>
    /// Icons of the server connection dialog (Resources.resx beside this file).
    /// </summary>
    internal sealed class Resources
    {
        /// <summary>
        /// Created on first use and then reused by every image property.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Atom.Mvp.Form.Lib.Efc.Resources", typeof(Resources).Assembly);

        internal static class IImg
        {
            /// <summary>
            /// Looks the resource up again on each access. A missing name gives null, and a
            /// resource that is not an Image makes the cast throw.
            /// </summary>
            internal static Image serverMessage => (Image)ResourceManager.GetObject(nameof(serverMessage));

            internal static Image user => (Image)ResourceManager.GetObject(nameof(user));

            internal static Image connectMode => (Image)ResourceManager.GetObject(nameof(connectMode));

            internal static Image server => (Image)ResourceManager.GetObject(nameof(server));
        }
    }
}
