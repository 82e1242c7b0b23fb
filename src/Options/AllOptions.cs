/*
 * Holds every persisted setting as one object: a fixed set of option groups, a few flags, the
 * current sport and a per-sport options list. The list SportSpecificOptionsForSerialization is
 * what gets stored. A private dictionary keyed by SportType is built lazily from that list for
 * lookup, and both hold the same objects. GetOptionsFor and SelfTest add a missing sport to both
 * at once, so new entries are also saved. Default builds a fully populated instance, and the
 * static Instance field holds one from type load; the option panels read and write that shared
 * instance directly.
 */
using System;
using System.Collections.Generic;
using GpsCycleComputer.Options;
using System.IO;
using System.Xml.Serialization;
using GpsCycleComputer.Utils;
using System.Reflection;

namespace GpsCycleComputer.Options
{
    [Serializable]
    public class AllOptions
    {
        private const int Version = 1;

        public AppearanceOptions AppearanceOptions;
        public FileLocations FileLocations;
        public ExportOptions ExportOptions;
        public GPSOptions GPSOptions;
        public ElevationOptions ElevationOptions;
        public DistanceOptions DistanceOptions;
        public PlotOptions PlotOptions;
        public RalmeLioOptions RalmeLioOptions;
        public SoundOptions SoundOptions;
        public List<SportSpecificOptions> SportSpecificOptionsForSerialization;
        public bool HasDownloadWarningBeenIssued;
        public bool DebugLog;

        /// <summary>
        /// Lookup cache over the list. It is kept out of serialization and rebuilt on first use, so
        /// it must be null once the list has been filled.
        /// </summary>
        [NonSerialized]
        private Dictionary<SportType, SportSpecificOptions> _SportSpecificOptions;

        private Dictionary<SportType, SportSpecificOptions> GetSportSpecificOptions()
        {
            // Built only once. If two list entries share a SportType, the later one wins in the
            // dictionary, but both stay in the list.
            if (_SportSpecificOptions == null)
            {
                _SportSpecificOptions = new Dictionary<SportType, SportSpecificOptions>();
                foreach (SportSpecificOptions so in SportSpecificOptionsForSerialization)
                {
                    _SportSpecificOptions[so.SportType] = so;
                }
            }
            return _SportSpecificOptions;
        }

        public SportSpecificOptions GetOptionsFor(SportType sportType)
        {
            var list = GetSportSpecificOptions();
            // A sport with no stored entry gets a fresh SportSpecificOptions, added to both
            // collections so that lookups and saving stay in step.
            if (!list.ContainsKey(sportType))
            {
                var so = new SportSpecificOptions(sportType);
                list[sportType] = so;
                SportSpecificOptionsForSerialization.Add(so);
            }
            return list[sportType];
        }

        public SportType CurrentSportType;

        /// <summary>
        /// Never null: if the current sport has no entry, GetOptionsFor creates one on demand.
        /// </summary>
        public SportSpecificOptions CurrentSportOptions { get { return GetOptionsFor(CurrentSportType); } }

        private AllOptions()
        {
            this.HasDownloadWarningBeenIssued = false;
            this.FileLocations = new FileLocations();
            this.GPSOptions = new GPSOptions();
            this.ElevationOptions = new ElevationOptions();
            this.DistanceOptions = new DistanceOptions();
            this.PlotOptions = new PlotOptions();
            this.ExportOptions = new ExportOptions();
            this.RalmeLioOptions = new RalmeLioOptions();
            this.SoundOptions = new SoundOptions();
            this.AppearanceOptions = new AppearanceOptions();
            this.SportSpecificOptionsForSerialization = new List<SportSpecificOptions>();
            this.CurrentSportType = SportType.RoadCycling;
        }

        public static AllOptions Default()
        {
            AllOptions ao = new AllOptions();
            ao.HasDownloadWarningBeenIssued = false;
            ao.CurrentSportType = SportType.RoadCycling;
            ao.FileLocations = FileLocations.Default();
            ao.GPSOptions = GpsCycleComputer.Options.GPSOptions.Default();
            ao.ElevationOptions = ElevationOptions.Default();
            ao.DistanceOptions = DistanceOptions.Default();
            ao.PlotOptions = PlotOptions.Default();
            ao.RalmeLioOptions = RalmeLioOptions.Default();
            ao.SoundOptions = SoundOptions.Default();
            ao.ExportOptions = ExportOptions.Default();
            ao.AppearanceOptions = AppearanceOptions.Default();
            ao.SportSpecificOptionsForSerialization = new List<SportSpecificOptions>();
            // Adds one default entry for each SportType from RoadCycling up to, but not including,
            // Last.
            for (SportType st = SportType.RoadCycling; st<SportType.Last;++st)
            {
                ao.SportSpecificOptionsForSerialization.Add(SportSpecificOptions.Default(st));
            }
            // Clears the cache so the next lookup is built from the list just filled.
            ao._SportSpecificOptions = null;
            return ao;
        }

        /// <summary>
        /// Runs each option group's own check, then makes sure the current sport has an entry,
        /// creating one from SportSpecificOptions.Default if needed.
        /// </summary>
        public void SelfTest()
        {
            this.FileLocations.SelfTest();
            this.GPSOptions.SelfTest();
            this.ElevationOptions.SelfTest();
            this.DistanceOptions.SelfTest();
            this.PlotOptions.SelfTest();
            this.RalmeLioOptions.SelfTest();
            this.SoundOptions.SelfTest();
            this.ExportOptions.SelfTest();
            this.AppearanceOptions.SelfTest();
            foreach (SportSpecificOptions so in this.SportSpecificOptionsForSerialization)
            {
                so.SelfTest();
            }
            SportSpecificOptions soTmp;
            var list = GetSportSpecificOptions();
            // Like GetOptionsFor, this adds the default to both the dictionary and the list, so
            // that it is saved.
            if (!list.TryGetValue(CurrentSportType, out soTmp))
            {
                list[CurrentSportType] = soTmp = SportSpecificOptions.Default(CurrentSportType);
                SportSpecificOptionsForSerialization.Add(soTmp);
            }
        }

        public static string GetConfigPath()
        {
            // Uses the directory of the first module of the running assembly, so the config file
            // sits next to the executable.
            string exeDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            return PathBuilder.PathFromDirectoryAndName(exeDir, "lanratra.config");
        }

        [NonSerialized]
        public static AllOptions Instance = Default();

        /// <summary>
        /// Steps the current sport by inc and wraps at both ends: reaching Last goes back to
        /// RoadCycling, and going below zero goes to Cross. For example, inc of 1 from the value
        /// just below Last gives s equal to Last, which becomes RoadCycling.
        /// </summary>
        public void ChangeSport(int inc)
        {
            SportType s = this.CurrentSportType;
            s += inc;
            if (s == SportType.Last)
            {
                s = SportType.RoadCycling;
            }

            if (s < 0)
            {
                s = SportType.Cross;
            }
            this.CurrentSportType = s;
        }
    }
}
