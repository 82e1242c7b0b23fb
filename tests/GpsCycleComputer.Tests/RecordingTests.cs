/*
 * Runs one whole activity through ActionForm on a GPS track read from the file named by
 * WINCE_GPS_TRACK. It taps Lap and Photo, then the button with empty text, which hides the form.
 * Afterwards it checks the activity log, the activity file written on disk and the copy a local
 * SyncServer received. Answer timers play the user: EnterFileNameForm names the lap, YesNoForm is
 * confirmed and every ErrorForm message is collected. The environment variable is cleared in
 * finally so no other test picks up the track.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.UtilForm;
using StandInServer;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class RecordingTests : TestBase
    {
        /// <summary>
        /// Buttons are found by their label, so callers pass the localised text from LocalText.Get.
        /// </summary>
        private static Control Button(Control form, string text)
        {
            return Find<PictureButton>(form, b => b.Text == text);
        }

        [Fact]
        public void ARunWithALapNameAndAPhotoEndsInTheLogItsFileAndTheUploadService()
        {
            // No fix, then 12 fixes heading north about 111 m apart at 10 knots.
            string track = Path.Combine(Folder, "route.txt");
            // The first line ",,,," has no fix; each later line moves 0.001° of latitude north.
            File.WriteAllLines(track, new[] { ",,,," }.Concat(
                Enumerable.Range(0, 12).Select(i => (51.5 + 0.001 * i).ToString(CultureInfo.InvariantCulture) + ",-0.12,20,10,1.2")));
            Environment.SetEnvironmentVariable("WINCE_GPS_TRACK", track);
            AllOptions options = AllOptions.Instance;
            options.GPSOptions.CollectionMethod = GPSOptions.GPSCollectionMethod.GPSAPI;
            options.GPSOptions.DropFirstN = 2;
            options.CurrentSportType = SportType.Running;
            // With the default kilometre units, 0.5 makes laps cut at 500 m, as checked on the
            // second lap below.
            options.GetOptionsFor(SportType.Running).AutoLapDistanceInUnits = 0.5;
            options.FileLocations.ShowCameraButton = true;
            options.FileLocations.PromptForLocationNameOnLap = true;
            // The server reads its accounts from this file; the options below use the same name
            // and password.
            File.WriteAllText(Path.Combine(Folder, "accounts.txt"), "rider:secret\n");
            List<string> messages = new List<string>();
            try
            {
                using (SyncServer server = new SyncServer(FreePort(), Path.Combine(Folder, "accounts.txt"), Path.Combine(Folder, "uploads")))
                using (Answer<EnterFileNameForm>(f => { f.FileName = "Bridge"; f.DialogResult = DialogResult.OK; }))
                using (Answer<YesNoForm>(f => f.DialogResult = DialogResult.Yes))
                using (Answer<ErrorForm>(f => { messages.Add(Message(f)); f.Close(); }))
                using (ActionForm form = new ActionForm())
                {
                    server.Start();
                    // The service URL needs the port, so it is set after the server starts;
                    // AutoUpload sends the activity when the run ends.
                    options.RalmeLioOptions = new RalmeLioOptions() { UserName = "rider", Password = "secret", AutoUpload = true,
                        ServiceUrl = "http://127.0.0.1:" + server.Port + "/sync.asmx" };
                    form.Show();
                    IActivity activity = Field<GPSPipeline>(form, "pipeline").Activity;
                    // Distance is above zero only once at least two fixes have been recorded.
                    Assert.True(PumpUntil(() => activity.Statistics.TotalDistanceM > 0, 60));
                    Click(Button(form, LocalText.Get("Lap")));
                    Click(Button(form, LocalText.Get("Photo")));
                    // Latitude 51.5 + 0.001 × 11 = 51.511 is the first value above 51.5105, so
                    // this waits for the last fix.
                    Assert.True(PumpUntil(() => activity.GetLastPointSeen().Position.Lat > 51.5105, 60));
                    Click(Button(form, string.Empty));
                    Assert.False(form.Visible);
                }

                ActivityDetails details = ActivityLog.Instance.Activities.Single();
                Assert.Equal(SportType.Running, details.SportType);
                // The lock comes with the second fix, so 11 fixes are recorded; the manual lap
                // drops the step across it, and the lap after it is cut at 500 m.
                Assert.InRange(details.TotalDistanceM, 9 * 111.1, 9 * 111.3);
                // Three laps: up to the manual lap, then one cut at 500 m, then the rest.
                Assert.Equal(3, details.Laps.Count);
                // The first lap is named from the EnterFileNameForm answer because
                // PromptForLocationNameOnLap is on.
                Assert.Equal("Bridge", details.Laps[0].EndOfLapName);
                Assert.InRange(details.Laps[1].TotalDistanceM, 499, 501);
                Assert.True(File.Exists(details.Photos.Single().Path));

                string[] lines = File.ReadAllLines(details.LanratraPath);
                Assert.Equal("lanratra 1", lines[0]);
                Assert.StartsWith("S,", lines[1]);
                // Thirteen T lines are expected: the 11 recorded fixes plus two more.
                Assert.Equal(11 + 2, lines.Count(l => l.StartsWith("T,")));

                // Exactly one dialog appears, the upload message, and it reports 0 photos.
                Assert.Equal(new[] { LocalText.Get("Activityuploaded") + " + 0 " + LocalText.Get("photos") }, messages);
                Assert.True(details.SentToServer);
                // The first upload on this server is stored as 1.lanratra, byte for byte equal to
                // the local file.
                Assert.Equal(File.ReadAllBytes(details.LanratraPath), File.ReadAllBytes(Path.Combine(Folder, "uploads", "1.lanratra")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINCE_GPS_TRACK", null);
            }
        }
    }
}
