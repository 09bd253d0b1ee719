/*
 * Lets the user edit a layer standard as a grid with one row per component and the columns listed
 * in dlgcols, and edit the values of one chosen structural component. Load builds the columns,
 * fills the rows from the LayerStandard and then builds the structural combo. Each cell edit or
 * row removal rebuilds that combo, and each change of selection in it resets the structural and
 * non-structural value editors. The button cells open modeless child dialogs, and those that close
 * with OK write their value tables back into the standard. Save checks every row, builds a new
 * DataTable, then renames, stores and saves the standard; Cancel only restores the original name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Resources;
using System.Data;

namespace RevitToDWG
{
    public partial class LayerStdDlg : Form
    {
        /// <summary>
        /// The localized strings used here (column headers, LST_NONE, COPY, and the context and
        /// values display names) are all looked up with this manager and culture.
        /// </summary>
        System.Resources.ResourceManager rm = ReviToDWG_App.rm;
        CultureInfo curCulture = ReviToDWG_App.GetCulture();

        /// <summary>
        /// The values are grid column indexes. Renumbering or reordering them moves the columns.
        /// </summary>
        public enum dlgcols
        {
            /// <summary>
            /// Load adds columns in the order Enum.GetValues returns, which is ascending by value.
            /// Column index equals enum value only because the values run 0 to 10 without gaps.
            /// </summary>
            Component = 0,
            Length = 1,
            FixedSize = 2,
            Delimiter = 3,
            Optional = 4,
            Omittable = 5,

            /// <summary>
            /// Context and Values cells hold display strings from contextList and valuesList. Code
            /// maps them back with IndexOf and casts that position to LayerStandard.context or
            /// LayerStandard.values, so a list position is taken as the enum value.
            /// </summary>
            Context = 6,
            Values = 7,
            ValuesBtn = 8,
            Automatic = 9,
            MappingBtn = 10
        };
        public string fileName;
        public string curLayerDir;
        private bool create;
        /// <summary>
        /// Set once in the constructor. Child dialogs, Save and Cancel all act on this same
        /// instance, so value tables edited in child dialogs stay on it while this form is open.
        /// </summary>
        private LayerStandard layerStandard;
        public string curConfDir;
        public string originalStandardName;
        public string copyDefaultName;

        private List<string> contextList;       // opzioni disponibili per l'input del contesto
        private List<string> valuesList;        // opzioni disponibili per i valori validi                    

        /// <summary>
        /// Set only in the constructor and in Load, to the last loaded component flagged
        /// structural, or null. The combo's first selection depends on it, and so does whether
        /// stored structural values are shown in the editors.
        /// </summary>
        private LayerStandardComponent structuralComponent;
        /// <summary>
        /// Filled through getStructuralComponentData. Rows 0 and 1 each hold an OnOff flag and a
        /// Layerstandard value. Save writes into both rows and passes the table to
        /// saveStructuralData.
        /// </summary>
        private DataTable structDataTable;
        /// <summary>
        /// A null lst means a new, empty standard. It forces create mode, in which the name box is
        /// editable and Save checks the name.
        /// </summary>
        public LayerStdDlg(LayerStandard lst, bool create)
        {
            InitializeComponent();

            layerStandard = (lst == null) ? new LayerStandard() : lst;
            this.create = create || lst == null;

            // The lists are read here, before Load runs, because Load fills the Context and Values
            // combo columns from them.
            contextList = LayerStandard.getContextList();
            valuesList = LayerStandard.getValuesList();

            // Cancel compares the standard's name against this value to decide whether it must
            // restore the name.
            originalStandardName = layerStandard.getName();
            textBoxLayerStd.Text = originalStandardName;
            if (!this.create)
            {
                textBoxLayerStd.ReadOnly = true;
            }
            else
            {
                textBoxLayerStd.ReadOnly = false;
                // An empty name gets no suffix. A name such as "Std" becomes "Std (" plus the
                // localized COPY text plus ")".
                if (textBoxLayerStd.Text.Length > 0)
                {
                    textBoxLayerStd.Text += " (" + rm.GetString("COPY", curCulture) + ")";
                }
                // The standard keeps its name and folder until Save, so a copy's structural
                // values are read from the original's folder.
                // Kept so Save can ask for confirmation if the user leaves the proposed copy name
                // unchanged.
                copyDefaultName = textBoxLayerStd.Text;
                // The handler is attached only after the proposed name is set. The proposed copy
                // name is therefore not checked against existing standards until the user edits
                // the box.
                textBoxLayerStd.TextChanged += new System.EventHandler(this.textBoxLayerStd_TextChanged);
            }
            butSave.Enabled = true;

            dgv.CellClick += new DataGridViewCellEventHandler(dgv_CellClick);
            dgv.CellContentClick += new DataGridViewCellEventHandler(dgv_CellContentClick);
            dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgv_EditingControlShowing);

            dgv.RowsRemoved += new DataGridViewRowsRemovedEventHandler(dgv_RowsRemoved);
            dgv.CellEndEdit += new DataGridViewCellEventHandler(dgv_CellEndEdit);
            this.KeyPress += new KeyPressEventHandler(dlg_KeyPress);
            dgv.DataError += new DataGridViewDataErrorEventHandler(dgv_DataError);

            // Replaces the true set just above. An empty name, as for a new standard, leaves Save
            // disabled until a name is typed.
            butSave.Enabled = textBoxLayerStd.Text.Length > 0;

            structuralComponent = null;
            // Attached last. Its first run comes from the buildComboStructural call at the end of
            // Load, after the grid rows exist.
            comboBoxStructural.SelectedIndexChanged += new EventHandler(comboBoxStructural_SelectedIndexChanged);
        }

        /// <summary>
        /// Having a handler stops the grid from showing its default error dialog, for example when
        /// a combo cell's value is not among the column's items.
        /// </summary>
        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void comboBoxStructural_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the LST_NONE entry and -1 means no selection, so both count as no
            // structural component. The two text boxes are disabled and emptied, and the value
            // combos are hidden and emptied.
            var structuralChosen = comboBoxStructural.SelectedIndex > 0;
            textBoxStructural.Enabled = structuralChosen;
            textBoxNonStructural.Enabled = structuralChosen;
            comboBoxStructuralValue.Visible = structuralChosen;
            comboBoxNonStructuralValue.Visible = structuralChosen;

            if (!structuralChosen)
            {
                textBoxStructural.Text = "";
                textBoxNonStructural.Text = "";
                comboBoxStructuralValue.Items.Clear();
                comboBoxNonStructuralValue.Items.Clear();
            }
            else
            {
                // Index 0 of comboBoxStructural is the LST_NONE entry and the other items follow
                // grid row order. Row index is therefore SelectedIndex - 1; for example, item 3
                // reads grid row 2.
                // A cell not filled in yet (a check box never clicked) reads as 0, false or empty.
                int len = Convert.ToInt32(dgv.Rows[comboBoxStructural.SelectedIndex - 1].Cells[(int)dlgcols.Length].Value);
                bool fixedSize = Convert.ToBoolean(dgv.Rows[comboBoxStructural.SelectedIndex - 1].Cells[(int)dlgcols.FixedSize].Value);
                string compName = Convert.ToString(dgv.Rows[comboBoxStructural.SelectedIndex - 1].Cells[(int)dlgcols.Component].Value);
                string delimiter = Convert.ToString(dgv.Rows[comboBoxStructural.SelectedIndex - 1].Cells[(int)dlgcols.Delimiter].Value);
                string valuesText = Convert.ToString(dgv.Rows[comboBoxStructural.SelectedIndex - 1].Cells[(int)dlgcols.Values].Value);
                // IndexOf returns -1 for an empty or unknown cell. Neither -1 nor ContextList
                // matches a case below, so for those the editors keep the state set above and by
                // earlier selections.
                int values = valuesList.IndexOf(valuesText);
                switch ((LayerStandard.values)values)
                {
                    case LayerStandard.values.Any:
                        textBoxStructural.Visible = true;
                        textBoxStructural.ReadOnly = false;
                        textBoxNonStructural.Visible = true;
                        textBoxNonStructural.ReadOnly = false;
                        comboBoxStructuralValue.Visible = false;
                        comboBoxNonStructuralValue.Visible = false;
                        // Both boxes are cut to the component length and, for fixed size with a
                        // delimiter, padded with it. With length 3 and delimiter "_", "A" becomes
                        // "A__" and "ABCD" becomes "ABC". A Length cell not yet filled reads 0,
                        // which empties any text.
                        if (textBoxStructural.Text.Length > len)
                            textBoxStructural.Text = textBoxStructural.Text.Substring(0, len);
                        if (fixedSize && delimiter.Length > 0)
                        {
                            while (textBoxStructural.Text.Length < len)
                                textBoxStructural.Text += delimiter;
                        }
                        textBoxStructural.MaxLength = len;
                        if (textBoxNonStructural.Text.Length > len)
                            textBoxNonStructural.Text = textBoxNonStructural.Text.Substring(0, len);
                        if (fixedSize && delimiter.Length > 0)
                        {
                            while (textBoxNonStructural.Text.Length < len)
                                textBoxNonStructural.Text += delimiter;
                        }
                        textBoxNonStructural.MaxLength = len;
                        break;
                    case LayerStandard.values.Constant:
                        textBoxStructural.Visible = true;
                        textBoxStructural.ReadOnly = true;
                        textBoxNonStructural.Visible = true;
                        textBoxNonStructural.ReadOnly = true;
                        comboBoxStructuralValue.Visible = false;
                        comboBoxNonStructuralValue.Visible = false;
                        // The two boxes are read-only and both show the first cell of the
                        // component's values table. If that table is null or has no rows or
                        // columns, the text they held before stays.
                        DataTable dt = layerStandard.getComponentValuesTable(compName);
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0 && dt.Columns.Count > 0)
                            {
                                if (dt.Rows[0] != null && dt.Rows[0][0] != null)
                                {
                                    textBoxStructural.Text = dt.Rows[0][0].ToString();
                                    textBoxNonStructural.Text = dt.Rows[0][0].ToString();
                                }
                            }
                        }
                        break;
                    // Each value-table row becomes a ComboBoxItem built from its Value and Desc
                    // columns. The same item objects go into both combos. The table must have at
                    // least two columns, or both combos stay empty.
                    case LayerStandard.values.FixedList:
                        textBoxStructural.Visible = false;
                        textBoxNonStructural.Visible = false;
                        comboBoxStructuralValue.Visible = true;
                        comboBoxStructuralValue.Items.Clear();
                        comboBoxNonStructuralValue.Visible = true;
                        comboBoxNonStructuralValue.Items.Clear();
                        dt = layerStandard.getComponentValuesTable(compName);
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0 && dt.Columns.Count > 1)
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    string value = dr[LayerStdListValuesDlg.cols.Value.ToString()].ToString();
                                    string description = dr[LayerStdListValuesDlg.cols.Desc.ToString()].ToString();
                                    ComboBoxItem cbi = new ComboBoxItem(value, description);
                                    comboBoxStructuralValue.Items.Add(cbi);
                                    comboBoxNonStructuralValue.Items.Add(cbi);
                                }
                            }
                        }
                        break;
                }
                // Stored structural values are shown only when the standard was loaded with a
                // structural component. The choice between list and text editor follows that
                // loaded component's Values type, not the Values cell of the row now chosen.
                if (structuralComponent != null)
                {
                    if (layerStandard.getStructuralComponentData(out structDataTable))
                    {
                        // righe despondono l'una all'altra (struttura, non strutturale), colonne si.
                        // 1: S - True
                        // 1: S - False
                        // 2: NS - True
                        // 2: NS - False
                        if (structDataTable.Rows.Count >= 2)
                        {
                            if (structDataTable.Columns.Count >= 2)
                            {
                                LayerStandard.values compValues = structuralComponent.getValues();
                                // The OnOff cell must parse as True or False (in any case),
                                // otherwise bool.Parse throws. True sends the row's value to the
                                // structural editor and False sends it to the non-structural one.
                                bool onOff = bool.Parse(structDataTable.Rows[0][LayerStandard.structuraltablecolumns.OnOff.ToString()].ToString());
                                string val = structDataTable.Rows[0][LayerStandard.structuraltablecolumns.Layerstandard.ToString()].ToString();
                                if (onOff)
                                    if (compValues.Equals(LayerStandard.values.FixedList))
                                        ComboBoxItem.select(comboBoxStructuralValue, val);
                                    else
                                        textBoxStructural.Text = val;
                                else
                                if (compValues.Equals(LayerStandard.values.FixedList))
                                    ComboBoxItem.select(comboBoxNonStructuralValue, val);
                                else
                                    textBoxNonStructural.Text = val;

                                // The second row goes through the same routing. If both rows carry
                                // the same OnOff, the second row's value replaces the first in the
                                // same editor, and the other editor keeps its earlier content.
                                onOff = bool.Parse(structDataTable.Rows[1][LayerStandard.structuraltablecolumns.OnOff.ToString()].ToString());
                                val = structDataTable.Rows[1][LayerStandard.structuraltablecolumns.Layerstandard.ToString()].ToString();
                                if (onOff)
                                    if (compValues.Equals(LayerStandard.values.FixedList))
                                        ComboBoxItem.select(comboBoxStructuralValue, val);
                                    else
                                        textBoxStructural.Text = val;
                                else
                                if (compValues.Equals(LayerStandard.values.FixedList))
                                    ComboBoxItem.select(comboBoxNonStructuralValue, val);
                                else
                                    textBoxNonStructural.Text = val;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Committing any cell, not only a Component cell, rebuilds the combo so that a renamed
        /// component shows at once.
        /// </summary>
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            buildComboStructural();
        }

        /// <summary>
        /// Rows are removed from the combo by rebuilding it. A removed structural component falls
        /// back to LST_NONE.
        /// </summary>
        private void dgv_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            buildComboStructural();
        }

        /// <summary>
        /// Rebuilt after every cell edit and row removal so the list follows the current component
        /// names. The previous structural component (the one chosen in the combo, or at the first
        /// build the one loaded) is reselected by name; if it was renamed or removed, the
        /// selection falls back to none.
        /// </summary>
        private void buildComboStructural()
        {
            // SelectedItem is the component name string itself, so its ToString is the name
            // compared against each row below.
            string previous = comboBoxStructural.Items.Count == 0
                ? (structuralComponent != null ? structuralComponent.getComponentName() : null)
                : (comboBoxStructural.SelectedIndex > 0 ? comboBoxStructural.SelectedItem.ToString() : null);
            // Captured before the rebuild because the selection change that follows clears and
            // refills the value combos with new item objects.
            var structuralValue = comboBoxStructuralValue.SelectedItem as ComboBoxItem;
            var nonStructuralValue = comboBoxNonStructuralValue.SelectedItem as ComboBoxItem;
            comboBoxStructural.Items.Clear();
            var addedIndex = comboBoxStructural.Items.Add(rm.GetString("LST_NONE", curCulture));
            var index = addedIndex;
            // Rows without a Component value, such as the grid's empty new row at the bottom, add
            // no item. The items after LST_NONE therefore follow the filled rows in grid order.
            foreach (DataGridViewRow dgvrow in dgv.Rows)
            {
                if (dgvrow != null && dgvrow.Cells != null && dgvrow.Cells.Count > 0)
                {
                    var cell = dgvrow.Cells[(int)dlgcols.Component];
                    if (cell != null && cell.Value != null)
                    {
                        var componentName = cell.Value.ToString();
                        addedIndex = comboBoxStructural.Items.Add(componentName);
                        // If names repeat, the last match wins. For rows A, B, A with previous A,
                        // the items are none(0), A(1), B(2), A(3), and index becomes 3.
                        if (componentName.Equals(previous))
                        {
                            index = addedIndex;
                        }
                    }
                }
            }
            // Setting SelectedIndex raises comboBoxStructural_SelectedIndexChanged, which
            // refreshes the value editors; the list values chosen before are then chosen again.
            comboBoxStructural.SelectedIndex = index;
            // Matched by value through getVal rather than by reference, since the refill created
            // new ComboBoxItem objects. Values no longer in the list are not reselected.
            ComboBoxItem.select(comboBoxStructuralValue, structuralValue != null ? structuralValue.getVal() : null);
            ComboBoxItem.select(comboBoxNonStructuralValue, nonStructuralValue != null ? nonStructuralValue.getVal() : null);
        }
        /// <summary>
        /// True when the dialog edits a new standard or a copy, including when it was opened with a
        /// null standard.
        /// </summary>
        public bool isCreate()
        {
            return create;
        }
        /// <summary>
        /// Runs after the constructor. Columns are built, sized and titled before any row is added,
        /// because the row loop writes cells by column index.
        /// </summary>
        private void LayerStdDlg_Load(object sender, EventArgs e)
        {
            // The switch order does not matter; each column is added in enum value order.
            // Automatic and the two button columns use the DataGridViewDisable cell types so their
            // cells can be switched on and off per row.
            var allCols = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
            foreach (var col in allCols)
            {
                switch (col)
                {
                    case dlgcols.Component:
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        break;
                    case dlgcols.Length:
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        break;
                    case dlgcols.FixedSize:
                        dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                        break;
                    case dlgcols.Delimiter:
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        break;
                    case dlgcols.Optional:
                        dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                        break;
                    case dlgcols.Omittable:
                        dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                        break;
                    case dlgcols.Automatic:
                        dgv.Columns.Add(new DataGridViewDisableCheckBoxColumn());
                        break;
                    case dlgcols.Context:
                        var cmbCCol = new DataGridViewComboBoxColumn();
                        foreach (String c in contextList)
                        {
                            cmbCCol.Items.Add(c);
                        }
                        dgv.Columns.Add(cmbCCol);
                        break;
                    case dlgcols.Values:
                        var cmbPCol = new DataGridViewComboBoxColumn();
                        foreach (String p in valuesList)
                        {
                            cmbPCol.Items.Add(p);
                        }
                        dgv.Columns.Add(cmbPCol);
                        break;
                    case dlgcols.ValuesBtn:
                        dgv.Columns.Add(new DataGridViewDisableButtonColumn());
                        break;
                    case dlgcols.MappingBtn:
                        dgv.Columns.Add(new DataGridViewDisableButtonColumn());
                        break;
                }
            }
            dgv.Columns[(int)dlgcols.Component].Width = 273;
            dgv.Columns[(int)dlgcols.Length].Width = 30;
            dgv.Columns[(int)dlgcols.FixedSize].Width = 30;
            dgv.Columns[(int)dlgcols.Delimiter].Width = 30;
            dgv.Columns[(int)dlgcols.Optional].Width = 30;
            dgv.Columns[(int)dlgcols.Omittable].Width = 30;
            dgv.Columns[(int)dlgcols.Context].Width = 230;
            dgv.Columns[(int)dlgcols.Values].Width = 100;
            dgv.Columns[(int)dlgcols.ValuesBtn].Width = 30;
            dgv.Columns[(int)dlgcols.Automatic].Width = 30;
            dgv.Columns[(int)dlgcols.MappingBtn].Width = 30;
            foreach (var col in allCols)
            {
                String colName = Enum.GetName(typeof(dlgcols), col);
                // Header keys are the prefix plus the enum name, for example L_STD_COL_Delimiter.
                String rmPath = "L_STD_COL_" + colName;
                dgv.Columns[(int)col].HeaderText = rm.GetString(rmPath, curCulture);
                // Sorting is turned off so grid rows keep the standard's component order. The
                // structural combo's index-to-row mapping and the first-row and previous-row rules
                // for ContextList rely on that order.
                dgv.Columns[(int)col].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            structuralComponent = null;
            // An unloaded standard, such as a new one, leaves the grid with only its new row.
            if (layerStandard.isLoaded())
            {
                int r = -1;
                foreach (LayerStandardComponent lsc in layerStandard)
                {
                    r++;
                    DataGridViewRow dgr = new DataGridViewRow();
                    dgv.Rows.Add(dgr);
                    var cols = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();

                    // A standard whose table lacks the Values column shows every component as Any.
                    // One lacking the Automatic column shows none as automatic. One lacking the
                    // Structural column gets no structural component.
                    LayerStandard.values values = layerStandard.hasColumn(LayerStandard.cols.Values)
                           ? lsc.getValues()
                           : LayerStandard.values.Any;
                    bool automatic = layerStandard.hasColumn(LayerStandard.cols.Automatic)
                           ? lsc.isAutomatic()
                           : false;
                    // If several components are flagged structural, the last one in the loop is
                    // kept.
                    if (layerStandard.hasColumn(LayerStandard.cols.Structural) && lsc.isStructural())
                    {
                        structuralComponent = lsc;
                    }
                    foreach (var col in cols)
                    {
                        DataGridViewCell dgc = dgv.Rows[r].Cells[(int)col];
                        switch (col)
                        {
                            case dlgcols.Component:
                                dgc.Value = lsc.getComponentName();
                                break;
                            case dlgcols.Length:
                                dgc.Value = lsc.getLength();
                                break;
                            case dlgcols.FixedSize:
                                dgc.Value = lsc.isFixedSize();
                                break;
                            case dlgcols.Delimiter:
                                dgc.Value = lsc.getDelimiter();
                                break;
                            case dlgcols.Optional:
                                dgc.Value = lsc.isOptional();
                                break;
                            case dlgcols.Omittable:
                                dgc.Value = lsc.isOmittable();
                                break;
                            case dlgcols.Automatic:
                                // The automatic check box is enabled only for FixedList and
                                // ContextList, the same types for which cmbox_DropDownClosed
                                // enables it. For other types the cell value is left unset.
                                DataGridViewDisableCheckBoxCell dcc = (DataGridViewDisableCheckBoxCell)dgc;
                                switch (values)
                                {
                                    case LayerStandard.values.FixedList:
                                    case LayerStandard.values.ContextList:
                                        dcc.Enabled = true;
                                        dcc.Value = automatic;
                                        break;
                                    default:
                                        dcc.Enabled = false;
                                        break;
                                }
                                break;
                            case dlgcols.Context:
                                // The cell shows the localized text from the L_CONTEXT_OPT_ key,
                                // while the row Tag keeps the enum value. Save reads the cell text
                                // back through contextList.
                                LayerStandard.context context = lsc.getContext();
                                String valuePath = "L_CONTEXT_OPT_" + context.ToString();
                                String rmContext = rm.GetString(valuePath, curCulture);
                                dgc.Value = rmContext;
                                dgv.Rows[r].Tag = context;
                                break;
                            case dlgcols.Values:
                                valuePath = "L_STD_VALUE_" + values.ToString();
                                String rmValues = rm.GetString(valuePath, curCulture);
                                dgc.Value = rmValues;
                                break;
                            case dlgcols.ValuesBtn:
                                // The values button opens a dialog only for types that have a
                                // value table: Constant, FixedList and ContextList. For Any it is
                                // disabled.
                                DataGridViewDisableButtonCell dbc = (DataGridViewDisableButtonCell)dgc;
                                dbc.Value = "...";
                                switch (values)
                                {
                                    case LayerStandard.values.Constant:
                                    case LayerStandard.values.FixedList:
                                    case LayerStandard.values.ContextList:
                                        dbc.Enabled = true;
                                        break;
                                    case LayerStandard.values.Any:
                                    default:
                                        dbc.Enabled = false;
                                        break;
                                }
                                break;
                            // The mapping button is usable only for components marked automatic.
                            // The Automatic check box keeps it in step later through
                            // dgv_CellContentClick.
                            case dlgcols.MappingBtn:
                                dbc = (DataGridViewDisableButtonCell)dgc;
                                dbc.Value = "...";
                                dbc.Enabled = automatic;
                                break;
                        }
                    }
                }
            }
            // Adding the columns has already built the combo under Mono; emptied, it is built
            // again as the first time, with the structural component just loaded.
            comboBoxStructural.Items.Clear();
            buildComboStructural();
        }

        /// <summary>
        /// Each check that fails shows a message and returns without closing. No setter of
        /// layerStandard runs until every row has passed, so a failed Save leaves the standard's
        /// name and table as they were.
        /// </summary>
        private void butSave_Click(object sender, EventArgs e)
        {
            // Names are compared exactly, case included, through List.Contains. Rows "Floor" and
            // "Floor" stop at the second with COMP_NAME_DUPLICAT. Rows without a name are skipped
            // here and reported by the row checks below.
            List<string> componentNames = new List<string>();
            var stop = false;
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                if (dgv.Rows[i].Cells[(int)dlgcols.Component] == null)
                {
                    continue;
                }
                if (dgv.Rows[i].Cells[(int)dlgcols.Component].Value == null)
                {
                    continue;
                }
                var componentName = dgv.Rows[i].Cells[(int)dlgcols.Component].Value.ToString();
                if (componentNames.Contains(componentName))
                {
                    Utils.MsgFormatString("COMP_NAME_DUPLICAT", componentName);
                    stop = true;
                    break;
                }
                componentNames.Add(componentName);
            }
            if (stop)
                return;
            var stdName = textBoxLayerStd.Text;
            // copy default
            if (create && stdName.CompareTo(copyDefaultName) == 0)
            {
                // Only in create mode, and only when the name still equals the proposed copy name.
                // Any answer other than Yes aborts the save.
                var dr = Utils.MsgYesNoForm1("LAYER_STD_DEFAULT_COPY", stdName, false);
                if (dr != System.Windows.Forms.DialogResult.Yes)
                    return;
            }
            // validazione valori non consentiti o
            // con incongruenze al formato specificato
            int values;
            // The structural combo shows this localized text when no structural component is
            // chosen, so comparing the combo text with it tells whether one is set.
            var none = rm.GetString("LST_NONE", curCulture);
            var datatable = new DataTable();
            LayerStandard.createColumns(ref datatable);
            // validazione struttura
            if (comboBoxStructural.Text.CompareTo(none) != 0)
            {
                // Visible value combos mean list editing, and both need a selection. This also
                // covers a ContextList structural row, whose combos stay visible and empty.
                // Otherwise both text boxes must hold text.
                if (comboBoxStructuralValue.Visible)
                {
                    if (comboBoxStructuralValue.SelectedIndex == -1 || comboBoxNonStructuralValue.SelectedIndex == -1)
                    {
                        Utils.MsgForm("STRUCTURAL_COMP_MISSING");
                        return;
                    }
                }
                else
                {
                    if (textBoxStructural.Text.Length == 0 || textBoxNonStructural.Text.Length == 0)
                    {
                        Utils.MsgForm("MSG_STRUCT_COMP_EMPTY");
                        return;
                    }
                }
            }
            // aggiornamento dati
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                // A DataRow created for a row that is then skipped is never added to the table.
                DataRow dr = datatable.NewRow();
                // verifico se riga corrente (componente) e' strutturale
                if (dgv.Rows[i].Cells[(int)dlgcols.Component] == null)
                {
                    continue;
                }
                if (dgv.Rows[i].Cells[(int)dlgcols.Component].Value == null)
                {
                    continue;
                }
                var componentName = dgv.Rows[i].Cells[(int)dlgcols.Component].Value.ToString();
                // Duplicate names were rejected above, so at most one row is flagged structural.
                dr[LayerStandard.cols.Structural.ToString()] = componentName.Equals(comboBoxStructural.Text) ? "True" : "False";
                // salvataggio layer strutturale
                if (componentName.Equals(comboBoxStructural.Text))
                {
                    // structDataTable is still null if no stored structural data was loaded when
                    // the combo changed, so it is fetched here before rows 0 and 1 are written.
                    if (structDataTable == null)
                        layerStandard.getStructuralComponentData(out structDataTable);
                    values = valuesList.IndexOf(dgv.Rows[i].Cells[(int)dlgcols.Values].Value.ToString());
                    var layerType = (LayerStandard.values)values;
                    // Row 0 always receives the structural value with OnOff True, and row 1 the
                    // non-structural value with OnOff False, whatever order they had when loaded.
                    structDataTable.Rows[0][LayerStandard.structuraltablecolumns.OnOff.ToString()] = "True";
                    structDataTable.Rows[0][LayerStandard.structuraltablecolumns.Layerstandard.ToString()]
                        = layerType.Equals(LayerStandard.values.FixedList)
                        ? ((ComboBoxItem)comboBoxStructuralValue.SelectedItem).getVal()
                        : textBoxStructural.Text;
                    structDataTable.Rows[1][LayerStandard.structuraltablecolumns.OnOff.ToString()] = "False";
                    structDataTable.Rows[1][LayerStandard.structuraltablecolumns.Layerstandard.ToString()]
                        = layerType.Equals(LayerStandard.values.FixedList)
                        ? ((ComboBoxItem)comboBoxNonStructuralValue.SelectedItem).getVal()
                        : textBoxNonStructural.Text;
                    // It is written after setName below, once the standard has its folder.
                }
                var allCols = Enum.GetValues(typeof(dlgcols)).Cast<dlgcols>();
                string component = "";
                string delimiter = "";
                bool fixedLen = false;
                bool omittable = false;
                bool automatic = false;
                bool invalidLen = false;
                // Starts true, but the Component case below always resets it from the cell's text.
                bool missingComponentName = true;
                bool missingDelimiter = false;
                bool missingContext = false;
                bool missingValues = false;
                foreach (var col in allCols)
                {
                    String colName = Enum.GetName(typeof(dlgcols), col);
                    DataGridViewCell dgc = dgv.Rows[i].Cells[(int)col];
                    switch (col)
                    {
                        case dlgcols.Component:
                            dr[colName] = dgc != null && dgc.Value != null ? dgc.Value : "";
                            component = dr[colName].ToString();
                            missingComponentName = component.Length == 0; // nome componente mancante
                            break;
                        case dlgcols.Delimiter:
                            dr[colName] = dgc != null && dgc.Value != null ? dgc.Value : "";
                            if (dgc != null && dgc.Value != null)
                            {
                                delimiter = dgc.Value.ToString();
                            }
                            else
                            {
                                delimiter = "";
                            }
                            missingDelimiter = (delimiter.Length == 0);
                            break;
                        case dlgcols.Length:
                            // An empty Length cell becomes 0 and is reported as LENGTH_ZERO. A
                            // value such as "12" is stored as 12.
                            values = Convert.ToInt32(dgc != null && dgc.Value != null ? dgc.Value : 0);
                            dr[colName] = values;
                            invalidLen = (values == 0);
                            break;
                        case dlgcols.Values:
                            missingValues = dgc.Value == null;
                            // An empty Values cell is reported later as NO_VALUE_OPTION. Meanwhile
                            // index 0 is used, so the DataRow gets the name of enum value 0.
                            values = dgc != null && dgc.Value != null ? valuesList.IndexOf(dgc.Value.ToString()) : 0;
                            var layerType = (LayerStandard.values)values;
                            dr[colName] = Enum.GetName(typeof(LayerStandard.values), layerType);
                            break;
                        case dlgcols.FixedSize:
                            // A ticked box converts to 1 and an unticked or never-clicked one to
                            // 0. The integer is what goes into the DataRow.
                            int val = Convert.ToInt32(dgc != null && dgc.Value != null ? dgc.Value : false);
                            fixedLen = (val == 1);
                            dr[colName] = val;
                            break;
                        case dlgcols.Optional:
                            dr[colName] = Convert.ToInt32(dgc != null && dgc.Value != null ? dgc.Value : false);
                            break;
                        case dlgcols.Omittable:
                            dr[colName] = Convert.ToInt32(dgc != null && dgc.Value != null ? dgc.Value : false);
                            omittable = (bool)dr[colName];
                            break;
                        case dlgcols.Automatic:
                            dr[colName] = Convert.ToInt32(dgc != null && dgc.Value != null ? dgc.Value : false);
                            automatic = (bool)dr[colName];
                            break;
                        case dlgcols.Context:
                            missingContext = dgc.Value == null;
                            // ho graficamente il descrittivo in celle
                            // devo ritrasformarla in costante
                            values = dgc != null && dgc.Value != null ? contextList.IndexOf(dgc.Value.ToString()) : 0;
                            var context = (LayerStandard.context)values;
                            dr[colName] = Enum.GetName(typeof(LayerStandard.context), context);
                            break;
                    }
                }
                // gestione validazione formato
                if (missingComponentName)    // nome componente mancante
                {
                    // The row index in the message is zero-based, so the first grid row is
                    // reported as 0.
                    Utils.MsgFormatString("COMP_NAME_EMPTY", i.ToString());
                    return;
                }
                if (invalidLen)      // lunghezza nulla
                {
                    Utils.MsgFormatString("LENGTH_ZERO", component);
                    return;
                }
                // A delimiter is required only for rows before the last component row. With four
                // components plus the new row, Count is 5, so rows 0 to 2 need one and row 3 does
                // not.
                if (!fixedLen && missingDelimiter && i < dgv.Rows.Count - 2)
                {
                    Utils.MsgFormat2String("DELIMITER_MISSING", component, "");
                    return;
                }
                if (missingContext)
                {
                    Utils.MsgFormatString("NO_CONTEXT_OPTION", component);
                    return;
                }
                if (missingValues)
                {
                    Utils.MsgFormatString("NO_VALUE_OPTION", component);
                    return;
                }
                if (omittable)
                {
                    // An omittable, automatic, variable-length component must have a delimiter,
                    // and this applies to the last row too.
                    if (!fixedLen && automatic && missingDelimiter)
                    {
                        Utils.MsgFormatString("OMITTABLE_INVALID", component);
                        return;
                    }
                }
                datatable.Rows.Add(dr);
            }
            // Reached only after every row has passed. The table replaces the standard's whole
            // component table, so components removed from the grid are gone after save.
            layerStandard.setName(textBoxLayerStd.Text, true);
            layerStandard.setDataTable(datatable);
            layerStandard.save();
            // With no structural component chosen, saveStructuralData is not called.
            if (comboBoxStructural.Text.CompareTo(none) != 0 && structDataTable != null)
                layerStandard.saveStructuralData(ref structDataTable);
            // The caller reads OK from DialogResult.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Only Save renames the standard; should the name differ, Cancel restores the
            // original name so no rename survives.
            if (layerStandard.getName().CompareTo(originalStandardName) != 0)
                layerStandard.setName(originalStandardName, false);
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void textBoxLayerStd_TextChanged(object sender, System.EventArgs e)
        {
            if (create)
            {
                // Save is enabled only for a non-empty name that is not already in configManager's
                // list of layer standards. Typing the name of an existing standard disables it.
                butSave.Enabled = textBoxLayerStd.Text.Length > 0 && !ReviToDWG_App.configManager.getLayerStandards(false).Contains(textBoxLayerStd.Text);
            }
        }

        private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Because && binds tighter than ||, the row range applies only to the Values column,
            // while Context cells qualify on any row. The bound Rows.Count - 1 excludes the new
            // row.
            if (dgv.CurrentCell.ColumnIndex == (int)dlgcols.Context
                || dgv.CurrentCell.ColumnIndex == (int)dlgcols.Values
                && dgv.CurrentCell.RowIndex >= 0
                && dgv.CurrentCell.RowIndex < dgv.Rows.Count - 1)
            {
                ComboBox comboBox = e.Control as ComboBox;
                // The Tag records the cell the control is editing, so the drop-down handler knows
                // which row and column it belongs to.
                comboBox.Tag = new KeyValuePair<int, int>(dgv.CurrentCell.RowIndex, dgv.CurrentCell.ColumnIndex);
                // The grid reuses one editing control across cells. Removing the handler before
                // adding it keeps a single subscription however many cells are edited.
                comboBox.DropDownClosed -= new System.EventHandler(cmbox_DropDownClosed);
                comboBox.DropDownClosed += new System.EventHandler(cmbox_DropDownClosed);
            }
        }

        // metto tipo abilitato/disabilitato su tastino  valori validi
        private void cmbox_DropDownClosed(object sender, EventArgs e)
        {
            // Runs when the list closes, before the cell commits. The choice is therefore read
            // from comboBox.Text, while dgc.Value still holds the earlier value.
            ComboBox comboBox = (ComboBox)sender;
            KeyValuePair<int, int> kvp = (KeyValuePair<int, int>)comboBox.Tag;
            int ri = kvp.Key;
            int ci = kvp.Value;
            DataGridViewRow dgvr = dgv.Rows[ri];
            if (dgvr != null)
            {
                var dgc = dgvr.Cells[ci];
                int values;
                // A new values type sets the row's controls as follows. Constant enables the
                // values button only. FixedList and ContextList also enable the automatic box.
                // Each of these clears the automatic box and disables the mapping button.
                if (ci == (int)dlgcols.Values)
                {
                    values = valuesList.IndexOf(comboBox.Text);
                    LayerStandard.values sType = (LayerStandard.values)values;
                    DataGridViewDisableButtonCell btn = (DataGridViewDisableButtonCell)(dgvr.Cells[(int)dlgcols.ValuesBtn]);
                    DataGridViewDisableCheckBoxCell chk = (DataGridViewDisableCheckBoxCell)(dgvr.Cells[(int)dlgcols.Automatic]);
                    DataGridViewDisableButtonCell map = (DataGridViewDisableButtonCell)(dgvr.Cells[(int)dlgcols.MappingBtn]);
                    switch (sType)
                    {
                        case LayerStandard.values.Constant:
                            btn.Enabled = true;
                            chk.Enabled = false;
                            chk.Value = false;
                            map.Enabled = false;
                            break;
                        case LayerStandard.values.FixedList:
                            btn.Enabled = true;
                            chk.Enabled = true;
                            chk.Value = false;
                            map.Enabled = false;
                            break;
                        case LayerStandard.values.ContextList:
                            // A ContextList component takes its context values from the component
                            // in the row before it. The first row has none, so the choice is
                            // refused there.
                            if (ri == 0)
                            {
                                String msg = ReviToDWG_App.rm.GetString("CONTEXT_NOT_ALLOW", ReviToDWG_App.curCulture);
                                MessageBox.Show(msg);
                                // The choice goes back to the cell's committed value, the one the
                                // buttons of the row still follow.
                                comboBox.SelectedItem = dgc.Value;
                            }
                            else
                            {
                                btn.Enabled = true;
                                chk.Enabled = true;
                                chk.Value = false;
                                map.Enabled = false;
                            }
                            break;
                        // Covers Any and text not found in valuesList (-1). All three controls are
                        // disabled, but the automatic box keeps its value.
                        default:
                            btn.Enabled = false;
                            chk.Enabled = false;
                            map.Enabled = false;
                            break;
                    }
                }
                else if (ci == (int)dlgcols.Context)
                {
                    values = contextList.IndexOf(comboBox.Text);
                    LayerStandard.context contextType = (LayerStandard.context)values;
                    dgvr.Tag = contextType;    // mi serve per dopo
                }
                // The Enabled flags belong to the custom cell types. Invalidating repaints the
                // grid so the enabled and disabled look changes at once.
                dgv.Invalidate();
            }
        }

        /// <summary>
        /// A click opens a child dialog only on an enabled button cell. The cell's column decides
        /// which dialog opens.
        /// </summary>
        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv.CurrentCell != null)
            {
                DataGridView v = (DataGridView)sender;
                if (dgv.CurrentCell is DataGridViewDisableButtonCell)
                {
                    DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)dgv.CurrentCell;
                    if (cell.Enabled)
                    {
                        switch ((dlgcols)e.ColumnIndex)
                        {
                            case dlgcols.ValuesBtn:
                                showValidValuesDlg(v);
                                break;
                            case dlgcols.MappingBtn:
                                showMappingsDlg(v);
                                break;
                        }
                    }
                }
            }
        }

        private void dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv.CurrentCell != null)
            {
                if (dgv.CurrentCell is DataGridViewDisableCheckBoxCell)
                {
                    switch ((dlgcols)e.ColumnIndex)
                    {
                        case dlgcols.Automatic:
                            var cell = (DataGridViewDisableCheckBoxCell)dgv.CurrentCell;
                            if (cell.Enabled)
                            {
                                var currentrow = dgv.CurrentRow;
                                if (currentrow == null) break;
                                // EditedFormattedValue gives the box state after this click, while
                                // Value still holds the state before it. The mapping button
                                // follows the new state.
                                var svalue = dgv.CurrentCell.EditedFormattedValue.ToString();
                                bool value = bool.Parse(svalue);
                                // se algoritmico, metto abilitato pusante mappa valori
                                DataGridViewDisableButtonCell dbc = (DataGridViewDisableButtonCell)currentrow.Cells[(int)dlgcols.MappingBtn];
                                dbc.Enabled = value;
                                dgv.Invalidate();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Needs the row's component name, context and length. An unparsable length makes int.Parse
        /// throw.
        /// </summary>
        private void showMappingsDlg(DataGridView v)
        {
            var dgr = dgv.Rows[v.CurrentRow.Index];
            if (dgr != null && dgr.Cells[(int)dlgcols.Component] != null && dgr.Cells[(int)dlgcols.Component].Value != null 
                && dgr.Cells[(int)dlgcols.Context] != null && dgr.Cells[(int)dlgcols.Context].Value != null 
                && dgr.Cells[(int)dlgcols.Length] != null && dgr.Cells[(int)dlgcols.Length].Value != null)
            {
                var compName = dgr.Cells[(int)dlgcols.Component].Value.ToString();
                int index = contextList.IndexOf(dgr.Cells[(int)dlgcols.Context].Value.ToString());
                LayerStandard.context ctype = (LayerStandard.context)index;
                int length = int.Parse(dgr.Cells[(int)dlgcols.Length].Value.ToString());
                DataTable values = layerStandard.getComponentValuesTable(compName);
                // Material context shows the MAT_IN_CONFIG message instead of opening the mappings
                // dialog.
                if (ctype == LayerStandard.context.Material)
                {
                    Utils.MsgForm("MAT_IN_CONFIG");
                }
                else
                {
                    // Shown modeless, so this form stays usable. The dialog works on the same
                    // layerStandard, and nothing is copied back on close.
                    RevitMappingsDlg rmd = new RevitMappingsDlg(compName, values, ctype, layerStandard);
                    rmd.FormClosed += new FormClosedEventHandler(revitMappingsDlg_FormClosed);
                    rmd.Show();
                }
            }
        }

        void revitMappingsDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            RevitMappingsDlg rmDlg = (RevitMappingsDlg)sender;
            if (rmDlg.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // nn si fa nulla. layerStandard e' file system based.
            }
        }

        /// <summary>
        /// The child dialog is chosen by the row's Values type. Each dialog receives the
        /// component's value table as layerStandard holds it now, so it includes tables stored by
        /// earlier dialogs.
        /// </summary>
        private void showValidValuesDlg(DataGridView v)
        {
            DataGridViewRow dgr = dgv.Rows[v.CurrentRow.Index];
            // As for the mappings, the component name and length cells must be filled.
            if (dgr != null && dgr.Cells[(int)dlgcols.Component] != null && dgr.Cells[(int)dlgcols.Component].Value != null && dgr.Cells[(int)dlgcols.Length] != null && dgr.Cells[(int)dlgcols.Length].Value != null)
            {
                var compName = dgr.Cells[(int)dlgcols.Component].Value.ToString();
                int length = int.Parse(dgr.Cells[(int)dlgcols.Length].Value.ToString());
                DataTable values = layerStandard.getComponentValuesTable(compName);
                var dgc = v.CurrentRow.Cells[(int)dlgcols.Values];
                var index = valuesList.IndexOf(dgc.Value.ToString());
                LayerStandard.values vlistType = (LayerStandard.values)index;
                switch (vlistType)
                {
                    case LayerStandard.values.Constant:
                        LayerStdConstantValueDlg lscvd = new LayerStdConstantValueDlg(compName, values, length);
                        lscvd.FormClosed += new FormClosedEventHandler(layerStdConstantValueDlg_FormClosed);
                        lscvd.Show();
                        break;
                    case LayerStandard.values.Any:
                        // non si vuole gestire un controllo delle opzioni ammesse per tipo di valore (ad es.)
                        break;
                    case LayerStandard.values.FixedList:
                        LayerStdListValuesDlg lslvd = new LayerStdListValuesDlg(compName, values, length);
                        lslvd.FormClosed += new FormClosedEventHandler(layerStdListValuesDlg_FormClosed);
                        lslvd.Show();
                        break;
                    // Opened only for rows after the first. The entries of the previous
                    // component's Value column become the context values offered. On the first row
                    // nothing opens.
                    case LayerStandard.values.ContextList:
                        ContextListValuesDlg clvd = new ContextListValuesDlg(compName, values, length);
                        if (v.CurrentRow.Index > 0 && dgv.Rows[v.CurrentRow.Index - 1] != null)
                        {
                            DataGridViewRow dgrPrev = dgv.Rows[v.CurrentRow.Index - 1];
                            String prevComponent = dgrPrev.Cells[(int)dlgcols.Component].Value.ToString();
                            DataTable valuesPrev = layerStandard.getComponentValuesTable(prevComponent);
                            clvd.FormClosed += new FormClosedEventHandler(ContextListValuesDlg_FormClosed);
                            clvd.ContextValues = new List<string>();
                            foreach (DataRow dr in valuesPrev.Rows)
                            {
                                clvd.ContextValues.Add(dr["Value"].ToString());
                            }
                            clvd.Show();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The list of values is stored under the component name the dialog reports only when the
        /// dialog closes with OK. Any other close discards the edits.
        /// </summary>
        void layerStdListValuesDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            LayerStdListValuesDlg lslvd = (LayerStdListValuesDlg)sender;
            if (lslvd.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                layerStandard.setComponentValuesTable(lslvd.getComponent(), lslvd.getDataTable());
            }
        }

        /// <summary>
        /// As for fixed lists, only an OK close stores the context list table on layerStandard.
        /// </summary>
        void ContextListValuesDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            ContextListValuesDlg clvd = (ContextListValuesDlg)sender;
            if (clvd.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                layerStandard.setComponentValuesTable(clvd.getComponent(), clvd.getDataTable());
            }
        }

        /// <summary>
        /// As for the other value dialogs, only an OK close stores the constant's table on
        /// layerStandard.
        /// </summary>
        void layerStdConstantValueDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            LayerStdConstantValueDlg lscvd = (LayerStdConstantValueDlg)sender;
            if (lscvd.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                layerStandard.setComponentValuesTable(lscvd.getComponent(), lscvd.getDataTable());
            }
        }

        // limita final consonanti e caratteri speciali per i seguenti campi :

        // 1) Delimiter

        // 2) Length

        // 3) Component
        private void dlg_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so keys typed into the grid's editing control reach the form
            // first. They are filtered according to the column of the current cell, and only while
            // the grid has the focus: the name and structural boxes take any key. Without a
            // current cell (an empty grid under Mono) there is nothing to filter by.
            if (dgv.CurrentCell == null || !dgv.ContainsFocus) return;
            // Only the Delimiter, Length and Component columns are filtered, each by its own
            // validator method. Keys typed in any other column pass unchanged.
            switch ((dlgcols)dgv.CurrentCell.ColumnIndex)
            {
                case dlgcols.Delimiter:
                    ReviToDWG_App.validator.acceptLayerNameKeyPress(sender, e);
                    break;
                case dlgcols.Length:
                    ReviToDWG_App.validator.acceptNumbersKeyPress(sender, e);
                    break;
                case dlgcols.Component:
                    ReviToDWG_App.validator.acceptValidFileNameKeyPress(sender, e);
                    break;
            }
        }
    }
}
