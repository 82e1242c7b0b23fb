/*
 * Deletes cached PNG map tiles under the configured maps directory. Only subdirectories whose
 * names parse as integers of 0 or more are entered, and inside them this happens recursively.
 * Files that fail to delete are left in place.
 */
using System;
using System.IO;
using GpsCycleComputer.Options;


namespace GpsCycleComputer.Utils
{
    static class MapUtils
    {
        private static void ClearAllPngsIn(string dir)
        {
            foreach (string subdir in Directory.GetDirectories(dir))
            {
                string dirname = Path.GetFileName(subdir);
                try
                {
                    // A name such as "tmp" throws FormatException, which is caught, and "-1" fails
                    // the check, so both are skipped. A name such as "12" is descended into.
                    int x = int.Parse(dirname);
                    if (x > -1)
                    {
                        ClearAllPngsIn(dir + "\\" + dirname); // recurse non-image directories
                    }
                }
                catch (FormatException x)
                {
                }
            }

            // and now all the pngs / files
            string[] files = Directory.GetFiles(dir, "*.png");
            foreach (string file in files)
            {
                try
                {
                    // A file that cannot be deleted is skipped and the rest are still processed.
                    File.Delete(file);
                }
                catch (Exception x)
                {
                    // potentially permissions problem? whatever, it's in use.. leave it
                }
            }
        }

        internal static void ClearAllCachedMaps()
        {
            // At the top level only numbered subfolders are cleared; PNGs sitting directly in this
            // directory are not deleted.
            string dir = AllOptions.Instance.FileLocations.MapsFilesDirectory;

            foreach (string subdir in Directory.GetDirectories(dir))
            {
                string dirname = Path.GetFileName(subdir);
                try
                {
                    int x = int.Parse(dirname);
                    if (x > -1)
                    {
                        ClearAllPngsIn(dir + "\\" + dirname); // strip down each map type
                    }
                }
                catch (FormatException x)
                {
                }
            }
        }
    }
}
