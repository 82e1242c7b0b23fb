/*
 * Reads the device's OEM information string through the Windows CE SystemParametersInfo call in
 * coredll.dll and caches it for the life of the process. GetOEMInfo makes the native call only on
 * first use; later calls, including the prefix check below, read the cached text, which is
 * "Unknown" if the call failed.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace GpsCycleComputer.Utils
{
    public static class PlatformInfo
    {
        /// <summary>
        /// Null means not fetched yet; after the first GetOEMInfo call it holds the result,
        /// including "Unknown" on failure, so the native call is not repeated.
        /// </summary>
        private static string StoredOEMInfo = null;

        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", SetLastError = true)]
        internal static extern bool CESystemParametersInfo(SystemParametersInfoAction action, int size, byte[] buffer, SystemParametersInfoFlags winini);
        public enum SystemParametersInfoFlags : int
        {
            None = 0x0,
            UpdateIniFile = 1,
            SendChange = 2
        }
        /// <summary>
        /// Numeric action codes passed unchanged as the first argument of the native call.
        /// </summary>
        public enum SystemParametersInfoAction : int
        {
            GetMouse = 3,
            SetMouse = 4,
            SetDeskWallpaper = 20,
            SetDeskPattern = 21,
            SetWorkArea = 47,
            GetWorkArea = 48,
            GetShowSounds = 56,
            SetShowSounds = 57,
            GetWheelScrollLines = 0x68,
            SetWheelScrollLines = 0x69,
            GetFontSmoothingContrast = 0x200C,
            SetFontSmoothingContrast = 0x200D,
            GetScreenSaveTimeout = 0xE,
            SetScreenSaveTimeout = 0xF,
            SetBatteryIdleTimeout = 0xFB,
            GetBatteryIdleTimeout = 0xFC, 
            SetExternalIdleTimeout = 0xFD,
            GetExternalIdleTimeout = 0xFE,
            SetWakeupIdleTimeout = 0xFF,
            GetWakeupIdleTimeout = 0x100,
            GetPlatformType = 0x101,
            GetOemInfo = 0x102
        }


        public static string GetOEMInfo()
        {
            if (PlatformInfo.StoredOEMInfo != null)
            {
                return PlatformInfo.StoredOEMInfo;
            }
            string oemInfo = "";

            SystemParametersInfoAction action = SystemParametersInfoAction.GetOemInfo;
            // The string comes back as UTF-16 in a fixed 1024-byte buffer, so at most 512
            // characters.
            int buffSize = 1024;
            byte[] buff = new byte[buffSize];
            SystemParametersInfoFlags flags = SystemParametersInfoFlags.None;
            if (CESystemParametersInfo(action, buffSize, buff, flags))
            {
                MemoryStream ms = new MemoryStream(buff);
                StreamReader sr = new StreamReader(ms, Encoding.Unicode);
                StringBuilder sb = new StringBuilder();
                int i;
                // Reading stops at the first NUL character, so the zero-filled rest of the buffer
                // is left out.
                while (!sr.EndOfStream && (i = sr.Read()) > 0)
                {
                    char c = (char)i;
                    sb.Append(c);
                }
                oemInfo = sb.ToString();
            } 
            else
            {
                oemInfo = "Unknown";
            }
            PlatformInfo.StoredOEMInfo = oemInfo;
            return oemInfo;
        }

        public static bool IsSamsung()
        {
            string o = GetOEMInfo();
            // A plain prefix match on "GT-"; an "Unknown" result gives false.
            bool isSamsung = o.StartsWith("GT-");
            return isSamsung;
        }

    }
}
