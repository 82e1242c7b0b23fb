/*
 * Builds, once in the static constructor before first use, a name-to-Color map from the public
 * static properties declared on Color, plus a sorted list of those names. SafeGetColor looks up a
 * name and returns the caller's fallback color when it is not found.
 */
namespace GpsCycleComputer.Utils
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System;

    internal static class ColorList
    {
        private static Dictionary<string, System.Drawing.Color> AvailableColors;
        public static List<string> ColorNames;

        /// <summary>
        /// call at startup to load the dictionary.
        /// </summary>
        private static void BuildColorLists()
        {
            AvailableColors = new Dictionary<string, Color>();

            // DeclaredOnly limits reflection to static properties that Color itself declares, such
            // as AliceBlue.
            PropertyInfo[] properties = Color.AliceBlue.GetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            if (properties != null)
            {
                foreach (PropertyInfo info in properties)
                {
                    Color color = (Color)info.GetValue(null, null);
                    string name = info.Name;
                    // Keys are the exact property names and the dictionary uses the default
                    // case-sensitive comparer, so "Red" finds a color while "red" falls back to
                    // the default.
                    AvailableColors.Add(name, color);
                }
            }

            ColorNames = new List<string>(AvailableColors.Keys.Count);

            foreach (string name in AvailableColors.Keys)
            {
                ColorNames.Add(name);
            }

            // Sorting gives alphabetical order whatever order reflection returned the properties
            // in.
            ColorNames.Sort();
        }

        static ColorList()
        {
            BuildColorLists();
        }

        public static Color SafeGetColor(String name, Color defaultColor)
        {
            Color color;
            if (AvailableColors.TryGetValue(name, out color))
            {
                return color;
            }
            else
            {
                return defaultColor;
            }
        }
    }
}
