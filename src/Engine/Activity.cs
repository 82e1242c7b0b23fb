/*
 * Builds an activity's laps and totals from a GPS source plus optional pause and lap sources.
 * Positions that have a lock and are not paused become track points. The first such point raises
 * Start and then Lap, so a lap is always open before points arrive. Pause and lap events are
 * ignored until then. All changes pass through Apply, which updates the state and raises
 * ActivityChange for listeners such as the file log.
 */
using System;
using System.Collections.Generic;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Turns the positions, pauses and laps it is given into Laps and overall Statistics. The
    /// first usable point starts the activity, with a Lap right after the Start. Every change goes
    /// through Apply, which the .lanratra loader also uses to replay a recorded file.
    /// </summary>
    public class Activity : GPSSourceObserver, IActivity
    {
        /// <summary>
        /// Divides a GPS speed in knots to get metres per second: 10 knots gives about 5.14 m/s.
        /// </summary>
        internal const double KnotsPerMetrePerSecond = 1.94384449244060475;
        private DateTime _startTime;
        private MinimalPointRecord _lastPointSeen;

        public Activity(IGPSSource source, IPauseSource pauseSource, ILapSource lapSource)
            : base(source)
        {
            // Either source may be null; the activity then gets no pause or lap changes except
            // through Apply.
            Laps = new List<Lap>();
            if (pauseSource != null)
                pauseSource.Pause += new PauseHandler(pauseSource_Pause);
            if (lapSource != null)
                lapSource.Lap += new LapHandler(lapSource_Lap);
        }

        /// <summary>
        /// An activity fed only through Apply, for replaying a recording.
        /// </summary>
        internal Activity()
            : this(new NoPositions(), null, null)
        {
        }

        /// <summary>
        /// Its events ignore subscribers, so an activity built on it never sees positions.
        /// </summary>
        private class NoPositions : IGPSSource
        {
            public event GpsPositionHandler PositionSeen { add { } remove { } }
            public event ResetHandler Reset { add { } remove { } }
        }

        public event ActivityChangeHandler ActivityChange;

        public List<Lap> Laps { get; private set; }

        public bool IsStarted { get; private set; }

        public DateTime GetStartTime()
        {
            return _startTime;
        }

        public Lap GetCurrentLap()
        {
            return Laps.Count == 0 ? null : Laps[Laps.Count - 1];
        }

        public MinimalPointRecord GetLastPointSeen()
        {
            return _lastPointSeen;
        }

        /// <summary>
        /// Summed over the laps; total time runs from the start to the last point.
        /// </summary>
        public GeneralStatistics Statistics
        {
            get
            {
                GeneralStatistics stats = new GeneralStatistics();
                foreach (Lap lap in Laps)
                    stats.Add(lap.Statistics);
                // Total time includes pauses. It runs from the start to the last point's machine
                // time and stays 0 before any point.
                if (_lastPointSeen != null)
                    stats.TotalTimeSeconds = (_lastPointSeen.MachineUTCTimestamp - _startTime).TotalSeconds;
                return stats;
            }
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            base.OnPositionSeen(newPosition);
            // Points are dropped while there is no lock, while paused, or without a valid last
            // position, so they appear in no lap.
            if (!LastPositionValid || !newPosition.HasLock || newPosition.IsPaused)
                return;

            GpsUtils.GpsPosition p = newPosition.Position;
            MinimalPointRecord record = new MinimalPointRecord();
            record.MachineUTCTimestamp = newPosition.MachineTimeUTC;
            record.Position = new Observation() { Lat = p.Latitude, Lng = p.Longitude };
            if (p.AvailableAltitudeValid)
                record.Elevation = new ElevationRecord() { ElevationM = p.AvailableAltitude };
            if (p.SpeedValid)
                record.Speed = new SpeedRecord() { SpeedMPerS = p.Speed / KnotsPerMetrePerSecond };

            // The first usable point starts the activity and opens the first lap at its own
            // timestamp.
            if (!IsStarted)
            {
                Apply(ActivityChangeType.Start, record.MachineUTCTimestamp, null);
                Apply(ActivityChangeType.Lap, record.MachineUTCTimestamp, null);
            }
            Apply(ActivityChangeType.TrackPoint, record.MachineUTCTimestamp, record);
        }

        void pauseSource_Pause(bool isPaused, DateTime machineUtcTimeOfChange)
        {
            if (IsStarted)
                Apply(isPaused ? ActivityChangeType.Pause : ActivityChangeType.Resume, machineUtcTimeOfChange, null);
        }

        void lapSource_Lap(DateTime machineUtcTimeOfChange)
        {
            if (IsStarted)
                Apply(ActivityChangeType.Lap, machineUtcTimeOfChange, null);
        }

        /// <summary>
        /// Records one change and tells the listeners; point is used for TrackPoint only.
        /// </summary>
        internal void Apply(ActivityChangeType type, DateTime machineUtcTimeOfChange, MinimalPointRecord point)
        {
            switch (type)
            {
                case ActivityChangeType.Start:
                    IsStarted = true;
                    _startTime = machineUtcTimeOfChange;
                    break;
                // Each lap, whether manual or from a source, opens a new lap; the previous one
                // ends implicitly.
                case ActivityChangeType.Lap:
                    Laps.Add(new Lap(machineUtcTimeOfChange));
                    break;
                case ActivityChangeType.Pause:
                    if (GetCurrentLap() != null)
                        GetCurrentLap().OnPause(machineUtcTimeOfChange);
                    break;
                // Resume changes no state here but still reaches the listeners. A point with no
                // open lap, as in a replayed file without a lap line, opens one first.
                case ActivityChangeType.TrackPoint:
                    if (GetCurrentLap() == null)
                        Laps.Add(new Lap(machineUtcTimeOfChange));
                    _lastPointSeen = point;
                    GetCurrentLap().Add(point);
                    break;
            }
            if (ActivityChange != null)
                ActivityChange(this, type, machineUtcTimeOfChange);
        }
    }
}
