/*
 * Default gives the activities, maps and photos folders as named subfolders of the program's own
 * folder. SelfTest puts those defaults back wherever a folder is null or empty, then tries to
 * create all three. A folder that cannot be created is logged and kept as set, not thrown.
 */
using System;
using System.IO;
using System.Reflection;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Options
{
    /// <summary>
    /// Where activities, map tiles and photos are kept (folders beside the program by default,
    /// created when missing), and which prompts and buttons the recording screen offers.
    /// </summary>
    [Serializable]
    public class FileLocations
    {
        public string IoFilesDirectory { get; set; }
        public string MapsFilesDirectory { get; set; }
        public string PhotosFilesDirectory { get; set; }
        public bool PromptForCourseAtStart { get; set; }
        public bool PromptForTrackNameAtStart { get; set; }
        public bool ShowMapDownloadButton { get; set; }
        public bool ShowCameraButton { get; set; }
        public bool PromptForLocationNameOnLap { get; set; }

        public static FileLocations Default()
        {
            // Only the three folders are set, so the four prompt and button flags start false.
            return new FileLocations()
            {
                IoFilesDirectory = DefaultDirectory("Activities"),
                MapsFilesDirectory = DefaultDirectory("Maps"),
                PhotosFilesDirectory = DefaultDirectory("Photos")
            };
        }

        private static string DefaultDirectory(string name)
        {
            // The folder holding the first module of the running assembly, which is where the
            // program file sits.
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            return PathBuilder.PathFromDirectoryAndName(exeDir, name);
        }

        /// <summary>
        /// An unset folder gets its default; every folder is created when missing.
        /// </summary>
        public void SelfTest()
        {
            IoFilesDirectory = EnsureDirectory(IoFilesDirectory, "Activities");
            MapsFilesDirectory = EnsureDirectory(MapsFilesDirectory, "Maps");
            PhotosFilesDirectory = EnsureDirectory(PhotosFilesDirectory, "Photos");
        }

        private static string EnsureDirectory(string dir, string defaultName)
        {
            // Null and empty both count as unset; an empty IoFilesDirectory becomes the
            // "Activities" folder beside the program.
            if (string.IsNullOrEmpty(dir))
            {
                dir = DefaultDirectory(defaultName);
            }
            try
            {
                // CreateDirectory does nothing when the folder already exists, so this can run on
                // every start.
                Directory.CreateDirectory(dir);
            }
            catch (Exception e)
            {
                // After a failure the path is still returned, so the folder may not exist
                // afterwards.
                GpsUtils.Utils.log.Error("cannot create " + dir, e);
            }
            return dir;
        }
    }
}
