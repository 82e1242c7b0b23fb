using System;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Thins the fix stream by time: a position is passed on only when at least the minimum
    /// interval has passed since the last one passed on. Resets pass straight through.
    /// </summary>
    public class GPSSourceTimedDecimator : GPSSourceObserver, IGPSSource
    {
        /// <summary>
        /// A little under the one-second tick, so a tick that comes slightly early still passes.
        /// </summary>
        private const double MinimumIntervalSeconds = 0.9;
        private DateTime _lastPassedOn = DateTime.MinValue;

        public GPSSourceTimedDecimator(IGPSSource source)
            : base(source)
        {
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);
            if ((newPosition.MachineTimeUTC - _lastPassedOn).TotalSeconds < MinimumIntervalSeconds)
            {
                return;
            }
            _lastPassedOn = newPosition.MachineTimeUTC;
            if (PositionSeen != null)
            {
                PositionSeen(newPosition);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            _lastPassedOn = DateTime.MinValue;
            if (Reset != null)
            {
                Reset();
            }
        }

        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;
    }
}
