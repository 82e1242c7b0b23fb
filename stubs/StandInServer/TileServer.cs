// Stand-in map tile server: GET /z/x/y.png answers a 256x256 PNG, a plain grid with its z/x/y.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace StandInServer
{
    public class TileServer : HttpStandIn
    {
        public TileServer(int port) : base(port)
        {
        }

        public int TilesServed { get; private set; }

        protected override void Handle(HttpListenerContext context)
        {
            Match m = Regex.Match(context.Request.Url.AbsolutePath, @"/(\d+)/(\d+)/(\d+)\.png$");
            if (!m.Success)
            {
                context.Response.StatusCode = 404;
                return;
            }
            using (Bitmap tile = new Bitmap(256, 256))
            using (Graphics g = Graphics.FromImage(tile))
            using (Pen pen = new Pen(Color.LightGray))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.Beige);
                for (int i = 0; i < 256; i += 32)
                {
                    g.DrawLine(pen, i, 0, i, 255);
                    g.DrawLine(pen, 0, i, 255, i);
                }
                g.DrawRectangle(Pens.Gray, 0, 0, 255, 255);
                g.DrawString(m.Groups[1].Value + "/" + m.Groups[2].Value + "/" + m.Groups[3].Value, font, Brushes.Gray, 4, 4);
                tile.Save(png, ImageFormat.Png);
                context.Response.ContentType = "image/png";
                context.Response.ContentLength64 = png.Length;
                png.WriteTo(context.Response.OutputStream);
            }
            TilesServed++;
        }
    }
}
