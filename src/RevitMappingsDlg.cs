/*
 * Lets the user assign the Revit items of one context to the values of one layer-standard
 * component and saves the result back to the layer standard. The left grid lists items with a
 * checkbox and the right, read-only grid lists the component's values. Two dictionaries hold the
 * working state: item text to assigned value, and the number of items per value. Row colours and
 * checkboxes are derived from them after every change. Selecting a value shows which items it
 * holds, selecting an item jumps to its value, and ticking an item assigns it to the selected
 * value. Only Save writes the dictionary back into the mapping table and hands that to the layer
 * standard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Resources;

using Autodesk.Revit.DB;
using RevitToDWG;

namespace RevitToDWG
{
    public partial class RevitMappingsDlg : System.Windows.Forms.Form
    {

        /// <summary>
        /// Supplies the item list for the context in fillInRevitElements.
        /// </summary>
        private RevitMappings mappings;
        /// <summary>
        /// Shown in the header label and used as the key for reading and writing the mapping table.
        /// </summary>
        private string component;
        // table with values to be assigned
        private DataTable componentValuesTable;
        // table of mappings for the component
        private DataTable mappingTable;
        /// <summary>
        /// Chooses which set of Revit items fills the left grid.
        /// </summary>
        private LayerStandard.context context;
        private LayerStandard layerStandard;

        /// <summary>
        /// One value per item. The key is the item's display text from column 1 of the left grid,
        /// not the key kept in the cell's Tag.
        /// </summary>
        private Dictionary<string, string> mappingsDict;
        /// <summary>
        /// A value whose count is above zero is drawn grey in the value grid. Counts can fall to
        /// zero and stay in the dictionary.
        /// </summary>
        private Dictionary<string, int> layerStdMappingCountDict;

        /// <summary>
        /// The dialog edits the mappings of one component of the given layer standard (the one
        /// open in the editor); componentValuesTable holds the values that items can be assigned to.
        /// </summary>
        public RevitMappingsDlg(string component, DataTable componentValuesTable, LayerStandard.context context, LayerStandard layerStandard)
        {
            // Must run first: every line below uses controls that it creates.
            InitializeComponent();

            this.layerStandard = layerStandard;

            this.component = component;
            this.componentValuesTable = componentValuesTable; 
            this.context = context;

            labelComponentText.Text = this.component;
            // Label key comes from the enum name, e.g. context Material gives
            // "L_CONTEXT_OPT_Material".
            string s = "L_CONTEXT_OPT_" + Enum.GetName(typeof(LayerStandard.context), this.context);
            labelContextText.Text = ReviToDWG_App.rm.GetString(s, ReviToDWG_App.curCulture);


            // build dictionary of mappings with Revit element's internal name as key and layerstandard's value as value
            mappingsDict = new Dictionary<string, string>();
            // count the number of revit elements mapped to a single layerstandard value 
            layerStdMappingCountDict = new Dictionary<string, int>();
            // an object with the values of a specific context in Revit
            mappings = new RevitMappings();

            // add the columns in Revit datagrid...
            int index = dgvRevitElements.Columns.Add(new DataGridViewCheckBoxColumn());
            // Column 0 is the editable checkbox and column 1 the read-only item text. All handlers
            // address cells by these two indexes.
            dgvRevitElements.Columns[index].HeaderText = ReviToDWG_App.rm.GetString("MAPPING_DLG_ASSIGNED", ReviToDWG_App.curCulture);
            dgvRevitElements.Columns[index].ReadOnly = false;

            index = dgvRevitElements.Columns.Add(new DataGridViewTextBoxColumn());
            dgvRevitElements.Columns[index].HeaderText = ReviToDWG_App.rm.GetString("MAPPING_DLG_REVIT_ELEMENT", ReviToDWG_App.curCulture);
            dgvRevitElements.Columns[index].ReadOnly = true;

            dgvRevitElements.CellContentClick += dgvRevitElements_CellContentClick;
            dgvRevitElements.SelectionChanged += dgvRevitElements_SelectionChanged;
        
            fillInRevitElements();

            // ... and in layerstandard datagrid
            dgvLayerStd.Columns.Add(new DataGridViewTextBoxColumn());
            // Value grid: column 0 holds the value and column 1 its description, as
            // fillInLayerStandardElements writes them. Each header below goes on the column whose
            // index is that cols member's numeric value.
            dgvLayerStd.Columns.Add(new DataGridViewTextBoxColumn());

            IEnumerable<LayerStdListValuesDlg.cols> cols = Enum.GetValues(typeof(LayerStdListValuesDlg.cols)).Cast<LayerStdListValuesDlg.cols>();
            foreach (LayerStdListValuesDlg.cols col in cols)
            {
                s = "L_STD_LIST_COL_" + Enum.GetName(typeof(LayerStdListValuesDlg.cols), col);
                dgvLayerStd.Columns[(int)col].HeaderText = ReviToDWG_App.rm.GetString(s, ReviToDWG_App.curCulture);
            }
            fillInLayerStandardElements();

            // Attached only after the value rows exist, so filling the grid does not run the
            // handler.
            dgvLayerStd.SelectionChanged += dgvLayerStd_SelectionChanged;

            // Runs last because it colours value rows that must already be in the grid.
            prepareMappingsDictionary();
        }


        /// <summary>
        /// Loads the saved mappings into the two dictionaries. For each item, the first row wins
        /// and later rows for the same item are ignored. Each value row is then coloured. Rows
        /// (A,X), (B,X), (A,Y) give {A:X, B:X} and count {X:2}, so X is grey and Y white.
        /// </summary>
        private void prepareMappingsDictionary()
        {
            string layerStd = null;
            // fill in dictionary with pre-existing mappings, if any.
            mappingTable = layerStandard.getMappingTable(this.component);
            if (mappingTable != null)
            {
                // The mapping table's column names are the enum member names.
                string layerStdColumn = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
                string revitColumn = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);
                string revit  = null;               
                string existing = null;
                foreach (DataRow dr in mappingTable.Rows)
                {
                    layerStd = dr[layerStdColumn].ToString();
                    revit = dr[revitColumn].ToString();
                    // Skips an item already taken from an earlier row.
                    if (!(mappingsDict.TryGetValue(revit, out existing) && existing != null))
                    {
                        mappingsDict.Add(revit, layerStd);

                        // add the new mapping to the count dictionary
                        if(mappingsDict.TryGetValue(revit, out existing) && existing != null && existing.Equals(layerStd))
                        {
                            int count = 0;
                            // Removing and re-adding stores count + 1 for the value.
                            if (layerStdMappingCountDict.TryGetValue(layerStd, out count))
                            {
                                count++;
                                layerStdMappingCountDict.Remove(layerStd);
                                layerStdMappingCountDict.Add(layerStd, count);
                            }
                            else
                            {
                                layerStdMappingCountDict.Add(layerStd, 1);
                            }
                        }
                    }
                }
            }

            // Cell 0 holds the value string set in fillInLayerStandardElements.
            foreach (DataGridViewRow dgvRow in dgvLayerStd.Rows)
            {
                layerStd = dgvRow.Cells[0].Value.ToString();
                setColorForLayerStdRow(dgvRow, layerStd);
            }
        }

        /// <summary>
        /// When an item is selected, moves the value grid's selection to the value the item is
        /// mapped to. An unmapped item leaves the value selection as it was.
        /// </summary>
        private void dgvRevitElements_SelectionChanged(object sender, EventArgs e)
        {
            // A cleared selection (dgvLayerStd_SelectionChanged clears it) selects no value, so the
            // value just clicked stays selected. CurrentRow is assumed to exist otherwise; while
            // fillInRevitElements adds a row its text is not set yet and reads as empty.
            if (dgvRevitElements.SelectedCells.Count == 0) return;
            string revit = Convert.ToString(dgvRevitElements.CurrentRow.Cells[1].Value);
            string layerStd;
            if (mappingsDict.TryGetValue(revit, out layerStd) && layerStd != null)
            {
                foreach (DataGridViewRow dgvRow in dgvLayerStd.Rows)
                {
                    if (dgvRow == null || dgvRow.Cells[0] == null || dgvRow.Cells[0].Value == null || dgvRow.Cells[1] == null || dgvRow.Cells[1].Value == null )
                        continue;

                    if (dgvRow.Cells[0].Value.ToString().Equals(layerStd))
                    {
                        dgvLayerStd.ClearSelection();
                        // Changing the current cell changes the value grid's selection, which
                        // raises dgvLayerStd_SelectionChanged and recolours every item row for
                        // this value.
                        dgvLayerStd.CurrentCell = dgvRow.Cells[0];
                        dgvRow.Selected = true;
                        break;
                    }
                }
            }
            dgvLayerStd.Refresh();
        }

        /// <summary>
        /// When a value is selected, re-enables the item grid, drops its selection and redraws
        /// every item row for that value.
        /// </summary>
        private void dgvLayerStd_SelectionChanged(object sender, EventArgs e)
        {
            // Mono raises this while the form is created, before a current row exists.
            if (dgvLayerStd.CurrentRow == null) return;
            dgvRevitElements.Enabled = true;
            dgvRevitElements.ClearSelection();
            string layerStd = dgvLayerStd.CurrentRow.Cells[0].Value.ToString();

            foreach (DataGridViewRow dgvRow in dgvRevitElements.Rows)
            {
                if (dgvRow == null || dgvRow.Cells[0] == null || dgvRow.Cells[0].Value == null || dgvRow.Cells[1] == null || dgvRow.Cells[1].Value == null)
                    continue;

                setColorsForRevitRow(dgvRow, layerStd);
            }
        }

        /// <summary>
        /// The checkbox shows membership in the given value only. Orange and ticked means mapped to
        /// it, grey and unticked means mapped to another value, and white and unticked means
        /// unmapped.
        /// </summary>
        private void setColorsForRevitRow(DataGridViewRow dgvRow, string layerStd)
        {
            string revit = dgvRow.Cells[1].Value.ToString();
            string ls;
            if (mappingsDict.TryGetValue(revit, out ls) && ls != null)
            {
                if (ls.Equals(layerStd))
                {
                    dgvRow.Cells[0].Value = true;
                    dgvRow.Cells[0].Style.BackColor = System.Drawing.Color.Orange;
                    dgvRow.Cells[1].Style.BackColor = System.Drawing.Color.Orange;
                }
                else
                {
                    dgvRow.Cells[0].Value = false;
                    dgvRow.Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                    dgvRow.Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                }
            }
            else
            {
                dgvRow.Cells[0].Value = false;
                dgvRow.Cells[0].Style.BackColor = System.Drawing.Color.White;
                dgvRow.Cells[1].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Only a click in the checkbox column changes mappings. The mapping goes to the value
        /// selected in the right grid, which must have a current row.
        /// </summary>
        private void dgvRevitElements_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

            DataGridViewRow dgvRow = dgvRevitElements.CurrentRow;

            if (dgvRow == null)
                return;

            int col = dgvRevitElements.CurrentCell.ColumnIndex;
            string layerStd = dgvLayerStd.CurrentRow.Cells[0].Value.ToString();

            switch (col)
            {
                case 0: // value in column 0,  save or delete mapping
                    // EditedFormattedValue is the state after this click, before the cell commits
                    // it, so isChecked is the new state.
                    bool isChecked = Boolean.Parse(dgvRevitElements.CurrentCell.EditedFormattedValue.ToString());
                    string revit = dgvRow.Cells[1].Value.ToString();
                    string value;
                    if (mappingsDict.TryGetValue(revit, out value) && value != null)
                    {
                        // A mapped row can only be ticked while its value is the selected one, so
                        // unticking it removes a mapping to layerStd. That is why layerStd's count
                        // is decremented.
                        if (!isChecked)
                        {
                            // existing mapping but now deleted
                            // then remove this mapping
                            mappingsDict.Remove(revit);
                            // and also remove from the count dictionary
                            int count = 0;
                            if (layerStdMappingCountDict.TryGetValue(layerStd, out count))
                            {
                                count--;
                                layerStdMappingCountDict.Remove(layerStd);
                                layerStdMappingCountDict.Add(layerStd, count);
                            }
                        }
                        else
                        {
                            // also remove existing layer standard value, its count and its row's colour...
                            mappingsDict.Remove(revit);
                            // This value's count entry exists because it was counted when the item
                            // was mapped to it.
                            layerStdMappingCountDict[value]--;
                            foreach (DataGridViewRow row in dgvLayerStd.Rows)
                                if (value.Equals(row.Cells[0].Value)) setColorForLayerStdRow(row, value);
                            // ...and add the current layer standard value and its count
                            mappingsDict.Add(revit, layerStd);
                            int count = 0;
                            // A missing entry leaves count at 0, so the first item gives 1.
                            layerStdMappingCountDict.TryGetValue(layerStd, out count);
                            layerStdMappingCountDict[layerStd] = count + 1;
                        }

                    }
                    else
                    {
                        // An unmapped row that ends up unticked needs no change.
                        if (isChecked)
                        {
                            // save
                            mappingsDict.Add(revit, layerStd);
                            // also add the new mapping to the count dictionary
                            int count = 0;
                            if (layerStdMappingCountDict.TryGetValue(layerStd, out count))
                            {
                                count++;
                                layerStdMappingCountDict.Remove(layerStd);
                                layerStdMappingCountDict.Add(layerStd, count);
                            }
                            else
                            {
                                layerStdMappingCountDict.Add(layerStd, 1);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Redraws the clicked row against the selected value, whatever branch ran.
            setColorsForRevitRow(dgvRow, layerStd);

            // The selected standard row is recoloured here; a value the item was moved from has
            // been recoloured above.
            setColorForLayerStdRow(dgvLayerStd.CurrentRow, layerStd);
        }

        /// <summary>
        /// Fills the value grid from the component table. This needs columns named after the Value
        /// and Desc members of cols. With a null table or either column missing, the grid stays
        /// empty.
        /// </summary>
        private void fillInLayerStandardElements()
        {
            if (this.componentValuesTable != null)
            {
                string valueColumn = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value);
                string descColumn = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Desc);

                if (componentValuesTable.Columns.Contains(valueColumn) && componentValuesTable.Columns.Contains(descColumn))
                {
                    foreach (DataRow dr in this.componentValuesTable.Rows)
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        int index = dgvLayerStd.Rows.Add(row);
                        string value = dr[valueColumn].ToString();
                        dgvLayerStd.Rows[index].Cells[0].Value = value;
                        dgvLayerStd.Rows[index].Cells[1].Value = dr[descColumn].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Grey when at least one item is mapped to the value. A missing entry or a count of zero
        /// gives white.
        /// </summary>
        private void setColorForLayerStdRow(DataGridViewRow dgvRow, string layerStd)
        {
            int count = 0;
            if (layerStdMappingCountDict.TryGetValue(layerStd, out count))
            {
                if (count > 0)
                {
                    dgvRow.Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                    dgvRow.Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                    return;
                }
            }
            dgvRow.Cells[0].Style.BackColor = System.Drawing.Color.White;
            dgvRow.Cells[1].Style.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Fills one row per item: unticked, with the item's text in column 1 and its dictionary
        /// key in that cell's Tag. Mappings are keyed by the text, so two items with the same text
        /// share one mapping.
        /// </summary>
        private void fillInRevitElements()
        {
            // Clear for Reload
            dgvRevitElements.Rows.Clear();

            Dictionary<Object, string> revitElements = mappings.getStringsFor(this.context);
            foreach (KeyValuePair<object, string> element in revitElements)
            {
                DataGridViewRow row = new DataGridViewRow();
                int index = dgvRevitElements.Rows.Add(row);
                dgvRevitElements.Rows[index].Cells[0].Value = false;
                dgvRevitElements.Rows[index].Cells[1].Value = element.Value;
                dgvRevitElements.Rows[index].Cells[1].Tag = element.Key;
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Only butSave writes to the layer standard, so closing here drops every edit made in
            // the dialog.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Writes one row per entry in mappingsDict, in the dictionary's enumeration order, then
        /// passes the table to the layer standard. Duplicate rows ignored when loading are not
        /// written back.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            string layerStdColumn = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
            string revitColumn = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);

            // Cleared first so removed mappings do not survive in the table.
            mappingTable.Rows.Clear();
            foreach (string revit in mappingsDict.Keys)
            {
                DataRow dr = mappingTable.NewRow();
                string layerStd = mappingsDict[revit];
                dr[layerStdColumn] = layerStd;
                dr[revitColumn] = revit;
                mappingTable.Rows.Add(dr);
            }

            layerStandard.setMappingTable(this.component,  this.mappingTable);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

    }
}
