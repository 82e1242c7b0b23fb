/*
 * Reads fixes from the receiver in one of two modes, chosen by setOptions before Open. In driver
 * mode, GPSGetPosition fills a zeroed native buffer that is marshalled into a GpsPosition. In
 * serial mode, received text is buffered and split into lines, and each GGA or RMC sentence
 * updates one accumulating GpsPosition. GetPosition dispatches on the mode and returns null when
 * the receiver is closed, when the driver call fails, or when no sentence has parsed within
 * MaximumAgeMs. The static parsing helpers write only into the position they are given, setting or
 * clearing the dwValidFields bit of each field.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace GpsUtils
{
    /// <summary>
    /// The GPS receiver, read either through the platform GPS driver (gpsapi.dll, GPSAPI) or, when
    /// a COM port is chosen in the GPS settings (GCCAPI), from the NMEA sentences on that port.
    /// </summary>
    public class Gps
    {
        /// <summary>A fix older than this is not reported.</summary>
        private const int MaximumAgeMs = 3000;

        /// <summary>
        /// Read by Opened, Open and GetPosition; Opened checks the handle of whatever mode is set
        /// at that moment.
        /// </summary>
        private bool _useGcc;
        private int _comPort;
        private int _baudRate;

        /// <summary>
        /// Zero means the driver device is closed.
        /// </summary>
        private IntPtr _device = IntPtr.Zero;
        private SerialPort _port;
        /// <summary>
        /// Text received but not yet ending in a newline; a sentence split across two reads is
        /// completed by the next read.
        /// </summary>
        private string _pending = string.Empty;
        /// <summary>
        /// The one fix that every parsed sentence updates; fields a sentence does not carry keep
        /// their last values.
        /// </summary>
        private GpsPosition _nmeaPosition;
        /// <summary>
        /// Time of the last sentence that parsed; it stays at its default until one does, which
        /// makes a new fix count as stale.
        /// </summary>
        private DateTime _nmeaPositionTime;

        [DllImport("coredll.dll")]
        private static extern IntPtr ActivateService(string devKey, int clientInfo);

        [DllImport("gpsapi.dll")]
        private static extern IntPtr GPSOpenDevice(IntPtr hNewLocationData, IntPtr hDeviceStateChange, string szDeviceName, int dwFlags);

        [DllImport("gpsapi.dll")]
        private static extern int GPSCloseDevice(IntPtr hGPSDevice);

        [DllImport("gpsapi.dll")]
        private static extern int GPSGetPosition(IntPtr hGPSDevice, IntPtr pGPSPosition, int dwMaximumAge, int dwFlags);

        /// <summary>
        /// Starts the platform's GPS intermediate driver service.
        /// </summary>
        public static void StartGpsService()
        {
            ActivateService("GPSID", 0);
        }

        /// <summary>
        /// Only stores the settings; they take effect at the next Open.
        /// </summary>
        public void setOptions(bool useGcc, int comPort, int baudRate)
        {
            _useGcc = useGcc;
            _comPort = comPort;
            _baudRate = baudRate;
        }

        public bool Opened
        {
            get { return _useGcc ? _port != null : _device != IntPtr.Zero; }
        }

        /// <summary>
        /// Returns 1 when the receiver is open, 0 when it could not be opened.
        /// </summary>
        public int Open()
        {
            if (Opened)
            {
                // An open receiver reports success without being reopened.
                return 1;
            }
            if (!_useGcc)
            {
                // No event handles are passed, so fixes are fetched by polling GPSGetPosition.
                _device = GPSOpenDevice(IntPtr.Zero, IntPtr.Zero, null, 0);
                return _device != IntPtr.Zero ? 1 : 0;
            }
            try
            {
                SerialPort port = new SerialPort("COM" + _comPort, _baudRate);
                port.NewLine = "\r\n";
                port.Open();
                _port = port;
                // A new port starts with no pending text and no fix, so nothing from an earlier
                // session is reported.
                _pending = string.Empty;
                _nmeaPosition = null;
                return 1;
            }
            catch (Exception e)
            {
                // Any failure to create or open the port is logged and reported as 0, leaving
                // _port null.
                GpsUtils.Utils.log.Error("failed to open COM" + _comPort, e);
                return 0;
            }
        }

        public void Close()
        {
            // Both handles are checked whatever the mode, so anything open is closed and its
            // handle cleared even if setOptions changed the mode in between.
            if (_device != IntPtr.Zero)
            {
                GPSCloseDevice(_device);
                _device = IntPtr.Zero;
            }
            if (_port != null)
            {
                try
                {
                    _port.Close();
                }
                catch (Exception e)
                {
                    GpsUtils.Utils.log.Error("failed to close COM" + _comPort, e);
                }
                // The port is dropped even when closing it threw, so Opened becomes false.
                _port = null;
            }
        }

        /// <summary>
        /// The latest fix, or null when there is none.
        /// </summary>
        public GpsPosition GetPosition()
        {
            if (!Opened)
            {
                return null;
            }
            return _useGcc ? ReadNmeaPosition() : ReadDriverPosition();
        }

        private GpsPosition ReadDriverPosition()
        {
            IntPtr buffer = Marshal.AllocHGlobal(GpsPosition.NativeSize);
            try
            {
                // The whole record is zeroed first; only the version and size header are then
                // written before the call.
                for (int i = 0; i < GpsPosition.NativeSize; i++)
                {
                    Marshal.WriteByte(buffer, i, 0);
                }
                Marshal.WriteInt32(buffer, 0, 1);                        // dwVersion
                Marshal.WriteInt32(buffer, 4, GpsPosition.NativeSize);   // dwSize
                // The driver is asked for a fix no older than MaximumAgeMs; any non-zero result
                // gives null.
                if (GPSGetPosition(_device, buffer, MaximumAgeMs, 0) != 0)
                {
                    return null;
                }
                // Only the managed fields, up to the satellite count, are copied out; the buffer
                // is freed in either case.
                return (GpsPosition)Marshal.PtrToStructure(buffer, typeof(GpsPosition));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads whatever the port holds, folds every complete sentence into the current fix, and
        /// returns a copy of it while it is fresh.
        /// </summary>
        private GpsPosition ReadNmeaPosition()
        {
            try
            {
                _pending += _port.ReadExisting();
            }
            catch (Exception e)
            {
                // A read failure is logged, and parsing goes on with the text already pending.
                GpsUtils.Utils.log.Error("failed to read COM" + _comPort, e);
            }
            int end;
            while ((end = _pending.IndexOf('\n')) >= 0)
            {
                // Trim removes the carriage return of the CRLF line end; the rest of the buffer
                // waits for its own newline.
                string sentence = _pending.Substring(0, end).Trim();
                _pending = _pending.Substring(end + 1);
                if (_nmeaPosition == null)
                {
                    _nmeaPosition = new GpsPosition();
                }
                if (ParseSentence(sentence, _nmeaPosition))
                {
                    // Any parsed GGA or RMC refreshes the time, even one reporting no fix; other
                    // sentences leave the fix ageing.
                    _nmeaPositionTime = DateTime.UtcNow;
                }
            }
            // Example: a last parse 3.5 seconds ago gives 3500 ms, over 3000, so null is returned
            // until another sentence parses.
            if (_nmeaPosition == null || (DateTime.UtcNow - _nmeaPositionTime).TotalMilliseconds > MaximumAgeMs)
            {
                return null;
            }
            // A copy is returned, so later sentences changing the accumulator do not alter what
            // the caller holds.
            return _nmeaPosition.ShallowClone();
        }

        /// <summary>
        /// Folds one NMEA sentence (GGA or RMC, any talker) into position. Returns false, leaving
        /// position as it was, for other sentences, bad checksums and malformed fields.
        /// </summary>
        internal static bool ParseSentence(string sentence, GpsPosition position)
        {
            // Anything shorter than 7 characters or not starting with '$' is rejected at once.
            if (sentence.Length < 7 || sentence[0] != '$')
                return false;
            int star = sentence.IndexOf('*');
            // The checksum is optional; when present, the XOR of every character between '$' and
            // '*' must equal the hex number after '*'.
            if (star >= 0)
            {
                int sum = 0;
                for (int i = 1; i < star; i++)
                    sum ^= sentence[i];
                int expected;
                if (!int.TryParse(sentence.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out expected)
                    || expected != sum)
                    return false;
                // The checksum is cut off so it does not stick to the last field.
                sentence = sentence.Substring(0, star);
            }
            string[] f = sentence.Split(',');
            try
            {
                // The first field is '$', a two-letter talker and the type, so from index 3 on it
                // gives the type for any talker: "$GPRMC" and "$GNRMC" both give "RMC".
                switch (f[0].Substring(3))
                {
                    case "GGA":
                        return ParseGga(f, position);
                    case "RMC":
                        return ParseRmc(f, position);
                    default:
                        return false;
                }
            }
            catch (FormatException)
            {
                // A field list too short for the parser, or a field that is not a number, makes
                // the sentence count as unparsed.
                return false;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        // $--GGA,time,lat,N,lon,E,fix quality,satellites,HDOP,altitude,M,geoid separation,M,...
        private static bool ParseGga(string[] f, GpsPosition p)
        {
            // A fix is an empty-free quality field other than "0"; without one, position, HDOP and
            // altitudes are marked invalid.
            bool fix = f[6].Length > 0 && f[6] != "0";
            SetLatLng(fix, f, 2, p);
            p.FixQuality = fix ? int.Parse(f[6], CultureInfo.InvariantCulture) : 0;
            SetFloat(fix, f[8], ref p.flHorizontalDilutionOfPrecision, ref p.dwValidFields, GpsPosition.GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION);
            SetFloat(fix, f[9], ref p.flAltitudeWRTSeaLevel, ref p.dwValidFields, GpsPosition.GPS_VALID_ALTITUDE_WRT_SEA_LEVEL);
            float separation = 0;
            uint separationValid = 0;
            // Geoid separation counts only with a fix and a valid sea-level altitude, and its flag
            // lands in a local rather than in the record.
            SetFloat(fix && p.SeaLevelAltitudeValid, f[11], ref separation, ref separationValid, GpsPosition.GPS_VALID_ALTITUDE_WRT_ELLIPSOID);
            // Example: sea level 100 and separation 47 give 147; the sum is written even when
            // invalid, and validity then follows separationValid.
            p.flAltitudeWRTEllipsoid = p.flAltitudeWRTSeaLevel + separation;
            p.EllipsoidAltitudeValid = separationValid != 0;
            // The satellite count is taken whenever present, fix or not; an empty field keeps the
            // previous count and flag.
            if (f[7].Length > 0)
            {
                p.dwSatelliteCount = uint.Parse(f[7], CultureInfo.InvariantCulture);
                p.dwValidFields |= GpsPosition.GPS_VALID_SATELLITE_COUNT;
            }
            return true;
        }

        // $--RMC,time,A|V,lat,N,lon,E,speed knots,course,date,...
        private static bool ParseRmc(string[] f, GpsPosition p)
        {
            // Only status "A" counts as active; otherwise position, speed and heading are marked
            // invalid.
            bool active = f[2] == "A";
            SetLatLng(active, f, 3, p);
            // Speed is stored in knots, as the sentence gives it.
            SetFloat(active, f[7], ref p.flSpeed, ref p.dwValidFields, GpsPosition.GPS_VALID_SPEED);
            SetFloat(active, f[8], ref p.flHeading, ref p.dwValidFields, GpsPosition.GPS_VALID_HEADING);
            // Time needs at least hhmmss and the date exactly ddmmyy; otherwise the previous time
            // and its flag are kept.
            if (f[1].Length >= 6 && f[9].Length == 6)
            {
                p.wHour = ushort.Parse(f[1].Substring(0, 2), CultureInfo.InvariantCulture);
                p.wMinute = ushort.Parse(f[1].Substring(2, 2), CultureInfo.InvariantCulture);
                p.wSecond = ushort.Parse(f[1].Substring(4, 2), CultureInfo.InvariantCulture);
                p.wDay = ushort.Parse(f[9].Substring(0, 2), CultureInfo.InvariantCulture);
                p.wMonth = ushort.Parse(f[9].Substring(2, 2), CultureInfo.InvariantCulture);
                // The two-digit year is placed in the 2000s by adding 2000.
                p.wYear = (ushort)(2000 + ushort.Parse(f[9].Substring(4, 2), CultureInfo.InvariantCulture));
                p.dwValidFields |= GpsPosition.GPS_VALID_UTC_TIME;
            }
            return true;
        }

        /// <summary>
        /// Latitude, N/S, longitude, E/W from field first on; both invalid without a fix.
        /// </summary>
        private static void SetLatLng(bool fix, string[] f, int first, GpsPosition p)
        {
            double lat = 0, lng = 0;
            // Latitude and longitude are valid only as a pair: if latitude fails, longitude is not
            // parsed and both flags are cleared.
            bool hasLatLng = fix && Coordinate(f[first], f[first + 1], out lat) && Coordinate(f[first + 2], f[first + 3], out lng);
            p.LatitudeValid = p.LongitudeValid = hasLatLng;
            // Without a valid pair the old numbers stay in the record, marked invalid.
            if (hasLatLng)
            {
                p.dblLatitude = lat;
                p.dblLongitude = lng;
            }
        }

        /// <summary>
        /// ddmm.mmmm (or dddmm.mmmm) with its hemisphere to signed degrees.
        /// </summary>
        private static bool Coordinate(string value, string hemisphere, out double degrees)
        {
            degrees = 0;
            if (value.Length == 0 || hemisphere.Length == 0)
                return false;
            // Example: "4807.038" with "N" gives whole 48 and 48 + 7.038 / 60 = 48.1173 degrees;
            // with "S" it would be negative.
            double raw = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            double whole = Math.Floor(raw / 100);
            degrees = whole + (raw - whole * 100) / 60;
            if (hemisphere == "S" || hemisphere == "W")
                degrees = -degrees;
            return true;
        }

        private static void SetFloat(bool fix, string text, ref float field, ref uint validFields, uint flag)
        {
            // A missing value or no fix clears the flag but leaves the old number in the field.
            if (fix && text.Length > 0)
            {
                field = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                validFields |= flag;
            }
            else
            {
                validFields &= ~flag;
            }
        }
    }
}
