using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;
using GpsUtils;

namespace GpsCycleComputer.Tests
{
    /// <summary>
    /// Fresh default options and an empty log for each test, with the folders in a temporary
    /// directory.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string Folder;

        static TestBase()
        {
            // An exception in an event handler fails the test, where Mono would wait on its error dialog.
            Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { throw e.Exception; };
        }

        protected TestBase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "gcc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The program keeps its settings and log beside the exe; each test starts without them.
            File.Delete(AllOptions.GetConfigPath());
            File.Delete(ActivityLog.GetConfigPath());
            AllOptions.Instance = AllOptions.Default();
            AllOptions.Instance.FileLocations.IoFilesDirectory = Path.Combine(Folder, "Activities");
            AllOptions.Instance.FileLocations.MapsFilesDirectory = Path.Combine(Folder, "Maps");
            AllOptions.Instance.FileLocations.PhotosFilesDirectory = Path.Combine(Folder, "Photos");
            AllOptions.Instance.SelfTest();
            MapTileServerList.Instance = MapTileServerList.Default();
            // No test reaches an outside tile server: every entry points at a closed local port.
            foreach (ServerPair server in MapTileServerList.Instance.ServerPairList)
                server.Value = "http://127.0.0.1:9/";
            ActivityLog.Instance = ActivityLog.Default();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        protected static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs the message loop until done says so or the time is up.</summary>
        protected static bool PumpUntil(Func<bool> done, double seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Raises a control's event the way a tap or a choice does, e.g. "OnClick".</summary>
        internal static void Raise(Control control, string onEvent)
        {
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        internal static void Click(Control control)
        {
            Raise(control, "OnClick");
        }

        /// <summary>A field of the object, declared in its class or a base class.</summary>
        internal static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); ; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
        }

        /// <summary>Calls one of Program's own static methods.</summary>
        internal static void CallProgram(string method, params object[] args)
        {
            typeof(StartForm).Assembly.GetType("GpsCycleComputer.Program")
                .GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>
        /// While the returned timer runs, answer is called once on each form of type T that is
        /// shown, as a user answers a dialog.
        /// </summary>
        internal static System.Windows.Forms.Timer Answer<T>(Action<T> answer) where T : Form
        {
            List<T> answered = new List<T>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (T form in Application.OpenForms.OfType<T>().ToList())
                {
                    if (form.Visible && !answered.Contains(form))
                    {
                        answered.Add(form);
                        answer(form);
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>The text of a dialog's message.</summary>
        internal static string Message(Form dialog)
        {
            return Find<Label>(dialog).Text;
        }

        /// <summary>The first control of type T under parent, of those that match when given.</summary>
        internal static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c is T && (match == null || match((T)c)) ? (T)c : Find<T>(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Records a straight run north of n points 10 s and about 111 m apart into the
        /// activities folder, through FileLog, and adds it to the log.
        /// </summary>
        protected static ActivityDetails RecordActivity(string name, int points, Dictionary<int, string> lapNames)
        {
            FakeSource source = new FakeSource();
            ManualPauseController pause = new ManualPauseController();
            ManualLapController laps = new ManualLapController(pause);
            Activity activity = new Activity(source, pause, laps);
            DateTime t0 = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
            using (new FileLog(PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.IoFilesDirectory, name + ".lanratra"), activity))
            {
                for (int i = 0; i < points; i++)
                {
                    if (i == points / 2)
                        laps.ManualLap();
                    source.Emit(t0.AddSeconds(10 * i), Fix(51 + 0.001 * i, -0.1, 20, 100 + i), true);
                }
            }
            return ActivityLog.Instance.AddActivity(name, activity, lapNames ?? new Dictionary<int, string>(), new List<PhotoDetails>());
        }

        /// <summary>A valid fix, as the GPS driver would give it.</summary>
        internal static GpsPosition Fix(double lat, double lng, double knots, double altitude)
        {
            GpsPosition p = new GpsPosition();
            p.dblLatitude = lat;
            p.dblLongitude = lng;
            p.flSpeed = (float)knots;
            p.flAltitudeWRTEllipsoid = (float)altitude;
            p.flHorizontalDilutionOfPrecision = 1;
            p.dwValidFields = GpsPosition.GPS_VALID_LATITUDE | GpsPosition.GPS_VALID_LONGITUDE | GpsPosition.GPS_VALID_SPEED
                | GpsPosition.GPS_VALID_ALTITUDE_WRT_ELLIPSOID | GpsPosition.GPS_VALID_HORIZONTAL_DILUTION_OF_PRECISION;
            return p;
        }
    }

    /// <summary>A pipeline source the test drives by hand.</summary>
    internal class FakeSource : IGPSSource, IGPSLockChange, IGPSOpenClose
    {
        public event GpsPositionHandler PositionSeen;
        public event ResetHandler Reset;
        public event LockChange LockChange;
        public int Reopens;

        public void Emit(TimestampedGPSPosition p) { PositionSeen(p); }
        public void Emit(DateTime t, GpsPosition p, bool hasLock) { PositionSeen(new TimestampedGPSPosition(t, p) { HasLock = hasLock }); }
        public int Open() { return 1; }
        public void Close() { }
        public void Reopen() { Reopens++; if (Reset != null) Reset(); }
    }
}
