/*
 * Edits map plotting settings in the shared AllOptions.Instance.PlotOptions: color, width and line
 * style for the activity track (Current) and for the course (Course), plus whether maps download
 * automatically. The constructor localizes the labels, then InitializeValues paints the two color
 * buttons, fills the style and width combos and selects the stored values. Every control handler
 * writes its new value into PlotOptions at once, with no separate apply step. Colors are chosen in
 * a modal ColorPickerForm and stored only when it returns OK.
 */
using System;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.OptionsForms
{
	public class MapOptionsPanel : UserControl, IOptionPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.Label label1;
		private global::System.Windows.Forms.ComboBox comboBoxActivityWidth;
		private global::System.Windows.Forms.ComboBox comboBoxActivityLine;
		private global::System.Windows.Forms.ComboBox comboBoxCourseLine;
		private global::System.Windows.Forms.ComboBox comboBoxCourseWidth;
		private global::System.Windows.Forms.Label label2;
		private global::System.Windows.Forms.Label label3;
		private global::System.Windows.Forms.CheckBox checkBoxAutoDownloadMaps;

		private MainOptionsForm myParent;
		/// <summary>
		/// Shows the activity line color as its BackColor and opens the color picker when clicked.
		/// </summary>
		private global::System.Windows.Forms.Button buttonActivityColor;
		private global::System.Windows.Forms.Button buttonCourseColor;

		public MapOptionsPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.label3.Text = LocalText.Get("AutoDownloadMaps");
			this.label2.Text = LocalText.Get("Course");
			this.label1.Text = LocalText.Get("Activity");
			InitializeValues();
		}

		/// <summary>
		/// Reads each line setting's Color, not its name, so the buttons show whatever color the
		/// stored name resolves to.
		/// </summary>
		private void ColorButtons()
		{
			PlotOptions po = AllOptions.Instance.PlotOptions;
			buttonActivityColor.BackColor = po.Current.Color;
			buttonCourseColor.BackColor = po.Course.Color;
		}

		private void InitializeValues()
		{
			PlotOptions po = AllOptions.Instance.PlotOptions;
			// The line-type and width fills must come before the selections below, or there are no
			// items to match.
			ColorButtons();
			InitializeLineTypeCombo(comboBoxCourseLine);
			InitializeLineTypeCombo(comboBoxActivityLine);
			InitializeLineWidthCombo(comboBoxActivityWidth);
			InitializeLineWidthCombo(comboBoxCourseWidth);
			// Selects by item value rather than position, so the order of items in the combos does
			// not matter.
			SimpleComboBoxItem.SelectComboBoxByValue(comboBoxCourseWidth, po.Course.Width);
			SimpleComboBoxItem.SelectComboBoxByValue(comboBoxCourseLine, (int)po.Course.Style);

			SimpleComboBoxItem.SelectComboBoxByValue(comboBoxActivityWidth, po.Current.Width);
			SimpleComboBoxItem.SelectComboBoxByValue(comboBoxActivityLine, (int)po.Current.Style);
			// Setting Checked raises CheckStateChanged when the value actually changes, which
			// writes the same value straight back.
			checkBoxAutoDownloadMaps.Checked = AllOptions.Instance.PlotOptions.DownloadEnabled;
		}

		/// <summary>
		/// Adds every name from ColorList.ColorNames and selects the one equal to selectedColor; it
		/// does not clear the combo first, so each call appends the full list again.
		/// </summary>
		private void InitializeLineColorCombo(ComboBox combo, string selectedColor)
		{
			combo.DisplayMember = "Text";
			combo.ValueMember = "Value";

			foreach (string clr in ColorList.ColorNames)
			{
				combo.Items.Add(clr);

				if (clr == selectedColor)
				{
					combo.SelectedIndex = combo.Items.Count - 1;
				}
			}
		}

		private void InitializeLineWidthCombo(ComboBox combo)
		{
			combo.DisplayMember = "Text";
			combo.ValueMember = "Value";
			// Only these eight widths, 1 to 5 and then 10, 20 and 30, can be chosen, and each item
			// carries its width as the value the handlers read back.
			combo.Items.Add(new SimpleComboBoxItem(1, "1"));
			combo.Items.Add(new SimpleComboBoxItem(2, "2"));
			combo.Items.Add(new SimpleComboBoxItem(3, "3"));
			combo.Items.Add(new SimpleComboBoxItem(4, "4"));
			combo.Items.Add(new SimpleComboBoxItem(5, "5"));
			combo.Items.Add(new SimpleComboBoxItem(10, "10"));
			combo.Items.Add(new SimpleComboBoxItem(20, "20"));
			combo.Items.Add(new SimpleComboBoxItem(30, "30"));
		}

		private void InitializeLineTypeCombo(ComboBox combo)
		{
			combo.DisplayMember = "Text";
			combo.ValueMember = "Value";
			// The line handlers cast values 0 and 1 straight to LineDrawingOptions.PlotStyle, so
			// these values must keep matching that enum's numbering.
			combo.Items.Add(new SimpleComboBoxItem(0, LocalText.Get("Line")));
			combo.Items.Add(new SimpleComboBoxItem(1, LocalText.Get("Dots")));
		}

		#region IOptionPanel Members

		public Control Control
		{
			get { return this; }
		}

		public MainOptionsForm OptionsParent
		{
			get { return myParent; }
			set { myParent = value; }
		}

		public void ApplyColors(System.Drawing.Color foColor, System.Drawing.Color bkColor)
		{
			PanelUtils.ColorAll(this, foColor, bkColor);
			// Runs after ColorAll, so the two buttons end up showing the line colors instead of
			// the panel colors just applied.
			ColorButtons();
		}

		#endregion IOptionPanel Members

		private void comboBoxActivityWidth_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Also fires while InitializeValues selects the stored width, which then writes the
			// same width back.
			int width = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxActivityWidth);
			AllOptions.Instance.PlotOptions.Current.Width = width;
		}

		private void comboBoxActivityLine_SelectedIndexChanged(object sender, EventArgs e)
		{
			int style = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxActivityLine);
			// Turns the stored 0 or 1 back into the PlotStyle enum.
			AllOptions.Instance.PlotOptions.Current.Style = (LineDrawingOptions.PlotStyle)style;
		}

		private void comboBoxCourseWidth_SelectedIndexChanged(object sender, EventArgs e)
		{
			int width = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxCourseWidth);
			AllOptions.Instance.PlotOptions.Course.Width = width;
		}

		private void comboBoxCourseLine_SelectedIndexChanged(object sender, EventArgs e)
		{
			int style = (int)SimpleComboBoxItem.SelectedComboBoxValue(comboBoxCourseLine);
			AllOptions.Instance.PlotOptions.Course.Style = (LineDrawingOptions.PlotStyle)style;
		}

		private void checkBoxAutoDownloadMaps_CheckStateChanged(object sender, EventArgs e)
		{
			// Fires for changes made in code as well as by the user.
			AllOptions.Instance.PlotOptions.DownloadEnabled = checkBoxAutoDownloadMaps.Checked;
		}

		private void buttonActivityColor_Click(object sender, EventArgs e)
		{
			// The picker starts on the current name and is disposed when the block ends, whatever
			// the result.
			using (ColorPickerForm frm = new ColorPickerForm())
			{
				frm.ColorName = AllOptions.Instance.PlotOptions.Current.ColorName;
				DialogResult result = FormTools.ShowDialogChild(this, frm);
				// Cancel or any other result leaves both the option and the button unchanged.
				if (result == DialogResult.OK)
				{
					AllOptions.Instance.PlotOptions.Current.ColorName = frm.ColorName;
					// The button color is read back from the options after the name is stored,
					// rather than taken from the picker.
					this.buttonActivityColor.BackColor = AllOptions.Instance.PlotOptions.Current.Color;
				}
			}
		}

		private void buttonCourseColor_Click(object sender, EventArgs e)
		{
			// Same flow as the activity button, for the course line.
			using (ColorPickerForm frm = new ColorPickerForm())
			{
				frm.ColorName = AllOptions.Instance.PlotOptions.Course.ColorName;
				DialogResult result = FormTools.ShowDialogChild(this, frm);
				if (result == DialogResult.OK)
				{
					AllOptions.Instance.PlotOptions.Course.ColorName = frm.ColorName;
					this.buttonCourseColor.BackColor = AllOptions.Instance.PlotOptions.Course.Color;
				}
			}
		}

		#region Component Designer generated code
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

		/// <summary>
		/// Creates and places the ten controls and attaches their handlers; because this runs
		/// before InitializeValues, those handlers fire while the stored values are being selected.
		/// </summary>
		void InitializeComponent()
		{
			this.label1 = new global::System.Windows.Forms.Label();
			this.comboBoxActivityWidth = new global::System.Windows.Forms.ComboBox();
			this.comboBoxActivityLine = new global::System.Windows.Forms.ComboBox();
			this.comboBoxCourseLine = new global::System.Windows.Forms.ComboBox();
			this.comboBoxCourseWidth = new global::System.Windows.Forms.ComboBox();
			this.label2 = new global::System.Windows.Forms.Label();
			this.label3 = new global::System.Windows.Forms.Label();
			this.checkBoxAutoDownloadMaps = new global::System.Windows.Forms.CheckBox();
			this.buttonActivityColor = new global::System.Windows.Forms.Button();
			this.buttonCourseColor = new global::System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label1.Location = new global::System.Drawing.Point(17, 52);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(100, 27);
			this.label1.Text = "Activity";
			// 
			// comboBoxActivityWidth
			// 
			this.comboBoxActivityWidth.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxActivityWidth.Location = new global::System.Drawing.Point(128, 86);
			this.comboBoxActivityWidth.Name = "comboBoxActivityWidth";
			this.comboBoxActivityWidth.Size = new global::System.Drawing.Size(107, 30);
			this.comboBoxActivityWidth.TabIndex = 3;
			this.comboBoxActivityWidth.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxActivityWidth_SelectedIndexChanged);
			// 
			// comboBoxActivityLine
			// 
			this.comboBoxActivityLine.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxActivityLine.Location = new global::System.Drawing.Point(128, 122);
			this.comboBoxActivityLine.Name = "comboBoxActivityLine";
			this.comboBoxActivityLine.Size = new global::System.Drawing.Size(107, 30);
			this.comboBoxActivityLine.TabIndex = 3;
			this.comboBoxActivityLine.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxActivityLine_SelectedIndexChanged);
			// 
			// comboBoxCourseLine
			// 
			this.comboBoxCourseLine.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxCourseLine.Location = new global::System.Drawing.Point(127, 246);
			this.comboBoxCourseLine.Name = "comboBoxCourseLine";
			this.comboBoxCourseLine.Size = new global::System.Drawing.Size(107, 30);
			this.comboBoxCourseLine.TabIndex = 8;
			this.comboBoxCourseLine.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxCourseLine_SelectedIndexChanged);
			// 
			// comboBoxCourseWidth
			// 
			this.comboBoxCourseWidth.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxCourseWidth.Location = new global::System.Drawing.Point(127, 210);
			this.comboBoxCourseWidth.Name = "comboBoxCourseWidth";
			this.comboBoxCourseWidth.Size = new global::System.Drawing.Size(107, 30);
			this.comboBoxCourseWidth.TabIndex = 7;
			this.comboBoxCourseWidth.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxCourseWidth_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label2.Location = new global::System.Drawing.Point(16, 176);
			this.label2.Name = "label2";
			this.label2.Size = new global::System.Drawing.Size(100, 27);
			this.label2.Text = "Course";
			// 
			// label3
			// 
			this.label3.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label3.Location = new global::System.Drawing.Point(34, 10);
			this.label3.Name = "label3";
			this.label3.Size = new global::System.Drawing.Size(197, 25);
			this.label3.Text = "Auto download maps";
			// 
			// checkBoxAutoDownloadMaps
			// 
			this.checkBoxAutoDownloadMaps.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.checkBoxAutoDownloadMaps.Location = new global::System.Drawing.Point(9, 3);
			this.checkBoxAutoDownloadMaps.Name = "checkBoxAutoDownloadMaps";
			this.checkBoxAutoDownloadMaps.Size = new global::System.Drawing.Size(28, 37);
			this.checkBoxAutoDownloadMaps.TabIndex = 12;
			this.checkBoxAutoDownloadMaps.CheckStateChanged += new global::System.EventHandler(this.checkBoxAutoDownloadMaps_CheckStateChanged);
			// 
			// buttonActivityColor
			// 
			this.buttonActivityColor.Location = new global::System.Drawing.Point(128, 49);
			this.buttonActivityColor.Name = "buttonActivityColor";
			this.buttonActivityColor.Size = new global::System.Drawing.Size(107, 30);
			this.buttonActivityColor.TabIndex = 15;
			this.buttonActivityColor.Click += new global::System.EventHandler(this.buttonActivityColor_Click);
			// 
			// buttonCourseColor
			// 
			this.buttonCourseColor.Location = new global::System.Drawing.Point(127, 173);
			this.buttonCourseColor.Name = "buttonCourseColor";
			this.buttonCourseColor.Size = new global::System.Drawing.Size(107, 30);
			this.buttonCourseColor.TabIndex = 16;
			this.buttonCourseColor.Click += new global::System.EventHandler(this.buttonCourseColor_Click);
			// 
			// MapOptionsPanel
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.buttonCourseColor);
			this.Controls.Add(this.buttonActivityColor);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.checkBoxAutoDownloadMaps);
			this.Controls.Add(this.comboBoxCourseLine);
			this.Controls.Add(this.comboBoxCourseWidth);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxActivityLine);
			this.Controls.Add(this.comboBoxActivityWidth);
			this.Controls.Add(this.label1);
			this.Name = "MapOptionsPanel";
			this.Size = new global::System.Drawing.Size(240, 298);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
