/*
 * Windows shell and image helpers. One returns a bitmap of the icon the shell associates with a
 * file name, large or small and optionally with the shortcut overlay. The other maps an Image's
 * raw format to a short file-extension string.
 */
using Atom.Core;
using Platform= Atom.Mvp.Form.Helpers.PInvoke.Platform;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Atom.Mvp.Form.Helpers
{
    public static class IconHelper
    {
        public enum IconSize { Large, Small }

        public static System.Drawing.Image GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Platform.Interop.Shell32.ShFileInfo shInfo = new Platform.Interop.Shell32.ShFileInfo();

            // SHGFI_USEFILEATTRIBUTES makes the shell choose the icon from the name alone, so the
            // file does not need to exist.
            uint flags = Convert.ToUInt32(Platform.Interop.Shell32.ShGetFileInfoConstants.SHGFI_ICON |
                                                          Platform.Interop.Shell32.ShGetFileInfoConstants.SHGFI_USEFILEATTRIBUTES);
            // Each flag is a separate bit added at most once, so adding them gives the same value
            // as OR-ing them.
            if (linkOverlay) flags += Convert.ToUInt32(Platform.Interop.Shell32.ShGetFileInfoConstants.SHGFI_LINKOVERLAY);

            /* Check the size specified for return. */
            if (IconSize.Small == size)
                flags += Convert.ToUInt32(Platform.Interop.Shell32.ShGetFileInfoConstants.SHGFI_SMALLICON);

            Platform.Interop.Shell32.SHGetFileInfo(FileHelper.CleanFileName(name),
                                       128,
                                       ref shInfo,
                                       (uint)Marshal.SizeOf(shInfo),
                                       flags);

            // Now clone the icon, so that it can be successfully stored in an ImageList
            Icon icon = (Icon)Icon.FromHandle(shInfo.hIcon).Clone();
            Platform.Interop.User32.DestroyIcon(shInfo.hIcon); // Cleanup


            return icon == null ? null : icon.ToBitmap();
        }

        /// <summary>
        /// Returns "" for a null image, a null RawFormat or any format not listed. Both Bmp and
        /// MemoryBmp map to "bmp".
        /// </summary>
        public static string GetImageFormat(this Image image)
        {
            if (image?.RawFormat == null)
                return "";

            if (image.RawFormat.Equals(ImageFormat.Bmp))
                return "bmp";

            if (image.RawFormat.Equals(ImageFormat.Emf))
                return "emf";

            if (image.RawFormat.Equals(ImageFormat.Exif))
                return "exif";

            if (image.RawFormat.Equals(ImageFormat.Gif))
                return "gif";

            if (image.RawFormat.Equals(ImageFormat.Icon))
                return "ico";

            if (image.RawFormat.Equals(ImageFormat.Jpeg))
                return "jpg";

            if (image.RawFormat.Equals(ImageFormat.MemoryBmp))
                return "bmp";

            if (image.RawFormat.Equals(ImageFormat.Png))
                return "png";

            if (image.RawFormat.Equals(ImageFormat.Tiff))
                return "tiff";

            return "";
        }
    }
}
