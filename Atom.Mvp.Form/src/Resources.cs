/*
 * Declares one part of a partial strongly typed resource class, with a static resource manager and
 * culture shared by all users.
 */
namespace Atom.Mvp.Form
{
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Resources {
        /// <summary>
        /// Shared by every caller because it is static.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The internal constructor keeps outside code from creating instances, and the attribute
        /// suppresses the uncalled-code warning.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
    }
}
