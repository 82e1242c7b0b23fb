using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using GpsCycleComputer.Log;
using GpsCycleComputer.LogForm;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class LogTests : TestBase
    {
        [Fact]
        public void TheLogListsActivitiesNewestFirstInTheChosenUnits()
        {
            RecordActivity("older", 4, null);
            RecordActivity("newer", 11, null);
            AllOptions.Instance.DistanceOptions.DistanceUnitsToUse = DistanceOptions.DistanceUnits.Miles;
            using (LogForm.LogForm form = new LogForm.LogForm())
            {
                ListView list = Find<ListView>(form);
                Assert.Equal(2, list.Items.Count);
                // Two laps of 4 and 5 steps of 111.2 m, 10 s each: 0.6 mi in 90 s at 24.9 mph.
                Assert.Equal("0.6mi/0:01:30/24.9mph", list.Items[0].SubItems[1].Text);
                Assert.Equal((int)SportType.RoadCycling, list.Items[0].ImageIndex);
            }
        }

        [Fact]
        public void KmlExportHoldsTheTrackAndTheNamedLapEnds()
        {
            ActivityDetails details = RecordActivity("ride", 6, new Dictionary<int, string> { { 0, "Bridge & tower" } });
            string kml = Path.Combine(Folder, "ride.kml");
            AllOptions.Instance.ExportOptions.IncludeElevationData = true;
            KMLCreator.SaveKML(details.LanratraPath, kml, details);

            XmlDocument doc = new XmlDocument();
            doc.Load(kml);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("k", "http://www.opengis.net/kml/2.2");
            string[] coordinates = doc.SelectSingleNode("//k:LineString/k:coordinates", ns).InnerText.Trim().Split('\n');
            Assert.Equal(6, coordinates.Length);
            Assert.Equal("-0.1,51.002,102", coordinates[2].Trim());
            XmlNode lapEnd = doc.SelectSingleNode("//k:Placemark[k:Point]", ns);
            Assert.Equal("Bridge & tower", lapEnd.SelectSingleNode("k:name", ns).InnerText);
            Assert.Equal("-0.1,51.002,102", lapEnd.SelectSingleNode("k:Point/k:coordinates", ns).InnerText);
        }

        [Fact]
        public void GpxExportOfARecordedFileHoldsItsPointsAndElevation()
        {
            ActivityDetails details = RecordActivity("run", 5, null);
            string gpx = Path.Combine(Folder, "run.gpx");
            AllOptions.Instance.ExportOptions.IncludeElevationData = true;
            GPXCreator.SaveGPX(details.LanratraPath, gpx, details);

            XmlDocument doc = new XmlDocument();
            doc.Load(gpx);
            XmlNodeList points = doc.GetElementsByTagName("trkpt");
            Assert.Equal(5, points.Count);
            Assert.Equal("101", points[1]["ele"].InnerText);
        }

        [Fact]
        public void DeleteRemovesTheActivityFromTheLogAndItsFile()
        {
            ActivityDetails keep = RecordActivity("keep", 3, null);
            ActivityDetails gone = RecordActivity("gone", 3, null);
            ActivityLog.Instance.Delete(gone);
            Assert.Equal(new[] { keep }, ActivityLog.Instance.Activities);
            Assert.False(File.Exists(gone.LanratraPath));
            Assert.True(File.Exists(keep.LanratraPath));
            Assert.True(gone.Deleted);
        }

        internal static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
