using System;
using System.Collections.Generic;
using GpsCycleComputer.Engine;

namespace GpsCycleComputer.Plot
{
    /// <summary>
    /// The points of one track that a map draws, in the order they were seen; points without a
    /// position are left out.
    /// </summary>
    public class DataStore
    {
        private readonly List<Observation> _points = new List<Observation>();

        public void Add(DateTime machineUtcTime, MinimalPointRecord record)
        {
            if (record != null && record.Position != null)
            {
                _points.Add(record.Position);
            }
        }

        public int Count
        {
            get { return _points.Count; }
        }

        public Observation this[int index]
        {
            get { return _points[index]; }
        }
    }
}
