/*
 * Shows the activity log in a list view, one row per non-null activity. Each row has a sport icon,
 * the start date and a combined distance, duration and average speed column. ShowLog rebuilds
 * every row from the log. Activating a row opens that activity in a modal view form, and while
 * that form is open any log change rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GpsCycleComputer.Language;
using GpsCycleComputer.Log;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.LogForm
{
    public class LogViewControl : UserControl
    {
        #region Setup and shutdown

        /// <summary>
        /// Constructor
        /// </summary>
        public LogViewControl()
        {
            // Call the UserControl constructor
            InitializeComponent();

            // Localized header text replaces the text set in InitializeComponent, so this must
            // come after that call.
            columnHeader1.Text = LocalText.Get("Date");
            columnHeader3.Text = LocalText.Get("Distance") + "/" + LocalText.Get("Time") + "/" + LocalText.Get("Avg");

            SetupImageList();
        }
        #endregion

        #region image handling

        /// <summary>
        /// Images are appended, so the order of calls fixes each sport's image index.
        /// </summary>
        private void AddToImageList(SportType type)
        {
            System.Drawing.Image img = SportTypeHelper.GetImage(type);
            mainImageList.Images.Add(img);
        }

        /// <summary>
        /// Image index must equal (int)SportType, since ShowLog sets ImageIndex from the enum; the
        /// loop therefore adds images in enum order, stopping before Last.
        /// </summary>
        private void SetupImageList()
        {
            for (SportType t = SportType.RoadCycling; t < SportType.Last; t = t + 1)
            {
                AddToImageList(t);
            }
        }

        #endregion

        #region ShowLog

        public void ShowLog()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                theListView.Items.Clear();
                // Walking from the last index down to 0 lists entries in the reverse of the log's
                // order.
                for (int i = ActivityLog.Instance.Activities.Count - 1; i >= 0; i--)
                {
                    ActivityDetails d = ActivityLog.Instance.Activities[i];
                    // Null entries are skipped; each row keeps its own log entry for ItemActivate.
                    if (d != null)
                    {
                        List<string> strs = new List<string>(3);
                        // The start time is converted to local time before being formatted as day
                        // and abbreviated month.
                        strs.Add(d.TimeStarted.ToLocalTime().ToString("dd MMM"));
                        strs.Add(d.DistanceAsText + "/" + d.DurationAsText + "/" + d.AverageSpeedUnitsExclStopsText);

                        ListViewItem item = new ListViewItem(strs.ToArray());
                        item.ImageIndex = (int)d.SportType;
                        // The Tag carries the log entry itself, which ItemActivate casts back to
                        // ActivityDetails.
                        item.Tag = d;

                        theListView.Items.Add(item);
                    }
                }
            }
            finally
            {
                // Restored in finally so an exception while building rows does not leave the wait
                // cursor showing.
                Cursor.Current = Cursors.Default;
            }
        }

        private void theListView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        void Log_Change(object sender, EventArgs e)
        {
            ShowLog();
        }

        private void theListView_ItemActivate(object sender, EventArgs e)
        {
            // Acts only when exactly one row is selected.
            if (theListView.SelectedIndices.Count == 1)
            {
                Cursor.Current = Cursors.WaitCursor;
                using (ActivityViewForm frmView = new ActivityViewForm())
                {
                    frmView.ShowActivity((ActivityDetails)theListView.Items[theListView.SelectedIndices[0]].Tag);
                    // Subscribed only for the lifetime of the dialog, so log changes raised while
                    // it is open rebuild this list.
                    Log.ActivityLog.Instance.Change += new EventHandler(Log_Change);
                    Cursor.Current = Cursors.Default;

                    Utils.FormTools.ShowDialogChild(this, frmView);
                }

                // Detaching after the form is disposed stops later log changes from rebuilding
                // this list.
                Log.ActivityLog.Instance.Change -= new EventHandler(Log_Change);
            }
        }
        #endregion

        #region form mechanics
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView theListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ImageList mainImageList;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.theListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.mainImageList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // theListView
            // 
            this.theListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.theListView.Columns.Add(this.columnHeader1);
            this.theListView.Columns.Add(this.columnHeader3);
            this.theListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.theListView.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.theListView.FullRowSelect = true;
            this.theListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.theListView.Location = new System.Drawing.Point(0, 0);
            this.theListView.Name = "theListView";
            this.theListView.Size = new System.Drawing.Size(240, 240);
            this.theListView.SmallImageList = this.mainImageList;
            this.theListView.TabIndex = 0;
            this.theListView.View = System.Windows.Forms.View.Details;
            this.theListView.ItemActivate += new System.EventHandler(this.theListView_ItemActivate);
            this.theListView.SelectedIndexChanged += new System.EventHandler(this.theListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Date";
            this.columnHeader1.Width = 70;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Distance";
            this.columnHeader3.Width = 165;
            // 
            // mainImageList
            // 
            this.mainImageList.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // LogViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.theListView);
            this.Name = "LogViewControl";
            this.Size = new System.Drawing.Size(240, 240);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
