/*
 * Sets a textbox's placeholder text through the native edit-control cue-banner message, and does
 * nothing where user32 or its entry point can't be loaded.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace InventoryLib.utils
{
    public static class Win32Utility
    {
        private const int EM_SETCUEBANNER = 0x1501;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// 文本框为空时显示的提示文字；没有 user32 的系统上不显示
        /// </summary>
        public static void SetCueText(TextBox textbox, string text)
        {
            try
            {
                // Reading Handle creates the control's window if it doesn't exist yet.
                SendMessage(textbox.Handle, EM_SETCUEBANNER, IntPtr.Zero, text);
            }
            catch (EntryPointNotFoundException)
            {
            }
            catch (DllNotFoundException)
            {
            }
        }
    }
}
