/*
 * Handles three parts of the export settings form: the symbol tree and its layer and block-rename
 * assignments, editing of the annotation family grid, and the parameter-to-attribute grid for one
 * annotation definition. tabLayerSymbols_Enter loads SymbolLayerAssignments.csv into
 * dtSymbolLayers, builds the category, family and type tree, and fills the category replacement
 * dictionaries; treeSymbols_AfterSelect then reads those tables to fill the editing controls. All
 * handlers share the bInInit flag, which is set while the code fills controls itself so that the
 * change handlers do not record that as a user edit. The modification flags and the Apply button
 * track unsaved changes across the handlers.
 */
#region Namespaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Resources;
using System.Security.Cryptography;

using System.Windows.Forms;

using Autodesk.Revit.DB;

#endregion

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {
        /// <summary>
        /// Category nodes carry a null Tag, family and type nodes a symbolInfoStruct. A node with a
        /// stored row in dtSymbolLayers gets that row's layer, colour and block options copied onto
        /// its tag. A node without one gets a proposed category and layer, and only Add stores that
        /// proposal.
        /// </summary>
        private void treeSymbols_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode curNode = e.Node;
            int row = -1;

            if (curNode.Tag != null)
            {
                symbolInfoStruct sInfoStructCur = (symbolInfoStruct)curNode.Tag;
                // findRowInSymbolTable gives -1 when the symbol has no stored assignment; that
                // value picks the proposal branch below.
                row = findRowInSymbolTable(sInfoStructCur);
                if (row != -1)
                {
                    DataRow drow = dtSymbolLayers.Rows[row];
                    sInfoStructCur.Layer = drow["Layer"].ToString();
                    // The casts need the table's col column to hold ints and the three flag
                    // columns to hold bools; any other type throws here.
                    sInfoStructCur.col = (int)drow["col"];
                    sInfoStructCur.blockName = drow["BlockName"].ToString();
                    sInfoStructCur.bModifyBlock = (bool)drow["bModifyBlock"];
                    sInfoStructCur.bAutomaticName = (bool)drow["bAutomaticName"];
                    sInfoStructCur.bUseFromTemplate = (bool)drow["bUseFromTemplate"];
                    // The row index is kept on the tag so that later edits and deletes can find
                    // the table row without searching again.
                    sInfoStructCur.rowIndex = row;
                    butAddSymbAssignment.Enabled = false;
                    butDelSymbAssignment.Enabled = true;
                    SetModeSymbolLayerComponents(true);
                    // Setting the combo text fires its change handler; bInInit keeps that from
                    // counting as an edit.
                    bInInit = true;
                    // dictLayerToCat maps a layer name back to its category name. A layer with no
                    // entry clears the combo instead of leaving the previous symbol's category in
                    // it.
                    if (dictLayerToCat.ContainsKey(sInfoStructCur.Layer))
                    {
                        comboCatAssigned.Text = dictLayerToCat[sInfoStructCur.Layer] ;
                    }
                    else
                    {
                        comboCatAssigned.SelectedIndex = -1;
                    }
                    bInInit = false;
                }
                else
                {
                    // With no stored row, only Add is offered and the editing controls stay
                    // disabled.
                    butAddSymbAssignment.Enabled = true;
                    butDelSymbAssignment.Enabled = false;
                    SetModeSymbolLayerComponents(false);
                    // The proposal below is shown, not recorded: bInInit keeps the change handlers
                    // from marking the symbol modified (only Add makes an assignment).
                    bInInit = true;
                    if (dictCategoryReplacements.ContainsKey(sInfoStructCur.catName))
                    {
                        // Fill the combo box - this is an heuristic - it will be always 1 replacement
                        comboCatAssigned.Items.Clear();
                        List<CatetoryReplacement> catL = dictCategoryReplacements[sInfoStructCur.catName];
                        foreach (CatetoryReplacement cat in catL)
                        {
                            comboCatAssigned.Items.Add(cat.Name);
                        }
                        // The list is rebuilt with the replacement categories first and then every
                        // other sorted category that is not already in it. Index 0 is therefore
                        // the first replacement in the list's sorted order.
                        foreach (string catName in categoriesSorted)
                        {
                            if (!comboCatAssigned.Items.Contains(catName)) comboCatAssigned.Items.Add(catName);
                        }
                        comboCatAssigned.SelectedIndex = 0;
                        // The proposed layer comes from the category chosen above; a category with
                        // no layer mapping leaves the tag's layer and the layout column as they
                        // were.
                        if (dictCatToLayer.ContainsKey(comboCatAssigned.Text))
                        {
                            sInfoStructCur.Layer = dictCatToLayer[comboCatAssigned.Text];
                            reconstructColumnFromLayerInfo(1, sInfoStructCur.Layer,sInfoStructCur.col, ref tableLayoutPanelSymbols);
                        }
                    }
                    else
                    {
                        // A category with no replacements is proposed as itself.
                        comboCatAssigned.Text = sInfoStructCur.catName ;
                        if (dictCatToLayer.ContainsKey(sInfoStructCur.catName))
                        {
                            sInfoStructCur.Layer = dictCatToLayer[sInfoStructCur.catName];
                            reconstructColumnFromLayerInfo(1, sInfoStructCur.Layer, sInfoStructCur.col, ref tableLayoutPanelSymbols);
                        }

                    }
                    bInInit = false;
                    // The block-rename controls are not restored for an unassigned symbol, so the
                    // method returns here.
                    return;
                }
                // Column 1 of the layout panel is rebuilt from the stored layer and colour before
                // the rename options are restored. The cells and the radio buttons below fire
                // their change handlers; bInInit keeps them from counting this restore (and the
                // names built from half-filled cells) as a change.
                bInInit = true;
                reconstructColumnFromLayerInfo(1, sInfoStructCur.Layer,sInfoStructCur.col, ref tableLayoutPanelSymbols);
                // bModifyBlock selects between the rename settings (template block, automatic name
                // or fixed name) and the plain don't-rename state in the else branch.
                if (sInfoStructCur.bModifyBlock)
                {
                    if (sInfoStructCur.bUseFromTemplate)
                    {
                        // The template choices come from blockListFromTemplate (see
                        // tabLayerSymbols_Enter), so a stored name missing from that list cannot
                        // be shown.
                        if (!comboSymbBlocksList.Items.Contains(sInfoStructCur.blockName))
                        {
                            // Delete this wrong assignment. In reality - should never happen!
                            sInfoStructCur.bUseFromTemplate = false;
                            sInfoStructCur.bModifyBlock = false;
                            // bModified marks the corrected tag so that the reset to don't-rename
                            // is saved with the other changes.
                            sInfoStructCur.bModified = true;
                            radioSymbDontRename.Checked = true;
                        }
                        else
                        {
                            comboSymbBlocksList.Enabled = true;
                            comboSymbBlocksList.Text = sInfoStructCur.blockName;
                            radioSymbUseTemplate.Checked = true;
                        }
                    }
                    else
                    {
                        // The bRadio fields mirror the radio buttons; they are set by hand here
                        // because bInInit is still true while the buttons change.
                        bRadioSymbUseTemplate = false;
                        if (sInfoStructCur.bAutomaticName)
                        {
                           // Can not turn it on - because radioSymbAutoName doesnt react on the click
                            radioSymbAutoName.Checked = true;
                            bRadioSymbAutoName = true;
                            bRadioSymbRename = false;
                            textSymbBlockName.Text = "";
                        }
                        else
                        {
                            // A non-automatic name that matches a template block is switched to
                            // don't-rename below.
                            if (comboSymbBlocksList.Items.Contains(sInfoStructCur.blockName))
                            {
                                radioSymbDontRename.Checked = true;
                                bRadioSymbDontRename = true;
                                textSymbBlockName.Text = "";
                                // Correct it here to not delete any block in the AcadXX.ini file (.css)
                                sInfoStructCur.bAutomaticName = true;
                                sInfoStructCur.bModifyBlock = false;
                                sInfoStructCur.bModified = true;
                            }
                            else
                            {
                                // Any other stored name is treated as a fixed name and shown in
                                // the text box.
                                radioSymbNameFix.Checked = true;
                                bRadioSymbNameFix = true;
                                textSymbBlockName.Text = sInfoStructCur.blockName;
                            }
                        }
                        // The Rename choice is checked last, after the sub-option (automatic or
                        // fixed name), so the group ends in the renaming state whichever
                        // sub-option was taken, unless the block was corrected to don't-rename.
                        if (sInfoStructCur.bModifyBlock)
                        {
                            radioSymbRename.Checked = true;
                            bRadioSymbRename = true;
                        }
                    }
                }
                else
                {
                    // Without a block change, the rename sub-options and the template list are
                    // disabled and the mirrored flags are reset to the don't-rename defaults.
                    radioSymbDontRename.Checked = true;
                    radioSymbAutoName.Enabled = false;
                    radioSymbNameFix.Enabled = false;
                    comboSymbBlocksList.Enabled = false;
                    bRadioSymbDontRename = true;
                    bRadioSymbRename = false;
                    bRadioSymbUseTemplate = false;
                    bRadioSymbAutoName = true;
                    bRadioSymbNameFix = false;
                }
                bInInit = false;
            }
            else
            {
                // A category node has no symbol to assign, so both buttons and the editing
                // controls are disabled.
                butAddSymbAssignment.Enabled = false;
                butDelSymbAssignment.Enabled = false;
                SetModeSymbolLayerComponents(false);
            }
        }

