/*
 * Wraps the shell's SHFullScreen call so that a window can take over the whole screen.
 */
namespace GpsCycleComputer.Utils
{

    using System.Runtime.InteropServices;
    using System;

    internal static class TaskBarHelper
    {
        [DllImport("aygshell.dll", EntryPoint = "SHFullScreen")]
        private static extern uint SHFullScreen(IntPtr hwndRequester, uint dwState);

        private const uint SHFS_SHOWTASKBAR = 0x0001;
        private const uint SHFS_HIDETASKBAR = 0x0002;
        private const uint SHFS_SHOWSIPBUTTON = 0x0004;
        private const uint SHFS_HIDESIPBUTTON = 0x0008;
        private const uint SHFS_SHOWSTARTICON = 0x0010;
        private const uint SHFS_HIDESTARTICON = 0x0020;

        public static void ShowFullscreen(IntPtr handle)
        {
            // The three hide flags are combined with bitwise OR, so the taskbar, input-panel
            // button and Start icon are hidden in one call; the returned value is ignored.
            SHFullScreen(handle, SHFS_HIDETASKBAR | SHFS_HIDESIPBUTTON | SHFS_HIDESTARTICON);
        }
    }
}
