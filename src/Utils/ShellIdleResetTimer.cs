/*
 * ResetTimer has an empty body, so calling it does nothing.
 */
namespace GpsCycleComputer.Utils
{
    public static class ShellIdleResetTimer
    {
        public static void ResetTimer()
        {
        }
    }

}
