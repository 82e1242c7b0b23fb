/*
 * Builds stages of a GPS position pipeline. GPSSourceObserver subscribes to an IGPSSource's
 * PositionSeen and Reset events and keeps the last position, its machine arrival time, and counts
 * of all positions and of valid ones. SpeedPatchupStage and CompositePauseDetector derive from it
 * and are themselves IGPSSource. Each overrides OnPositionSeen and OnResetSeen to update the
 * shared base state and then re-raise the event for the next stage downstream. The speed stage
 * rewrites a position's speed from the distance and machine-time gap to the previous valid
 * position. The pause detector stamps each position with whether any registered pause source
 * reports paused, while PipelineTrace prints per-stage diagnostics when enabled.
 */
using System;
using System.Collections.Generic;

namespace GpsCycleComputer.Engine
{
/// <summary>
/// Base class for pipeline stages. All of its state is rewritten from the source's events, so after
/// a Reset it reflects only the positions seen since then.
/// </summary>
public class GPSSourceObserver
{

   protected readonly IGPSSource _source;
   public GPSSourceObserver(IGPSSource source)
   {
       // Subscribing in the constructor means derived overrides of OnPositionSeen and OnResetSeen
       // run for every event from the first one on.
       source.PositionSeen  += new GpsPositionHandler(source_PositionSeen);
       source.Reset += new ResetHandler(source_Reset);
       _source = source;
       // Starts from the same state that a Reset event produces.
       ResetCounters();
   }

   private void ResetCounters()
   {
       // MinValue stands for "no position yet", so before the first fix
       // NumSecondsSinceLastPositionSeen returns a very large number rather than zero.
       MachineTimeOfLastPosition = DateTime.MinValue;
       LastSeenPosition =  null;
       TotalNumPositionsSeen = 0;
       NumValidPositionsSeen = 0;
   }

   protected virtual void OnResetSeen()
   {
       ResetCounters();
   }
   /// <summary>
   /// This replaces LastSeenPosition, so an override that needs the previous position must read it
   /// before calling base.
   /// </summary>
   protected virtual void OnPositionSeen(TimestampedGPSPosition newPosition)
   {
       // Arrival is stamped with the machine clock, not the position's own time, so staleness is
       // measured locally.
       MachineTimeOfLastPosition = DateTimeSource.UtcNow;
       LastSeenPosition = newPosition;
       TotalNumPositionsSeen += 1;
       // Validity is tested on the position just stored, so an invalid fix raises only the total.
       // For example, three fixes where one has too high an HDOP give Total 3 and Valid 2.
       if (LastPositionValid)
           NumValidPositionsSeen += 1;
   }


   private void source_PositionSeen(TimestampedGPSPosition newPosition)
   {
       OnPositionSeen(newPosition);
   }

   private void source_Reset()
   {
       OnResetSeen();
   }


   private DateTime _machineTimeOfLastPosition;
   public DateTime MachineTimeOfLastPosition
   {
       get { return _machineTimeOfLastPosition;}
       set { _machineTimeOfLastPosition = value;}
   }

   public double NumSecondsSinceLastPositionSeen
   {
       get
       {
           // Example: a last position at 12:00:00 and a clock reading 12:00:07.5 give 7.5.
           return (DateTimeSource.UtcNow - MachineTimeOfLastPosition).TotalSeconds;
       }
   }

   private int _totalNumPositionsSeen;
   public int TotalNumPositionsSeen
   {
       get { return _totalNumPositionsSeen;}
       private set { _totalNumPositionsSeen = value;}
   }

   private int _numValidPositionsSeen;
   public int NumValidPositionsSeen
   {
       get { return _numValidPositionsSeen; }
       private set { _numValidPositionsSeen =value ;}
   }

   private TimestampedGPSPosition _lastSeenPosition;
   public TimestampedGPSPosition LastSeenPosition
   {
       get { return _lastSeenPosition; }
       private set { _lastSeenPosition = value; }
   }
   public bool LastPositionNull
   {
       get { return !(LastSeenPosition == null); }
   }

   public bool LastPositionValid   
   {
       get { return PositionValid(LastSeenPosition); }
   }

