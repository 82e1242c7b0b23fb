/*
 * Keeps the list of finished activities as serialisable summary records and converts a live
 * activity into one. ActivityLog.Instance is the shared log; the static constructor creates it and
 * its setter can replace it. AddActivity copies overall and per-lap statistics into
 * ActivityDetails and LapDetails, appends the record and raises Change. Delete removes a record
 * along with its track file and then raises Change. BaseDetails stores metres and seconds and
 * converts to the user's distance units only in its read-only display properties, reading the
 * current option each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


using GpsCycleComputer.Engine;
using GpsCycleComputer.Utils;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Log
{
[Serializable()]
public class BaseDetails
{
    private DateTime _timeStarted;
    public DateTime TimeStarted
    { 
        get { return _timeStarted; }
        set { _timeStarted = value;  }
    }

    private double _elevationGainM;
    public double ElevationGainM
    {
       get { return  _elevationGainM; }
       set { _elevationGainM = value; }
    }

    private double _elevationLossM;
    public double ElevationLossM
    {
        get { return _elevationLossM; }
        set { _elevationLossM = value; }
    }

    private double _maxSpeedMPerS;
    public double MaxSpeedMPerS
    {
        get { return _maxSpeedMPerS; }
        set { _maxSpeedMPerS = value; }
    }

    private double _totalDistanceM;
    public double TotalDistanceM
    {
        get { return _totalDistanceM; }
        set { _totalDistanceM = value; }
    }

    private double _totalTimeSeconds;
    public double TotalTimeSeconds
    {
        get { return _totalTimeSeconds; }
        set { _totalTimeSeconds = value;  }
    } 

   private double _totalMovingTimeSeconds;
   public double TotalMovingTimeSeconds
    {
        get { return _totalMovingTimeSeconds; }
        set { _totalMovingTimeSeconds = value; }
    }

   /// <summary>
   /// Example: 5000 m gives 3.1 in miles, 2.7 in nautical miles (1852 m), or 5.0 in kilometres,
   /// which is also the fallback for any other unit value.
   /// </summary>
   public double TotalDistanceUnits
    {
        get
        {
            switch (AllOptions.Instance.DistanceOptions.DistanceUnitsToUse)
            {
                case DistanceOptions.DistanceUnits.Miles:
                    return TotalDistanceM / 1609.334;
                case DistanceOptions.DistanceUnits.Knots:
                    return TotalDistanceM / 1852;
                case DistanceOptions.DistanceUnits.Kilometres:
                default:
                    return TotalDistanceM / 1000;
            }
        }
    }


    /// <summary>
    /// Converts metres per second to units per hour. For example, 10 m/s becomes 36 km/h, about
    /// 22.4 mph, or about 19.4 knots.
    /// </summary>
    public double MaxSpeedUnits
    {
        get
        {
            switch (AllOptions.Instance.DistanceOptions.DistanceUnitsToUse)
            {
                case DistanceOptions.DistanceUnits.Miles:
                    return 3600 * MaxSpeedMPerS / 1609.334;
                case DistanceOptions.DistanceUnits.Knots:
                    return 3600 * MaxSpeedMPerS / 1852;
                case DistanceOptions.DistanceUnits.Kilometres:
                default:
                    return 3600 * MaxSpeedMPerS / 1000;
            }
        }
    }

    /// <summary>
    /// Total time includes stops. A zero time returns 0 instead of dividing.
    /// </summary>
    public double AverageSpeedMPerSecond
    {
        get { return TotalTimeSeconds == 0 ? 0 : TotalDistanceM / TotalTimeSeconds; } 
    }

    public double AverageSpeedMPerSecondExclStops
    {
        get { return TotalMovingTimeSeconds == 0 ? 0 : TotalDistanceM / TotalMovingTimeSeconds; }
    }

    /// <summary>
    /// Uses moving time only: 20 km with 3600 moving seconds gives "20.0" plus the speed unit text.
    /// It is empty when there is no moving time.
    /// </summary>
    public string AverageSpeedUnitsExclStopsText
    {
        get
        {
            if (TotalMovingTimeSeconds==0)
                return string.Empty;
            string units = AllOptions.Instance.DistanceOptions.SpeedUnitsText;
            return (3600 * TotalDistanceUnits / (TotalMovingTimeSeconds)).ToString("0.0") + units;
        }
    }


    public string MaxSpeedUnitsText
    {
        get
        {
            // A zero maximum speed shows as empty text rather than "0.0".
            if (MaxSpeedMPerS == 0)
                return string.Empty;
            string units = AllOptions.Instance.DistanceOptions.SpeedUnitsText;
            return MaxSpeedUnits.ToString("0.0") + units;
        }
    }



    public string DistanceAsText
    {
        get
        {
            string units = AllOptions.Instance.DistanceOptions.UnitsText;
            return TotalDistanceUnits.ToString("0.0") + units;
        }
    }

    /// <summary>
    /// Formats moving time, not total time, and hours are not wrapped at 24. For example, 3725 s
    /// becomes 1:02:05.
    /// </summary>
    public string DurationAsText
    {
        get
        {
            int hrs = (int)Math.Floor(TotalMovingTimeSeconds / 3600.0);
            double secondsPastHour = (TotalMovingTimeSeconds - hrs * 3600);
            int mins = (int)Math.Floor(secondsPastHour / 60.0);
            int secs = (int)Math.Floor(secondsPastHour - (mins * 60.0));
            return hrs.ToString() + ":" + mins.ToString("00") + ":" + secs.ToString("00");
        }
    }

}


/// <summary>
/// Per-lap statistics plus the optional name given to the point where the lap ended.
/// </summary>
[Serializable()]
public class LapDetails : BaseDetails
{

    private string _endOfLapName;
    public string EndOfLapName
    {
        get { return _endOfLapName; }
        set { _endOfLapName = value; }
    }

    public LapDetails()
    {
        EndOfLapName = string.Empty;
    }
}


[Serializable()]
public class ActivityLog
{
    public event EventHandler Change;

    private static ActivityLog _instance;
    public static ActivityLog Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    /// <summary>
    /// Ensures Instance holds an empty log before first use.
    /// </summary>
    static ActivityLog()
    {
        Instance=new ActivityLog();
    }

    private List<ActivityDetails> _activities;
    public List<ActivityDetails> Activities
    {
        get { return _activities; }
        set { _activities = value; }
    }

    public ActivityLog()
    {
        Activities = new List<ActivityDetails>();
    }
      
    /// <summary>
    /// Returns null and logs nothing when the activity is null, not started, or has zero total
    /// time. Otherwise it returns the new record, which is already in Activities.
    /// </summary>
    internal ActivityDetails AddActivity(string fileName, IActivity iActivity, Dictionary<int,string> endOfLapNames, List<PhotoDetails> takenPhotos)
    {
        if (iActivity == null)
            return null;

        if (!iActivity.IsStarted)
            return null;

        if (iActivity.Statistics.TotalTimeSeconds == 0)
            return null;

        // The cast requires iActivity to be a concrete Activity; any other IActivity throws
        // InvalidCastException here.
        Activity activity = (Activity)iActivity;
        GeneralStatistics statistics = activity.Statistics;
        ActivityDetails details = new ActivityDetails

        {
            ElevationGainM = statistics.ElevationGainM,
            ElevationLossM = statistics.ElevationLossM,
            FileName = fileName,
            MaxSpeedMPerS = statistics.MaxSpeedMPerS,
            SportType = AllOptions.Instance.CurrentSportType,
            TimeStarted = activity.GetStartTime(),
            TotalDistanceM = statistics.TotalDistanceM,
            TotalMovingTimeSeconds = statistics.TotalMovingTimeSeconds,
            TotalTimeSeconds = statistics.TotalTimeSeconds,
            Photos = takenPhotos,
            SentToServer = false
        };

        // index follows the laps in activity order and is the key looked up in endOfLapNames.
        int index = 0;
        
        details.Laps = new List<LapDetails>();
        foreach (Lap lap in activity.Laps)
        {
            GeneralStatistics lapStatistics = lap.Statistics;
            LapDetails newLap = new LapDetails
            {
                ElevationGainM = lapStatistics.ElevationGainM,
                ElevationLossM = lapStatistics.ElevationLossM,
                MaxSpeedMPerS = lapStatistics.MaxSpeedMPerS,
                TimeStarted = lap.FirstSeenDateTime,
                TotalDistanceM = lapStatistics.TotalDistanceM,
                TotalMovingTimeSeconds = lapStatistics.TotalMovingTimeSeconds,
                TotalTimeSeconds = lapStatistics.TotalTimeSeconds
            };

            string lapname;
            if (endOfLapNames.TryGetValue(index, out lapname))
                newLap.EndOfLapName = lapname;

            index++;
            // Only the final lap can be dropped, and only when it has no distance, no moving time
            // and no end name.
            if (index == activity.Laps.Count)
            {
                if (newLap.TotalDistanceM == 0
                && newLap.TotalMovingTimeSeconds == 0
                && (string.IsNullOrEmpty(newLap.EndOfLapName)))
                    break; // the last lap could be empty we don't serialise this lap
            }

            details.Laps.Add(newLap);
        }

        // Change is raised only when a record has actually been added.
        Activities.Add(details);
        SignalChanged();
        return details;
    }                  


    /// <summary>
    /// The log file sits in the directory of the executing assembly's first module.
    /// </summary>
    internal static string GetConfigPath()
    {
        string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

        return PathBuilder.PathFromDirectoryAndName(exeDir, "lanratra.log");
    }

    internal static ActivityLog Default()
    {
        return new ActivityLog();
    }

    /// <summary>
    /// The record leaves the list first. Its track file is deleted only if it exists, so a missing
    /// file is not an error. Deleted is then set so holders of the object can tell it is gone.
    /// </summary>
    internal void Delete(ActivityDetails toRemove)
    {
        Activities.Remove(toRemove);
        string path = toRemove.LanratraPath;
        if (File.Exists(path))
            File.Delete(path);

        toRemove.Deleted = true;
        SignalChanged();
    }

    /// <summary>
    /// Every subscriber receives this log as the sender.
    /// </summary>
    internal void SignalChanged()
    {
        if (Change != null)
            Change(this /*sender*/, EventArgs.Empty);
    }

}



}
