// Stand-in for Microsoft.WindowsMobile.Forms.CameraCaptureDialog (the device camera). ShowDialog
// "takes" a blank placeholder photo: it writes a plain grey JPEG to InitialDirectory/DefaultFileName,
// sets FileName and returns OK.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode { Still = 0, VideoOnly = 1, VideoWithAudio = 2 }
    public enum CameraCaptureStillQuality { Default = 0, Low = 1, Normal = 2, High = 3 }

    public class CameraCaptureDialog : IDisposable
    {
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public string FileName { get; private set; }
        /// <summary>
        /// Mode and StillQuality are stored but never read in this stub: ShowDialog always writes
        /// the same grey still JPEG, even for VideoOnly or VideoWithAudio, unlike the device
        /// dialog, which records video in those modes.
        /// </summary>
        public CameraCaptureMode Mode { get; set; }
        public CameraCaptureStillQuality StillQuality { get; set; }

        public DialogResult ShowDialog()
        {
            string dir = string.IsNullOrEmpty(InitialDirectory) ? "." : InitialDirectory;
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, string.IsNullOrEmpty(DefaultFileName) ? "photo.jpg" : DefaultFileName);
            using (Bitmap photo = new Bitmap(320, 240))
            using (Graphics g = Graphics.FromImage(photo))
            {
                g.Clear(Color.Gray);
                photo.Save(path, ImageFormat.Jpeg);
            }
            FileName = path;
            return DialogResult.OK;
        }

        public void Dispose()
        {
        }
    }
}
