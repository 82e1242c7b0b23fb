/*
 * Full-screen picker that lists the files in the configured IoFilesDirectory whose names match any
 * of the Extensions patterns, and returns the chosen one. The list is filled on Load, so callers
 * set Extensions and Message after construction and before showing the form. The < and > buttons
 * step the selection with wraparound. The tick button closes with OK and stores the full path in
 * CurrentPath, and the cross button closes with Cancel. HasFiles lets a caller check beforehand
 * whether there is anything to choose.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Reflection;

using GpsCycleComputer.Options;
using GpsCycleComputer.Language;
using GpsCycleComputer.Utils;
using GpsCycleComputer.OptionsForms;

namespace GpsCycleComputer.UtilForm
{
    public class SelectFileForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRight;
        private System.Windows.Forms.Panel panelContents;
        private System.Windows.Forms.Panel panelSeparator;
        private System.Windows.Forms.Button buttonLeft;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private PictureButton buttonYes;
        private PictureButton buttonNo;
        private System.Windows.Forms.ListBox listBoxFolders;
        private System.Windows.Forms.Label labelChoose;
        private System.Windows.Forms.Panel panelChoose;

        /// <summary>
        /// Full path of the chosen file; set only when the tick closes the form with a selection,
        /// otherwise left as it was.
        /// </summary>
        private String currentPath;
        private List<String> extensions;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFileForm));
			  this.buttonRight = new System.Windows.Forms.Button();
			  this.panelContents = new System.Windows.Forms.Panel();
			  this.listBoxFolders = new System.Windows.Forms.ListBox();
			  this.panelSeparator = new System.Windows.Forms.Panel();
			  this.buttonLeft = new System.Windows.Forms.Button();
			  this.panel2 = new System.Windows.Forms.Panel();
			  this.panel1 = new System.Windows.Forms.Panel();
			  this.buttonNo = new GpsCycleComputer.PictureButton();
			  this.buttonYes = new GpsCycleComputer.PictureButton();
			  this.labelChoose = new System.Windows.Forms.Label();
			  this.panelChoose = new System.Windows.Forms.Panel();
			  this.panelContents.SuspendLayout();
			  this.panel1.SuspendLayout();
			  this.panelChoose.SuspendLayout();
			  this.SuspendLayout();
			  // 
			  // buttonRight
			  // 
			  this.buttonRight.BackColor = System.Drawing.Color.Black;
			  this.buttonRight.Dock = System.Windows.Forms.DockStyle.Right;
			  this.buttonRight.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			  this.buttonRight.ForeColor = System.Drawing.Color.White;
			  this.buttonRight.Location = new System.Drawing.Point(200, 0);
			  this.buttonRight.Name = "buttonRight";
			  this.buttonRight.Size = new System.Drawing.Size(40, 40);
			  this.buttonRight.TabIndex = 1;
			  this.buttonRight.Text = ">";
			  this.buttonRight.Click += new System.EventHandler(this.buttonRight_Click);
			  // 
			  // panelContents
			  // 
			  this.panelContents.BackColor = System.Drawing.Color.Black;
			  this.panelContents.Controls.Add(this.listBoxFolders);
			  this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
			  this.panelContents.Location = new System.Drawing.Point(0, 74);
			  this.panelContents.Name = "panelContents";
			  this.panelContents.Size = new System.Drawing.Size(240, 246);
			  // 
			  // listBoxFolders
			  // 
			  this.listBoxFolders.BackColor = System.Drawing.Color.Black;
			  this.listBoxFolders.Dock = System.Windows.Forms.DockStyle.Fill;
			  this.listBoxFolders.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			  this.listBoxFolders.ForeColor = System.Drawing.Color.White;
			  this.listBoxFolders.Location = new System.Drawing.Point(0, 0);
			  this.listBoxFolders.Name = "listBoxFolders";
			  this.listBoxFolders.Size = new System.Drawing.Size(240, 232);
			  this.listBoxFolders.TabIndex = 0;
			  // 
			  // panelSeparator
			  // 
			  this.panelSeparator.BackColor = System.Drawing.Color.White;
			  this.panelSeparator.Dock = System.Windows.Forms.DockStyle.Top;
			  this.panelSeparator.Location = new System.Drawing.Point(0, 40);
			  this.panelSeparator.Name = "panelSeparator";
			  this.panelSeparator.Size = new System.Drawing.Size(240, 1);
			  // 
			  // buttonLeft
			  // 
			  this.buttonLeft.BackColor = System.Drawing.Color.Black;
			  this.buttonLeft.Dock = System.Windows.Forms.DockStyle.Right;
			  this.buttonLeft.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			  this.buttonLeft.ForeColor = System.Drawing.Color.White;
			  this.buttonLeft.Location = new System.Drawing.Point(160, 0);
			  this.buttonLeft.Name = "buttonLeft";
			  this.buttonLeft.Size = new System.Drawing.Size(40, 40);
			  this.buttonLeft.TabIndex = 2;
			  this.buttonLeft.Text = "<";
			  this.buttonLeft.Click += new System.EventHandler(this.buttonLeft_Click);
			  // 
			  // panel2
			  // 
			  this.panel2.BackColor = System.Drawing.Color.Black;
			  this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			  this.panel2.Location = new System.Drawing.Point(40, 0);
			  this.panel2.Name = "panel2";
			  this.panel2.Size = new System.Drawing.Size(120, 40);
			  // 
			  // panel1
			  // 
			  this.panel1.Controls.Add(this.buttonNo);
			  this.panel1.Controls.Add(this.panel2);
			  this.panel1.Controls.Add(this.buttonLeft);
			  this.panel1.Controls.Add(this.buttonRight);
			  this.panel1.Controls.Add(this.buttonYes);
			  this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			  this.panel1.Location = new System.Drawing.Point(0, 0);
			  this.panel1.Name = "panel1";
			  this.panel1.Size = new System.Drawing.Size(240, 40);
			  // 
			  // buttonNo
			  // 
			  this.buttonNo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonNo.BackgroundImage")));
			  this.buttonNo.Dock = System.Windows.Forms.DockStyle.Left;
			  this.buttonNo.Location = new System.Drawing.Point(40, 0);
			  this.buttonNo.Name = "buttonNo";
			  this.buttonNo.Size = new System.Drawing.Size(40, 40);
			  this.buttonNo.TabIndex = 3;
			  this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
			  // 
			  // buttonYes
			  // 
			  this.buttonYes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonYes.BackgroundImage")));
			  this.buttonYes.Dock = System.Windows.Forms.DockStyle.Left;
			  this.buttonYes.Location = new System.Drawing.Point(0, 0);
			  this.buttonYes.Name = "buttonYes";
			  this.buttonYes.Size = new System.Drawing.Size(40, 40);
			  this.buttonYes.TabIndex = 0;
			  this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
			  // 
			  // labelChoose
			  // 
			  this.labelChoose.Dock = System.Windows.Forms.DockStyle.Top;
			  this.labelChoose.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			  this.labelChoose.ForeColor = System.Drawing.Color.White;
			  this.labelChoose.Location = new System.Drawing.Point(0, 0);
			  this.labelChoose.Name = "labelChoose";
			  this.labelChoose.Size = new System.Drawing.Size(240, 27);
			  this.labelChoose.Text = "Choose...";
			  // 
			  // panelChoose
			  // 
			  this.panelChoose.BackColor = System.Drawing.Color.Black;
			  this.panelChoose.Controls.Add(this.labelChoose);
			  this.panelChoose.Dock = System.Windows.Forms.DockStyle.Top;
			  this.panelChoose.Location = new System.Drawing.Point(0, 41);
			  this.panelChoose.Name = "panelChoose";
			  this.panelChoose.Size = new System.Drawing.Size(240, 33);
			  // 
			  // SelectFileForm
			  // 
			  this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			  this.AutoScroll = true;
			  this.BackColor = System.Drawing.Color.Black;
			  this.ClientSize = new System.Drawing.Size(240, 320);
			  this.Controls.Add(this.panelContents);
			  this.Controls.Add(this.panelChoose);
			  this.Controls.Add(this.panelSeparator);
			  this.Controls.Add(this.panel1);
			  this.ForeColor = System.Drawing.Color.White;
			  this.KeyPreview = true;
			  this.Location = new System.Drawing.Point(0, 0);
			  this.MinimizeBox = false;
			  this.Name = "SelectFileForm";
			  this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			  this.panelContents.ResumeLayout(false);
			  this.panel1.ResumeLayout(false);
			  this.panelChoose.ResumeLayout(false);
			  this.ResumeLayout(false);

        }

        public String CurrentPath
        {
            get { return currentPath; }
            private set { currentPath = value; }
        }

        public List<String> Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        public String Message
        {
            get { return this.labelChoose.Text; }
            set { this.labelChoose.Text = value; }
        }

        public SelectFileForm()
        {
            InitializeComponent();

            this.labelChoose.Text = LocalText.Get("Choose");
            this.Extensions = new List<String>();
            // The default pattern lists every file in the directory.
            this.Extensions.Add("*.*");

            this.Load += new EventHandler(SelectFileForm_Load);

            Color foColour = AllOptions.Instance.AppearanceOptions.ForeColor;
            Color bkColour = AllOptions.Instance.AppearanceOptions.BackColor;
            // The whole form is forced to white on black first, then only the list area takes the
            // appearance colors, so the header buttons and label stay white on black.
            PanelUtils.ColorAll(this,
                Color.White, Color.Black);
            this.panelSeparator.BackColor = Color.White;

            PanelUtils.ColorAll(this.panelContents, foColour, bkColour);

            LanratraFormCommon.WireUpLanratraForm(this);
        }

        private void SelectFileForm_Load(object sender, EventArgs e)
        {
            // These images replace the resource images set in InitializeComponent.
            this.buttonYes.BackgroundImage = ImageLoader.LoadImage("GpsCycleComputer.Graphics.tick.png");
            this.buttonNo.BackgroundImage = ImageLoader.LoadImage("GpsCycleComputer.Graphics.cross.png");

            FillFileNames();
        }

        /// <summary>
        /// Queries the directory again on every read rather than counting the list box.
        /// </summary>
        public bool HasFiles
        {
            get
            {
                return (GetFileList().Count > 0);
            }
        }

        private void FillFileNames()
        {
            List<String> fileList = GetFileList();
            // Sorting runs on full paths; since they share one directory, this orders the entries
            // by file name.
            fileList.Sort();
            this.listBoxFolders.Items.Clear();

            foreach (String path in fileList)
            {
                this.listBoxFolders.Items.Add(Path.GetFileName(path));
            }

            // The first entry is preselected so the tick works at once; with no files the tick is
            // disabled.
            if (this.listBoxFolders.Items.Count > 0)
            {
                this.listBoxFolders.SelectedIndex = 0;
                this.buttonYes.Enabled = true;
            }
            else
            {
                this.buttonYes.Enabled = false;
            }
        }

        /// <summary>
        /// Patterns are searched one after another and the results appended, so overlapping
        /// patterns such as *.gpx with *.* list a file twice; a missing directory makes
        /// Directory.GetFiles throw.
        /// </summary>
        private List<String> GetFileList()
        {
            String path = AllOptions.Instance.FileLocations.IoFilesDirectory;
            List<String> fileList = new List<string>();
            foreach (String extension in extensions)
            {
                String[] files = System.IO.Directory.GetFiles(path, extension);
                fileList.AddRange(files);
            }

            return fileList;
        }

        private void buttonRight_Click(object sender, EventArgs e)
        {
            ChangePosition(1);
        }

        private void buttonLeft_Click(object sender, EventArgs e)
        {
            ChangePosition(-1);
        }

        /// <summary>
        /// Wraps at both ends: with 3 items, index 2 plus 1 becomes 0 and index 0 minus 1 becomes
        /// 2; with no selection (-1), plus 1 selects the first item. An empty list changes nothing.
        /// </summary>
        private void ChangePosition(int increment)
        {
            int newIndex = this.listBoxFolders.SelectedIndex + increment;
            if (newIndex < 0)
            {
                newIndex = this.listBoxFolders.Items.Count - 1;
            }
            if (newIndex >= this.listBoxFolders.Items.Count)
            {
                newIndex = 0;
            }

            if (this.listBoxFolders.Items.Count == 0)
            {
                return;
            }

            this.listBoxFolders.SelectedIndex = newIndex;
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            if (this.listBoxFolders.Items.Count > 0
                && this.listBoxFolders.SelectedIndex >= 0)
            {
                DialogResult = DialogResult.OK;

                // The list holds bare file names, so the full path is rebuilt by joining the
                // option's directory with the selected name.
                currentPath = PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.IoFilesDirectory,
                    this.listBoxFolders.Items[this.listBoxFolders.SelectedIndex].ToString());
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
