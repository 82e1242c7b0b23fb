using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GpsCycleComputer.Utils;
using GpsUtils;
using Microsoft.Win32;

namespace GpsCycleComputer.Engine
{
    public class GPSEngine : IGPSSource, IDisposable, IGPSOpenClose
    {
        Gps _gps;
        GpsPositionHandler _positionSeenHandlers;
        ResetHandler _resetHandlers;
        IGPSPowerRequirement GpsPowerLock;
        bool _powerLocked;

        public GPSEngine(ITickSource tickSource, bool useGcc, int gccComPort, int gccBaudRate)
        {
            GPSService.EnsureStarted();

            tickSource.Tick += new EventHandler(tickSource_Tick);

            _gps = new Gps();
            _gps.setOptions(useGcc, gccComPort, gccBaudRate);
        }

        void tickSource_Tick(object sender, EventArgs e)
        {
            DateTime now = DateTimeSource.UtcNow;
            GpsPosition p = ReadGpsPosition();
            if (p != null)
            {
                _timeLastRead = now;
            }
            
            PipelineTrace.Trace(this.GetType(),
                "new position " + (p == null ? "null" : p.ToString()));

            // A fix is delivered on every tick, even when the position is null, so listeners can
            // tell that a tick passed without a reading.
            TimestampedGPSPosition timestampedPos
                = new TimestampedGPSPosition(now, p);

            if (_positionSeenHandlers != null)
            {
                _positionSeenHandlers(timestampedPos);
            }
        }

        ~GPSEngine()
        {
            Dispose(false);
        }

        public int Open()
        {
            if (_gps.Opened)
            {
                // Returns without locking power again, so the saved registry value is never
                // overwritten by the 0 this class itself wrote.
                return 1;
            }

            // The power lock is taken before the port opens and stays held even if the open fails,
            // until Close releases it; a retry keeps the lock it holds.
            if (!_powerLocked)
            {
                LockPowerState();
                _powerLocked = true;
            }

            int rc = _gps.Open();

            return rc;
        }

        public void Close()
        {
            // Note that by checking the Opened status, this method can
            // be called again after the program has exited, because it
            // will not touch the port when it is already closed.
            if (_gps.Opened)
            {
                _gps.Close();
            }

            // Runs even when the port is already closed, writing back whatever value was last
            // saved.
            UnlockPowerState();
        }

        public void Reopen()
        {
            // Bring the port down.
            if (_gps.Opened)
            {
                _gps.Close();
            }

            // Reopen leaves the power state alone and relies on the lock taken by Open.
            _gps.Open();

            // Also notify any subscribers.
            if (_resetHandlers != null)
            {
                _resetHandlers();
            }
        }


        public event GpsPositionHandler PositionSeen
        {
            // Synchronized accessors lock on this instance.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { _positionSeenHandlers += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { _positionSeenHandlers -= value; }
        }

        public event ResetHandler Reset
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { _resetHandlers += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { _resetHandlers -= value; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Close runs only on explicit Dispose, not from the finalizer.
            if (isDisposing)
            {
                Close();
            }
        }

        #region Private utility methods.

        [DllImport("coredll.dll", EntryPoint = "SystemIdleTimerReset")]
        static extern void SystemIdleTimerReset();
        [DllImport("coredll.dll", EntryPoint = "PowerPolicyNotify")]
        static extern void PowerPolicyNotify(
            UInt32 powermode,
            UInt32 flags);

        GpsPosition ReadGpsPosition()
        {
            if (!_gps.Opened)
            {
                return null;
            }

            // Resetting the idle timers on each read keeps the device awake for as long as the
            // port is open.
            SystemIdleTimerReset();

            try {
                // A failure here is swallowed so that a tick handler never throws.
                ShellIdleResetTimer.ResetTimer();
            } catch {
                // We don't want to crash.
            }

            return _gps.GetPosition();
        }

        /// <summary>
        /// 4 is written back on close when no earlier setting was found.
        /// </summary>
        int _saveGpdUnattendedValue = 4;

        private void LockPowerState()
        {
            try
            {
                // First, switch to unattended mode.
                PowerPolicyNotify(
                    3, // unattended mode.
                    1 // enter.
                    );

                // Then, prevent the Unattended setting from turning off the power.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    "System\\CurrentControlSet\\Control\\Power\\State\\Unattended", true))
                {
                    // Get the previous setting, if defined, to be able to restore it on close.
                    object oldValue = key.GetValue("gpd0:");
                    if (oldValue != null)
                    {
                        // Assumes a DWORD value. Any other type throws, the exception is caught
                        // below, and 0 is not written.
                        _saveGpdUnattendedValue = (int)oldValue;
                    }
                    else
                    {
                        // Nothing stored so far, use normal default.
                        _saveGpdUnattendedValue = 4;
                    }

                    key.SetValue("gpd0:", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                GpsUtils.Utils.log.Error(" DoStart - keep tool running if power turned off ", e);
                // Ignore - better to function normally than crash.
            }

            // Kept in a separate try so the power requirement is still created when the registry
            // step fails.
            try
            {
                GpsPowerLock = GPSPowerRequirementLockCreator.Create();
            }
            catch (Exception e) {
                GpsUtils.Utils.log.Error(" DoStart - part 2 of keep tool running if power turned off ", e);
            }
        }

        private void UnlockPowerState()
        {
            try
            {
                // First, leave unattended mode.
                PowerPolicyNotify(
                    3, // unattended mode.
                    0 // leave.
                    );

                // Then, restore the Unattended setting to turn off the power after selected timeout.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    "System\\CurrentControlSet\\Control\\Power\\State\\Unattended", true))
                {
                    key.SetValue("gpd0:", _saveGpdUnattendedValue, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch (Exception e) {
                GpsUtils.Utils.log.Error(" buttonStop_Click -keep tool running if power turned off ", e);
            }
            
            try {
                if (GpsPowerLock != null) GpsPowerLock.Dispose();
            }
            catch (Exception e) {
                GpsUtils.Utils.log.Error(" buttonStop_Click - part 2 of keep tool running if power turned off ", e);
            }
            // Cleared so that a second Close does not dispose the same lock again.
            GpsPowerLock = null;
            _powerLocked = false;
        }
        #endregion

        DateTime _timeLastRead = DateTime.MinValue;
    }
}
