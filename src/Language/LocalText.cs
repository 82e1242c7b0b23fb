/*
 * Looks up display text by key in three steps: the active table, then the built-in English
 * dictionary, then the key itself. CheckDynamic rebuilds the active table from a file of key=text
 * lines in the program's folder. Get only reflects a language change after CheckDynamic has run
 * again; before the first call it uses English. The active table is one static field shared by
 * every caller. It is replaced as a whole and never edited in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Language
{
    /// <summary>
    /// The program's texts by key. English is built in; when AppearanceOptions.Language names a
    /// table "&lt;language&gt;.lang" beside the program (lines of key=text), its texts are used,
    /// English filling any key it lacks. An unknown key is shown as itself.
    /// </summary>
    public static class LocalText
    {
        /// <summary>
        /// Holds the built-in texts and the fallback for any key a loaded table lacks. Keys use the
        /// default, case-sensitive comparer, so "delete" and "Delete", or "photos" and "Photos",
        /// are separate entries. A repeated key in this initializer would make Add throw the first
        /// time the class is used.
        /// </summary>
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>()
        {
            { "Activity", "Activity" },
            { "Activityskipped", "Activity skipped by the server" },
            { "Activityuploaded", "Activity uploaded" },
            { "Activityuploadedcheckingphotos", "Activity uploaded, checking photos" },
            { "ApplyElevationCorrection", "Elevation correction" },
            { "AutoDownloadMaps", "Download maps" },
            { "Avg", "Avg" },
            { "Background", "Background" },
            { "BaudRate", "Baud rate" },
            { "Choose", "Choose..." },
            { "Course", "Course" },
            { "CreateNewAccount", "Create a new account" },
            { "Date", "Date" },
            { "DebugLog", "Produce .debug log" },
            { "Delete", "Delete" },
            { "DeleteAllCachedMaps", "Delete all cached maps" },
            { "DeleteAllCachedMapsQ", "Delete all cached maps?" },
            { "Device", "Device" },
            { "DisablePhoneButtons", "Disable phone buttons during GPS tracking" },
            { "Distance", "Distance" },
            { "Dots", "Dots" },
            { "Elevation", "Elevation" },
            { "Error", "Error" },
            { "ErrorPhotos", "Error showing photos: " },
            { "ExitRunsatQ", "Exit?" },
            { "Feature", "Feature" },
            { "FileMissing", "File missing" },
            { "FileSaved", "File saved" },
            { "Foreground", "Foreground" },
            { "GPSWeakColors", "GPS weak colours" },
            { "IncludeElevationData", "Include elevation in exports" },
            { "Laps", "Laps" },
            { "Line", "Line" },
            { "LinkAnExistingAccount", "Link an existing account" },
            { "LogLocation", "Activities folder" },
            { "MapsLocation", "Maps folder" },
            { "Noprofileconfigured", "No account configured" },
            { "NormalColors", "Normal colours" },
            { "OnLapPressed", "On lap pressed:" },
            { "OnStart", "On start:" },
            { "PauseSensitivity", "Auto pause after" },
            { "Photos", "Photos" },
            { "PhotosLocation", "Photos folder" },
            { "Playsounds", "Play sounds:" },
            { "Pleasewait", "Please wait" },
            { "Profile", "Profile" },
            { "RequiredAccuracy", "Required accuracy" },
            { "Sendingtoserver", "Sending to server" },
            { "ShowBacklightOff", "Show backlight off button" },
            { "ShowRelativeElevation", "Show relative elevation" },
            { "StopGPSIfBattery", "Stop GPS if battery < 20%" },
            { "StupidMicrosoftRequiredWarning", "This program uses the GPS and may download map tiles over your data connection, which may cost money." },
            { "Time", "Time" },
            { "Tools", "Tools" },
            { "UnknownExtension", "Unknown file type" },
            { "UploadActivitiesImmediately", "Upload activities immediately" },
            { "UserName", "User name" },
            { "WaitingDotDotDot", "Waiting..." },
            { "WhileRunning", "While running:" },
            { "askForCourse", "ask for course" },
            { "askForFileName", "ask for file name" },
            { "askForName", "ask for name" },
            { "delete", "delete" },
            { "feet", "feet" },
            { "kilometres", "kilometres" },
            { "metres", "metres" },
            { "miles", "miles" },
            { "nauticalmiles", "nautical miles" },
            { "none", "none" },
            { "onGPSlock", "on GPS lock" },
            { "onGPSweak", "on GPS weak" },
            { "onLap", "on lap" },
            { "photos", "photos" },
            { "point", "point" },
            { "points", "points" },
            { "showCameraOption", "show camera button" },
            { "showMapDownloadOption", "show map download button" },
            { "upload", "upload" },
            { "Settings_Index", "Settings" },
            { "Settings_Appearance", "Appearance" },
            { "Settings_Units", "Units" },
            { "Settings_GPS", "GPS" },
            { "Settings_Processing", "Processing" },
            { "Settings_Map", "Map" },
            { "Settings_Files", "Files" },
            { "Settings_Prompts", "Prompts" },
            { "Settings_Sound", "Sound" },
            { "Settings_Export", "Other" },
            { "Settings_Profile", "Profile" },
            { "Settings_About", "About" },
            { "Settings_Reset", "Reset all settings" },
            { "ResetQ", "Reset all settings to their defaults?" },
            { "Log", "Log" },
            { "Pace", "Pace" },
            { "Speed", "Speed" },
            { "EnterName", "Enter a name" },
            { "Password", "Password" },
            { "AccountRefused", "The service refused this user name and password" },
            { "ServiceUnreachable", "The service could not be reached" },
            { "CreateAccountInfo", "Accounts are created on the service's web site. Enter the new account's user name and password here." },
            { "FinishQ", "Finish this activity?" },
            { "Pause", "Pause" },
            { "Resume", "Resume" },
            { "Lap", "Lap" },
            { "View", "View" },
            { "Photo", "Photo" },
            { "MapsOn", "Maps on" },
            { "MapsOff", "Maps off" },
            { "Light", "Light" },
            { "GPSLock", "GPS" },
            { "GPSWeak", "GPS weak" },
            { "Battery", "Battery" },
            { "LowBatteryGPSStopped", "Battery low: the GPS has been stopped" },
            { "GPSOpenFailed", "The GPS could not be opened" },
        };

        /// <summary>
        /// Starts as the English dictionary itself, so before CheckDynamic runs both lookups in Get
        /// search the same table.
        /// </summary>
        private static Dictionary<string, string> table = English;

        /// <summary>
        /// Example: with a loaded table holding only "Lap=Round", Get("Lap") gives "Round",
        /// Get("Pause") falls through to English "Pause", and Get("Xyz") returns "Xyz". A null key
        /// makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string Get(string key)
        {
            string text;
            // The English lookup runs only when the active table misses. When the active table is
            // English, that second lookup repeats the same miss.
            if (table.TryGetValue(key, out text) || English.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        /// <summary>
        /// Switches to the table AppearanceOptions.Language names when that table exists, and
        /// back to English otherwise.
        /// </summary>
        public static void CheckDynamic()
        {
            // English is restored first, so every early return below leaves English active. A
            // previously loaded language does not linger once the option is cleared or its file is
            // gone.
            table = English;
            string language = AllOptions.Instance.AppearanceOptions.Language;
            if (string.IsNullOrEmpty(language))
            {
                return;
            }
            // This is the folder of the executing assembly's first module file, the program's own
            // folder, not the current directory.
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            // Example: Language "French" gives "<program folder>/French.lang".
            string path = PathBuilder.PathFromDirectoryAndName(dir, language + ".lang");
            if (!File.Exists(path))
            {
                return;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            // An exception while reading escapes from here and leaves English active, because the
            // table was reset above.
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                // A value of -1 (no '=') or 0 (empty key) skips the line. Only the first '='
                // splits the line, so the text itself may contain '='.
                if (equals > 0)
                {
                    // The indexer is used so a repeated key keeps its last line rather than
                    // throwing. Trimming both sides means " Lap = Round " gives the key "Lap" and
                    // the text "Round"; a text can never start or end with spaces.
                    loaded[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            // Assigned only after the whole file is parsed, so Get never sees a half-filled table.
            // A file with no usable lines gives an empty table, and every key then falls through
            // to English.
            table = loaded;
        }
    }
}
