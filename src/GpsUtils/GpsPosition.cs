/*
 * Holds one fix in the driver's native field layout, so its public fields can be filled either by
 * marshalling from the driver or one by one by the NMEA parser. Whether each value is valid lives
 * in a bit of dwValidFields, read and written through the paired properties. AvailableAltitude
 * chooses between sea-level and ellipsoid altitude through a static field shared by every
 * instance. That choice is made by the first query that finds either altitude valid, and it holds
 * until ResetWhichAltitude.
 */
using System;
using System.Runtime.InteropServices;

namespace GpsUtils
{
    /// <summary>
    /// Managed form of the platform GPS driver's GPS_POSITION record (gpsapi.h), laid out field by
    /// field up to the satellite count so the driver's record can be read straight into it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class GpsPosition
    {
        /// <summary>
        /// Bits of dwValidFields; the driver sets them itself, so their values must match what it
        /// writes.
        /// </summary>
        public const uint GPS_VALID_UTC_TIME = 0x00000001;
        public const uint GPS_VALID_LATITUDE = 0x00000002;
        public const uint GPS_VALID_LONGITUDE = 0x00000004;
        public const uint GPS_VALID_SPEED = 0x00000008;
        public const uint GPS_VALID_HEADING = 0x00000010;
        public const uint GPS_VALID_ALTITUDE_WRT_SEA_LEVEL = 0x00000040;
        public const uint GPS_VALID_ALTITUDE_WRT_ELLIPSOID = 0x00000080;
        public const uint GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION = 0x00000200;
        public const uint GPS_VALID_SATELLITE_COUNT = 0x00000800;

        /// <summary>Size of the whole native record, satellite arrays included.</summary>
        public const int NativeSize = 344;

        /// <summary>
        /// With sequential layout, the order and types of these fields must match the native
        /// record; ReadDriverPosition writes dwVersion at offset 0 and dwSize at offset 4.
        /// </summary>
        public uint dwVersion;
        public uint dwSize;
        public uint dwValidFields;
        public uint dwFlags;
        /// <summary>
        /// UTC date and time of the fix; the NMEA parser fills all but day of week and
        /// milliseconds.
        /// </summary>
        public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        public double dblLatitude;
        public double dblLongitude;
        public float flSpeed;
        public float flHeading;
        public double dblMagneticVariation;
        public float flAltitudeWRTSeaLevel;
        public float flAltitudeWRTEllipsoid;
        /// <summary>
        /// The NMEA parser stores the GGA quality number here, or 0 without a fix.
        /// </summary>
        public int FixQuality;
        public int FixType;
        public int SelectionType;
        public float flPositionDilutionOfPrecision;
        public float flHorizontalDilutionOfPrecision;
        public float flVerticalDilutionOfPrecision;
        public uint dwSatelliteCount;

        private enum AltitudeSource { Unknown, SeaLevel, Ellipsoid }

        /// <summary>
        /// Which altitude AvailableAltitude reports is chosen once, from the first fix that has an
        /// altitude, so that it does not jump between the two during an activity.
        /// </summary>
        private static AltitudeSource whichAltitude = AltitudeSource.Unknown;

        /// <summary>
        /// Lets the next altitude query choose again.
        /// </summary>
        public static void ResetWhichAltitude()
        {
            whichAltitude = AltitudeSource.Unknown;
        }

        private bool GetValid(uint flag)
        {
            return (dwValidFields & flag) != 0;
        }

        /// <summary>
        /// Clearing uses the complement of the flag, so only that one bit changes.
        /// </summary>
        private void SetValid(uint flag, bool value)
        {
            if (value)
                dwValidFields |= flag;
            else
                dwValidFields &= ~flag;
        }

        public bool LatitudeValid { get { return GetValid(GPS_VALID_LATITUDE); } set { SetValid(GPS_VALID_LATITUDE, value); } }
        public bool LongitudeValid { get { return GetValid(GPS_VALID_LONGITUDE); } set { SetValid(GPS_VALID_LONGITUDE, value); } }
        public bool SpeedValid { get { return GetValid(GPS_VALID_SPEED); } set { SetValid(GPS_VALID_SPEED, value); } }
        public bool SeaLevelAltitudeValid { get { return GetValid(GPS_VALID_ALTITUDE_WRT_SEA_LEVEL); } set { SetValid(GPS_VALID_ALTITUDE_WRT_SEA_LEVEL, value); } }
        public bool EllipsoidAltitudeValid { get { return GetValid(GPS_VALID_ALTITUDE_WRT_ELLIPSOID); } set { SetValid(GPS_VALID_ALTITUDE_WRT_ELLIPSOID, value); } }
        /// <summary>
        /// Read-only, because the NMEA parser sets this bit directly through SetFloat.
        /// </summary>
        public bool HorizontalDilutionOfPrecisionValid { get { return GetValid(GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION); } }

        public double Latitude { get { return dblLatitude; } }
        public double Longitude { get { return dblLongitude; } }

        /// <summary>Knots.</summary>
        public float Speed { get { return flSpeed; } set { flSpeed = value; } }

        public float HorizontalDilutionOfPrecision { get { return flHorizontalDilutionOfPrecision; } }

        /// <summary>
        /// Ellipsoid wins when both are valid. Example: if the first fix queried has only sea level
        /// valid, SeaLevel is kept even when later fixes carry an ellipsoid altitude. With neither
        /// valid, the choice stays Unknown and is retried on the next query.
        /// </summary>
        private AltitudeSource ChosenAltitude()
        {
            if (whichAltitude == AltitudeSource.Unknown)
            {
                if (EllipsoidAltitudeValid)
                    whichAltitude = AltitudeSource.Ellipsoid;
                else if (SeaLevelAltitudeValid)
                    whichAltitude = AltitudeSource.SeaLevel;
            }
            return whichAltitude;
        }

        public bool AvailableAltitudeValid
        {
            get
            {
                switch (ChosenAltitude())
                {
                    case AltitudeSource.Ellipsoid: return EllipsoidAltitudeValid;
                    case AltitudeSource.SeaLevel: return SeaLevelAltitudeValid;
                    // While no choice has been made, the altitude counts as unavailable.
                    default: return false;
                }
            }
        }

        /// <summary>Metres.</summary>
        public double AvailableAltitude
        {
            // While the choice is Unknown, the ellipsoid field is returned, which
            // AvailableAltitudeValid then reports as invalid.
            get { return ChosenAltitude() == AltitudeSource.SeaLevel ? flAltitudeWRTSeaLevel : flAltitudeWRTEllipsoid; }
        }

        public GpsPosition ShallowClone()
        {
            // Every field is a value type, so the copy shares nothing with the original.
            return (GpsPosition)MemberwiseClone();
        }

        public override string ToString()
        {
            // Formatting reads AvailableAltitude, so printing a fix can make the shared altitude
            // choice.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "valid=0x{0:X} lat={1} lng={2} speed={3}kn alt={4}m hdop={5}",
                dwValidFields, dblLatitude, dblLongitude, flSpeed, AvailableAltitude, flHorizontalDilutionOfPrecision);
        }
    }
}
