/*
 * Shows one control at a time from a list, under a title label taken from that control's Text.
 * Setting SelectedIndex wraps the index, swaps the chosen control into the fill panel, and calls
 * OnShow if it is an OptionsPanel. ShowNext and ShowPrevious step the index by one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GpsCycleComputer
{
    public class SimpleContainerControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        List<Control> myOptionsList = new List<Control>();
        private Label labelTitle;
        private Panel panelSubControls;
        /// <summary>
        /// Starts at -1, meaning nothing is shown until SelectedIndex is first set.
        /// </summary>
        int myCurrentIndex = -1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code
        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelSubControls = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(229, 31);
            // 
            // panelSubControls
            // 
            this.panelSubControls.BackColor = System.Drawing.Color.Black;
            this.panelSubControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSubControls.Location = new System.Drawing.Point(0, 31);
            this.panelSubControls.Name = "panelSubControls";
            this.panelSubControls.Size = new System.Drawing.Size(229, 172);
            // 
            // SimpleContainerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.panelSubControls);
            this.Controls.Add(this.labelTitle);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "SimpleContainerControl";
            this.Size = new System.Drawing.Size(229, 203);
            this.ResumeLayout(false);

        }
        #endregion Code

        public SimpleContainerControl()
        {
            this.InitializeComponent();
        }

        public void AddOptions(Control c)
        {
            myOptionsList.Add(c);
        }

        public int OptionCount { get { return myOptionsList.Count; } }

        public int SelectedIndex
        {
            get
            {
                return myCurrentIndex;
            }
            set
            {
                // The C# remainder keeps the sign, so the loop lifts negative values. With three
                // options, -1 stays -1 and becomes 2, and 3 becomes 0. With no options, this
                // divides by zero and throws.
                myCurrentIndex = value % OptionCount;
                while (myCurrentIndex < 0)
                {
                    myCurrentIndex += OptionCount;
                }
                Control c = myOptionsList[myCurrentIndex];
                panelSubControls.SuspendLayout();
                panelSubControls.Controls.Clear();
                panelSubControls.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                labelTitle.Text = c.Text;
                panelSubControls.ResumeLayout();
                OptionsPanel op = c as OptionsPanel;
                if (op != null) { op.OnShow(); }
            }
        }

        public void ShowNext() { SelectedIndex++; }
        public void ShowPrevious() { SelectedIndex--; }

        public void ApplyCustomColours(Color foColor, Color bkColor)
        {
            labelTitle.ForeColor = foColor;
            labelTitle.BackColor = bkColor;
            panelSubControls.BackColor = bkColor;
        }
    }
}
