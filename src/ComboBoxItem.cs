/*
 * Wraps a value and an optional description for a WinForms ComboBox, whose displayed text comes
 * from ToString, and lets a caller select an item by its value.
 */
using System.Windows.Forms;

namespace RevitToDWG
{
    class ComboBoxItem
    {
        public string val;
        public string desc;

        public ComboBoxItem(string val, string desc)
        {
            this.val = val;
            this.desc = desc;
        }
        public override string ToString()
        {
            // ("A","Walls") shows "A|Walls"; a null or empty description shows just "A".
            return val +  (( desc == null || desc.Length <= 0)?"":"|"+ desc );
        }

        public string getVal()
        {
            return val;
        }

        public string getDesc()
        {
            return desc;
        }

        public static void select(ComboBox comboBox, string val)
        {
            if (comboBox == null || val == null)
                return;
            if (comboBox.Items == null)
                return;

            foreach (object item in comboBox.Items)
            {
                if (item is ComboBoxItem)
                {
                    ComboBoxItem comboBoxItem = (ComboBoxItem)item;
                    // Matching is exact and case-sensitive on val only; the first match wins,
                    // items of other types are skipped, and with no match the selection is left
                    // unchanged.
                    if (comboBoxItem.val.Equals(val))
                    {
                        comboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

    }
}
