// Stand-in for the outside servers the program talks to, which can't be reached here:
//   StandInServer.exe tiles PORT                          map tiles: a plain grid PNG per z/x/y
//   StandInServer.exe sync PORT ACCOUNTS UPLOAD_FOLDER    the upload service (LanratraSync, SOAP 1.1)
// Both listen on 127.0.0.1 only and run until stopped.
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "tiles")
            {
                new TileServer(int.Parse(args[1])).Start();
            }
            else if (args.Length == 4 && args[0] == "sync")
            {
                new SyncServer(int.Parse(args[1]), args[2], args[3]).Start();
            }
            else
            {
                Console.Error.WriteLine("usage: StandInServer tiles PORT | sync PORT ACCOUNTS UPLOAD_FOLDER");
                return 2;
            }
            Console.WriteLine("listening on 127.0.0.1:" + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
