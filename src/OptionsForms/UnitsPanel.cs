/*
 * Options page for distance units, elevation units, relative elevation and a manual elevation
 * correction. The constructor builds the controls and localizes the labels, then InitializeValues
 * fills both combos and loads the current values from AllOptions.Instance. Each control's change
 * handler writes its new value straight back to that same options object. The handlers are wired
 * in InitializeComponent before any values are loaded, so loading itself raises them, which writes
 * back the values just read.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using GpsCycleComputer.Options;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.OptionsForms
{
    public class UnitsPanel : UserControl, IOptionPanel
    {
        private IContainer components = null;
        private ComboBox comboBoxElevation;
        private Label label2;
        private ComboBox comboBoxDistance;
        private Label label1;
        private Label label3;
        private CheckBox checkBoxRelative;
        private NumericUpDown nupElevation;
        private Label label4;

        public UnitsPanel()
        {
            InitializeComponent();

            label4.Text = LocalText.Get("ApplyElevationCorrection");
            label3.Text = LocalText.Get("ShowRelativeElevation");
            label1.Text = LocalText.Get("Distance");
            label2.Text = LocalText.Get("Elevation");

            InitializeValues();
        }

        private void InitializeValues()
        {
            comboBoxDistance.DisplayMember = "Text";
            comboBoxDistance.ValueMember = "Value";
            // Item values are the numeric values of DistanceOptions.DistanceUnits and are cast
            // back to that enum in the handler. They must match the enum, not the list position:
            // kilometres is listed first but carries 1.
            comboBoxDistance.Items.Add(new SimpleComboBoxItem(1, LocalText.Get("kilometres")));
            comboBoxDistance.Items.Add(new SimpleComboBoxItem(0, LocalText.Get("miles")));
            comboBoxDistance.Items.Add(new SimpleComboBoxItem(2, LocalText.Get("nauticalmiles")));
            // Selection goes by value because list order and value differ; for example, a stored
            // unit of 0 selects index 1, the miles entry. An unmatched value falls back to the
            // first entry, and the resulting change event stores kilometres.
            SimpleComboBoxItem.SelectComboBoxByValue(comboBoxDistance,
                (int)AllOptions.Instance.DistanceOptions.DistanceUnitsToUse);

            comboBoxElevation.DisplayMember = "Text";
            comboBoxElevation.ValueMember = "Value";
            // Here the values match list order, 0 for metres and 1 for feet, and are cast to
            // ElevationOptions.ElevationUnits.
            comboBoxElevation.Items.Add(new SimpleComboBoxItem(0, LocalText.Get("metres")));
            comboBoxElevation.Items.Add(new SimpleComboBoxItem(1, LocalText.Get("feet")));
            SimpleComboBoxItem.SelectComboBoxByValue(comboBoxElevation,
                (int)AllOptions.Instance.ElevationOptions.ElevationUnitsToUse);

            checkBoxRelative.Checked = AllOptions.Instance.ElevationOptions.ShowRelativeElevation;
            // The stored correction is in metres, and the spinner set up in InitializeComponent
            // accepts -5000 to 5000.
            nupElevation.Value = AllOptions.Instance.ElevationOptions.ManualElevationCorrectionMetres;
        }

        private void comboBoxDistance_SelectedIndexChanged(object sender, EventArgs e)
        {
            int item = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxDistance);
            AllOptions.Instance.DistanceOptions.DistanceUnitsToUse = (DistanceOptions.DistanceUnits)item;
        }

        private void comboBoxElevation_SelectedIndexChanged(object sender, EventArgs e)
        {
            int item = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxElevation);
            AllOptions.Instance.ElevationOptions.ElevationUnitsToUse = (ElevationOptions.ElevationUnits)item;
        }

        private void checkBoxRelative_CheckStateChanged(object sender, EventArgs e)
        {
            AllOptions.Instance.ElevationOptions.ShowRelativeElevation = checkBoxRelative.Checked;
        }

        private void nupElevation_ValueChanged(object sender, EventArgs e)
        {
            // The spinner's decimal value is truncated to whole metres when stored.
            AllOptions.Instance.ElevationOptions.ManualElevationCorrectionMetres = (int)nupElevation.Value;
        }

        #region IOptionPanel Members

        public Control Control
        {
            get { return this; }
        }

        MainOptionsForm _parent = null;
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
            this.comboBoxElevation = new ComboBox();
            this.label2 = new Label();
            this.comboBoxDistance = new ComboBox();
            this.label1 = new Label();
            this.label3 = new Label();
            this.checkBoxRelative = new CheckBox();
            this.nupElevation = new NumericUpDown();
            this.label4 = new Label();
            this.SuspendLayout();
            // 
            // comboBoxElevation
            // 
            this.comboBoxElevation.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.comboBoxElevation.Location = new Point(125, 63);
            this.comboBoxElevation.Name = "comboBoxElevation";
            this.comboBoxElevation.Size = new Size(110, 30);
            this.comboBoxElevation.TabIndex = 7;
            this.comboBoxElevation.SelectedIndexChanged += new EventHandler(this.comboBoxElevation_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.label2.Location = new Point(14, 66);
            this.label2.Name = "label2";
            this.label2.Size = new Size(100, 35);
            this.label2.Text = "Elevation";
            // 
            // comboBoxDistance
            // 
            this.comboBoxDistance.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.comboBoxDistance.Location = new Point(125, 21);
            this.comboBoxDistance.Name = "comboBoxDistance";
            this.comboBoxDistance.Size = new Size(109, 30);
            this.comboBoxDistance.TabIndex = 6;
            this.comboBoxDistance.SelectedIndexChanged += new EventHandler(this.comboBoxDistance_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.label1.Location = new Point(14, 24);
            this.label1.Name = "label1";
            this.label1.Size = new Size(100, 27);
            this.label1.Text = "Distance";
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.label3.Location = new Point(40, 98);
            this.label3.Name = "label3";
            this.label3.Size = new Size(149, 49);
            this.label3.Text = "Show relative elevation";
            // 
            // checkBoxRelative
            // 
            this.checkBoxRelative.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.checkBoxRelative.Location = new Point(15, 99);
            this.checkBoxRelative.Name = "checkBoxRelative";
            this.checkBoxRelative.Size = new Size(29, 37);
            this.checkBoxRelative.TabIndex = 11;
            this.checkBoxRelative.CheckStateChanged += new EventHandler(this.checkBoxRelative_CheckStateChanged);
            // 
            // nupElevation
            // 
            this.nupElevation.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.nupElevation.Location = new Point(160, 153);
            this.nupElevation.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.nupElevation.Minimum = new decimal(new int[] {
            5000,
            0,
            0,
            -2147483648});
            this.nupElevation.Name = "nupElevation";
            this.nupElevation.Size = new Size(74, 30);
            this.nupElevation.TabIndex = 13;
            this.nupElevation.ValueChanged += new EventHandler(this.nupElevation_ValueChanged);
            // 
            // label4
            // 
            this.label4.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.label4.Location = new Point(14, 150);
            this.label4.Name = "label4";
            this.label4.Size = new Size(140, 49);
            this.label4.Text = "Apply elevation correction";
            // 
            // UnitsPanel
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nupElevation);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxRelative);
            this.Controls.Add(this.comboBoxElevation);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxDistance);
            this.Controls.Add(this.label1);
            this.Name = "UnitsPanel";
            this.Size = new Size(240, 240);
            this.ResumeLayout(false);
        }
    }
}
