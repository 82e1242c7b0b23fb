/*
 * Wraps the native AllKeys call so the application can ask to receive every hardware key press, or
 * pass false to stop.
 */
using System.Runtime.InteropServices;

namespace GpsCycleComputer.Utils
{
	/// <summary>
	/// Summary description for HardwareKeyUtils.
	/// </summary>
	public static class HardwareKeyUtils
	{
		[DllImport("coredll.dll", EntryPoint = "AllKeys", SetLastError=true)]
		static extern bool AllKeys(bool bAllKeys);

		public static void RequestAllKeys()
		{
			RequestAllKeys(true);
		}

		public static void RequestAllKeys(bool intercept)
		{
			AllKeys(intercept);
		}
	}
}