#region parameter handling
        private void dgParAssignments_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // ShowParameterAttributeAssignments binds this grid while bInInit is true, so the rows
            // added by that binding are not counted as edits.
            if (bInInit) return;

            bDtParAssignmentsMod = true;
            butApply.Enabled = true;
        }
        
        private void dgParAssignments_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (bInInit) return;
            
            bDtParAssignmentsMod = true;
            butApply.Enabled = true;
        }

        /// <summary>
        /// Saves the cell's value and the current OK and Cancel states before an edit starts, then
        /// locks them through SetEditModeAnno. CellEndEdit compares against the saved value, and
        /// ClearEditModeAnno restores the saved states. The two handlers share these fields, so
        /// they must run as a begin/end pair.
        /// </summary>
        private void dgAnnotationFamilies_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridViewCell dc = dgAnnotationFamilies.CurrentCell;
            cellValueAnnotationFamiliesPrev = dc.Value;
            bOKModInAnno = butOK.Enabled ;
            bCancelModInAnno = butCancel.Enabled ;
            SetEditModeAnno();
        }

        private void dgAnnotationFamilies_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell dc = dgAnnotationFamilies.CurrentCell;
            // The two values are compared as strings, so retyping the same text does not mark the
            // table modified. For example, "A" edited back to "A" gives 0.
            if( dc.Value.ToString().CompareTo(cellValueAnnotationFamiliesPrev.ToString()) != 0)
                bDtAnnoAssignmentsMod = true ;
            ClearEditModeAnno();
        }

        private void SetEditModeAnno()
        {
            // During an edit only End Edit is enabled, so the form cannot be confirmed, cancelled
            // or applied with a cell still open.
            butCancel.Enabled = false;
            butOK.Enabled = false;
            butApply.Enabled = false;
            butEndEdit.Enabled = true ;
        }
        //
        private void ClearEditModeAnno()
        {
            butCancel.Enabled = bCancelModInAnno;
            butOK.Enabled = bOKModInAnno;
            // Apply is enabled again only if the annotation table, the parameter table or the auto
            // mode has a pending change.
            butApply.Enabled = ((bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged));
            butEndEdit.Enabled = false;
        }

        private void dgParAssignments_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Same rule as the row handlers: values written while the grid is being filled are not
            // edits.
            if (bInInit) return;

            butApply.Enabled = true;
            bDtParAssignmentsMod = true;
        }
