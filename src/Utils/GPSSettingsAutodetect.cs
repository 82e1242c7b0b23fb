/*
 * Reads the GPS intermediate driver's registry keys to find the port and baud rate. Detection
 * starts from COM7, 4800 and a success flag. An exception in either step clears the flag but keeps
 * any value already read.
 */
using System;
using Microsoft.Win32;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    internal class GPSSettingsAutoDetect
    {
        public class Settings
        {
            /// <summary>
            /// Starts true; either catch block sets it to false.
            /// </summary>
            public bool SuccessfullyDetected = true;
            public GPSOptions.ComPort Port = GPSOptions.ComPort.COM7;
            public GPSOptions.BaudRate BaudRate = GPSOptions.BaudRate.BR_4800;
        }

        public static Settings Detect()
        {
            Settings res = new Settings();

            try
            {
                using (RegistryKey activeDeviceKey = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\GPS Intermediate Driver\\Multiplexer\\ActiveDevice", false))
                {
                    // A missing key or value throws on this line, and the catch handles it. An
                    // index outside 1 to 14 keeps COM7 and still counts as success.
                    int val = (int)activeDeviceKey.GetValue("Index");
                    if (val >= 1 && val <= 14)
                    {
                        res.Port = (GPSOptions.ComPort)val;
                    }
                }
            }
            catch (Exception x)
            {
                res.SuccessfullyDetected = false;
            }
       
            
            // drivers
            try
            {
                using (RegistryKey driversKey = Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\GPS Intermediate Driver\\Drivers", false))
                {
                    string[] subKeys = driversKey.GetSubKeyNames();
                    foreach (string key in subKeys)
                    {
                        using (RegistryKey currentDriver = driversKey.OpenSubKey(key, false))
                        {
                            // The -1 default skips drivers that have no Baud value. The first
                            // driver in subkey order with a positive baud wins.
                            int baud = (int)currentDriver.GetValue("Baud", -1);
                            if (baud > 0)
                            {
                                res.BaudRate = (GPSOptions.BaudRate)baud;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                res.SuccessfullyDetected = false;
            }
            
            return res;
        }
    }
}
