/*
 * Drives the recording engine with positions pushed through FakeSource.Emit and checks what
 * reaches the end of each chain: an Activity's change events and statistics, the manual pause and
 * lap controllers, the auto-pause, lock, restart, smoothing and decimation stages, the battery
 * shutdown controller, and the round trip from FileLog through the .lanratra and GPX loaders. Each
 * stage takes the one before it in its constructor, so one Emit runs through the whole chain and a
 * test can assert right after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Utils;
using GpsUtils;
using Microsoft.Win32;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class EngineTests : TestBase
    {
        private static readonly DateTime T0 = new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc);

        // 0.001 degrees of latitude is about 111 m.
        private const double Step = 0.001;

        [Fact]
        public void ActivityStartsOnFirstLockedPointWithALapAndSumsDistanceTimeAndClimb()
        {
            FakeSource source = new FakeSource();
            Activity activity = new Activity(source, null, null);
            List<ActivityChangeType> changes = new List<ActivityChangeType>();
            activity.ActivityChange += delegate(IActivity a, ActivityChangeType type, DateTime t) { changes.Add(type); };

            source.Emit(T0, Fix(51, 0, 10, 100), false);           // no lock yet: not recorded
            source.Emit(T0.AddSeconds(10), Fix(51, 0, 10, 100), true);
            source.Emit(T0.AddSeconds(20), Fix(51 + Step, 0, 10, 110), true);
            source.Emit(T0.AddSeconds(30), Fix(51 + 2 * Step, 0, 10, 105), true);

            // Start and Lap come with the first locked point, ahead of its own TrackPoint, and the
            // two later points add one TrackPoint each, five events in all.
            Assert.Equal(new List<ActivityChangeType> { ActivityChangeType.Start, ActivityChangeType.Lap, ActivityChangeType.TrackPoint,
                ActivityChangeType.TrackPoint, ActivityChangeType.TrackPoint }, changes);
            // The start is the first locked point's time, 10 s after the unlocked one at T0.
            Assert.Equal(T0.AddSeconds(10), activity.GetStartTime());
            GeneralStatistics s = activity.Statistics;
            // Two steps of 0.001 degrees of latitude, about 111.2 m each, make about 222.4 m.
            Assert.InRange(s.TotalDistanceM, 220, 225);
            // Moving and total time both run from T0+10 to T0+30, 20 s, as nothing paused.
            Assert.Equal(20, s.TotalMovingTimeSeconds, 3);
            Assert.Equal(20, s.TotalTimeSeconds, 3);
            // Elevations 100, 110 and 105 give one climb of 10 m and one drop of 5 m.
            Assert.Equal(10, s.ElevationGainM, 3);
            Assert.Equal(5, s.ElevationLossM, 3);
            Assert.Equal(100, s.FirstSeenElevationM.Value, 3);
            // The speed given to Fix is read as knots: 10 knots is 10 / 1.94384449, about 5.14
            // m/s.
            Assert.Equal(10 / 1.94384449, s.MaxSpeedMPerS, 3);
        }

        [Fact]
        public void PausedTimeIsNotMovingTimeAndLapsSplitTheStatistics()
        {
            FakeSource source = new FakeSource();
            ManualPauseController pause = new ManualPauseController();
            ManualLapController laps = new ManualLapController(pause);
            Activity activity = new Activity(source, pause, laps);

            source.Emit(T0, Fix(51, 0, 10, 0), true);
            source.Emit(T0.AddSeconds(10), Fix(51 + Step, 0, 10, 0), true);
            // Toggling twice with no point between makes the stretch up to the next point, 10 s to
            // 110 s, paused time.
            pause.TogglePause();
            pause.TogglePause();                                   // the next 100 s were a pause
            source.Emit(T0.AddSeconds(110), Fix(51 + 2 * Step, 0, 10, 0), true);
            source.Emit(T0.AddSeconds(120), Fix(51 + 3 * Step, 0, 10, 0), true);
            laps.ManualLap();
            source.Emit(T0.AddSeconds(130), Fix(51 + 4 * Step, 0, 10, 0), true);
            source.Emit(T0.AddSeconds(140), Fix(51 + 5 * Step, 0, 10, 0), true);

            // ManualLap splits the activity into two laps, and lap 0 holds two tracks, one before
            // and one after the pause.
            Assert.Equal(2, activity.Laps.Count);
            Assert.Equal(2, activity.Laps[0].Tracks.Count);
            // Lap 0 moves from 0 to 10 s and 110 to 120 s, 20 s; the step from 120 s to 130 s
            // crosses the lap and counts in neither lap, leaving lap 1 one step of 10 s and about
            // 111 m.
            Assert.Equal(20, activity.Laps[0].Statistics.TotalMovingTimeSeconds, 3);
            Assert.Equal(10, activity.Laps[1].Statistics.TotalMovingTimeSeconds, 3);
            Assert.InRange(activity.Laps[1].Statistics.TotalDistanceM, 110, 112);
            // The activity's moving time is the laps' 20 + 10 s, while its total time runs from T0
            // to T0+140 with the pause and the lap crossing included.
            Assert.Equal(30, activity.Statistics.TotalMovingTimeSeconds, 3);
            Assert.Equal(140, activity.Statistics.TotalTimeSeconds, 3);
        }

        [Fact]
        public void ManualLapControllerLapsOnPauseOnlyWhenAsked()
        {
            ManualPauseController pause = new ManualPauseController();
            ManualLapController laps = new ManualLapController(pause);
            int count = 0;
            laps.Lap += delegate { count++; };

            // LapOnPause starts off, so this pause and resume raise no Lap.
            pause.TogglePause();
            pause.TogglePause();
            Assert.Equal(0, count);
            laps.LapOnPause = true;
            pause.TogglePause();                                   // pause: lap
            pause.TogglePause();                                   // resume: none
            Assert.Equal(1, count);
        }

        [Fact]
        public void AutoPauseNeedsTheConfiguredRunOfSlowPointsAndResumesOnAFastOne()
        {
            FakeSource source = new FakeSource();
            // 2.0 is the speed limit and 3 the run of slow points needed to pause; Fix speeds of 1
            // fall below it and 5 rises above it.
            AutoPauseDetector detector = new AutoPauseDetector(source, 2.0, 3);
            List<bool> changes = new List<bool>();
            detector.Pause += delegate(bool paused, DateTime t) { changes.Add(paused); };
            int forwarded = 0;
            detector.PositionSeen += delegate { forwarded++; };

            source.Emit(T0, Fix(51, 0, 1, 0), true);
            source.Emit(T0.AddSeconds(1), Fix(51, 0, 1, 0), true);
            Assert.False(detector.IsPaused);
            source.Emit(T0.AddSeconds(2), Fix(51, 0, 1, 0), true);
            // The third slow point completes the run and pauses at once, and a single fast point
            // is enough to resume.
            Assert.True(detector.IsPaused);
            source.Emit(T0.AddSeconds(3), Fix(51, 0, 5, 0), true);
            Assert.False(detector.IsPaused);
            Assert.Equal(new[] { true, false }, changes);
            // All four positions are passed on through PositionSeen, paused or not.
            Assert.Equal(4, forwarded);

            // A negative speed limit or a run length of 0 turns auto-pause off, so five stopped
            // points never pause either detector.
            foreach (AutoPauseDetector off in new[] { new AutoPauseDetector(source, -1, 3), new AutoPauseDetector(source, 2.0, 0) })
            {
                for (int i = 0; i < 5; i++)
                    source.Emit(T0.AddSeconds(10 + i), Fix(51, 0, 0, 0), true);
                Assert.False(off.IsPaused);
            }
        }

        [Fact]
        public void LosingTheFixReopensTheGpsOnceAndTheLockAndRecordingReturnAfterTheGap()
        {
            // The stages joined as GPSPipeline joins them.
            FakeSource engine = new FakeSource();
            // The lock stage needs 3 fixes in a row before HasLock turns true.
            GPSSourceWithLock lockStage = new GPSSourceWithLock(engine, 3);
            // The restarter watches the raw engine and the lock stage; it is not kept in a
            // variable, and its work shows only in engine.Reopens.
            new GPSSourceRestarter(engine, lockStage, lockStage);
            Activity activity = new Activity(new GPSSourceTimedDecimator(lockStage), null, null);
            int recorded = 0;
            activity.ActivityChange += delegate(IActivity a, ActivityChangeType type, DateTime t) { if (type == ActivityChangeType.TrackPoint) recorded++; };

            DateTime now = DateTimeSource.UtcNow;
            for (int i = 0; i < 60; i++)
            {
                // Points 0 to 7 are fixes, 8 to 19 a 12 s gap of empty positions and 20 to 59
                // fixes again, each 1 s apart, which the decimator lets through.
                bool inGap = i >= 8 && i < 20;
                // The lock flag handed to the engine is always false, so any recording comes from
                // the lock that GPSSourceWithLock works out.
                engine.Emit(now.AddSeconds(i), inGap ? new GpsPosition() : Fix(51 + Step * i, 0, 10, 0), false);
                if (i == 19)
                {
                    // The reopen comes within the 12 s gap, far sooner than the two minutes
                    // without a fix that the restarter otherwise waits.
                    Assert.False(lockStage.HasLock);
                    Assert.Equal(1, engine.Reopens);
                }
            }
            // The lock returns after the gap, so fixes 22 to 59 are recorded, 38 of them, next to
            // the 6 from fixes 2 to 7.
            Assert.True(lockStage.HasLock);
            // Still one reopen: fixes coming back after the gap do not set off another.
            Assert.Equal(1, engine.Reopens);
            // The lock comes with the third fix on each side of the gap.
            Assert.Equal(6 + 38, recorded);
        }

        [Fact]
        public void RestarterReopensTheGpsWhenNoValidFixComesForTwoMinutes()
        {
            FakeSource source = new FakeSource();
            new GPSSourceRestarter(source, source, source);
            DateTime now = DateTimeSource.UtcNow;
            // Positions without a fix at 100 s and 121 s fall either side of the two-minute limit;
            // since the reopen comes at 121 s, the time is counted from before the first Emit, not
            // from it.
            source.Emit(now.AddSeconds(100), null, false);
            Assert.Equal(0, source.Reopens);
            source.Emit(now.AddSeconds(121), null, false);
            Assert.Equal(1, source.Reopens);
        }

        [Fact]
        public void ARetriedGpsOpenKeepsTheSavedPowerSettingThatCloseRestores()
        {
            const string unattended = "System\\CurrentControlSet\\Control\\Power\\State\\Unattended";
            // Writes 7 as the setting for gpd0: so the test can see whether Close puts the same
            // value back.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(unattended))
                key.SetValue("gpd0:", 7, RegistryValueKind.DWord);
            // No receiver answers on this COM port, so both opens fail.
            GPSEngine engine = new GPSEngine(new TickSource(), true, 99, 4800);
            // Open reports each failure as 0; the second Open must keep the value saved by the
            // first, which Close then restores.
            Assert.Equal(0, engine.Open());
            Assert.Equal(0, engine.Open());
            engine.Close();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(unattended))
                Assert.Equal(7, key.GetValue("gpd0:"));
        }

        [Fact]
        public void ASmootherOfOneDoesNotMakeAFixWithoutAPositionValid()
        {
            FakeSource source = new FakeSource();
            GpsSmoother smoother = new GpsSmoother(source, 1, false, false);
            TimestampedGPSPosition seen = null;
            smoother.PositionSeen += delegate(TimestampedGPSPosition p) { seen = p; };
            // A position with no valid fields still goes out, with latitude, longitude and speed
            // left invalid.
            source.Emit(T0, new GpsPosition(), true);
            Assert.False(seen.Position.LatitudeValid || seen.Position.LongitudeValid || seen.Position.SpeedValid);
            source.Emit(T0.AddSeconds(1), Fix(51, 0, 10, 100), true);
            Assert.True(seen.Position.LatitudeValid);
            // With a window of one point the latitude comes out unsmoothed, 51 to nine places.
            Assert.Equal(51, seen.Position.dblLatitude, 9);
        }

        [Fact]
        public void DecimatorPassesAtMostOnePositionAMinimumInterval()
        {
            FakeSource source = new FakeSource();
            GPSSourceTimedDecimator decimator = new GPSSourceTimedDecimator(source);
            int passed = 0;
            decimator.PositionSeen += delegate { passed++; };
            // Null positions still pass: the one at 0.2 s is dropped as too soon after T0 and the
            // one at 1 s passes, two in all.
            source.Emit(T0, null, false);
            source.Emit(T0.AddSeconds(0.2), null, false);
            source.Emit(T0.AddSeconds(1), null, false);
            Assert.Equal(2, passed);
        }

        [Fact]
        public void BatteryBelowTheThresholdShutsDownOnceAndZeroMeansNever()
        {
            // The controllers see a battery level of 15 % from this variable, which the finally
            // block clears for the tests that follow.
            Environment.SetEnvironmentVariable("WINCE_BATTERY_PERCENT", "15");
            try
            {
                // A threshold of 0 never shuts down; 20 is above the 15 % level, so the second
                // controller shuts down.
                BatteryLevelShutdownController off = new BatteryLevelShutdownController(0, 20);
                BatteryLevelShutdownController on = new BatteryLevelShutdownController(20, 20);
                int shutdowns = 0, offShutdowns = 0, levels = 0;
                on.LowLevelShutdown += delegate { shutdowns++; };
                off.LowLevelShutdown += delegate { offShutdowns++; };
                off.BatteryLevel += delegate(int level) { levels++; };
                // Pumps messages for 0.5 s with no stop condition, so the level is reported more
                // than once, yet the shutdown event still fires just once.
                PumpUntil(() => false, 0.5);
                Assert.Equal(15, on.BatteryPercentLevel);
                Assert.Equal(1, shutdowns);
                Assert.Equal(0, offShutdowns);
                Assert.True(levels > 1);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINCE_BATTERY_PERCENT", null);
            }
        }

        [Fact]
        public void FileLogWritesWhatTheLoaderReplays()
        {
            FakeSource source = new FakeSource();
            ManualPauseController pause = new ManualPauseController();
            ManualLapController laps = new ManualLapController(pause);
            Activity activity = new Activity(source, pause, laps);
            string path = Path.Combine(Folder, "a.lanratra");
            List<string> written = new List<string>();
            activity.ActivityChange += delegate(IActivity a, ActivityChangeType type, DateTime t) { written.Add(Describe(a, type, t)); };
            // Disposing the FileLog at the end of the block ends the log before the loaders read
            // the file.
            using (new FileLog(path, activity))
            {
                source.Emit(T0, Fix(51, 0, 10, 100), true);
                // Ellipsoid altitude marked invalid, so Describe shows '-' and the replay must
                // keep the elevation missing rather than 0.
                GpsPosition noAltitude = Fix(51 + Step, 0.5, 10, 0);
                noAltitude.EllipsoidAltitudeValid = false;
                source.Emit(T0.AddSeconds(1), noAltitude, true);
                pause.TogglePause();
                pause.TogglePause();
                laps.ManualLap();
                // An elevation of 101.5 checks that fractions survive the file.
                source.Emit(T0.AddSeconds(5), Fix(51 + 2 * Step, 0.5, 10, 101.5), true);
            }

            List<string> replayed = new List<string>();
            LanratraLoader.LoadLanratra(path, delegate(IActivity a, ActivityChangeType type, DateTime t) { replayed.Add(Describe(a, type, t)); });
            // The event texts carry round-trip times, positions, elevation and speed, so they must
            // match one for one.
            Assert.Equal(written, replayed);
            // Start, the first Lap and three TrackPoints make five; the two pause toggles and the
            // manual lap make the other three.
            Assert.Equal(8, replayed.Count);

            List<LanratraLapStartEndParser.LapStartEnd> ends = LanratraLapStartEndParser.Process(path);
            // One entry per lap: lap 0 ends at the point before ManualLap, 51.001, and lap 1 at
            // the last point, 51.002.
            Assert.Equal(2, ends.Count);
            Assert.Equal(51 + Step, ends[0].lastPointWithPositionSeen.Position.Lat, 9);
            Assert.Equal(51 + 2 * Step, ends[1].lastPointWithPositionSeen.Position.Lat, 9);
        }

        [Fact]
        public void LoaderRefusesAFileThatIsNotALanratraFile()
        {
            string path = Path.Combine(Folder, "b.lanratra");
            File.WriteAllText(path, "<gpx/>");
            // A well-formed XML file that is not a .lanratra log is refused with
            // InvalidDataException rather than read as empty.
            Assert.Throws<InvalidDataException>(() => LanratraLoader.LoadLanratra(path, delegate { }));
        }

        /// <summary>
        /// Turns one event into text: type and round-trip time for every event, plus latitude,
        /// longitude, elevation or '-' and speed for a TrackPoint, read from the activity's last
        /// point.
        /// </summary>
        private static string Describe(IActivity a, ActivityChangeType type, DateTime t)
        {
            string text = type + " " + t.ToString("o");
            MinimalPointRecord p = a.GetLastPointSeen();
            if (type == ActivityChangeType.TrackPoint)
                text += " " + p.Position.Lat + " " + p.Position.Lng + " " + (p.Elevation == null ? "-" : p.Elevation.ElevationM.ToString())
                    + " " + p.Speed.SpeedMPerS;
            return text;
        }

        [Fact]
        public void GpxLoaderReplaysSegmentsAsLapsWithElevationAndTime()
        {
            string path = Path.Combine(Folder, "c.gpx");
            File.WriteAllText(path, @"<?xml version=""1.0""?><gpx version=""1.1"" xmlns=""http://www.topografix.com/GPX/1/1""><trk>
<trkseg><trkpt lat=""51.0"" lon=""-0.1""><ele>12.5</ele><time>2026-12-14T09:00:00Z</time></trkpt>
<trkpt lat=""51.001"" lon=""-0.1""><time>2026-12-14T09:00:30Z</time></trkpt></trkseg>
<trkseg><trkpt lat=""51.002"" lon=""-0.1""/></trkseg></trk></gpx>");
            List<string> seen = new List<string>();
            GPXLoader.LoadGPX(path, delegate(IActivity a, ActivityChangeType type, DateTime t)
            {
                MinimalPointRecord p = a.GetLastPointSeen();
                seen.Add(type == ActivityChangeType.TrackPoint
                    ? p.Position.Lat + "@" + t.ToString("HH:mm:ss") + (p.Elevation == null ? "" : " " + p.Elevation.ElevationM) : type.ToString());
            });
            // Each trkseg opens a Lap after the Start; a point without ele has no elevation, a
            // point without time keeps the previous point's 09:00:30, and 51.0 prints as 51.
            Assert.Equal(new[] { "Start", "Lap", "51@09:00:00 12.5", "51.001@09:00:30", "Lap", "51.002@09:00:30" }, seen);
        }
    }
}
