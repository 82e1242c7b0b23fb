namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Pauses once the speed has stayed below the auto-pause speed for the given number of valid
    /// points, and resumes on the first valid point at or above it. A negative speed or a
    /// sensitivity of 0 points turns auto-pause off.
    /// </summary>
    public class AutoPauseDetector : GPSSourceObserver, IGPSSource, IPauseSource
    {
        private readonly double _autoPauseSpeedKnots;
        private readonly int _sensitivity;
        private int _numSlowPointsSeen;
        private bool _isPaused;

        public AutoPauseDetector(IGPSSource source, double autoPauseSpeedKnots, int sensitivity)
            : base(source)
        {
            _autoPauseSpeedKnots = autoPauseSpeedKnots;
            _sensitivity = sensitivity;
        }

        private bool Enabled
        {
            get { return _autoPauseSpeedKnots >= 0 && _sensitivity > 0; }
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);
            // The pause state is settled before the position goes on, so downstream stages see
            // the position with the state it caused.
            if (Enabled && LastPositionValid && newPosition.Position.SpeedValid)
            {
                if (newPosition.Position.Speed < _autoPauseSpeedKnots)
                {
                    _numSlowPointsSeen++;
                    if (_numSlowPointsSeen >= _sensitivity)
                    {
                        SetPaused(true, newPosition);
                    }
                }
                else
                {
                    _numSlowPointsSeen = 0;
                    SetPaused(false, newPosition);
                }
            }
            if (PositionSeen != null)
            {
                PositionSeen(newPosition);
            }
        }

        private void SetPaused(bool value, TimestampedGPSPosition at)
        {
            if (_isPaused == value)
            {
                return;
            }
            _isPaused = value;
            if (Pause != null)
            {
                Pause(_isPaused, at.MachineTimeUTC);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            _numSlowPointsSeen = 0;
            if (Reset != null)
            {
                Reset();
            }
        }

        public bool IsPaused
        {
            get { return _isPaused; }
        }

        public event PauseHandler Pause;

        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;
    }
}
