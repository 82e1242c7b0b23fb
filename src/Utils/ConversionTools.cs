/*
 * Turns metres and metres per second into the units chosen in the options and gives the matching
 * labels. Every call reads AllOptions.Instance afresh, so a changed option takes effect on the
 * next call.
 */
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Speed, pace and elevation in the units the user chose.
    /// </summary>
    public static class ConversionTools
    {
        public static string GetPaceOrSpeedText(SportSpecificOptions sportOptions)
        {
            return LocalText.Get(sportOptions.ShowPaceInsteadOfSpeed ? "Pace" : "Speed");
        }

        public static string GetPaceOrSpeedUnitsName(SportSpecificOptions sportOptions)
        {
            DistanceOptions distance = AllOptions.Instance.DistanceOptions;
            return sportOptions.ShowPaceInsteadOfSpeed ? "min/" + distance.UnitsText : distance.SpeedUnitsText;
        }

        public static double ConvertSpeedToLocalUnitPerHourSpeed(double metresPerSecond)
        {
            // UnitsConversionCoeff is metres per distance unit: 10 m/s is 36000 m per hour, and
            // with a coefficient of 1000 this gives 36.
            return metresPerSecond * 3600 / AllOptions.Instance.DistanceOptions.UnitsConversionCoeff;
        }

        /// <summary>
        /// Pace is minutes per unit; standing still gives a pace of 0.
        /// </summary>
        public static double ConvertSpeedUnitsPerHourToPaceOrSpeed(SportSpecificOptions sportOptions, double unitsPerHour)
        {
            if (!sportOptions.ShowPaceInsteadOfSpeed)
            {
                return unitsPerHour;
            }
            // For example, 12 units per hour gives 60 / 12 = 5 minutes per unit; zero or negative
            // speed gives 0 rather than dividing by it.
            return unitsPerHour <= 0 ? 0 : 60 / unitsPerHour;
        }

        public static double ConvertElevation(double metres)
        {
            if (AllOptions.Instance.ElevationOptions.ElevationUnitsToUse == ElevationOptions.ElevationUnits.Feet)
            {
                return metres / 0.3048;
            }
            return metres;
        }

        public static string GetElevationText()
        {
            return LocalText.Get(AllOptions.Instance.ElevationOptions.ElevationUnitsToUse == ElevationOptions.ElevationUnits.Feet
                ? "feet" : "metres");
        }
    }
}
