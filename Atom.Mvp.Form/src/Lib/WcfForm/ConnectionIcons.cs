namespace Atom.Mvp.Form.Lib.WcfForm
{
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
