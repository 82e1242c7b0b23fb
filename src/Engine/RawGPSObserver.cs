/*
 * Keeps the latest position reported by a GPS source and passes its position and reset
 * notifications on to subscribers of its own events. Each position notification that reaches
 * OnPositionSeen stamps the time of receipt. Only when LastPositionValid holds does it also copy
 * the position and its machine time into the lat/lng properties. It then raises PositionSeen.
 * OnResetSeen forwards resets to Reset. Subscriptions to both events are added and removed under
 * the instance lock.
 */
using System.Runtime.CompilerServices;
using GpsUtils;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Receives the same timestamped position object that reached the observer, after the
    /// observer's own properties have been updated.
    /// </summary>
    public delegate void GpsPositionHandler(TimestampedGPSPosition position);

    /// <summary>
    /// An observer of the GPS Source that provides access to the latest position the GPS source is seeing.
    /// </summary>
    public class RawGPSObserver : GPSSourceObserver, IRawGPSObservation, IGPSSource
    {
        #region Fields (5)

        private GpsPositionHandler positionSeen;
        private ResetHandler reset;
        private System.DateTime _lastPositionSeenAt;
        private GpsUtils.GpsPosition _positionWithLatLng;
        private System.DateTime _lastPositionWithLatLngSeenAt;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Constructs a new observer of the given GPS Source.
        /// 
        /// The constructor will register this observer with the source, 
        /// so it will begin receiving notifications as soon as it has been created.
        /// </summary>
        /// <param name="source"></param>
        public RawGPSObserver(IGPSSource source)
            : base(source)
        {
            // DateTime.MinValue means no position has been seen yet, so callers can test for it
            // before trusting the matching position.
            LastPositionSeenAt = System.DateTime.MinValue;
            LastPositionWithLatLngSeenAt = System.DateTime.MinValue;
        }

        #endregion Constructors

        #region Properties (4)

        public System.DateTime LastPositionSeenAt
        {
            get { return _lastPositionSeenAt; }
            private set { _lastPositionSeenAt = value; }
        }

        public GpsUtils.GpsPosition Position
        {
            // Returns null until a position has been seen.
            get { return LastSeenPosition == null ? null : LastSeenPosition.Position; }
        }

        /// <summary>
        /// Holds the last valid fix and is not cleared by later invalid ones, so it can be older
        /// than Position.
        /// </summary>
        public GpsUtils.GpsPosition PositionWithLatLng
        {
            get { return _positionWithLatLng; }
            private set { _positionWithLatLng = value; }
        }

        public System.DateTime LastPositionWithLatLngSeenAt
        {
            get { return _lastPositionWithLatLngSeenAt; }
            private set { _lastPositionWithLatLngSeenAt = value; }
        }

        #endregion Properties

        #region Delegates and Events (2)

        public event GpsPositionHandler PositionSeen
        {
            // Synchronized locks on this instance, so adding and removing handlers from different
            // threads cannot lose a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                positionSeen += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                positionSeen -= value;
            }
        }

        public event ResetHandler Reset
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                reset += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                reset -= value;
            }
        }

        #endregion Delegates and Events

        #region Methods (2)

        // Protected Methods (2) 

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);
            // This time is taken when the notification arrives and is set even when the position
            // is invalid. LastPositionWithLatLngSeenAt instead uses the position's own machine
            // time.
            LastPositionSeenAt = DateTimeSource.UtcNow;
            if (LastPositionValid)
            {
                PositionWithLatLng = LastSeenPosition.Position;
                LastPositionWithLatLngSeenAt = LastSeenPosition.MachineTimeUTC;
            }

            // Handlers run after all properties are updated, so a handler that reads them sees the
            // new values. The null check skips the call when nobody has subscribed.
            if (positionSeen != null)
            {
                positionSeen(newPosition);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();

            if (reset != null)
            {
                reset();
            }
        }

        #endregion Methods
    }
}
