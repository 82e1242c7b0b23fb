using System;
using System.Globalization;
using System.IO;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Writes an activity's changes to its .lanratra file as they happen, one line per change:
    /// a "lanratra 1" header, then "S|L|P|R,time" for start, lap, pause and resume, and
    /// "T,time,lat,lng,elevation m,speed m/s" for a track point, an empty field being one the point
    /// does not hold. Times are UTC in round-trip form, numbers in the invariant culture.
    /// </summary>
    public class FileLog : IDisposable
    {
        public const string Header = "lanratra 1";
        private readonly Activity _activity;
        private StreamWriter _writer;

        public FileLog(string fileName, Activity activity)
        {
            _writer = new StreamWriter(fileName, false);
            _writer.WriteLine(Header);
            _writer.Flush();
            _activity = activity;
            _activity.ActivityChange += new ActivityChangeHandler(activity_ActivityChange);
        }

        void activity_ActivityChange(IActivity activity, ActivityChangeType type, DateTime machineUtcTimeOfChange)
        {
            _writer.WriteLine(FormatLine(type, machineUtcTimeOfChange, activity.GetLastPointSeen()));
            // Flushed at every change so a crash loses nothing already seen.
            _writer.Flush();
        }

        internal static string FormatLine(ActivityChangeType type, DateTime time, MinimalPointRecord point)
        {
            string line = "SLPRT"[(int)type] + "," + time.ToString("o", CultureInfo.InvariantCulture);
            if (type == ActivityChangeType.TrackPoint)
            {
                line += "," + (point.Position == null ? "," : Number(point.Position.Lat) + "," + Number(point.Position.Lng))
                    + "," + (point.Elevation == null ? "" : Number(point.Elevation.ElevationM))
                    + "," + (point.Speed == null ? "" : Number(point.Speed.SpeedMPerS));
            }
            return line;
        }

        private static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            if (_writer != null)
            {
                _activity.ActivityChange -= new ActivityChangeHandler(activity_ActivityChange);
                _writer.Close();
                _writer = null;
            }
        }
    }
}
