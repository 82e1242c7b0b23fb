/*
 * Holds the serializable record of one activity: its log file name, upload state and server id,
 * laps, sport type and photos. It also derives the activity's full .lanratra path inside the
 * configured IO files directory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;


namespace GpsCycleComputer.Log
{
    [Serializable]
    public class ActivityDetails : BaseDetails
    {
        /// <summary>
        /// The NonSerialized attribute keeps this flag out of formatter output, so it only lives in
        /// memory.
        /// </summary>
        [NonSerialized]
        public bool Deleted = false;

        private string fileName;
        // the filename is the main part of the filepath without the '.lanratra' extension:
        //string filePath = "GpsCycleComputer\LogFiles\somedate or portion of date.lanratra"
        // then Path.GetFileNameWithoutExtension(filePath) returns the portion I need: 'somedate or portion of date'

        public string FileName { get { return fileName; } set { fileName = value; } }

        bool sentToServer;
        public bool SentToServer { get { return sentToServer; } set { sentToServer = value; } }

        int serverID;
        public int ServerID { get { return serverID; } set { serverID = value; } }

        private List<LapDetails> laps;
        public List<LapDetails> Laps { get { return laps; } set { laps = value; } }

        SportType sportType;
        public SportType SportType { get { return sportType; } set { sportType = value; } }

        private List<PhotoDetails> photos;
        public List<PhotoDetails> Photos { get { return photos; } set { photos = value; } }

        /// <summary>
        /// True only when at least one listed photo's file still exists on disk; a null list, an
        /// empty list or all files missing give false.
        /// </summary>
        public bool HasPhotos
        {
            get
            {
                if (Photos == null) return false;
                foreach (PhotoDetails photo in Photos)
                {
                    if (File.Exists(photo.Path)) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// FileName must not carry the extension, since ".lanratra" is appended here before joining
        /// it to AllOptions' IO files directory.
        /// </summary>
        public string LanratraPath
        {
            get { return PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.IoFilesDirectory, 
                FileName + ".lanratra"); }
        }

		/// <summary>
		/// Starts with an empty lap list and road cycling; Photos stays null, which HasPhotos
		/// treats as no photos.
		/// </summary>
		public ActivityDetails()
        {
            Laps = new List<LapDetails>();
            SportType = SportType.RoadCycling;
        }
    }
}
