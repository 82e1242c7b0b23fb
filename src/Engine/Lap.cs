/*
 * Records one lap as a list of tracks, starting a new track for the first point after a pause, and
 * keeps the lap statistics current. Every added point goes to the current track and triggers a
 * full recompute of Statistics from all tracks. Total time runs from the lap start to the newest
 * point. While the lap is not paused, LatestStatistics also adds the time elapsed since that
 * point. Until the first point arrives, the lap counts as paused.
 */
using System;
using System.Collections.Generic;

namespace GpsCycleComputer.Engine
{
    public class Lap
    {
        private const double DefaultMinimumSpeedKnots = 1.0;

        /// <summary>
        /// Timestamp of the newest added point, or the start time before any point; it is the end
        /// of TotalTimeSeconds.
        /// </summary>
        private DateTime LastSeenDateTime;
        /// <summary>
        /// Track that receives new points. It is null while paused, which makes the next point open
        /// a new track.
        /// </summary>
        private Track _currentTrack;

        #region ctor
        public Lap(DateTime startTimeUtc)
        {
            this.Tracks = new List<Track>();
            this._currentTrack = null;
            this.MinimumSpeedKnots = DefaultMinimumSpeedKnots;
            this.FirstSeenDateTime = startTimeUtc;
            this.LastSeenDateTime = startTimeUtc;
            // Computed once here so Statistics is not null before the first point; its total time
            // is zero.
            UpdateStatistics();
        }
        #endregion
        #region accessors
        /// <summary>
        /// Returns the last track in Tracks even when paused, while _currentTrack is null then.
        /// Returns null only when no point has been added.
        /// </summary>
        public Track GetCurrentTrack()
        {
            Track result = null;
            int tracks = this.Tracks.Count;
            if (tracks > 0)
            {
                result = this.Tracks[tracks - 1];
            }
            return result;
        }
        #endregion
        #region pauses
        /// <summary>
        /// Ends the current track without adding anything; the time parameter is not used here.
        /// </summary>
        public void OnPause(DateTime machineUtcTimeOfChange)
        {
            this._currentTrack = null;
        }

        private bool IsPaused
        {
            get
            {
                return (null == this._currentTrack);
            }
        }
        #endregion
        #region public accessors
        public GeneralStatistics LatestStatistics
        {
            get
            {
                // Works on a clone so the extra elapsed time is never stored in Statistics.
                GeneralStatistics statistics = this.Statistics.Clone();
                // now let's update the time stats
                if (!IsPaused)
                {
                    // we're still on-track
                    MinimalPointRecord t1 = GetLastPointSeen();
                    if (null == t1)
                    {
                        // no points yet
                        return statistics;
                    }
                    // Time since the last point counts as both moving and total time: a last point
                    // 5 seconds ago adds 5 to each.
                    DateTime machineTimeNowUtc = DateTimeSource.UtcNow;
                    double differenceTotalSeconds = (machineTimeNowUtc - t1.MachineUTCTimestamp).TotalSeconds;

                    statistics.TotalMovingTimeSeconds += differenceTotalSeconds;
                    statistics.TotalTimeSeconds += differenceTotalSeconds;
                }

                return statistics;
            }
        }
        #endregion
        #region getters and setters

        private double _minimumSpeedKnots;

        public double MinimumSpeedKnots
        {
            get { return _minimumSpeedKnots; }
            set { _minimumSpeedKnots = value; }
        }

        private GeneralStatistics _statistics;

        public GeneralStatistics Statistics
        {
            get { return _statistics; }
            private set { _statistics = value; }
        }

        private DateTime _firstSeenDateTime;

        public DateTime FirstSeenDateTime
        {
            get { return _firstSeenDateTime; }
            private set { _firstSeenDateTime = value; }
        }

        private List<Track> _tracks;

        public List<Track> Tracks
        {
            get { return _tracks; }
            private set { _tracks = value; }
        }
        #endregion
        #region summaries
        public void Add(MinimalPointRecord record)
        {
            AddAndUpdateStatistics(record);
        }

        private void AddAndUpdateStatistics(MinimalPointRecord record)
        {
            if (null == record)
            {
                return;
            }
            // On the lap's first point, or the first after OnPause, a new track is opened and
            // appended, so it becomes the last entry of Tracks.
            if (null == this._currentTrack)
            {
                this._currentTrack = new Track();
                this.Tracks.Add(_currentTrack);
            }

            this.LastSeenDateTime = record.MachineUTCTimestamp;
            _currentTrack.Add(record);
            this.UpdateStatistics();
        }

        /// <summary>
        /// Rebuilds from scratch instead of adding only the new point's effect, so each call makes
        /// one pass over all tracks.
        /// </summary>
        private void UpdateStatistics()
        {
            GeneralStatistics statsNew = new GeneralStatistics();
            foreach (Track t in this.Tracks)
            {
                statsNew.Add(t.Statistics);
            }
            // Overwrites whatever total time the tracks summed, so paused gaps between tracks
            // count toward the lap's total time.
            statsNew.TotalTimeSeconds = (this.LastSeenDateTime - this.FirstSeenDateTime).TotalSeconds;

            this.Statistics = statsNew;
        }

        /// <summary>
        /// Looks only at the last track, where new points are added; returns null when no track
        /// exists.
        /// </summary>
        public MinimalPointRecord GetLastPointSeen()
        {
            int lastIndex = this.Tracks.Count - 1;

            if (lastIndex < 0)
            {
                return null;
            }

            return this.Tracks[lastIndex].GetLastPointSeen();
        }

        #endregion
    }
}
