/*
 * Starts exe with args and disposes the Process handle without waiting for exit.
 */
using System.Diagnostics;

namespace GpsCycleComputer.Utils
{
    public static class CreateProcessHelper
    {
        public static void CreateProcess(string exe, string args)
        {
            using (Process.Start(exe, args))
            {
            }
        }
    }
}
