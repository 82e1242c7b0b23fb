using System;
using System.Collections.Generic;
using System.IO;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.Utils
{
    /**
     * \brief Create a .GPX file from saved Lanratra data
     */
    class GPXCreator : IDisposable
    {   
        private FileStream fs;
        private StreamWriter wr;
        private int countPointsSinceLastTrkSeg;
        private bool trkOpened;
        private ActivityDetails activityDetails;
        private List<LanratraLapStartEndParser.LapStartEnd> startEndInfo;

        /**
         * \brief Load "inPath" (a .lanratra file) and write its contents to a .gpx file
         * 
         * To summarise how .gpx segments and points are structured and what our algorthm is:
         *  1. We use .gpx <trk> (track) to delimit a whole activity (eg. a journey from the same presse of "start"
         *      and "finish" / end buttons).
         *  2. .gpx <trkseg> (track segment) are used to delimit a "lap", or a pause (the results of each are similar,
         *      so we use the same (and more commone) tag <trkseg> for both).
         *  
         * => In our code, <trkseg> is written whenever an activity fires START, LAP, or RESUME events.
         *      (START events give a startTime for activity; right after START we hack a ACTIVITY_CHANGE LAP
         *      event into the events chain, which means we also write a <trkseg> for the first START point).
         * => This means that each time "lap" or "resume" buttons are pressed, we close the current <trkseg>
         *      and start a new one, attributing a new name to it.
         *  
         * => Summary of algorithm:
         *      - for each point, write point to .GPX
         *          = when trkseg is START (eg. full start Or Pause button), sets new trkseg startTime name
         *          = when trkseg is LAP (eg. new lap), close last trkseg, open next trkseg, similarlly using new name
         *          = when trkseg is RESUME (eg. resume from pause), close last trkseg, open next trkseg,
         *              similarilly using new name
         *          
         * NB - We don't deal with LAP_UNDONE or RESUME_UNDONE events, because we don't save them for now in Lanratra.
         */
        public static void SaveGPX(string inPath, string outPath, ActivityDetails activityDetails)
        {
            List<LanratraLapStartEndParser.LapStartEnd> startEndInfo = LanratraLapStartEndParser.Process(inPath);

            // The lap positions are parsed before loading because waypoints are written inside the
            // track header at Start, ahead of any track point. The using block writes the closing
            // tags even if loading throws.
            using (GPXCreator creator = new GPXCreator(outPath, activityDetails, startEndInfo))
            {
                LanratraLoader.LoadLanratra(inPath, new ActivityChangeHandler(creator.activity_ActivityChange));
            }
        }

        private GPXCreator(string gpxFileName, ActivityDetails inActivityDetails, List<LanratraLapStartEndParser.LapStartEnd> inStartEndInfo)
        {
            fs = new FileStream(gpxFileName, FileMode.Create);
            wr = new StreamWriter(fs);

            activityDetails = inActivityDetails;
            startEndInfo = inStartEndInfo;

            // The XML prologue and gpx root must precede every track, so they are written before
            // any event arrives.
            writeGPXHeader();
            
            // -1 means no segment has been opened yet, so the first Lap event opens one. 0 means a
            // segment was just opened, and further Lap or Resume events are skipped until a
            // track point is counted.
            countPointsSinceLastTrkSeg = -1;
        }

        private void activity_ActivityChange(IActivity activity, ActivityChangeType type, DateTime machineUtcTimeOfChange)
        {
            switch (type)
            {
                case ActivityChangeType.Start:
                    writeGPXTrkHeader(machineUtcTimeOfChange);
                    break;

                case ActivityChangeType.Lap:
                    writeGPXTrkSegStopAndStart(machineUtcTimeOfChange);
                    break;

                case ActivityChangeType.Resume:
                    writeGPXTrkSegStopAndStart(machineUtcTimeOfChange);
                    break;

                case ActivityChangeType.TrackPoint:
                    writeGPXTrkPoint(activity.GetLastPointSeen());
                    break;

                // A pause writes nothing. The gap is marked by the new segment that Resume starts.
                case ActivityChangeType.Pause:
                    break;
            }
        }

        private void writeGPXHeader()
        {
            wr.WriteLine(@"<?xml version=""1.0""?>");
            wr.WriteLine(@"<gpx");
            wr.WriteLine(@"version=""1.0""");
            wr.WriteLine(@" creator=""runsat""");
            wr.WriteLine(@" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""");
            wr.WriteLine(@" xmlns=""http://www.topografix.com/GPX/1/0""");
            wr.WriteLine(@" xsi:schemaLocation=""http://www.topografix.com/GPX/1/0 http://www.topografix.com/GPX/1/0/gpx.xsd"">");
            wr.WriteLine("");
        }

        private void writeGPXTrkHeader(DateTime startTime)
        {
            wr.WriteLine("<trk>");
            trkOpened = true;
            wr.WriteLine("<name>" + startTime.ToString() + "</name>");
            writeGPXWaypoints();
        }

        private void writeGPXWaypoints()
        {
            if (activityDetails == null) { return; };
            if (activityDetails.Laps == null) { return; };
            if (startEndInfo == null) { return; };

            for (int i = 0; i < activityDetails.Laps.Count; i++)
            {
                LapDetails ld = activityDetails.Laps[i];

                if (!String.IsNullOrEmpty(ld.EndOfLapName))
                {
                    string nameSafe = StringUtils.xmlSafe(ld.EndOfLapName);
                    // Laps are paired with startEndInfo by index. Once the parsed list runs out,
                    // no later lap gets a waypoint.
                    if (i >= startEndInfo.Count) { return; };

                    LanratraLapStartEndParser.LapStartEnd lse = startEndInfo[i];

                    // A lap that never saw a position gets no waypoint, because a wpt needs lat
                    // and lon.
                    if (lse.lastPointWithPositionSeen != null)
                    {
                        wr.WriteLine("<wpt lat=\"" + StringUtils.toStringNoCommas(lse.lastPointWithPositionSeen.Position.Lat) +
                            "\" lon=\"" + StringUtils.toStringNoCommas(lse.lastPointWithPositionSeen.Position.Lng) + "\" ><name>" + nameSafe + "</name></wpt>");
                    }
                }
            }
        }

        private void writeGPXTrkSegStopAndStart(DateTime startTime)
        {
            // Leaving the open segment untouched here avoids writing a closing tag and a fresh
            // opening tag around an empty segment.
            if (countPointsSinceLastTrkSeg == 0) { return; };
            // With no segment open yet (-1) there is nothing to close.
            if (countPointsSinceLastTrkSeg > 0) { writeGPXTrkSegStop(); };
            writeGPXTrkSegStart(startTime);
        }

        private void writeGPXTrkSegStop()
        {
            wr.WriteLine("</trkseg>");
        }

        private void writeGPXTrkSegStart(DateTime startTime)
        {
            wr.WriteLine("<trkseg>");
            countPointsSinceLastTrkSeg = 0;
        }

        private void writeGPXTrkPoint(MinimalPointRecord minimalPointRecord)
        {
            if (minimalPointRecord == null || minimalPointRecord.Position == null) { return; };

            wr.WriteLine("<trkpt lat=\"" + StringUtils.toStringNoCommas(minimalPointRecord.Position.Lat) +
                "\" lon=\"" + StringUtils.toStringNoCommas(minimalPointRecord.Position.Lng) + "\">");
            if (AllOptions.Instance.ExportOptions.IncludeElevationData && minimalPointRecord.Elevation != null)
            {
                // The manual correction is added to each exported elevation, e.g. 120.0 m with a
                // -5.0 m correction writes 115.0.
                wr.WriteLine("<ele>" + StringUtils.toStringNoCommas(
                                minimalPointRecord.Elevation.ElevationM +
                                AllOptions.Instance.ElevationOptions.ManualElevationCorrectionMetres) + "</ele>");
            }
            // The "s" format gives the sortable form yyyy-MM-ddTHH:mm:ss with no zone suffix.
            wr.WriteLine("<time>" + minimalPointRecord.MachineUTCTimestamp.ToString("s") + "</time>");
            if (minimalPointRecord.Speed != null)
            {
                wr.WriteLine("<speed>" + StringUtils.toStringNoCommas(minimalPointRecord.Speed.SpeedMPerS) + "</speed>");
            }
            wr.WriteLine("</trkpt>");
            if (countPointsSinceLastTrkSeg >= 0) { countPointsSinceLastTrkSeg++; };
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /**
         * Implementation of IDispose. Writes final .gpx XML to file and closes streams - All calls flow through Dispose(isDisposing).
         */
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Only the segment and track that were opened are closed.
                if (countPointsSinceLastTrkSeg >= 0) { writeGPXTrkSegStop(); };

                if (trkOpened) { wr.WriteLine("</trk>"); };
                wr.Write("</gpx>");
                wr.Close();
                fs.Close();
            }
        }
    }
}
