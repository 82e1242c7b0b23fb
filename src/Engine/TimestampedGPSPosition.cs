/*
 * Pairs a GPS position with the machine's UTC time at which it was recorded, plus lock and pause
 * flags that both start false and are set afterwards by callers.
 */
using System;

namespace GpsCycleComputer.Engine
{
	public class TimestampedGPSPosition
	{
		public readonly DateTime MachineTimeUTC;

		public readonly GpsUtils.GpsPosition Position;

		public bool HasLock;

        public bool IsPaused;

		public TimestampedGPSPosition(GpsUtils.GpsPosition position)
		{
			this.MachineTimeUTC = DateTimeSource.UtcNow;
			this.Position = position;
			this.HasLock = false;
            this.IsPaused = false;
		}

		public TimestampedGPSPosition(DateTime timeStamp, GpsUtils.GpsPosition position)
		{
			this.MachineTimeUTC = timeStamp;
			this.Position = position;
			this.HasLock = false;
            this.IsPaused = false;
		}

		public TimestampedGPSPosition ShallowClone()
		{
			// Copies the timestamp and both flags; the position is itself shallow-cloned, or stays
			// null when absent.
			return new TimestampedGPSPosition(this.MachineTimeUTC, this.Position != null? this.Position.ShallowClone() : null)
			{
				HasLock = this.HasLock,    
                IsPaused = this.IsPaused,           
			};
		}
	}
}
