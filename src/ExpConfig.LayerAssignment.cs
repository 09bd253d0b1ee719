/*
 * Drives the layer-assignment pages of the export settings dialog: row copy buttons and control
 * builders for a TableLayoutPanel, a category tree loaded from a layer-assignment DataTable, and
 * the walls and material grids. createCategoryTree fills treeLayer and treeNodeToDataRow, and each
 * node's Tag holds a layerInfoStruct that edits change in place. checkMod_tabLayerGeneral compares
 * those structs with their mapped rows to switch butApply. update_tabLayerGeneral writes the
 * assigned nodes back to the table and the file. On entering the walls tab, wall types from the
 * document, material values from the layer standard and two CSV files fill dgvWalls and dgMat
 * while bInInit holds off change tracking.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Linq;
using System.Xml.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace RevitToDWG
{
    public partial class ExpConfig : Form
    {
        /// <summary>
        /// Copies the choice in column 1 of the clicked button's row into column 3. For a combo
        /// target, the code value of the selected ComboBoxItem is looked up among the target's
        /// items. The textMissing value is set as Text instead of being searched for. A target of
        /// any other control type just takes the column-1 text.
        /// </summary>
        private void btn_copyLayerSettingComboBox(object sender, EventArgs e)
        {
            Button senderBtn = (Button)sender;
            // GetRow of the sending button finds its row, so one handler can serve every row's
            // copy button.
            int row = tableLayersProjection.GetRow(senderBtn);
            // The cast throws if column 1 holds a control other than a ComboBox; an empty cell
            // gives null, which is handled below.
            ComboBox cmb1 = (ComboBox)tableLayersProjection.GetControlFromPosition(1, row);
            Control cont2 = tableLayersProjection.GetControlFromPosition(3, row);
            if (cont2 == null) return;
            if (cont2 is ComboBox)
            {
                if (cmb1 == null) return;
                String txt1 = cmb1.Text;
                object selecteditem = cmb1.SelectedItem;
                // The item's getVal code is preferred over cmb1.Text, which shows the item as
                // displayed rather than its stored value.
                if (selecteditem != null && selecteditem is ComboBoxItem)
                {
                    txt1 = ((ComboBoxItem)selecteditem).getVal();
                }
                if (txt1.CompareTo(textMissing) == 0)
                {
                    ComboBox cmb2 = (ComboBox)cont2;
                    if (cmb2 != null) cmb2.Text = textMissing;
                }
                else
                {
                    selectComboBoxItem((ComboBox)cont2, txt1);
                }
            }
            else
            {
                // A null column-1 combo or null text gives an empty string rather than copying
                // null.
                cont2.Text = cmb1 == null || cmb1.Text == null ? "" : cmb1.Text;
            }
        }
        /// <summary>
        /// Selects the first ComboBoxItem whose getVal equals text exactly, with a case-sensitive
        /// Equals; items of other types are ignored. When nothing matches, the selection is cleared
        /// so the previous value does not linger. Example: for items with values "A" and "B" and
        /// text "C", SelectedItem ends up null.
        /// </summary>
        private void selectComboBoxItem(ComboBox cb, string text)
        {
            bool bFound = false;
            foreach (object item in cb.Items)
            {
                if (item != null && item is ComboBoxItem)
                {
                    ComboBoxItem cmbi = (ComboBoxItem)item;
                    if (cmbi.getVal().Equals(text))
                    {
                        cb.SelectedItem = cmbi;
                        bFound = true;
                        break;
                    }
                }
            }
            if (!bFound)
            {
                cb.SelectedItem = null;
            }
        }
        /// <summary>
        /// Runs when a fixed text in the projection table changes. It rebuilds the composed layer
        /// name first. If the row has a context-dependent list, that list is refreshed from the
        /// column-1 text. Last, the text is mirrored into column 3.
        /// </summary>
        private void projectionFixedTextChanged(object sender, EventArgs e)
        {
            constructLayerName(1, ref tableLayersProjection);

            int row = tableLayersProjection.GetRow((Control)sender);
            Control cont1 = tableLayersProjection.GetControlFromPosition(1, row);
            Control cont2 = tableLayersProjection.GetControlFromPosition(3, row);
            // Keys of bHasDependantContextDict are table rows minus one, so row 1 uses key 0. The
            // dictionary indexer throws for a missing key, so every row that can raise this event
            // needs an entry.
            int iRow = row - 1;
            if(bHasDependantContextDict[iRow])
            {
                updateContextDependantList(cont1.Text, iRow, 1);
            }

            if (cont2 != null) cont2.Text = cont1 == null || cont1.Text == null ? "" : cont1.Text;
        }

        /// <summary>
        /// The same copy as the combo version, for rows whose columns 1 and 3 are TextBoxes; either
        /// cast throws if the cell holds another control type.
        /// </summary>
        private void btn_copyLayerSettingTextBox(object sender, EventArgs e)
        {
            Button senderBtn = (Button) sender;
            int row = tableLayersProjection.GetRow(senderBtn);
            TextBox cont1 = (TextBox)tableLayersProjection.GetControlFromPosition(1, row);
            TextBox cont2 = (TextBox)tableLayersProjection.GetControlFromPosition(3, row);
            if (cont2 != null)  cont2.Text = cont1 == null || cont1.Text == null ? "" : cont1.Text;
        }
        /// <summary>
        /// Creates a label and places it in the given column and row cell; the label is returned so
        /// the caller can configure it further.
        /// </summary>
        private Label addLabel(String text, Int32 colIndex, Int32 rowIndex, ref TableLayoutPanel tablePanel)
        {
            Label label = new Label();
            label.Text = text;

            tablePanel.Controls.Add(label, colIndex, rowIndex);
            return label;
        }

        /// <summary>
        /// Dock Fill makes the box stretch with its column; readOnly lets callers show values that
        /// cannot be typed over.
        /// </summary>
        private TextBox addTextBox(String text, Int32 colIndex, Int32 rowIndex, bool readOnly, ref TableLayoutPanel tablePanel)
        {
            TextBox textbox = new TextBox();
            textbox.Text = text;
            textbox.ReadOnly = readOnly;
            textbox.Dock = DockStyle.Fill;

            tablePanel.Controls.Add(textbox, colIndex, rowIndex);

            return textbox;
        }

        /// <summary>
        /// Creates a button in the given cell and returns it so the caller can attach its Click
        /// handler.
        /// </summary>
        private Button addButton(String btnText, Int32 colIndex, Int32 rowIndex, ref TableLayoutPanel tablePanel)
        {
            Button button = new Button();
            button.Text = btnText;
            tablePanel.Controls.Add(button, colIndex, rowIndex);
            return button;
        }

        /// <summary>
        /// Builds a DropDownList combo, so only listed values can be chosen. For each table row,
        /// the columns named by the enum members value and desc supply the code and the display
        /// text of a ComboBoxItem, keeping the table's row order. Example: if value and desc are
        /// members named Value and Desc, each row's "Value" and "Desc" cells become one item.
        /// </summary>
        private ComboBox addComboBox(ref DataTable validValues, Int32 colIndex, Int32 rowIndex,
                                    Type enumType, object value, object desc,
                                     ref TableLayoutPanel tablePanel)
        {
            ComboBox cb = new System.Windows.Forms.ComboBox();
            cb.Dock = System.Windows.Forms.DockStyle.Fill;
            cb.Font = layerFont;
            cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            foreach (DataRow dr in validValues.Rows)
            {
                String valueStr = dr[System.Enum.GetName(enumType, value)].ToString();
                String descStr = dr[System.Enum.GetName(enumType, desc)].ToString();
                cb.Items.Add(new ComboBoxItem(valueStr, descStr));
            }
            tablePanel.Controls.Add(cb, colIndex, rowIndex);
            return cb;
        }

        // entry point to create the category tree from data in layerAssignmentTable
        private void createCategoryTree(ref System.Data.DataTable layerAssignmentTable)
        {
            // A fresh map is made on each load. Only nodes built from table rows get an entry;
            // checkMod_treeNode uses that entry to tell loaded assignments apart from newly
            // assigned nodes.
            treeNodeToDataRow = new Dictionary<TreeNode, DataRow>();  // tre implies modifCat
            string sOriginal, sNode, sParent;
            // sParent keeps its value across iterations and is set only when a subcategory is met.
            sOriginal = sParent = "";
            treeLayer.Nodes.Clear();
            treeLayer.ShowLines = true;
            bool bTopLevel;

            // The three root nodes sit at indexes 0, 1 and 2, so a categoryType value selects its
            // root directly through types[categoryType].
            TreeNode[] types = new TreeNode[]{
                    new TreeNode(rm.GetString("CAT_TYPE_MODEL", curCulture)),
                    new TreeNode(rm.GetString("CAT_TYPE_ANNOTATION", curCulture)),
                    new TreeNode(rm.GetString("CAT_TYPE_ANAYTICAL", curCulture))
                };
            foreach (TreeNode t in types)
                treeLayer.Nodes.Add(t);

            Dictionary<String, TreeNode> catTrees = new Dictionary<string, TreeNode>();
            layerInfoStruct parentLayerInfoStruct = null;

            // Ids placed in the tree are collected here; subcategory insertion and the second pass
            // both skip any id already in this list.
            List<Int32> layerAssigned = new List<int>();
            // first create list to list already assigned categories
            // this is necessary to prevent entering subcategories that
            // have already been assigned from higher categories
            Dictionary<int, int> catIdToRow = new Dictionary<int, int>();
            // For a repeated id, the index of its first row is kept; only membership is tested
            // below.
            for (int i = 0; i < layerAssignmentTable.Rows.Count; i++)
            {
                DataRow dr = layerAssignmentTable.Rows[i];
                int catId = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)];
                if (catIdToRow.ContainsKey(catId)) continue;
                catIdToRow.Add(catId, i);
            }


            // create the category table from the layerAssignmentTable
            foreach (DataRow dr in layerAssignmentTable.Rows)
            {
                // Cells are read by enum member name and unboxed straight to int, so each must
                // hold an Int32; DBNull or another type throws InvalidCastException.
                int catId = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)];
                int specialType = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)];
                int categoryType = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CategoryType)];
                int col = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)];
                int colSec = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)];
                String Layer = dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString();
                String LayerSec = dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)].ToString();

                // Rows whose categoryType has no root node are dropped, since the value indexes
                // types.
                if (categoryType < 0 || categoryType >= types.Length) continue;  // this should not happen

                if(categoriesToSkip.Contains(catId))
                {
                    continue;
                }

                Category c;
                try
                {
                    // get_Item throws for an id the document's categories don't know; such rows
                    // are skipped instead of aborting the whole load.
                    c = categories.get_Item((BuiltInCategory)catId);
                }
                catch
                {
                    continue;
                }
                if (c == null) continue;  // don't know why we could be in this situation, but can happen

                layerAssigned.Add(catId);

                // Wall rows are always top level, and their label depends on specialType.
                // notSpecial shows the category name and the four other cases show a localized
                // resource string, so one wall category id can appear as several separate nodes.
                // For any other specialType, sOriginal keeps the previous row's label.
                if (catId == (int)BuiltInCategory.OST_Walls)
                {
                    bTopLevel = true;
                    switch (specialType)
                    {
                        case (int)LayerAssignment.rowsSpecial.notSpecial:
                            sOriginal = c.Name;
                            break;
                        case (int)LayerAssignment.rowsSpecial.FramingTags:
                            sOriginal = rm.GetString("SPECIAL_TYPE1", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.beamSpacingAndJoistSize:
                            sOriginal = rm.GetString("SPECIAL_TYPE2", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.beamSpacing:
                            sOriginal = rm.GetString("SPECIAL_TYPE3", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.joistSize:
                            sOriginal = rm.GetString("SPECIAL_TYPE4", curCulture);
                            break;
                    }
                }
                else
                {
                    // A category with a Parent is a subcategory; its parent's name is later used
                    // to find the parent node in catTrees.
                    bTopLevel = c.Parent == null;
                    if (bTopLevel)
                    {
                        sOriginal = c.Name;
                    }
                    else
                    {
                        sParent = c.Parent.Name;
                        sOriginal = c.Name;
                    }
                }
                layerInfoStruct li = new layerInfoStruct();
                li.bLayerAssigned = true;
                li.catId = catId;
                li.col = col;
                li.colSec = colSec;
                li.Layer = Layer;
                li.LayerSec = LayerSec;
                li.specialType = specialType;
                li.categoryType = categoryType;

                // The table's categoryType still decides which root gets the node. When the
                // mapping for the category's own CategoryType disagrees, li.categoryType takes the
                // mapped value, and that value is written on save. Example: a row says 1 but the
                // mapping gives 0, so the node sits under root 1 and li.categoryType becomes 0.
                int catType = (int)c.CategoryType;
                if (category_CategoryTypeToLayerTable_CategoryType.ContainsKey(catType))
                {
                    if (category_CategoryTypeToLayerTable_CategoryType[catType] != categoryType)
                    {
                        li.categoryType = category_CategoryTypeToLayerTable_CategoryType[catType];
                    }
                }

                // A top-level node goes under its type root and becomes parentLayerInfoStruct for
                // later subcategory rows. It is registered in catTrees by name, and the first node
                // with a given name wins.
                if (bTopLevel)
                {
                    TreeNode newNode = new TreeNode(sOriginal);
                    newNode.Tag = li;
                    treeNodeToDataRow.Add(newNode, dr);
                    types[categoryType].Nodes.Add(newNode);
                    if (!catTrees.ContainsKey(sOriginal)) catTrees.Add(sOriginal, newNode);
                    li.parent = null;
                    parentLayerInfoStruct = li;

                    // check if there are subcategories and enter them
                    CategoryNameMap cnmSub = c.SubCategories;
                    // Subcategories of a listed category become unassigned children that inherit
                    // its categoryType and point to li as parent. Those with a row of their own
                    // are skipped here because that row adds them. These children get no
                    // treeNodeToDataRow entry.
                    CategoryNameMapIterator cnmItSub = cnmSub.ForwardIterator();
                    while (cnmItSub.MoveNext())
                    {
                        Category subCat = (Category)cnmItSub.Current;
                        if (layerAssigned.Contains(subCat.Id.IntegerValue)) continue;
                        // skip unwanted subcategories from adding to the tree
                        if (categoriesToSkip.Contains(subCat.Id.IntegerValue))
                        {
                            continue;
                        }
                        if (catIdToRow.ContainsKey(subCat.Id.IntegerValue))
                        {
                            continue;
                        }
                        TreeNode node = new TreeNode(subCat.Name);
                        layerInfoStruct liSub = new layerInfoStruct();
                        liSub.bLayerAssigned = false;
                        liSub.catId = subCat.Id.IntegerValue;
                        liSub.col = 0;
                        liSub.colSec = 0;
                        liSub.Layer = "";
                        liSub.LayerSec = "";
                        liSub.specialType = (int)LayerAssignment.rowsSpecial.notSpecial;
                        liSub.categoryType = categoryType;
                        liSub.parent = li;
                        node.Tag = liSub;
                        newNode.Nodes.Add(node);
                        layerAssigned.Add(subCat.Id.IntegerValue);
                    }

                }
                else
                {
                    // A subcategory row whose parent name has no node yet is dropped, so a
                    // parent's row must come before its subcategories' rows.
                    if (!catTrees.ContainsKey(sParent))
                    {
                        continue;
                    }

                    TreeNode node = new TreeNode(sOriginal);
                    catTrees[sParent].Nodes.Add(node);
                    node.Tag = li;
                    treeNodeToDataRow.Add(node, dr);
                    // li.parent is the last top-level struct seen, which is the struct in
                    // catTrees[sParent] when each subcategory row directly follows its parent's
                    // rows.
                    li.parent = parentLayerInfoStruct;
                }
            }

            // A second pass adds document categories that the table does not list, all as
            // unassigned nodes. Only top-level categories with an id of zero or less, not skipped
            // and not yet placed, are handled.
            foreach (Category c in categories)
            {
                Int32 intId = c.Id.IntegerValue;
                if (layerAssigned.Contains(intId)) continue;
                if (c.Parent != null) continue;  // wait that we process the parents
                if (intId > 0) continue; // do not process the model categories
                if (categoriesToSkip.Contains(intId))
                {
                    continue;
                }

                CategoryNameMap cnmSub = c.SubCategories;
                CategoryNameMapIterator cnmItSub = cnmSub.ForwardIterator();
                int categoryType = (int)c.CategoryType;
                // Categories whose CategoryType has no mapping stay out of the tree altogether.
                if (!category_CategoryTypeToLayerTable_CategoryType.ContainsKey(categoryType)) continue;
                categoryType = category_CategoryTypeToLayerTable_CategoryType[categoryType];

                bTopLevel = c.Parent == null;

                if (bTopLevel)
                {
                    sOriginal = c.Name;
                }
                else
                {
                    sParent = c.Parent.Name;
                    sOriginal = c.Name;
                }

                TreeNode newNode = new TreeNode(sOriginal);
                layerInfoStruct li = new layerInfoStruct();
                li.bLayerAssigned = false;
                li.catId = intId;
                li.col = 0;
                li.colSec = 0;
                li.Layer = "";
                li.LayerSec = "";
                li.specialType = (int)LayerAssignment.rowsSpecial.notSpecial;
                li.categoryType = categoryType;
                newNode.Tag = li;

                // The mapped type must index one of the three roots. Otherwise the value is shown
                // in a message box and the node is not attached, though it is still registered in
                // catTrees.
                if (categoryType < 0 || categoryType > 2)
                {
                    MessageBox.Show("CategoryType: " + categoryType.ToString());
                }
                else
                {
                    types[categoryType].Nodes.Add(newNode);
                }

                if (!catTrees.ContainsKey(sOriginal)) catTrees.Add(sOriginal, newNode);

                // Subcategories already placed or listed in categoriesToSkip are skipped; the rest
                // become unassigned children of the new node.
                while (cnmItSub.MoveNext())
                {
                    Category subCat = (Category)cnmItSub.Current;
                    if (layerAssigned.Contains(subCat.Id.IntegerValue)) continue;
                    if (categoriesToSkip.Contains(subCat.Id.IntegerValue))
                    {
                        continue;
                    }
                    TreeNode node = new TreeNode(subCat.Name);
                    layerInfoStruct liSub = new layerInfoStruct();
                    liSub.bLayerAssigned = false;
                    liSub.catId = subCat.Id.IntegerValue;
                    liSub.col = 0;
                    liSub.colSec = 0;
                    liSub.Layer = "";
                    liSub.LayerSec = "";
                    liSub.specialType = (int)LayerAssignment.rowsSpecial.notSpecial;
                    liSub.categoryType = categoryType;
                    liSub.parent = li;
                    node.Tag = liSub;
                    newNode.Nodes.Add(node);
                }
            }
            // Sorting happens after all insertion, so the tree is alphabetical at every level
            // whatever the order of table rows.
            treeLayer.Sort();
        }

        /// <summary>
        /// Fills the layer-to-category and category-to-layer/colour dictionaries for top-level
        /// categories and wall rows, using the same labels as the tree. In each direction the first
        /// occurrence wins: a layer used by two categories maps back to the first one, and a
        /// category listed twice keeps its first layer and colour. dictCatToCol is only added
        /// together with dictCatToLayer, so the two hold the same keys.
        /// </summary>
        private void createLayerCatAssignments(ref System.Data.DataTable layerAssignmentTable)
        {
            String sOriginal = "";
            Boolean bTopLevel;
            foreach (DataRow dr in layerAssignmentTable.Rows)
            {
                // The same read-by-name and unboxing as in createCategoryTree, so each cell must
                // hold an Int32.
                Int32 intId = (Int32)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)];
                Int32 specialLayer = (int)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)];
                Int32 col = (Int32)dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)];
                String layerName = dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString();
                Category c;
                try
                {
                    c = categories.get_Item((BuiltInCategory)intId);
                }
                catch
                {
                    continue;
                }
                if (c == null) continue;

                if (intId == (int)BuiltInCategory.OST_Walls)
                {
                    bTopLevel = true;
                    switch (specialLayer)
                    {
                        case (int)LayerAssignment.rowsSpecial.notSpecial:
                            sOriginal = c.Name;
                            break;
                        case (int)LayerAssignment.rowsSpecial.FramingTags:
                            sOriginal = rm.GetString("SPECIAL_TYPE1", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.beamSpacingAndJoistSize:
                            sOriginal = rm.GetString("SPECIAL_TYPE2", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.beamSpacing:
                            sOriginal = rm.GetString("SPECIAL_TYPE3", curCulture);
                            break;
                        case (int)LayerAssignment.rowsSpecial.joistSize:
                            sOriginal = rm.GetString("SPECIAL_TYPE4", curCulture);
                            break;
                    }
                }
                else
                {
                    bTopLevel = c.Parent == null;
                    if (!bTopLevel) continue;  // skip subcategories. They will be added separetly
                    sOriginal = c.Name;
                    // Categories with an empty name are skipped so that "" never becomes a
                    // dictionary key.
                    if (sOriginal.Length == 0)
                    {
                        continue;
                    }
                }
                if (!dictLayerToCat.ContainsKey(layerName)) dictLayerToCat.Add(layerName, sOriginal);
                if (!dictCatToLayer.ContainsKey(sOriginal))
                {
                    dictCatToLayer.Add(sOriginal, layerName);
                    dictCatToCol.Add(sOriginal, col);
                }
            }
        }

        /// <summary>
        /// Value changes made while the grids are being filled must not mark the dialog as
        /// modified; bInInit blocks them.
        /// </summary>
        private void dgvLayers_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (bInInit) return;
            butApply.Enabled = true;
        }

        /// <summary>
        /// Returns true in every case, so this tab never blocks applying.
        /// </summary>
        private bool check_tabLayerGeneral()
        {
            bool bValid = true;
            return bValid;
        }

        /// <summary>
        /// butApply is disabled only when writeLayerAssignmentFile reports success, so a failed
        /// write leaves the changes marked as pending.
        /// </summary>
        private void update_tabLayerGeneral()
        {

            LayerAssignment la = curSetting.getLayerAssignment();
            System.Data.DataTable layerAssignmentTable = la.getDataTable();
            // The table is rebuilt from the tree, so rows for categories not in the tree are lost
            // when saved; updateAssignmentTable maps each node to its new row, as the cleared rows
            // are gone.
            layerAssignmentTable.Rows.Clear();
            // Walks the three type roots; their Tags are never set to a layerInfoStruct, so only
            // their descendants produce rows.
            foreach (TreeNode node in treeLayer.Nodes)
            {
                updateAssignmentTable(ref layerAssignmentTable, node);
            }
            if (curSetting.writeLayerAssignmentFile())
            {
                butApply.Enabled = false;
            }
        }

        /// <summary>
        /// Depth-first, pre-order: a node's row is added before its children's rows. Parents
        /// therefore precede subcategories in the written table, which createCategoryTree needs on
        /// the next load.
        /// </summary>
        private void updateAssignmentTable(ref System.Data.DataTable dt, TreeNode node)
        {
            if (node.Tag != null && node.Tag is layerInfoStruct)
            {
                layerInfoStruct li = (layerInfoStruct)node.Tag;
                if (li.bLayerAssigned)
                {
                    System.Data.DataRow dr = dt.NewRow();
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CategoryType)] = li.categoryType;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.CatID)] = li.catId;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)] = li.col;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)] = li.colSec;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)] = li.Layer;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)] = li.LayerSec;
                    dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.SpecialType)] = li.specialType;
                    dt.Rows.Add(dr);
                    // The indexer replaces an existing entry and also adds one for nodes assigned
                    // after loading, so the next modification check compares against the rows just
                    // written.
                    treeNodeToDataRow[node] = dr;
                }
            }
            foreach (TreeNode subNode in node.Nodes) updateAssignmentTable(ref dt, subNode);
        }

        /// <summary>
        /// Apply is enabled as soon as any node differs, and the search stops at the first modified
        /// node.
        /// </summary>
        private void checkMod_tabLayerGeneral()
        {
            foreach (TreeNode node in treeLayer.Nodes)
            {
                if (checkMod_treeNode(node))
                {
                    butApply.Enabled = true;
                    return;
                }
            }
            butApply.Enabled = false;
        }

        /// <summary>
        /// Returns true at the first difference found in the subtree. A node with a mapped row is
        /// compared on Layer, LayerSec and both colours; specialType and categoryType are not
        /// compared. A node without a row counts as modified once it has become assigned. Example:
        /// an unassigned subcategory given a layer by butAssingSub has bLayerAssigned true and no
        /// map entry, so it counts as modified.
        /// </summary>
        private bool checkMod_treeNode(TreeNode node)
        {
            if (node != null && node.Tag != null && node.Tag is layerInfoStruct)
            {
                layerInfoStruct li = (layerInfoStruct)node.Tag;
                DataRow dr;
                if (treeNodeToDataRow.TryGetValue(node, out dr))
                {
                    if (dr != null)
                    {
                        if (!li.Layer.Equals(dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Layer)].ToString())) return true;
                        if (!li.LayerSec.Equals(dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.LayerSec)].ToString())) return true;
                        // Colour cells are parsed through ToString and int.Parse, so a non-numeric
                        // cell throws FormatException.
                        if (!li.col.Equals(int.Parse(dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.Color)].ToString()))) return true;
                        if (!li.colSec.Equals(int.Parse(dr[System.Enum.GetName(typeof(LayerAssignment.cols), LayerAssignment.cols.ColorSec)].ToString()))) return true;
                    }
                }
                else
                {
                    // An unassigned node goes on to its subtree, whose nodes may be assigned.
                    if (li.bLayerAssigned) return true;
                }
            }
            foreach (TreeNode subNode in node.Nodes) if (checkMod_treeNode(subNode)) return true;
            return false;
        }

        /// <summary>
        /// One flag tracks the last action taken on the whole tree, not the expanded state of
        /// single nodes.
        /// </summary>
        private void butExpand_Click(object sender, EventArgs e)
        {
            if (!treeLayerExpanded)
            {
                treeLayer.ExpandAll();
            }
            else
            {
                treeLayer.CollapseAll();
            }
            treeLayerExpanded = !treeLayerExpanded;
        }

        /// <summary>
        /// Copies the selected node's layer names and colours to all its descendants and marks them
        /// assigned, but only if the selected node is itself assigned. The cast throws if Tag holds
        /// another type. A root node has a null Tag, so nothing happens when a root is selected.
        /// </summary>
        private void butAssingSub_Click(object sender, EventArgs e)
        {
            if (treeLayer.SelectedNode != null)
            {
                layerInfoStruct li = (layerInfoStruct)treeLayer.SelectedNode.Tag;
                if (li != null && treeLayer.SelectedNode.Nodes != null && li.bLayerAssigned)
                {
                    foreach (TreeNode node in treeLayer.SelectedNode.Nodes)
                    {
                        assignToSubNodes(node, li);
                    }
                    butApply.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Recurses through the whole subtree; a node with a null Tag is left unchanged, but its
        /// children are still updated. specialType and categoryType keep their own values.
        /// </summary>
        private void assignToSubNodes(TreeNode node, layerInfoStruct info)
        {
            if (node != null && info != null)
            {
                layerInfoStruct li = (layerInfoStruct)node.Tag;
                if (li != null)
                {
                    li.col = info.col;
                    li.colSec = info.colSec;
                    li.Layer = info.Layer;
                    li.LayerSec = info.LayerSec;
                    li.bLayerAssigned = true;
                }
                foreach(TreeNode subNode in node.Nodes)
                {
                    assignToSubNodes(subNode, info);
                }
            }
        }

        private void tabLayerWalls_Enter(object sender, EventArgs e)
        {
            // Focus coming back into the tab already shown (Mono raises Enter again when focus
            // moves between its grids) must not reload it over pending edits.
            if ((tabs)propSheet.SelectedIndex == iLastActiveTab) return;
            CheckChanges(); // This is also done when leaving the tabLayerGeneral but this is necessary when returning on it.
            string wallTypeName, wallMaterial;
            ConfigSettings confSetting = ReviToDWG_App.configManager.GetCurSetting();
            // With wall processing turned off, the tab is disabled and nothing is loaded.
            if (!confSetting.getbDoWallPP())
            {
                Utils.MsgForm("WALLS_DISABLED");
                tabLayerWalls.Enabled = false;
                return;
            }
            tabLayerWalls.Enabled = true;
            // Suppresses change tracking while the grids are filled; every early return below
            // clears it again.
            bInInit = true;
            radioWallLayers.Checked = confSetting.getbDoWallLayers();
            radioWallMat.Checked = !curSetting.getbDoWallLayers();

            // Collecting the Walls and their Mat
            if(Type_Mat_Assignment == null) Type_Mat_Assignment = new Dictionary<string, string>();
            else Type_Mat_Assignment.Clear();  // locale can change...
            List<string> keyListType, keyListMat;
            Dictionary<string, string> matNameList = new Dictionary<string, string>();
            List<List<string>> columnChoices = new List<List<string>>();
            string curDir = ReviToDWG_App.configManager.getCurConfigDir();
            if (lstd == null) lstd = ReviToDWG_App.configManager.getCurrentLayerStandard();
            if(lstd == null)
            {
                Utils.MsgForm("NO_LAYER_STANDARD");
                tabLayerWalls.Enabled = false;
                bInInit = false;
                return;
            }

            FilteredElementCollector fec = 
                new FilteredElementCollector(dbDoc);
            ElementClassFilter filter = new ElementClassFilter(typeof(Wall));
            fec.WherePasses(filter);
            int nElem = fec.Count();
            FilteredElementIterator fei = fec.GetElementIterator();
            // One entry is made per distinct wall.Name; the first wall found with a given name
            // decides the material recorded for it.
            while(fei.MoveNext()) {
                Wall wall = fei.Current as Wall;
                if(wall == null) continue;

                wallTypeName = wall.Name;
                if(Type_Mat_Assignment.ContainsKey(wallTypeName)) continue;
                wallMaterial = PPUtils.getWallMaterial(doc, wall);
                Type_Mat_Assignment.Add(wallTypeName, wallMaterial);
            }

            keyListMat = new List<string>();
            // reading the context associated with material
            LayerStandard.values componentVal;
            DataTable componentValTable;
            // Every layer standard component with the Material context adds its rows as "value |
            // desc" strings; these become the choices for dgMat's second column.
            foreach (LayerStandardComponent component in lstd)
            {
                if(component.getContext() == LayerStandard.context.Material)
                {
                    componentVal = component.getValues();
                    componentValTable = lstd.getComponentValuesTable(component.getComponentName());
                    foreach(DataRow dr in componentValTable.Rows)
                    {
                        string val = dr["Value"].ToString();
                        string Desc = dr["Desc"].ToString();
                        keyListMat.Add(val + " | " + Desc);
                    }
                }
            }

            // Without any material choices the material grid cannot be filled, so the tab is
            // disabled.
            if(keyListMat.Count == 0)
            {
                Utils.MsgForm("NO_MAT_CONTEXT");
                tabLayerWalls.Enabled = false;
                bInInit = false;
                return;
            }

            materialAssignments = new Dictionary<string, string>();
            // The keys of materialAssignments become both the choice list of the walls grid and
            // dgMat's first column.
            getMaterials(ref materialAssignments);
            keyListType = new List<string>();

            foreach (KeyValuePair<string, string> kvp in materialAssignments) keyListType.Add(kvp.Key);

            // Fill dgvWalls
            string wallLayerAssignmentFileName = curDir + "Wall_Assignments.csv";
            // If the wall assignment CSV is missing, the user may have it created with just its
            // header line of ';'-separated name:type columns. Answering no leaves it missing, and
            // the load below then decides whether the tab stays enabled.
            if (!File.Exists(wallLayerAssignmentFileName)) {
                if(Utils.MsgYesNoForm("NO_WALLS_ASSIGNMET", true) == DialogResult.Yes) {
                    StreamWriter sw1 = new StreamWriter(wallLayerAssignmentFileName, false, System.Text.Encoding.Default);
                    sw1.WriteLine("Type:string;MatClass:string");
                    sw1.Close();
                }
            }
            if (!Utils.CreateTableFromCSV(wallLayerAssignmentFileName, out dtWallAssignments))
            {
                Utils.MsgForm("WALLS_DISABLED");
                tabLayerWalls.Enabled = false;
                bInInit = false;
                return;
            }

            dgvWalls.Rows.Clear();
            dgvWalls.Columns.Clear();
            DataGridViewTextBoxColumn dt_TextColumn = new DataGridViewTextBoxColumn();
            DataGridViewComboBoxColumn dt_ComboBoxColumn = new DataGridViewComboBoxColumn();
            // The combo column offers exactly the material class keys collected above.
            foreach(string val in keyListType) dt_ComboBoxColumn.Items.Add(val);
            dgvWalls.Columns.Add(dt_TextColumn);
            dgvWalls.Columns.Add(dt_ComboBoxColumn);

            // Sort by Name of the wall type
            Int32 curRow = 0;
            List<string> wallTypeList = Type_Mat_Assignment.Keys.ToList();
            wallTypeList.Sort();
            // One grid row per wall type, in sorted order. If a CSV row with a matching Type
            // exists, the first one found sets column 1, but only when its MatClass is a known
            // key; otherwise the cell stays empty. Without a CSV row, the document's material name
            // for that type is put in.
            foreach (string keyWallName in wallTypeList)
            {
                DataGridViewRow dgRow = new DataGridViewRow();
                dgvWalls.Rows.Add(dgRow);  
                dgvWalls.Rows[curRow].Cells[0].Value = keyWallName;  // the Name of the wall type

                // Is There an assignement in the csv file?
                int assignedMat = -1;
                for(int i = 0; i < dtWallAssignments.Rows.Count; i++) {
                    DataRow drr = dtWallAssignments.Rows[i];
                    if(drr["Type"].ToString().CompareTo(keyWallName) == 0) {
                        assignedMat = i;
                        break;
                    }
                }
                if(assignedMat != -1) {
                    string str = dtWallAssignments.Rows[assignedMat]["MatClass"].ToString();
                    if(materialAssignments.ContainsKey(str)) dgvWalls.Rows[curRow].Cells[1].Value = str;  // Mat to CSI_Code assigned in the csv file
                }
                else {
                    // wall type to material in locale
                    dgvWalls.Rows[curRow].Cells[1].Value = Type_Mat_Assignment[keyWallName];
                }
                curRow++;
            }
            // The usable width is the grid width minus the scrollbar, the row headers and 2
            // pixels, split evenly. Example: width 400, scrollbar 17 and row headers 41 give 340,
            // so each column gets 170.
            Int32 w = dgvWalls.Width - SystemInformation.VerticalScrollBarWidth - dgvWalls.RowHeadersWidth - 2;
            dgvWalls.Columns[0].Width = w / 2;
            dgvWalls.Columns[1].Width = w / 2;
            dgvWalls.Columns[0].HeaderText = rm.GetString("TABLE_WALLS_COL0", curCulture);
            dgvWalls.Columns[1].HeaderText = rm.GetString("TABLE_WALLS_COL1", curCulture);
            dgvWalls.Columns[0].ReadOnly = true;
            dgvWalls.AllowUserToAddRows = false;
            
            // Fill dgMat
            columnChoices.Add(keyListType);
            columnChoices.Add(keyListMat);

            // Unlike the walls file, a missing material CSV is created at once with its header,
            // without asking.
            string matLayerAssignmentFileName = curDir + "Material_Assignments.csv";
            if(!File.Exists(matLayerAssignmentFileName)) {
                StreamWriter sw1 = new StreamWriter(matLayerAssignmentFileName, false, System.Text.Encoding.Default);
                sw1.WriteLine("MatClass:string;Code:string");
                sw1.Close();
            }
            if(!Utils.CreateTableFromCSV(matLayerAssignmentFileName, out dtMatAssignments)) { bInInit = false; return; }

            // The list is emptied before FillComboBoxGrid fills it again, so entries from an
            // earlier visit do not pile up.
            unsusedParameterAttAssignments.Clear();

            // The grid gets its handle before it is filled: Mono rebuilds a grid's rows when its
            // handle is made on showing, which would count as removed rows (no effect on Windows).
            IntPtr dgMatHandle = dgMat.Handle;
            if(!Utils.FillComboBoxGrid(ref dgMat, columnChoices, dtMatAssignments, ref unsusedParameterAttAssignments)) { bInInit = false; return; }
            dgMat.Columns[1].DefaultCellStyle.Font = layerFont;
            w = dgMat.Width - SystemInformation.VerticalScrollBarWidth - dgMat.RowHeadersWidth - 2;
            // The widths are split 49/51 with truncation. Example: w = 300 gives 147 and 153.
            dgMat.Columns[0].Width = (int)(w * 0.49);
            dgMat.Columns[1].Width = (int)(w * 0.51);
            dgMat.Columns[0].HeaderText = rm.GetString("TABLE_MAT_COL0", curCulture);
            dgMat.Columns[1].HeaderText = rm.GetString("TABLE_MAT_COL1", curCulture);
            // After loading, every change flag is reset so that freshly filled grids count as
            // unchanged.
            butApply.Enabled = false;
            bMatSettingsChanged = bOverridesChanged = bMatAssignmentsChanged = false;

            bInInit = false;
        }

        /// <summary>
        /// Stores the cell value before editing so CellEndEdit can tell whether the edit really
        /// changed it.
        /// </summary>
        private void dgvWalls_CellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            cellValueDgvWalls = dgvWalls.CurrentCell.Value;
        }
        private void dgvWalls_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Once set, the flag stays true until the tab reloads, even if a later edit restores
            // the original value. Example: "A" to "B" sets it true; a cell that was null and is
            // still null leaves it false.
            if (bOverridesChanged) return;
            string cellValue_old, cellValue_New; 
            cellValue_old = cellValueDgvWalls == null ? "" : cellValueDgvWalls.ToString();
            if(dgvWalls.CurrentCell.Value != null) {
                cellValue_New = dgvWalls.CurrentCell.Value.ToString();
                bOverridesChanged = cellValue_New.CompareTo(cellValue_old) != 0;
            }
            else
                bOverridesChanged = cellValueDgvWalls == null ? false : true;
            ChangeEnableModeButApply();
        }
        private void dgMat_CellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            cellValueDgWallMat = dgMat.CurrentCell.Value;
        }
        private void dgMat_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Same rule as for dgvWalls: once true, later edits in dgMat do not clear
            // bMatAssignmentsChanged.
            if (bMatAssignmentsChanged) return;
            string cellValue_old, cellValue_New;
            if (cellValueDgWallMat == null) cellValue_old = "";
            else cellValue_old = cellValueDgWallMat.ToString();
            if(dgMat.CurrentCell.Value != null) {
                cellValue_New = dgMat.CurrentCell.Value.ToString();
                bMatAssignmentsChanged = cellValue_New.CompareTo(cellValue_old) != 0;
            }
            else
                bMatAssignmentsChanged = cellValueDgWallMat == null ? false : true;
            ChangeEnableModeButApply();
        }
        /// <summary>
        /// Compares the radio state with the saved setting, so switching back to the stored choice
        /// clears the flag again.
        /// </summary>
        private void radioWallMat_CheckedChanged(object sender, EventArgs e)
        {
            bool bWallLayer = radioWallLayers.Checked;
            bMatSettingsChanged = bWallLayer != ReviToDWG_App.configManager.GetCurSetting().getbDoWallLayers();
            ChangeEnableModeButApply();
        }
    }
}
