/*
 * Imports the Win32 DestroyIcon function, which frees an icon handle and returns nonzero on
 * success.
 */
using System;
using System.Runtime.InteropServices;

namespace Atom.Mvp.Form.Lib.Mainform.Utils;

   internal sealed class AppIcon
   {
      [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
      public static extern int DestroyIcon(IntPtr hIcon);

   }
