using System;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Thins the fix stream by time: a position is passed on only when at least the minimum
    /// interval has passed since the last one passed on. Resets pass straight through.
    /// </summary>
    public class GPSSourceTimedDecimator : GPSSourceObserver, IGPSSource
    {
        private const double DefaultMinimumIntervalSeconds = 0.9;
        private DateTime _lastPassedOn = DateTime.MinValue;

        public double MinimumIntervalSeconds { get; set; }

        public GPSSourceTimedDecimator(IGPSSource source)
            : base(source)
        {
            MinimumIntervalSeconds = DefaultMinimumIntervalSeconds;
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
