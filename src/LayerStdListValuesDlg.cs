using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Edits the fixed list of values of one layer standard component: each row a value of at most
    /// the component's length and its description.
    /// </summary>
    public partial class LayerStdListValuesDlg : Form
    {
        /// <summary>
        /// Columns of the values table; the names are its DataTable column names.
        /// </summary>
        public enum cols { Value, Desc }
        private string component;
        private DataTable dt;
        private int maxLength;

        /// <summary>
        /// Takes the component's values table; the rows of a table with a Value column (also a
        /// former Constant's) are shown, any other table starts an empty list.
        /// </summary>
        public LayerStdListValuesDlg(string component, DataTable dataTable, int maxLength)
        {
            InitializeComponent();
            this.component = component;
            this.maxLength = maxLength;
            dt = new DataTable();
            foreach (cols col in Enum.GetValues(typeof(cols)).Cast<cols>())
            {
                dt.Columns.Add(Enum.GetName(typeof(cols), col), typeof(string));
            }
            if (dataTable != null && dataTable.Columns.Contains(cols.Value.ToString()))
            {
                bool hasDesc = dataTable.Columns.Contains(cols.Desc.ToString());
                foreach (DataRow dr in dataTable.Rows)
                {
                    dt.Rows.Add(dr[cols.Value.ToString()].ToString(), hasDesc ? dr[cols.Desc.ToString()].ToString() : "");
                }
            }
        }

        private void LayerStdListValuesDlg_Load(object sender, EventArgs e)
        {
            foreach (cols col in Enum.GetValues(typeof(cols)).Cast<cols>())
            {
                int index = dataGridView.Columns.Add(new DataGridViewTextBoxColumn());
                string resource = "L_STD_LIST_COL_" + Enum.GetName(typeof(cols), col);
                dataGridView.Columns[index].HeaderText = ReviToDWG_App.rm.GetString(resource, ReviToDWG_App.curCulture);
                dataGridView.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            foreach (DataRow dr in dt.Rows)
            {
                dataGridView.Rows.Add(dr[0].ToString(), dr[1].ToString());
            }
        }

        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox tbox = e.Control as TextBox;
            if (tbox != null)
            {
                tbox.MaxLength = dataGridView.CurrentCell.ColumnIndex == (int)cols.Value ? maxLength : 32000;
            }
        }

        /// <summary>
        /// KeyPreview is on, so keys typed into a Value cell are filtered to layer-name characters.
        /// </summary>
        private void LayerStdListValuesDlg_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (dataGridView.CurrentCell != null && dataGridView.CurrentCell.ColumnIndex == (int)cols.Value)
            {
                ReviToDWG_App.validator.acceptLayerNameKeyPress(sender, e);
            }
        }

        /// <summary>
        /// Rows without a value are dropped; the others replace the table's rows.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            dataGridView.EndEdit();
            dt.Rows.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                object value = row.Cells[(int)cols.Value].Value;
                if (row.IsNewRow || value == null || value.ToString().Length == 0)
                {
                    continue;
                }
                object desc = row.Cells[(int)cols.Desc].Value;
                dt.Rows.Add(value.ToString(), desc == null ? "" : desc.ToString());
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The values table, filled by Save.
        /// </summary>
        public DataTable getDataTable()
        {
            return dt;
        }

        /// <summary>
        /// The name of the component whose values are edited.
        /// </summary>
        public string getComponent()
        {
            return component;
        }
    }
}
