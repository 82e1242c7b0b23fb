namespace GpsCycleComputer.Engine
{
    using GpsUtils;

    // This class encapsulate the logic of calling Gps singleton object
    // in our app; in particular, we need to avoid calling StartGPSService
    // at the wrong time
    internal static class GPSService
    {
        static bool Started = false;

        public static void EnsureStarted()
        {
            if (!Started)
            {
                GpsUtils.Gps.StartGpsService();
            }
            // The flag is set after the call, so if StartGpsService throws, the next call tries
            // again.
            Started = true;
        }
    }
}
