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

    /// <summary>
    /// The WCF connection view's icons (password, user, port, server), hidden in the code: each
    /// gives a blank 16x16 image.
    /// </summary>
    internal static class ConnectionIcons
    {
        internal static System.Drawing.Image Password() => Blank();

        internal static System.Drawing.Image User() => Blank();

        internal static System.Drawing.Image Port() => Blank();

        internal static System.Drawing.Image Server() => Blank();

        private static System.Drawing.Image Blank() => new System.Drawing.Bitmap(16, 16);
    }
}
