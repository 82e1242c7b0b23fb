/*
 * Holds mutable running totals for a stretch of activity: elevation gain and loss, top speed,
 * distance, total time and moving time. Two averages are derived from them on read. Add merges one
 * part's totals into this one, and Clone copies all seven stored values into a new instance.
 */
namespace GpsCycleComputer.Engine
{
    public class GeneralStatistics
    {
        /// <summary>
        /// Stays null until an elevation is recorded; Add treats null as meaning none is held yet.
        /// </summary>
        private double? _firstSeenElevationM;
        public double? FirstSeenElevationM
        {
            get { return _firstSeenElevationM; }
            set { _firstSeenElevationM = value; }
        }

        private double _elevationGainM;

        public double ElevationGainM
        {
            get { return _elevationGainM; }
            set { _elevationGainM = value; }
        }

        private double _elevationLossM;

        public double ElevationLossM
        {
            get { return _elevationLossM; }
            set { _elevationLossM = value; }
        }

        private double _maxSpeedMPerS;

        public double MaxSpeedMPerS
        {
            get { return _maxSpeedMPerS; }
            set { _maxSpeedMPerS = value; }
        }

        private double _totalDistanceM;

        public double TotalDistanceM
        {
            get { return _totalDistanceM; }
            set { _totalDistanceM = value; }
        }

        private double _totalTimeSeconds;

        public double TotalTimeSeconds
        {
            get { return _totalTimeSeconds; }
            set { _totalTimeSeconds = value; }
        }

        private double _totalMovingTimeSeconds;
        public double TotalMovingTimeSeconds
        {
            get { return _totalMovingTimeSeconds; }
            set { _totalMovingTimeSeconds = value; }

        }

        public double AverageSpeedMPerSecond
        {
            get
            {
                // Guards against division by zero, so an empty record reports 0. For example, 1000
                // m over 250 s gives 4 m/s.
                if (TotalTimeSeconds == 0)
                {
                    return 0;
                }
                return TotalDistanceM / TotalTimeSeconds;
            }
        }

        public double AverageSpeedMPerSecondExclStops
        {
            get
            {
                // Divides the same distance by moving time only: 1000 m with 200 s moving and 250
                // s in total gives 5 m/s here but 4 m/s from AverageSpeedMPerSecond.
                if (TotalMovingTimeSeconds == 0)
                {
                    return 0;
                }
                return TotalDistanceM / TotalMovingTimeSeconds;
            }
        }

        /// <summary>
        /// Adds a part's totals: the sums, the larger max speed, and the part's first elevation
        /// when none is held yet. Total time is left to the caller.
        /// </summary>
        public void Add(GeneralStatistics part)
        {
            ElevationGainM += part.ElevationGainM;
            ElevationLossM += part.ElevationLossM;
            MaxSpeedMPerS = System.Math.Max(MaxSpeedMPerS, part.MaxSpeedMPerS);
            TotalDistanceM += part.TotalDistanceM;
            TotalMovingTimeSeconds += part.TotalMovingTimeSeconds;
            // Only the first non-null elevation is taken, so adding parts in order keeps the
            // earliest known starting elevation.
            if (FirstSeenElevationM == null)
                FirstSeenElevationM = part.FirstSeenElevationM;
        }

        public GeneralStatistics Clone()
        {
            // TotalTimeSeconds is copied here even though Add leaves it untouched. All the fields
            // are value types, so the copy does not change with the source.
            return new GeneralStatistics()
            {
                ElevationGainM = this.ElevationGainM,
                ElevationLossM = this.ElevationLossM,
                FirstSeenElevationM = this.FirstSeenElevationM,
                MaxSpeedMPerS = this.MaxSpeedMPerS,
                TotalDistanceM = this.TotalDistanceM,
                TotalMovingTimeSeconds = this.TotalMovingTimeSeconds,
                TotalTimeSeconds = this.TotalTimeSeconds
            };
        }
    }
}
