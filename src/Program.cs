/*
 * Loads three XML files at startup into static singletons: the map tile server list, the
 * application options and the activity log. It then runs StartForm and writes the options back
 * when the run ends. The activity log is not saved at exit; instead LoadSettings subscribes to its
 * Change event, so every change rewrites the log file immediately. Missing or unreadable files
 * fall back to defaults, and the server list is the only one whose default is written to disk.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using GpsCycleComputer.Options;
using GpsCycleComputer.Log;

namespace GpsCycleComputer
{
    class Program
    {



        static void LoadSettings()
        {
            {
                // A missing server file is created from the defaults, so it exists on the next
                // start.
                string configFileServer = MapTileServerList.GetConfigPath();
                try
                {
                    XmlSerializer xs;
                    if (File.Exists(configFileServer))
                    {
                        using (StreamReader sr = new StreamReader(configFileServer))
                        {
                            xs = new XmlSerializer(typeof(MapTileServerList));
                            MapTileServerList.Instance = (MapTileServerList)xs.Deserialize(sr);
                        }
                    }
                    else
                    {
                        MapTileServerList.Instance = MapTileServerList.Default();
                        using (StreamWriter sw = new StreamWriter(configFileServer))
                        {
                            xs = new XmlSerializer(typeof(MapTileServerList));
                            xs.Serialize(sw, MapTileServerList.Instance);
                            sw.Flush();
                        }
                    }
                }
                catch (Exception)
                {

                    // Any failure, including one while writing the default file, moves the
                    // existing file aside as ".old" and falls back to the in-memory defaults. If
                    // the ".old" file already exists, File.Move throws, the inner catch swallows
                    // it and the file stays where it was.
                    try
                    {
                        if (File.Exists(configFileServer))
                        {
                            File.Move(configFileServer, configFileServer + ".old");
                        }
                    }
                    catch (Exception)
                    { }
                    MapTileServerList.Instance = MapTileServerList.Default();
                }
            }
            {
                string configFile = AllOptions.GetConfigPath();
                try
                {
                    XmlSerializer xs;
                    // With no options file nothing is assigned here, so AllOptions.Instance keeps
                    // the value it already holds. Only a read or parse failure replaces it with
                    // the defaults.
                    if (File.Exists(configFile))
                    {
                        using (StreamReader sr = new StreamReader(configFile))
                        {
                            xs = new XmlSerializer(typeof(AllOptions));
                            AllOptions.Instance = (AllOptions)xs.Deserialize(sr);
                        }
                    }
                }
                catch (Exception)
                {
                    AllOptions.Instance = AllOptions.Default();
                }
                // Runs on whichever options object was chosen, loaded or default, before the
                // language check and before any form reads the options.
                AllOptions.Instance.SelfTest();
                Language.LocalText.CheckDynamic();
                {
                    string logFile = ActivityLog.GetConfigPath();
                    try
                    {
                        XmlSerializer xs;
                        if (File.Exists(logFile))
                        {
                            using (StreamReader sr = new StreamReader(logFile))
                            {
                                xs = new XmlSerializer(typeof(ActivityLog));
                                ActivityLog.Instance = (ActivityLog)xs.Deserialize(sr);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        ActivityLog.Instance = ActivityLog.Default();
                    }
                    // Subscribed after the instance is chosen, so the handler is attached to the
                    // object the rest of the program uses.
                    ActivityLog.Instance.Change +=new EventHandler(ActivityLog_Change);
                }
            }
        }

        static void ActivityLog_Change(object sender, EventArgs e)
        {
            // Each change rewrites the entire log file from ActivityLog.Instance rather than
            // appending. A failure is reported but leaves the in-memory log as it is.
            string logFile = ActivityLog.GetConfigPath();
            try
            {
                using (StreamWriter sw = new StreamWriter(logFile))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ActivityLog));
                    xs.Serialize(sw, ActivityLog.Instance);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error saving log {0}", ex.Message));
                return;
            }
        }

        static void SaveSettings()
        {
            string configFile = AllOptions.GetConfigPath();
            try
            {
                using (StreamWriter sw = new StreamWriter(configFile))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(AllOptions));
                    xs.Serialize(sw, AllOptions.Instance);
                    sw.Flush();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        static void Main(string[] args)
        {            
            try
            {
                LoadSettings();
                Application.Run(new StartForm());
            }
            finally
            {
                // Inside finally, so the options are written back after Application.Run returns,
                // for example after Application.Exit from StartForm. They are also written when
                // loading or the run throws.
                SaveSettings();
            }
        }
    }
}
