/*
 * LoadGPX loads the whole document and walks every trkseg in document order. For each change it
 * calls Apply on a new Activity, and the handler is subscribed to that Activity's ActivityChange.
 * Numbers are parsed with the invariant culture. A missing lat or lon attribute, or a malformed
 * number or time, makes the parse throw and ends the load part-way through.
 */
using System;
using System.Globalization;
using System.Xml;
using GpsCycleComputer.Engine;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Replays the tracks of a .gpx file as activity changes: a Start, a Lap for each track
    /// segment and a TrackPoint for each point, through an activity whose GetLastPointSeen is the
    /// point being replayed. A point without a time takes the time of the one before it.
    /// </summary>
    public static class GPXLoader
    {
        public static void LoadGPX(string path, ActivityChangeHandler handler)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            Activity activity = new Activity();
            activity.ActivityChange += handler;
            // This is shared across segments too, so a point that comes before any time element
            // gets DateTime.MinValue.
            DateTime time = DateTime.MinValue;
            foreach (XmlElement segment in doc.GetElementsByTagName("trkseg"))
            {
                bool lapStarted = false;
                foreach (XmlNode node in segment.ChildNodes)
                {
                    XmlElement trkpt = node as XmlElement;
                    // Only trkpt elements directly under the segment count; text, comments and
                    // other elements are skipped.
                    if (trkpt == null || trkpt.LocalName != "trkpt")
                        continue;
                    MinimalPointRecord point = new MinimalPointRecord();
                    point.Position = new Observation()
                    {
                        Lat = Number(trkpt.GetAttribute("lat")),
                        Lng = Number(trkpt.GetAttribute("lon"))
                    };
                    foreach (XmlNode child in trkpt.ChildNodes)
                    {
                        switch (child.LocalName)
                        {
                            case "ele":
                                point.Elevation = new ElevationRecord() { ElevationM = Number(child.InnerText) };
                                break;
                            case "time":
                                // With AssumeUniversal and AdjustToUniversal the result is UTC: a
                                // time with no zone is taken as UTC, and one with an offset such
                                // as +02:00 is shifted to UTC.
                                time = DateTime.Parse(child.InnerText, CultureInfo.InvariantCulture,
                                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                                break;
                            case "speed":
                                point.Speed = new SpeedRecord() { SpeedMPerS = Number(child.InnerText) };
                                break;
                        }
                    }
                    point.MachineUTCTimestamp = time;
                    // Start comes before the first point. A Lap comes before the first point of
                    // each segment, so a segment with no trkpt adds no lap. All three changes
                    // share that point's time.
                    if (!activity.IsStarted)
                        activity.Apply(ActivityChangeType.Start, time, null);
                    if (!lapStarted)
                        activity.Apply(ActivityChangeType.Lap, time, null);
                    lapStarted = true;
                    activity.Apply(ActivityChangeType.TrackPoint, time, point);
                }
            }
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
