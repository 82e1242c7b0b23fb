/*
 * Combo-box entry pairing display text with a numeric value, plus helpers that select an entry by
 * value and read back the selected entry's value.
 */
using System.Windows.Forms;

namespace GpsCycleComputer.OptionsForms
{
    class SimpleComboBoxItem
    {
        string _text;
        double _value;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public SimpleComboBoxItem(double value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Linear search using exact double equality; with duplicate values the earliest match is
        /// chosen, and with no match the first item is. Every item must be a SimpleComboBoxItem and
        /// the combo must hold at least one item, or the cast or the index assignment throws.
        /// </summary>
        public static void SelectComboBoxByValue(ComboBox combo, double value)
        {
            for (int i = 0; i < combo.Items.Count; i++)
            {
                SimpleComboBoxItem item = (SimpleComboBoxItem)combo.Items[i];
                if (item.Value == value)
                {
                    combo.SelectedIndex = i;
                    return;
                }
            }
            // Backstop - first item
            combo.SelectedIndex = 0;
        }

        /// <summary>
        /// Requires a selection, since a SelectedIndex of -1 makes the indexer throw.
        /// </summary>
        public static double SelectedComboBoxValue(ComboBox combo)
        {
            SimpleComboBoxItem item = (SimpleComboBoxItem)combo.Items[combo.SelectedIndex];
            return item.Value;
        }

    }
}
