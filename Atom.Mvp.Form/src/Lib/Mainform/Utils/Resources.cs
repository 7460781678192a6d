/*
 * Holds the static fields and internal constructor of a strongly typed resource class, so the
 * shared lookup state is one per type rather than one per instance.
 */
namespace Atom.Mvp.Form.Lib.Mainform.Utils
{
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   internal sealed class Resources
   {
      /// <summary>
      /// Static, so every caller shares one resource manager.
      /// </summary>
      private static global::System.Resources.ResourceManager resourceMan;
      /// <summary>
      /// Static culture override for lookups, shared across all callers.
      /// </summary>
      private static global::System.Globalization.CultureInfo resourceCulture;

      /// <summary>
      /// The constructor stays internal and uncalled; the attribute silences the analyzer warning
      /// about uncalled private code.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal Resources()
      {
      }
   }
}
