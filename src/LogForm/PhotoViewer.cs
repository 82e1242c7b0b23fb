/*
 * A full-screen black form that pages through one activity's photos, one at a time, scaled to fit.
 * Initialize supplies the activity. The Load handler then shows the first photo by stepping
 * forward from index -1. The arrow buttons step backward or forward with wraparound and skip
 * photos whose files are missing. Each photo is drawn into a fresh bitmap the size of the picture
 * box. That bitmap replaces the previous image, which is then disposed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GpsCycleComputer.Log;
using System.Drawing;
using GpsCycleComputer.Language;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.LogForm
{
    public class PhotoViewer : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panel2;
        private Label labelTitle;
        private Button buttonLeft;
        private Button buttonRight;
        private PictureButton buttonHome;
        private Panel panelSeparator;
        private Panel panelContents;
        private PictureBox pictureBox;

        #region Fields (2)

        private ActivityDetails _details;
        /// <summary>
        /// Index into the activity's photo list of the photo on screen, or -1 before the first one
        /// is shown.
        /// </summary>
        private int currentIndex;

        #endregion Fields

        #region Constructors (1)

        public PhotoViewer()
        {
            InitializeComponent();
            labelTitle.Text = LocalText.Get("Photos");
            buttonHome.BackgroundImage = ImageLoader.LoadImage(@"GpsCycleComputer.Graphics.homesquare.png");
            OptionsForms.PanelUtils.ColorAll(this, Color.White, Color.Black);
            panelSeparator.BackColor = Color.White;
            // Starting at -1 makes the first ShowNext(1) from the Load handler land on index 0.
            currentIndex = -1;
            LanratraFormCommon.WireUpLanratraForm(this);
        }

        #endregion Constructors

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.labelTitle = new Label();
            this.buttonLeft = new Button();
            this.buttonRight = new Button();
            this.panelSeparator = new Panel();
            this.panelContents = new Panel();
            this.pictureBox = new PictureBox();
            this.buttonHome = new PictureButton();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.buttonLeft);
            this.panel1.Controls.Add(this.buttonRight);
            this.panel1.Controls.Add(this.buttonHome);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(240, 40);
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Black;
            this.panel2.Controls.Add(this.labelTitle);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(40, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(120, 40);
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = Color.Black;
            this.labelTitle.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.labelTitle.ForeColor = Color.White;
            this.labelTitle.Location = new Point(4, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(114, 31);
            this.labelTitle.Text = "Photos";
            // 
            // buttonLeft
            // 
            this.buttonLeft.BackColor = Color.Black;
            this.buttonLeft.Dock = DockStyle.Right;
            this.buttonLeft.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            this.buttonLeft.ForeColor = Color.White;
            this.buttonLeft.Location = new Point(160, 0);
            this.buttonLeft.Name = "buttonLeft";
            this.buttonLeft.Size = new Size(40, 40);
            this.buttonLeft.TabIndex = 2;
            this.buttonLeft.Text = "<";
            this.buttonLeft.Click += new EventHandler(this.buttonLeft_Click);
            // 
            // buttonRight
            // 
            this.buttonRight.BackColor = Color.Black;
            this.buttonRight.Dock = DockStyle.Right;
            this.buttonRight.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            this.buttonRight.ForeColor = Color.White;
            this.buttonRight.Location = new Point(200, 0);
            this.buttonRight.Name = "buttonRight";
            this.buttonRight.Size = new Size(40, 40);
            this.buttonRight.TabIndex = 1;
            this.buttonRight.Text = ">";
            this.buttonRight.Click += new EventHandler(this.buttonRight_Click);
            // 
            // panelSeparator
            // 
            this.panelSeparator.BackColor = Color.White;
            this.panelSeparator.Dock = DockStyle.Top;
            this.panelSeparator.Location = new Point(0, 40);
            this.panelSeparator.Name = "panelSeparator";
            this.panelSeparator.Size = new Size(240, 1);
            // 
            // panelContents
            // 
            this.panelContents.BackColor = Color.Black;
            this.panelContents.Controls.Add(this.pictureBox);
            this.panelContents.Dock = DockStyle.Fill;
            this.panelContents.Location = new Point(0, 41);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new Size(240, 279);
            // 
            // pictureBox
            // 
            this.pictureBox.Dock = DockStyle.Fill;
            this.pictureBox.Location = new Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(240, 279);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // buttonHome
            // 
            this.buttonHome.BackgroundImage = null;
            this.buttonHome.Dock = DockStyle.Left;
            this.buttonHome.Location = new Point(0, 0);
            this.buttonHome.Name = "buttonHome";
            this.buttonHome.Size = new Size(40, 40);
            this.buttonHome.TabIndex = 0;
            this.buttonHome.Click += new EventHandler(this.buttonHome_Click);
            // 
            // PhotoViewer
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelSeparator);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Location = new Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "PhotoViewer";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.PhotoViewer_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Methods (8)

        // Protected Methods (1)

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Public Methods (1)

        public void Initialize(ActivityDetails details)
        {
            _details = details;
        }

        // Private Methods (6)

        private void buttonHome_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonLeft_Click(object sender, EventArgs e)
        {
            this.ShowNext(-1);
        }

        private void buttonRight_Click(object sender, EventArgs e)
        {
            this.ShowNext(1);
        }

        private void PhotoViewer_Load(object sender, EventArgs e)
        {
            this.ShowNext(1);
        }

        private void ShowDetailFor(PhotoDetails currentPhotoDetail)
        {
            Bitmap tempbitmap = null;
            try
            {
                // Disposing the source bitmap after drawing releases the full-size decoded image.
                // Only the box-sized copy is kept.
                using (Bitmap source = new Bitmap(currentPhotoDetail.Path))
                {
                    tempbitmap = new Bitmap(pictureBox.Width, pictureBox.Height);

                    using (Graphics g = Graphics.FromImage(tempbitmap))
                    {
                        // Stretch the image to maximum size while maintaining aspect ratio
                        double ar1 = (double)pictureBox.Width / (double)source.Width;
                        double ar2 = (double)pictureBox.Height / (double)source.Height;
                        // The smaller ratio makes the photo fit both dimensions. For a 240x279 box
                        // and a 1600x1200 photo, ar1 is 0.15 and ar2 is 0.2325, so the photo is
                        // drawn at 240x180 with left 0 and top 49.
                        double ratio = Math.Min(ar1, ar2);

                        int newWidth = (int)(ratio * source.Width);
                        int newHeight = (int)(ratio * source.Height);

                        int left = (pictureBox.Width - newWidth) / 2;
                        int top = (pictureBox.Height - newHeight) / 2;

                        Rectangle dest = new Rectangle(left, top, newWidth, newHeight);
                        Rectangle source1 = new Rectangle(0, 0, source.Width, source.Height);

                        // Clearing with the form's background colour fills the bars left above and
                        // below, or beside, the scaled photo.
                        g.Clear(this.BackColor);
                        g.DrawImage(source, dest, source1, GraphicsUnit.Pixel);
                    }

                    // The new bitmap is assigned before the old one is disposed, so the picture
                    // box never holds a disposed image.
                    Image img = pictureBox.Image;
                    pictureBox.Image = tempbitmap;
                    if (img != null)
                    {
                        img.Dispose();
                    }
                }

            }
            catch (OutOfMemoryException)
            {
                // On failure the previous photo stays on screen, and the new bitmap is released.
                if (tempbitmap != null && tempbitmap != pictureBox.Image)
                {
                    tempbitmap.Dispose();
                }
                GC.Collect();
                // Only OutOfMemoryException is handled here. Other failures, such as an unreadable
                // file, propagate out through ShowNext to the button or Load handler.
                System.Windows.Forms.MessageBox.Show("Out Of Memory error showing picture " + currentPhotoDetail.Path);
            }

            GC.Collect();
        }

        private void ShowNext(int increment)
        {
            // Initialize must be called before the form loads, since _details is read here.
            if (!_details.HasPhotos)
            {
                this.Close();
                return;
            }
            PhotoDetails currentPhotoDetail;
            int attempts = 0;
            do
            {
                // Limits the search to one full cycle of the list. With 3 photos and no file
                // present, the fourth pass finds attempts at 3 and closes the form. If the photo
                // on screen is the only file present, the loop returns to it and reloads it.
                if (attempts++ >= _details.Photos.Count)
                {
                    this.Close();
                    return;
                }
                currentIndex += increment;
                // Wraps in both directions: from index 2 of 3 photos, +1 gives 0, and from 0, -1
                // gives 2.
                if (currentIndex >= _details.Photos.Count)
                {
                    currentIndex = 0;
                }
                if (currentIndex < 0)
                {
                    currentIndex = _details.Photos.Count - 1;
                }
                currentPhotoDetail = _details.Photos[currentIndex];
            }
            while (!currentPhotoDetail.FileExists);
            // The image on screen before the call is kept so that afterwards the code can tell
            // whether a new photo replaced it.
            Image shown = pictureBox.Image;
            this.ShowDetailFor(currentPhotoDetail);
            // Shows the position 1-based and counts all photos, including any whose files are
            // missing; a photo that failed to show leaves the title of the one still on screen.
            if (pictureBox.Image != shown)
                labelTitle.Text = string.Format("Photo {0}/{1}", currentIndex + 1, _details.Photos.Count);
        }

        #endregion Methods
    }
}
