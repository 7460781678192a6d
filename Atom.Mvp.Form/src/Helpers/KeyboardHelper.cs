/*
 * Sends one synthetic key press or release through user32's keybd_event; a full keystroke needs a
 * down call followed by an up call.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Helpers
{
    public static class KeyboardHelper
    {
        public static void SendKeyboardEvent(Keys key, bool isKeyUp = false)
        {
            // The Keys value is cast to byte, so modifier bits above the low byte are dropped and
            // only the virtual-key code is sent.
            keybd_event((byte)key, 0, isKeyUp ? 0x0002 : 0, 0);
        }

        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
    }
}
