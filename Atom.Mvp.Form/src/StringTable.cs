using System.Globalization;
using System.Resources;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Strings of the library kept by number in StringTable.resx. The entries are left blank:
    /// the texts they stand for are hidden in the code and are not given here.
    /// </summary>
    internal static class StringTable
    {
        private static ResourceManager _resourceManager;

        private static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("Atom.Mvp.Form.StringTable", typeof(StringTable).Assembly);

        /// <summary>
        /// The string numbered id, or an empty string when the table has none.
        /// </summary>
        public static string Get(int id)
        {
            return ResourceManager.GetString(id.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentUICulture) ?? string.Empty;
        }
    }
}
