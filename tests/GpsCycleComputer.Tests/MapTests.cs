/*
 * Renders tracks onto a 240 by 240 bitmap through MapUtil.DrawMaps and checks pixel colours: the
 * current track in blue, the course in red, the background white. The first test draws without
 * tiles to check placement and zoom; the second registers a TileServer as the only map server,
 * under the name DrawMaps is given, and checks that tiles are fetched only with DownloadEnabled
 * on, are then drawn, and are removed by ClearAllCachedMaps.
 */
using System.Drawing;
using System.IO;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Options;
using GpsCycleComputer.Plot;
using GpsCycleComputer.Utils;
using GpsUtils;
using StandInServer;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class MapTests : TestBase
    {
        /// <summary>
        /// Takes latitude and longitude in pairs and stamps each point with the current time; an
        /// odd count indexes past the end.
        /// </summary>
        private static DataStore Track(params double[] latLng)
        {
            DataStore store = new DataStore();
            for (int i = 0; i < latLng.Length; i += 2)
                store.Add(System.DateTime.UtcNow, new MinimalPointRecord() { Position = new Observation() { Lat = latLng[i], Lng = latLng[i + 1] } });
            return store;
        }

        private static void Draw(MapUtil map, Bitmap bitmap, DataStore current, DataStore course)
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The map name "Lanratra" matches the ServerPair the download test registers; the
                // current track goes in blue and the course in red.
                map.DrawMaps(bitmap, g, false, "Lanratra", null, 1000, " km", current, Color.Blue, 5, false, course, Color.Red, 5, true);
            }
        }

        [Fact]
        public void TheTracksAreDrawnWhereTheirPointsAreWithoutTiles()
        {
            MapUtil map = new MapUtil() { Back_Color = Color.White, Fore_Color = Color.Black };
            map.LoadMaps(AllOptions.Instance.FileLocations.MapsFilesDirectory);
            using (Bitmap bitmap = new Bitmap(240, 240))
            {
                // The current track ends at the centre; the course's only point is due east.
                Draw(map, bitmap, Track(51.5, -0.13, 51.5, -0.12), Track(51.5, -0.11));
                // At this zoom 0.01 degrees of longitude spans 50 px: the track runs from x 70 to
                // the centre at 120, and red at x 178 shows the course point east of the centre.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(100, 120).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(70, 120).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(178, 120).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(120, 60).ToArgb());

                // Zooming in doubles the distances from the centre.
                map.ZoomIn();
                Draw(map, bitmap, Track(51.5, -0.13, 51.5, -0.12), Track(51.5, -0.11));
                // Zoomed in, 0.01 degrees spans 100 px, so the track's start moves to x 20 and the
                // course point to about x 220, clear of x 178.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(20, 120).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(178, 120).ToArgb());
            }
        }

        [Fact]
        public void MissingTilesAreDownloadedOnlyWhenDownloadIsOnAndThenDrawn()
        {
            using (TileServer server = new TileServer(FreePort()))
            {
                server.Start();
                MapTileServerList.Instance.ServerPairList.Clear();
                MapTileServerList.Instance.ServerPairList.Add(new ServerPair("Lanratra", "http://127.0.0.1:" + server.Port + "/"));
                string maps = AllOptions.Instance.FileLocations.MapsFilesDirectory;
                MapUtil map = new MapUtil() { Back_Color = Color.White, Fore_Color = Color.Black };
                map.LoadMaps(maps);
                using (Bitmap bitmap = new Bitmap(240, 240))
                {
                    Draw(map, bitmap, Track(51.5, -0.12), null);
                    // The downloader goes through its queue, fetching nothing while download is off.
                    Assert.True(PumpUntil(() => !Field<bool>(OSMTileDownloader.Instance, "RequestActive"), 30));
                    Assert.Equal(0, server.TilesServed);

                    AllOptions.Instance.PlotOptions.DownloadEnabled = true;
                    Draw(map, bitmap, Track(51.5, -0.12), null);
                    // With download on, waits up to 60 s for at least four tile files anywhere
                    // under the maps folder.
                    Assert.True(PumpUntil(() => Directory.GetFiles(maps, "*.png", SearchOption.AllDirectories).Length >= 4, 60));
                    Draw(map, bitmap, Track(51.5, -0.12), null);
                    Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(200, 30).ToArgb());

                    MapUtils.ClearAllCachedMaps();
                    // Clearing the cache deletes every tile file under the maps folder.
                    Assert.Empty(Directory.GetFiles(maps, "*.png", SearchOption.AllDirectories));
                }
            }
        }
    }
}
