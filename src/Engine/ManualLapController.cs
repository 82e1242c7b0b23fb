/*
 * Raises Lap from two triggers: a ManualLap call, stamped with DateTimeSource.UtcNow, and a pause
 * from the injected pause source, stamped with that pause's own time, but only while LapOnPause is
 * set.
 */
using System;

namespace GpsCycleComputer.Engine
{
    /// <summary>
    /// Laps when the user asks, and, when LapOnPause is set, when the user pauses.
    /// </summary>
    class ManualLapController : ILapSource, IManualLap
    {
        public ManualLapController(IPauseSource userPause)
        {
            userPause.Pause += new PauseHandler(userPause_Pause);
        }

        void userPause_Pause(bool isPaused, DateTime machineUtcTimeOfChange)
        {
            // A resume (isPaused false) never laps, and LapOnPause is read at the moment of each
            // pause, so changing it affects only later pauses.
            if (isPaused && LapOnPause)
            {
                RaiseLap(machineUtcTimeOfChange);
            }
        }

        private void RaiseLap(DateTime machineUtcTimeOfChange)
        {
            if (Lap != null)
            {
                Lap(machineUtcTimeOfChange);
            }
        }

        public bool LapOnPause { get; set; }

        public void ManualLap()
        {
            RaiseLap(DateTimeSource.UtcNow);
        }

        public event LapHandler Lap;
    }
}
