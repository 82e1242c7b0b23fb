/*
 * Switches the device's vibration through the coredll NLedSetDevice call, driving it as LED 1. It
 * also offers a short pulse that runs on a thread-pool thread so the caller does not wait.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GpsCycleComputer.Utils
{
    internal static class Vibrator
    {
        /// <summary>
        /// Drives LED number 1 on or off through the settings-info id (2). OffOnBlink is 1 for on
        /// and 0 for off. The other fields stay zero.
        /// </summary>
        public static void SetVibrate (bool state)
        {
            NLED_SETTINGS_INFO NledSettingsInfo = new NLED_SETTINGS_INFO();
            NledSettingsInfo.LedNum = 1;
            NledSettingsInfo.OffOnBlink = state ? 1 : 0;
            NLedSetDevice(2, ref NledSettingsInfo);
        }

        internal static void DoShortVibrate()
        {
            // Returns at once, and the on, 50 ms, off sequence then runs on a pool thread.
            ThreadPool.QueueUserWorkItem(DoShortVibrateFunction);
        }
        private static void DoShortVibrateFunction(Object ignored)
        {
            SetVibrate(true);
            Thread.Sleep(50);
            SetVibrate(false);
        }

        /// <summary>
        /// The struct is passed by reference, and its seven Int32 fields keep their declaration
        /// order in memory.
        /// </summary>
        [DllImport("Coredll")]
        private static extern bool NLedSetDevice(int deviceId, ref NLED_SETTINGS_INFO info);

        // http://msdn.microsoft.com/en-us/library/ms919071.aspx
        struct NLED_SETTINGS_INFO
        {
            public Int32 LedNum;
            public Int32 OffOnBlink;
            public Int32 TotalCycleTime;
            public Int32 OnTime;
            public Int32 OffTime;
            public Int32 MetaCycleOn;
            public Int32 MetaCycleOff;
        };
    }
}
