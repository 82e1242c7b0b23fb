/*
 * Merges lap events from any number of registered lap sources into one Lap event. GPS positions
 * and resets from the wrapped source pass straight through, so downstream code can watch a single
 * object for positions, resets and laps. Base handling runs first, and each position and lap is
 * traced before being forwarded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

using GpsUtils;

namespace GpsCycleComputer.Engine
{
    class CompositeLapDetector : GPSSourceObserver, ILapSource, IGPSSource
    {
        private List<ILapSource> _sources = new List<ILapSource>();

        public CompositeLapDetector(IGPSSource source)
            : base(source)
        {
        }

        public void AddLapSource(ILapSource lapSource)
        {
            this._sources.Add(lapSource);
            // Subscribing here forwards every later lap of this source to Lap. A source added
            // twice forwards each of its laps twice.
            lapSource.Lap += new LapHandler(lapSource_Lap);
        }

        void lapSource_Lap(DateTime machineUtcTimeOfChange)
        {
            PipelineTrace.Trace(this.GetType(), "new lap");
            if (null != this.Lap)
            {
                this.Lap(machineUtcTimeOfChange);
            }
        }

        protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
        {
            PipelineTrace.Trace(this.GetType(), "new position " + ( newPosition == null ? "null" : newPosition.MachineTimeUTC.ToString()));
            // Base processing runs before re-raising, so subscribers see the position only after
            // the observer base has handled it.
            base.OnPositionSeen(newPosition);
            if (null != this.PositionSeen)
            {
                this.PositionSeen(newPosition);
            }
        }

        protected override void OnResetSeen()
        {
            base.OnResetSeen();
            if (null != this.Reset)
            {
                this.Reset();
            }
        }
        #region Implementing ILapSource
        public event LapHandler Lap;
        #endregion
        #region IGPSSource Members

        public event GpsPositionHandler PositionSeen;

        public event ResetHandler Reset;

        #endregion
    }
}
