/*
 * Settings panel with four check boxes: the backlight-off button, disabling phone buttons,
 * elevation data in exports, and debug logging. The constructor lays out the controls, replaces
 * the label texts with localized strings and loads each box from AllOptions.Instance. After that,
 * each CheckStateChanged handler writes its box straight back to that shared instance, so there is
 * no separate apply step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Options;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.OptionsForms
{
    public class ExportOptionsPanel : UserControl, IOptionPanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxIncludeElevationData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxDebug;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxShowBacklightOffButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxDisablePhoneButtons;
        MainOptionsForm optionsParent;

        public ExportOptionsPanel()
        {
            // Must run first, because it creates the labels and check boxes and wires the handlers
            // used below.
            InitializeComponent();
            label4.Text = LocalText.Get("DisablePhoneButtons");
            label2.Text = LocalText.Get("ShowBacklightOff");
            label1.Text = LocalText.Get("DebugLog");
            label3.Text = LocalText.Get("IncludeElevationData");
            InitializeValues();
        }

        /// <summary>
        /// The handlers are already wired at this point. A box that changes here from its default
        /// unchecked state raises its handler, which writes the same value back; for the
        /// phone-buttons box, that calls SetInterceptSystemKeys during construction.
        /// </summary>
        void InitializeValues()
        {
            this.checkBoxShowBacklightOffButton.Checked = AllOptions.Instance.AppearanceOptions.ShowBacklightOffButton;
            this.checkBoxIncludeElevationData.Checked = AllOptions.Instance.ExportOptions.IncludeElevationData;
            this.checkBoxDebug.Checked = AllOptions.Instance.DebugLog;
            this.checkBoxDisablePhoneButtons.Checked = AllOptions.Instance.AppearanceOptions.InterceptSystemKeys;
        }

        private void checkBoxIncludeElevationData_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.ExportOptions.IncludeElevationData = checkBoxIncludeElevationData.Checked;
        }

        #region IOptionPanel Members

        public Control Control
        {
            get { return this; }
        }

        public MainOptionsForm OptionsParent { get { return optionsParent; } set { optionsParent = value; } }

        #endregion

        /// <summary>
        /// Recolors this panel and every nested control through PanelUtils.ColorAll.
        /// </summary>
        public void ApplyColors(Color foColor, Color bkColor)
        {
            PanelUtils.ColorAll(this, foColor, bkColor);
        }

        private void checkBoxDebug_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.DebugLog = this.checkBoxDebug.Checked;
        }

        private void checkBoxShowBacklightOffButton_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.AppearanceOptions.ShowBacklightOffButton = this.checkBoxShowBacklightOffButton.Checked;
        }

        private void checkBoxDisablePhoneButtons_CheckStateChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one goes through the SetInterceptSystemKeys method
            // instead of assigning a field.
            AllOptions.Instance.AppearanceOptions.SetInterceptSystemKeys(checkBoxDisablePhoneButtons.Checked);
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
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxIncludeElevationData = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxDebug = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxShowBacklightOffButton = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxDisablePhoneButtons = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(34, 99);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 49);
            this.label3.Text = "Include elevation data in exported files";
            // 
            // checkBoxIncludeElevationData
            // 
            this.checkBoxIncludeElevationData.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxIncludeElevationData.Location = new System.Drawing.Point(9, 98);
            this.checkBoxIncludeElevationData.Name = "checkBoxIncludeElevationData";
            this.checkBoxIncludeElevationData.Size = new System.Drawing.Size(29, 37);
            this.checkBoxIncludeElevationData.TabIndex = 10;
            this.checkBoxIncludeElevationData.CheckStateChanged += new System.EventHandler(this.checkBoxIncludeElevationData_CheckStateChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(34, 152);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 29);
            this.label1.Text = "Produce .debug log";
            // 
            // checkBoxDebug
            // 
            this.checkBoxDebug.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxDebug.Location = new System.Drawing.Point(9, 145);
            this.checkBoxDebug.Name = "checkBoxDebug";
            this.checkBoxDebug.Size = new System.Drawing.Size(29, 37);
            this.checkBoxDebug.TabIndex = 12;
            this.checkBoxDebug.CheckStateChanged += new System.EventHandler(this.checkBoxDebug_CheckStateChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(34, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(197, 49);
            this.label2.Text = "Show backlight off button";
            // 
            // checkBoxShowBacklightOffButton
            // 
            this.checkBoxShowBacklightOffButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxShowBacklightOffButton.Location = new System.Drawing.Point(9, 4);
            this.checkBoxShowBacklightOffButton.Name = "checkBoxShowBacklightOffButton";
            this.checkBoxShowBacklightOffButton.Size = new System.Drawing.Size(29, 37);
            this.checkBoxShowBacklightOffButton.TabIndex = 15;
            this.checkBoxShowBacklightOffButton.CheckStateChanged += new System.EventHandler(this.checkBoxShowBacklightOffButton_CheckStateChanged);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(34, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(197, 49);
            this.label4.Text = "Disable phone buttons during GPS tracking";
            // 
            // checkBoxDisablePhoneButtons
            // 
            this.checkBoxDisablePhoneButtons.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxDisablePhoneButtons.Location = new System.Drawing.Point(9, 52);
            this.checkBoxDisablePhoneButtons.Name = "checkBoxDisablePhoneButtons";
            this.checkBoxDisablePhoneButtons.Size = new System.Drawing.Size(29, 37);
            this.checkBoxDisablePhoneButtons.TabIndex = 18;
            this.checkBoxDisablePhoneButtons.CheckStateChanged += new System.EventHandler(this.checkBoxDisablePhoneButtons_CheckStateChanged);
            // 
            // ExportOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxDisablePhoneButtons);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBoxShowBacklightOffButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxDebug);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxIncludeElevationData);
            this.Name = "ExportOptionsPanel";
            this.Size = new System.Drawing.Size(240, 226);
            this.ResumeLayout(false);

        }
        #endregion Code

    }
}
