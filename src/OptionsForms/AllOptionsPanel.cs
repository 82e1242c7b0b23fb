/*
 * A user control that lists the option pages from Appearance through Reset in a black list box
 * that fills the panel. Each entry's label is localized text looked up as "Settings_" plus the
 * page's enum name. Picking an entry asks the owning MainOptionsForm, reached through
 * OptionsParent, to show that page. OptionsParent must therefore be set before the user can select
 * anything.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Language;

namespace GpsCycleComputer.OptionsForms
{
    public class AllOptionsPanel : UserControl, IOptionPanel
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBoxItems;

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
            this.listBoxItems = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBoxItems
            // 
            this.listBoxItems.BackColor = System.Drawing.Color.Black;
            this.listBoxItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxItems.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.listBoxItems.ForeColor = System.Drawing.Color.White;
            this.listBoxItems.Location = new System.Drawing.Point(0, 0);
            this.listBoxItems.Name = "listBoxItems";
            this.listBoxItems.Size = new System.Drawing.Size(240, 140);
            this.listBoxItems.TabIndex = 0;
            this.listBoxItems.SelectedIndexChanged += new System.EventHandler(this.listBoxItems_SelectedIndexChanged);
            // 
            // AllOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.listBoxItems);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "AllOptionsPanel";
            this.Size = new System.Drawing.Size(240, 143);
            this.ResumeLayout(false);
        }

        public AllOptionsPanel()
        {
            InitializeComponent();
            FillOptions();
        }

        /// <summary>
        /// Pairs the localized label the list box shows (DisplayMember "Text") with the OptionPage
        /// it opens.
        /// </summary>
        private class OptionsDisplay
        {
            private string txt;
            public string Text { get { return txt; } set { txt = value; } }
            private OptionPage val;
            public OptionPage Value { get { return val; } set { val = value; } }
        }

        private void FillOptions()
        {
            listBoxItems.Items.Clear();
            listBoxItems.DisplayMember = "Text";
            listBoxItems.ValueMember = "Value";
            // Steps through the enum numerically, so each value from Appearance to Reset inclusive
            // gets one entry, in numeric order.
            for(OptionPage op = OptionPage.Appearance; op <= OptionPage.Reset; op++)
            {
                AddOption(op);
            }
        }

        private void AddOption(OptionPage toAdd)
        {
            // For example, OptionPage.Reset is labelled with the text found under the key
            // "Settings_Reset".
            listBoxItems.Items.Add(
                new OptionsDisplay() { 
                    Text = LocalText.Get("Settings_" + toAdd.ToString()),
                    Value = toAdd
                });
        }

        private void listBoxItems_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Every item added by AddOption is an OptionsDisplay, so the cast holds for any
            // selected entry.
            OptionsParent.ShowOption(((OptionsDisplay)listBoxItems.SelectedItem).Value);
        }

	    #region IOptionPanel Members
	    private MainOptionsForm frm = null;
	    public MainOptionsForm OptionsParent { get { return frm; } set { frm = value; } }
	    /// <summary>
	    /// The host places the panel itself, as returned here.
	    /// </summary>
	    public System.Windows.Forms.Control Control { get { return this; } }
	    #endregion

        public void ApplyColors(Color foColor, Color bkColor)
        {
            GpsCycleComputer.OptionsForms.PanelUtils.ColorAll(this, foColor, bkColor);
        }

    }
}
