/*
 * Keeps a photo's file path and reports whether that file is on disk at the moment it is asked.
 */
using System;
using System.IO;

namespace GpsCycleComputer.Log
{
    [Serializable]
    public class PhotoDetails
    {
        public string Path { get; set; }

        public bool FileExists
        {
            get { return File.Exists(Path); }
        }
    }
}
