/*
 * SaveKML reads the input file twice. LanratraLapStartEndParser gives each lap's last point with a
 * position, and LanratraLoader is used to collect the track coordinates as text. It then
 * overwrites outPath in one pass: lap placemarks first, then the line named by the start time.
 * Coordinates formats the points for both parts, so lap marks and the line share the same number
 * format and elevation setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// The KML twin of GPXCreator: the track of a .lanratra file as one line, and a placemark at
    /// the end of each lap that has a name.
    /// </summary>
    static class KMLCreator
    {
        public static void SaveKML(string inPath, string outPath, ActivityDetails activityDetails)
        {
            List<LanratraLapStartEndParser.LapStartEnd> startEndInfo = LanratraLapStartEndParser.Process(inPath);
            List<string> coordinates = new List<string>();
            // Only TrackPoint changes with a position join the line; type is tested first, so
            // other changes never touch point.Position.
            LanratraLoader.LoadLanratra(inPath, delegate(IActivity activity, ActivityChangeType type, DateTime time)
            {
                MinimalPointRecord point = activity.GetLastPointSeen();
                if (type == ActivityChangeType.TrackPoint && point.Position != null)
                {
                    coordinates.Add(Coordinates(point));
                }
            });

            using (StreamWriter wr = new StreamWriter(outPath, false))
            {
                wr.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
                wr.WriteLine(@"<kml xmlns=""http://www.opengis.net/kml/2.2"">");
                wr.WriteLine("<Document>");
                wr.WriteLine("<name>" + StringUtils.xmlSafe(activityDetails.FileName) + "</name>");
                // Laps are paired by index with the parser's entries, up to the shorter of the two
                // counts: 3 laps in the details and 2 in the file give two candidates.
                for (int i = 0; i < activityDetails.Laps.Count && i < startEndInfo.Count; i++)
                {
                    string name = activityDetails.Laps[i].EndOfLapName;
                    MinimalPointRecord end = startEndInfo[i].lastPointWithPositionSeen;
                    // A lap with no name, or with no point that had a position, gets no placemark.
                    if (!string.IsNullOrEmpty(name) && end != null)
                    {
                        wr.WriteLine("<Placemark><name>" + StringUtils.xmlSafe(name) + "</name><Point><coordinates>"
                            + Coordinates(end) + "</coordinates></Point></Placemark>");
                    }
                }
                wr.WriteLine("<Placemark>");
                wr.WriteLine("<name>" + StringUtils.xmlSafe(activityDetails.TimeStarted.ToString()) + "</name>");
                wr.WriteLine("<LineString>");
                // With elevation export on, absolute altitudeMode makes the third coordinate a
                // height; with it off the points carry only lon,lat.
                if (AllOptions.Instance.ExportOptions.IncludeElevationData)
                {
                    wr.WriteLine("<altitudeMode>absolute</altitudeMode>");
                }
                wr.WriteLine("<coordinates>");
                foreach (string c in coordinates)
                {
                    wr.WriteLine(c);
                }
                wr.WriteLine("</coordinates>");
                wr.WriteLine("</LineString>");
                wr.WriteLine("</Placemark>");
                wr.WriteLine("</Document>");
                wr.Write("</kml>");
            }
        }

        /// <summary>
        /// lon,lat and, with elevation export on, the corrected elevation, as GPXCreator writes it.
        /// </summary>
        private static string Coordinates(MinimalPointRecord point)
        {
            string text = StringUtils.toStringNoCommas(point.Position.Lng) + "," + StringUtils.toStringNoCommas(point.Position.Lat);
            if (AllOptions.Instance.ExportOptions.IncludeElevationData && point.Elevation != null)
            {
                text += "," + StringUtils.toStringNoCommas(point.Elevation.ElevationM
                    + AllOptions.Instance.ElevationOptions.ManualElevationCorrectionMetres);
            }
            return text;
        }
    }
}
