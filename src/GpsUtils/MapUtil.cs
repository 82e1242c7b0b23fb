/*
 * Renders the map into the back buffer in Web Mercator pixel space. The view centres on the last
 * point of the current track, or else of the course. A zoom level is chosen to fit both tracks,
 * and tiles, tracks and scale bar are all placed with the same left/top pixel offset. Tiles come
 * from an in-memory dictionary, else from the maps folder; a missing file is queued for download
 * and left blank for this drawing. The dictionary is emptied and its bitmaps disposed by LoadMaps
 * and whenever it reaches MaxTilesInMemory entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Options;
using GpsCycleComputer.Plot;

namespace GpsUtils
{
    /// <summary>
    /// Draws the map: the cached OpenStreetMap tiles (maps folder\zoom\x\y.png) around the
    /// tracks, queueing the missing ones for download, then the course and the current track and
    /// a scale. The view follows the last current point (else the course), fitted so both tracks
    /// show; ZoomValue scales that fit by powers of two and the screen shift pans it.
    /// </summary>
    public class MapUtil
    {
        private const int TileSize = 256;
        /// <summary>
        /// Upper bound on the fitted zoom, and the zoom used when every point lies on the centre.
        /// </summary>
        private const int SinglePointZoomLevel = 16;
        private const int MinZoomLevel = 1;
        private const int MaxZoomLevel = 18;
        private const int MaxTilesInMemory = 48;
        private const double EarthCircumferenceM = 40075016.686;

        private string mapsDirectory = string.Empty;
        /// <summary>
        /// Keyed by tile file path; the bitmaps are owned here and disposed by ClearMemory.
        /// </summary>
        private readonly Dictionary<string, Bitmap> tilesInMemory = new Dictionary<string, Bitmap>();

        public MapUtil()
        {
            // A ZoomValue of 1 leaves the fitted zoom level unchanged.
            ZoomValue = 1;
        }

        public double ZoomValue { get; set; }
        public int ScreenShiftX { get; set; }
        public int ScreenShiftY { get; set; }
        public int ScreenShiftSaveX { get; set; }
        public int ScreenShiftSaveY { get; set; }
        public Color Back_Color { get; set; }
        public Color Fore_Color { get; set; }

        public void LoadMaps(string dir)
        {
            ClearMemory();
            mapsDirectory = dir;
        }

        public void ZoomIn()
        {
            // ZoomValue moves in powers of two, capped at 2^18 either way; ChooseZoomLevel still
            // clamps the resulting level to 1..18.
            if (ZoomValue < (1 << MaxZoomLevel))
                ZoomValue *= 2;
        }

        public void ZoomOut()
        {
            if (ZoomValue > 1.0 / (1 << MaxZoomLevel))
                ZoomValue /= 2;
        }

        public void ClearMemory()
        {
            foreach (Bitmap tile in tilesInMemory.Values)
            {
                tile.Dispose();
            }
            tilesInMemory.Clear();
        }

        /// <summary>
        /// While dragging, the last image is shown shifted by the drag so far.
        /// </summary>
        public void DrawMovingImage(Graphics g, Bitmap backBuffer)
        {
            g.Clear(Back_Color);
            // The image is offset by the drag made since the shift was last saved.
            g.DrawImage(backBuffer, ScreenShiftX - ScreenShiftSaveX, ScreenShiftY - ScreenShiftSaveY);
        }

        /// <summary>
        /// MapControl passes false and null for reserved and reservedTarget; they are not used.
        /// unitsConversionCoeff is metres per unit of unitsText.
        /// </summary>
        public void DrawMaps(Bitmap backBuffer, Graphics g, bool reserved, string tileServerName, object reservedTarget,
            double unitsConversionCoeff, string unitsText,
            DataStore current, Color currentColor, int currentWidth, bool currentDots,
            DataStore course, Color courseColor, int courseWidth, bool courseDots)
        {
            g.Clear(Back_Color);
            // With no points in either track, only the background is drawn.
            Observation centre = LastPoint(current) ?? LastPoint(course);
            if (centre == null)
            {
                return;
            }
            int width = backBuffer.Width;
            int height = backBuffer.Height;
            int zoom = ChooseZoomLevel(centre, width, height, current, course);
            // The world's width in pixels at this zoom; at zoom 16 that is 256 × 65536 =
            // 16,777,216.
            double scale = TileSize * Math.Pow(2, zoom);
            // World pixel of the screen's top-left corner; a positive shift lowers it, which moves
            // the map right or down.
            double left = X(centre.Lng) * scale - width / 2 - ScreenShiftX;
            double top = Y(centre.Lat) * scale - height / 2 - ScreenShiftY;

            DrawTiles(g, tileServerName, zoom, left, top, width, height);
            DrawTrack(g, course, courseColor, courseWidth, courseDots, scale, left, top);
            DrawTrack(g, current, currentColor, currentWidth, currentDots, scale, left, top);
            DrawScale(g, centre.Lat, zoom, unitsConversionCoeff, unitsText, height);
        }

        private static Observation LastPoint(DataStore store)
        {
            return store == null || store.Count == 0 ? null : store[store.Count - 1];
        }

        /// <summary>Longitude to the 0..1 west-to-east share of the Mercator world.</summary>
        internal static double X(double lng)
        {
            // Example: longitude -180 gives 0, 0 gives 0.5 and 180 gives 1.
            return (lng + 180) / 360;
        }

        /// <summary>Latitude to the 0..1 north-to-south share of the Mercator world.</summary>
        internal static double Y(double lat)
        {
            double phi = lat * Math.PI / 180;
            // Example: latitude 0 gives tan 0 + 1/cos 0 = 1, log 1 = 0, so 0.5; the value grows
            // without bound towards the poles.
            return (1 - Math.Log(Math.Tan(phi) + 1 / Math.Cos(phi)) / Math.PI) / 2;
        }

        /// <summary>
        /// The deepest zoom level at which every point of both tracks fits around the centre,
        /// then moved by ZoomValue's power of two.
        /// </summary>
        private int ChooseZoomLevel(Observation centre, int width, int height, DataStore current, DataStore course)
        {
            double dx = 0, dy = 0;
            foreach (DataStore store in new DataStore[] { current, course })
            {
                for (int i = 0; store != null && i < store.Count; i++)
                {
                    // Largest distance of any point from the centre, as a share of the world,
                    // across both tracks.
                    dx = Math.Max(dx, Math.Abs(X(store[i].Lng) - X(centre.Lng)));
                    dy = Math.Max(dy, Math.Abs(Y(store[i].Lat) - Y(centre.Lat)));
                }
            }
            double fit = SinglePointZoomLevel;
            if (dx > 0)
                fit = Math.Min(fit, Math.Log((width / 2 - 10) / (TileSize * dx), 2));
            if (dy > 0)
                fit = Math.Min(fit, Math.Log((height / 2 - 10) / (TileSize * dy), 2));
            int zoom = (int)Math.Floor(fit) + (int)Math.Round(Math.Log(ZoomValue, 2));
            return Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, zoom));
        }

        internal string TilePath(int zoom, int x, int y)
        {
            // Tiles are stored as zoom\x\y.png under the maps folder.
            return GpsCycleComputer.Utils.PathBuilder.PathFromDirectoryAndName(mapsDirectory, zoom + @"\" + x + @"\" + y + ".png");
        }

        internal static string TileUrl(string tileServerName, int zoom, int x, int y)
        {
            return MapTileServerList.Instance.SafeGetUrl(tileServerName) + zoom + "/" + x + "/" + y + ".png";
        }

        private void DrawTiles(Graphics g, string tileServerName, int zoom, double left, double top, int width, int height)
        {
            // The number of tile columns and rows at this zoom.
            int tilesAcross = 1 << zoom;
            // Rows run from the tile holding the top edge until a tile would start below the
            // bottom edge; columns likewise.
            for (int ty = (int)Math.Floor(top / TileSize); ty * TileSize < top + height; ty++)
            {
                for (int tx = (int)Math.Floor(left / TileSize); tx * TileSize < left + width; tx++)
                {
                    // Rows beyond the north or south end of the world have no tile and are
                    // skipped.
                    if (ty < 0 || ty >= tilesAcross)
                        continue;
                    // Columns wrap round the world: with 4 tiles across, tx = -1 gives ((-1 % 4) +
                    // 4) % 4 = 3.
                    int x = ((tx % tilesAcross) + tilesAcross) % tilesAcross;
                    Bitmap tile = GetTile(tileServerName, zoom, x, ty);
                    if (tile != null)
                        g.DrawImage(tile, (int)Math.Round(tx * TileSize - left), (int)Math.Round(ty * TileSize - top));
                }
            }
        }

        /// <summary>
        /// A cached tile, from memory or the maps folder; a missing one is queued for download.
        /// </summary>
        private Bitmap GetTile(string tileServerName, int zoom, int x, int y)
        {
            string path = TilePath(zoom, x, y);
            Bitmap tile;
            // Tiles held in memory are returned without checking that the file still exists.
            if (tilesInMemory.TryGetValue(path, out tile))
                return tile;
            if (!File.Exists(path))
            {
                GpsCycleComputer.Utils.OSMTileDownloader.Instance.QueueRequest(new GpsCycleComputer.Utils.OSMTileDownloader.Request()
                {
                    Url = TileUrl(tileServerName, zoom, x, y),
                    Destination = path
                });
                // Null leaves a gap; the tile is drawn on a later call once its file exists.
                return null;
            }
            try
            {
                // The file is read whole into memory before the bitmap is built from it.
                using (MemoryStream data = new MemoryStream(File.ReadAllBytes(path)))
                {
                    tile = new Bitmap(data);
                }
            }
            catch (Exception e)
            {
                GpsUtils.Utils.log.Error("unreadable map tile " + path, e);
                // An unreadable file is logged and skipped but not queued again, since the file
                // exists.
                return null;
            }
            // The whole cache is emptied before adding, rather than one tile being evicted.
            if (tilesInMemory.Count >= MaxTilesInMemory)
                ClearMemory();
            tilesInMemory[path] = tile;
            return tile;
        }

        private static void DrawTrack(Graphics g, DataStore store, Color color, int width, bool dots, double scale, double left, double top)
        {
            if (store == null || store.Count == 0)
                return;
            Point[] points = new Point[store.Count];
            for (int i = 0; i < store.Count; i++)
            {
                // Points use the same projection and offset as the tiles, so the track lines up
                // with them.
                points[i] = new Point((int)Math.Round(X(store[i].Lng) * scale - left), (int)Math.Round(Y(store[i].Lat) * scale - top));
            }
            // A single point cannot form a line, so it is drawn as a dot like dot mode: a filled
            // circle of diameter width centred on the point.
            if (dots || points.Length == 1)
            {
                using (Brush brush = new SolidBrush(color))
                {
                    foreach (Point p in points)
                        g.FillEllipse(brush, p.X - width / 2, p.Y - width / 2, width, width);
                }
                return;
            }
            using (Pen pen = new Pen(color, width))
            {
                pen.LineJoin = LineJoin.Round;
                g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// A bar of a round length (1, 2 or 5 times a power of ten units) of at most 100 pixels.
        /// </summary>
        private void DrawScale(Graphics g, double lat, int zoom, double unitsConversionCoeff, string unitsText, int height)
        {
            // Example: at latitude 0 and zoom 16, 40075016.686 / 16777216 ≈ 2.389 metres per
            // pixel.
            double metresPerPixel = EarthCircumferenceM * Math.Cos(lat * Math.PI / 180) / (TileSize * Math.Pow(2, zoom));
            double unitsPerPixel = metresPerPixel / unitsConversionCoeff;
            double most = 100 * unitsPerPixel;
            // Continuing with metres (coefficient 1): most ≈ 238.9, so length starts at 100, 500
            // is too long, 200 fits, and the bar is round(200 / 2.389) = 84 pixels.
            double length = Math.Pow(10, Math.Floor(Math.Log10(most)));
            if (length * 5 <= most)
                length *= 5;
            else if (length * 2 <= most)
                length *= 2;
            int pixels = (int)Math.Round(length / unitsPerPixel);
            int y = height - 10;
            using (Pen pen = new Pen(Fore_Color, 2))
            using (Brush brush = new SolidBrush(Fore_Color))
            using (Font font = new Font("Tahoma", 8F, FontStyle.Regular))
            {
                g.DrawLine(pen, 10, y, 10 + pixels, y);
                g.DrawLine(pen, 10, y - 5, 10, y);
                g.DrawLine(pen, 10 + pixels, y - 5, 10 + pixels, y);
                // The label shows at most three decimals, followed by the units text.
                g.DrawString(length.ToString("0.###") + unitsText, font, brush, 14, y - 20);
            }
        }
    }
}
