/*
 * Builds a grid of layer-name components for one layer standard and keeps it in step with the
 * layer node selected in treeLayer. initLayersTables must run first: it sets lstd,
 * bHasDependantContextDict, indexLayerText and numRowsLayerTable, which every other method reads.
 * The grid has a title row, one row per component, then a color row and a layer-name row. When a
 * node is selected, reconstructFromLayerInfo parses the stored names into the component cells.
 * When a component cell changes, its handler calls constructLayerName, which writes the joined
 * name into the last row; that row's handler stores it back on the node and enables butApply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace RevitToDWG
{
    public partial class ExpConfig : Form
    {
        /// <summary>
        /// Rebuilds tablePanel from scratch for the current layer standard and attaches the
        /// caller's handlers to the new controls. With bHasSection there are four columns: name,
        /// projection, a copy button and section; without it only name and value. Hidden rows are
        /// still created for automatic and constant components. As a result, table row r always
        /// holds component r - 1 and the last two rows are color and layer name. Other methods
        /// index cells by this row layout.
        /// </summary>
        private void initLayersTables(ref TableLayoutPanel tablePanel, bool bHasSection, EventHandler handlerButCopyAllLayerSettings, EventHandler handlerBcopyLayerSettingTextBox, EventHandler handlerProjectionColorChanged, EventHandler handlerSectionColorChanged, EventHandler handlerProjectionLayerNameChanged, EventHandler handlerSectionLayerNameChanged, EventHandler handlerProjectionTextChanged, EventHandler handlerProjectionFixedTextChanged, EventHandler handlerSectionTextChanged)
        {
            // Re-enables name building in case a reconstruction left it off; constructLayerName
            // does nothing while this flag is false.
            doConstructLayerName = true;

            // Clearing controls, styles and RowCount first lets addTableRow number rows from zero
            // again, so the title row is always row 0.
            tablePanel.Controls.Clear();
            tablePanel.RowStyles.Clear();
            tablePanel.ColumnStyles.Clear();
            tablePanel.RowCount = 0;

            String labCompTitle = "";
            String labProjectionTitle = "";
            String labSectionTitle = "";
            Button btn;
            ColumnStyle cs;

            // Column titles come from the resource manager for the current culture; the projection
            // and section titles are only fetched when a section column exists.
            labCompTitle = ReviToDWG_App.rm.GetString("L_STD_COL_Component", ReviToDWG_App.curCulture);

            if (bHasSection)
            {
                labProjectionTitle = ReviToDWG_App.rm.GetString("LAYER_ASSIGNMENT_COL_PROJECTION", ReviToDWG_App.curCulture);
                labSectionTitle = ReviToDWG_App.rm.GetString("LAYER_ASSIGNMENT_COL_SECTION", ReviToDWG_App.curCulture);
            }

            // The 16/40/4/40 percent split gives the name column, the projection column, a narrow
            // column for the ">" copy buttons and the section column.
            if (bHasSection)
            {
                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 16;
                tablePanel.ColumnStyles.Add(cs);

                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 40;
                tablePanel.ColumnStyles.Add(cs);

                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 4;
                tablePanel.ColumnStyles.Add(cs);

                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 40;
                tablePanel.ColumnStyles.Add(cs);

            }
            else
            {
                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 30;
                tableLayoutPanelSymbols.ColumnStyles.Add(cs);    // Component

                cs = new ColumnStyle(SizeType.Percent);
                cs.Width = 70;
                tableLayoutPanelSymbols.ColumnStyles.Add(cs);    // Value
            }


            //
            // titel row
            //
            int rowIndex = addTableRow(ref tablePanel);

            // The title row carries the column captions, and with a section column also the
            // copy-all button, whose handler copies every projection cell to the section side.
            Label labCompTitel = addLabel(labCompTitle, 0, rowIndex, ref tablePanel);
            if (bHasSection)
            {
                Label labProjectionTitel = addLabel(labProjectionTitle, 1, rowIndex, ref tablePanel);

                btn = addButton(">", 2, rowIndex, ref tablePanel);
                btn.Click += handlerButCopyAllLayerSettings;

                Label labSectionTitel = addLabel(labSectionTitle, 3, rowIndex, ref tablePanel);
            }
            //
            // create one row for every component in the layer table
            //
            lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();
            // The dictionary is rebuilt together with the rows so its keys match the component
            // order of the current standard.
            bHasDependantContextDict.Clear();

            if (lstd != null)
            {
                // rowCount starts at -1 and the first component adds no entry. As a result, key k
                // records whether component k + 1 uses a ContextList. For three components A, B, C
                // the keys are 0 (is B a context list), 1 (is C) and, from the dummy entry after
                // the loop, 2 (false). The text-changed handlers look up the changed component's
                // index, so they learn whether the following component depends on it.
                int rowCount = -1;
                bool bFirstRow = true;

                foreach (LayerStandardComponent comp in lstd)
                {
                    string name = comp.getComponentName();
                    LayerStandard.values values = comp.getValues();
                    LayerStandard.context context = comp.getContext();
                    bool bIsAutomatic = comp.isAutomatic();

                    // Each component gets exactly one row whatever its context; only the way the
                    // row is filled differs.
                    switch (context)
                    {
                        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                            // add it right now
                            rowIndex = addTableRow(ref tablePanel);

                            // Automatic components get hidden cells whose values are later set by
                            // reconstructFromLayerInfo from the Revit mapping table rather than
                            // typed in.
                            if (bIsAutomatic)
                            {
                                addAutomaticMappedComponent(comp, rowIndex, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            }
                            else
                            {
                                // Per-category-and-representation components pass true for
                                // twoCols, so list and free-text values get independent, editable
                                // projection and section cells with a copy button between them.
                                addComponentToTable(comp, rowIndex, values, true, bHasSection, ref tablePanel, handlerProjectionTextChanged, handlerProjectionFixedTextChanged, handlerSectionTextChanged, handlerBcopyLayerSettingTextBox);
                            }
                            break;

                        case LayerStandard.context.UserDefinedPerCategory:
                            // add it right now
                            rowIndex = addTableRow(ref tablePanel);

                            if (bIsAutomatic)
                            {
                                addAutomaticMappedComponent(comp, rowIndex, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            }
                            else
                            {
                                // Per-category components pass false for twoCols, so their section
                                // cell is not an independent editable input.
                                addComponentToTable(comp, rowIndex, values, false, bHasSection, ref tablePanel, handlerProjectionTextChanged, handlerProjectionFixedTextChanged, handlerSectionTextChanged, handlerBcopyLayerSettingTextBox);
                            }
                            break;

                        // Every other context, including Constant, is filled like an automatic
                        // component: a hidden row that holds the wildcard layer name.
                        default:
                            // add it right now
                            rowIndex = addTableRow(ref tablePanel);

                            addAutomaticMappedComponent(comp, rowIndex, ref tablePanel, true, bHasSection, handlerProjectionFixedTextChanged, handlerSectionTextChanged);
                            break;
                    }

                    // The entry recorded here belongs to the previous component's index (rowCount)
                    // but describes the current component's values; see the rowCount comment
                    // above.
                    if (!bFirstRow)
                    {
                        bHasDependantContextDict.Add(rowCount, (values == LayerStandard.values.ContextList));
                    }

                    rowCount++;
                    bFirstRow = false;
                }

                // dummy component for the dependant list
                bHasDependantContextDict.Add(rowCount, false);

                //
                // Color
                //
                rowIndex = addTableRow(ref tablePanel);

                // The color row is the second-to-last row. projectionColorChanged,
                // sectionColorChanged and reconstructColumnFromLayerInfo find it as RowCount - 2.
                // Its input boxes accept only digits through the validator.
                TextBox tb = addTextBox(ReviToDWG_App.rm.GetString("L_ASSIGN_COL_Color", ReviToDWG_App.curCulture), 0, rowIndex, true, ref tablePanel);
                tb = addTextBox("", 1, rowIndex, false, ref tablePanel);
                tb.TextChanged += handlerProjectionColorChanged;
                tb.KeyPress += ReviToDWG_App.validator.acceptNumbersKeyPress;

                if (bHasSection)
                {
                    // This copy button shares the handler used by free-text component rows, so it
                    // copies the projection color to the section color.
                    btn = addButton(">", 2, rowIndex, ref tablePanel);
                    btn.Click += handlerBcopyLayerSettingTextBox;

                    tb = addTextBox("", 3, rowIndex, false, ref tablePanel);
                    tb.TextChanged += handlerSectionColorChanged;
                    tb.KeyPress += ReviToDWG_App.validator.acceptNumbersKeyPress;
                }

                //
                // export layer name
                //
                rowIndex = addTableRow(ref tablePanel);

                // The layer-name row is the last row. constructLayerName writes the joined name
                // here. Its TextChanged handlers store that name on the selected node.
                tb = addTextBox(ReviToDWG_App.rm.GetString("L_ASSIGN_COL_Layer", ReviToDWG_App.curCulture), 0, rowIndex, true, ref tablePanel);
                tb = addTextBox("", 1, rowIndex, true, ref tablePanel);
                tb.Font = layerFont;
                tb.TextChanged += handlerProjectionLayerNameChanged;

                if (bHasSection)
                {
                    // An empty label fills the button column so the section layer box stays in
                    // column 3.
                    Label lab = addLabel("", 2, rowIndex, ref tablePanel);

                    tb = addTextBox("", 3, rowIndex, true, ref tablePanel);
                    tb.Font = layerFont;
                    tb.TextChanged += handlerSectionLayerNameChanged;
                }

                // indexLayerText marks the layer-name row for clearing, and numRowsLayerTable
                // bounds the row loop in setModeControlsInLayerInfo. With n components these are n
                // + 2 and n + 3.
                indexLayerText = rowIndex;
                numRowsLayerTable = rowIndex + 1;
            }
        }

        /// <summary>
        /// Fills one row with invisible cells: the component name, and the wildcard layer name in
        /// the projection column and, with a section, in the section column. The cells still exist
        /// at fixed positions, so constructLayerName can read their text into the joined name and
        /// reconstructFromLayerInfo can overwrite it with the mapped automatic value.
        /// </summary>
        private void addAutomaticMappedComponent(LayerStandardComponent comp, int rowIndex, ref TableLayoutPanel tablePanel, 
                                               bool twoCols, bool bHasSection, EventHandler handlerProjectionFixedTextChanged, EventHandler handlerSectionTextChanged)
        {
            string name = comp.getComponentName();
            int maxLen = comp.getLength();

            TextBox tb = addTextBox(name, 0, rowIndex, true, ref tablePanel);
            tb.Visible = false;

            string val = comp.getWildcardLayerName();
            tb = addTextBox(val, 1, rowIndex, true, ref tablePanel);
            // Only the projection cell gets the fixed-text handler; the section copy gets the
            // section handler, so a change to either rebuilds its own column's name.
            tb.TextChanged += handlerProjectionFixedTextChanged;
            tb.Font = layerFont;
            tb.Visible = false;

            if (bHasSection)
            {
                // A hidden placeholder keeps the section cell in column 3, where the
                // column-indexed lookups expect it.
                Label l = addLabel("", 2, rowIndex, ref tablePanel);
                l.Visible = false;

                tb = addTextBox(val, 3, rowIndex, true, ref tablePanel);
                tb.Font = layerFont;
                tb.TextChanged += handlerSectionTextChanged;
                tb.Visible = false;
            }
        }

        /// <summary>
        /// Stores the projection color typed in the color row on the selected node and enables
        /// Apply when it differs. It always reads tableLayersProjection, whatever panel raised the
        /// event.
        /// </summary>
        private void projectionColorChanged(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct layerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (layerInfo != null)
                {
                    try
                    {
                        // The color row is found as RowCount - 2, which relies on the layout built
                        // by initLayersTables.
                        Control lastControl = tableLayersProjection.GetControlFromPosition(1, tableLayersProjection.RowCount - 2);
                        // An empty or non-numeric entry makes int.Parse throw; the empty catch
                        // then leaves layerInfo.col unchanged.
                        int newVal = int.Parse(lastControl.Text);
                        if (newVal != layerInfo.col)
                        {
                            layerInfo.col = newVal;
                            butApply.Enabled = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Runs even when no node is selected or parsing failed, so the modification check
            // always sees the latest state.
            checkMod_tabLayerGeneral();
        }

        /// <summary>
        /// Same as projectionColorChanged, but reads column 3 of the color row and updates colSec.
        /// </summary>
        private void sectionColorChanged(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct layerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (layerInfo != null)
                {
                    try
                    {
                        Control lastControl = tableLayersProjection.GetControlFromPosition(3, tableLayersProjection.RowCount - 2);
                        int newVal = int.Parse(lastControl.Text);
                        if (newVal != layerInfo.colSec)
                        {
                            layerInfo.colSec = newVal;
                            butApply.Enabled = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            checkMod_tabLayerGeneral();
        }

        /// <summary>
        /// Fills the name, projection and, when present, section cells of one user-defined
        /// component according to its values kind. twoCols decides whether the section side is a
        /// second independent input with a "&gt;" copy button, or a single cell that is not wired
        /// as an input. The handlers supplied by the caller are attached here, so later edits
        /// trigger name rebuilding.
        /// </summary>
        private void addComponentToTable(LayerStandardComponent comp, int rowIndex, LayerStandard.values value, bool twoCols, bool bHasSection,
                                         ref TableLayoutPanel tablePanel, EventHandler handlerProjectionTextChanged, EventHandler handlerProjectionFixedTextChanged, 
                                         EventHandler handlerSectionTextChanged, EventHandler handlerBtn_copyLayerSettingTextBox)
        {
            Button btn;
            String val = "";

            string name = comp.getComponentName();

            // The values table supplies the Value and Desc columns that addComboBox uses for the
            // list kinds.
            DataTable dt = lstd.getComponentValuesTable(name);

            TextBox tb = addTextBox(name, 0, rowIndex, true, ref tablePanel);

            switch (value)
            {
                // A constant value shows the component's default layer name. Only the projection
                // cell has a change handler.
                case LayerStandard.values.Constant:
                    {
                        val = comp.getDefaultLayerName();
                        tb = addTextBox(val, 1, rowIndex, true, ref tablePanel);
                        tb.TextChanged += handlerProjectionFixedTextChanged;
                        tb.Font = layerFont;

                        if (bHasSection)
                        {
                            Label l = addLabel("", 2, rowIndex, ref tablePanel);

                            // The section copy passes the inverse of twoCols as addTextBox's flag,
                            // so per-representation and per-category components are created
                            // differently here.
                            tb = addTextBox(val, 3, rowIndex, !twoCols, ref tablePanel);
                            tb.Font = layerFont;
                        }
                    }
                    break;

                // Free text is limited to the component length through MaxLength, and each key
                // press goes through the layer-name validator.
                case LayerStandard.values.Any:
                    int maxLen = comp.getLength();
                    val = comp.getDefaultLayerName();
                    tb = addTextBox(val, 1, rowIndex, false, ref tablePanel);
                    tb.Font = layerFont;
                    tb.MaxLength = maxLen;
                    tb.KeyPress += ReviToDWG_App.validator.acceptLayerNameKeyPress;

                    // With an independent section cell, each side has its own text handler. The
                    // ">" button copies the projection text across.
                    if (twoCols && bHasSection)
                    {
                        tb.TextChanged += handlerProjectionTextChanged;
                        btn = addButton(">", 2, rowIndex, ref tablePanel);
                        btn.Click += handlerBtn_copyLayerSettingTextBox;

                        tb = addTextBox(val, 3, rowIndex, false, ref tablePanel);
                        tb.Font = layerFont;
                        tb.MaxLength = maxLen;
                        tb.TextChanged += handlerSectionTextChanged;
                        tb.KeyPress += ReviToDWG_App.validator.acceptLayerNameKeyPress;
                    }
                    else
                    {
                        // Without an independent section cell, the projection cell uses the
                        // fixed-text handler. The section side gets a box created with the same
                        // flag as the name cell, still with its own section handler.
                        tb.TextChanged += handlerProjectionFixedTextChanged;

                        if (bHasSection)
                        {
                            Label l = addLabel("", 2, rowIndex, ref tablePanel);

                            tb = addTextBox(val, 3, rowIndex, true, ref tablePanel);
                            tb.Font = layerFont;
                            tb.MaxLength = maxLen;
                            tb.TextChanged += handlerSectionTextChanged;
                            tb.KeyPress += ReviToDWG_App.validator.acceptLayerNameKeyPress;
                        }
                    }
                    break;

                // Fixed and context lists are both combo boxes over the component's values table.
                // A ContextList's choices are refreshed by updateContextDependantList when the
                // previous component changes.
                case LayerStandard.values.FixedList:
                case LayerStandard.values.ContextList:
                    ComboBox combo_1 = addComboBox(ref dt, 1, rowIndex, typeof(LayerStdListValuesDlg.cols),
                                                 LayerStdListValuesDlg.cols.Value, LayerStdListValuesDlg.cols.Desc, ref tablePanel);
                    combo_1.Sorted = true;

                    // An omittable component offers the textMissing marker as an extra entry.
                    // constructLayerName treats that entry as "leave this component out".
                    if (comp.isOmittable())
                    {
                        combo_1.Items.Insert(0, textMissing);
                    }

                    // The projection combo reports selection changes to the projection handler.
                    // The section combo gets its own omittable marker and the section handler.
                    if (twoCols && bHasSection)
                    {
                        combo_1.SelectedValueChanged += handlerProjectionTextChanged;
                        btn = addButton(">", 2, rowIndex, ref tablePanel);
                        btn.Click += btn_copyLayerSettingComboBox;

                        var combo_2 = addComboBox(ref dt, 3, rowIndex, typeof(LayerStdListValuesDlg.cols),
                                                LayerStdListValuesDlg.cols.Value, LayerStdListValuesDlg.cols.Desc, ref tablePanel);

                        if (comp.isOmittable())
                        {
                            combo_2.Items.Insert(0, textMissing);
                        }

                        combo_2.SelectedValueChanged += handlerSectionTextChanged;
                    }
                    else
                    {
                        // Without an independent section combo, the section side is an empty text
                        // box rather than a list.
                        combo_1.SelectedValueChanged += handlerProjectionFixedTextChanged;

                        if (bHasSection)
                        {
                            Label l = addLabel("", 2, rowIndex, ref tablePanel);

                            tb = addTextBox("", 3, rowIndex, true, ref tablePanel);
                            tb.Font = layerFont;
                            tb.TextChanged += handlerSectionTextChanged;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Copies the projection layer name from the last table row onto the selected node and
        /// enables Apply when it changed. It is raised whenever constructLayerName or a
        /// reconstruction writes that cell.
        /// </summary>
        private void projectionLayerNameChanged(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct layerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (layerInfo != null)
                {
                    try
                    {
                        Control lastControl = tableLayersProjection.GetControlFromPosition(1, tableLayersProjection.RowCount - 1);
                        // Comparing before assigning keeps Apply disabled when a rebuild produces
                        // the name already stored.
                        if (!layerInfo.Layer.Equals(lastControl.Text))
                        {
                            butApply.Enabled = true;
                            layerInfo.Layer = lastControl.Text;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // A category type node has no layer info to mark.
                if (layerInfo != null && !layerInfo.bLayerAssigned)
                    layerInfo.bLayerAssigned = layerInfo.Layer.Length > 0 || layerInfo.LayerSec.Length > 0;
            }

            checkMod_tabLayerGeneral();
        }

        /// <summary>
        /// Copies the section layer name from column 3 of the last row onto the selected node,
        /// enabling Apply on change.
        /// </summary>
        private void sectionLayerNameChanged(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct layerInfo = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (layerInfo != null)
                {
                    try
                    {
                        Control lastControl = tableLayersProjection.GetControlFromPosition(3, tableLayersProjection.RowCount - 1);
                        if (!layerInfo.LayerSec.Equals(lastControl.Text))
                        {
                            butApply.Enabled = true;
                            layerInfo.LayerSec = lastControl.Text;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            checkMod_tabLayerGeneral();
        }

        /// <summary>
        /// Raised by a section component cell. It refreshes the next component's context list if
        /// needed, then rebuilds the section layer name.
        /// </summary>
        private void sectionTextChanged(object sender, EventArgs e)
        {
            int row = tableLayersProjection.GetRow((Control)sender);

            Control lastControl = tableLayersProjection.GetControlFromPosition(3, row);

            // Row 0 is the title row, so subtracting one turns the table row into the component
            // index, which is the key used in bHasDependantContextDict.
            int rowIndex = row - 1;

            // True when the following component is a ContextList, whose choices depend on this
            // component's value.
            if (bHasDependantContextDict[rowIndex])
            {
                updateContextDependantList(lastControl.Text, rowIndex, 3);
            }

            constructLayerName(3, ref tableLayersProjection);
        }

        /// <summary>
        /// Projection counterpart of sectionTextChanged, working on column 1.
        /// </summary>
        private void projectionTextChanged(object sender, EventArgs e)
        {
            int row = tableLayersProjection.GetRow((Control)sender);

            Control lastControl = tableLayersProjection.GetControlFromPosition(1, row);

            int rowIndex = row - 1;

            if (bHasDependantContextDict[rowIndex])
            {
                updateContextDependantList(lastControl.Text, rowIndex, 1);
            }

            constructLayerName(1, ref tableLayersProjection);
        }

        /// <summary>
        /// Walks the parent links up to the node with no parent and returns it. A null input
        /// returns null. The automatic mapping uses the root's catId, so a sub-node maps like its
        /// top-level category.
        /// </summary>
        private layerInfoStruct getRootCategoryInfo(layerInfoStruct info)
        {
            if (info != null)
            {
                if (info.parent == null)
                    return info;
                else
                    return getRootCategoryInfo(info.parent);
            }
            else
                return null;
        }

        /// <summary>
        /// Loads a node's stored projection and section names and colors into the component cells,
        /// then rebuilds the layer-name row once. Name building is switched off while the cells are
        /// filled. Otherwise every cell change would raise a text handler that rebuilds a
        /// half-filled name and writes it back to the node.
        /// </summary>
        private void reconstructFromLayerInfo(layerInfoStruct info)
        {
            if (info == null)
                return;

            doConstructLayerName = false;

            // Reconstruct component values

            string projLayer = info.Layer;
            string secLayer = info.LayerSec;
            int category = info.catId;

            int projIndex = info.col;
            int secIndex = info.colSec;

            // The projection column is always reconstructed. The section column depends on the
            // category type below.
            reconstructColumnFromLayerInfo(1, projLayer, projIndex, ref tableLayersProjection);

            // Only categoryType 0 has a section representation: its section cells are enabled and
            // filled. For other types, the button and section columns are cleared and disabled.
            if (info.categoryType == 0)
            {
                setModeControlsInLayerInfo(2, ref tableLayersProjection, true);
                reconstructColumnFromLayerInfo(3, secLayer, secIndex, ref tableLayersProjection);
            }
            else
            {
                setModeControlsInLayerInfo(2, ref tableLayersProjection, false);
                setModeControlsInLayerInfo(3, ref tableLayersProjection, false);
            }

            // reconstruct automatic fields

            try
            {
                // These names are the column headers of the mapping and values tables, taken from
                // the enum member names rather than written out as strings.
                string enumRevitColName = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Revit);
                string enumColName = Enum.GetName(typeof(LayerStandard.mappintablecolumns), LayerStandard.mappintablecolumns.Layerstandard);
                string enumValue = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Value);
                string enumDesc = Enum.GetName(typeof(LayerStdListValuesDlg.cols), LayerStdListValuesDlg.cols.Desc);

                // rowIndex is advanced once per component, in every branch, so it always equals
                // the component's table row (index + 1).
                int rowIndex = 0;

                RevitMappings revitMappings = null;

                foreach (LayerStandardComponent comp in lstd)
                {
                    bool bIsAutomatic = comp.isAutomatic();
                    string name = comp.getComponentName();
                    LayerStandard.context context = comp.getContext();
                    string delimiter = comp.getDelimiter();
                    int maxLen = comp.getLength();
                    bool isOpt = comp.isOptional();
                    bool isFixed = comp.isFixedSize();

                    switch (context)
                    {
                        case LayerStandard.context.Constant:
                            rowIndex++; // column 1                           
                            break;

                        case LayerStandard.context.UserDefinedPerCategory:
                        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                            rowIndex++;

                            if (bIsAutomatic)
                            {
                                // Automatic values always go into column 1. For example, a root
                                // category id that maps to "WA" with length 3 and delimiter "-" on
                                // a fixed-size component becomes "WA-".
                                Control c = tableLayersProjection.GetControlFromPosition(1, rowIndex); // column 1 hier alle automatischen
                                if (null != c)
                                {
                                    string correctVal = "";

                                    // The mapping object is created on the first automatic
                                    // component and reused for the rest of this call.
                                    if (null == revitMappings)
                                    {
                                        revitMappings = new RevitMappings();
                                    }

                                    layerInfoStruct parent = getRootCategoryInfo(info);

                                    // The mapping strings are chosen by the component's context
                                    // and keyed by category id. The first mapping-table row whose
                                    // Revit column equals that string gives the layer-standard
                                    // value.
                                    Dictionary<object, string> mappingValues = revitMappings.getStringsFor(context);

                                    if (mappingValues.ContainsKey(parent.catId))
                                    {
                                        string val = mappingValues[parent.catId];

                                        DataTable mappingTable = lstd.getMappingTable(name);
                                        DataTable valueTable = lstd.getComponentValuesTable(name);

                                        if (null != mappingTable)
                                        {
                                            foreach (DataRow row in mappingTable.Rows)
                                            {
                                                if (val.Equals(row[enumRevitColName].ToString()))
                                                {
                                                    correctVal = row[enumColName].ToString();

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A category without a mapping leaves the automatic value
                                        // empty, so only the delimiter padding below is written.
                                        correctVal = "";
                                    }

                                    // A fixed-size automatic value is padded with the delimiter up
                                    // to the component length. For example, "AB" with length 4 and
                                    // "_" becomes "AB__". A variable value gets one trailing
                                    // delimiter instead. An empty delimiter pads nothing, as in
                                    // fillToLength.
                                    if (isFixed)
                                    {
                                        while (correctVal.Length < maxLen && !string.IsNullOrEmpty(delimiter))
                                        {
                                            correctVal += delimiter;
                                        }
                                    }
                                    else
                                    {
                                        correctVal += delimiter;
                                    }

                                    c.Text = correctVal;
                                }
                            }
                            break;

                        default:
                            rowIndex++; // skip fixed values
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops filling the automatic cells. Cells already set keep their
                // values, and the finally block still rebuilds the names.
                string exMsg = ex.Message;
            }

            finally
            {
                // Name building is turned back on before the rebuild below, whether or not filling
                // succeeded.
                doConstructLayerName = true;

                // A node with no stored projection name gets an empty layer cell instead of a name
                // built from whatever values the cells show.
                if (projLayer.Length > 0)
                {
                    constructLayerName(1, ref tableLayersProjection);
                }
                else
                {
                    Control c = tableLayersProjection.GetControlFromPosition(1, indexLayerText);
                    if (null != c)
                    {
                        TextBox tb = (TextBox)c;
                        if (null != tb)
                            tb.Text = "";
                    }
                }

                // The section layer cell is only rebuilt or cleared for categoryType 0, matching
                // the enabling done above.
                if (info.categoryType == 0)
                {
                    if (secLayer.Length > 0)
                    {
                        constructLayerName(3, ref tableLayersProjection);
                    }
                    else
                    {
                        Control c = tableLayersProjection.GetControlFromPosition(3, indexLayerText);
                        TextBox tb = (TextBox)c;
                        if (null != tb)
                            tb.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables every control in one column, from the title row through the
        /// layer-name row. Disabling also clears it: combos lose their selection and text boxes
        /// become empty, so a disabled section column contributes nothing. Enabling leaves the
        /// contents untouched.
        /// </summary>
        private void setModeControlsInLayerInfo(int columnIndex, ref TableLayoutPanel tablePanel, bool mode)
        {
            Control control;

            ComboBox combo;
            TextBox tb;

            // Empty cells, such as those in rows without a control in that column, are skipped.
            for (int rowIndex = 0; rowIndex < numRowsLayerTable; rowIndex++)
            {
                control = tablePanel.GetControlFromPosition(columnIndex, rowIndex);
                if (control == null)
                {
                    continue;
                }

                if (control is ComboBox && mode == false)
                {
                    combo = (control as ComboBox);
                    combo.SelectedIndex = -1;
                }
                if (control is TextBox && mode == false)
                {
                    tb = (control as TextBox);
                    tb.Text = "";
                }
                control.Enabled = mode;
            }
        }

        /// <summary>
        /// Parses layerName into its component values and puts each into the matching cell of one
        /// column, then writes colorIndex into the color row. A cursor, layerNameRun, moves left to
        /// right through the name. Each component consumes a fixed number of characters or reads up
        /// to its delimiter. Once the cursor passes the end, later components get empty values.
        /// </summary>
        private void reconstructColumnFromLayerInfo(int columnIndex, string layerName, int colorIndex, ref TableLayoutPanel tablePanel)
        {
            if (null != lstd)
            {
                // process Inputs

                int compIndex = 0;
                int layerNameRun = 0;
                int indexOf;
                int compCnt = 0;

                // The component count is needed to recognize the last component, which is parsed
                // differently.
                foreach (LayerStandardComponent comp2 in lstd)
                    compCnt++;

                String correctVal = "";

                bool bNextVal = true;

                bool bLayerStandardHasOmittableComponents = Utils.bLayerStandardHasOmittableComponents(lstd);

                bool bValueFound = false;

                List<bool> bCompsUsed = Utils.compsUsed(layerName, lstd);

                try
                {
                    // The loop below consumes the whole name; any exception ends it through the
                    // catch at the end.
                    bNextVal = true;

                    foreach (LayerStandardComponent comp in lstd)
                    {
                        string name = comp.getComponentName();

                        int maxLen = comp.getLength();

                        bool isOpt = comp.isOptional();
                        bool isFixed = comp.isFixedSize();
                        bool isOmittable = comp.isOmittable();

                        string delimiter = comp.getDelimiter();
                        // A null delimiter is treated as empty so the length and IndexOf calls
                        // below do not fail.
                        if (null == delimiter)
                        {
                            delimiter = "";
                        }

                        bool bIsAutomatic = comp.isAutomatic();
                        LayerStandard.context context = comp.getContext();
                        LayerStandard.values values = comp.getValues();

                        correctVal = "";
                        bValueFound = false;

                        // When the cursor is past the last character, no further characters are
                        // read; the remaining components are still visited so their cells are
                        // reset.
                        if (layerNameRun > layerName.Length - 1)
                            bNextVal = false;

                        if (bNextVal)
                        {
                            // Fixed-size components take exactly their length. An omittable one
                            // must appear as its delimiter followed by that many characters.
                            if (isFixed)
                            {
                                if (isOmittable)
                                {
                                    // For the last component, with the cursor at 5, length 3 and
                                    // name length 9, the component counts as present (9 == 5 + 1 +
                                    // 3).
                                    if (compIndex == compCnt - 1)
                                    {
                                        // The last omittable component counts as present only when
                                        // its delimiter and exactly its length remain in the name.
                                        bValueFound = (layerName.Length == layerNameRun + 1 + comp.getLength());
                                    }
                                    else
                                    {
                                        // An omittable fixed component is only present if the
                                        // cursor sits on its delimiter. An empty delimiter makes
                                        // ElementAt throw, which ends the parse through the catch.
                                        if (layerName[layerNameRun] == delimiter.ElementAt(0))
                                        {
                                            // The value must run exactly maxLen characters up to
                                            // the next delimiter. For example, "AB-123" with the
                                            // cursor at 2, delimiter "-" and length 3: there is no
                                            // further "-" and no '?', and 6 - 2 - 1 == 3, so "123"
                                            // is found.
                                            indexOf = layerName.IndexOf(delimiter, layerNameRun + 1);
                                            if (indexOf != -1)
                                            {
                                                bValueFound = (((indexOf - layerNameRun - 1) == maxLen));
                                            }
                                            else
                                            {
                                                // A '?' also ends the value when no further
                                                // delimiter follows.
                                                indexOf = layerName.IndexOf('?', layerNameRun + 1);
                                                if (indexOf != -1)
                                                {
                                                    bValueFound = (((indexOf - layerNameRun - 1) == maxLen));
                                                }
                                                else
                                                    bValueFound = ((layerName.Length - layerNameRun - 1) == maxLen);
                                            }

                                        }
                                    }

                                    if (bValueFound)
                                    {
                                        if (compIndex == compCnt - 1)
                                        {
                                            // Both branches take maxLen characters after the
                                            // delimiter; the last component just uses getLength
                                            // directly.
                                            correctVal = layerName.Substring(layerNameRun + 1, comp.getLength());
                                        }
                                        else
                                        {
                                            correctVal = layerName.Substring(layerNameRun + 1, maxLen);
                                        }
                                    }

                                    // The cursor skips the delimiter and the value even if the
                                    // value was not found. If that would reach the end, parsing
                                    // stops instead.
                                    if (layerName.Length > layerNameRun + maxLen + 1)
                                    {
                                        layerNameRun = layerNameRun + maxLen + 1;
                                    }
                                    else
                                    {
                                        bNextVal = false;
                                    }
                                }
                                else
                                {
                                    // A non-omittable fixed component takes maxLen characters
                                    // straight from the cursor, with no delimiter. For example,
                                    // "ARWALL" with length 2 yields "AR" and moves the cursor to
                                    // 2.
                                    if (layerName.Length > layerNameRun + maxLen - 1)
                                    {
                                        correctVal = layerName.Substring(layerNameRun, maxLen);
                                        layerNameRun += maxLen;
                                    }
                                    else
                                        bNextVal = false;
                                }
                            }
                            else
                            {
                                // A variable-length component reads up to its delimiter, searching
                                // from one past the cursor. For example, "AR-WALL-N" with
                                // delimiter "-" and the cursor at 0 yields "AR" and moves the
                                // cursor to 3.
                                if (layerName.Length > layerNameRun)
                                {
                                    bValueFound = true;

                                    if (compIndex == lstd.Count() - 1)
                                    {
                                        // For the last component, the search for a closing
                                        // delimiter only happens when the name ends with it.
                                        // Otherwise, the rest of the name is the value.
                                        if (delimiter.Length > 0 && layerName.EndsWith(delimiter))
                                        {
                                            indexOf = layerName.IndexOf(delimiter, layerNameRun + 1);
                                            if (indexOf == -1)
                                            {
                                                indexOf = layerName.Length;
                                            }
                                        }
                                        else
                                            indexOf = layerName.Length;
                                    }
                                    else
                                    {
                                        // When a middle component finds no delimiter, it takes the
                                        // rest of the name and stops further parsing.
                                        indexOf = layerName.IndexOf(delimiter, layerNameRun + 1);
                                        if (indexOf == -1)
                                        {
                                            indexOf = layerName.Length;
                                            bNextVal = false;
                                        }
                                    }

                                    if (compIndex > 0)
                                    {
                                        LayerStandardComponent prevComp = lstd.getComponent(compIndex - 1);
                                        if (!prevComp.isFixedSize())
                                        {
                                            correctVal = layerName.Substring(layerNameRun, indexOf - layerNameRun);
                                        }
                                        else
                                            correctVal = layerName.Substring(layerNameRun, indexOf - layerNameRun);
                                    }
                                    else
                                        correctVal = layerName.Substring(layerNameRun, indexOf - layerNameRun);

                                    // The cursor moves past the delimiter so the next component
                                    // starts right after it.
                                    layerNameRun = indexOf + delimiter.Length;
                                }
                                else
                                    bNextVal = false;
                            }
                        }

                        // correctValue is only used by the constant and wildcard cases;
                        // user-defined cells receive the parsed correctVal.
                        String correctValue = "";

                        switch (context)
                        {
                            // Constant components show the first cell of their values table,
                            // formatted by getCorrectLayerName, in the column being filled.
                            case LayerStandard.context.Constant:
                                compIndex++;

                                Control c = tablePanel.GetControlFromPosition(columnIndex, compIndex);

                                if (null != c)
                                {
                                    //
                                    // get the value only
                                    //
                                    DataTable constTable = lstd.getComponentValuesTable(name);

                                    if (null != constTable)
                                    {
                                        if (constTable.Rows.Count > 0 && constTable.Columns.Count > 0)
                                        {
                                            DataRow row = constTable.Rows[0];
                                            if (null != row && null != row[0])
                                            {
                                                correctValue = row[0].ToString();
                                            }
                                        }
                                    }

                                    c.Enabled = true;
                                    c.Text = comp.getCorrectLayerName(correctValue);
                                }
                                break;

                            case LayerStandard.context.UserDefinedPerCategory:
                                compIndex++;

                                // The automatic and constant-valued rows are left alone. compIndex
                                // has already moved, so the next component still lands on its own
                                // row.
                                if (bIsAutomatic || values == LayerStandard.values.Constant) // fixed
                                {
                                    continue;
                                }

                                // Per-category components are only written in the projection
                                // column; their section cells are not touched by this parse.
                                if (columnIndex != 3)
                                {
                                    c = tablePanel.GetControlFromPosition(columnIndex, compIndex); // ab hier nur user defined

                                    if (c is ComboBox)
                                    {
                                        ComboBox combo = (ComboBox)c;

                                        combo.Enabled = true;                                        

                                        // bValueFound is set only in the omittable fixed-size
                                        // branch, where it means the value was found. If it was
                                        // not found, the combo shows the missing marker.
                                        if (isOmittable)
                                        {
                                            // A missing omittable value sets the combo's text to
                                            // the marker rather than selecting a parsed item.
                                            if (!bValueFound)
                                                combo.Text = textMissing;
                                            else
                                                selectComboBoxItem(combo, correctVal);
                                        }
                                        else
                                        {
                                            selectComboBoxItem(combo, correctVal);
                                        }


                                    }
                                    else
                                    {
                                        c.Enabled = true;
                                        c.Text = correctVal;
                                    }
                                }
                                break;

                            case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                                compIndex++;

                                // Per-representation components are filled in both columns, each
                                // from its own stored name.
                                if (bIsAutomatic || values == LayerStandard.values.Constant) // fixed
                                {
                                    continue;
                                }

                                c = tablePanel.GetControlFromPosition(columnIndex, compIndex);

                                if (c is ComboBox)
                                {
                                    ComboBox combo = (ComboBox)c;

                                    combo.Enabled = true;
                                    if (isOmittable)
                                    {
                                        if (bValueFound)
                                        {
                                            selectComboBoxItem(combo, correctVal);
                                        }
                                        else
                                        {
                                            // The combo is sorted, so the missing marker is selected
                                            // as an item, not as index 0.
                                            combo.SelectedItem = textMissing;
                                        }
                                    }
                                    else
                                    {
                                        selectComboBoxItem(combo, correctVal);
                                    }
                                }
                                else
                                {
                                    c.Enabled = true;
                                    c.Text = correctVal;
                                }

                                break;


                            // Every other context shows the component's wildcard layer name,
                            // whatever the parsed text was.
                            default: // constant value
                                compIndex++;

                                c = tablePanel.GetControlFromPosition(columnIndex, compIndex); // hier nur fixed

                                correctValue = comp.getWildcardLayerName(); // the value defined by wildcard
                                c.Enabled = true;
                                c.Text = correctValue;
                                break;


                        }
                    }

                    {

                        // The color row is second to last; the stored color index is written as
                        // text, which in turn raises the color handler.
                        Control c = tablePanel.GetControlFromPosition(columnIndex, tablePanel.RowCount - 2);
                        c.Text = colorIndex.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // A failure ends filling this column; cells already filled keep their values
                    // and the color may not be written.
                    string exMsg = ex.Message;
                }
            }
        }

        /// <summary>
        /// Joins the values in one column into a layer name and writes it into that column's last
        /// row. User-defined cells contribute their text or selected item value. All other rows
        /// contribute their cell text as it stands. It does nothing while doConstructLayerName is
        /// off or no standard is loaded.
        /// </summary>
        private void constructLayerName(int columnIndex, ref TableLayoutPanel tablePanel)
        {
            if (doConstructLayerName && null != lstd)
            {
                int compIndex = 0;
                int j;

                String layerName = "";
                int i = 0;

                int compCnt = 0;

                // The count identifies the last component, whose omission can trim a trailing
                // delimiter below.
                foreach (LayerStandardComponent comp2 in lstd)
                    compCnt++;

                // Ends up true only when the last component is omittable and its combo shows the
                // missing marker.
                bool bLastOmittable = false;

                foreach (LayerStandardComponent comp in lstd)
                {
                    LayerStandard.context context = comp.getContext();
                    bool isOmittable = comp.isOmittable();
                    bool bOmmitted = false;
                    Control control;

                    switch (context)
                    {
                        case LayerStandard.context.UserDefinedPerCategory:
                        case LayerStandard.context.UserDefinedPerCategoryAndRepresentation:
                            compIndex++;
                            int maxLen = comp.getLength();
                            bool isOpt = comp.isOptional();
                            bool isFixed = comp.isFixedSize();
                            string delimiter = comp.getDelimiter();
                            if (null == delimiter)
                            {
                                delimiter = "";
                            }
                            String val = "";
                            // compIndex was advanced first, so it is the component's table row
                            // (index + 1).
                            control = tablePanel.GetControlFromPosition(columnIndex, compIndex); // user defined

                            if (control is ComboBox)
                            {
                                ComboBox cm = (ComboBox)control;
                                // Choosing the missing marker on an omittable combo contributes
                                // nothing, not even its delimiter.
                                if (isOmittable && cm.Text.CompareTo(textMissing) == 0)
                                {
                                    val = "";
                                    bOmmitted = true;
                                }
                                else
                                {
                                    bOmmitted = false;
                                    // The selected item's getVal supplies the value. A selection
                                    // that is not a ComboBoxItem, or no selection, would not be
                                    // handled by this cast and check.
                                    ComboBoxItem cbo = (ComboBoxItem)cm.SelectedItem;
                                    if (null != cbo)
                                        val = cbo.getVal();
                                }
                            }
                            else if (control is TextBox)
                            {
                                val = control.Text;
                            }

                            // Only the text before the first '|' is kept; for example
                            // "AR|Architecture" gives "AR".
                            j = val.IndexOf('|');
                            if (-1 != j)
                            {
                                val = val.Substring(0, j);
                            }

                            // An omittable component puts its delimiter before a non-empty value,
                            // the reverse of the parser's delimiter-then-value rule. Other
                            // components are formatted by getCorrectLayerName.
                            if (isOmittable)
                            {
                                if (val.Length > 0)
                                    layerName += delimiter;
                            }
                            else
                            {
                                val = comp.getCorrectLayerName(val);
                            }

                            layerName += val;
                            break;

                        // Automatic, constant and wildcard rows add their cell text unchanged.
                        default: // constant value
                            compIndex++;
                            control = tablePanel.GetControlFromPosition(columnIndex, compIndex); // ab hier nur fixed
                            layerName += control.Text;
                            break;
                    }

                    // Only the last iteration can set this. Earlier components always leave it
                    // false, so the final value reflects the last component alone.
                    bLastOmittable = (isOmittable && i == compCnt - 1) ? bOmmitted : false;

                    i++;
                }

                // The last row holds the layer name; writing it raises that cell's layer-name
                // handler, which stores the name on the selected node.
                int finalLayerRow = tablePanel.RowCount - 1;

                TextBox tb = (TextBox)tablePanel.GetControlFromPosition(columnIndex, finalLayerRow);

                // When the last omittable component is omitted and there are more than two
                // components, any trailing delimiter left by the previous variable-length
                // component is removed.
                if (bLastOmittable && compCnt > 2)
                {
                    //
                    // find delimiter
                    //
                    LayerStandardComponent prevComp = lstd.getComponent(compCnt - 2);

                    if (!prevComp.isFixedSize())
                    {
                        String delim = prevComp.getDelimiter();

                        // Everything from the last occurrence of that delimiter is cut. For
                        // example, "AR-WALL-" with "-" becomes "AR-WALL".
                        int lastDelimIndex = layerName.LastIndexOf(delim);
                        if (-1 != lastDelimIndex)
                            layerName = layerName.Substring(0, lastDelimIndex);
                    }
                }

                tb.Text = layerName;
            }
        }

        /// <summary>
        /// Copies every projection cell to the section cell in the same row. It runs from the first
        /// component row through the color row, but not the layer-name row. Each section change
        /// raises that cell's handlers, so the section name and color update through them.
        /// </summary>
        private void btn_copyAllLayerSettings(object sender, EventArgs e)
        {
            // first column with input data
            for (int i = 1; i < tableLayersProjection.RowCount - 1; i++)
            {
                Control projection = tableLayersProjection.GetControlFromPosition(1, i);
                Control section = tableLayersProjection.GetControlFromPosition(3, i);

                // Combo to combo copies the value; any other pairing copies the visible text.
                if (projection is ComboBox)
                {
                    if (section is ComboBox)
                    {
                        String sProj = projection.Text;
                        // The missing marker is inserted as a plain string, so it is not a
                        // ComboBoxItem. sProj then keeps the combo's text, which lets the
                        // textMissing comparison match.
                        Object selected = ((ComboBox)projection).SelectedItem;
                        if (null != selected && selected is ComboBoxItem)
                        {
                            ComboBoxItem item = (ComboBoxItem)selected;
                            sProj = item.getVal();
                        }

                        // The marker is set as text on the section combo instead of being looked
                        // up as a value.
                        if (sProj.CompareTo(textMissing) == 0)
                        {
                            ComboBox cmb = (ComboBox)section;
                            if (null != cmb)
                                cmb.Text = textMissing;
                        }
                        else
                            selectComboBoxItem((ComboBox)section, sProj);
                    }
                    else
                        section.Text = (null != projection && null != projection.Text) ? projection.Text : "";
                }
                else
                {
                    // Rows without a section control are skipped; a null projection text copies as
                    // empty.
                    if (null != section)
                        section.Text = (null != projection && null != projection.Text) ? projection.Text : "";
                }
            }
        }
    }
}
