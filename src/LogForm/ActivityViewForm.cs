/*
 * Shows one activity full screen, with a home button that closes the form and a Tools button that
 * opens the tools dialog over it. ShowActivity must be called before Tools is pressed, because
 * ShowTools hands the stored details to the dialog.
 */
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.LogForm
{
    /// <summary>
    /// One activity of the log, with its tools; it closes once the tools have deleted it.
    /// </summary>
    public class ActivityViewForm : BarForm
    {
        private readonly ActivityViewControl activityView;
        private ActivityDetails activityDetails;

        public ActivityViewForm()
        {
            AddBarButton(null, LocalText.Get("Tools"), DockStyle.Right, delegate { ShowTools(); }).Width = 70;
            AddBarButton("homesquare.png", string.Empty, DockStyle.Left, delegate { Close(); });
            Title.Text = LocalText.Get("Activity");
            activityView = new ActivityViewControl() { Dock = DockStyle.Fill };
            Contents.Controls.Add(activityView);
            FinishLayout();
            activityView.ApplyColors(AllOptions.Instance.AppearanceOptions.ForeColor, AllOptions.Instance.AppearanceOptions.BackColor);
        }

        public void ShowActivity(ActivityDetails details)
        {
            activityDetails = details;
            activityView.ShowActivity(details);
        }

        private void ShowTools()
        {
            using (ToolsForm tools = new ToolsForm())
            {
                tools.ActivityDetails = activityDetails;
                Utils.FormTools.ShowDialogChild(this, tools);
            }
            // The same details object was handed to the tools dialog, so its Deleted flag and any
            // other changes made there are visible here.
            if (activityDetails.Deleted)
            {
                Close();
            }
            else
            {
                // Redrawing shows any edits the tools made to the activity.
                ShowActivity(activityDetails);
            }
        }
    }
}
