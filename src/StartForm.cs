/*
 * Runs the start screen: a central image for the current sport with arrow buttons that step
 * through sports, plus icons that open the activity screen, the options dialog, the log viewer and
 * an exit confirmation. Each dialog is shown modally through FormTools.ShowDialogChild. The sport
 * image is reloaded from AllOptions.Instance whenever the sport may have changed, that is after
 * stepping and after the options dialog closes.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Language;
using System.Drawing;
using GpsCycleComputer.Utils;
using GpsCycleComputer.Options;

namespace GpsCycleComputer
{
    public partial class StartForm : Form
    {
        public StartForm()
        {
            InitializeComponent();
            pictureBox1.Image = GpsCycleComputer.Utils.ImageLoader.LoadImage("GpsCycleComputer.Graphics.runsat.png");

            UpdateSport();
            // The panel colors are set after ColorAll, so the four icon panels end up white around
            // their images whatever ColorAll gave them.
            OptionsForms.PanelUtils.ColorAll(this, Color.White, Color.Black);
            panel1.BackColor = Color.White;
            panel2.BackColor = Color.White;
            panel3.BackColor = Color.White;
            panel4.BackColor = Color.White;
            LanratraFormCommon.WireUpLanratraForm(this);
            
            // The flag lives in the options, which Program saves at exit, so once set the warning
            // appears only on the first start.
            if (AllOptions.Instance.HasDownloadWarningBeenIssued == false)
            {
                ErrorForm.ShowOK(this, LocalText.Get("StupidMicrosoftRequiredWarning"));
                AllOptions.Instance.HasDownloadWarningBeenIssued = true;
            }


        }

        private void button1_Click(object sender, EventArgs e)
        {
            Change(+1);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Change(-1);
        }

        /// <summary>
        /// inc is +1 from the "&gt;" button and -1 from the "&lt;" button. The options object picks
        /// the new sport, and the image is refreshed right after.
        /// </summary>
        void Change(int inc)
        {
            GpsCycleComputer.Options.AllOptions.Instance.ChangeSport(inc);
            UpdateSport();
        }

        void UpdateSport()
        {
            pictureBoxMain.Image = GpsCycleComputer.Options.AllOptions.Instance.CurrentSportOptions.GetImage();
        }

        private void pictureBoxMain_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            using (ActionForm af = new ActionForm())
            {
                Cursor.Current = Cursors.Default;
                // Hardware keys are taken over only while the activity dialog is open and handed
                // back once it returns, and only when the appearance option asks for it.
                if (GpsCycleComputer.Options.AllOptions.Instance.AppearanceOptions.InterceptSystemKeys)
                {
                    HardwareKeyUtils.RequestAllKeys();
                }
                GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, af);
                if (GpsCycleComputer.Options.AllOptions.Instance.AppearanceOptions.InterceptSystemKeys)
                {
                    HardwareKeyUtils.RequestAllKeys(false);
                }
            }
        }

        private void pictureBoxExit_Click(object sender, EventArgs e)
        {
            using (OptionsForms.YesNoForm ynf = new OptionsForms.YesNoForm())
            {
                ynf.MessageText = LocalText.Get("ExitRunsatQ");
                DialogResult dr = GpsCycleComputer.Utils.FormTools.ShowDialogChild(this,ynf);
                // Only an explicit No cancels. Any other result hides the form and calls
                // Application.Exit, which ends Application.Run in Program.Main, so the options are
                // then saved.
                if (dr == DialogResult.No)
                    return;
            }
            this.Visible = false;
            Application.Exit();
        }

        private void pictureBoxSettings_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            GpsCycleComputer.OptionsForms.MainOptionsForm f = new GpsCycleComputer.OptionsForms.MainOptionsForm();
            Cursor.Current = Cursors.Default;
            GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, f);
            f.Dispose();
            // The options dialog can change the current sport, so the image is reloaded after it
            // closes.
            UpdateSport();
            
        }

        private void pictureBoxLog_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            using (LogForm.LogForm lf = new LogForm.LogForm())
            {
                Cursor.Current = Cursors.Default;
                GpsCycleComputer.Utils.FormTools.ShowDialogChild(this, lf);
            }
        }
    }
}
