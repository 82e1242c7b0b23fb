/*
 * Groups the map plotting settings: line styles for the current track and the course, the selected
 * tile server name, whether tile download is on, and whether the compass is shown.
 */
using System;

namespace GpsCycleComputer.Options
{
	[Serializable]
	public class PlotOptions
	{
		LineDrawingOptions current;
		LineDrawingOptions course;
		string mapTileServer;
		bool downloadEnabled;
		bool showCompass;

		public LineDrawingOptions Current
		{
            get { return current;  }
            set { current = value;  }
        }

		public LineDrawingOptions Course
		{
            get { return course; }
			set { course = value; }
		}

		/// <summary>
		/// The name is looked up in MapTileServerList, where SafeGetUrl returns SafeUrl for a name
		/// the list does not contain.
		/// </summary>
		public string MapTileServer
		{
			get { return mapTileServer; }
			set { mapTileServer = value; }
		}

		public bool DownloadEnabled
		{
			get { return downloadEnabled; }
			set { downloadEnabled = value; }
		}
		public bool ShowCompass
		{
			get { return showCompass; }
			set { showCompass = value; }
		}

        /// <summary>
        /// Track 0 is the current track and track 1 is the course. The default tile server name
        /// must match a key in MapTileServerList, here "Lanratra".
        /// </summary>
        public PlotOptions()
        {
            Current = LineDrawingOptions.Default(0);
            Course = LineDrawingOptions.Default(1);
            MapTileServer = "Lanratra";
            DownloadEnabled = false;
            ShowCompass = true;
        }

        /// <summary>
        /// Gives the same values as the constructor: Lanratra tiles, download off and compass on.
        /// </summary>
        internal static PlotOptions Default()
        {
            return new PlotOptions();
        }

        internal void SelfTest()
        {
        }
    }
}
