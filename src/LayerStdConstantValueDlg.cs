using System;
using System.Data;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Edits the constant value of one layer standard component: a table of one row whose first
    /// column, Value, holds at most the component's length of layer-name characters.
    /// </summary>
    public partial class LayerStdConstantValueDlg : Form
    {
        private string component;
        private DataTable dt;

        /// <summary>
        /// Shows the first cell of the component's values table, if it has one.
        /// </summary>
        public LayerStdConstantValueDlg(string component, DataTable dataTable, int maxLength)
        {
            InitializeComponent();
            this.component = component;
            textValue.MaxLength = maxLength;
            textValue.KeyPress += new KeyPressEventHandler(ReviToDWG_App.validator.acceptLayerNameKeyPress);
            if (dataTable != null && dataTable.Rows.Count > 0 && dataTable.Columns.Count > 0)
            {
                textValue.Text = dataTable.Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// An empty value is refused; otherwise the table is made of the one value.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            if (textValue.Text.Length == 0)
            {
                Utils.MsgForm("NO_VALUE_OPTION");
                return;
            }
            dt = new DataTable();
            dt.Columns.Add(LayerStdListValuesDlg.cols.Value.ToString(), typeof(string));
            dt.Rows.Add(textValue.Text);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The values table, made by Save (null before).
        /// </summary>
        public DataTable getDataTable()
        {
            return dt;
        }

        /// <summary>
        /// The name of the component whose value is edited.
        /// </summary>
        public string getComponent()
        {
            return component;
        }
    }
}
