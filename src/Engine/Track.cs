/*
 * Accumulates the statistics of one track as points are added in time order. Each Add compares the
 * new record with three anchors: the last point, the last point with a position and the last with
 * an elevation. A record missing a value therefore does not break the sums of the others. The
 * TrackStatistics object is created once and updated in place, so holders of Statistics see the
 * running totals.
 */
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// One pause-free stretch of a lap: sums distance, moving time, elevation gain and loss and
    /// max speed over consecutive points.
    /// </summary>
    public class Track
    {
        private MinimalPointRecord _lastPointSeen;
        private MinimalPointRecord _lastPointSeenWithPosition;
        private MinimalPointRecord _lastPointSeenWithElevation;

        public Track()
        {
            Statistics = new TrackStatistics();
        }

        public TrackStatistics Statistics { get; private set; }

        public void Add(MinimalPointRecord record)
        {
            TrackStatistics s = Statistics;
            if (_lastPointSeen != null)
            {
                // The first point adds no time; later points add the time since the previous
                // point, whether or not either point had a position.
                s.TotalMovingTimeSeconds += (record.MachineUTCTimestamp - _lastPointSeen.MachineUTCTimestamp).TotalSeconds;
            }
            // Total time is kept equal to moving time, since a track holds no pauses.
            s.TotalTimeSeconds = s.TotalMovingTimeSeconds;
            if (record.Position != null)
            {
                if (_lastPointSeenWithPosition != null)
                {
                    // Distance is measured from the last point that had a position, so points
                    // without one are bridged rather than counted as zero.
                    s.TotalDistanceM += DistanceCalcs.DistanceInMetres(_lastPointSeenWithPosition.Position.Lat,
                        _lastPointSeenWithPosition.Position.Lng, record.Position.Lat, record.Position.Lng);
                }
                _lastPointSeenWithPosition = record;
            }
            if (record.Elevation != null)
            {
                if (_lastPointSeenWithElevation == null)
                {
                    // The first elevation only sets the starting value and adds no gain or loss.
                    s.FirstSeenElevationM = record.Elevation.ElevationM;
                }
                else
                {
                    // Example: elevations 100, 103, 101 give a gain of 3 and a loss of 2; an
                    // unchanged elevation adds 0 to the loss.
                    double climb = record.Elevation.ElevationM - _lastPointSeenWithElevation.Elevation.ElevationM;
                    if (climb > 0)
                        s.ElevationGainM += climb;
                    else
                        s.ElevationLossM -= climb;
                }
                _lastPointSeenWithElevation = record;
            }
            // Only records that carry a speed can raise the maximum.
            if (record.Speed != null && record.Speed.SpeedMPerS > s.MaxSpeedMPerS)
            {
                s.MaxSpeedMPerS = record.Speed.SpeedMPerS;
            }
            _lastPointSeen = record;
        }

        public MinimalPointRecord GetLastPointSeen()
        {
            return _lastPointSeen;
        }

        public MinimalPointRecord GetLastPointSeenWithPosition()
        {
            return _lastPointSeenWithPosition;
        }
    }
}
