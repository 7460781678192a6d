/*
 * Wraps the two native calls needed to read a shell icon for a path. SHGetFileInfo fills a
 * ShFileInfo with an icon handle and display and type names, chosen by the ShGetFileInfoConstants
 * flags, and DestroyIcon releases that handle when the caller has finished with it.
 */
namespace Atom.Mvp.Form.Helpers.PInvoke
{
    /// <summary>
    /// Shell and user32 calls used to read file icons.
    /// </summary>
    internal static class Platform
    {
        internal static class Interop
        {
            internal static class Shell32
            {
                /// <summary>
                /// Flag values are meant to be OR-ed together into the uFlags argument of
                /// SHGetFileInfo.
                /// </summary>
                [System.Flags]
                public enum ShGetFileInfoConstants
                {
                    /// <summary>
                    /// Asks SHGetFileInfo to put an icon handle into ShFileInfo.hIcon; that handle
                    /// then belongs to the caller.
                    /// </summary>
                    SHGFI_ICON = 0x000000100,
                    SHGFI_LINKOVERLAY = 0x000008000,
                    SHGFI_SMALLICON = 0x000000001,
                    /// <summary>
                    /// Lets the shell answer from dwFileAttributes and the path's extension without
                    /// touching the file, so the path need not exist.
                    /// </summary>
                    SHGFI_USEFILEATTRIBUTES = 0x000000010
                }

                /// <summary>
                /// CharSet.Auto must match the one on SHGetFileInfo, so that the fixed string
                /// buffers are marshalled with the same character width that the native call
                /// writes.
                /// </summary>
                [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
                public struct ShFileInfo
                {
                    public IntPtr hIcon;
                    public int iIcon;
                    public uint dwAttributes;
                    /// <summary>
                    /// Fixed inline buffers of 260 and 80 characters, the sizes the native
                    /// structure reserves for the display name and the type name.
                    /// </summary>
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
                    public string szDisplayName;
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 80)]
                    public string szTypeName;
                }

                /// <summary>
                /// cbFileInfo must be the marshalled size of ShFileInfo. A zero return means
                /// failure, and in that case psfi.hIcon carries no icon.
                /// </summary>
                [System.Runtime.InteropServices.DllImport("Shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
                public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShFileInfo psfi, uint cbFileInfo, uint uFlags);
            }

            internal static class User32
            {
                /// <summary>
                /// Takes an hIcon received from SHGetFileInfo; a nonzero return means the handle
                /// was released.
                /// </summary>
                [System.Runtime.InteropServices.DllImport("User32.dll")]
                public static extern int DestroyIcon(IntPtr hIcon);
            }
        }
    }
}
