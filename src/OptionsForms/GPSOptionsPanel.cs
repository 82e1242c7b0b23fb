/*
 * Options panel that edits the shared GPS settings in AllOptions.Instance.GPSOptions directly: the
 * constructor fills the combo boxes and shows the current values, and each control's change
 * handler writes straight back to those settings. Choosing Auto as the device selects the GPS API
 * collection method and disables the baud rate box, while choosing a COM port selects the other
 * method and stores that port. The panel hands itself to its host and is coloured through the
 * IOptionPanel members.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;

namespace GpsCycleComputer.OptionsForms
{
	/// <summary>
	/// Summary description for GPSOptionsPanel.
	/// </summary>
	public class GPSOptionsPanel : UserControl, IOptionPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxComPort;
		private System.Windows.Forms.ComboBox comboBoxBaud;
		private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxPower;
        private Label label3;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxComPort = new System.Windows.Forms.ComboBox();
            this.comboBoxBaud = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxPower = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(15, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 27);
            this.label1.Text = "Device";
            // 
            // comboBoxComPort
            // 
            this.comboBoxComPort.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.comboBoxComPort.Location = new System.Drawing.Point(126, 21);
            this.comboBoxComPort.Name = "comboBoxComPort";
            this.comboBoxComPort.Size = new System.Drawing.Size(109, 30);
            this.comboBoxComPort.TabIndex = 1;
            this.comboBoxComPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxComPort_SelectedIndexChanged);
            // 
            // comboBoxBaud
            // 
            this.comboBoxBaud.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.comboBoxBaud.Location = new System.Drawing.Point(126, 63);
            this.comboBoxBaud.Name = "comboBoxBaud";
            this.comboBoxBaud.Size = new System.Drawing.Size(110, 30);
            this.comboBoxBaud.TabIndex = 3;
            this.comboBoxBaud.SelectedIndexChanged += new System.EventHandler(this.comboBoxBaud_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(15, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 35);
            this.label2.Text = "Baud Rate";
            // 
            // checkBoxPower
            // 
            this.checkBoxPower.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.checkBoxPower.Location = new System.Drawing.Point(16, 112);
            this.checkBoxPower.Name = "checkBoxPower";
            this.checkBoxPower.Size = new System.Drawing.Size(29, 37);
            this.checkBoxPower.TabIndex = 5;
            this.checkBoxPower.CheckStateChanged += new System.EventHandler(this.checkBoxPower_CheckStateChanged);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(41, 111);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(197, 49);
            this.label3.Text = "Stop GPS if battery <20%";
            // 
            // GPSOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.checkBoxPower);
            this.Controls.Add(this.comboBoxBaud);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxComPort);
            this.Controls.Add(this.label1);
            this.Name = "GPSOptionsPanel";
            this.Size = new System.Drawing.Size(240, 177);
            this.ResumeLayout(false);

		}
		#endregion

		public GPSOptionsPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Replaces the designer's English captions with localized text.
			label1.Text = LocalText.Get("Device");
			label2.Text = LocalText.Get("BaudRate");
            label3.Text = LocalText.Get("StopGPSIfBattery");

			InitializeValues();
		}

		private void InitializeValues()
		{
			comboBoxBaud.DisplayMember = "Text";
			comboBoxBaud.ValueMember = "Value";

			comboBoxComPort.DisplayMember = "Text";
			comboBoxComPort.ValueMember = "Value";

			// Value 0 stands for Auto; ports 1 to 14 follow with labels such as "COM3:".
			comboBoxComPort.Items.Add(new SimpleComboBoxItem(0, "Auto"));
			for (int i = 1; i <= 14; i++)
			{
				comboBoxComPort.Items.Add(new SimpleComboBoxItem(i, "COM" + i + ":"));
			}

			comboBoxBaud.Items.Add(new SimpleComboBoxItem(4800, "4800"));
			comboBoxBaud.Items.Add(new SimpleComboBoxItem(9600, "9600"));
			comboBoxBaud.Items.Add(new SimpleComboBoxItem(19200, "19200"));
			comboBoxBaud.Items.Add(new SimpleComboBoxItem(38400, "38400"));
			comboBoxBaud.Items.Add(new SimpleComboBoxItem(57600, "57600"));
			comboBoxBaud.Items.Add(new SimpleComboBoxItem(115200, "115200"));

			GPSOptions o = AllOptions.Instance.GPSOptions;

            // The box is ticked for any positive threshold, not only for 20.
            checkBoxPower.Checked = o.StopGPSIfLessThanPercent > 0;

			// Under the GPS API the stored COM port is not shown; Auto is selected and the baud
			// box is disabled instead.
			if (o.CollectionMethod == GPSOptions.GPSCollectionMethod.GPSAPI)
			{
				SimpleComboBoxItem.SelectComboBoxByValue(comboBoxComPort, 0);
				this.comboBoxBaud.Enabled = false;
			}
			else
			{
				SimpleComboBoxItem.SelectComboBoxByValue(comboBoxComPort, (int) o.ComPortToUse);
				this.comboBoxBaud.Enabled = true;
			}
			// Baud is selected even while its box is disabled, so the stored rate is already
			// showing if the user later picks a COM port.
			SimpleComboBoxItem.SelectComboBoxByValue(comboBoxBaud, (int) o.BaudRateToUse);
		}

		private void comboBoxComPort_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectValue = (int) SimpleComboBoxItem.SelectedComboBoxValue(comboBoxComPort);
			// Zero (Auto) or below selects the GPS API and leaves the previously stored COM port
			// unchanged.
			if (selectValue <= 0)
			{
				AllOptions.Instance.GPSOptions.CollectionMethod = GPSOptions.GPSCollectionMethod.GPSAPI;
				this.comboBoxBaud.Enabled = false;
			}
			else
			{
				AllOptions.Instance.GPSOptions.CollectionMethod = GPSOptions.GPSCollectionMethod.GCCAPI;
				AllOptions.Instance.GPSOptions.ComPortToUse = (GPSOptions.ComPort) selectValue;
				this.comboBoxBaud.Enabled = true;
			}
		}

		private void comboBoxBaud_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectValue = (int) SimpleComboBoxItem.SelectedComboBoxValue(comboBoxBaud);
			// The item's integer value, e.g. 9600, is cast directly to the BaudRate enum.
			AllOptions.Instance.GPSOptions.BaudRateToUse = (GPSOptions.BaudRate) selectValue;
		}

        private void checkBoxPower_CheckStateChanged(object sender, EventArgs e)
        {
            // Only a 20 percent threshold can be set here; unticking stores 0.
            if (checkBoxPower.Checked)
                AllOptions.Instance.GPSOptions.StopGPSIfLessThanPercent = 20;
            else
                AllOptions.Instance.GPSOptions.StopGPSIfLessThanPercent = 0;
        }

		#region IOptionPanel Members

		/// <summary>
		/// The panel is its own hosted control.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public MainOptionsForm OptionsParent
		{
			get
			{
				return this.optionsParent;
			}
			set
			{
				this.optionsParent = value;
			}
		}

		public void ApplyColors(Color foColor, Color bkColor)
		{
			PanelUtils.ColorAll(this, foColor, bkColor);
		}

		#endregion

		private MainOptionsForm optionsParent;
	}
}
