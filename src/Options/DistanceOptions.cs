/*
 * Holds the chosen distance unit and derives from it the distance and speed labels and the
 * metres-per-unit factor. Default picks kilometres. SelfTest resets any number outside the enum,
 * such as 7, to kilometres.
 */
using System;

namespace GpsCycleComputer.Options
{
    [Serializable]
    public class DistanceOptions
    {
        public enum DistanceUnits
        {
            Miles = 0,
            Kilometres = 1,
            Knots = 2
        }

        public DistanceUnits DistanceUnitsToUse { get; set; }

        public static DistanceOptions Default()
        {
            return new DistanceOptions() { DistanceUnitsToUse = DistanceUnits.Kilometres };
        }

        public void SelfTest()
        {
            if (!Enum.IsDefined(typeof(DistanceUnits), DistanceUnitsToUse))
            {
                DistanceUnitsToUse = DistanceUnits.Kilometres;
            }
        }

        public string UnitsText
        {
            get
            {
                switch (DistanceUnitsToUse)
                {
                    case DistanceUnits.Miles: return "mi";
                    case DistanceUnits.Knots: return "nm";
                    // This branch covers Kilometres and any undefined value, so the labels fall
                    // back to km even before SelfTest has run.
                    default: return "km";
                }
            }
        }

        public string SpeedUnitsText
        {
            get
            {
                switch (DistanceUnitsToUse)
                {
                    case DistanceUnits.Miles: return "mph";
                    case DistanceUnits.Knots: return "kn";
                    default: return "km/h";
                }
            }
        }

        /// <summary>
        /// Metres in one unit of distance.
        /// </summary>
        public double UnitsConversionCoeff
        {
            get
            {
                switch (DistanceUnitsToUse)
                {
                    // Dividing metres by this factor gives the chosen unit. Example: 5000 m is
                    // 5000 / 1000 = 5 km, or 5000 / 1609.334 ≈ 3.107 in Miles.
                    case DistanceUnits.Miles: return 1609.334;
                    case DistanceUnits.Knots: return 1852;
                    default: return 1000;
                }
            }
        }
    }
}
