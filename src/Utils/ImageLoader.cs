using System.Drawing;
using System.IO;
using System.Reflection;

namespace GpsCycleComputer.Utils
{
    public static class ImageLoader
    {
        /// <summary>
        /// Loads an embedded image by its manifest resource name; null when there is none.
        /// </summary>
        public static Image LoadImage(string manifestResourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                // Copied so the bitmap does not depend on the stream staying open.
                using (Bitmap loaded = new Bitmap(stream))
                {
                    return new Bitmap(loaded);
                }
            }
        }
    }
}
