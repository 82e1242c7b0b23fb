namespace GpsCycleComputer.Plot
{
    public class ChartDataItem
    {
        float? cg;
        float? ch;
        ushort ci;

        /// <summary>
        /// Speed or pace in the units required for display
        /// </summary>
        public float ? V
        {
            get { return cg; }
            set { cg = value; }
        }

        /// <summary>
        /// Elevation of the captured point
        /// </summary>
        public float ? Z
        {
            get { return ch; }
            set { ch = value; }
        }

        /// <summary>
        /// Difference between the timestamp of this record and the timestamp of the first record
        /// </summary>
        public ushort T
        {
            get { return ci; }
            set { ci = value; }
        }
 

    }
}
