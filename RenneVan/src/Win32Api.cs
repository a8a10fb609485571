/*
 * Forwards a window message to the user32 SendMessage function, skipping a zero handle and
 * discarding the result.
 */
using System;
using System.Security.Cryptography;

namespace RenneVan
{
    public class Win32Api
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        public static void sendMessage(IntPtr hwndPtr, uint msg, int wParam, int lParam)
        {

            if (IntPtr.Zero != hwndPtr)
            {
                // SendMessage waits until the target window has handled the message, so the caller
                // blocks meanwhile.
                SendMessage(hwndPtr, msg, wParam, lParam);
            }
        }
    }
}
