/*
 * Options page for linking an upload account and switching automatic upload, reading and writing
 * the shared RalmeLioOptions held by AllOptions.Instance. The constructor lays out the controls,
 * replaces their captions with localized strings, then calls UpdateDisplay to show the stored
 * settings. Each link opens a modal dialog and refreshes the display afterwards, while the check
 * box writes straight into the options object. Changes therefore take effect in the shared options
 * as soon as they are made; this panel has no separate save step.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GpsCycleComputer.Options;
using GpsCycleComputer.Language;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.OptionsForms
{
    public class ProfileOptionPanel : UserControl, IOptionPanel
    {
        private IContainer components = null;
        private LinkLabel linkLabelChange;
        private Label labelStatus;
        private Label label3;
        private CheckBox checkBoxUpload;
        private LinkLabel linkLabelNewUser;

        // An instance of the page
        MainOptionsForm _parent = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.linkLabelChange = new LinkLabel();
            this.labelStatus = new Label();
            this.label3 = new Label();
            this.checkBoxUpload = new CheckBox();
            this.linkLabelNewUser = new LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabelChange
            // 
            this.linkLabelChange.BackColor = Color.Black;
            this.linkLabelChange.Font = new Font("Tahoma", 14F, FontStyle.Underline);
            this.linkLabelChange.ForeColor = Color.White;
            this.linkLabelChange.Location = new Point(0, 113);
            this.linkLabelChange.Name = "linkLabelChange";
            this.linkLabelChange.Size = new Size(240, 29);
            this.linkLabelChange.TabIndex = 4;
            this.linkLabelChange.Text = "Link an existing account";
            this.linkLabelChange.TextAlign = ContentAlignment.TopCenter;
            this.linkLabelChange.Click += new EventHandler(this.linkLabelChange_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.labelStatus.Location = new Point(0, 10);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(240, 28);
            this.labelStatus.Text = "User Name";
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.label3.Location = new Point(53, 163);
            this.label3.Name = "label3";
            this.label3.Size = new Size(160, 49);
            this.label3.Text = "Upload activities immediately";
            // 
            // checkBoxUpload
            // 
            this.checkBoxUpload.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.checkBoxUpload.Location = new Point(26, 166);
            this.checkBoxUpload.Name = "checkBoxUpload";
            this.checkBoxUpload.Size = new Size(29, 37);
            this.checkBoxUpload.TabIndex = 8;
            this.checkBoxUpload.CheckStateChanged += new EventHandler(this.checkBoxUpload_CheckStateChanged);
            // 
            // linkLabelNewUser
            // 
            this.linkLabelNewUser.BackColor = Color.Black;
            this.linkLabelNewUser.Font = new Font("Tahoma", 14F, FontStyle.Underline);
            this.linkLabelNewUser.ForeColor = Color.White;
            this.linkLabelNewUser.Location = new Point(0, 55);
            this.linkLabelNewUser.Name = "linkLabelNewUser";
            this.linkLabelNewUser.Size = new Size(240, 29);
            this.linkLabelNewUser.TabIndex = 10;
            this.linkLabelNewUser.Text = "Create a new account";
            this.linkLabelNewUser.TextAlign = ContentAlignment.TopCenter;
            this.linkLabelNewUser.Click += new EventHandler(this.linkLabelNewUser_Click);
            // 
            // ProfileOptionPanel
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.linkLabelNewUser);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxUpload);
            this.Controls.Add(this.linkLabelChange);
            this.Controls.Add(this.labelStatus);
            this.Name = "ProfileOptionPanel";
            this.Size = new Size(240, 240);
            this.ResumeLayout(false);
        }

        public ProfileOptionPanel()
        {
            InitializeComponent();

            // Set all the text
            linkLabelChange.Text = LocalText.Get("LinkAnExistingAccount");
            // This caption is overwritten by UpdateDisplay at the end of the constructor, so it
            // never remains visible.
            labelStatus.Text = LocalText.Get("UserName");
            linkLabelNewUser.Text = LocalText.Get("CreateNewAccount");
            label3.Text = LocalText.Get("UploadActivitiesImmediately");

            // All other options
            UpdateDisplay();
        }

        /// <summary>
        /// Runs at construction and after each dialog. HasSettings decides the profile caption and
        /// whether the check box is enabled. The box is then ticked from AutoUpload in both cases,
        /// so a stored true shows ticked even while disabled. Setting Checked raises
        /// CheckStateChanged only on a real change, and the handler then writes the same AutoUpload
        /// value back.
        /// </summary>
        private void UpdateDisplay()
        {
            RalmeLioOptions options = AllOptions.Instance.RalmeLioOptions;
            if (options.HasSettings)
            {
                labelStatus.Text = LocalText.Get("Profile") + ": " + options.UserName;
                checkBoxUpload.Enabled = true;
            }
            else
            {
                labelStatus.Text = LocalText.Get("Profile") + ": " +  LocalText.Get("none");
                checkBoxUpload.Enabled = false;
            }

            // check box
            checkBoxUpload.Checked = options.AutoUpload;
        }

        #region IOptionPanel Members

        public Control Control
        {
            get { return this; }
        }

        public MainOptionsForm OptionsParent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public void ApplyColors(Color foColor, Color bkColor)
        {
            PanelUtils.ColorAll(this, foColor, bkColor);
        }

        #endregion

        /// <summary>
        /// The dialog starts with the stored name and password, which are copied back only on OK,
        /// so Cancel leaves the options untouched.
        /// </summary>
        private void linkLabelChange_Click(object sender, EventArgs e)
        {
            GalmeVexForm dlg = new GalmeVexForm();
            RalmeLioOptions options = AllOptions.Instance.RalmeLioOptions;
            dlg.UserName = options.UserName;
            dlg.Password = options.Password;

            DialogResult result = FormTools.ShowDialogChild(this, dlg);
            if (result == DialogResult.OK)
            {
                options.UserName = dlg.UserName;
                options.Password = dlg.Password;
                UpdateDisplay();
            }
            dlg.Dispose();

        }

        private void checkBoxUpload_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.RalmeLioOptions.AutoUpload = checkBoxUpload.Checked;
        }

        /// <summary>
        /// Unlike the link-account handler, this refreshes the display whatever the dialog returns.
        /// Any exception from creating or showing the dialog is logged and reported to the user
        /// instead of leaving the click handler.
        /// </summary>
        private void linkLabelNewUser_Click(object sender, EventArgs e)
        {

            try
            {
                using (CreateGalmevexUserForm dlg = new CreateGalmevexUserForm())
                {
                    FormTools.ShowDialogChild(this, dlg);
                }

                UpdateDisplay();
            }
            catch (Exception ex)
            {
                GpsUtils.Utils.log.Error("failed to create account", ex);
                GpsCycleComputer.UtilForm.ErrorForm.ShowError(FindForm(), LocalText.Get("Error") + " - " + ex.Message);
            }
        }

    }
}
