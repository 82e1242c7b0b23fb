/*
 * Passes each position from the wrapped source on to its own observers, stamped with a lock flag
 * that flips only after a run of consecutive positions disagrees with the current lock state. The
 * base observer sees each position first; after that, LastPositionValid is compared with HasLock.
 * A flip raises LockChange. A reset clears the run, drops the lock and is forwarded to Reset
 * observers.
 */
namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Decides when the GPS source is considered to have a lock.
    /// </summary>
    public class GPSSourceWithLock : GPSSourceObserver, IGPSSource, IGPSLockChange, IGPSLock
    {
        /// <summary>
        /// With the default of 2, two disagreeing positions in a row are needed before the lock
        /// state changes.
        /// </summary>
        private const int DefaultNumberOfValidPositionsRequiredForLock = 2;
        private readonly int _numberOfConsecutiveRequiredForLockChange;

        private int _numberOfConsecutiveSeen;

        private bool _hasLock;
        public bool HasLock
        {
            get { return _hasLock; }
            private set
            {
                // Returning early on an unchanged value means LockChange fires only on a real
                // transition, never on a repeat of the same state.
                if (value == _hasLock)
                {
                    return;
                }
                _hasLock = value;

                if (LockChange != null)
                {
                    LockChange.Invoke(_hasLock);
                }
            }
        }

        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;

        public event LockChange LockChange;

        public GPSSourceWithLock(IGPSSource source) :
            this(source, DefaultNumberOfValidPositionsRequiredForLock)
        {
        }

        public GPSSourceWithLock(IGPSSource source, int numberOfValidPositionsRequiredForLock) :
            base(source)
        {
            _hasLock = false;
            _numberOfConsecutiveRequiredForLockChange = numberOfValidPositionsRequiredForLock;
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);

            // Only positions that disagree with the current lock extend the run, and any agreeing
            // position zeroes it. With 2 required and no lock, valid, valid gives counts 1, 2 and
            // the lock is gained; valid, invalid, valid gives 1, 0, 1 and there is no lock.
            if (LastPositionValid != HasLock)
            {
                _numberOfConsecutiveSeen++;
            }
            else
            {
                _numberOfConsecutiveSeen = 0;
            }

            if (_numberOfConsecutiveSeen >= _numberOfConsecutiveRequiredForLockChange)
            {
                // The count is zeroed before the flip, so the next change needs a fresh run
                // measured against the new state.
                _numberOfConsecutiveSeen = 0;
                HasLock = LastPositionValid;
            }

            // The lock state is written onto the position before the PositionSeen observers run.
            newPosition.HasLock = HasLock;
            if (PositionSeen != null)
            {
                PositionSeen.Invoke(LastSeenPosition);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            _numberOfConsecutiveSeen = 0;
            // Dropping the lock through the property raises LockChange(false) if a lock was held.
            HasLock = false;

            if (Reset != null)
            {
                Reset.Invoke();
            }
        }
    }
}
