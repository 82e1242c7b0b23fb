/*
 * Opens the activity log full screen. The home button closes it, and the list is filled once, in
 * the constructor, after the layout is finished.
 */
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.LogForm
{
    /// <summary>
    /// The activity log: the list of recorded activities, newest first.
    /// </summary>
    public class LogForm : BarForm
    {
        private readonly LogViewControl logView;

        public LogForm()
        {
            AddBarButton("homesquare.png", string.Empty, DockStyle.Left, delegate { Close(); });
            Title.Text = LocalText.Get("Log");
            logView = new LogViewControl() { Dock = DockStyle.Fill };
            Contents.Controls.Add(logView);
            FinishLayout();
            logView.ShowLog();
        }
    }
}
