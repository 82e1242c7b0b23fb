namespace GpsCycleComputer.Utils
{
    public static class PathBuilder
    {
        /// <summary>
        /// Joins with the device's backslash separator, adding one only when dir lacks it.
        /// </summary>
        public static string PathFromDirectoryAndName(string dir, string name)
        {
            if (dir.EndsWith(@"\"))
            {
                return dir + name;
            }
            return dir + @"\" + name;
        }
    }
}
