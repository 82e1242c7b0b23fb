/*
 * Runs one recording session from a single screen. Construction builds the button row and three
 * views (dashboard, map and chart), then Start asks for a name and an optional course and opens a
 * GPSPipeline. The pipeline's change, lock and shutdown events fill the shared track and chart
 * stores and set the colours. A one-second timer repaints whichever view is visible. Finish must
 * run before the form closes to add the activity to the log; Dispose only tidies up when Finish
 * never ran.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GpsCycleComputer.Engine;
using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.Plot;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Utils;
using GpsUtils;

namespace GpsCycleComputer
{
    /// <summary>
    /// The recording screen. It names the activity, offers a course, then records through a
    /// GPSPipeline into the .lanratra file, showing a dashboard, the map or the chart, with
    /// pause, lap and the optional photo, map download and backlight buttons. The home button
    /// finishes the activity and adds it to the log.
    /// </summary>
    public class ActionForm : BarForm
    {
        /// <summary>
        /// GPS speeds arrive in knots and are turned into metres per second with this factor: 10
        /// knots times 0.514444444 is about 5.14 m/s.
        /// </summary>
        private const double MetresPerSecondPerKnot = 0.514444444;
        /// <summary>
        /// These are the flag and power states passed to SetDevicePower. D0 is full power and D4 is
        /// off, so the backlight toggle switches between them.
        /// </summary>
        private const int POWER_NAME = 1;
        private const int D0 = 0;
        private const int D4 = 4;

        [DllImport("coredll.dll")]
        private static extern int SetDevicePower(string pvDevice, int dwDeviceFlags, int deviceState);

        private GPSPipeline pipeline;
        private readonly DataStore currentTrack = new DataStore();
        private ChartDataStore currentChart;
        private ChartDataStore courseChart;
        private readonly ChartUtil chartUtil = new ChartUtil();
        /// <summary>
        /// Holds a lap name keyed by the zero-based index of the lap it ends. ManualLap fills it
        /// and Finish passes it to the log.
        /// </summary>
        private readonly Dictionary<int, string> endOfLapNames = new Dictionary<int, string>();
        private readonly List<PhotoDetails> takenPhotos = new List<PhotoDetails>();
        private readonly Timer refreshTimer = new Timer();
        private readonly MapControl mapControl;
        private readonly NoBackgroundPanel dashboard;
        private readonly NoBackgroundPanel chart;
        private readonly Control[] views;
        private readonly PictureButton buttonPause;
        private readonly PictureButton buttonMaps;
        /// <summary>
        /// Index into views of the only view that is visible; ShowView keeps it between 0 and 2.
        /// </summary>
        private int viewShown;
        /// <summary>
        /// Tracks whether this screen turned the backlight off, so Finish can turn it back on.
        /// </summary>
        private bool backlightOff;
        /// <summary>
        /// Set by Finish so Dispose does not dispose the pipeline or shut down the map a second
        /// time.
        /// </summary>
        private bool finished;

        public ActionForm()
        {
            AddBarButton("homesquare.png", string.Empty, DockStyle.Left, delegate { AskFinish(); });

            Panel buttons = new Panel() { Dock = DockStyle.Bottom, Height = 40 };
            List<PictureButton> row = new List<PictureButton>();
            FileLocations files = AllOptions.Instance.FileLocations;
            buttonPause = AddButton(row, LocalText.Get("Pause"), delegate { TogglePause(); });
            AddButton(row, LocalText.Get("Lap"), delegate { ManualLap(); });
            AddButton(row, LocalText.Get("View"), delegate { ShowView(viewShown + 1); });
            if (files.ShowCameraButton)
                AddButton(row, LocalText.Get("Photo"), delegate { TakePhoto(); });
            if (files.ShowMapDownloadButton)
                buttonMaps = AddButton(row, MapsText(), delegate { ToggleMapDownload(); });
            if (AllOptions.Instance.AppearanceOptions.ShowBacklightOffButton)
                AddButton(row, LocalText.Get("Light"), delegate { ToggleBacklight(); });
            for (int i = row.Count - 1; i >= 0; i--)
            {
                // The screen width is split with integer division; five buttons get 48 pixels
                // each.
                row[i].Width = 240 / row.Count;
                // Buttons are added in reverse because left docking lays out the last added
                // control first, so row[0] ends up leftmost.
                buttons.Controls.Add(row[i]);
            }

            dashboard = new NoBackgroundPanel() { Dock = DockStyle.Fill };
            dashboard.Paint += new PaintEventHandler(dashboard_Paint);
            mapControl = new MapControl() { Dock = DockStyle.Fill, CurrentDataStore = currentTrack };
            PictureButton zoomIn = new PictureButton() { Text = "+", align = 2, Bounds = new Rectangle(200, 0, 40, 40) };
            zoomIn.Click += delegate { mapControl.ZoomIn(); };
            PictureButton zoomOut = new PictureButton() { Text = "-", align = 2, Bounds = new Rectangle(200, 44, 40, 40) };
            zoomOut.Click += delegate { mapControl.ZoomOut(); };
            mapControl.Controls.Add(zoomIn);
            mapControl.Controls.Add(zoomOut);
            chart = new NoBackgroundPanel() { Dock = DockStyle.Fill };
            chart.Paint += new PaintEventHandler(chart_Paint);
            chart.MouseDown += delegate(object sender, MouseEventArgs e) { chartUtil.ChartClicked(e.X, e.Y); chart.Invalidate(); };
            views = new Control[] { dashboard, mapControl, chart };
            foreach (Control view in views)
                Contents.Controls.Add(view);
            Contents.Controls.Add(buttons);

            FinishLayout();
            // The dashboard is shown first and the GPS-weak colours apply, since there is no lock
            // yet.
            ShowView(0);
            ApplyLockColors(false);
            refreshTimer.Interval = 1000;
            refreshTimer.Tick += delegate { RefreshDisplay(); };
            // Start runs inside the constructor, so its name and course dialogs appear before the
            // form itself is shown.
            Start();
        }

        /// <summary>
        /// Gives the button its font and click handler and appends it to the row. The constructor
        /// sizes and docks the buttons later, once their number is known.
        /// </summary>
        private static PictureButton AddButton(List<PictureButton> row, string text, EventHandler click)
        {
            PictureButton button = new PictureButton() { Text = text, align = 2, Dock = DockStyle.Left };
            button.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            button.Click += click;
            row.Add(button);
            return button;
        }

        private Activity Activity
        {
            // Casts the pipeline's activity to the concrete Activity for its laps and statistics.
            // It is valid only after Start has created the pipeline.
            get { return (Activity)pipeline.Activity; }
        }

        #region start and finish

        /// <summary>
        /// Picks the file name, optionally loads a course, then creates the chart store and the
        /// pipeline. It subscribes to the pipeline's events before opening it so no early change is
        /// missed.
        /// </summary>
        private void Start()
        {
            FileLocations files = AllOptions.Instance.FileLocations;
            string fileName = ActivityNameGenerator.Generate();
            if (files.PromptForTrackNameAtStart)
            {
                using (EnterFileNameForm form = new EnterFileNameForm())
                {
                    form.FileName = Path.GetFileNameWithoutExtension(fileName);
                    FormTools.ShowDialogChild(this, form);
                    // A blank entry keeps the generated name. Any other entry becomes a .lanratra
                    // file in the IO directory; for example, "Ride" becomes Ride.lanratra.
                    if (form.FileName.Trim().Length > 0)
                        fileName = PathBuilder.PathFromDirectoryAndName(files.IoFilesDirectory, form.FileName.Trim() + ".lanratra");
                }
            }
            if (files.PromptForCourseAtStart)
            {
                LoadCourse();
            }

            currentChart = new ChartDataStore(AllOptions.Instance.CurrentSportType);
            pipeline = new GPSPipeline();
            pipeline.ActivityChange += new ActivityChangeHandler(pipeline_ActivityChange);
            pipeline.LockChange += new LockChange(pipeline_LockChange);
            pipeline.LowLevelShutdown += new LowLevelShutdownHandler(pipeline_LowLevelShutdown);
            pipeline.InitialiseFileLog(fileName);
            // A failed open shows an error but recording still goes on, and the timer keeps
            // refreshing the title.
            if (pipeline.Open() != 1)
            {
                ErrorForm.ShowError(this, LocalText.Get("GPSOpenFailed"));
            }
            refreshTimer.Enabled = true;
            RefreshDisplay();
        }

        /// <summary>
        /// Cancelling or having no .lanratra or .gpx files leaves no course, so the chart keeps its
        /// full height. A load failure is logged and shown, and courseChart stays null.
        /// </summary>
        private void LoadCourse()
        {
            using (SelectFileForm form = new SelectFileForm())
            {
                form.Extensions = new List<string>(new string[] { "*.lanratra", "*.gpx" });
                form.Message = LocalText.Get("Course");
                if (!form.HasFiles || FormTools.ShowDialogChild(this, form) != DialogResult.OK)
                    return;
                try
                {
                    PlotDataLoader.PlotDataPair course = PlotDataLoader.LoadDataStore(form.CurrentPath, AllOptions.Instance.CurrentSportType);
                    mapControl.CourseDataStore = course.PlotDataStore;
                    courseChart = course.ChartDataStore;
                }
                catch (Exception e)
                {
                    GpsUtils.Utils.log.Error("failed to load course", e);
                    ErrorForm.ShowError(this, e.Message);
                }
            }
        }

        /// <summary>
        /// Finish runs only on an explicit Yes; any other answer leaves the recording running.
        /// </summary>
        private void AskFinish()
        {
            using (YesNoForm form = new YesNoForm())
            {
                form.MessageText = LocalText.Get("FinishQ");
                if (FormTools.ShowDialogChild(this, form) != DialogResult.Yes)
                    return;
            }
            Finish();
        }

        /// <summary>
        /// Stops recording, adds the activity to the log and, when asked for, uploads it.
        /// </summary>
        internal ActivityDetails Finish()
        {
            // The timer stops first so RefreshDisplay cannot touch the pipeline once it is closed.
            refreshTimer.Enabled = false;
            // The battery watch outlives the pipeline; this screen no longer answers it.
            pipeline.LowLevelShutdown -= new LowLevelShutdownHandler(pipeline_LowLevelShutdown);
            pipeline.Close();
            pipeline.Dispose();
            // Marks the pipeline as already disposed so Dispose skips it.
            finished = true;
            if (backlightOff)
                ToggleBacklight();
            mapControl.Shutdown();
            // AddActivity reads the file name and activity after the pipeline is disposed. It may
            // return null, and then no upload is offered.
            ActivityDetails details = ActivityLog.Instance.AddActivity(pipeline.FileName, pipeline.Activity, endOfLapNames, takenPhotos);
            RalmeLioOptions account = AllOptions.Instance.RalmeLioOptions;
            if (details != null && account.AutoUpload && account.HasSettings)
            {
                using (Upload.UploadForm upload = new Upload.UploadForm())
                {
                    upload.ActivityDetails = details;
                    FormTools.ShowDialogChild(this, upload);
                }
            }
            Close();
            return details;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
                // Reached when the form closes without Finish. The pipeline and map are released,
                // but no activity is added to the log.
                if (pipeline != null && !finished)
                {
                    pipeline.Dispose();
                    mapControl.Shutdown();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region pipeline events

        /// <summary>
        /// Each track point goes to the map store, keyed by machine time, and to the chart,
        /// relative to the activity start.
        /// </summary>
        void pipeline_ActivityChange(IActivity activity, ActivityChangeType type, DateTime machineUtcTimeOfChange)
        {
            switch (type)
            {
                case ActivityChangeType.TrackPoint:
                    MinimalPointRecord point = activity.GetLastPointSeen();
                    currentTrack.Add(machineUtcTimeOfChange, point);
                    currentChart.Add(Activity.GetStartTime(), point);
                    break;
                case ActivityChangeType.Lap:
                    // The first lap comes with the start and is not announced.
                    if (Activity.Laps.Count > 1 && AllOptions.Instance.SoundOptions.PlayLapSounds)
                        DeviceSound.Play("lap.wav");
                    break;
            }
        }

        void pipeline_LockChange(bool hasLock)
        {
            // Colours, sound and title follow the new state right away instead of waiting for the
            // next timer tick.
            ApplyLockColors(hasLock);
            SoundOptions sounds = AllOptions.Instance.SoundOptions;
            if (hasLock ? sounds.PlayGPSFoundSound : sounds.PlayGPSLostSound)
                DeviceSound.Play(hasLock ? "gpslock.wav" : "gpsweak.wav");
            RefreshDisplay();
        }

        /// <summary>
        /// Only the timer stops, so the title is no longer refreshed; the message tells the user
        /// why.
        /// </summary>
        void pipeline_LowLevelShutdown()
        {
            refreshTimer.Enabled = false;
            ErrorForm.ShowError(this, LocalText.Get("LowBatteryGPSStopped"));
        }

        #endregion

        #region buttons

        private void TogglePause()
        {
            pipeline.TogglePause();
            // The label shows the action the next press takes: "Resume" while paused.
            buttonPause.Text = LocalText.Get(pipeline.IsPaused ? "Resume" : "Pause");
            buttonPause.Invalidate();
        }

        /// <summary>
        /// With "ask for name" on, the lap just ended can be given a name.
        /// </summary>
        private void ManualLap()
        {
            // Activity ignores a lap before it has started, so the count is compared to see
            // whether a lap was really added.
            int lapsBefore = Activity.Laps.Count;
            pipeline.ManualLap();
            if (Activity.Laps.Count > lapsBefore && AllOptions.Instance.FileLocations.PromptForLocationNameOnLap)
            {
                using (EnterFileNameForm form = new EnterFileNameForm())
                {
                    if (FormTools.ShowDialogChild(this, form) == DialogResult.OK && form.FileName.Trim().Length > 0)
                        endOfLapNames[lapsBefore - 1] = form.FileName.Trim();
                }
            }
        }

        private void TakePhoto()
        {
            // Photos are numbered from 1 after the activity's file name, so the second photo ends
            // in "_2.jpg".
            string path = PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.PhotosFilesDirectory,
                pipeline.FileName + "_" + (takenPhotos.Count + 1) + ".jpg");
            string taken = LightsCameraAction.TakePhoto(this, path);
            // An empty path means no photo was taken, and nothing is recorded.
            if (taken.Length > 0)
                takenPhotos.Add(new PhotoDetails() { Path = taken });
        }

        private string MapsText()
        {
            return LocalText.Get(AllOptions.Instance.PlotOptions.DownloadEnabled ? "MapsOn" : "MapsOff");
        }

        private void ToggleMapDownload()
        {
            // The flag lives in the shared options, so the change reaches the map control as well
            // as this button's label.
            AllOptions.Instance.PlotOptions.DownloadEnabled = !AllOptions.Instance.PlotOptions.DownloadEnabled;
            buttonMaps.Text = MapsText();
            buttonMaps.Invalidate();
            mapControl.Invalidate();
        }

        private void ToggleBacklight()
        {
            // The flag flips before the call so the power state matches it. Finish calls this
            // again to restore the light.
            backlightOff = !backlightOff;
            SetDevicePower("BKL1:", POWER_NAME, backlightOff ? D4 : D0);
        }

        #endregion

        #region display

        private void ShowView(int index)
        {
            // The index wraps, so pressing View on the chart (index 2) asks for 3 and shows the
            // dashboard (index 0).
            viewShown = index % views.Length;
            for (int i = 0; i < views.Length; i++)
                views[i].Visible = i == viewShown;
            views[viewShown].Invalidate();
        }

        private void ApplyLockColors(bool hasLock)
        {
            ApplyColors(ForeColorFor(hasLock), BackColorFor(hasLock));
        }

        /// <summary>
        /// The normal colours while the GPS has a lock, the "GPS weak" ones without.
        /// </summary>
        private static Color ForeColorFor(bool hasLock)
        {
            AppearanceOptions look = AllOptions.Instance.AppearanceOptions;
            return hasLock ? look.ForeColor : look.GPSWeakForeColor;
        }

        private static Color BackColorFor(bool hasLock)
        {
            AppearanceOptions look = AllOptions.Instance.AppearanceOptions;
            return hasLock ? look.BackColor : look.GPSWeakBackColor;
        }

        /// <summary>
        /// Runs once a second from the timer and on lock changes. It updates the title and repaints
        /// only the visible view.
        /// </summary>
        private void RefreshDisplay()
        {
            Title.Text = LocalText.Get(pipeline.HasLock ? "GPSLock" : "GPSWeak") + "  "
                + LocalText.Get("Battery") + " " + pipeline.BatteryPercentLevel + "%";
            views[viewShown].Invalidate();
        }

        void dashboard_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until Start has created the pipeline.
            if (pipeline == null)
                return;
            // The dashboard is drawn into a bitmap and copied in one step. The size is at least 1
            // because a bitmap needs positive dimensions.
            using (Bitmap buffer = new Bitmap(Math.Max(1, dashboard.Width), Math.Max(1, dashboard.Height)))
            {
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    DrawDashboard(g, buffer.Width);
                }
                e.Graphics.DrawImage(buffer, 0, 0);
            }
        }

        /// <summary>
        /// Draws the speed arc in the top 110 pixels, then lines of text every 18 pixels from
        /// y=116.
        /// </summary>
        private void DrawDashboard(Graphics g, int width)
        {
            AppearanceOptions look = AllOptions.Instance.AppearanceOptions;
            bool hasLock = pipeline.HasLock;
            Color fore = ForeColorFor(hasLock);
            g.Clear(BackColorFor(hasLock));
            SportSpecificOptions sport = AllOptions.Instance.CurrentSportOptions;

            // Statistics builds a new object on each call, so adjusting total here does not change
            // the activity.
            GeneralStatistics total = Activity.Statistics;
            Lap lap = Activity.GetCurrentLap();
            GeneralStatistics lapNow = null;
            if (lap != null)
            {
                // The current lap's live figures add the time since its last point.
                lapNow = lap.LatestStatistics;
                // If the lap's stored moving time is 300 s and its live figure is 312 s, the total
                // gains 12 s.
                total.TotalMovingTimeSeconds += lapNow.TotalMovingTimeSeconds - lap.Statistics.TotalMovingTimeSeconds;
            }
            GpsPosition position = pipeline.Position;
            // Knots become metres per second and then local units per hour. With no valid speed
            // the dial shows 0.
            double speed = position != null && position.SpeedValid
                ? ConversionTools.ConvertSpeedToLocalUnitPerHourSpeed(position.Speed * MetresPerSecondPerKnot) : 0;
            double average = ConversionTools.ConvertSpeedToLocalUnitPerHourSpeed(total.AverageSpeedMPerSecondExclStops);
            DashboardDial.DrawDashboardArc(g, fore, hasLock ? look.FeatureColor : look.GPSWeakFeatureColor,
                20, 4, width - 40, 110, sport.MinSpeedForCharting, sport.MaxSpeedForCharting, speed, average,
                delegate(double v) { return v.ToString("0"); });

            LapDetails totals = new LapDetails() { TotalDistanceM = total.TotalDistanceM, TotalMovingTimeSeconds = total.TotalMovingTimeSeconds };
            List<string> lines = new List<string>();
            lines.Add(ConversionTools.GetPaceOrSpeedText(sport) + ": "
                + PaceOrSpeedText(sport, speed) + " " + ConversionTools.GetPaceOrSpeedUnitsName(sport));
            lines.Add(LocalText.Get("Distance") + ": " + totals.DistanceAsText);
            lines.Add(LocalText.Get("Time") + ": " + totals.DurationAsText);
            lines.Add(LocalText.Get("Avg") + ": " + totals.AverageSpeedUnitsExclStopsText);
            lines.Add(LocalText.Get("Elevation") + ": " + ElevationText(total));
            if (lapNow != null)
            {
                LapDetails lapTotals = new LapDetails() { TotalDistanceM = lapNow.TotalDistanceM, TotalMovingTimeSeconds = lapNow.TotalMovingTimeSeconds };
                // The current lap is the last one, so its number is the lap count.
                lines.Add(LocalText.Get("Lap") + " " + Activity.Laps.Count + ": " + lapTotals.DistanceAsText + " " + lapTotals.DurationAsText);
            }
            using (Font font = new Font("Tahoma", 11F, FontStyle.Regular))
            using (Brush brush = new SolidBrush(fore))
            {
                for (int i = 0; i < lines.Count; i++)
                    g.DrawString(lines[i], font, brush, 6, 116 + i * 18);
            }
        }

        /// <summary>
        /// Speed is shown with one decimal. Pace, in minutes per unit, becomes minutes and seconds:
        /// 5.25 becomes 315 s, shown as "5:15".
        /// </summary>
        private static string PaceOrSpeedText(SportSpecificOptions sport, double unitsPerHour)
        {
            double value = ConversionTools.ConvertSpeedUnitsPerHourToPaceOrSpeed(sport, unitsPerHour);
            if (!sport.ShowPaceInsteadOfSpeed)
                return value.ToString("0.0");
            int seconds = (int)Math.Round(value * 60);
            return (seconds / 60) + ":" + (seconds % 60).ToString("00");
        }

        /// <summary>
        /// The last point's elevation with the manual correction, or relative to the first
        /// elevation seen when that option is on.
        /// </summary>
        private string ElevationText(GeneralStatistics total)
        {
            MinimalPointRecord last = Activity.GetLastPointSeen();
            if (last == null || last.Elevation == null)
                return "-";
            ElevationOptions options = AllOptions.Instance.ElevationOptions;
            // With relative elevation on and a first elevation known, 120 m last and 100 m first
            // show 20 m. Otherwise the manual correction is added to the absolute value.
            double metres = options.ShowRelativeElevation && total.FirstSeenElevationM != null
                ? last.Elevation.ElevationM - total.FirstSeenElevationM.Value
                : last.Elevation.ElevationM + options.ManualElevationCorrectionMetres;
            return ConversionTools.ConvertElevation(metres).ToString("0") + " " + ConversionTools.GetElevationText();
        }

        /// <summary>
        /// The current activity's chart; with a course, the course's chart above it.
        /// </summary>
        void chart_Paint(object sender, PaintEventArgs e)
        {
            // The chart store exists only after Start.
            if (currentChart == null)
                return;
            Color fore = ForeColorFor(pipeline.HasLock);
            Color back = BackColorFor(pipeline.HasLock);
            int width = Math.Max(1, chart.Width);
            int height = Math.Max(1, chart.Height);
            using (Bitmap buffer = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    // This Graphics only clears the background and is disposed by its using block.
                    g.Clear(back);
                }
                int top = 0;
                if (courseChart != null)
                {
                    // With a course, each chart gets half the height: on a 200-pixel panel the
                    // course fills 0 to 100 and the current chart 100 to 200.
                    height /= 2;
                    chartUtil.DrawGraph(Graphics.FromImage(buffer), fore, back, new Rectangle(0, 0, width, height), courseChart);
                    top = height;
                }
                // DrawGraph draws from the origin and disposes the Graphics it is given.
                Graphics lower = Graphics.FromImage(buffer);
                // Shifts the current chart below the course chart; top is 0 when there is no
                // course.
                lower.TranslateTransform(0, top);
                chartUtil.DrawGraph(lower, fore, back, new Rectangle(0, 0, width, height), currentChart);
                e.Graphics.DrawImage(buffer, 0, 0);
            }
        }

        #endregion
    }
}
