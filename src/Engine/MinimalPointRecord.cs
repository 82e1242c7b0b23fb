using System;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// One recorded point: when it was seen, and the position, elevation and speed it had; each of
    /// the three is null when the fix did not hold it.
    /// </summary>
    public class MinimalPointRecord
    {
        public DateTime MachineUTCTimestamp;
        public Observation Position;
        public ElevationRecord Elevation;
        public SpeedRecord Speed;
    }

    public class ElevationRecord
    {
        public double ElevationM;
    }

    public class SpeedRecord
    {
        public double SpeedMPerS;
    }

    public class TrackStatistics : GeneralStatistics
    {
    }
}
