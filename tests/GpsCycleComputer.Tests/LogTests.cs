/*
 * Drives the log screens as a user would: RecordActivity puts activities in the log, LogForm lists
 * them, and ToolsForm exports or deletes one. Dialogs opened along the way are answered by Answer
 * handlers set up before the click that opens them, and private buttons are reached by field name.
 * Options set on AllOptions.Instance, such as distance units and elevation export, shape the text
 * and files checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GpsCycleComputer.Log;
using GpsCycleComputer.LogForm;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.UtilForm;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class LogTests : TestBase
    {
        [Fact]
        public void TheLogListsActivitiesNewestFirstInTheChosenUnitsAndOpensOneWithItsLaps()
        {
            RecordActivity("older", 4, null);
            RecordActivity("newer", 11, new Dictionary<int, string> { { 0, "Bridge" } });
            // An empty entry in the log gets no row, and the rows still open their own activity.
            ActivityLog.Instance.Activities.Insert(0, null);
            // Miles give the 0.6mi and 24.9mph in the row and the 0.3mi in the lap lines.
            AllOptions.Instance.DistanceOptions.DistanceUnitsToUse = DistanceOptions.DistanceUnits.Miles;
            using (LogForm.LogForm form = new LogForm.LogForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                // The null entry at index 0 is skipped and the newer activity comes first; its 11
                // points make 10 steps, but the step across the lap counts in neither lap, leaving
                // 9 steps of 111.2 m: 1000.8 m, about 0.62 mi, in 90 s, about 24.9 mph.
                Assert.Equal(2, list.Items.Count);
                // Two laps of 4 and 5 steps of 111.2 m, 10 s each: 0.6 mi in 90 s at 24.9 mph.
                Assert.Equal("0.6mi/0:01:30/24.9mph", list.Items[0].SubItems[1].Text);
                // The row's icon index is the activity's sport type.
                Assert.Equal((int)SportType.RoadCycling, list.Items[0].ImageIndex);

                string laps = null;
                // Selecting the row and raising OnItemActivate opens the ActivityViewForm, whose
                // text box the answer handler reads before closing the form.
                list.Items[0].Selected = true;
                using (Answer<ActivityViewForm>(f => { laps = Find<TextBox>(f).Text; f.Close(); }))
                    Raise(list, "OnItemActivate");
                // Lap 1 is 4 steps, 444.8 m or about 0.28 mi in 40 s, and lap 2 is 5 steps, 556 m
                // or about 0.35 mi in 50 s; the name given for lap index 0 follows the first lap's
                // line.
                Assert.Equal("Laps\r\n1 - 0.3mi - 0:00:40\r\n - Bridge\r\n2 - 0.3mi - 0:00:50\r\n", laps);
            }
        }

        /// <summary>
        /// Runs the Tools screen on the activity as the activity view opens it, answering its
        /// dialogs: file names are given with "ride" changed to "out", questions get the reply,
        /// messages are closed.
        /// </summary>
        private static void RunTools(ActivityDetails details, string button, DialogResult reply = DialogResult.None, DialogResult nameReply = DialogResult.OK)
        {
            // The answers are set up before Show and the click, so they are in place when the
            // button opens its dialogs, and they end with the using block; a nameReply of Cancel
            // backs out of the file name.
            using (ToolsForm tools = new ToolsForm() { ActivityDetails = details })
            using (Answer<EnterFileNameForm>(f => { f.FileName = f.FileName.Replace("ride", "out"); f.DialogResult = nameReply; }))
            using (Answer<YesNoForm>(f => f.DialogResult = reply))
            using (Answer<ErrorForm>(f => f.Close()))
            {
                tools.Show();
                // Field reads the button's private field by name, so renaming a button breaks
                // these tests.
                Click(Field<Control>(tools, button));
            }
        }

        [Fact]
        public void ToolsExportGpxAndKmlUnderTheGivenNamesWithElevationAndNamedLapEnds()
        {
            ActivityDetails details = RecordActivity("ride", 6, new Dictionary<int, string> { { 0, "Bridge & tower" } });
            AllOptions.Instance.ExportOptions.IncludeElevationData = true;
            // Cancelling the file name exports nothing: after both cancels the folder still holds
            // a single file.
            RunTools(details, "pictureButtonGPX", nameReply: DialogResult.Cancel);
            RunTools(details, "pictureButtonKML", nameReply: DialogResult.Cancel);
            Assert.Single(Directory.GetFiles(AllOptions.Instance.FileLocations.IoFilesDirectory));
            // The offered file name contains "ride", which the name answer turns into "out", so
            // these exports land as out.gpx and out.kml.
            RunTools(details, "pictureButtonGPX");
            RunTools(details, "pictureButtonKML");

            XmlDocument gpx = new XmlDocument();
            gpx.Load(Path.Combine(AllOptions.Instance.FileLocations.IoFilesDirectory, "out.gpx"));
            XmlNodeList points = gpx.GetElementsByTagName("trkpt");
            Assert.Equal(6, points.Count);
            // Each lap is a segment: the lap came before the fourth point.
            XmlNodeList segments = gpx.GetElementsByTagName("trkseg");
            Assert.Equal(2, segments.Count);
            // Six points with the lap before the fourth make two segments of three.
            Assert.Equal(3, ((XmlElement)segments[1]).GetElementsByTagName("trkpt").Count);
            // The second point's elevation, 101, is written because IncludeElevationData is on.
            Assert.Equal("101", points[1]["ele"].InnerText);

            XmlDocument kml = new XmlDocument();
            kml.Load(Path.Combine(AllOptions.Instance.FileLocations.IoFilesDirectory, "out.kml"));
            XmlNamespaceManager ns = new XmlNamespaceManager(kml.NameTable);
            ns.AddNamespace("k", "http://www.opengis.net/kml/2.2");
            string[] coordinates = kml.SelectSingleNode("//k:LineString/k:coordinates", ns).InnerText.Trim().Split('\n');
            Assert.Equal(6, coordinates.Length);
            // KML lists longitude, latitude, then elevation: this is the third point, at 51.002
            // and 102 m.
            Assert.Equal("-0.1,51.002,102", coordinates[2].Trim());
            XmlNode lapEnd = kml.SelectSingleNode("//k:Placemark[k:Point]", ns);
            // The lap end sits at the third point, the last of lap one, and its name's '&' has to
            // be escaped in the file for it to load and read back as given.
            Assert.Equal("Bridge & tower", lapEnd.SelectSingleNode("k:name", ns).InnerText);
            Assert.Equal("-0.1,51.002,102", lapEnd.SelectSingleNode("k:Point/k:coordinates", ns).InnerText);
        }

        [Fact]
        public void ToolsDeleteTheActivityAndItsFileOnlyOnYes()
        {
            ActivityDetails keep = RecordActivity("keep", 3, null);
            ActivityDetails gone = RecordActivity("gone", 3, null);
            RunTools(gone, "pictureButtonDelete", DialogResult.No);
            // No leaves both activities, in recording order, and the file in place.
            Assert.Equal(new[] { keep, gone }, ActivityLog.Instance.Activities);
            Assert.True(File.Exists(gone.LanratraPath));

            RunTools(gone, "pictureButtonDelete", DialogResult.Yes);
            Assert.Equal(new[] { keep }, ActivityLog.Instance.Activities);
            Assert.False(File.Exists(gone.LanratraPath));
            Assert.True(File.Exists(keep.LanratraPath));
            // Yes removes only the chosen activity and its file, and marks it Deleted.
            Assert.True(gone.Deleted);
        }
    }
}
