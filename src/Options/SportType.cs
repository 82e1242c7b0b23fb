/*
 * Lists the sports and maps each one to an embedded image, a file-name prefix and the upload
 * service's type pair. ShortName and GetRSType switch on the value, and anything they do not name,
 * including Last, takes the default branch and gets the Cross results. GetImage instead builds the
 * resource name from the member's name, so renaming a member changes which image is loaded.
 */
using System.Drawing;

namespace GpsCycleComputer.Options
{
    /// <summary>
    /// Values are stored in lanratra.config and lanratra.log and index the log's image list, so
    /// they run from 0 without gaps, Cross being the last sport before Last.
    /// </summary>
    public enum SportType
    {
        RoadCycling = 0,
        MountainBiking = 1,
        Running = 2,
        Walking = 3,
        Hiking = 4,
        Sailing = 5,
        Rowing = 6,
        Kayaking = 7,
        Skiing = 8,
        Skating = 9,
        Cross = 10,
        /// <summary>
        /// Last equals the number of sports and is not a sport itself. ShortName(Last) gives
        /// "cross".
        /// </summary>
        Last = 11
    }

    public static class SportTypeHelper
    {
        /// <summary>
        /// The upload service's type and sub-type of a sport.
        /// </summary>
        public class RSType
        {
            public string Type;
            public string SubType;

            public RSType(string type, string subType)
            {
                Type = type;
                SubType = subType;
            }
        }

        public static Image GetImage(SportType type)
        {
            // Example: MountainBiking gives "GpsCycleComputer.Graphics.sport_mountainbiking.png".
            // ToLowerInvariant keeps this name the same under every UI culture.
            return GpsCycleComputer.Utils.ImageLoader.LoadImage(
                "GpsCycleComputer.Graphics.sport_" + type.ToString().ToLowerInvariant() + ".png");
        }

        /// <summary>
        /// The prefix of the sport's activity file names.
        /// </summary>
        public static string ShortName(SportType type)
        {
            switch (type)
            {
                case SportType.RoadCycling: return "road";
                case SportType.MountainBiking: return "mtb";
                case SportType.Running: return "run";
                case SportType.Walking: return "walk";
                case SportType.Hiking: return "hike";
                case SportType.Sailing: return "sail";
                case SportType.Rowing: return "row";
                case SportType.Kayaking: return "kayak";
                case SportType.Skiing: return "ski";
                case SportType.Skating: return "skate";
                default: return "cross";
            }
        }

        /// <summary>
        /// A new RSType is made on each call, so a caller that changes its fields affects no other
        /// caller.
        /// </summary>
        public static RSType GetRSType(SportType type)
        {
            switch (type)
            {
                case SportType.RoadCycling: return new RSType("Cycling", "Road");
                case SportType.MountainBiking: return new RSType("Cycling", "Mountain");
                case SportType.Running: return new RSType("Running", "Road");
                case SportType.Walking: return new RSType("Walking", "Road");
                case SportType.Hiking: return new RSType("Walking", "Hiking");
                // Sports without a sub-type get an empty SubType rather than null.
                case SportType.Sailing: return new RSType("Sailing", "");
                case SportType.Rowing: return new RSType("Rowing", "");
                case SportType.Kayaking: return new RSType("Rowing", "Kayak");
                case SportType.Skiing: return new RSType("Skiing", "");
                case SportType.Skating: return new RSType("Skating", "");
                default: return new RSType("Other", "Cross");
            }
        }
    }
}
