/*
 * LoadLanratra checks the first line against FileLog.Header, then turns each comma-separated
 * record into one Apply call on a new Activity whose ActivityChange the handler is subscribed to.
 * LanratraLapStartEndParser adds one LapStartEnd per Lap record. It overwrites that entry's point
 * with each later TrackPoint that has a position, so the last such point remains.
 */
using System;
using System.Globalization;
using System.IO;
using GpsCycleComputer.Engine;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Replays a .lanratra file (the format FileLog writes) as activity changes, through an
    /// activity whose GetLastPointSeen is the point being replayed.
    /// </summary>
    public static class LanratraLoader
    {
        public static void LoadLanratra(string path, ActivityChangeHandler handler)
        {
            Activity activity = new Activity();
            activity.ActivityChange += handler;
            using (StreamReader reader = new StreamReader(path))
            {
                string line = reader.ReadLine();
                if (line != FileLog.Header)
                {
                    // An empty file gives a null first line, which also fails this check.
                    throw new InvalidDataException("Not a lanratra file: " + Path.GetFileName(path));
                }
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(',');
                    // The letter's place in "SLPRT" becomes the change type's number, so "L" gives
                    // 1 and the enum's order must follow this string. An empty field would give
                    // IndexOf 0, which is why the length is checked.
                    int type = "SLPRT".IndexOf(f[0]);
                    if (f[0].Length != 1 || type < 0 || f.Length < 2)
                    {
                        continue;
                    }
                    // RoundtripKind keeps the kind in the text: a trailing Z gives UTC, an offset
                    // converts to local time, and no zone gives Unspecified.
                    DateTime time = DateTime.Parse(f[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    MinimalPointRecord point = null;
                    // A TrackPoint needs lat, lon, elevation and speed fields after the time, any
                    // of them possibly empty; a shorter TrackPoint record is skipped, and other
                    // types pass a null point.
                    if (type == (int)ActivityChangeType.TrackPoint && f.Length >= 6)
                    {
                        point = new MinimalPointRecord() { MachineUTCTimestamp = time };
                        if (f[2].Length > 0 && f[3].Length > 0)
                            point.Position = new Observation() { Lat = Number(f[2]), Lng = Number(f[3]) };
                        if (f[4].Length > 0)
                            point.Elevation = new ElevationRecord() { ElevationM = Number(f[4]) };
                        if (f[5].Length > 0)
                            point.Speed = new SpeedRecord() { SpeedMPerS = Number(f[5]) };
                    }
                    else if (type == (int)ActivityChangeType.TrackPoint)
                    {
                        continue;
                    }
                    activity.Apply((ActivityChangeType)type, time, point);
                }
            }
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One entry per lap of a .lanratra file, with the last point of that lap that had a position.
    /// </summary>
    public static class LanratraLapStartEndParser
    {
        public class LapStartEnd
        {
            public MinimalPointRecord lastPointWithPositionSeen;
        }

        public static System.Collections.Generic.List<LapStartEnd> Process(string lanratraPath)
        {
            System.Collections.Generic.List<LapStartEnd> laps = new System.Collections.Generic.List<LapStartEnd>();
            LanratraLoader.LoadLanratra(lanratraPath, delegate(IActivity activity, ActivityChangeType type, DateTime time)
            {
                if (type == ActivityChangeType.Lap)
                {
                    laps.Add(new LapStartEnd());
                }
                else if (type == ActivityChangeType.TrackPoint && laps.Count > 0
                    && activity.GetLastPointSeen().Position != null)
                {
                    laps[laps.Count - 1].lastPointWithPositionSeen = activity.GetLastPointSeen();
                }
            });
            return laps;
        }
    }
}
