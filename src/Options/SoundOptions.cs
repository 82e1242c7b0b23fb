/*
 * Three switches choosing which events play a sound. Default turns all three on, and SelfTest is
 * empty because every bool value is valid.
 */
using System;

namespace GpsCycleComputer.Options
{
    [Serializable]
    public class SoundOptions
    {
        public bool PlayLapSounds { get; set; }
        public bool PlayGPSLostSound { get; set; }
        public bool PlayGPSFoundSound { get; set; }

        public static SoundOptions Default()
        {
            return new SoundOptions() { PlayLapSounds = true, PlayGPSLostSound = true, PlayGPSFoundSound = true };
        }

        public void SelfTest()
        {
        }
    }
}
