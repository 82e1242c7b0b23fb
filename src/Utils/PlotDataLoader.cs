using System;
using System.IO;
using GpsCycleComputer.Plot;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    /// <summary>
    /// Replays a track file through activity callbacks to fill a plot store and a chart store.
    /// </summary>
    public class PlotDataLoader
    {
        // Data will be collected into a stream
        private DataStore _dataStore;
        private ChartDataStore _chartDataStore;

        public class PlotDataPair
        {
            public DataStore PlotDataStore;
            public ChartDataStore ChartDataStore;
        }


        public static PlotDataPair LoadDataStore(string fileName, SportType type)
        {
            // The message carries only the file name, not the full path.
            if (!File.Exists(fileName))
            {
                throw new ApplicationException(LocalText.Get("FileMissing") + " - " +
                    Path.GetFileName(fileName));
            }

            // Lower-cased so ".GPX" and ".gpx" take the same branch.
            String extension = Path.GetExtension(fileName).ToLower();

            // A fresh loader per call, so data from an earlier file never carries over.
            PlotDataLoader converter = new PlotDataLoader(type);

            switch (extension)
            {
                case ".lanratra":
                    // Both stores are filled only through activity_ActivityChange while the file
                    // is read.
                    LanratraLoader.LoadLanratra(fileName,
                        converter.activity_ActivityChange);
                    break;
                case ".gpx":
                    GPXLoader.LoadGPX(fileName,
                        converter.activity_ActivityChange);
                    break;
                // Unknown extensions throw before any data is read.
                default:
                    throw new ApplicationException(LocalText.Get("UnknownExtension") + " - " +
                        extension);
            }

            // Create and populate elevation data for use on running terrain profile chart
            PlotDataPair retval = new PlotDataPair();
            retval.ChartDataStore = converter._chartDataStore;
            retval.PlotDataStore = converter._dataStore;

            return retval;
        }

        public PlotDataLoader(SportType type)
        {
            // Both store empty to begin with
            _dataStore = new DataStore();
            _chartDataStore = new ChartDataStore(type);
        }

        // NOTE this code is functionality captured from MapControl
        // It is not actually required for the load of the mapfiles, it is however
        // required for the chart conversions

        private void activity_ActivityChange(
            GpsCycleComputer.Engine.IActivity activity,
            GpsCycleComputer.Engine.ActivityChangeType type, DateTime machineUtcTimeOfChange)
        {
            // Only TrackPoint changes add data; every other change type is ignored.
            switch (type)
            {
                case GpsCycleComputer.Engine.ActivityChangeType.TrackPoint:
                    {
                        // Get the latest values
                        GpsCycleComputer.Engine.MinimalPointRecord latestPosition =
                            activity.GetLastPointSeen();

                        // Each track point is offered to both stores. ChartDataStore skips points
                        // without a position, so the two counts can differ.
                        _dataStore.Add(machineUtcTimeOfChange, latestPosition);
                        _chartDataStore.Add(machineUtcTimeOfChange, latestPosition);
                    }
                    break;
                default:
                    break;
            }
        }    
    }
}
