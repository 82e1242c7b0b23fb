/*
 * Shows a tools screen for one ActivityDetails with four picture buttons. They export its track
 * file to GPX or KML under a name the user chooses, open the upload dialog, or delete the activity
 * after a confirmation. The caller must set ActivityDetails before any button is pressed, because
 * every handler reads it. Exports write into the configured IoFilesDirectory and report success,
 * or the exception, through ErrorForm. A successful delete goes through ActivityLog.Instance and
 * then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.LogForm
{
    public class ToolsForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureButton pictureButtonGPX;
        private Panel panel2;
        private Label labelTitle;
        private Panel panelContents;
        private PictureButton pictureButtonDelete;
        private PictureButton pictureButtonUpload;
        private PictureButton pictureButtonKML;
        private Panel panel1;
        private PictureButton buttonHome;
        private Panel panel3;
        private Label label1;
        private Label label4;
        private Label label3;
        private Label label2;

        /// <summary>
        /// Set by the caller before the form is shown; the handlers do not check it for null.
        /// </summary>
        public ActivityDetails ActivityDetails;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: panel3 is a one-pixel white line at the top and panel1 is a 40-pixel header with
        /// the home button on the left and the title filling the rest. panelContents fills the
        /// remaining area with a two-by-two grid of buttons, each with a caption label below it.
        /// Docked controls are laid out in reverse of the order they were added, which is why
        /// panel3 ends up above panel1.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureButtonGPX = new PictureButton();
            this.panel2 = new Panel();
            this.labelTitle = new Label();
            this.panelContents = new Panel();
            this.panel1 = new Panel();
            this.buttonHome = new PictureButton();
            this.panel3 = new Panel();
            this.pictureButtonKML = new PictureButton();
            this.pictureButtonDelete = new PictureButton();
            this.pictureButtonUpload = new PictureButton();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.panel2.SuspendLayout();
            this.panelContents.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureButtonGPX
            // 
            this.pictureButtonGPX.BackgroundImage = null;
            this.pictureButtonGPX.Location = new Point(40, 30);
            this.pictureButtonGPX.Name = "pictureButtonGPX";
            this.pictureButtonGPX.Size = new Size(50, 50);
            this.pictureButtonGPX.TabIndex = 0;
            this.pictureButtonGPX.Click += new EventHandler(this.pictureButtonGPX_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Black;
            this.panel2.Controls.Add(this.labelTitle);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(40, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(200, 40);
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = Color.Black;
            this.labelTitle.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.labelTitle.ForeColor = Color.White;
            this.labelTitle.Location = new Point(4, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(114, 31);
            this.labelTitle.Text = "Tools";
            // 
            // panelContents
            // 
            this.panelContents.BackColor = Color.Black;
            this.panelContents.Controls.Add(this.label4);
            this.panelContents.Controls.Add(this.label3);
            this.panelContents.Controls.Add(this.label2);
            this.panelContents.Controls.Add(this.label1);
            this.panelContents.Controls.Add(this.pictureButtonDelete);
            this.panelContents.Controls.Add(this.pictureButtonUpload);
            this.panelContents.Controls.Add(this.pictureButtonKML);
            this.panelContents.Controls.Add(this.pictureButtonGPX);
            this.panelContents.Dock = DockStyle.Fill;
            this.panelContents.Location = new Point(0, 41);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new Size(240, 279);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.buttonHome);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(240, 40);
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
            // panel3
            // 
            this.panel3.BackColor = Color.White;
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(240, 1);
            // 
            // pictureButtonKML
            // 
            this.pictureButtonKML.BackgroundImage = null;
            this.pictureButtonKML.Location = new Point(140, 30);
            this.pictureButtonKML.Name = "pictureButtonKML";
            this.pictureButtonKML.Size = new Size(50, 50);
            this.pictureButtonKML.TabIndex = 1;
            this.pictureButtonKML.Click += new EventHandler(this.pictureButtonKML_Click);
            // 
            // pictureButtonDelete
            // 
            this.pictureButtonDelete.BackgroundImage = null;
            this.pictureButtonDelete.Location = new Point(140, 114);
            this.pictureButtonDelete.Name = "pictureButtonDelete";
            this.pictureButtonDelete.Size = new Size(50, 50);
            this.pictureButtonDelete.TabIndex = 3;
            this.pictureButtonDelete.Click += new EventHandler(this.pictureButtonDelete_Click);
            // 
            // pictureButtonUpload
            // 
            this.pictureButtonUpload.BackgroundImage = null;
            this.pictureButtonUpload.Location = new Point(40, 114);
            this.pictureButtonUpload.Name = "pictureButtonUpload";
            this.pictureButtonUpload.Size = new Size(50, 50);
            this.pictureButtonUpload.TabIndex = 2;
            this.pictureButtonUpload.Click += new EventHandler(this.pictureButtonUpload_Click);
            // 
            // label1
            // 
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(40, 167);
            this.label1.Name = "label1";
            this.label1.Size = new Size(50, 20);
            this.label1.Text = "upload";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(140, 167);
            this.label2.Name = "label2";
            this.label2.Size = new Size(50, 20);
            this.label2.Text = "delete";
            this.label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(40, 83);
            this.label3.Name = "label3";
            this.label3.Size = new Size(50, 20);
            this.label3.Text = "gpx";
            this.label3.TextAlign = ContentAlignment.TopCenter;
            // 
            // label4
            // 
            this.label4.ForeColor = Color.White;
            this.label4.Location = new Point(140, 83);
            this.label4.Name = "label4";
            this.label4.Size = new Size(50, 20);
            this.label4.Text = "kml";
            this.label4.TextAlign = ContentAlignment.TopCenter;
            // 
            // ToolsForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.Location = new Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "ToolsForm";
            this.WindowState = FormWindowState.Maximized;
            this.panel2.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public ToolsForm()
        {
            InitializeComponent();
            // Only these three labels are localised; the gpx and kml captions keep the text set in
            // InitializeComponent.
            label2.Text = LocalText.Get("delete");
            labelTitle.Text = LocalText.Get("Tools");
            label1.Text = LocalText.Get("upload");

            // Images are loaded by resource name, so each file name is joined to this namespace
            // prefix.
            string imageDirPath = "GpsCycleComputer.Graphics.";
            pictureButtonDelete.BackgroundImage = ImageLoader.LoadImage(imageDirPath + "cross.png");
            pictureButtonGPX.BackgroundImage = ImageLoader.LoadImage(imageDirPath + "gpx.png");
            pictureButtonKML.BackgroundImage = ImageLoader.LoadImage(imageDirPath + "kml.png");
            pictureButtonUpload.BackgroundImage = ImageLoader.LoadImage(imageDirPath + "sunflowerfull.png");
            buttonHome.BackgroundImage = ImageLoader.LoadImage(imageDirPath + "homesquare.png");

            // Runs after InitializeComponent so that it covers every control created there.
            GpsCycleComputer.OptionsForms.PanelUtils.ColorAll(this, Color.White, Color.Black);
            GpsCycleComputer.Utils.LanratraFormCommon.WireUpLanratraForm(this);

        }

        private void buttonHome_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The export runs with the name the dialog holds, unless the user dismissed it.
        /// </summary>
        private void pictureButtonGPX_Click(object sender, EventArgs e)
        {
            GpsCycleComputer.UtilForm.EnterFileNameForm newForm = new GpsCycleComputer.UtilForm.EnterFileNameForm();
            // The suggested name is the activity's file name plus the extension, and the user can
            // edit it in the dialog.
            newForm.FileName = this.ActivityDetails.FileName + ".gpx";
            if (GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, newForm) != DialogResult.OK)
                return;
            // The user picks only the file name; the directory always comes from the FileLocations
            // options.
            string fullPath = PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.IoFilesDirectory, newForm.FileName);
            try
            {
                // The cursor is reset in both the success and the error branches, so a failed
                // export does not leave the wait cursor showing.
                Cursor.Current = Cursors.WaitCursor;
                GpsCycleComputer.Utils.GPXCreator.SaveGPX(this.ActivityDetails.LanratraPath, fullPath, this.ActivityDetails);
                Cursor.Current = Cursors.Default;
                ErrorForm.ShowOK(this, LocalText.Get("FileSaved"));
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                GpsUtils.Utils.log.Error("failed to save gpx", ex);
                // The message shows the exception type and text after the localised "Error" word.
                ErrorForm.ShowError(this, LocalText.Get("Error") + " - " + ex.GetType().ToString() + " - " + ex.Message);
            }
        }

        private void pictureButtonKML_Click(object sender, EventArgs e)
        {
            GpsCycleComputer.UtilForm.EnterFileNameForm newForm = new GpsCycleComputer.UtilForm.EnterFileNameForm();
            // Same flow as the GPX export, with a .kml default name and KMLCreator.
            newForm.FileName = this.ActivityDetails.FileName + ".kml";
            if (GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, newForm) != DialogResult.OK)
                return;
            string fullPath = PathBuilder.PathFromDirectoryAndName(AllOptions.Instance.FileLocations.IoFilesDirectory, newForm.FileName);
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                GpsCycleComputer.Utils.KMLCreator.SaveKML(this.ActivityDetails.LanratraPath, fullPath, this.ActivityDetails);
                Cursor.Current = Cursors.Default;
                ErrorForm.ShowOK(this, LocalText.Get("FileSaved"));
            }
            catch (Exception ex)
            {
                GpsUtils.Utils.log.Error("failed to save kml", ex);
                Cursor.Current = Cursors.Default;
                ErrorForm.ShowError(this, LocalText.Get("Error") + " - " + ex.GetType().ToString() + " - " + ex.Message);
            }
        }

        private void pictureButtonUpload_Click(object sender, EventArgs e)
        {
            // The upload dialog gets the same record, and its result is not used here.
            GpsCycleComputer.Upload.UploadForm newForm = new GpsCycleComputer.Upload.UploadForm();
            newForm.ActivityDetails = this.ActivityDetails;
            GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, newForm);
        }

        private void pictureButtonDelete_Click(object sender, EventArgs e)
        {
            GpsCycleComputer.OptionsForms.YesNoForm newForm = new GpsCycleComputer.OptionsForms.YesNoForm();
            // The prompt names the activity's file so the user can confirm which record will be
            // removed.
            newForm.MessageText = LocalText.Get("Delete") + " " + this.ActivityDetails.FileName + " ?";
            DialogResult result = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, newForm);
            if (result != DialogResult.Yes)
                return;
            try
            {
                // Close runs only after a successful delete; if Delete throws, the form stays open
                // and shows the error.
                ActivityLog.Instance.Delete(this.ActivityDetails);
                Close();
            }
            catch (Exception ex)
            {
                GpsUtils.Utils.log.Error("error deleting activity", ex);
                ErrorForm.ShowError(this, GpsCycleComputer.Language.LocalText.Get("Error") + " - " + ex.GetType().ToString() + " - " + ex.Message);                
            }
        }
    }
}
