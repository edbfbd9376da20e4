/*
 * Enables or disables the close command in a form's system menu through the Win32 GetSystemMenu
 * and EnableMenuItem calls, which also enables or greys the title bar's close button.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BaseLibrary.GuiClasses
{
    public static class GuiTools
    {
        private static readonly int SC_CLOSE = 0xF060;
        private static readonly int MF_BYCOMMAND = 0x00000000;
        private static readonly int MF_ENABLED = 0x00000000;
        private static readonly int MF_GRAYED = 0x00000001;
        private static readonly int MF_DISABLED = 0x00000002;

        [DllImport("User32")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32")]
        private static extern bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        public static void EnableCloseButton(Form f, bool enable)
        {
            // Passing false returns the live menu for changes rather than resetting it; reading
            // Handle creates the window handle if it does not exist yet.
            IntPtr hMenu = GetSystemMenu(f.Handle, false);
            int uEnable = MF_BYCOMMAND;
            if (enable)
            {
                uEnable |= MF_ENABLED;
            }
            else
            {
                uEnable |= MF_DISABLED | MF_GRAYED;
            }
            EnableMenuItem(hMenu, SC_CLOSE, uEnable);
        }
    }
}
