/*
 * Serializable GPS settings: how often the GPS is active, which collection method is used, which
 * serial port and baud rate are used, and the filtering parameters. Default builds a fresh set of
 * options from registry detection, which runs on the first call and is cached in a static field
 * for all later calls. SelfTest repairs some out-of-range values in place.
 */
using System;  
using GpsCycleComputer.Utils;


namespace GpsCycleComputer.Options
{
    [Serializable]
    public class GPSOptions
    {
        /// <summary>
        /// Each numeric value is the named interval in seconds, with Always_on as 0.
        /// </summary>
        public enum ActivityLevel
        {
            Always_on = 0,
            Every_5_sec = 5,
            Every_10_sec = 10,
            Every_20_sec = 20,
            Every_30_sec = 30,
            Every_1_min = 60,
            Every_2_min = 120,
            Every_3_min = 180,
            Every_5_min = 300,
            Every_10_min = 600,
            Every_20_min = 1200, 	
            Every_30_min = 1800,
            Every_1_hour = 3600,
            Every_2_hour = 7200
        }

        /// <summary>
        /// Default picks GCCAPI when detection succeeds and GPSAPI when it does not.
        /// </summary>
        public enum GPSCollectionMethod
        {
            GPSAPI = 0,
            GCCAPI = 1,
        }

        /// <summary>
        /// Each value equals its port number, so the detector can cast a registry index from 1 to
        /// 14 straight into this type.
        /// </summary>
        public enum ComPort
        {
            COM1 = 1,
            COM2 = 2,
            COM3 = 3,
            COM4 = 4,
            COM5 = 5,
            COM6 = 6,
            COM7 = 7,
            COM8 = 8,
            COM9 = 9,
            COM10 = 10,
            COM11 = 11,
            COM12 = 12,
            COM13 = 13, 
            COM14 = 14
        }

        /// <summary>
        /// Each value is the baud rate itself, so a baud read from the registry is cast directly.
        /// </summary>
        public enum BaudRate
        {
            BR_4800 = 4800,
            BR_9600 = 9600,
            BR_19200 = 19200,
            BR_38400 = 38400,
            BR_57600 = 57600,
            BR_115200 = 115200
        }

        /// <summary>
        /// Shared by every Default call; it is null until the first call runs detection.
        /// </summary>
        private static Utils.GPSSettingsAutoDetect.Settings DefaultGPSSettings;

        private ActivityLevel _level;

        public ActivityLevel Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        private GPSCollectionMethod _collectionMethod;

        public GPSCollectionMethod CollectionMethod
        {
            get
            {
                return _collectionMethod;
            }
            set
            {
                _collectionMethod = value;
            }
        }

        /// <summary>
        /// SelfTest keeps this within -1 to 100 and sets anything outside that range to -1.
        /// </summary>
        private int _stopGPSIfLessThanPercent;

        public int StopGPSIfLessThanPercent
        {
            get { return _stopGPSIfLessThanPercent; }
            set { _stopGPSIfLessThanPercent = value; }
        }
	
        private ComPort _comPortToUse;

        public ComPort ComPortToUse
        {
            get { return _comPortToUse; }
            set { _comPortToUse = value; }
        }

        private BaudRate _baudRateToUse;

        public BaudRate BaudRateToUse
        {
            get { return _baudRateToUse; }
            set { _baudRateToUse = value; }
        }

        private int _autoPauseSensitivity;

        public int AutoPauseSensitivity
        {
            get { return _autoPauseSensitivity;}
            set { _autoPauseSensitivity = value;}
        }

        private int _dropFirstN;

        public int DropFirstN
        {
            get { return _dropFirstN; }
            set { _dropFirstN = value; }
        }

        private int _smoothingPeriod;

        public int SmoothingPeriod
        {
            get { return _smoothingPeriod; }
            set { _smoothingPeriod = value; }
        }


        private bool _useMedianForSpeed;

        public bool UseMedianForSpeed
        {
            get { return _useMedianForSpeed; }
            set { _useMedianForSpeed = value; }
        }

        private bool _useMedianForElevation;

        public bool UseMedianForElevation
        {
            get { return _useMedianForElevation; }
            set { _useMedianForElevation = value; }
        }

        private double _requiredHorizontalAccuracyM;

        public double RequiredHorizontalAccuracyM
        {
            get { return _requiredHorizontalAccuracyM; }
            set { _requiredHorizontalAccuracyM = value; }
        }

        /// <summary>
        /// Runs against the DEVICE and returns the storage
        /// </summary>
        /// <returns></returns>
        internal static GPSOptions Default()
        {
            // Detection touches the registry only once per process; later calls reuse the cached
            // settings.
            if (DefaultGPSSettings == null)
            {
                DefaultGPSSettings = GPSSettingsAutoDetect.Detect();
            }

            // Port and baud come from detection, falling back to the detector's own defaults. The
            // filtering values are fixed numbers.
            GPSOptions res = new GPSOptions()
            {
                Level = ActivityLevel.Always_on,
                CollectionMethod = DefaultGPSSettings.SuccessfullyDetected ? GPSCollectionMethod.GCCAPI : GPSCollectionMethod.GPSAPI,
                BaudRateToUse = DefaultGPSSettings.BaudRate,
                ComPortToUse = DefaultGPSSettings.Port,
                StopGPSIfLessThanPercent = 10,
                DropFirstN = 10,
                SmoothingPeriod = 5,
                UseMedianForSpeed = true,
                UseMedianForElevation = false,
                AutoPauseSensitivity = 3,
                RequiredHorizontalAccuracyM = 50
            };

            return res;
        }

        internal void SelfTest()
        {
            // Only values below 0 are raised to Always_on. A positive value that is not in the
            // enum is left as it is.
            if (this.Level < ActivityLevel.Always_on)
            {
                this.Level = ActivityLevel.Always_on;
            }

            // Catches integers cast into the enum that match neither member, and falls back to
            // GPSAPI.
            if (CollectionMethod != GPSCollectionMethod.GPSAPI && CollectionMethod != GPSCollectionMethod.GCCAPI)
            {
                CollectionMethod = GPSCollectionMethod.GPSAPI;
            }

            // For example, 150 or -5 becomes -1, while -1, 0 and 100 are kept.
            if (this.StopGPSIfLessThanPercent < -1 ||
                this.StopGPSIfLessThanPercent > 100)
            {
                this.StopGPSIfLessThanPercent = -1;
            }
        }
    }
}
