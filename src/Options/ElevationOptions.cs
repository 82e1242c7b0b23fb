/*
 * Holds the serializable elevation settings: display unit, manual correction in metres, and
 * whether elevation is shown relative. Default gives metres, no correction and absolute elevation.
 * SelfTest repairs stored values in place.
 */
namespace GpsCycleComputer.Options
{
    using System;
    using Language;

    [Serializable]
    public class ElevationOptions
    {
        public enum ElevationUnits
        {
            Metres,
            Feet
        };

        public ElevationUnits ElevationUnitsToUse { get; set; }
        public int ManualElevationCorrectionMetres { get; set; }
        public bool ShowRelativeElevation { get; set; }

        internal static ElevationOptions Default()
        {
            return new ElevationOptions()
            {
                ElevationUnitsToUse = ElevationUnits.Metres,
                ManualElevationCorrectionMetres = 0,
                ShowRelativeElevation = false,
            };
        }

        internal void SelfTest()
        {
            // Math.Abs covers both signs, so -12000 and 12000 are both reset to 0, while exactly
            // 10000 is kept.
            if (Math.Abs(this.ManualElevationCorrectionMetres) > 10000)
            {
                this.ManualElevationCorrectionMetres = 0;
            }
            // An enum field can carry any underlying integer, such as 7, which matches neither
            // member and is replaced by Metres.
            if (this.ElevationUnitsToUse != ElevationUnits.Metres
                && this.ElevationUnitsToUse != ElevationUnits.Feet)
            {
                this.ElevationUnitsToUse = ElevationUnits.Metres;
            }
        }
    }
}
