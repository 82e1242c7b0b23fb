/*
 * Sound settings panel with three check boxes for GPS lock, weak GPS and lap sounds. Each box is
 * loaded from AllOptions.Instance.SoundOptions and written straight back there on every change. It
 * follows the same order as the other option panels: layout, localized label texts, then initial
 * values. The file also holds PanelUtils, whose recursive ColorAll the panels use to apply
 * foreground and background colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Options;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.OptionsForms
{
    public class SoundOptionPanel : UserControl, IOptionPanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxLock;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxLost;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxLap;
        MainOptionsForm optionsParent;

        public SoundOptionPanel()
        {
            InitializeComponent();
            label4.Text = LocalText.Get("onLap");
            label3.Text = LocalText.Get("onGPSweak");
            label1.Text = LocalText.Get("onGPSlock");
            // label2 is the heading above the three boxes and has no check box of its own.
            label2.Text = LocalText.Get("Playsounds");
            InitializeValues();
        }

        /// <summary>
        /// Any box that turns checked here raises its handler, which writes the same value back.
        /// </summary>
        void InitializeValues()
        {
            this.checkBoxLap.Checked = AllOptions.Instance.SoundOptions.PlayLapSounds;
            // The weak-GPS box maps to PlayGPSLostSound, and the lock box maps to
            // PlayGPSFoundSound.
            this.checkBoxLost.Checked = AllOptions.Instance.SoundOptions.PlayGPSLostSound;
            this.checkBoxLock.Checked = AllOptions.Instance.SoundOptions.PlayGPSFoundSound;
        }

        #region IOptionPanel Members

        public Control Control
        {
            get { return this; }
        }

        public MainOptionsForm OptionsParent { get { return optionsParent; } set { optionsParent = value; } }

        #endregion

        public void ApplyColors(Color foColor, Color bkColor)
        {
            PanelUtils.ColorAll(this, foColor, bkColor);
        }

        private void checkBoxLap_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.SoundOptions.PlayLapSounds = checkBoxLap.Checked;
        }

        private void checkBoxLost_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.SoundOptions.PlayGPSLostSound = checkBoxLost.Checked;
        }

        private void checkBoxLock_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.SoundOptions.PlayGPSFoundSound = checkBoxLock.Checked;
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxLock = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxLost = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxLap = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(34, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 27);
            this.label1.Text = "on GPS lock";
            // 
            // checkBoxLock
            // 
            this.checkBoxLock.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxLock.Location = new System.Drawing.Point(9, 39);
            this.checkBoxLock.Name = "checkBoxLock";
            this.checkBoxLock.Size = new System.Drawing.Size(29, 37);
            this.checkBoxLock.TabIndex = 18;
            this.checkBoxLock.CheckStateChanged += new System.EventHandler(this.checkBoxLock_CheckStateChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(9, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(197, 27);
            this.label2.Text = "Play sounds:";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(34, 85);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 27);
            this.label3.Text = "on GPS weak";
            // 
            // checkBoxLost
            // 
            this.checkBoxLost.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxLost.Location = new System.Drawing.Point(9, 78);
            this.checkBoxLost.Name = "checkBoxLost";
            this.checkBoxLost.Size = new System.Drawing.Size(29, 37);
            this.checkBoxLost.TabIndex = 22;
            this.checkBoxLost.CheckStateChanged += new System.EventHandler(this.checkBoxLost_CheckStateChanged);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(34, 124);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(197, 27);
            this.label4.Text = "on Lap";
            // 
            // checkBoxLap
            // 
            this.checkBoxLap.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxLap.Location = new System.Drawing.Point(9, 117);
            this.checkBoxLap.Name = "checkBoxLap";
            this.checkBoxLap.Size = new System.Drawing.Size(29, 37);
            this.checkBoxLap.TabIndex = 25;
            this.checkBoxLap.CheckStateChanged += new System.EventHandler(this.checkBoxLap_CheckStateChanged);
            // 
            // SoundOptionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxLap);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxLost);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxLock);
            this.Name = "SoundOptionPanel";
            this.Size = new System.Drawing.Size(240, 200);
            this.ResumeLayout(false);

        }
        #endregion Code

    }


    static class PanelUtils
    {
        /// <summary>
        /// Colors the given control, then recurses into each child, so a whole tree of nested
        /// controls takes the same two colors. A control with no children ends the recursion.
        /// </summary>
        public static void ColorAll(Control c, Color foColor, Color bkColor)
        {
            c.BackColor = bkColor;
            c.ForeColor = foColor;
            foreach (Control cc in c.Controls)
            {
                ColorAll(cc, foColor, bkColor);
            }
        }
    }
}
