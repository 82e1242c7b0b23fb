/*
 * Serializable export setting with one flag for including elevation data; new instances and
 * Default leave it off, and SelfTest changes nothing.
 */
namespace GpsCycleComputer.Options
{
    using System;
    using Language;

    [Serializable]
    public class ExportOptions
    {
        public bool IncludeElevationData { get; set; }

        public ExportOptions()
        {
            this.IncludeElevationData = false;
        }
        public static ExportOptions Default()
        {
            return new ExportOptions();
        }
        public void SelfTest()
        {
        }
    }
}
