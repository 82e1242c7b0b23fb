using System;
using GpsCycleComputer.Utils;
using GpsUtils;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Listens to a gps source and emits auto laps.
    /// 
    /// This is a bit delicate because both the laps source (of this and the following positions) and the 
    /// position source are consumed by other observers to the IActivity object.  So -- we can't just stick 
    /// 'laps' on the end because the intervening observers will miss the laps.  
    /// 
    /// What we have to do is tell the activity to 'lap', and ensure that it is only \after\ the prior position 
    /// has been reported.
    /// 
    /// Not optimal, but good for the majority of users.
    /// </summary>
    class AutoLapDetector : GPSSourceObserver, IGPSSource, ILapSource
    {
        private const double DefaultAutoLapDistanceM = 1000;
        public IActivity _activity;
        private LapHandler LapObserved;

        public double AutoLapDistanceM { get; set; }

        public AutoLapDetector(IGPSSource source)
            : base(source)
        {
            this.AutoLapDistanceM = DefaultAutoLapDistanceM;
            _activity = null;
        }

        /// <summary>
        /// Must be called before a locked, unpaused position arrives, because the lap loop reads
        /// the activity without a null check.
        /// </summary>
        public void SetActivity(IActivity activity)
        {
            _activity = activity;
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);

            PipelineTrace.Trace(this.GetType(), "new position " + (newPosition == null ? "null" : newPosition.MachineTimeUTC.ToString()));

            // emit positions first
            if (AutoLapDistanceM > 0 && LastPositionValid && LastSeenPosition.HasLock
                && !(LastSeenPosition.IsPaused))
            {
                // Caps the work at three laps per incoming position. Each pass emits one lap and
                // re-reads the current lap. The loop stops as soon as the lap is still short of
                // the lap distance, so a single long jump cannot loop without end.
                for (int maxLoops = 0; maxLoops < 3; maxLoops++)
                {
                    // automatic laps
                    Lap lapCurrent = _activity.GetCurrentLap();
                    if (lapCurrent == null)
                        break;

                    Track curTrack = lapCurrent.GetCurrentTrack();
                    if (curTrack == null)
                        break;

                    MinimalPointRecord pos1 = curTrack.GetLastPointSeenWithPosition();
                    if (pos1 == null)
                        break;

                    double distanceToLastP = DistanceCalcs.DistanceInMetres(pos1.Position.Lat, pos1.Position.Lng,
                        this.LastSeenPosition.Position.Latitude, this.LastSeenPosition.Position.Longitude);

                    // Two identical points would make the ratio below a division by zero.
                    if (distanceToLastP == 0)
                        break;

                    // Example: with 1000 m laps and 950 m in the current lap, 50 m remain. A 200 m
                    // step from pos1 therefore crosses the boundary.
                    double distanceUntilNewLap = AutoLapDistanceM - lapCurrent.Statistics.TotalDistanceM;
                    if (distanceUntilNewLap > distanceToLastP) // nothing to emit
                        break;

                    // Fraction of the step at which the lap ends. For example, 50 / 200 = 0.25, so
                    // the pseudo position lies a quarter of the way from pos1 to the new fix.
                    double ratio = distanceUntilNewLap / distanceToLastP;

                    // we need a pseudo position.
                    TimestampedGPSPosition pseudoPosition = CreatePseudoPosition(pos1, LastSeenPosition, ratio);
                    if(PositionSeen != null) {
                        // The pseudo position goes out before the lap, so every observer records
                        // the track up to the exact lap point in the old lap.
                        PositionSeen.Invoke(pseudoPosition);
                    }

                    PipelineTrace.Trace(this.GetType(), "new lap");
                    if (LapObserved != null)
                    {
                        LapObserved.Invoke(pseudoPosition.MachineTimeUTC);
                    }

                    // send again to ensure normal position updates occur after lap happens.. so meters can stop
                    if (PositionSeen != null)
                    {
                        PositionSeen.Invoke(pseudoPosition);
                    }
                }
            }

            if (PositionSeen != null)
            {
                // The real fix is passed on only after any laps, so it lands in the new lap.
                PositionSeen.Invoke(newPosition);
            }

            
        }


        private static TimestampedGPSPosition CreatePseudoPosition(MinimalPointRecord pos1, TimestampedGPSPosition pos2, double ratio)
        {
            // Time is interpolated with the same ratio. For example, 10 s between the points and a
            // ratio of 0.25 gives pos1's time plus 2.5 s.
            DateTime newMachineTimeStamp = pos1.MachineUTCTimestamp.AddSeconds((pos2.MachineTimeUTC - pos1.MachineUTCTimestamp).TotalSeconds * ratio);


            // Latitude and longitude are interpolated linearly in degrees, which is close enough
            // over the short gap between two fixes.
            double newLat = pos1.Position.Lat + ((pos2.Position.Latitude - pos1.Position.Lat) * ratio);
            double newLng = pos1.Position.Lng + ((pos2.Position.Longitude - pos1.Position.Lng) * ratio);

            double? newEllipsoidAltitude = null;

            // Altitude is interpolated only when both ends have one. Otherwise the result is
            // marked as having no ellipsoid altitude rather than inheriting pos2's value.
            if (pos1.Elevation != null && pos2.Position.AvailableAltitudeValid)
            {
                newEllipsoidAltitude = pos1.Elevation.ElevationM + ((pos2.Position.AvailableAltitude - pos1.Elevation.ElevationM) * ratio);
            }

            // now amalgamate
            GpsPosition clonedPos = pos2.Position.ShallowClone();
            // Only position and altitude are replaced; every other field of the fix comes from
            // pos2.
            clonedPos.dblLatitude = newLat;
            clonedPos.dblLongitude = newLng;
            clonedPos.dwValidFields |= GpsPosition.GPS_VALID_LATITUDE | GpsPosition.GPS_VALID_LONGITUDE;

            if (newEllipsoidAltitude != null)
            {
                clonedPos.flAltitudeWRTEllipsoid = (float)newEllipsoidAltitude;
                clonedPos.EllipsoidAltitudeValid = true;
            }
            else
            {
                clonedPos.EllipsoidAltitudeValid = false;
            }

            TimestampedGPSPosition newPos = new TimestampedGPSPosition(newMachineTimeStamp, clonedPos);
            // The lap loop runs only when the last position had lock, so the point between it and
            // the prior record is treated as locked.
            newPos.HasLock = true;
            newPos.IsPaused = pos2.IsPaused; // DO NOT CHANGE THIS ELSE IT SCREWS OTHER THINGS UP (updateavghr)
            return newPos;
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            if (Reset != null)
            {
                Reset.Invoke();
            }
        }

        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;

        /// <summary>
        /// Backed by LapObserved. Add and remove are synchronized on the instance, so concurrent
        /// subscribers do not lose each other.
        /// </summary>
        public event LapHandler Lap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
            add
            {
                LapObserved  += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
            remove
            {
                LapObserved -= value;
            }

        }
    }
}
