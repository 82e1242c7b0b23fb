/*
 * Create always returns null, so callers get no power requirement object.
 */
namespace GpsCycleComputer.Utils
{
    internal static class GPSPowerRequirementLockCreator
    {
        public static IGPSPowerRequirement Create()
        {
            return null;
        }
    }
}