    /// <summary>
    /// A position is valid only when it and its Position exist and both coordinate flags are set.
    /// It must also not be exactly (0,0), must have a valid HDOP flag, and its HDOP must be at most
    /// RequiredHorizontalAccuracyM. With a limit of 5, an HDOP of 4.2 passes and 6.0 fails.
    /// </summary>
    protected static bool PositionValid(TimestampedGPSPosition toTest)
    {
        if (toTest == null || toTest.Position == null || !toTest.Position.LatitudeValid || !toTest.Position.LongitudeValid)
            return false;

        // A fix at exactly latitude 0 and longitude 0 is rejected even when both validity flags
        // are set.
        if (toTest.Position.Latitude==0 && toTest.Position.Longitude==0)
            return false;

        if (!toTest.Position.HorizontalDilutionOfPrecisionValid)
            return false;

        return toTest.Position.HorizontalDilutionOfPrecision <= Options.AllOptions.Instance.GPSOptions.RequiredHorizontalAccuracyM;
    }
}


/// <summary>
/// A pass-through stage that recomputes speed from consecutive positions before forwarding each
/// one.
/// </summary>
internal class SpeedPatchupStage : GPSSourceObserver, IGPSSource
{
    protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
    {
        // Both the stored previous position and the new one must pass PositionValid; otherwise the
        // speed is left as delivered.
        if (LastPositionValid && PositionValid(newPosition))
        {
            double distanceCovered = GpsCycleComputer.Utils.DistanceCalcs.DistanceInMetres(LastSeenPosition.Position.Latitude,
                LastSeenPosition.Position.Longitude, newPosition.Position.Latitude, newPosition.Position.Longitude);
            // The interval uses the machine arrival times of the two positions, not their GPS
            // times.
            double duration = (newPosition.MachineTimeUTC - LastSeenPosition.MachineTimeUTC).TotalSeconds;
            // A zero or negative gap, from an identical arrival time or a clock step back, would
            // divide by zero or give a negative speed, so the speed is left untouched.
            if (duration > 0)
            {
                // Example: 50 m covered in 10 s gives 5 m/s, which is then scaled to knots by
                // Activity.KnotsPerMetrePerSecond.
                double metresPerSecond = distanceCovered / duration;
                double knots = metresPerSecond * Activity.KnotsPerMetrePerSecond;
                // This writes into the position object itself, so later stages and subscribers see
                // the recomputed value.
                newPosition.Position.Speed = (float)knots;
            }
        }
        // This must come after the speed calculation because it replaces LastSeenPosition with
        // newPosition.
        base.OnPositionSeen(newPosition);
        if (PositionSeen != null)
            PositionSeen(newPosition);
    }

    public SpeedPatchupStage(IGPSSource source) : base(source)
    {

    }
    protected override void OnResetSeen()
    {
        base.OnResetSeen();
        // Own counters are cleared first; then the reset is passed on downstream.
        if (Reset != null)
            Reset();
    }

    public event GpsPositionHandler PositionSeen;
    public event ResetHandler Reset;
}


public static class PipelineTrace
{
    /// <summary>
    /// A type absent from this map is traced; map a type to false to silence it.
    /// </summary>
    public static Dictionary<Type, bool> DebuggedStages = new Dictionary<Type, bool>();

    public static bool Enabled = false;

    public static void Trace(Type caller, string message)
    {
        if (!Enabled)
            return;
        bool debugged = true;
        // TryGetValue writes false on a miss, so the default of tracing is restored explicitly.
        if (!DebuggedStages.TryGetValue(caller, out debugged))
            debugged = true;
        if (!debugged)
            return;
        Console.WriteLine(caller.ToString() + ": " + message);
    }
}



/// <summary>
/// Combines several pause sources into one pause state and forwards positions tagged with it.
/// </summary>
public class CompositePauseDetector : GPSSourceObserver, IPauseSource, IGPSSource
{
    public CompositePauseDetector(IGPSSource source) : base(source)
    {
        // Reported as paused until the first AddPauseSource or AddPauseSources call recomputes the
        // state.
        _isPaused = true;
        _sources = new List<IPauseSource>();
    }

    private List<IPauseSource> _sources;
    public void AddPauseSources(List<IPauseSource> sources)
    {
        foreach (IPauseSource source in sources)
        {
            source.Pause+=new PauseHandler(source_Pause);
            _sources.Add(source);
        }
        // Refreshing once after the whole batch means Pause fires at most once for the batch.
        RefreshPauseState(DateTimeSource.UtcNow);
    }

    public void AddPauseSource(IPauseSource source)
    {
        source.Pause+=new PauseHandler(source_Pause);
        _sources.Add(source);
        RefreshPauseState(DateTimeSource.UtcNow);
    }

    void source_Pause(bool isPaused, DateTime machineUtcTimeOfChange)
    {
        RefreshPauseState(machineUtcTimeOfChange);
    }

    /// <summary>
    /// The result is a logical OR over the sources: true,false gives paused, all false gives
    /// running, and an empty list gives running.
    /// </summary>
    private void RefreshPauseState(DateTime machineUtcTimeOfChange)
    {
        bool areAnyPaused = false;
        foreach (IPauseSource source in _sources)
        {
            if (source.IsPaused)
            {
                areAnyPaused = true;
                break;
            }
        }
        // The change time is the source's own time when a source fires, or the current machine
        // time when sources are added.
        setIsPaused(areAnyPaused, machineUtcTimeOfChange);

    }

    protected override void OnPositionSeen(TimestampedGPSPosition newPosition)
    {
        // Base counters are updated before the pause flag is stamped and the position is
        // forwarded.
        base.OnPositionSeen(newPosition);
        PipelineTrace.Trace(GetType(), "new position " + ((newPosition == null) ? "null" : newPosition.MachineTimeUTC.ToString()));
        // Each forwarded position carries the combined pause state as it stood when that position
        // arrived.
        newPosition.IsPaused = IsPaused;
        if (PositionSeen != null)
            PositionSeen(newPosition);
    }

    protected override void OnResetSeen()
    {
        base.OnResetSeen();
        if (Reset != null)
            Reset();
    }

    public event PauseHandler Pause;

    private bool _isPaused;
    public bool IsPaused
    {
        get { return _isPaused; }
    }

    private void setIsPaused(bool value, DateTime machineUtcTimeOfChange)
    {
        // Pause is raised only on a real change; repeated reports of the same state are ignored.
        if (_isPaused == value)
            return;
        PipelineTrace.Trace(GetType(), "new isPaused " + value.ToString());
        _isPaused = value;

        if (Pause!=null)
            Pause(_isPaused, machineUtcTimeOfChange);
    }


    public event GpsPositionHandler PositionSeen;

    public event ResetHandler Reset;
}

}
