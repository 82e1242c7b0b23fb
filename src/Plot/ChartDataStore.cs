/*
 * Collects chart samples for one sport, converting each raw record into display units as it
 * arrives. It keeps running minimum and maximum speed-or-pace and elevation for scaling the axes.
 * The sport's options are fetched once in the constructor and decide both the speed clamp range
 * and the pace-or-speed conversion. Callers feed records through Add, then read Count, the indexer
 * and MinItem/MaxItem.
 */
using System;
using System.Collections.Generic;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Plot
{
    /// <summary>
    /// Store of raw data that has been captured in conversion process
    /// used to produce the Galmevex chart - elevation, speed and distance
    /// data
    /// </summary>
    public class ChartDataStore
    {
        private SportSpecificOptions _sportOptions;
        /// <summary>
        /// The capacity of 400 only presizes the list; it grows past that as needed.
        /// </summary>
        List<ChartDataItem> _store = new List<ChartDataItem>(400);


        /// <summary>
        /// Running extremes. V and Z stay null until the first non-null sample of that field. T is
        /// never updated and stays 0 on both.
        /// </summary>
        public ChartDataItem MinItem = new ChartDataItem();
        public ChartDataItem MaxItem = new ChartDataItem();

        public ChartDataStore(SportType type)
        {
            _sportOptions = AllOptions.Instance.GetOptionsFor(type);
        }

        public string GetPaceOrSpeedText()
        {
            return ConversionTools.GetPaceOrSpeedText(_sportOptions);
        }

        public string GetPaceOrSpeedUnitsName()
        {
            return ConversionTools.GetPaceOrSpeedUnitsName(_sportOptions);
        }

        internal int Count
        {
            get { return _store.Count; }
        }

        internal ChartDataItem this[int index]
        {
            get { return _store[index]; }
        }

        /// <summary>
        /// A record without a position is dropped entirely, even if it has speed or elevation, so
        /// Count counts only positioned points.
        /// </summary>
        internal void Add(DateTime startTime, GpsCycleComputer.Engine.MinimalPointRecord latestPosition)
        {
            // Only save records with position
            if (latestPosition == null || latestPosition.Position == null) return;

            float? vel = null;
            if (latestPosition.Speed != null)
            {
                double speedInUnitsPerHour = ConversionTools.ConvertSpeedToLocalUnitPerHourSpeed(latestPosition.Speed.SpeedMPerS);
                // Speed is clamped before the pace-or-speed conversion, so a spike or a standstill
                // cannot stretch the chart's range beyond the sport's limits.
                double speedInDisplayRangeUnitsPerHour = KeepSpeedInDisplayRange(speedInUnitsPerHour);
                double paceOrSpeed = ConversionTools.ConvertSpeedUnitsPerHourToPaceOrSpeed(
                    _sportOptions, speedInDisplayRangeUnitsPerHour);
                vel = (float)paceOrSpeed;
            }

            float? elevation = null;
            if (latestPosition.Elevation != null)
            {
                elevation = (float) ConversionTools.ConvertElevation(latestPosition.Elevation.ElevationM);
            }

            // T is whole seconds after startTime, with the fraction dropped by the cast; for
            // example, a timestamp 90.7 s after startTime gives 90.
            ChartDataItem item = new ChartDataItem()
            {
                V = vel,
                Z = elevation,
                T = (ushort)(latestPosition.MachineUTCTimestamp - startTime).TotalSeconds		
            };
            _store.Add(item);

            // Example: V values of 12, null and 9 leave MinItem.V at 9 and MaxItem.V at 12. The
            // null sample is still stored but does not touch the extremes.
            if (item.V != null)
            {
                MinItem.V = MinItem.V == null ? item.V : Math.Min(MinItem.V.Value, item.V.Value);
                MaxItem.V = MaxItem.V == null ? item.V : Math.Max(MaxItem.V.Value, item.V.Value);
            }

            if (item.Z != null)
            {
                MinItem.Z = MinItem.Z == null ? item.Z : Math.Min(MinItem.Z.Value, item.Z.Value);
                MaxItem.Z = MaxItem.Z == null ? item.Z : Math.Max(MaxItem.Z.Value, item.Z.Value);
            }
        }

        /// <summary>
        /// Clamps into the range MinSpeedForCharting to MaxSpeedForCharting in local units per
        /// hour; for example, with limits 5 and 60, a speed of 72 becomes 60 and a speed of 2
        /// becomes 5.
        /// </summary>
        private double KeepSpeedInDisplayRange(double speedInUnitsPerHour)
        {
            if (speedInUnitsPerHour < _sportOptions.MinSpeedForCharting)
                speedInUnitsPerHour = _sportOptions.MinSpeedForCharting;

            if (speedInUnitsPerHour > _sportOptions.MaxSpeedForCharting)
                speedInUnitsPerHour = _sportOptions.MaxSpeedForCharting;

            return speedInUnitsPerHour;
        }

        internal string GetElevationUnitsName()
        {
            return ConversionTools.GetElevationText();
        }
    }
}
