using System;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Utils
{
    internal class ActivityNameGenerator
    {
        /// <summary>
        /// Pads 0..9 to two digits, e.g. 7 becomes "07". Negative input gives "99", and values of
        /// 100 or more keep all their digits.
        /// </summary>
        private static string AtLeastTwoDigits(int number)
        {
            if (number < 0)
            {
                return "99";
            }

            if (number < 10)
            {
                return "0" + number.ToString();
            }

            return number.ToString();
        }

        public static string Generate()
        {
            return Generate(AllOptions.Instance.CurrentSportType);
        }

        /// <summary>
        /// Builds "&lt;sport&gt;yymmdd_hhmmss.lanratra" from local time, e.g. 2009-03-07 14:05:09
        /// gives "&lt;sport&gt;090307_140509.lanratra". Two calls within the same second give the same
        /// name.
        /// </summary>
        public static string Generate(SportType type)
        {
            string twoDigits;
            string newFileName = SportTypeHelper.ShortName(type);

            DateTime currentTime = DateTime.Now;

            // naming convention: <sport>yymmdd_hhmmss.lanratra
            twoDigits = AtLeastTwoDigits(currentTime.Year - 2000);
            newFileName += twoDigits;

            twoDigits = AtLeastTwoDigits(currentTime.Month);
            newFileName += twoDigits;

            twoDigits = AtLeastTwoDigits(currentTime.Day);
            newFileName += twoDigits;

            twoDigits = AtLeastTwoDigits(currentTime.Hour);
            newFileName += "_" + twoDigits;

            twoDigits = AtLeastTwoDigits(currentTime.Minute);
            newFileName += twoDigits;

            twoDigits = AtLeastTwoDigits(currentTime.Second);
            newFileName += twoDigits;

            newFileName += ".lanratra";

            string dir;
            // If no directory is provided in the configuration file,
            // files are saved to top level of file system, errors out 
            // when the path starts with '\' before appending filename
            // so fix here.
            dir = AllOptions.Instance.FileLocations.IoFilesDirectory;
            // A root directory of "\" would otherwise produce a leading "\\".
            if (dir == @"\")
                newFileName = @"\" + newFileName;
            else
                newFileName = dir + @"\" + newFileName;

            return newFileName;
        }
    }
}
