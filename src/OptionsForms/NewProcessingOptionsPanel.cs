/*
 * A panel that edits two GPS settings kept in AllOptions.Instance.GPSOptions: the required
 * horizontal accuracy in metres and the auto-pause sensitivity. The constructor builds the
 * controls and replaces the designer label texts with localized ones. It then fills each combo
 * with fixed value and text pairs and selects the entry that matches the stored option. Each later
 * selection change writes the chosen value straight back to the shared options object, with no
 * separate apply step.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.OptionsForms
{
    public class NewProcessingOptionsPanel : UserControl, IOptionPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxAccuracy;
        private System.Windows.Forms.ComboBox comboBoxPauseSensitivity;
        private System.Windows.Forms.Label label5;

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
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAccuracy = new System.Windows.Forms.ComboBox();
            this.comboBoxPauseSensitivity = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 47);
            this.label1.Text = "Required accuracy";
            // 
            // comboBoxAccuracy
            // 
            this.comboBoxAccuracy.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.comboBoxAccuracy.Location = new System.Drawing.Point(126, 21);
            this.comboBoxAccuracy.Name = "comboBoxAccuracy";
            this.comboBoxAccuracy.Size = new System.Drawing.Size(109, 30);
            this.comboBoxAccuracy.TabIndex = 2;
            this.comboBoxAccuracy.SelectedIndexChanged += new System.EventHandler(this.comboBoxAccuracy_SelectedIndexChanged);
            // 
            // comboBoxPauseSensitivity
            // 
            this.comboBoxPauseSensitivity.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.comboBoxPauseSensitivity.Location = new System.Drawing.Point(126, 78);
            this.comboBoxPauseSensitivity.Name = "comboBoxPauseSensitivity";
            this.comboBoxPauseSensitivity.Size = new System.Drawing.Size(109, 30);
            this.comboBoxPauseSensitivity.TabIndex = 16;
            this.comboBoxPauseSensitivity.SelectedIndexChanged += new System.EventHandler(this.comboBoxPauseSensitivity_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(15, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 54);
            this.label5.Text = "Pause sensitivity";
            // 
            // NewProcessingOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.comboBoxPauseSensitivity);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxAccuracy);
            this.Controls.Add(this.label1);
            this.Name = "NewProcessingOptionsPanel";
            this.Size = new System.Drawing.Size(240, 131);
            this.ResumeLayout(false);
        }

        public NewProcessingOptionsPanel()
        {
            InitializeComponent();
            // These run after InitializeComponent, so they overwrite the designer's English label
            // texts.
            label5.Text = LocalText.Get("PauseSensitivity");
            label1.Text = LocalText.Get("RequiredAccuracy");
            InitializeValues();
        }

        /// <summary>
        /// Adds eleven entries: 0 shown as "none", then 1 to 5, 10, 15, 20, 30 and 50. Only 1 uses
        /// the singular "point". Values are doubles and are cut to int when read back.
        /// </summary>
        private void InitializeCombo(ComboBox combo)
        {
            combo.DisplayMember = "Text";
            combo.ValueMember = "Value";
            combo.Items.Add(new SimpleComboBoxItem(0.0, LocalText.Get("none")));
            combo.Items.Add(new SimpleComboBoxItem(1.0, "1 " + LocalText.Get("point")));
            combo.Items.Add(new SimpleComboBoxItem(2.0, "2 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(3.0, "3 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(4.0, "4 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(5.0, "5 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(10.0, "10 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(15.0, "15 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(20.0, "20 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(30.0, "30 " + LocalText.Get("points")));
            combo.Items.Add(new SimpleComboBoxItem(50.0, "50 " + LocalText.Get("points")));
        }

        /// <summary>
        /// Six accuracy steps from 10 to 1000 metres, where 1000 is shown as "1km".
        /// </summary>
        private void InitializeAccuracyCombo(ComboBox combo)
        {
            combo.DisplayMember = "Text";
            combo.ValueMember = "Value";
            combo.Items.Add(new SimpleComboBoxItem(10.0, "10m"));
            combo.Items.Add(new SimpleComboBoxItem(20.0, "20m"));
            combo.Items.Add(new SimpleComboBoxItem(30.0, "30m"));
            combo.Items.Add(new SimpleComboBoxItem(50.0, "50m"));
            combo.Items.Add(new SimpleComboBoxItem(100.0, "100m"));
            combo.Items.Add(new SimpleComboBoxItem(1000.0, "1km"));
        }

	    #region IOptionPanel Members
	    /// <summary>
	    /// The host places the panel itself, as returned here.
	    /// </summary>
	    public System.Windows.Forms.Control Control { get { return this; } }
	    private MainOptionsForm optionsParent = null;
	    public MainOptionsForm OptionsParent { get { return optionsParent; } set { optionsParent = value; } }
	    #endregion

        public void ApplyColors(Color foColor, Color bkColor)
        {
            GpsCycleComputer.OptionsForms.PanelUtils.ColorAll(this, foColor, bkColor);
        }

        private void InitializeValues()
        {
            // The combos are filled before the stored values are selected, because each selection
            // is looked up among the items just added.
            InitializeAccuracyCombo(comboBoxAccuracy);
            InitializeCombo(comboBoxPauseSensitivity);
            GPSOptions op = AllOptions.Instance.GPSOptions;
            // The stored accuracy is cast to int before matching, so any fractional part is
            // dropped first.
            SimpleComboBoxItem.SelectComboBoxByValue(comboBoxAccuracy, (int)op.RequiredHorizontalAccuracyM);
            SimpleComboBoxItem.SelectComboBoxByValue(comboBoxPauseSensitivity, op.AutoPauseSensitivity);
        }

        private void comboBoxAccuracy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The item's double value is cast to int. Choosing "1km", for example, stores 1000.
            int accuracyM = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxAccuracy);
            AllOptions.Instance.GPSOptions.RequiredHorizontalAccuracyM = accuracyM;
        }

        private void comboBoxPauseSensitivity_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Choosing "10 points" stores 10, and "none" stores 0.
            int samples = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxPauseSensitivity);
            AllOptions.Instance.GPSOptions.AutoPauseSensitivity = samples;
        }
    }
}
