/*
 * Watches the device battery on a timer and reports each reading through BatteryLevel. The
 * constructor reads the level once, so BatteryPercentLevel holds a value before the first tick.
 * When a reading falls under the threshold, the timer stops and LowLevelShutdown is raised, so it
 * fires only once per controller.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Polls the battery through the device API and raises LowLevelShutdown, once, when the level
    /// falls below the threshold. A threshold of 0 or less turns the shutdown off.
    /// </summary>
    public class BatteryLevelShutdownController : IBatteryMonitor, IBatteryLevelShutdownController
    {
        private readonly int _stopIfLessThanPercent;
        private readonly Timer _timer;
        private int _batteryPercentLevel;

        public BatteryLevelShutdownController(int stopIfLessThanPercent, int pollIntervalMs)
        {
            _stopIfLessThanPercent = stopIfLessThanPercent;
            // Read at construction so the level is known before the first poll interval passes.
            _batteryPercentLevel = ReadBatteryPercent();
            _timer = new Timer();
            _timer.Interval = pollIntervalMs;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Enabled = true;
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            _batteryPercentLevel = ReadBatteryPercent();
            if (BatteryLevel != null)
            {
                BatteryLevel(_batteryPercentLevel);
            }
            // With a threshold of 10, a reading of 9 stops polling and raises the shutdown; a
            // reading of 10 does not.
            if (_stopIfLessThanPercent > 0 && _batteryPercentLevel < _stopIfLessThanPercent)
            {
                _timer.Enabled = false;
                if (LowLevelShutdown != null)
                {
                    LowLevelShutdown();
                }
            }
        }

        public int BatteryPercentLevel
        {
            get { return _batteryPercentLevel; }
        }

        public event BatteryLevelHandler BatteryLevel;

        public event LowLevelShutdownHandler LowLevelShutdown;

        /// <summary>
        /// The field order and sizes must match the native structure that GetSystemPowerStatusEx
        /// fills.
        /// </summary>
        private struct SYSTEM_POWER_STATUS_EX
        {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
        }

        [DllImport("coredll.dll")]
        private static extern bool GetSystemPowerStatusEx(ref SYSTEM_POWER_STATUS_EX status, bool update);

        /// <summary>
        /// 255 is the platform's "unknown" level; it is reported as full so it never stops the GPS.
        /// </summary>
        private static int ReadBatteryPercent()
        {
            SYSTEM_POWER_STATUS_EX status = new SYSTEM_POWER_STATUS_EX();
            // A failed call is also reported as 100, so a read error never triggers the shutdown.
            if (!GetSystemPowerStatusEx(ref status, true) || status.BatteryLifePercent > 100)
            {
                return 100;
            }
            return status.BatteryLifePercent;
        }
    }
}
