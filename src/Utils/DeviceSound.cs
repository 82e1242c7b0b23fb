using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Plays the embedded sounds through the device API; the call returns when the sound ends, as
    /// the managed buffer must outlive the playing.
    /// </summary>
    public static class DeviceSound
    {
        private const int SND_NODEFAULT = 0x0002;
        private const int SND_MEMORY = 0x0004;

        [DllImport("coredll.dll")]
        private static extern bool PlaySound(byte[] sound, IntPtr hmod, int flags);

        /// <summary>
        /// name is a file in Sounds, e.g. "lap.wav".
        /// </summary>
        public static void Play(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GpsCycleComputer.Sounds." + name))
            {
                byte[] sound = new byte[stream.Length];
                stream.Read(sound, 0, sound.Length);
                PlaySound(sound, IntPtr.Zero, SND_MEMORY | SND_NODEFAULT);
            }
        }
    }
}
