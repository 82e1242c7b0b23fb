using System;
using System.IO;
using System.Reflection;

namespace GpsUtils.Utils
{
    /// <summary>
    /// Error log: with the "Produce .debug log" option on, each error is appended to
    /// lanratra.debug beside the program; otherwise errors are dropped.
    /// </summary>
    public static class log
    {
        public static void Error(string message, Exception e)
        {
            if (!GpsCycleComputer.Options.AllOptions.Instance.DebugLog)
            {
                return;
            }
            try
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                string path = GpsCycleComputer.Utils.PathBuilder.PathFromDirectoryAndName(dir, "lanratra.debug");
                File.AppendAllText(path, DateTime.Now.ToString("s") + " " + message
                    + (e == null ? "" : " - " + e.ToString()) + Environment.NewLine);
            }
            catch (Exception)
            {
                // Logging must never take the program down.
            }
        }
    }
}