#endregion

#region symbol layer assignments

        /// <summary>
        /// Rebuilds the symbols tab each time it is entered. It reloads the assignment table,
        /// builds the category, family and type tree from the family instances in the document,
        /// fills the category and template block lists, and builds the replacement dictionaries
        /// once while dictLayerToCat is empty. It ends with every editing control in its neutral
        /// state.
        /// </summary>
        private void tabLayerSymbols_Enter(object sender, EventArgs e)
        {
            // Get Symbols

            TreeNode lastNodeCat = null;
            TreeNode lastNodeFamily = null;
            TreeNode tNode = null;
            symbolInfoStruct sinfo;
            bool bExists;

            // When the sender is not a TabPage (for example, a direct call), the early return
            // below is skipped and the tab is always rebuilt.
            TabPage tabPage = sender as TabPage;
            if (tabPage != null)
            {
                iCurTab = (tabs) propSheet.SelectedIndex;
                // Entering the tab that was already active does not rebuild it.
                if (iCurTab == tabs.SYMBOLS && iLastActiveTab == tabs.SYMBOLS) return;
            }
            // Pending changes on the previous tab are handled before the tables and tree are
            // reloaded.
            CheckChanges();
            
            // The omitted-component text is loaded from resources only once and then reused.
            if( textMissing == null ) textMissing = rm.GetString("OMITTABLE_COMP", curCulture) ;

            bInInit = true;
            butApply.Enabled = false;
            comboCatAssigned.Items.Clear();
            categoriesSorted.Clear();
            string curDir = ReviToDWG_App.configManager.getCurConfigDir();
            // With category substitution switched off the tab is disabled and nothing is loaded.
            if (!ReviToDWG_App.configManager.GetCurSetting().getbDoCategorySubstition())
            {
                Utils.MsgForm("SUBST_DISABLED");
                tabLayerSymbols.Enabled = false;
                return;
            }
            tabLayerSymbols.Enabled = true; 
            // The file name is appended directly to the configuration directory string.
            fnSymbolAssignment = curDir + "SymbolLayerAssignments.csv";
            // dtSymbolLayers is the table that treeSymbols_AfterSelect and the dictionary building
            // below read from.
            if (!Utils.CreateTableFromCSV(fnSymbolAssignment, out dtSymbolLayers))
            {
                Utils.MsgForm("NO_SYMB_ASS"); //"No symbol assignment for content exists.\nCheck if SymbolLayerAssignments.csv exists in your current configuration directory."
                return;
            }
            // Show in the GUI
            treeSymbols.Nodes.Clear();
            IEnumerator itCat = categories.GetEnumerator();
            while (itCat.MoveNext())
            {
                Category curCat = (Category)itCat.Current;

                // Just the towp categories allowed
                if (curCat.Parent != null) continue ;

                string fFamily="";
                string fType="";
                string catName = curCat.Name;
                // Every top-level category is listed for the category combo, even one with no
                // family instances in the document.
                categoriesSorted.Add(catName);

                // Create only the category node - the rest will created on the fly
                FilteredElementCollector instanceCollector
                  = new FilteredElementCollector(dbDoc).OfCategoryId(curCat.Id).OfClass(typeof(FamilyInstance));
                FilteredElementIterator instanceIter = instanceCollector.GetElementIterator();
                while (instanceIter.MoveNext())
                {
                    Element elem = instanceIter.Current;
                    Type t = elem.GetType();
                    string name = t.Name;
                    // Only elements whose runtime type is exactly FamilyInstance are used;
                    // elements of any derived type are skipped by this name test.
                    if (name == "FamilyInstance")
                    {
                        FamilyInstance fi = elem as FamilyInstance;
                        if (fi == null) continue ;
                        FamilySymbol fsym = fi.Symbol ;
                        if (fsym == null) continue ;
                        fFamily = fsym.Family.Name;
                        fType = fsym.Name;
                    }
                    else continue ;
                    // Instances whose type has an empty name add no nodes.
                    if (fType.Length == 0) continue;
                    bExists = false;
                    // The tree has three levels: category, family, type. Each level is searched by
                    // its node text before a node is added, so repeated instances do not add
                    // duplicate nodes.
                    foreach (TreeNode nCatNode in treeSymbols.Nodes)
                    { // Find or insert in treeview
                        if (nCatNode.Text.CompareTo(catName) == 0)
                        {
                            lastNodeCat = nCatNode;
                            bExists = true;
                            break; // ok found it, insert the next node into the child of this node
                        }
                    }

                    // Logic complicated - there are three methods for the category names 
                    // 1. build category tree only for the families which have symbols ->
                    //    many types are not displayed
                    // 2. build complete structure with the categories and sub categories-
                    //    but this works only for real sub categories.   
                    // 3. build complete structure with the categories and collapse/expand
                    //    all nodes of the subcategories until the families are shown.
                    // Take method number 1.
                    // Or use tables in Categories.cs - for which categories exist subcategories by default 
                    if (!bExists)
                    {
                        // A new category also gets its first family and type nodes. For example,
                        // the first instance of family "Single" with type "900" in "Doors" builds
                        // Doors → Single → 900, and the loop moves on to the next instance.
                        lastNodeCat = new TreeNode();
                        lastNodeCat.Tag = null;
                        lastNodeCat.Text = catName;
                        treeSymbols.Nodes.Add(lastNodeCat);
                        // Not seen before - change the family, type info also
                        lastNodeFamily = new TreeNode();

                        // The first constructor argument is true for family nodes and false for
                        // type nodes; family nodes have an empty type name.
                        sinfo = new symbolInfoStruct(true, curCat.Id.IntegerValue, catName, fFamily, "");
                        lastNodeFamily.Tag = sinfo;
                        lastNodeFamily.Text = fFamily;
                        lastNodeCat.Nodes.Add(lastNodeFamily);

                        tNode = new TreeNode();    
                        sinfo = new symbolInfoStruct(false, curCat.Id.IntegerValue, catName, fFamily, fType);
                        tNode.Tag = sinfo;
                        tNode.Text = fType;
                        lastNodeFamily.Nodes.Add(tNode);
                        continue;
                    }
                
                    bExists = false;
                    // Families are searched only under the category node found above, so the same
                    // family name can appear under two categories.
                    foreach (TreeNode nCatNode in lastNodeCat.Nodes)
                    { // Find or insert in treeview
                        if (nCatNode.Text.CompareTo(fFamily) == 0)
                        {
                            bExists = true;
                            lastNodeFamily = nCatNode;
                            break; // ok found it, insert the next node into the child of this node
                        }
                    }
                    if (!bExists)
                    {
                        // Not seen before - change the family, type info also
                        lastNodeFamily = new TreeNode();
                        sinfo = new symbolInfoStruct(true, curCat.Id.IntegerValue, catName, fFamily, "");
                        lastNodeFamily.Tag = sinfo;
                        lastNodeFamily.Text = fFamily;
                        lastNodeCat.Nodes.Add(lastNodeFamily);

                        tNode = new TreeNode();
                        tNode.Text = fType;
                        sinfo = new symbolInfoStruct(false, curCat.Id.IntegerValue, catName, fFamily, fType);
                        tNode.Tag = sinfo;
                        lastNodeFamily.Nodes.Add(tNode);
                        continue;
                    }
                
                    bExists = false;
                    // An existing type node is reused, so many instances of one type add only one
                    // leaf.
                    foreach (TreeNode nCatNode in lastNodeFamily.Nodes)
                    { // Find or insert in treeview
                        if (nCatNode.Text.CompareTo(fType) == 0)
                        {
                            bExists = true;
                            tNode = nCatNode;
                            break; // ok found it, insert the next node into the child of this node
                        }
                    }
                    if (!bExists)
                    {
                        sinfo = new symbolInfoStruct(false, curCat.Id.IntegerValue, catName, fFamily, fType);
                        tNode = new TreeNode();
                        tNode.Tag = sinfo;
                        tNode.Text = fType;
                        lastNodeFamily.Nodes.Add(tNode);
                    }
                }

            }
            // The sorted list drives both this combo and the order used when
            // treeSymbols_AfterSelect rebuilds the combo.
            categoriesSorted.Sort();
            // Should be already sorted
            foreach (string nk in categoriesSorted)
            {
                comboCatAssigned.Items.Add(nk);
            }

            // Column 1 of tableLayoutPanelSymbols is wired to the three handlers below for colour,
            // layer name and text changes.
            initLayersTables(ref tableLayoutPanelSymbols, false,null,null, projectionColorChangedForSymbols,null,projectionLayerNameChangedForSymbols,null,null, projectionTextChangedForSymbols,null);

            comboSymbBlocksList.Items.Clear();
            foreach (string k in blockListFromTemplate)
            {
                comboSymbBlocksList.Items.Add(k);
            }
            // Fill the combobox sorted. This will be difficult because in the
            // dictCategorySubstition some names are encoded with transparent mode (roof) and
            // some without the transparent mode (generic model)
            // Example: "Roof.Flat Seam.Regular"	
            // "_ROOF_$FLATSEAM_709120.Regular"	"_ROOF_*FLATSEAM_709120.Regular"	
            // "RoofWIP.Flat Seam.Regular"	"_ROOFWIP_$FLATSEAM_710274.Regular"	"_ROOFWIP_*FLATSEAM_709120.Regular"	"Annotation*Viewers.Lorvono_DOOR_Sectional"	
            // "_ANNOTATION_$ANNOTATION$VIEWERS_919258.LORVONO_DOOR_SECTIONAL"	"_ANNOTATION_*ANNOTATION*VIEWERS_919258.LORVONO_DOOR_SECTIONAL"	
            if (dictLayerToCat.Count == 0)
            {
                // Create dictionaries dependent from the categories list (dictCategorySubstition)
                curSetting.readLayerAssignmentFile();
                DataTable curLayerAssignment = curSetting.getLayerAssignment().getDataTable() ;
                // The loop runs over every category and every table row. A row counts for a
                // category when its catId resolves to that category's name and its catIdNew names
                // a different category.
                foreach (string catName in categoriesSorted)
                {
                    for (int iRow = 0; iRow < dtSymbolLayers.Rows.Count; iRow++)
                    {
                        DataRow drow = dtSymbolLayers.Rows[iRow];
                        int catId = (int)drow["catId"];
                        Category curCat;
                        try
                        {
                            // An id that the categories collection cannot resolve throws or gives
                            // null; either way the row is skipped.
                            curCat = categories[(Autodesk.Revit.DB.BuiltInCategory)catId];
                        }
                        catch
                        {
                            continue ;
                        }
                        if (curCat == null) continue;
                        if (curCat.Name != catName) continue;
                        int catIdNew = (int)drow["catIdNew"];
                        // Rows that map a category onto itself are not replacements.
                        if (catIdNew == catId) continue ;
                        try
                        {
                            curCat = categories[(Autodesk.Revit.DB.BuiltInCategory)catIdNew];
                        }
                        catch
                        {
                            continue ;
                        }
                        if (curCat == null) continue;
                        string replacementName = curCat.Name;


                        // Each replacement is counted per source category. For example, two rows
                        // that move Gas Fittings to Pipe Fittings leave one entry named Pipe
                        // Fittings with a count of 2.
                        if (!dictCategoryReplacements.ContainsKey(catName))
                        {
                            CatetoryReplacement rep = new CatetoryReplacement(replacementName, 1);
                            dictCategoryReplacements.Add(catName, new List<CatetoryReplacement>() { rep });
                        }
                        else
                        {
                            List<CatetoryReplacement> catRepList = dictCategoryReplacements[catName];
                            // Check for existance
                            int iList = -1;
                            for (int iReplName = 0; iReplName < catRepList.Count; iReplName++)
                            {
                                CatetoryReplacement rep = catRepList[iReplName];
                                if (rep.Name == replacementName)
                                {
                                    iList = iReplName;
                                    break;
                                }
                            }
                            if (iList >= 0)
                            {
                                catRepList[iList].Count++;
                            }
                            else
                            {
                                CatetoryReplacement NewRep = new CatetoryReplacement(replacementName, 1);
                                catRepList.Add(NewRep);
                            }
                            // The list is re-sorted after each change using the
                            // CatetoryReplacement comparison; treeSymbols_AfterSelect proposes its
                            // first entry.
                            catRepList.Sort();
                            dictCategoryReplacements[catName] = catRepList;

                        }
                    }

                }
                // The layer assignment table read just above is passed on to build the category
                // and layer assignments.
                createLayerCatAssignments(ref curLayerAssignment);

            }

            // Nothing is selected after a rebuild, so the block options are reset to don't-rename
            // with an automatic name and the mirrored flags are set to match.
            comboSymbBlocksList.SelectedIndex = -1;
            radioSymbAutoName.Checked = true;
            radioSymbDontRename.Checked = true;
            radioSymbNameFix.Checked = false;
            bRadioSymbNameFix = false;
            bRadioSymbAutoName = true;
            bRadioSymbUseTemplate = false;
            bRadioSymbRename = false;
            bRadioSymbDontRename = true;
            SetModeSymbolLayerComponents(false);

            // A new list is created, so rows queued for deletion before this rebuild are
            // discarded.
            rowIndicesSymbolAssignmentsToDelete = new List<int>();
            comboCatAssigned.SelectedIndex = -1;
            bInInit = false;

        }
        //
        private void SetModeSymbolLayerComponents(bool mode)
        {
            tableLayoutPanelSymbols.Enabled = mode;
            groupSymbolsBlockGeneral.Enabled = mode;
            groupSymbolsBlockRename.Enabled = mode;
            comboSymbBlocksList.Enabled = mode;
        }

        // Get the combo box content and write it back to the treeview tag
        //
        private void projectionColorChangedForSymbols(object sender, EventArgs e)
        {
            if (bInInit) return;
            if( treeSymbols.SelectedNode != null )
            {
                symbolInfoStruct sInfoStructCur = (symbolInfoStruct)treeSymbols.SelectedNode.Tag;
                if (sInfoStructCur != null)
                {
                    try
                    {
                        // The colour sits in the second-last row and the layer name in the last
                        // row of column 1.
                        Control ct = tableLayoutPanelSymbols.GetControlFromPosition(1, tableLayoutPanelSymbols.RowCount - 2);
                        int iCol = int.Parse(ct.Text);
                        if (iCol != sInfoStructCur.col)
                        {
                            sInfoStructCur.col = iCol;
                            butApply.Enabled = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
            // The tab-wide modification check runs even when the colour did not change.
            checkMod_tabLayerSymbol();
            
        }

        //
        private void projectionLayerNameChangedForSymbols(object sender, EventArgs e)
        {
            if (bInInit) return;
            if (treeSymbols.SelectedNode != null)
            {
                symbolInfoStruct sInfoStructCur = (symbolInfoStruct)treeSymbols.SelectedNode.Tag;
                if (sInfoStructCur != null)
                {
                    try
                    {
                        Control ct = tableLayoutPanelSymbols.GetControlFromPosition(1, tableLayoutPanelSymbols.RowCount-1);
                        if (!sInfoStructCur.Layer.Equals(ct.Text))
                        {
                            butApply.Enabled = true;
                            sInfoStructCur.Layer = ct.Text;
                            sInfoStructCur.bModified = true;
                            // The tag is assigned back to the node so that the node holds the
                            // updated layer.
                            treeSymbols.SelectedNode.Tag = sInfoStructCur;
                        }
                    }
                    catch (Exception) { }
                }
            }
            checkMod_tabLayerSymbol();
            
        }
        //
        private void projectionTextChangedForSymbols(object sender, EventArgs e)
        {
            // Any text change in the layer column rebuilds the layer name from the column's parts;
            // that change then reaches projectionLayerNameChangedForSymbols.
            constructLayerName(1, ref tableLayoutPanelSymbols);
        }

        private void dgAnnotationFamilies_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Edits are recorded only outside programmatic filling.
            if (bInInit) return;
            butApply.Enabled = true;
            bDtAnnoAssignmentsMod = true;

        }
        //
        private void dgAnnotationFamilies_SelectionChanged(object sender, EventArgs e)
        {
            bool bProcess = false;
            bool bAuto = false;
            groupBoxAnnoSettings.Enabled = false;
            int state = -1 ;
            bool bExportRevitGraphics = false;
            bool bExportAttPosition = false;

            DataGridViewSelectedRowCollection drc = dgAnnotationFamilies.SelectedRows ;
            if (drc.Count > 1)
            {
                textStatus.Visible = true;
                dgParAssignments.Visible = false;
                textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_MULTIPLE", curCulture);
            }
            else if (drc.Count == 0)
            {
                textStatus.Visible = true;
                dgParAssignments.Visible = false;
                textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_NONE", curCulture); //"No annotation definition selected."
            }
            else
            {
                DataGridViewRow r = drc[0];
                // curAnnoDefinition still names the previous definition here, so the prompt and
                // the save apply to the row being left.
                if (bDtParAssignmentsMod)
                {
                    if (Utils.MsgYesNoForm1("ANNO_ASSIGNMENT_MOD", curAnnoDefinition, true) == DialogResult.Yes)
                    {
                        // Save the changes for the previous assignment
                        update_tabAnnotationFamilies(); 
                    }
                }
                try
                {
                    // A value that cannot be converted leaves the flag false, so that row counts
                    // as not processed.
                    bProcess = Convert.ToBoolean(r.Cells["Process"].Value);
                } 
                catch (Exception e4)
                {
                    string MethInfo = e4.Message;
                }
                try
                {
                    bAuto = Convert.ToBoolean(r.Cells["Auto"].Value);
                }
                catch (Exception e4)
                {
                    string MethInfo = e4.Message;
                }

                if (bProcess)
                {
                    if (!bAuto)
                    {
                        bInInit = true;
                        // Cell 0 (the block combo column) holds the block name; if it is empty
                        // there is no attribute list to show, so the method returns early.
                        string name = r.Cells[0].Value.ToString();
                        if (name.Length == 0)
                        {
                            bInInit = false;
                            return;
                        }
                        try
                        {
                            // A flag that is missing or cannot be converted stays -1 and is
                            // replaced by the configuration's default annotation settings.
                            state = Convert.ToInt32(r.Cells["AnnoSettingsFlag"].Value);
                        }
                        catch (Exception e4)
                        {
                            string MethInfo = e4.Message;
                        }
                        if (state == -1)
                        {
                            state = curSetting.getDefaultSettingsForAnnotations();
                        }
                        // The shown flag value is kept in iAnnoSettingsFlagPrev.
                        iAnnoSettingsFlagPrev = state;
                        int attTypeIndex = 0 ;
                        // The flag is decoded into the graphics and position check boxes and the
                        // index for unassigned attributes.
                        Utils.GetFlagForAnnotation(state, ref bExportRevitGraphics, ref bExportAttPosition, ref attTypeIndex);
                        checkRevitGraphics.Checked = bExportRevitGraphics;
                        checkAttPos.Checked = bExportAttPosition;
                        // An index outside 0 to 3 shows the first entry instead.
                        if (attTypeIndex >= 0 && attTypeIndex< 4) comboUnassignedAtts.SelectedIndex = attTypeIndex;
                        else comboUnassignedAtts.SelectedIndex = 0;
                        if (ShowParameterAttributeAssignments())
                        {
                            textStatus.Visible = false;
                            dgParAssignments.Visible = true;
                        }
                        else
                        {
                            dgParAssignments.DataSource = null;
                            dgParAssignments.Visible = false;
                        }
                        groupBoxAnnoSettings.Enabled = true;
                        bInInit = false;
                    }
                    else  // Dont allow this state
                    {
                        // Auto rows show no parameter grid; the status text is shown in its place.
                        if (dgParAssignments.Visible)
                        {
                            dgParAssignments.Visible = false;
                            textStatus.Visible = true;
                        }
                    }
                }
                else
                {
                    textStatus.Visible = true;
                    dgParAssignments.Visible = false;
                    textStatus.Text = rm.GetString("EXP_COMF_SYMB_STATUS_NOT_ACTIVE", curCulture); //"Annotation definition not marked to process.\nMark it to show more settings for this annotation definition."
                }
            }
        }

        /// <summary>
        /// Binds dgParAssignments to the parameter-to-attribute table of the selected annotation
        /// definition and returns true when the grid is filled. It reads the category from the row
        /// and the parameter list for that category, then the attribute list of the row's block. It
        /// loads ANNO.&lt;category id&gt;.csv, offering to create it when missing, and turns each
        /// column into a combo column.
        /// </summary>
        private bool ShowParameterAttributeAssignments()
        {
            string type, blockName, annoDefinition;
            string curDir = ReviToDWG_App.configManager.getCurConfigDir();
            Category curCat;
            bool bOK = false;
            List<string> plist, curlist ;
            List<List<string> > slist = new List<List<string>>();
            DataGridViewSelectedRowCollection drc = dgAnnotationFamilies.SelectedRows;
            // Works only with exactly one selected row.
            if (drc.Count != 1) return false;
            DataGridViewRow r = drc[0];
            type = r.Cells["Category"].Value.ToString() ;
            try
            {
                curCat = categories[type];
            }
            catch
            {
                return false;
            }
            // The current definition name is stored before any later check can fail; the save
            // prompt in the selection handler uses it.
            curAnnoDefinition = type;
            getParametersList(null, curCat,out curlist, false);

            // The block is the first column (cell 3 holds the category).
            blockName = r.Cells[0].Value.ToString();
            // A block with no attributes, or whose attribute list cannot be read, has nothing to
            // assign, so the grid is not shown.
            if (!AcadUtils.getAttributesList(blockName, out plist))
            {
                Utils.MsgFormatString("EXP_COMF_SYMB_STATUS_NO_ATTLIST", blockName);
                return false;
            }
            if (plist.Count == 0)
            {
                Utils.MsgFormatString("EXP_COMF_SYMB_STATUS_NO_ATTLIST", blockName);
                return false;
            }
            // The four lists supply the choices for the four columns in order: first parameter,
            // separator, second parameter, block attribute.
            slist.Add(curlist);
            List<string> separators = new List<string>() { " ", ",", ";", "/", "_", "-" };
            slist.Add(separators);
            slist.Add(curlist);
            slist.Add(plist);

            // Categories override, for example Gas Fitting becomes Pipe Fitting
            Autodesk.Revit.DB.BuiltInCategory bic = (Autodesk.Revit.DB.BuiltInCategory)curCat.Id.IntegerValue;
            if (categoryMapping.ContainsKey(bic))
            {
                bic = categoryMapping[bic];
                try
                {
                    curCat = categories[bic];
                }
                catch
                {
                    return false;
                }
                if (curCat == null) return false;
            }
            // For example, a category id of 123 gives the file ANNO.123.csv in the configuration
            // directory.
            fnParAssignment = curDir + "ANNO."+ curCat.Id.IntegerValue.ToString() + ".csv" ;


            if (!File.Exists(fnParAssignment))
            {
                // Answering yes creates a file that holds only the header: four string columns,
                // separated by semicolons.
                if (
                    Utils.MsgYesNoForm1("NO_PAR_ASSO_ASSIGNMENT", r.Cells["Category"].Value.ToString(), true) == DialogResult.Yes
                    )
                {
                    StreamWriter sw = new StreamWriter(fnParAssignment, false, System.Text.Encoding.Default);
                    sw.WriteLine("Parameter:string;Del:string;Parameter2:string;Attribute:string");
                    sw.Close();
                }
            }

            DataTable tab ;
            if( Utils.CreateTableFromCSV(fnParAssignment, out tab) )
            {
                string prefixType = rm.GetString("PREFIX_TYPE",curCulture) ;
                string prefixInstance = rm.GetString("PREFIX_INSTANCE",curCulture) ;
                foreach (System.Data.DataRow nextRow in tab.Rows)
                {
                    // Parameter can be null - handle it !
                    string val = nextRow["Parameter"].ToString() ;
                    if( val == null ) continue ;
                    if (val.Length == 0) continue;
                    // Stored names begin with one marker character. "T" is replaced by the type
                    // prefix and any other character by the instance prefix, so "TWidth" is shown
                    // as the type prefix followed by Width.
                    string prefix = val.Substring(0, 1);
                    if (prefix == "T")
                        val = prefixType + val.Substring(1);
                    else
                        val = prefixInstance + val.Substring(1);
                    nextRow["Parameter"] = val ;

                    val = nextRow["Parameter2"].ToString() ;
                    // An empty first parameter ends the loop iteration early, so that row's second
                    // parameter keeps its stored marker.
                    if( val == null ) continue ;
                    if (val.Length == 0) continue;
                    prefix = val.Substring(0, 1);
                    if (prefix == "T")
                        val = prefixType + val.Substring(1);
                    else
                        val = prefixInstance + val.Substring(1);
                    nextRow["Parameter2"] = val;
                }
                dgParAssignments.DataSource = tab;
                bOK = true;
            }
            // The list is emptied before FillComboBoxGrid adds the assignments it could not place
            // in the combo columns.
            unsusedParameterAttAssignments.Clear();
            if (!Utils.FillComboBoxGrid(ref dgParAssignments, slist, tab, ref unsusedParameterAttAssignments)) return false;
            if (bOK)
            {
                // The width left after the scroll bar, the row headers and 2 pixels is shared
                // 31/7/31/31 percent. For example, 600 - 17 - 41 - 2 = 540 gives columns of 167,
                // 37, 167 and 167.
                int width = dgParAssignments.Width
                   - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth
                   - dgParAssignments.RowHeadersWidth - 2;
                dgParAssignments.Columns[0].HeaderText = rm.GetString("PARAMETER",curCulture) + "1";
                dgParAssignments.Columns[1].HeaderText = "Tr.";
                dgParAssignments.Columns[2].HeaderText = rm.GetString("PARAMETER",curCulture) + "2";
                dgParAssignments.Columns[3].HeaderText = rm.GetString("ATTRIBUTE",curCulture) ;
                dgParAssignments.Columns[0].Width = (int)(width * 0.31);
                dgParAssignments.Columns[1].Width = (int)(width * 0.07);
                dgParAssignments.Columns[2].Width = (int)(width * 0.31);
                dgParAssignments.Columns[3].Width = (int)(width * 0.31);
                bOK = true;
            }
            // Every column can be sorted by clicking its header.
            foreach (DataGridViewColumn c in dgParAssignments.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.Automatic;
            }
            return bOK;
        }


#endregion
    }
}
