/*
 * Lets the user pick six named colors, a background, foreground and feature color for normal
 * display and the same three for weak GPS, and writes each pick straight into the shared
 * AllOptions.Instance.AppearanceOptions. The constructor builds the controls, swaps in localized
 * label text, then fills every combo from ColorList.ColorNames with the stored name preselected.
 * Each combo's change handler stores the chosen name, runs SelfTest on the options, and asks the
 * owning MainOptionsForm to ResetColors. Because the handlers are wired before the combos are
 * filled, they also run during construction, while OptionsParent is still null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.OptionsForms
{
	/// <summary>
	/// Exposes itself through IOptionPanel: Control returns the panel itself, OptionsParent holds
	/// the form to notify, and ApplyColors recolors the panel.
	/// </summary>
	public class AppearanceOptionPanel : UserControl, IOptionPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.Label label3;
		private global::System.Windows.Forms.ComboBox comboBoxFore;
		private global::System.Windows.Forms.Label label2;
		private global::System.Windows.Forms.ComboBox comboBoxBack;
		private global::System.Windows.Forms.Label label1;
		private global::System.Windows.Forms.ComboBox comboBoxWeakBack;
		private global::System.Windows.Forms.Label label4;
		private global::System.Windows.Forms.Label label5;
		private global::System.Windows.Forms.Label label6;
		private global::System.Windows.Forms.ComboBox comboBoxWeakFore;
		private global::System.Windows.Forms.ComboBox comboBoxFeature;
		private global::System.Windows.Forms.Label label7;
		private global::System.Windows.Forms.ComboBox comboBoxWeakFeature;
		private global::System.Windows.Forms.Label label8;

		/// <summary>
		/// Null until assigned through OptionsParent, which cannot happen before the constructor
		/// returns.
		/// </summary>
		private MainOptionsForm myParent;

		public AppearanceOptionPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These replace the designer's English texts, so they must follow InitializeComponent;
			// label3 and label5 head the normal and GPS-weak groups, and label7 and label8 both
			// read Feature.
			this.label8.Text = LocalText.Get("Feature");
			this.label7.Text = LocalText.Get("Feature");
			this.label6.Text = LocalText.Get("Foreground");
			this.label5.Text = LocalText.Get("GPSWeakColors");
			this.label4.Text = LocalText.Get("Background");
			this.label1.Text = LocalText.Get("Background");
			this.label2.Text = LocalText.Get("Foreground");
			this.label3.Text = LocalText.Get("NormalColors");
			// Runs last because selecting items raises the SelectedIndexChanged handlers that
			// InitializeComponent has already wired.
			InitializeValues();
		}

		private void InitializeValues()
		{
			AppearanceOptions oo = AllOptions.Instance.AppearanceOptions;
			// Every combo gets the full color list; the stored name only decides which entry
			// starts selected.
			FillColorCombo(comboBoxBack, oo.BackColorName);
			FillColorCombo(comboBoxFore, oo.ForeColorName);
			FillColorCombo(comboBoxFeature, oo.FeatureColorName);

			FillColorCombo(comboBoxWeakBack, oo.GPSWeakBackColorName);
			FillColorCombo(comboBoxWeakFore, oo.GPSWeakForeColorName);
			FillColorCombo(comboBoxWeakFeature, oo.GPSWeakFeatureColorName);
		}

		/// <summary>
		/// Clears first, so calling this again does not duplicate entries. The item equal to
		/// colorName is selected, and if it matches no name the combo stays at index -1.
		/// </summary>
		private void FillColorCombo(ComboBox combo, string colorName)
		{
			combo.Items.Clear();
			foreach (string clr in ColorList.ColorNames)
			{
				combo.Items.Add(clr);
				// Plain case-sensitive string equality; if a name occurs more than once in the
				// list, the last occurrence stays selected, and each selection raises the combo's
				// SelectedIndexChanged.
				if (clr == colorName)
				{
					combo.SelectedIndex = combo.Items.Count - 1;
				}
			}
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

		/// <summary>
		/// Hands the whole panel to PanelUtils.ColorAll with the given foreground and background
		/// colors.
		/// </summary>
		public void ApplyColors(System.Drawing.Color foColor, System.Drawing.Color bkColor)
		{
			PanelUtils.ColorAll(this, foColor, bkColor);
		}

		#endregion IOptionPanel Members

		private void comboBoxBack_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index -1 means no item is selected, as right after Items.Clear, so there is no name
			// to store.
			if (comboBoxBack.SelectedIndex < 0)
			{
				return;
			}

			// The item text is the color name itself, because FillColorCombo adds the plain
			// strings from ColorList.ColorNames.
			AllOptions.Instance.AppearanceOptions.BackColorName = comboBoxBack.Items[comboBoxBack.SelectedIndex].ToString();
			// SelfTest runs after the write and before ResetColors, so the parent repaints from
			// options that have just been tested.
			AllOptions.Instance.AppearanceOptions.SelfTest();
			// Skipped during construction, when the handlers fire but no parent has been set yet.
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
			}
		}

		/// <summary>
		/// Same pattern as the background handler, applied to the normal foreground name.
		/// </summary>
		private void comboBoxFore_SelectedIndexChanged_1(object sender, EventArgs e)
		{
			if (comboBoxFore.SelectedIndex < 0)
			{
				return;
			}

			AllOptions.Instance.AppearanceOptions.ForeColorName = comboBoxFore.Items[comboBoxFore.SelectedIndex].ToString();
			AllOptions.Instance.AppearanceOptions.SelfTest();
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
			}
		}

		/// <summary>
		/// Same pattern, applied to the GPS-weak foreground name.
		/// </summary>
		private void comboBoxWeakFore_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxWeakFore.SelectedIndex < 0)
			{
				return;
			}

			AllOptions.Instance.AppearanceOptions.GPSWeakForeColorName = comboBoxWeakFore.Items[comboBoxWeakFore.SelectedIndex].ToString();
			AllOptions.Instance.AppearanceOptions.SelfTest();
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
			}
		}

		/// <summary>
		/// Same pattern, applied to the GPS-weak background name.
		/// </summary>
		private void comboBoxWeakBack_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxWeakBack.SelectedIndex < 0)
			{
				return;
			}

			AllOptions.Instance.AppearanceOptions.GPSWeakBackColorName = comboBoxWeakBack.Items[comboBoxWeakBack.SelectedIndex].ToString();
			AllOptions.Instance.AppearanceOptions.SelfTest();
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
			}
		}

		/// <summary>
		/// Same pattern, applied to the normal feature name.
		/// </summary>
		private void comboBoxFeature_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxFeature.SelectedIndex < 0)
			{
				return;
			}

			AllOptions.Instance.AppearanceOptions.FeatureColorName = comboBoxFeature.Items[comboBoxFeature.SelectedIndex].ToString();
			AllOptions.Instance.AppearanceOptions.SelfTest();
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
			}
		}

		/// <summary>
		/// Same pattern, applied to the GPS-weak feature name.
		/// </summary>
		private void comboBoxWeakFeature_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxWeakFeature.SelectedIndex < 0)
			{
				return;
			}

			AllOptions.Instance.AppearanceOptions.GPSWeakFeatureColorName = comboBoxWeakFeature.Items[comboBoxWeakFeature.SelectedIndex].ToString();
			AllOptions.Instance.AppearanceOptions.SelfTest();
			if (OptionsParent != null)
			{
				OptionsParent.ResetColors();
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
		/// Creates and places the fourteen controls between SuspendLayout and ResumeLayout and
		/// wires the six SelectedIndexChanged handlers; the label texts set here are replaced by
		/// the constructor.
		/// </summary>
		void InitializeComponent()
		{
			this.label3 = new global::System.Windows.Forms.Label();
			this.comboBoxFore = new global::System.Windows.Forms.ComboBox();
			this.label2 = new global::System.Windows.Forms.Label();
			this.comboBoxBack = new global::System.Windows.Forms.ComboBox();
			this.label1 = new global::System.Windows.Forms.Label();
			this.comboBoxWeakBack = new global::System.Windows.Forms.ComboBox();
			this.label4 = new global::System.Windows.Forms.Label();
			this.label5 = new global::System.Windows.Forms.Label();
			this.label6 = new global::System.Windows.Forms.Label();
			this.comboBoxWeakFore = new global::System.Windows.Forms.ComboBox();
			this.comboBoxFeature = new global::System.Windows.Forms.ComboBox();
			this.label7 = new global::System.Windows.Forms.Label();
			this.comboBoxWeakFeature = new global::System.Windows.Forms.ComboBox();
			this.label8 = new global::System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label3.Location = new global::System.Drawing.Point(11, 3);
			this.label3.Name = "label3";
			this.label3.Size = new global::System.Drawing.Size(197, 25);
			this.label3.Text = "Normal Colors:";
			// 
			// comboBoxFore
			// 
			this.comboBoxFore.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxFore.Location = new global::System.Drawing.Point(122, 66);
			this.comboBoxFore.Name = "comboBoxFore";
			this.comboBoxFore.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxFore.TabIndex = 11;
			this.comboBoxFore.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxFore_SelectedIndexChanged_1);
			// 
			// label2
			// 
			this.label2.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label2.Location = new global::System.Drawing.Point(11, 68);
			this.label2.Name = "label2";
			this.label2.Size = new global::System.Drawing.Size(124, 27);
			this.label2.Text = "Foreground";
			// 
			// comboBoxBack
			// 
			this.comboBoxBack.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxBack.Location = new global::System.Drawing.Point(122, 32);
			this.comboBoxBack.Name = "comboBoxBack";
			this.comboBoxBack.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxBack.TabIndex = 10;
			this.comboBoxBack.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxBack_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label1.Location = new global::System.Drawing.Point(11, 34);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(117, 27);
			this.label1.Text = "Background";
			// 
			// comboBoxWeakBack
			// 
			this.comboBoxWeakBack.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxWeakBack.Location = new global::System.Drawing.Point(122, 168);
			this.comboBoxWeakBack.Name = "comboBoxWeakBack";
			this.comboBoxWeakBack.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxWeakBack.TabIndex = 15;
			this.comboBoxWeakBack.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxWeakBack_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label4.Location = new global::System.Drawing.Point(11, 170);
			this.label4.Name = "label4";
			this.label4.Size = new global::System.Drawing.Size(124, 27);
			this.label4.Text = "Background";
			// 
			// label5
			// 
			this.label5.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label5.Location = new global::System.Drawing.Point(11, 137);
			this.label5.Name = "label5";
			this.label5.Size = new global::System.Drawing.Size(197, 25);
			this.label5.Text = "GPS Weak Colors:";
			// 
			// label6
			// 
			this.label6.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label6.Location = new global::System.Drawing.Point(11, 204);
			this.label6.Name = "label6";
			this.label6.Size = new global::System.Drawing.Size(124, 27);
			this.label6.Text = "Foreground";
			// 
			// comboBoxWeakFore
			// 
			this.comboBoxWeakFore.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxWeakFore.Location = new global::System.Drawing.Point(122, 202);
			this.comboBoxWeakFore.Name = "comboBoxWeakFore";
			this.comboBoxWeakFore.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxWeakFore.TabIndex = 15;
			this.comboBoxWeakFore.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxWeakFore_SelectedIndexChanged);
			// 
			// comboBoxFeature
			// 
			this.comboBoxFeature.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxFeature.Location = new global::System.Drawing.Point(122, 100);
			this.comboBoxFeature.Name = "comboBoxFeature";
			this.comboBoxFeature.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxFeature.TabIndex = 23;
			this.comboBoxFeature.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxFeature_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label7.Location = new global::System.Drawing.Point(11, 102);
			this.label7.Name = "label7";
			this.label7.Size = new global::System.Drawing.Size(124, 27);
			this.label7.Text = "Feature";
			// 
			// comboBoxWeakFeature
			// 
			this.comboBoxWeakFeature.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.comboBoxWeakFeature.Location = new global::System.Drawing.Point(122, 236);
			this.comboBoxWeakFeature.Name = "comboBoxWeakFeature";
			this.comboBoxWeakFeature.Size = new global::System.Drawing.Size(109, 30);
			this.comboBoxWeakFeature.TabIndex = 26;
			this.comboBoxWeakFeature.SelectedIndexChanged += new global::System.EventHandler(this.comboBoxWeakFeature_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Font = new global::System.Drawing.Font("Tahoma", 14F, global::System.Drawing.FontStyle.Regular);
			this.label8.Location = new global::System.Drawing.Point(11, 238);
			this.label8.Name = "label8";
			this.label8.Size = new global::System.Drawing.Size(124, 27);
			this.label8.Text = "Feature";
			// 
			// AppearanceOptionPanel
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.comboBoxWeakFeature);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.comboBoxFeature);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.comboBoxWeakFore);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.comboBoxWeakBack);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboBoxFore);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxBack);
			this.Controls.Add(this.label1);
			this.Name = "AppearanceOptionPanel";
			this.Size = new global::System.Drawing.Size(240, 278);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
