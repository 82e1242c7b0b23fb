/*
 * Shows a full-screen wait screen while one activity is uploaded in the background, then reports
 * the outcome and closes. A one-second timer drives a small state machine. The first tick starts
 * DoUpload on a pool thread, and later ticks update the message from the state that thread sets.
 * An end state stops the timer, signals the activity log, shows the completion message and closes
 * the form. ActivityDetails is read by the upload, so the caller sets it before the first tick; a
 * null value ends in Error through the catch block.
 */
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.Upload
{
    using System;
    using System.Windows.Forms;
    using GpsUtils;
    using Log;
    using GpsCycleComputer.Language;

    public partial class UploadForm : Form
    {
        /// <summary>
        /// Enabling the timer here means the upload starts on a tick about one second later, not in
        /// the constructor, which leaves time to assign ActivityDetails after construction.
        /// </summary>
        public UploadForm()
        {
            // MUST call this here
            this.InitializeComponent();
            PanelUtils.ColorAll(this, System.Drawing.Color.White, System.Drawing.Color.Black);
            pictureBoxNo.Image = ImageLoader.LoadImage("GpsCycleComputer.Graphics.sunflowerfull.png");
            labelMessage.Text = LocalText.Get("Pleasewait");
            timer1.Interval = 1000;
            timer1.Enabled = true;
            timer1.Tick += new EventHandler(timer1_Tick);
            LanratraFormCommon.WireUpLanratraForm(this);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            switch (CurrentState)
            {
                case State.Init:
                    // The upload runs on a pool thread so the form keeps repainting. Controls are
                    // only touched here, on the UI thread. Started is set first, so it cannot
                    // overwrite the end state of an upload that finishes at once.
                    CurrentState = State.Started;
                    System.Threading.ThreadPool.QueueUserWorkItem(DoUpload);
                    Cursor.Current = Cursors.WaitCursor;
                    labelMessage.Text = Language.LocalText.Get("Sendingtoserver");
                    break;
                // Each tick while running appends one dot, so the message grows by one character
                // per second.
                case State.Started:
                    labelMessage.Text += ".";
                    break;
                // This state is seen only if a tick falls between the pool thread setting
                // ActivityCompleted and then Completed; otherwise the display goes straight from
                // Started to an end state.
                case State.ActivityCompleted:
                    labelMessage.Text = Language.LocalText.Get("Activityuploadedcheckingphotos");
                    break;
                // Both end states share one path, and the timer is disabled first so later ticks
                // do not repeat it.
                case State.Completed:
                case State.Error:
                    Cursor.Current = Cursors.Default;
                    timer1.Enabled = false;
                    SignalLogChanged();
                    DoCompletionMessage();
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Only Completed and Error reach this method, so anything but Completed is shown as an
        /// error.
        /// </summary>
        private void DoCompletionMessage()
        {
            if (this.CurrentState == State.Completed)
            {
                ErrorForm.ShowOK(this, CompletionMessage);
            }
            else
            {
                ErrorForm.ShowError(this, CompletionMessage);
            }
        }

        private void SignalLogChanged()
        {
            ActivityLog.Instance.SignalChanged();
        }

        private enum State
        {
            Init,
            Started,
            ActivityCompleted,
            Completed,
            Error
        }

        /// <summary>
        /// Runs off the UI thread and reports only through CompletionMessage and CurrentState,
        /// which the timer reads. Each path through the try block or the catch ends in Completed or
        /// Error.
        /// </summary>
        private void DoUpload(object ignored)
        {
            try
            {
                if (!AllOptions.Instance.RalmeLioOptions.HasSettings)
                {
                    // Before each Error state the message is assigned first, because the tick that
                    // sees the state reads the message at that moment.
                    this.CompletionMessage = Language.LocalText.Get("Noprofileconfigured");
                    this.CurrentState = State.Error;
                    return;
                }
                SportTypeHelper.RSType rsType = SportTypeHelper.GetRSType(ActivityDetails.SportType);
                string file64 = BinaryLoader.LoadBase64(ActivityDetails.LanratraPath);
                lanratraWeb.LanratraUploadDataResult result = GalmeVexSubstitute.UploadUsingPassword(
                    AllOptions.Instance.RalmeLioOptions.UserName,
                            AllOptions.Instance.RalmeLioOptions.Password,
                            rsType.Type,
                            rsType.SubType,
                    file64);
                if (result.Success)
                {
                    // Success alone is not enough: exactly one counted upload and one returned id
                    // are needed, and any other count, zero or more, ends in Error with the
                    // Activityskipped text.
                    if (result.NumUploaded == 1 && result.UploadedIds.Length == 1)
                    {
                        this.ActivityDetails.SentToServer = true;
                        this.ActivityDetails.ServerID = result.UploadedIds[0];
                        this.CurrentState = State.ActivityCompleted;
                        this.CompletionMessage = Language.LocalText.Get("Activityuploaded");
                    }
                    else
                    {
                        this.CompletionMessage = Language.LocalText.Get("Activityskipped");
                        this.CurrentState = State.Error;
                    }
                }
                else
                {
                    this.CompletionMessage = Language.LocalText.Get("Error") + " - " + result.ErrorMessage;
                    this.CurrentState = State.Error;
                }
                if (this.CurrentState == State.ActivityCompleted)
                {
                    int photosToUpload = this.ActivityDetails.Photos.Count;
                    int photosUploaded = 0;
                    foreach (PhotoDetails photo in this.ActivityDetails.Photos)
                    {
                    }
                    // The suffix is added only when the activity has at least one photo; with none
                    // the message stays as set earlier.
                    if (photosToUpload > 0)
                    {
                        this.CompletionMessage += string.Format(" + {0} " + Language.LocalText.Get("photos"), photosUploaded);
                    }
                    // Setting Completed only after the message is built means the tick that sees
                    // it uses the finished text.
                    this.CurrentState = State.Completed;
                }
            }
            catch (System.Exception e)
            {
                // Any exception in the upload path, including a missing ActivityDetails, ends here
                // as an Error state with the exception message after the localized Error text.
                GpsUtils.Utils.log.Error("failed to upload activity", e);
                this.CompletionMessage = Language.LocalText.Get("Error") + " - " + e.Message;
                this.CurrentState = State.Error;
            }
        }

        /// <summary>
        /// Written by the pool thread and read by timer ticks on the UI thread; starting at Init
        /// makes the first tick launch the upload.
        /// </summary>
        private State CurrentState = State.Init;
        public string CompletionMessage = string.Empty;
        public ActivityDetails ActivityDetails = null;
    }
}
