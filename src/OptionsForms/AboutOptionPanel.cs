/*
 * Builds an about page for the options form: a top strip holding a stretched title image, above a
 * label filling the rest of the panel. At construction the label's designer text is replaced with
 * credits and the running assembly's four-part version. The panel implements IOptionPanel, so the
 * options form can host it, hand it a parent reference and recolor it.
 */
namespace GpsCycleComputer.OptionsForms
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using GpsCycleComputer.Utils;

    public class AboutOptionPanel : UserControl, IOptionPanel
    {
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBoxTitle;
        private Panel panel1;
        private Label label1;
        private MainOptionsForm optionsParent;

        /// <summary>
        /// Disposes the designer container only on explicit disposal, not from a finalizer, then
        /// lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while positions, sizes and docking are set, then resumed without
        /// forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxTitle = new PictureBox();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxTitle
            // 
            this.pictureBoxTitle.Location = new Point(70, 0);
            this.pictureBoxTitle.Name = "pictureBoxTitle";
            this.pictureBoxTitle.Size = new Size(100, 50);
            this.pictureBoxTitle.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBoxTitle);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(240, 50);
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.label1.Location = new Point(0, 50);
            this.label1.Name = "label1";
            this.label1.Size = new Size(240, 190);
            this.label1.Text = "www.gpsapp.example";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // AboutOptionPanel
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Name = "AboutOptionPanel";
            this.Size = new Size(240, 240);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public AboutOptionPanel()
        {
            // Must run first, because the following lines assign into pictureBoxTitle and label1,
            // which are created here.
            InitializeComponent();

            String imageName = "GpsCycleComputer.Graphics.galmevex.png";
            this.pictureBoxTitle.Image = ImageLoader.LoadImage(imageName);
            FillAboutText();
        }

        private void FillAboutText()
        {
            String s = "www.gpsapp.example\r\n";
            System.Reflection.AssemblyName assyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            String ver = assyName.Version.ToString(4);
            s += ver + "\r\n";
            s += "\r\n";
            s += "galmevex proudly contains the DNA from\r\n";
            s += "lanratra and from the GPS Cycle Computer\r\n";
            s += "GCC by TrailDev\r\n" + "with design by designer7\r\n" + "and special thanks to HelperOne\r\n";
            s += "used under new bsd license\r\n";
            s += "\r\n";
            s += "translations from:\r\n";
            s += "user_ca - Catalan\r\n";
            s += "user_cs - Czech\r\n";
            s += "user_nl - Dutch\r\n";
            s += "user_de - German\r\n";
            s += "user_br - Portuguese (BR)\r\n";
            s += "user_ru - Russian\r\n";
            s += "user_es - Spanish\r\n";
            s += "user_el - Greek\r\n";
            s += "user_it - Italian\r\n";
            s += "\r\n";
            s += "voice from voiceuser on freesound.org\r\n";
            s += "sounds from sounduser1 and sounduser2\r\n" + "on freesound.org\r\n";
            s += "used under creative commons license\r\n";
            s += "\r\n";
            s += "extra graphical input from clker.com\r\n";
            s += "used under creative commons license\r\n";

            // Each entry ends in CRLF, so every credit appears on its own line in the top-centered
            // label.
            this.label1.Text = s;
        }
        // ----------------------------------------------------
        public Control Control
        {
            // Returns the panel itself, so the host can place it directly without a wrapper.
            get { return this; }
        }
        // ----------------------------------------------------
        public MainOptionsForm OptionsParent
        {
            set { this.optionsParent = value; }
            get { return optionsParent; }
        }
        // ----------------------------------------------------
        public void ApplyColors(Color foColor, Color bkColor)
        {
            // Recoloring is handed to PanelUtils.ColorAll with this panel as the root.
            PanelUtils.ColorAll(this, foColor, bkColor);
        }
    }
}
