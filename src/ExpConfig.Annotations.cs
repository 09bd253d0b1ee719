/*
 * Builds and saves the annotation-families page of the export configuration dialog, and runs the
 * dialog's load, apply, OK, cancel and tab-switch handling. Entering the annotation tab collects
 * the categories of family symbols in the Revit document. It merges them with the assignments read
 * from Annotation_Assignments.csv in the current configuration directory and binds the result to a
 * grid. SaveAnnotationAssignment later maps the grid rows back to category ids and rewrites that
 * CSV. Tab switches go through CheckChanges, which dispatches the per-tab checkMod_, check_ and
 * update_ methods by the tabs value. The flags bInInit, bChangesMade and the bDt...Mod family
 * carry state between these steps. getParametersList and findRowInSymbolTable serve the parameter
 * and symbol pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;

using Autodesk.AutoCAD.Runtime;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {

        /// <summary>
        /// Rebuilds the whole annotation page on entry from another tab. It fills the option
        /// combobox, lets CheckChanges handle the tab being left, and reads the category list from
        /// the document. It then reads the stored assignments from the CSV, drops those whose
        /// category no longer resolves, and adds one grid row per category. Finally it reports
        /// blocks that the template lacks.
        /// </summary>
        private void tabAnnotationFamilies_Enter(object sender, EventArgs e)
        {
            iCurTab = (tabs)propSheet.SelectedIndex;

            // Re-entering the tab that is already recorded as last active rebuilds nothing, so
            // unsaved grid edits are kept.
            if (iCurTab == iLastActiveTab)
                return;

            // inittial fill of the Anno-Flag combobox
            comboUnassignedAtts.Items.Clear();

            // Four options are read with the resource keys suffixed 0 to 3. The combobox index is
            // later passed to CaluclateFlagForAnnotation through SelectedIndex.
            for (int i = 0; i < 4; i++)
            {
                string id = "ATTS_UNASSIGNED_OPT_" + i.ToString();
                string tmp = rm.GetString(id, curCulture);
                comboUnassignedAtts.Items.Add(tmp);
            }

            // init all the stuff needed on the sheet
            string curConfigDir = ReviToDWG_App.configManager.getCurConfigDir();

            // checkMod_tabAnnotationFamilies recalculates the settings flag only while this group
            // box is enabled, so disabling it here stops flag changes from being recorded during
            // the rebuild.
            groupBoxAnnoSettings.Enabled = false;

            // Runs the change check for the tab being left before this page's tables are replaced.
            // It may prompt, save that tab's data, and move iLastActiveTab to this tab.
            CheckChanges();

            // With annotations switched off in the current setting, the tab is only disabled after
            // a message; none of the tables or grid columns are built.
            if (!ReviToDWG_App.configManager.GetCurSetting().getbDoAnnotations()) {
                Utils.MsgForm("ANNO_DISABLED");
                tabAnnotationFamilies.Enabled = false;
            } else { 

                tabAnnotationFamilies.Enabled = true;

                // The combo column offers the block names read from the template in
                // ExpConfig_Load. Its DataPropertyName ties it to the Block column of the table
                // bound below.
                DataGridViewComboBoxColumn comboBoxBlocks = new DataGridViewComboBoxColumn();
                comboBoxBlocks.DataSource = blockListFromTemplate;
                comboBoxBlocks.HeaderText = "Block";
                comboBoxBlocks.DataPropertyName = "Block";

                FilteredElementCollector colFamilies = new FilteredElementCollector(dbDoc);

                // Holds category names, not family names, one per category that has at least one
                // family symbol in categoryList.
                symbolFamiliesFound = new List<String>();
                List<String> MissingBlocksInTemplate = new List<String>();

                // Reset on every rebuild, so a missing-block report reflects only the current
                // assignments.
                bBlocksMissingInTemplate = false;

                // Until all populated with the data of the current config
                // any changes in the data controls are not recorded
                bInInit = true;

                // check if changes are made 

                bAnnoFlagsChanged = bDtParAssignmentsMod = bDtAnnoAssignmentsMod = false;

                // preparation for changing categories, e.g. for Areas -> Room
                categoryMappingReverse = new Dictionary<BuiltInCategory, BuiltInCategory>();

                // The forward map turns the category shown in the grid into the one stored in the
                // CSV. This reverse map converts stored ids back for display. Dictionary.Add
                // throws if two keys of categoryMapping share the same value.
                foreach (KeyValuePair<BuiltInCategory, BuiltInCategory> kvp in categoryMapping)
                {
                    categoryMappingReverse.Add(kvp.Value, kvp.Key);
                }

                // find all family symbols in this doc with the list of categories
                ElementMulticategoryFilter catFilter = new ElementMulticategoryFilter(categoryList);
                // Only FamilySymbol elements that belong to one of the listed categories pass the
                // combined filter.
                ElementClassFilter classFilter = new ElementClassFilter(typeof(FamilySymbol));

                LogicalAndFilter catAndClassFilter
                    = new LogicalAndFilter(catFilter, classFilter);

                colFamilies.WherePasses(catAndClassFilter);
                FilteredElementIterator familyIter = colFamilies.GetElementIterator();

                while (familyIter.MoveNext())
                {
                    // An element that is not a FamilySymbol gives null from the cast and is
                    // skipped.
                    FamilySymbol fs = familyIter.Current as FamilySymbol;

                    if (fs == null)
                        continue;

                    // Duplicates are dropped, so ten symbols of one category add a single entry.
                    if (!symbolFamiliesFound.Contains(fs.Category.Name))
                        symbolFamiliesFound.Add(fs.Category.Name);
                }

                // The row layout of the grid table mirrors the CSV table: Process, Auto, Category,
                // Block and AnnoSettingsFlag. Here Category holds the category name rather than
                // its integer id.
                dtAnnoAssignments = new DataTable("Anno_Assignments");

                dtAnnoAssignments.Columns.Add("Process", typeof(bool));
                dtAnnoAssignments.Columns.Add("Auto", typeof(bool));
                dtAnnoAssignments.Columns.Add("Category", typeof(string));
                dtAnnoAssignments.Columns.Add("Block", typeof(string));
                dtAnnoAssignments.Columns.Add("AnnoSettingsFlag", typeof(int));

                dgAnnotationFamilies.Columns.Clear();

                // add the (first) column before the data source is set
                dgAnnotationFamilies.Columns.Add(comboBoxBlocks);
                int colCountPre = dgAnnotationFamilies.Columns.Count;

                // add the data set; the grid gets its handle first, because Mono rebuilds the
                // columns of a grid bound before it has one when it is shown (no effect on Windows)
                IntPtr dgHandle = dgAnnotationFamilies.Handle;
                dgAnnotationFamilies.DataSource = dtAnnoAssignments;
                int colCountPost = dgAnnotationFamilies.Columns.Count;

                for (int i = 0; i < 4; i++)
                {
                    // The usable width subtracts the scrollbar, the row headers and 2 pixels; each
                    // column gets its fraction from colWidthAnno. For example, 600 − 17 − 41 − 2 =
                    // 540, and a fraction of 0.25 gives 135 pixels.
                    int gridWidth = dgAnnotationFamilies.Width - SystemInformation.VerticalScrollBarWidth - dgAnnotationFamilies.RowHeadersWidth - 2;
                    dgAnnotationFamilies.Columns[i].DisplayIndex = i;
                    // Header resource keys run from DG_ANNO_COL1 to DG_ANNO_COL4, hence i + 1.
                    string key = "DG_ANNO_COL" + (i + 1).ToString();
                    dgAnnotationFamilies.Columns[i].HeaderText = rm.GetString(key, curCulture);
                    dgAnnotationFamilies.Columns[i].Width = (int)(colWidthAnno[i] * gridWidth);
                }

                // The fifth grid column is hidden. The settings flag is still read and written
                // through the AnnoSettingsFlag cell by name in checkMod_tabAnnotationFamilies.
                dgAnnotationFamilies.Columns[4].Visible = false;

                // The file name is appended to the directory string as is; no separator is
                // inserted.
                fnAnnoAssignment = curConfigDir + "Annotation_Assignments.csv";
                Utils.CreateTableFromCSV(fnAnnoAssignment, out dtCurAssignments);
                Utils.Check_Annotation_Assignments_Definition(fnAnnoAssignment, ref dtCurAssignments);

                // first look for really invalid assignments
                List<int> InvalidAssignments = new List<int>();
                // First pass: a stored row is invalid when its Category id does not resolve to a
                // category of this document, either because the lookup throws or because it
                // returns null. The indices collected are ascending.
                for (int i = 0; i < dtCurAssignments.Rows.Count; i++)
                {
                    DataRow dr = dtCurAssignments.Rows[i];

                    // Convert.ToInt32 accepts any numeric or string cell here. The second pass
                    // unboxes with (int), which needs the column to hold Int32 values.
                    int catId = Convert.ToInt32(dr["Category"]);

                    Category cat;
                    try
                    {
                        cat = categories[(BuiltInCategory)catId];
                    }
                    catch
                    {
                        InvalidAssignments.Add(i);
                        continue;
                    }

                    if (cat == null)
                    {
                        InvalidAssignments.Add(i);
                        continue;
                    }

                }

                // now they will be deleted, from the highest index down: Delete() removes a row
                // read from the file at once, which shifts the rows after it
                InvalidAssignments.Reverse();
                foreach (int i in InvalidAssignments)
                {
                    dtCurAssignments.Rows[i].Delete();
                }

                // now look for all category families for a match if assigned from config
                foreach (string family in symbolFamiliesFound)
                {
                    // Defaults for a category with no stored assignment: not processed, not
                    // automatic, no block, flag 0.
                    string block = "";
                    bool proc = false;
                    bool auto = false;
                    bool found = false;
                    bool doDefault = true;
                    int flag = 0;

                    // The first stored row whose category, after reverse mapping, has the same
                    // name as this category is used; later matches are ignored.
                    foreach (DataRow dataRow in dtCurAssignments.Rows)
                    {
                        int catId = (int)dataRow["Category"];

                        Category cat;
                        try
                        {
                            cat = categories[(BuiltInCategory)catId];
                        }
                        catch
                        {
                            continue;
                        }

                        if (cat == null)
                            continue;

                        BuiltInCategory bic = (BuiltInCategory)catId;

                        // A stored id that is a mapping target is compared under the name of its
                        // source category. For example, with categoryMapping A→B, a stored row for
                        // B matches the grid entry of A.
                        if (categoryMappingReverse.ContainsKey(bic))
                        {
                            bic = categoryMappingReverse[bic];

                            try
                            {
                                cat = categories[bic];
                            }
                            catch
                            {
                                continue;
                            }

                            if (cat == null)
                                continue;
                        }

                        // Plain string equality, so the comparison is case-sensitive.
                        if (family == cat.Name)
                        {
                            doDefault = false;

                            block = dataRow["Block"].ToString();
                            proc = (bool)dataRow["Process"];
                            auto = (bool)dataRow["Auto"];
                            flag = (int)dataRow["AnnoSettingsFlag"];

                            found = true;

                            break;
                        }
                    }

                    // doDefault is cleared only together with setting found, so every category in
                    // symbolFamiliesFound gets exactly one row. Matched categories get their
                    // stored values, the others get the defaults.
                    if (found || doDefault )
                    {
                        if (!found)
                        {
                            proc = false;
                            auto = false;
                            block = "";
                        }

                        DataRow newRow = dtAnnoAssignments.NewRow();

                        // Only manual assignments (processed, not automatic) need a block from the
                        // template. An unknown block is recorded for the report, and the row is
                        // reset to unprocessed with no block.
                        if (proc && !auto)
                        {
                            if (!blockListFromTemplate.Contains(block))
                            {
                                bBlocksMissingInTemplate = true;
                                MissingBlocksInTemplate.Add(block);

                                proc = false;
                                block = "";
                            }
                        }

                        newRow["Process"] = proc;
                        newRow["Auto"] = auto;
                        newRow["Category"] = family;
                        newRow["Block"] = block;
                        newRow["AnnoSettingsFlag"] = flag;

                        dtAnnoAssignments.Rows.Add(newRow);
                    }
                }

                // content not editable
                dgAnnotationFamilies.Columns["Category"].ReadOnly = true;

                checkAllAuto.Text = rm.GetString("CHECK_AUTO_ANNO_TEXT", curCulture);
                checkAllAuto.Checked = curSetting.getbDoAutoAll();

                // now the "normal" changes of data in the GUI controls will be recorded again
                bInInit = false;

                // The missing names are joined with ", " and the trailing separator is cut off, so
                // "A" and "B" become "A, B, " and then "A, B". The list is non-empty whenever the
                // flag is set, so the cut never goes below zero.
                if (bBlocksMissingInTemplate)
                {
                    string missingInstruction = "";

                    foreach (string s in MissingBlocksInTemplate)
                        missingInstruction += s + ", ";

                    missingInstruction = missingInstruction.Substring(0, missingInstruction.Length - 2);

                    Utils.MsgFormatString("BLOCKS_MISSING_IN_TEMPLATE", missingInstruction);

                    // butApply should be enabled
                    bChangesMade = true;
                    // The rows just reset differ from the CSV, so the tab counts as changed and
                    // the apply button is offered.
                    butApply.Enabled = true;
                }
                else
                {
                    butApply.Enabled = false;
                }

                butEndEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Does nothing unless bDtAnnoAssignmentsMod is set, so callers must clear that flag only
        /// after calling. Each grid row's category name is resolved, mapped forward through
        /// categoryMapping and matched by id against dtCurAssignments. A match is updated in place;
        /// otherwise a row is appended if it carries any setting. The whole table is then written
        /// back to the CSV. Both tables must already have been built by
        /// tabAnnotationFamilies_Enter.
        /// </summary>
        private void SaveAnnotationAssignment()
        {
            // the table must be initialized before the call of this function   

            // no changes, no save
            if (bDtAnnoAssignmentsMod)
            {

                bool found;
                int iKey = 0;

                foreach (DataRow dataRow in dtAnnoAssignments.Rows)
                {
                    found = false;

                    Autodesk.Revit.DB.Category cat;

                    try
                    {
                        // This lookup is by category name. A name that fails to resolve skips the
                        // row, so nothing for it is written.
                        cat = categories[dataRow["Category"].ToString()];
                    }
                    catch
                    {
                        continue;
                    }

                    BuiltInCategory bic = (BuiltInCategory)cat.Id.IntegerValue;

                    // This is the inverse of the reverse mapping used on load, so a category shown
                    // as A is saved under the id of B.
                    if (categoryMapping.ContainsKey(bic))
                    {
                        bic = categoryMapping[bic];

                        try
                        {
                            cat = categories[bic];
                        }
                        catch
                        {
                            continue;
                        }

                        if (cat == null)
                            continue;
                    }

                    iKey = cat.Id.IntegerValue;

                    // An automatic row keeps no block name; the grid table itself is cleared
                    // before its values are copied.
                    if ((bool)dataRow["Auto"])
                    {
                        if (dataRow["Block"].ToString().Length != 0)
                            dataRow["Block"] = "";
                    }

                    // update
                    foreach (DataRow comRow in dtCurAssignments.Rows)
                    {
                        // Only the first stored row with the same id is updated.
                        if ((int)comRow["Category"] == iKey)
                        {
                            comRow["Process"] = dataRow["Process"];
                            comRow["Auto"] = dataRow["Auto"];
                            comRow["Block"] = dataRow["Block"];

                            // An unprocessed row loses its block but keeps its stored flag. A
                            // processed row takes the flag from the grid.
                            if (!((bool)comRow["Process"]))
                            {
                                comRow["Block"] = "";
                            }
                            else
                            {
                                comRow["AnnoSettingsFlag"] = dataRow["AnnoSettingsFlag"];
                            }


                            found = true;
                            break;
                        }
                    }

                    // A category with Process and Auto off and no block is not appended, whatever
                    // its flag, so untouched defaults do not grow the CSV.
                    if (!found)
                    {
                        // add new row
                        if ((bool)dataRow["Process"]
                            || (bool)dataRow["Auto"]
                            || dataRow["Block"].ToString().Length > 0)
                        {
                            DataRow newRow = dtCurAssignments.NewRow();

                            newRow["Process"] = dataRow["Process"];
                            newRow["Auto"] = dataRow["Auto"];
                            newRow["Category"] = iKey;
                            newRow["Block"] = dataRow["Block"];
                            newRow["AnnoSettingsFlag"] = dataRow["AnnoSettingsFlag"];

                            dtCurAssignments.Rows.Add(newRow);

                        }
                    }
                }

                // save table
                string fName = ReviToDWG_App.configManager.getCurConfigDir() + "Annotation_Assignments.csv";
                Utils.CreateCSV_FromTable(dtCurAssignments, fName);
            }
        }

        private void updateAllTabs()
        {
        }

        // the initialization of the form
        private void ExpConfig_Load(object sender, EventArgs e)
        {
            // bInInit stays set until the end of the load, so control events fired while values
            // are assigned are not recorded as user changes.
            bInInit = true;

            // save the "initial" setting
            iLastConfigIndex = iCurConfig;

            // init some member
            doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
            dbDoc = doc.Document;

            DataTable tst = new DataTable("LayerAssignments");

            tst.Columns.Add("Catetgory", typeof(string));
            tst.Columns.Add("SubCatetgory", typeof(string));
            tst.Columns.Add("Layer", typeof(string));
            tst.Columns.Add("Color", typeof(int));
            tst.Columns.Add("LayerSection", typeof(string));
            tst.Columns.Add("ColorSection", typeof(int));

            // The category collection that every category lookup in this class reads from.
            categories = dbDoc.Settings.Categories;

            // the button OK is locked until a plausibility check is done
            butApply.Enabled = false;            

            curSetting = ReviToDWG_App.configManager.GetCurSetting();

            // check if current config path is standard
            stdAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The standard location is the roaming application-data folder plus
            // Autodesk\Revit\RevitToDWG.
            stdAppdataPath += "\\Autodesk\\Revit\\RevitToDWG";

            curAppdataPath = ReviToDWG_App.getBaseDir();

            // CompareTo is case- and culture-sensitive, so paths that differ only in letter case
            // or a trailing backslash count as a specific location.
            bUsesStandardConfigLocation = ( stdAppdataPath.CompareTo(curAppdataPath) == 0);

            // At the standard location, choosing another configuration folder is not offered.
            if (bUsesStandardConfigLocation)
            {
                // config data is at the standard location
                radioStdConfigLocation.Checked = true;
                butSelectConfig.Enabled = false;
            }
            else
            {
                // new location
                radioSpecificConfigLocation.Checked = true;

            }

            textConfigDataLocation.Text = curAppdataPath;
            textCurrConfig.Text = curSetting.getName();

            // initialise general flags
            // since there is an event in the combobox

            butApply.Enabled = false;
            butEndEdit.Enabled = false;

            // Read once per dialog. Both the block combo column and the missing-block check rely
            // on this list.
            AcadUtils.getBlockListFromTemplate(out blockListFromTemplate);

            // These localized prefixes form the "prefix:name" entries built by getParametersList
            // and addParametersToList.
            typeParameterPrefix = rm.GetString("PREFIX_TYPE", curCulture);
            instanceParameterPrefix = rm.GetString("PREFIX_INSTANCE", curCulture);

            bConfigPathChanged = false;
            bInInit = false;
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving any tab's data.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        // irgend ein Wert verlangt ein Update
        private void butApply_Click(object sender, EventArgs e)
        {
            // all data will be checked
            if (!CheckSheetData(iCurTab))
            {
                // A failed check leaves the data unchanged and the apply button as it was.
                Utils.MsgFormatString("ERR_SHEET", errMsgSheet);
                return;
            }

            // The update returns false only for the general-options tab; in that case the apply
            // button stays enabled.
            bool res = UpdateSheetData(iCurTab);

            // after updating, the OK button will be desabled
            butApply.Enabled = !res;
        }

        // alle Einstellungen sind beendet
        // this event will be called, after apply
        private void butOK_Click(object sender, EventArgs e)
        {
            // Unlike apply, OK updates the current tab without running CheckSheetData first, then
            // saves the configuration through the registry and closes.
            DialogResult = DialogResult.OK;

            bool res = UpdateSheetData(iCurTab);

            ReviToDWG_App.registry.SaveCurConfig();

            this.Close();
        }

        // user want's to switch to another configuration
        // temporary function for testing purposes now
        // real handover of the data should be made when switching to a tab
        private bool CheckChanges()
        {
            // user wants to switch to another tab
            iCurTab = (tabs)propSheet.SelectedIndex;

            // no tab swichting at the moment
            if (iCurTab == iLastActiveTab)
                return true;

            // Stays true unless the update of the tab being left reports failure. When the user
            // answers yes but the check fails, the error is shown, the previous tab is selected
            // again and iLastActiveTab keeps its value.
            bool result = true;

            // check for changes in the last active config tab
            switch (iLastActiveTab)
            {
                case tabs.LAYER_ASSIGNMENT:
                    checkMod_tabLayerGeneral();
                    break;
                case tabs.MATERIAL:
                    checkMod_tabLayerWalls();
                    break;
                case tabs.SYMBOLS:
                    checkMod_tabLayerSymbol();
                    break;
                case tabs.ANNOTATIONS:
                    checkMod_tabAnnotationFamilies();
                    break;
                case tabs.DOORS:
                    checkMod_tabDoorsWindows();
                    break;
                case tabs.GENERAL:
                    checkMod_tabGeneralOptions();
                    break;
            }

            // A prompt appears when either the checkMod_ call just made set bChangesMade or the
            // apply button is still enabled.
            if (bChangesMade || (butApply.Enabled == true))
            {
                // Answering no drops only the pending-change state; edited tables of the tab being
                // left are not written.
                DialogResult res = Utils.MsgYesNoForm("CONF_DATA_CHAGED", true);

                if (res == DialogResult.Yes)
                {
                    // true activates the merging of settings and the data in the general tab (ok, works!)
                    if (CheckSheetData(iLastActiveTab) )
                    {
                        // change 
                        result = UpdateSheetData(iLastActiveTab);

                        // save only if not all these checks below
                        if (result)
                        {
                            bChangesMade = false;
                            butApply.Enabled = false;
                        }

                        // save the new TabSheetNumber
                        iLastActiveTab = iCurTab;
                    }
                    else
                    {
                        // bDoInitialize is cleared before the selection is set back to the tab
                        // that failed its check.
                        MessageBox.Show(errMsgSheet);
                        bDoInitialize = false;
                        propSheet.SelectedIndex = (int)iLastActiveTab;
                    }
                }
                else
                {
                    // save the new TabSheetNumber
                    iLastActiveTab = iCurTab;
                    butApply.Enabled = false;
                    bChangesMade = false;
                }
            }
            else
            {
                // save the new TabSheetNumber
                iLastActiveTab = iCurTab;
            }

            return result;
        }

        // one of the tabs must check its data
        // errors will be reported in the global variable
        // "errMsgSheet"
        private bool CheckSheetData(tabs tab)
        {
            // A tab value without a case fails the check, because res starts as false.
            bool res = false;

            switch (tab)
            {
                case tabs.LAYER_ASSIGNMENT:
                    res = check_tabLayerGeneral();
                    break;
                case tabs.MATERIAL:
                    res = check_tabLayerWalls();
                    break;
                case tabs.SYMBOLS:
                    res = check_tabLayerSymbol();
                    break;
                case tabs.ANNOTATIONS:
                    res = check_tabAnnotationFamilies();
                    break;
                case tabs.DOORS:
                    res = check_tabDoorsWindows();
                    break;
                case tabs.GENERAL:
                    res = check_tabGeneralOptions();
                    break;
            }

            return (res);
        }

        // a tab will update its data
        private bool UpdateSheetData(tabs tab)
        {
            // Only the general-options update can return false; every other tab counts as updated.
            bool res = true;

            switch (tab)
            {
                case tabs.LAYER_ASSIGNMENT:
                    update_tabLayerGeneral();
                    break;
                case tabs.MATERIAL:
                    update_tabLayerWalls();
                    break;
                case tabs.SYMBOLS:
                    update_tabLayerSymbol();
                    break;
                case tabs.ANNOTATIONS:
                    update_tabAnnotationFamilies();
                    break;
                case tabs.DOORS:
                    update_tabDoorsWindows();
                    break;
                case tabs.GENERAL:
                    res = update_tabGeneralOptions();
                    break;
            }

            return (res);
        }


        // check if the current sheet is ok for leaving the configForm
        // important fields must be filled corectly
        // in the case of an error an internationalised error message
        // will be written into the error string
        private bool check_tabLayerSymbol() 
        {
            // A disabled panel passes. Otherwise the scale is taken from column 1 of the
            // second-to-last row of the panel layout.
            bool res = false;

            // ok, this tab is disabled 
            if ( !tableLayoutPanelSymbols.Enabled )
                return true;

            // scale must be a real value
            Control cs = tableLayoutPanelSymbols.GetControlFromPosition(1, tableLayoutPanelSymbols.RowCount-2);

            string scaleText = cs.Text;

            int scale;
            try
            {
                // Non-numeric or out-of-range Int32 text throws and fails the check. A null text
                // converts to 0 and then fails the range test.
                scale = Convert.ToInt32(scaleText);
            }
            catch
            {
                return false;
            }

            // The bounds are exclusive, so only 2 to 255 pass: "1" and "256" fail, while "2" and
            // "255" pass.
            if (scale > 1 && scale < 256)
                 res = true;

            return (res);
        }

        // check if the current sheet is ok for leaving the configForm
        // important fields must be filled corectly
        // in the case of an error an internationalised error message
        // will be written into the error string
        private bool check_tabAnnotationFamilies()
        {
            // Only manual rows are checked. Their block must be non-empty and must be found by
            // AcadUtils.findBlock. The first failing row shows its own message and ends the check.
            bool res = true;

            bool AddMessages = false;
            string ErrMessages = "";
            string newBlock;
            
            // all data will be checked
            foreach (DataRow row in dtAnnoAssignments.Rows)
            {
                if ((bool)row["Process"] == true && (bool)row["Auto"] == false)
                {
                    newBlock = row["Block"].ToString();

                    if (newBlock.Length == 0)
                    {
                        Utils.MsgFormatString("BLOCK_EMPTY", row["Category"].ToString());
                        res = false;
                        break;
                    }

                    if (!AcadUtils.findBlock(newBlock, ref AddMessages, ref ErrMessages))
                    {
                        Utils.MsgFormatString("NO_BLOCK_FOUND", newBlock);
                        res = false;
                        break;
                    }
                }
            }

            return (res);
        }

        /// <summary>
        /// Always passes.
        /// </summary>
        private bool check_tabDoorsWindows()
        {
            bool res = true;

            return (res);
        }


        // if no errors the sheeit will be closed so that the new config will not be deleted
        // but before merging the data in the configuration
        private void update_tabLayerSymbol()
        {
            // Walks two levels below each root node: symbol nodes and their children. Every
            // modified node info is written into the symbol table through updateRowInSymbolTable.
            symbolInfoStruct info;

            bool found = false;

            foreach (TreeNode rootNode in treeSymbols.Nodes)
            {
                foreach (TreeNode n in rootNode.Nodes)
                {
                    info = (symbolInfoStruct)n.Tag;
                    if (info == null)
                        continue;

                    if (info.bModified)
                    {
                        updateRowInSymbolTable(ref info);
                        found = true;
                    }

                    // check the childrens - only if this symbol is a family
                    foreach (TreeNode ch in n.Nodes)
                    {
                        info = (symbolInfoStruct)ch.Tag;
                        if (info == null)
                            continue;

                        if (info.bModified)
                        {
                            updateRowInSymbolTable(ref info);
                            found = true;
                        }
                    }
                }
            }

            // The table is written only if a node changed or the table itself was marked modified.
            if (found || bDtSymbolLayersMod)
            {
                if (rowIndicesSymbolAssignmentsToDelete.Count > 0)
                {
                    // Sorting, then reversing, deletes from the highest index down, so earlier
                    // indices still point at the right rows.
                    rowIndicesSymbolAssignmentsToDelete.Sort();
                    rowIndicesSymbolAssignmentsToDelete.Reverse();

                    foreach (int index in rowIndicesSymbolAssignmentsToDelete)
                    {
                        dtSymbolLayers.Rows[index].Delete();
                    }
                }

                Utils.CreateCSV_FromTable(dtSymbolLayers, fnSymbolAssignment);
            }
        }

        // if no errors the sheeit will be closed so that the new config will not be deleted
        // but before merging the data in the configuration
        private void update_tabAnnotationFamilies()
        {
            // Saves each part of the annotation page whose flag is set, then resets the flags. It
            // also takes the current settings flag as the new baseline for
            // checkMod_tabAnnotationFamilies.
            if (bDtParAssignmentsMod)
            {
                List<string> columnsParAssign = new List<string>()
                            { "Parameter", "Del", "Parameter2", "Attribute" };
                Utils.saveAssignments(
                    columnsParAssign,
                    ref dgParAssignments,
                    fnParAssignment,
                    ref unsusedParameterAttAssignments);

                bDtParAssignmentsMod = false;
            }

            if (bDtAnnoAssignmentsMod)
            {
                // SaveAnnotationAssignment reads bDtAnnoAssignmentsMod itself, so the flag is
                // cleared only after the call.
                SaveAnnotationAssignment();

                bDtAnnoAssignmentsMod = false;
            }

            if (bAutoModeChanged)
            {
                curSetting.setbDoAutoAll(checkAllAuto.Checked);
                ReviToDWG_App.configManager.UpdateSettingsToFile();
                bAutoModeChanged = false;
            }

            // kind of bug fix 
            bDtAnnoAssignmentsMod = false;

            // Later edits of the two checkboxes and the combobox are compared with this value to
            // decide whether the flag changed.
            iAnnoSettingsFlagPrev = Utils.CaluclateFlagForAnnotation(
                checkRevitGraphics.Checked,
                checkAttPos.Checked,
                comboUnassignedAtts.SelectedIndex);

            // All three flags are false at this point, so the apply button ends disabled.
            butApply.Enabled = ((bDtParAssignmentsMod ||
                bDtAnnoAssignmentsMod ||
                bAutoModeChanged) == true );
        }

        // If something on this sheet changes
        private void checkMod_tabLayerSymbol()
        {
            // Leaving this tab never reports pending changes; outside initialisation bChangesMade
            // is cleared.
            if (bInInit)
                return;

            bChangesMade = false;
        }

        private void checkMod_tabAnnotationFamilies()
        {
            // During the rebuild in tabAnnotationFamilies_Enter, control events do not alter the
            // change flags.
            if (bInInit)
                return;

            // current seetings falg has to be checked
            if (groupBoxAnnoSettings.Enabled)
            {
                // The flag combines the two checkboxes and the combobox index; it is compared with
                // the baseline set by update_tabAnnotationFamilies.
                int flag = Utils.CaluclateFlagForAnnotation(
                    checkRevitGraphics.Checked,
                    checkAttPos.Checked,
                    comboUnassignedAtts.SelectedIndex);

                // A changed flag adds to bDtAnnoAssignmentsMod; earlier grid edits stay recorded.
                bAnnoFlagsChanged = (flag != iAnnoSettingsFlagPrev);
                bDtAnnoAssignmentsMod |= bAnnoFlagsChanged;

                DataGridViewSelectedRowCollection selectedRows = dgAnnotationFamilies.SelectedRows;
                // The flag is written into the grid only when exactly one row is selected. With
                // none or several selected it is not stored in any row. An unchanged flag is not
                // written again (Mono reports any write as a changed cell; no effect on Windows).
                if (selectedRows.Count == 1 && !flag.Equals(selectedRows[0].Cells["AnnoSettingsFlag"].Value))
                {
                    // int.Equals(object) is true only for a boxed Int32 of the same value, so a
                    // cell holding DBNull or another type is always overwritten.
                    DataGridViewRow row = selectedRows[0];
                    row.Cells["AnnoSettingsFlag"].Value = flag;
                }

            }

            // Any one of the four flags marks the tab as changed.
            bChangesMade =
                (bDtAnnoAssignmentsMod ||
                bDtParAssignmentsMod ||
                bAutoModeChanged ||
                bAnnoFlagsChanged) == true;
        }

        /// <summary>
        /// Like the symbol tab, this tab never reports pending changes when left.
        /// </summary>
        private void checkMod_tabDoorsWindows()
        {
            if (bInInit)
                return;

            bChangesMade = false;
        }
    

        /// <summary>
        /// Collects the parameter names of one sample element for a category as sorted
        /// "prefix:name" strings. In family mode the sample is the first family instance of
        /// catElement. Otherwise it is an element reached through a tag of catTag, a title block
        /// for material tags, or a keynote instance. Instance parameters come first, then those of
        /// the element's type, and for keynotes also project information and sheet parameters.
        /// Returns false with an empty list when no element is found, and false when no name is
        /// collected.
        /// </summary>
        private bool getParametersList(
            Autodesk.Revit.DB.Category catElement,
            Autodesk.Revit.DB.Category catTag,
            out List<string> parList,
            bool bIsFamily)
        {
            bool res = false;

            bool found = false;
            bool checkMarkerPar = false;

            ParameterSet neededParameters = null;
            ParameterSet neededParametersType = null;
            ParameterSet neededListedParameters = null;

            // Assigned before any early return, so the out list is never null.
            parList = new List<string>();

            FilteredElementCollector col = new FilteredElementCollector(dbDoc);
            Element el = null;

            // workaround for missing parameters
            if (bIsFamily)
            {
                // Family mode: family instances of the element category.
                ElementClassFilter famInstFilter = new ElementClassFilter(typeof(FamilyInstance));
                ElementCategoryFilter catFilter = new ElementCategoryFilter(catElement.Id);

                LogicalAndFilter catAndClassFilter
                    = new LogicalAndFilter(famInstFilter, catFilter);

                col.WherePasses(catAndClassFilter);
            }
            else
            {
                // Without family mode, the tag category chooses which elements are collected and
                // how the loop below reaches the element whose parameters are read.
                int tID = catTag.Id.IntegerValue;
                // typical tag Ids
                // OST_RoomTags
                if (tID == (int)BuiltInCategory.OST_RoomTags)
                {
                    col.OfClass(typeof(SpatialElementTag));
                }
                else if (tID == (int)BuiltInCategory.OST_AreaTags)
                {
                    col.OfClass(typeof(AreaTag));
                }
                else if (tID == (int)BuiltInCategory.OST_MaterialTags)
                {
                    // Material tags are served by title block elements.
                    col.OfCategory(BuiltInCategory.OST_TitleBlocks);
                }
                else if (tID == (int)BuiltInCategory.OST_KeynoteTags)
                {
                    ElementCategoryFilter famInstFilter = new ElementCategoryFilter(BuiltInCategory.OST_Keynotes);
                    ElementClassFilter keyFilter = new ElementClassFilter(typeof(FamilyInstance));
                    LogicalAndFilter catAndClassFilter1 = new LogicalAndFilter(famInstFilter, keyFilter);

                    col.WherePasses(catAndClassFilter1);

                    // Keynote instances are read directly and later add project and sheet
                    // parameters.
                    checkMarkerPar = true;
                }
                else
                {
                    col.OfClass(typeof(IndependentTag));
                }
            }

            FilteredElementIterator it = col.GetElementIterator();

            found = false;

            // The loop stops at the first usable element; elements that cannot be resolved are
            // skipped.
            while (it.MoveNext())
            {
                Element e = it.Current;
                Autodesk.Revit.DB.Category cat = e.Category;

                // In family mode any instance is usable, so the first one ends the search.
                if (bIsFamily)
                {
                    // get all the instance parameters
                    el = e;

                    //don't sort this list
                    neededParameters = el.Parameters;
                    found = true;
                    break;
                }

                // The branch follows the requested tag category, as the collector above does: the
                // title blocks read for material tags are not material tags themselves.
                int tID = catTag.Id.IntegerValue;

                if (tID == (int)BuiltInCategory.OST_RoomTags)
                {
                    // The collector returns spatial element tags of every kind; only room tags
                    // with a room are used.
                    RoomTag tag = e as RoomTag;

                    if (tag == null)
                        continue;

                    //get the tagged element to process
                    Room room = tag.Room;

                    el = room;

                    if (room == null)
                        continue;

                    neededParameters = room.Parameters;
                    found = true;
                }
                else if (tID == (int)BuiltInCategory.OST_AreaTags)
                {
                    AreaTag tag = e as AreaTag;

                    if (tag == null)
                        continue;

                    Area area = tag.Area;
                    el = area;

                    if (area == null)
                        continue;

                    neededParameters = area.Parameters;
                    found = true;
                }
                else if (tID == (int)BuiltInCategory.OST_MaterialTags)
                {
                    // The title block's own parameters stand in for material tag parameters.
                    neededParameters = e.Parameters;  // Dummy
                    el = e;
                    found = true;
                }
                else if (checkMarkerPar)
                {
                    // Marker Parameters for Keynotes
                    el = e;
                    neededParameters = el.Parameters;
                    found = true;
                } 
                else
                {
                    // The collector holds every independent tag, so the first whose tag category
                    // equals catTag and whose tagged element resolves is used.
                    IndependentTag tag = e as IndependentTag;

                    // get the host element for the tag
                    el = dbDoc.GetElement(tag.TaggedLocalElementId);

                    if (el == null)
                        continue;

                    if (bIsFamily)
                    {
                        if (el.Category.Id != catElement.Id)
                            continue;
                    }
                    else
                    {
                        if (tag.Category.Id != catTag.Id)
                            continue;
                    }

                    found = true;

                    neededParameters = el.Parameters;
                }

                if (found)
                    break;
            }

            // No usable element leaves parList empty and returns false.
            if (!found)
                return false;

            neededListedParameters = new ParameterSet();

            // Wall has some very special Parameters. we can not export
            // some of those parameters
            foreach (Parameter par in neededParameters)
            {
                if (bIsFamily == false)
                {
                    // Without family mode, parameters that are neither built-in nor shared are
                    // left out.
                    InternalDefinition def = (InternalDefinition)(par.Definition);
                    BuiltInParameter bip = def.BuiltInParameter;

                    if (bip == BuiltInParameter.INVALID && !par.IsShared)
                        continue;
                }

                neededListedParameters.Insert(par);
            }

            LabUtils.AddBuiltinParametersInst(el, ref neededListedParameters);

            foreach (Parameter par in neededListedParameters)
            {
                // Names are unique by text. With instance prefix P, a parameter named Area becomes
                // "P:Area", and a second parameter with that name adds nothing.
                string curParName = instanceParameterPrefix + ":" + par.Definition.Name;

                if (!parList.Contains(curParName))
                    parList.Add(curParName);
            }

            if (el != null)
            {
                // Type parameters are found through ELEM_TYPE_PARAM, and only when it holds an
                // element id. They get the type prefix and the same built-in-or-shared rule.
                Parameter elType = el.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);

                if (elType != null && elType.HasValue && elType.StorageType == StorageType.ElementId)
                {
                    Element symbol = dbDoc.GetElement(elType.AsElementId());

                    if (symbol != null)
                    {
                        neededParametersType = symbol.Parameters;

                        foreach (Parameter par in neededParametersType)
                        {
                            if (bIsFamily == false)
                            {
                                InternalDefinition def = (InternalDefinition)(par.Definition);
                                BuiltInParameter bip = def.BuiltInParameter;

                                if (bip == BuiltInParameter.INVALID && !par.IsShared)
                                    continue;
                            }

                            string curParName = typeParameterPrefix + ":" + par.Definition.Name;

                            if (!parList.Contains(curParName))
                                parList.Add(curParName);
                        }
                    }
                }
            }

            // For keynotes, all parameters of the project information and of the first sheet the
            // collector returns are added with the instance prefix, unfiltered.
            if (checkMarkerPar)
            {
                // modified to make all typical keynote parameters available
                addParametersToList(dbDoc.ProjectInformation, false, ref parList);

                // active sheet
                FilteredElementCollector sheetCol = new FilteredElementCollector(dbDoc).OfClass(typeof(ViewSheet));
                FilteredElementIterator sheetIt = sheetCol.GetElementIterator();

                while (sheetIt.MoveNext())
                {
                    Element e = sheetIt.Current;
                    addParametersToList(e, false, ref parList);
                    break;
                }
            }

            // List<string>.Sort uses the default culture-sensitive comparer.
            parList.Sort();
            res = (parList.Count > 0);

            return (res);
        }
      
        /// <summary>
        /// Adds every parameter of el without the built-in-or-shared filter. The prefix is chosen
        /// by bIsTypePar, and names already present are skipped.
        /// </summary>
        void addParametersToList(Element el, bool bIsTypePar, ref List<string> parList)
        {
            ParameterSet pars = el.Parameters;

            foreach (Parameter par in pars)
            {
                string curParName = (bIsTypePar ? typeParameterPrefix : instanceParameterPrefix) + ":" + par.Definition.Name;

                if (!parList.Contains(curParName))
                    parList.Add(curParName);
            }
        }

        /// <summary>
        /// find the row of a symbol in the symbol table
        /// </summary>
        /// <param name="info"></param>
        private int findRowInSymbolTable(symbolInfoStruct info)
        {
            // Linear search for the first row with the same catId and the same family name,
            // ignoring case. A family-level info needs a row with an empty typeName; a type info
            // needs an equal typeName, ignoring case.
            int index = -1;

            for (int i = 0; i < dtSymbolLayers.Rows.Count; i++)
            {
                DataRow dr = dtSymbolLayers.Rows[i];

                if ((int)dr["catId"] == info.catId)
                {
                    bool fam = (dr["familyName"].ToString().ToUpper().CompareTo(info.familyName.ToUpper()) == 0);
                    if (fam)
                    {
                        // Rows for the complete family ...
                        if (info.bIsFamily)
                        {
                            // no typname
                            string typs = dr["typeName"].ToString();

                            if (typs.Length == 0)
                            {
                                index = i;
                                break;
                            }
                        }
                        else
                        {
                            if (dr["typeName"].ToString().ToUpper().CompareTo(info.typeName.ToUpper()) == 0)
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                }
            }

            // exclude this rows (but not here)
            if (index > -1)
            {
                // The search stops at the first match. If rows 3 and 7 both match and row 3 is
                // marked for deletion, the result is -1 and row 7 is never considered.
                if (rowIndicesSymbolAssignmentsToDelete.Contains(index))
                    return -1;
            }

            return index;
        }
    }
}
