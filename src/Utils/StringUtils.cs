using System.Globalization;
using System.Security;

namespace GpsCycleComputer.Utils
{
    public static class StringUtils
    {
        public static string xmlSafe(string text)
        {
            return SecurityElement.Escape(text);
        }

        /// <summary>
        /// The number with a point for decimals whatever the device's culture.
        /// </summary>
        public static string toStringNoCommas(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
