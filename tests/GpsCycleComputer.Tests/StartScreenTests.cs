/*
 * Drives StartForm and Program's settings handling, reaching Program's private static methods by
 * reflection through CallProgram. One test checks the one-time warning and the start pictures.
 * Another steps through the sports with the arrow buttons and round-trips the settings through
 * SaveSettings and LoadSettings, resetting AllOptions.Instance to defaults between rounds. The
 * third runs Program.Main, with Answer timers working the exit button and its confirmation and a
 * 60 s timer ending the message loop if exit never does.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.UtilForm;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class StartScreenTests : TestBase
    {
        [Fact]
        public void TheStartScreenShowsTheSportAndItsIconsAfterTheOneTimeWarning()
        {
            CallProgram("LoadSettings");
            // The warning is made due, so showing the form must raise it once and then record it
            // as issued.
            AllOptions.Instance.HasDownloadWarningBeenIssued = false;
            int warnings = 0;
            using (Answer<ErrorForm>(f => { warnings++; f.Close(); }))
            using (StartForm form = new StartForm())
            {
                form.Show();
                Assert.Equal(1, warnings);
                Assert.True(AllOptions.Instance.HasDownloadWarningBeenIssued);
                foreach (string name in new[] { "pictureBoxMain", "pictureBox1", "pictureBoxSettings", "pictureBoxExit", "pictureBoxLog" })
                {
                    PictureBox box = Field<PictureBox>(form, name);
                    Assert.NotNull(box.Image);
                    Assert.True(box.Visible);
                }
            }
        }

        /// <summary>
        /// Images are compared by their centre pixel because the form holds its own image instance;
        /// both images must be at least 51 × 51.
        /// </summary>
        private static Color Centre(Image image)
        {
            return ((Bitmap)image).GetPixel(50, 50);
        }

        [Fact]
        public void TheArrowsChangeTheSportAndItsPictureAndTheSettingsSurviveSaveAndLoad()
        {
            // The warning is already marked as issued and no ErrorForm answer is set up, so no
            // dialog should appear.
            AllOptions.Instance.HasDownloadWarningBeenIssued = true;
            AllOptions.Instance.RalmeLioOptions.UserName = "rider";
            AllOptions.Instance.RalmeLioOptions.Password = "secret";
            string photos = Path.Combine(Folder, "new", "photos");
            // This folder does not exist yet; the last assertion expects it once settings are
            // loaded.
            AllOptions.Instance.FileLocations.PhotosFilesDirectory = photos;
            using (StartForm form = new StartForm())
            {
                form.Show();
                PictureBox sport = Field<PictureBox>(form, "pictureBoxMain");
                // Back from the first sport is the last; on from the last is the first.
                Click(Field<Control>(form, "button2"));
                Assert.Equal(SportType.Cross, AllOptions.Instance.CurrentSportType);
                Assert.Equal(Centre(SportTypeHelper.GetImage(SportType.Cross)), Centre(sport.Image));
                // Two steps on from Cross: round to the first sport, then MountainBiking.
                Click(Field<Control>(form, "button1"));
                Click(Field<Control>(form, "button1"));
                Assert.Equal(SportType.MountainBiking, AllOptions.Instance.CurrentSportType);
                Assert.Equal(Centre(SportTypeHelper.GetImage(SportType.MountainBiking)), Centre(sport.Image));
            }

            // Settings saved without an entry for the sport get one at load, and it is saved too.
            AllOptions.Instance.SportSpecificOptionsForSerialization.RemoveAll(o => o.SportType == SportType.MountainBiking);
            CallProgram("SaveSettings");
            // Defaults replace the in-memory options, so only what was saved can come back.
            AllOptions.Instance = AllOptions.Default();
            CallProgram("LoadSettings");
            // This change is made on the entry that was filled in at load, so the second save must
            // store it.
            AllOptions.Instance.CurrentSportOptions.AutoLapDistanceInUnits = 3;
            CallProgram("SaveSettings");
            AllOptions.Instance = AllOptions.Default();
            CallProgram("LoadSettings");
            Assert.Equal(3, AllOptions.Instance.CurrentSportOptions.AutoLapDistanceInUnits);
            Assert.Equal(SportType.MountainBiking, AllOptions.Instance.CurrentSportType);
            // The name and password set before the form opened survive both rounds.
            Assert.True(AllOptions.Instance.RalmeLioOptions.HasSettings);
            Assert.True(Directory.Exists(photos));
        }

        [Fact]
        public void ExitAsksFirstThenOnYesEndsTheProgramAndTheSettingsAreSaved()
        {
            AllOptions.Instance.HasDownloadWarningBeenIssued = true;
            AllOptions.Instance.DistanceOptions.DistanceUnitsToUse = DistanceOptions.DistanceUnits.Miles;
            // The first exit is refused and the second accepted.
            Queue<DialogResult> replies = new Queue<DialogResult>(new[] { DialogResult.No, DialogResult.Yes });
            StartForm start = null;
            bool shownAfterNo = false, timedOut = false;
            // When Main shows the start form, this taps exit, notes whether the form stayed up
            // after No, and if so taps exit again to get Yes.
            using (Answer<YesNoForm>(f => f.DialogResult = replies.Dequeue()))
            using (Answer<StartForm>(f =>
            {
                start = f;
                Click(Field<Control>(f, "pictureBoxExit"));
                shownAfterNo = f.Visible;
                if (shownAfterNo)
                    Click(Field<Control>(f, "pictureBoxExit"));
            }))
            using (Timer limit = new Timer() { Interval = 60000 })
            {
                // If the loop has not ended after 60 s, the timer marks the timeout and exits, so
                // the test fails instead of hanging.
                limit.Tick += delegate { timedOut = true; limit.Stop(); Application.Exit(); };
                limit.Start();
                CallProgram("Main", new object[] { new string[0] });
            }
            Assert.True(shownAfterNo);
            Assert.False(timedOut);
            Assert.False(start.Visible);
            // The settings file written on exit holds the Miles choice as XML.
            Assert.Contains("<DistanceUnitsToUse>Miles</DistanceUnitsToUse>", File.ReadAllText(AllOptions.GetConfigPath()));
        }
    }
}
