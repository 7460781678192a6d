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

/// <summary>
/// String accessor of the library's hidden strings (ViewWin, FilterListControl): reads the same
/// numbered StringTable.
/// </summary>
internal static class ae
{
    internal static string ik(int id) => Atom.Mvp.Form.StringTable.Get(id);
}

/// <summary>
/// String accessor of the WCF connection view's hidden strings: reads the same numbered
/// StringTable.
/// </summary>
internal static class l
{
    internal static string gh(int id) => Atom.Mvp.Form.StringTable.Get(id);
}

/// <summary>
/// Image accessor of the WCF connection view's hidden icons: each gives a blank 16x16 image.
/// </summary>
internal static class f
{
    internal static System.Drawing.Image er() => Blank();

    internal static System.Drawing.Image ex() => Blank();

    internal static System.Drawing.Image bqf() => Blank();

    internal static System.Drawing.Image ev() => Blank();

    private static System.Drawing.Image Blank() => new System.Drawing.Bitmap(16, 16);
}
