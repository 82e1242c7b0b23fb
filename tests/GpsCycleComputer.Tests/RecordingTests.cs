using System;
using System.IO;
using System.Linq;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class RecordingTests : TestBase
    {
        [Fact]
        public void ARunThroughTheRecordingScreenEndsInTheLogAndItsFile()
        {
            // No fix, then 8 fixes heading north about 111 m apart at 10 knots.
            string track = Path.Combine(Folder, "route.txt");
            File.WriteAllLines(track, new[] { ",,,," }.Concat(
                Enumerable.Range(0, 8).Select(i => (51.5 + 0.001 * i).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",-0.12,20,10,1.2")));
            Environment.SetEnvironmentVariable("WINCE_GPS_TRACK", track);
            AllOptions.Instance.GPSOptions.CollectionMethod = GPSOptions.GPSCollectionMethod.GPSAPI;
            AllOptions.Instance.GPSOptions.DropFirstN = 2;
            AllOptions.Instance.CurrentSportType = SportType.Running;
            AllOptions.Instance.GetOptionsFor(SportType.Running).AutoLapDistanceInUnits = 0.5;
            try
            {
                ActivityDetails details;
                using (ActionForm form = new ActionForm())
                {
                    form.Show();
                    PumpUntil(() => false, 10.5);
                    details = form.Finish();
                }

                Assert.NotNull(details);
                Assert.Same(details, ActivityLog.Instance.Activities.Single());
                Assert.Equal(SportType.Running, details.SportType);
                // The lock comes with the second fix, so 7 fixes and 6 steps are recorded, an
                // auto lap falling after the fifth step.
                Assert.InRange(details.TotalDistanceM, 6 * 111.1, 6 * 111.3);
                Assert.Equal(2, details.Laps.Count);
                Assert.InRange(details.Laps[0].TotalDistanceM, 499, 501);
                Assert.NotNull(details.Photos);

                string[] lines = File.ReadAllLines(details.LanratraPath);
                Assert.Equal("lanratra 1", lines[0]);
                Assert.StartsWith("S,", lines[1]);
                Assert.Equal(7 + 2, lines.Count(l => l.StartsWith("T,")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINCE_GPS_TRACK", null);
            }
        }
    }
}
