/*
 * Gives the current UTC time as a wall-clock snapshot plus the milliseconds counted by
 * Environment.TickCount since the last Reset, so it keeps moving at the tick rate between resets;
 * Reset takes a fresh snapshot of both values.
 */
namespace GpsCycleComputer.Engine
{
    using System;

    public static class DateTimeSource
    {
        static int StartTickCount;
        static DateTime StartDateTime;

        static DateTimeSource()
        {
            StartTickCount = 0;
            Reset();
        }

        public static void Reset()
        {
            StartDateTime = DateTime.UtcNow;
            StartTickCount = Environment.TickCount;
        }

        public static DateTime UtcNow
        {
            get
            {
                return StartDateTime.AddMilliseconds(Environment.TickCount - StartTickCount);
            }
        }
    }
}
