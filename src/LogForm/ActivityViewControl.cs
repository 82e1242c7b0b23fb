/*
 * Shows a summary of one logged activity: start time, distance, duration, average speed excluding
 * stops and a sport icon. Below it sits a multiline text box listing the activity's laps, and a
 * link opens the activity's photos. ShowActivity fills every field and stores the activity that
 * the photos link later reads, so it must run before that link is clicked. Photos open in a
 * Samsung album program when that program is present, and otherwise in a PhotoViewer shown as a
 * modal child.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GpsUtils;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.Language;
using GpsCycleComputer.Utils;
using System.IO;

namespace GpsCycleComputer.LogForm
{
    public class ActivityViewControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panelSurround;
        private PictureBox pictureBoxType;
        private Label labelDistance;
        private Label labelTimeAndDate;
        private TextBox textBoxLaps;
        private Label labelTotalTime;
        private LinkLabel linkLabelPhotos;
        private Label labelAverageSpeed;

        #region Fields (1)

        /// <summary>
        /// Set by ShowActivity; read only when the photos link is clicked.
        /// </summary>
        private ActivityDetails _activity;

        #endregion Fields

        #region Constructors (1)

        public ActivityViewControl()
        {
            InitializeComponent();
            linkLabelPhotos.Text = LocalText.Get("photos");
        }

        #endregion Constructors

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.linkLabelPhotos = new LinkLabel();
            this.labelTotalTime = new Label();
            this.panelSurround = new Panel();
            this.pictureBoxType = new PictureBox();
            this.labelDistance = new Label();
            this.labelTimeAndDate = new Label();
            this.textBoxLaps = new TextBox();
            this.labelAverageSpeed = new Label();
            this.panel1.SuspendLayout();
            this.panelSurround.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.linkLabelPhotos);
            this.panel1.Controls.Add(this.labelAverageSpeed);
            this.panel1.Controls.Add(this.labelTotalTime);
            this.panel1.Controls.Add(this.panelSurround);
            this.panel1.Controls.Add(this.labelDistance);
            this.panel1.Controls.Add(this.labelTimeAndDate);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(240, 81);
            // 
            // linkLabelPhotos
            // 
            this.linkLabelPhotos.Location = new Point(1, 53);
            this.linkLabelPhotos.Name = "linkLabelPhotos";
            this.linkLabelPhotos.Size = new Size(54, 20);
            this.linkLabelPhotos.TabIndex = 4;
            this.linkLabelPhotos.Text = "photos";
            this.linkLabelPhotos.TextAlign = ContentAlignment.TopCenter;
            this.linkLabelPhotos.Click += new EventHandler(this.linkLabelPhotos_Click);
            // 
            // labelTotalTime
            // 
            this.labelTotalTime.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.labelTotalTime.Location = new Point(148, 30);
            this.labelTotalTime.Name = "labelTotalTime";
            this.labelTotalTime.Size = new Size(86, 28);
            this.labelTotalTime.Text = "label1";
            // 
            // panelSurround
            // 
            this.panelSurround.BackColor = Color.White;
            this.panelSurround.Controls.Add(this.pictureBoxType);
            this.panelSurround.Location = new Point(6, 6);
            this.panelSurround.Name = "panelSurround";
            this.panelSurround.Size = new Size(44, 44);
            // 
            // pictureBoxType
            // 
            this.pictureBoxType.Location = new Point(2, 2);
            this.pictureBoxType.Name = "pictureBoxType";
            this.pictureBoxType.Size = new Size(40, 40);
            this.pictureBoxType.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // labelDistance
            // 
            this.labelDistance.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.labelDistance.Location = new Point(57, 30);
            this.labelDistance.Name = "labelDistance";
            this.labelDistance.Size = new Size(86, 28);
            this.labelDistance.Text = "label1";
            // 
            // labelTimeAndDate
            // 
            this.labelTimeAndDate.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.labelTimeAndDate.Location = new Point(57, 3);
            this.labelTimeAndDate.Name = "labelTimeAndDate";
            this.labelTimeAndDate.Size = new Size(177, 28);
            this.labelTimeAndDate.Text = "label1";
            // 
            // textBoxLaps
            // 
            this.textBoxLaps.Dock = DockStyle.Fill;
            this.textBoxLaps.Location = new Point(0, 81);
            this.textBoxLaps.Multiline = true;
            this.textBoxLaps.Name = "textBoxLaps";
            this.textBoxLaps.Size = new Size(240, 159);
            this.textBoxLaps.TabIndex = 2;
            // 
            // labelAverageSpeed
            // 
            this.labelAverageSpeed.Font = new Font("Tahoma", 12F, FontStyle.Regular);
            this.labelAverageSpeed.Location = new Point(57, 56);
            this.labelAverageSpeed.Name = "labelAverageSpeed";
            this.labelAverageSpeed.Size = new Size(177, 28);
            this.labelAverageSpeed.Text = "label1";
            // 
            // ActivityViewControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.textBoxLaps);
            this.Controls.Add(this.panel1);
            this.Name = "ActivityViewControl";
            this.Size = new Size(240, 240);
            this.panel1.ResumeLayout(false);
            this.panelSurround.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Methods (5)

        // Protected Methods (1)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal void ApplyColors(Color foColor, Color bkColor)
        {
            GpsCycleComputer.OptionsForms.PanelUtils.ColorAll(this, foColor, bkColor);
            // The white frame behind the sport icon is restored after the general recolouring, so
            // the icon keeps a white border whatever colours are applied.
            this.panelSurround.BackColor = Color.White;
        }

        public void UpdateColors()
        {
            panelSurround.BackColor = Color.White;
        }

        internal void ShowActivity(ActivityDetails activity)
        {
            _activity = activity;
            // The start time is converted to local time and shows only the hour with an AM/PM
            // designator, without minutes, followed by day, month and year.
            labelTimeAndDate.Text = activity.TimeStarted.ToLocalTime().ToString("h tt, dd MMM yyyy");
            labelDistance.Text = activity.DistanceAsText;
            labelTotalTime.Text = activity.DurationAsText;
            labelAverageSpeed.Text = activity.AverageSpeedUnitsExclStopsText;
            pictureBoxType.Image = SportTypeHelper.GetImage(activity.SportType);
            // The link is hidden for activities without photos, so the click handler normally runs
            // only when at least one photo exists.
            linkLabelPhotos.Visible = activity.HasPhotos;
            // laps
            StringBuilder sb = new StringBuilder();
            sb.Append(LocalText.Get("Laps"));
            sb.Append("\r\n");
            int count = 0;
            // Laps are numbered from 1. A lap with an end name gets an extra line, so the second
            // lap named "Top" gives "2 - distance - duration" and then " - Top".
            foreach (LapDetails lap in activity.Laps)
            {
                count++;
                sb.Append(String.Format("{0} - {1} - {2}\r\n", count, lap.DistanceAsText, lap.DurationAsText));
                if (!String.IsNullOrEmpty(lap.EndOfLapName))
                {
                    sb.Append(" - " + lap.EndOfLapName + "\r\n");
                }
            }
            textBoxLaps.Text = sb.ToString();
        }

        private void linkLabelPhotos_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the first photo's path is passed to the album program.
                if (PlatformInfo.IsSamsung() && File.Exists(@"\windows\photoAlbum.exe"))
                {
                    // No way of passing multiple photos to it, as far as I can tell
                    CreateProcessHelper.CreateProcess("photoAlbum.exe", _activity.Photos[0].Path);
                }
                else
                {
                    // The viewer is disposed when the modal dialog returns. Initialize must come
                    // first because the viewer reads the activity when it loads.
                    using (PhotoViewer photoViewer = new PhotoViewer())
                    {
                        photoViewer.Initialize(_activity);
                        GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, photoViewer);
                    }
                }
            }
            catch (Exception ex)
            {
                GpsUtils.Utils.log.Error("Error showing photos", ex);
                // Any failure in either branch is logged, and the user sees the localized message
                // with the exception's type name appended.
                MessageBox.Show(LocalText.Get("ErrorPhotos") + ex.GetType().ToString());
            }
        }

#endregion Methods
    }
}
