/*
 * Copies a window's pixels into a managed image through GDI and User32 calls. It takes the
 * window's device context, makes an off-screen bitmap of the window's size, and copies the window
 * into it with BitBlt. It then frees the native handles in a fixed order and returns the result as
 * an Image. The two nested classes only declare the native functions and the rectangle struct
 * these steps use.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;


namespace Atom.Mvp.Form.Helpers
{
    public class CaptureScreen
    {
        public CaptureScreen()
        {
        }

        /// <summary>
        /// Captures the window's whole-window device context into a bitmap sized by the full window
        /// rectangle, so the result includes any border area.
        /// </summary>
        public static Image CaptureWindow(IntPtr handle)
        {
            IntPtr hdcSrc = User32.GetWindowDC(handle);
            User32.RECT windowRect = new User32.RECT();
            User32.GetWindowRect(handle, ref windowRect);
            // The size comes from the screen-coordinate rectangle, for example left 100 and right
            // 900 give a width of 800.
            int windowWidth = windowRect.right - windowRect.left;
            int windowHeight = windowRect.bottom - windowRect.top;
            IntPtr hdcDest = GDI32.CreateCompatibleDC(hdcSrc);
            IntPtr hBitmap = GDI32.CreateCompatibleBitmap(hdcSrc, windowWidth, windowHeight);
            // The bitmap must be selected into the memory context so BitBlt draws into it. The
            // previous object is kept so it can be put back later.
            IntPtr hOld = GDI32.SelectObject(hdcDest, hBitmap);
            GDI32.BitBlt(
                hdcDest,
                0, 0,
                windowWidth, windowHeight,
                hdcSrc,
                0, 0,
                GDI32.SRCCOPY);
            // The original object is restored first so the bitmap is no longer selected when the
            // memory context is deleted.
            GDI32.SelectObject(hdcDest, hOld);
            GDI32.DeleteDC(hdcDest);

            // A context obtained with GetWindowDC has to be returned with ReleaseDC for the same
            // window handle.
            User32.ReleaseDC(handle, hdcSrc);

            // FromHbitmap builds a GDI+ image from the pixel data, so the native bitmap can be
            // deleted right after it.
            Image img = Image.FromHbitmap(hBitmap);
            GDI32.DeleteObject(hBitmap);

            return img;
        }

        private sealed class GDI32
        {
            public const int SRCCOPY = 0x00CC0020;

            [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
            public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight,
                IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);

            [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

            [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

            [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
            public static extern bool DeleteDC(IntPtr hDC);

            [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
            public static extern bool DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
            public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        }

        private sealed class User32
        {
            [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
            public static extern IntPtr GetDesktopWindow();

            [DllImport("user32.dll", EntryPoint = "GetDC")]
            public static extern IntPtr GetDC(IntPtr hWnd);

            [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);

            [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
            public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

            [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
            public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);

            /// <summary>
            /// The field order must stay left, top, right, bottom, because GetWindowRect fills the
            /// struct by position.
            /// </summary>
            public struct RECT
            {
                public int left;
                public int top;
                public int right;
                public int bottom;
            }
        }
    }
}
