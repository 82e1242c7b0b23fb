namespace GpsCycleComputer.Plot
{
    /// <summary>
    /// One chart sample. V and Z stay null when the point had no speed or elevation.
    /// </summary>
    public class ChartDataItem
    {
        float? paceOrSpeed;
        float? elevation;
        /// <summary>
        /// Whole seconds held in a ushort, so at most 65535 s (18 h 12 min 15 s) fits.
        /// </summary>
        ushort secondsSinceFirst;

        /// <summary>
        /// Speed or pace in the units required for display
        /// </summary>
        public float ? V
        {
            get { return paceOrSpeed; }
            set { paceOrSpeed = value; }
        }

        /// <summary>
        /// Elevation of the captured point
        /// </summary>
        public float ? Z
        {
            get { return elevation; }
            set { elevation = value; }
        }

        /// <summary>
        /// Difference between the timestamp of this record and the timestamp of the first record
        /// </summary>
        public ushort T
        {
            get { return secondsSinceFirst; }
            set { secondsSinceFirst = value; }
        }
 

    }
}
