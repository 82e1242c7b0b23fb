/*
 * Declares the delegate signatures and interfaces that link the engine's stages. Fix sources raise
 * PositionSeen and Reset, and lap, pause and activity changes carry the machine UTC time of the
 * change. The remaining interfaces expose GPS open/close, lock state, manual pause and lap, raw
 * observations, battery level and a periodic tick.
 */
using System;
using GpsUtils;

namespace GpsCycleComputer.Engine
{
    public delegate void ResetHandler();
    /// <summary>
    /// Times are machine UTC: ManualLapController passes either DateTimeSource.UtcNow or the time
    /// handed in with the pause.
    /// </summary>
    public delegate void LapHandler(DateTime machineUtcTimeOfChange);
    public delegate void PauseHandler(bool isPaused, DateTime machineUtcTimeOfChange);
    /// <summary>
    /// Carries the new lock state; GPSSourceRestarter takes false as a lost lock and reopens on the
    /// next position.
    /// </summary>
    public delegate void LockChange(bool hasLock);
    public delegate void ActivityChangeHandler(IActivity activity, ActivityChangeType type, DateTime machineUtcTimeOfChange);
    public delegate void LowLevelShutdownHandler();
    public delegate void BatteryLevelHandler(int batteryPercentLevel);

    /// <summary>
    /// Tells ActivityChangeHandler subscribers which kind of change happened to the activity passed
    /// with it.
    /// </summary>
    public enum ActivityChangeType
    {
        Start,
        Lap,
        Pause,
        Resume,
        TrackPoint
    }

    /// <summary>
    /// A pipeline stage emitting fixes and resets.
    /// </summary>
    public interface IGPSSource
    {
        /// <summary>
        /// GPSSourceTimedDecimator is itself an IGPSSource, so stages chain by each subscribing to
        /// the one before.
        /// </summary>
        event GpsPositionHandler PositionSeen;
        event ResetHandler Reset;
    }

    public interface ILapSource
    {
        event LapHandler Lap;
    }

    public interface IPauseSource
    {
        event PauseHandler Pause;
        bool IsPaused { get; }
    }

    public interface IActivity
    {
        Lap GetCurrentLap();
        MinimalPointRecord GetLastPointSeen();
        bool IsStarted { get; }
        GeneralStatistics Statistics { get; }
    }

    public interface IActivitySource
    {
        IActivity Activity { get; }
        event ActivityChangeHandler ActivityChange;
    }

    public interface IGPSOpenClose
    {
        int Open();
        void Close();
        /// <summary>
        /// GPSSourceRestarter calls this after a lost lock, or after 120 seconds without a valid
        /// fix.
        /// </summary>
        void Reopen();
    }

    public interface IGPSLockChange
    {
        event LockChange LockChange;
    }

    public interface IGPSLock
    {
        bool HasLock { get; }
    }

    public interface IManualPause
    {
        void TogglePause();
        bool IsPaused { get; }
    }

    public interface IRawGPSObservation
    {
        /// <summary>
        /// GpsPosition here is the GpsUtils type, which is why that namespace is imported.
        /// </summary>
        GpsPosition Position { get; }
        DateTime LastPositionSeenAt { get; }
        DateTime LastPositionWithLatLngSeenAt { get; }
        GpsPosition PositionWithLatLng { get; }
    }

    public interface IManualLap
    {
        bool LapOnPause { get; set; }
        void ManualLap();
    }

    public interface IBatteryMonitor
    {
        int BatteryPercentLevel { get; }
        event BatteryLevelHandler BatteryLevel;
    }

    public interface IBatteryLevelShutdownController
    {
        event LowLevelShutdownHandler LowLevelShutdown;
    }

    public interface ITickSource
    {
        /// <summary>
        /// Uses the standard EventHandler signature rather than one of the delegates above.
        /// </summary>
        event EventHandler Tick;
    }
}
