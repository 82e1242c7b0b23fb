/*
 * Options panel of five check boxes that edit prompt and button flags held in
 * AllOptions.Instance.FileLocations. The constructor builds the controls, replaces the designer
 * label texts with localized ones, then loads the current flag values into the boxes. Each box's
 * CheckStateChanged handler writes its new state straight back, so changes take effect at once
 * with no separate apply step. The IOptionPanel members let a hosting options form place the
 * panel, link itself back and recolor it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GpsCycleComputer.Language;
using GpsCycleComputer.Options; 

namespace GpsCycleComputer.OptionsForms
{
    public class PromptsOptionPanel : System.Windows.Forms.UserControl,IOptionPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxAskForCourse;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxAskForFileName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxMapDownload;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBoxShowName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox checkBoxShowPhoto;
        
        /// <summary>
        /// Host form, set and returned only through OptionsParent.
        /// </summary>
        MainOptionsForm optionsForm;

        public PromptsOptionPanel()
        {
            InitializeComponent();
            this.label8.Text = LocalText.Get("showCameraOption");
            this.label7.Text = LocalText.Get("OnLapPressed");
            this.label6.Text = LocalText.Get("askForName");
            this.label5.Text = LocalText.Get("showMapDownloadOption");
            this.label4.Text = LocalText.Get("WhileRunning");
            this.label2.Text = LocalText.Get("OnStart");
            this.label1.Text = LocalText.Get("askForFileName");
            this.label3.Text = LocalText.Get("askForCourse");

            // Runs after InitializeComponent has wired the handlers, so assigning Checked raises
            // CheckStateChanged when the value differs from the default; the handler then writes
            // back the same value just read.
            InitializeValues();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Labels at x=3 are section headings (on start, while running, on lap pressed); each check
        /// box at x=12 is paired with the label at x=37 beside it, and the designer texts are
        /// overwritten by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxAskForCourse = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxAskForFileName = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxMapDownload = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxShowName = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBoxShowPhoto = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(37, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 27);
            this.label3.Text = "ask for Course";
            // 
            // checkBoxAskForCourse
            // 
            this.checkBoxAskForCourse.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxAskForCourse.Location = new System.Drawing.Point(12, 40);
            this.checkBoxAskForCourse.Name = "checkBoxAskForCourse";
            this.checkBoxAskForCourse.Size = new System.Drawing.Size(29, 37);
            this.checkBoxAskForCourse.TabIndex = 14;
            this.checkBoxAskForCourse.CheckStateChanged += new System.EventHandler(this.checkBoxAskForCourse_CheckStateChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(37, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 27);
            this.label1.Text = "ask for File Name";
            // 
            // checkBoxAskForFileName
            // 
            this.checkBoxAskForFileName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxAskForFileName.Location = new System.Drawing.Point(12, 69);
            this.checkBoxAskForFileName.Name = "checkBoxAskForFileName";
            this.checkBoxAskForFileName.Size = new System.Drawing.Size(29, 37);
            this.checkBoxAskForFileName.TabIndex = 16;
            this.checkBoxAskForFileName.CheckStateChanged += new System.EventHandler(this.checkBoxAskForFileName_CheckStateChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(197, 27);
            this.label2.Text = "On start:";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(3, 107);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(197, 27);
            this.label4.Text = "While running:";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(37, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(197, 44);
            this.label5.Text = "show map download option";
            // 
            // checkBoxMapDownload
            // 
            this.checkBoxMapDownload.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxMapDownload.Location = new System.Drawing.Point(12, 134);
            this.checkBoxMapDownload.Name = "checkBoxMapDownload";
            this.checkBoxMapDownload.Size = new System.Drawing.Size(29, 37);
            this.checkBoxMapDownload.TabIndex = 21;
            this.checkBoxMapDownload.CheckStateChanged += new System.EventHandler(this.checkBoxMapDownload_CheckStateChanged);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(37, 244);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(197, 28);
            this.label6.Text = "ask for name";
            // 
            // checkBoxShowName
            // 
            this.checkBoxShowName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxShowName.Location = new System.Drawing.Point(12, 239);
            this.checkBoxShowName.Name = "checkBoxShowName";
            this.checkBoxShowName.Size = new System.Drawing.Size(29, 37);
            this.checkBoxShowName.TabIndex = 28;
            this.checkBoxShowName.CheckStateChanged += new System.EventHandler(this.checkBoxShowName_CheckStateChanged);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(3, 216);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(197, 27);
            this.label7.Text = "On lap pressed:";
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label8.Location = new System.Drawing.Point(37, 183);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(197, 28);
            this.label8.Text = "show camera option";
            // 
            // checkBoxShowPhoto
            // 
            this.checkBoxShowPhoto.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxShowPhoto.Location = new System.Drawing.Point(12, 177);
            this.checkBoxShowPhoto.Name = "checkBoxShowPhoto";
            this.checkBoxShowPhoto.Size = new System.Drawing.Size(29, 37);
            this.checkBoxShowPhoto.TabIndex = 32;
            this.checkBoxShowPhoto.CheckStateChanged += new System.EventHandler(this.checkBoxShowPhoto_CheckStateChanged);
            // 
            // PromptsOptionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label8);
            this.Controls.Add(this.checkBoxShowPhoto);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.checkBoxShowName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBoxMapDownload);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxAskForFileName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxAskForCourse);
            this.Name = "PromptsOptionPanel";
            this.Size = new System.Drawing.Size(240, 295);
            this.ResumeLayout(false);
        }

        private void InitializeValues()
        {
            checkBoxAskForCourse.Checked = AllOptions.Instance.FileLocations.PromptForCourseAtStart;
            checkBoxAskForFileName.Checked = AllOptions.Instance.FileLocations.PromptForTrackNameAtStart;
            checkBoxMapDownload.Checked = AllOptions.Instance.FileLocations.ShowMapDownloadButton;
            checkBoxShowPhoto.Checked = AllOptions.Instance.FileLocations.ShowCameraButton;
            checkBoxShowName.Checked = AllOptions.Instance.FileLocations.PromptForLocationNameOnLap;           
        }

        #region IOptionPanel Members

        /// <summary>
        /// The panel is its own control.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        public MainOptionsForm OptionsParent
        {
            get
            {
                return optionsForm;
            }
            set
            {
                optionsForm = value;
            }
        }

        public void ApplyColors(Color foColor, Color bkColor)
        {
            PanelUtils.ColorAll(this, foColor, bkColor);
        }
        #endregion

        /// <summary>
        /// Each handler below copies one box's Checked value to its matching FileLocations flag;
        /// the name box maps to PromptForLocationNameOnLap and the photo box to ShowCameraButton.
        /// </summary>
        private void checkBoxAskForCourse_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.FileLocations.PromptForCourseAtStart = this.checkBoxAskForCourse.Checked;
        }

        private void checkBoxAskForFileName_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.FileLocations.PromptForTrackNameAtStart = this.checkBoxAskForFileName.Checked;
        }

        private void checkBoxMapDownload_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.FileLocations.ShowMapDownloadButton = this.checkBoxMapDownload.Checked;
        }

        private void checkBoxShowName_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.FileLocations.PromptForLocationNameOnLap = this.checkBoxShowName.Checked;
        }

        private void checkBoxShowPhoto_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.FileLocations.ShowCameraButton = this.checkBoxShowPhoto.Checked;
        }
    }
}
