using System;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Reopens the GPS when the lock is lost, or when no valid fix has come for a while.
    /// </summary>
    public class GPSSourceRestarter : GPSSourceObserver
    {
        private const double RestartAfterSeconds = 120;
        private readonly IGPSOpenClose _gps;
        private DateTime _lastValidOrRestart;
        private bool _lockLost;

        public GPSSourceRestarter(IGPSOpenClose gps, IGPSSource source, IGPSLockChange lockChange)
            : base(source)
        {
            _gps = gps;
            _lastValidOrRestart = DateTimeSource.UtcNow;
            lockChange.LockChange += new LockChange(lockChange_LockChange);
        }

        /// <summary>
        /// The loss is reported from inside the lock stage, so the reopen waits for the position
        /// that stage passes on once it is done.
        /// </summary>
        void lockChange_LockChange(bool hasLock)
        {
            _lockLost = !hasLock;
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);
            if (_lockLost)
            {
                Restart();
            }
            else if (LastPositionValid)
            {
                _lastValidOrRestart = newPosition.MachineTimeUTC;
            }
            else if ((newPosition.MachineTimeUTC - _lastValidOrRestart).TotalSeconds >= RestartAfterSeconds)
            {
                Restart();
            }
        }

        /// <summary>
        /// The reopen resets the pipeline, which drops the lock again; that second loss is ignored.
        /// </summary>
        private void Restart()
        {
            _lastValidOrRestart = DateTimeSource.UtcNow;
            _gps.Reopen();
            _lockLost = false;
        }
    }
}
