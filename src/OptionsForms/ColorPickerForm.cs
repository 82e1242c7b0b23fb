/*
 * Lets the user pick a colour by name from ColorList's names shown in a list box. Selecting a row
 * tints the title bar with that colour. Setting ColorName selects the matching row, which also
 * fires the tint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.UtilForm;
using GpsCycleComputer.Utils;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// Picks one of the named colours; the bar shows a swatch of the one selected.
    /// </summary>
    public class ColorPickerForm : DialogFormBase
    {
        private readonly ListBox listBoxColors;

        public ColorPickerForm()
        {
            listBoxColors = new ListBox() { Dock = DockStyle.Fill, Font = TextFont };
            foreach (string name in ColorList.ColorNames)
            {
                listBoxColors.Items.Add(name);
            }
            listBoxColors.SelectedIndexChanged += new EventHandler(listBoxColors_SelectedIndexChanged);
            Contents.Controls.Add(listBoxColors);
            FinishLayout();
        }

        void listBoxColors_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no row selected, ColorName is empty, and Black is passed as the colour to use
            // instead.
            Title.BackColor = ColorList.SafeGetColor(ColorName, Color.Black);
        }

        public string ColorName
        {
            get { return listBoxColors.SelectedIndex < 0 ? string.Empty : listBoxColors.SelectedItem.ToString(); }
            // A name not in the list gives IndexOf -1, which clears the selection, and the getter
            // then returns an empty string.
            set { listBoxColors.SelectedIndex = listBoxColors.Items.IndexOf(value); }
        }
    }
}
