/*
 * Maps tile server names to base URLs. ServerPairList is the serialized form; GetServers builds a
 * name-to-URL dictionary from it on first use and caches it, and SafeGetUrl looks names up there,
 * falling back to SafeUrl. Default supplies the built-in servers, and GetConfigPath gives
 * mapservers.config in the executable's directory.
 */
using System;
using System.Collections.Generic;
using GpsCycleComputer.Utils;
using System.Reflection;

namespace GpsCycleComputer.Options
{
    [Serializable]
    public class ServerPair
    {
        string key, value;
        public string Key { get { return key; } set { key = value; } }
        public string Value { get { return value; } set { this.value = value; } }

        // Parameterless constructor needed for XML serialization...
        public ServerPair() { }
        public ServerPair (string key, string value) { Key = key; Value = value; }
    }

    [Serializable]
    public class MapTileServerList
    {
        public const string SafeUrl = @"http://tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/1/256/";
		
		public List <ServerPair> ServerPairList;
		[NonSerialized] public static MapTileServerList Instance;
		/// <summary>
		/// Built once on the first GetServers call, so fill ServerPairList before that; changes to
		/// the list made afterwards do not appear here.
		/// </summary>
		[NonSerialized] private Dictionary <string, string> _Servers;

		public Dictionary <string, string> GetServers()
		{
			if (_Servers == null)
			{
				_Servers = new Dictionary <string, string> ();
				// Assigning through the indexer lets a duplicate key keep the last pair's URL
				// instead of throwing.
				foreach (ServerPair sp in ServerPairList) _Servers[sp.Key] = sp.Value;
			}
			return _Servers;
		}

		public MapTileServerList()
		{
			ServerPairList = new List <ServerPair> ();
		}

		/// <summary>
		/// An unknown name, such as a tile server name absent from the list, gets SafeUrl; a null
		/// name makes TryGetValue throw.
		/// </summary>
		public string SafeGetUrl (string name)
		{
			string s;
			if (GetServers().TryGetValue(name, out s))
				return s;
			return SafeUrl;
		}
        
        /// <summary>
        /// The keys here are the names stored in PlotOptions.MapTileServer. The "Lanratra" entry
        /// shares SafeUrl so the default and the fallback agree.
        /// </summary>
        public static MapTileServerList Default()
        {
             // The collection initializer adds to the list the constructor created, not a new
             // list.
             return new MapTileServerList() 
			{
				ServerPairList =
				{
					new ServerPair ("OpenStreetMap", @"http://tah.openstreetmap.org/Tiles/tile/"),
					new ServerPair ("Mapnik", @"http://tile.openstreetmap.org/mapnik/"),
					new ServerPair ("OpenCycleMap", @"http://c.andy.sandbox.cloudmade.com/tiles/cycle/"),
					new ServerPair ("OpenPisteMap", @"http://openpistemap.org/tiles/contours/"),
					new ServerPair ("Lanratra", SafeUrl),
					new ServerPair ("Lanratra - Mobile", @"http://tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/2/256/"),
					new ServerPair ("Lanratra - NoNames", @"http://tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/3/256/"),
				}
			};
        }

        public static string GetConfigPath()
        {
            // Takes the directory of the first module's fully qualified path as the executable's
            // directory.
            string exeDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            return PathBuilder.PathFromDirectoryAndName(exeDir, "mapservers.config");
        }
    }
}
