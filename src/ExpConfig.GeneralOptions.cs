/*
 * Keeps the General Options tab of the export configuration form in step with curSetting: it fills
 * the controls from the stored values, flags edits, validates input and writes the values back.
 * Nearly every control's change handler calls checkMod_tabGeneralOptions, which compares the
 * controls with curSetting and enables butApply only while something differs.
 * check_tabGeneralOptions validates the fields, and update_tabGeneralOptions then copies them into
 * curSetting and saves through configManager. The bInInit flag makes the change handlers skip
 * their work while the code itself is repopulating controls. The same file also manages layer
 * standards (reload, create, edit, delete, rename on disk) and parts of the layer assignment tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Resources;
using RevitToDWG;

namespace RevitToDWG {
    public partial class ExpConfig : Form {

        /// <summary>
        /// Combo entries are always laid out as index 0 = "no layout" (stored as ""), index 1 =
        /// "use view name" (stored as "*"), then the template's layouts in file order with Layout1
        /// removed. The selection is restored from curSetting's stored layout name, not from the
        /// previous index.
        /// </summary>
        private void fillLayoutsCombo() {
            // If we are going to export to the template DWG file, we get the layouts 
            // from the file. Otherwise, the list is empty.

            List<string> layoutsList = new List<string>();
            int iLayout1;
            string lytName;

            if (checkTemplate.Checked) {
                // A bare name is a file in Block_DWGS, as for the template's blocks.
                string templatePath = richTextTemplateDwg.Text;
                // File.Exists tests the text as given, so a relative name is resolved against the
                // process's current directory before the Block_DWGS fallback is tried.
                if (!File.Exists(templatePath)) templatePath = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + templatePath;
                AcadUtils.getLayoutsListFromDwg(templatePath, ref layoutsList);
                iLayout1 = -1;
                // The match ignores case because of ToUpper, so "layout1" or "Layout1" are both
                // caught; only the first match is removed.
                for (int i = 0; i < layoutsList.Count(); i++) {
                    lytName = layoutsList[i];
                    if (lytName.ToUpper().CompareTo("LAYOUT1") == 0) {
                        iLayout1 = i;
                        break;
                    }
                }
                // We request the removal of Layout1
                if (iLayout1 != -1) {
                    layoutsList.RemoveAt(iLayout1);
                    // The flag keeps the message from reappearing on every refill of the combo;
                    // butSelTemplate_Click clears it, so choosing a new template warns again.
                    if (!bMessageLayout1Displayed) {
                        Utils.MsgForm("MSG_LAYOUT1");
                        bMessageLayout1Displayed = true;
                    }
                }
            } else {
                layoutsList = new List<string>();
            }

            // We have to add the special options to the list. 
            // First, we save the current element
            int prev_sel_index = comboLayouts.SelectedIndex;
            string layoutName = curSetting.getLayoutName();
            // "*" is the stored marker for the "use view name" entry at combo index 1.
            bool bNoLayoutVP = (layoutName.CompareTo("*") == 0);

            string noLayoutName = rm.GetString("NO_LAYOUT", curCulture);
            string useViewName = rm.GetString("USE_VIEW_NAME", curCulture);
            comboLayouts.Items.Clear();
            comboLayouts.Items.Add(noLayoutName);
            comboLayouts.Items.Add(useViewName);
            // comboIndex starts at 2 because the two fixed entries occupy 0 and 1. Example:
            // layouts ["A","B"] and stored name "B" give items [no layout, view name, A, B] and
            // layoutIndex 3.
            int layoutIndex = -1, comboIndex = 2;
            foreach (string lyt in layoutsList) {
                // check whether the actual layout name is the current layout setting
                if (lyt.CompareTo(layoutName) == 0) layoutIndex = comboIndex;
                comboLayouts.Items.Add(lyt);
                comboIndex++;
            }
            
            // A stored name that is not among the template's layouts falls back to index 0, unless
            // it is "*". For a stored "Plan" with no such layout the combo shows "no layout", and
            // checkMod_tabGeneralOptions then reports a change because the stored name is not
            // empty.
            if (layoutIndex > -1) {
                comboLayouts.SelectedIndex = layoutIndex;
            } else {
                if (bNoLayoutVP) comboLayouts.SelectedIndex = 1;
                else comboLayouts.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// These one-line handlers only rerun the comparison; the actual values are read again from
        /// all controls each time.
        /// </summary>
        private void checkRevitGraphicsDefault_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checkAttPosDefault_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void comboUnassignedAttsDefault_SelectedIndexChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        /// <summary>
        /// Reads only and never writes curSetting. The do/while(false) loop lets each test break
        /// out at the first difference, so the tests after it are skipped. The final bChanged
        /// drives butApply. Returning early under bInInit keeps programmatic control updates from
        /// enabling Apply.
        /// </summary>
        private void checkMod_tabGeneralOptions() {
            if (bInInit) return;
            bool bChanged = false;
            int iVal, iAttDef;

            bool bAttElevDefault, bAttPosDefault;

            // Check whether changes were made in any of the fields relevant to tab1.
            bChanged = !comboLayerStandards.Text.Equals(curSetting.getLayerStandardName());
            if (!bChanged) {
                do {
                    bChanged = (checkTemplate.Checked != curSetting.getbDoTemplateDWG());
                    if (bChanged) break;
                    // The template path only matters while the box is checked; unchecking already
                    // counted as a change above.
                    if (checkTemplate.Checked) {
                        bChanged = !richTextTemplateDwg.Text.Equals(curSetting.getPathTemplateDrawing());
                        if (bChanged) break;
                    }

                    bChanged = (checkExportSpaces.Checked != curSetting.getExportSpaces());
                    if (bChanged) break;
                    if (checkExportSpaces.Checked) {
                        bChanged = !textLayerSub.Text.Equals(curSetting.getLayerSubtraction());
                        if (bChanged) break;
                        bChanged = !textLayerSpacePoly.Text.Equals(curSetting.getLayerSpace());
                        if (bChanged) break;

                        // The text fields can contain not only valid values but empty or inconsistent.
                        // Therefore, so we have to handle the empty/wrong cases

                        try {
                            // Convert.ToInt32 throws on empty or non-numeric text; the catch maps
                            // that to -1, which compares unequal to any stored color other than
                            // -1, so a blanked field shows as a change.
                            iVal = Convert.ToInt32(textColSpacePoly.Text);
                        } catch {
                            iVal = -1;
                        }
                        bChanged = curSetting.getColLayerSpace() != iVal;
                        if (bChanged) break;
                        try {
                            iVal = Convert.ToInt32(textColSubPoly.Text);
                        } catch {
                            iVal = -1;
                        }
                        bChanged = curSetting.getColLayerSub() != iVal;
                        if (bChanged) break;
                    }

                    // For the combobox, we only check whether the indices are different
                    bool valueChanged = false;
                    // The meaning of the export-settings combo depends on two flags. With an empty
                    // or not-found configuration, index 0 is the unchanged state and any later
                    // index is a change. Otherwise, choosing the last item (which
                    // update_tabGeneralOptions stores as an empty name) or any text different from
                    // the stored name is a change.
                    if (bExportConfigEmpty) {
                        valueChanged = comboExportSettings.SelectedIndex > 0;
                    } else {
                        if (bExportConfigNotFound) {
                            valueChanged = (comboExportSettings.SelectedIndex > 0);
                        } else {
                            valueChanged = (comboExportSettings.SelectedIndex == comboExportSettings.Items.Count - 1)
                                || (comboExportSettings.Text.CompareTo(curSetting.getExpSettingName()) != 0);
                        }
                    }
                    bChanged = valueChanged;
                    if (bChanged) break;

                    bChanged = (checkAnno.Checked != curSetting.getbDoAnnotations());
                    if (bChanged) break;
                    bChanged = (checkSubst.Checked != curSetting.getbDoCategorySubstition());
                    if (bChanged) break;
                    bChanged = (checkDoorWin.Checked != curSetting.getbDoDoorWinProceccing());
                    if (bChanged) break;
                    bChanged = (checkWalls.Checked != curSetting.getbDoWallPP());
                    if (bChanged) break;
                    // The unit is compared against iCurUnit rather than a curSetting getter, while
                    // update_tabGeneralOptions stores comboUnit.SelectedIndex through
                    // setiUnitSetting.
                    bChanged = (iCurUnit != comboUnit.SelectedIndex);
                    if (bChanged) break;
                    bChanged = (checkXrefs.Checked != curSetting.getbDoCreateXrefs());
                    if (bChanged) break;

                    // there might be no layouts, such that the index in the combobox is -1 and does not match
                    // the the internal settings, so it results in bChanged=true. Therfore, we try to
                    // read it from the desinated field.
                    if (comboLayouts.SelectedIndex == 0) {
                        bChanged = curSetting.getLayoutName().Length > 0;
                    } else {
                        if (comboLayouts.SelectedIndex == 1) {
                            bChanged = curSetting.getLayoutName().CompareTo("*") != 0;
                        } else {
                            bChanged = comboLayouts.Text.CompareTo(curSetting.getLayoutName()) != 0;
                        }
                    }

                    if (bChanged) break;

                    // The three annotation defaults are packed into one stored value;
                    // Utils.GetFlagForAnnotation unpacks it into the ref variables, which must be
                    // initialised before the call.
                    iAttDef = 0;
                    bAttElevDefault = false;
                    bAttPosDefault = false;
                    Utils.GetFlagForAnnotation(curSetting.getDefaultSettingsForAnnotations(), ref bAttElevDefault, ref bAttPosDefault, ref iAttDef);
                    // This is the last test, so no break follows; its result is the final
                    // bChanged.
                    bChanged = (checkRevitGraphicsDafeult.Checked != bAttElevDefault) || (bAttPosDefault != checkAttPosDefault.Checked) || (comboUnassignedAttsDefault.SelectedIndex != iAttDef);
                } while (false);
            }
            // Apply stays disabled when every compared field matches curSetting;
            // update_tabGeneralOptions disables it again after saving.
            butApply.Enabled = bChanged;
        }


        /// <summary>
        /// Function that checks the input in tab1.
        /// This function is called whenever the "Apply" button is pressed.
        /// </summary>
        /// <returns>true if no errors are detected.</returns>
        private bool check_tabGeneralOptions() {
            // Now we check the validity of the field values

            bool check = true;
            // The message buffer is reset before each validation run so only the current errors
            // are collected.
            errMsgSheet = "";
            if (checkTemplate.Checked) {
                // `check &=` always evaluates the right side, so every validator runs and can add
                // its message even after an earlier failure.
                check &= ReviToDWG_App.validator.checkEmptyText(richTextTemplateDwg.Text, "ERR_NO_TEMPLATE", ref errMsgSheet);
            }
            if (checkExportSpaces.Checked) {
                check &= ReviToDWG_App.validator.checkEmptyText(textLayerSpacePoly.Text, "NO_LAYER_SPACE", ref errMsgSheet);
                check &= ReviToDWG_App.validator.checkEmptyText(textLayerSub.Text, "NO_LAYER_SUB", ref errMsgSheet);
                // Colors must be integers within the bounds 0 and 255 passed to checkIntRange; the
                // same fields are later parsed with Convert.ToInt32 in update_tabGeneralOptions.
                check &= ReviToDWG_App.validator.checkIntRange(textColSpacePoly.Text, 0, 255, "NO_COL_SPACE", ref errMsgSheet);
                check &= ReviToDWG_App.validator.checkIntRange(textColSubPoly.Text, 0, 255, "NO_COL_SUB", ref errMsgSheet);
            }

            return check;
        }
        
        /// <summary>
        /// Function that saves in the configuration table the values of tab "General Options" and writes them in the file "Settings.con".
        /// This function is called whenever the "Apply" button is pressed.
        /// </summary>
        /// <returns>true if fields are successfully updated and configuration file is writted , false in other case.</returns>
        private bool update_tabGeneralOptions() {
            // Fill the data structure
            curSetting.setLayerStandardName(comboLayerStandards.Text);
            
            // The space fields are written only when the box is checked, so unchecking keeps the
            // previously stored layer names and colors. Convert.ToInt32 throws FormatException on
            // empty or non-numeric text, so the fields must have passed check_tabGeneralOptions
            // first.
            curSetting.setExportSpaces(checkExportSpaces.Checked);
            if (checkExportSpaces.Checked) {
                curSetting.setLayerSpace(textLayerSpacePoly.Text);
                curSetting.setLayerSubtraction(textLayerSub.Text);
                curSetting.setColLayerSpace(Convert.ToInt32(textColSpacePoly.Text));
                curSetting.setColLayerSub(Convert.ToInt32(textColSubPoly.Text));
            }

            curSetting.setbDoTemplateDWG(checkTemplate.Checked);
            // As with spaces, unchecking the template keeps the stored path and only clears the
            // flag.
            if (checkTemplate.Checked) {
                curSetting.setPathTemplateDrawing(richTextTemplateDwg.Text);
            }

            // Due to the defaults we had to mess around with the 
            // assigned values
            string name = curSetting.getExpSettingName();
            // Traced cases: with an empty configuration, index 0 keeps the stored name and any
            // later index takes the combo text. When not found, a middle index takes the text, the
            // last index clears the name to "", and index 0 keeps the stored name. Otherwise, the
            // last index clears the name and any other index takes the text.
            if (bExportConfigEmpty) {
                if (comboExportSettings.SelectedIndex > 0) name = comboExportSettings.Text;
            } else {
                if (bExportConfigNotFound) {
                    if (comboExportSettings.SelectedIndex > 0 && comboExportSettings.SelectedIndex < comboExportSettings.Items.Count - 1) name = comboExportSettings.Text;
                    else
                        if (comboExportSettings.SelectedIndex == comboExportSettings.Items.Count - 1) name = "";
                } else {
                    if (comboExportSettings.SelectedIndex == comboExportSettings.Items.Count - 1) name = "";
                    else
                        name = comboExportSettings.Text;
                }

            }
            curSetting.setExpSettingName(name);
            curSetting.setbDoAnnotations(checkAnno.Checked);
            curSetting.setbDoCategorySubstition(checkSubst.Checked);
            curSetting.setbDoDoorWinProceccing(checkDoorWin.Checked);
            curSetting.setbDoWallPP(checkWalls.Checked);

            curSetting.setiUnitSetting(comboUnit.SelectedIndex);
            curSetting.setbDoCreateXrefs(checkXrefs.Checked);

            // We have to save the layout, taking into account the default layouts.
            if (comboLayouts.SelectedIndex == 0) curSetting.setLayoutName("");
            else {
                if (comboLayouts.SelectedIndex == 1) curSetting.setLayoutName("*");
                else
                    curSetting.setLayoutName(comboLayouts.Text);
            }

            // Packs the three defaults back into the single stored value that
            // checkMod_tabGeneralOptions unpacks with Utils.GetFlagForAnnotation.
            curSetting.setDefaultSettingsForAnnotations(
                               Utils.CaluclateFlagForAnnotation(checkRevitGraphicsDafeult.Checked,
                                                  checkAttPosDefault.Checked,
                                                  comboUnassignedAttsDefault.SelectedIndex));

            // Apply and bChangesMade are reset before the file is written, so they stay reset even
            // when UpdateSettingsToFile returns false; the method's result reflects only that
            // write.
            butApply.Enabled = false;
            bChangesMade = false;
            return ReviToDWG_App.configManager.UpdateSettingsToFile();
        }

        /// <summary>
        /// Stored values come back only when both the box and the stored setting are on. Turning
        /// the box on while the stored setting is off leaves the fields blank, and
        /// check_tabGeneralOptions rejects them until they are filled. Setting Text here raises the
        /// fields' TextChanged handlers, which compare only while the box is checked.
        /// </summary>
        private void checkExportSpaces_CheckedChanged(object sender, EventArgs e) {
            // Get the saved values for the fields
            if (checkExportSpaces.Checked && curSetting.getExportSpaces()) {
                textLayerSpacePoly.Text = curSetting.getLayerSpace();
                textLayerSub.Text = curSetting.getLayerSubtraction();
                textColSpacePoly.Text = curSetting.getColLayerSpace().ToString();
                textColSubPoly.Text = curSetting.getColLayerSub().ToString();
            } else {
                textLayerSpacePoly.Text = "";
                textLayerSub.Text = "";
                textColSpacePoly.Text = "";
                textColSubPoly.Text = "";
            }

            // Enabling runs before the comparison so the controls reflect the new state even
            // though checkMod_tabGeneralOptions may return early under bInInit.
            enableExportSpaces();
            checkMod_tabGeneralOptions();
        }

        // Enables/Disables the graphical fields in General tab related to the export spaces option
        private void enableExportSpaces() {
            textLayerSpacePoly.Enabled = checkExportSpaces.Checked;
            textLayerSub.Enabled = checkExportSpaces.Checked;
            textColSpacePoly.Enabled = checkExportSpaces.Checked;
            textColSubPoly.Enabled = checkExportSpaces.Checked;
            labelSpacePoly.Enabled = checkExportSpaces.Checked;
            labelSubPoly.Enabled = checkExportSpaces.Checked;
            labelColIndexPoly.Enabled = checkExportSpaces.Checked;
            labelColIndexSubPoly.Enabled = checkExportSpaces.Checked;
        }

        private void butSelTemplate_Click(object sender, EventArgs e) {
            // The dialog opens in the base directory's Block_DWGS folder, the same folder
            // fillLayoutsCombo falls back to for bare names.
            string dir = ReviToDWG_App.getBaseDir() + "\\Block_DWGS";
            OpenFileDialog fileDi = new OpenFileDialog();
            fileDi.InitialDirectory = dir;
            fileDi.Filter = "DWT|*.dwt|DWG|*.dwg";

            if (fileDi.ShowDialog() == DialogResult.OK) {
                string fileName = fileDi.FileName;

                // A path containing the Block_DWGS directory is cut down to its file name.
                // Example: with base "C:\App", choosing "C:\App\Block_DWGS\a.dwt" stores "a.dwt";
                // any other path is kept in full.
                int index = fileName.IndexOf(dir);
                if (index != -1) {
                    index = fileName.LastIndexOfAny(new char[] { '\\', '/' });
                    // Just leave the file name. We supoose the file is in dir
                    fileName = fileName.Substring(index + 1);
                    index = fileName.IndexOf('\\');
                    if (index != -1) fileName = fileDi.FileName;
                }

                // Setting the text raises richTextTemplateDwg_TextChanged, which reruns the change
                // check while the template box is checked.
                richTextTemplateDwg.Text = fileName;

                // We have to check the layouts of the DWG
                bMessageLayout1Displayed = false;
                fillLayoutsCombo();
            }
        }

        /// <summary>
        /// The space fields only matter while export spaces is checked; otherwise
        /// checkMod_tabGeneralOptions ignores them, so no comparison is run.
        /// </summary>
        private void textLayerSpacePoly_TextChanged(object sender, EventArgs e) {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();
        }

        private void textLayerSub_TextChanged(object sender, EventArgs e) {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();
        }

        private void textColSubPoly_TextChanged(object sender, EventArgs e) {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();
        }

        private void textColSpacePoly_TextChanged(object sender, EventArgs e) {
            if (checkExportSpaces.Checked) checkMod_tabGeneralOptions();
        }

        private void comboExportSettings_SelectedIndexChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checkTemplate_CheckedChanged(object sender, EventArgs e) {
            // The path is restored or cleared before enableTemplate, because enableTemplate
            // refills the layouts combo and fillLayoutsCombo reads the layouts from this text.
            richTextTemplateDwg.Text = checkTemplate.Checked ? curSetting.getPathTemplateDrawing() : "";

            enableTemplate();
            checkMod_tabGeneralOptions();
        }

        /// <summary>
        /// Besides enabling the path controls, this refills the layouts combo, since the available
        /// layouts depend on whether a template is used.
        /// </summary>
        private void enableTemplate() {
            richTextTemplateDwg.Enabled = checkTemplate.Checked;
            butSelTemplate.Enabled = checkTemplate.Checked;
            fillLayoutsCombo();
        }

        private void richTextTemplateDwg_TextChanged(object sender, EventArgs e) {
            if (checkTemplate.Checked)
                checkMod_tabGeneralOptions();
        }

        private void checkAnno_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checSubst_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checDoorWin_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checkWalls_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checkXrefs_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        public void loadLayerStandards() {
            // The list comes from configManager each call, so standards created or deleted on disk
            // show up after a reload. Selecting an item here raises
            // comboLayerStandards_SelectedIndexChanged, which shows its warning only when bInInit
            // is clear and the name differs from prevLayerStandard.
            layerStdList = ReviToDWG_App.configManager.getLayerStandards(true);
            string curLStd = curSetting.getLayerStandardName();

            comboLayerStandards.Items.Clear();
            int index;
            foreach (string stdName in layerStdList) {
                index = comboLayerStandards.Items.Add(stdName);
                if (stdName.Equals(curLStd)) comboLayerStandards.SelectedIndex = index;
            }

            // The create, edit and delete buttons need a standard that exists in the list; a
            // stored name missing from it leaves them disabled.
            if (comboLayerStandards.Items.Contains(curLStd)) {
                butCreateLayerStd.Enabled = true;
                butEditLayerStd.Enabled = true;
                butDeleteLayerStd.Enabled = true;
                comboLayerStandards.Text = curLStd;
            } else {
                butCreateLayerStd.Enabled = false;
                butEditLayerStd.Enabled = false;
                butDeleteLayerStd.Enabled = false;
            }

        }

        private void comboLayerStandards_SelectedIndexChanged(object sender, EventArgs e) {
            if (bInInit) return;
            // If it is the first time the combo is changed, we do not know whether the user has modified the layer assignments
            if (comboLayerStandards.Text.CompareTo(prevLayerStandard) != 0) {
                // we have to ask whether to delete the layer assignment file or to save somewhere for later recovering
                LayerStandadChangeWarning lstdChangeWarn = new LayerStandadChangeWarning();
                lstdChangeWarn.warning = rm.GetString("DELETE_LAYER_ASSIGNMENT_WARNING", curCulture);
                lstdChangeWarn.text1 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT1", curCulture);
                lstdChangeWarn.text2 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT2", curCulture);
                lstdChangeWarn.text3 = rm.GetString("LAYER_ASSIGNMENT_CHANGE_OPT3", curCulture);

                DialogResult res = lstdChangeWarn.ShowDialog();
                lstdChangeWarn.Dispose();
                if ((res == DialogResult.OK && lstdChangeWarn.option_selected == 3) || res != DialogResult.OK) {
                    // Restoring the text may raise this handler again, but the text then equals
                    // prevLayerStandard, so no second dialog appears.
                    comboLayerStandards.Text = prevLayerStandard;
                    return;
                } else if (res == DialogResult.OK && lstdChangeWarn.option_selected == 2) {
                    string filename = ReviToDWG_App.configManager.getCurConfigDir() + "\\LayerAssignments.csv";
                    // Opening with append set to false truncates an existing LayerAssignments.csv,
                    // so the header written next is its entire content. The file uses the system
                    // default encoding.
                    StreamWriter sw = new StreamWriter(filename, false, System.Text.Encoding.Default);
                    // The standard header for the csv file
                    sw.WriteLine("CatID:int;SpecialType:int;CategoryType:int;Layer:string;LayerSec:string;Color:int;ColorSec:int");
                    sw.Close();
                    prevLayerStandard = comboLayerStandards.Text;
                } else {
                    prevLayerStandard = comboLayerStandards.Text;
                }
            }

            // The standard buttons are enabled only when a list item is selected; typed text that
            // matches no item gives index -1 and disables them.
            bool activeButtons = comboLayerStandards.SelectedIndex > -1;
            butCreateLayerStd.Enabled = activeButtons;
            butEditLayerStd.Enabled = activeButtons;
            butDeleteLayerStd.Enabled = activeButtons;
            checkMod_tabGeneralOptions();
        }

        // The event handlers are called after writting the FormClosedEventHandler in the corresponding delegate
        private void layerStdDlg_FormClosed(object sender, FormClosedEventArgs e) {
            LayerStdDlg dlg = (LayerStdDlg)sender;
            if (dlg.DialogResult == DialogResult.OK) {
                if (dlg.isCreate()) {
                    loadLayerStandards();
                }
            }
        }
        private void butEditLayerStd_Click(object sender, EventArgs e) {
            // Edits the standard named in the combo; an unknown name returns null and nothing
            // opens.
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null) {
                LayerStdDlg dlg = new LayerStdDlg(lstd, false);
                dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
                dlg.ShowDialog();
            }
        }
        private void butCreateLayerStd_Click(object sender, EventArgs e) {
            // Opens the dialog in create mode seeded with the selected standard, unlike
            // butNewLayerStd_Click, which passes null.
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null) {
                LayerStdDlg dlg = new LayerStdDlg(lstd, true);
                dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
                dlg.ShowDialog();
            }
        }
        private void butNewLayerStd_Click(object sender, EventArgs e) {
            LayerStdDlg dlg = new LayerStdDlg(null, true);
            dlg.FormClosed += new FormClosedEventHandler(layerStdDlg_FormClosed);
            dlg.ShowDialog();
        }
        private void butDeleteLayerStd_Click(object sender, EventArgs e) {
            // Deletion asks for Yes first, then reloads the list so the removed name disappears
            // from the combo.
            LayerStandard lstd = ReviToDWG_App.configManager.getLayerStandard(comboLayerStandards.Text);
            if (lstd != null) {

                if (Utils.MsgYesNoForm1("DELETE_LAYERSTD_CONFIRM", lstd.getName(), false) == DialogResult.Yes) {
                    lstd.delete();
                    loadLayerStandards();
                }
            }
        }

        private void comboUnit_SelectedIndexChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void comboLayouts_SelectedIndexChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void checkTitleGraphics_CheckedChanged(object sender, EventArgs e) {
            checkMod_tabGeneralOptions();
        }

        private void butLstdRename_Click(object sender, EventArgs e) {
            // Check whether the name for the new layer configruation is already in use

            string newName = textLayerStandardName.Text;
            string lstdName = comboLayerStandards.Text;

            string basepath = ReviToDWG_App.getBaseDir() + "\\LayerStandards";
            string[] lstdFolders = System.IO.Directory.GetDirectories(basepath, "*", System.IO.SearchOption.AllDirectories);

            bool bAlreadyExists = false;
            string lstdDirName;
            foreach (string lstdPath in lstdFolders) {
                lstdDirName = System.IO.Path.GetFileName(lstdPath);
                if (lstdDirName.CompareTo(newName) == 0) {
                    bAlreadyExists = true;
                    break;
                }
            }
            if (bAlreadyExists) {
                Utils.MsgFormatString("LAYER_CONF_ALREADY_EXISTS", newName);
                return;
            }

            // From the other side, the .csv file with the definition of the layers, cannot call to the new layer configuration csv file
            string[] lstdCSVFiles = System.IO.Directory.GetFiles(basepath, "*.csv");

            bAlreadyExists = false;
            string newTestFile = newName + ".csv";

            foreach (string lstdPath in lstdCSVFiles) {
                lstdDirName = System.IO.Path.GetFileName(lstdPath);
                if (lstdDirName.CompareTo(newTestFile) == 0) {
                    bAlreadyExists = true;
                    break;
                }
            }

            if (bAlreadyExists) {
                Utils.MsgFormatString("LAYER_CONF_ALREADY_EXISTS", newName);
                return;
            }

            bool bSuccess = true;
            string lstdPathFile, newPathFile;

            // The CSV is moved before the folder; if the folder move fails, the CSV gets its old
            // name back.
            lstdPathFile = basepath + "\\" + lstdName + ".csv";
            newPathFile = basepath + "\\" + newName + ".csv";

            try {
                System.IO.File.Move(lstdPathFile, newPathFile);
            } catch (SystemException ex) {
                string transExc = ex.Message;
                bSuccess = false;
            }

            if (!bSuccess) {
                Utils.MsgFormatString("LAYER_CONF_RENAME_FAILED", newName);
                return;
            }

            string oldPath = basepath + "\\" + lstdName;
            string newPath = basepath + "\\" + newName;
            try {
                System.IO.Directory.Move(oldPath, newPath);
            } catch {
                bSuccess = false;
                // Moving the CSV back restores the original name pair when the folder move fails.
                System.IO.File.Move(newPathFile, lstdPathFile);
            }

            if (!bSuccess) {
                Utils.MsgFormatString("LAYER_CONF_RENAME_FAILED", newName);
                return;
            }

            // Now, update all configurations
            if (!ReviToDWG_App.configManager.UpdateConfigsAfterLayerStandardRename(lstdName, newName)) {
                Utils.MsgFormatString("LAYER_CONF_RENAME_UPDATE_FAILED", newName);
                return;
            }

            // bInInit suppresses the SelectedIndexChanged handler while the item is swapped, so no
            // layer-assignment warning or change check runs.
            bInInit = true;
            comboLayerStandards.BeginUpdate();
            int iLstd = comboLayerStandards.SelectedIndex;
            // Removing and inserting at the same index keeps the item's position in the list.
            comboLayerStandards.Items.RemoveAt(iLstd);
            comboLayerStandards.Items.Insert(iLstd, newName);
            comboLayerStandards.Text = newName;
            comboLayerStandards.EndUpdate();
            bInInit = false;
            butLstdRename.Enabled = false;
        }

        /// <summary>
        /// The rename button is enabled only when the typed name differs exactly, case included,
        /// from the selected standard.
        /// </summary>
        private void textLayerStandardName_TextChanged(object sender, EventArgs e) {
            if (bInInit) return;
            // Disable the rename button if the string is the same
            string curVal = textLayerStandardName.Text;
            butLstdRename.Enabled = (curVal.CompareTo(comboLayerStandards.Text) != 0);
        }
        #region "Layer Assignments Tab"

        private void initializeLayerAssignmentTab() {
        }

        #region "Code to determine next value in combo-boxes depending on selected item at other combo-box"
        /// <summary>
        /// Refills one dependent combo from the value chosen in its context field. The context is
        /// cut at the first '|' ("Walls|Ext" becomes "Walls"). The target control sits at grid row
        /// curComponentIndex + 2 and belongs to component curComponentIndex + 1 of lstd. For
        /// example, curComponentIndex 0 uses grid row 2 and component 1.
        /// </summary>
        private void updateContextDependantList(string curContextName, int curComponentIndex, int iColumnIndex) {
            if (curContextName.Length == 0) return;
            int sepIndex = curContextName.IndexOf("|");
            if (sepIndex != -1) curContextName = curContextName.Substring(0, sepIndex);
            Control ctrl = tableLayersProjection.GetControlFromPosition(iColumnIndex, curComponentIndex + 2);

            // An empty cell leaves nothing to update.
            if (ctrl == null) return;

            // Otherwise, it is a disabled text-box
            if (!(ctrl is System.Windows.Forms.ComboBox)) {
                ctrl.Enabled = false;
            } else {

                System.Windows.Forms.ComboBox listCombo = ctrl as System.Windows.Forms.ComboBox;
                if (listCombo == null) { ctrl.Enabled = false; return; }

                listCombo.Items.Clear();

                // Rows of the component's value table are kept only when column 0 equals the
                // context. Columns 1 and 2 give the value name and the description for each
                // ComboBoxItem.
                LayerStandardComponent lstdComp = lstd.getComponent(curComponentIndex + 1);
                DataTable allValsForComp = lstd.getComponentValuesTable(lstdComp.getComponentName());

                // We filter the values for the current component taking into account the selected values in the other context fields
                // (column 0 of a context table (Context, Value, Desc) holds the context)
                var filteredValues = from val in allValsForComp.AsEnumerable()
                                     where val.Field<string>(0).CompareTo(curContextName) == 0
                                     select val;

                // Omittable components get the textMissing placeholder at index 0, which is also
                // the text shown after filling.
                if (lstdComp.isOmittable()) {
                    listCombo.Items.Insert(0, textMissing);
                }
                // if empty, we disable the combo box. Only valid for non-context based selecteble fields.
                if (filteredValues.Count() == 0) {
                    // With no matching values the combo is disabled. A non-omittable component is
                    // then left empty, while an omittable one keeps only the placeholder.
                    ctrl.Enabled = false;
                    if (lstdComp.isOmittable()) listCombo.Text = textMissing;
                } else {
                    for (int i = 0; i < filteredValues.Count(); i++) {
                        // The second value in the row is the value name
                        string valueName = (string) filteredValues.ElementAt(i)[1];
                        string valueDesc = (string)filteredValues.ElementAt(i)[2];
                        ComboBoxItem newItem = new ComboBoxItem(valueName, valueDesc);
                        listCombo.Items.Add(newItem);
                    }
                    listCombo.Enabled = true;
                    if (lstdComp.isOmittable()) listCombo.Text = textMissing;
                    else listCombo.SelectedIndex = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// Only nodes whose Tag holds a layerInfoStruct enable the projection table and rebuild it
        /// from that struct. Untagged nodes disable only the sub-assign button and leave the
        /// table's state unchanged.
        /// </summary>
        private void treeLayer_AfterSelect(object sender, TreeViewEventArgs e) {
            TreeNode treeNode = e.Node;

            if (treeNode.Tag != null) {
                layerInfoStruct lstruct = (layerInfoStruct)treeNode.Tag;

                tableLayersProjection.Enabled = true;
                reconstructFromLayerInfo(lstruct);

                // GetNodeCount(true) counts all descendants, so sub-assignment is possible for any
                // node that has children.
                butAssingSub.Enabled = (treeNode.GetNodeCount(true) > 0);
            } else {
                butAssingSub.Enabled = false;
            }
        }

        private void tabLayerGeneral_Enter(object sender, EventArgs e) {
            // Focus coming back into the tab already shown (Mono raises Enter again when focus
            // moves between its controls) must not reload it over pending edits.
            if ((tabs)propSheet.SelectedIndex == iLastActiveTab) return;
            CheckChanges();
            treeLayerExpanded = false;
            CheckChanges();

            // textMissing must be loaded before the tables are built, because
            // updateContextDependantList inserts it into omittable combos.
            textMissing = rm.GetString("OMITTABLE_COMP", curCulture);
            // We save the previous layer assignments and make sure that they are up to date
            curSetting.readLayerAssignmentFile();
            DataTable layerAssign = curSetting.getLayerAssignment().getDataTable();

            createCategoryTree(ref layerAssign);

            // Initialize the tables with the options
            // A single table layer, the second one is just an empty one with a single row with no controls.
            initLayersTables(ref tableLayersProjection, true, new EventHandler(btn_copyAllLayerSettings), new EventHandler(btn_copyLayerSettingTextBox),
                new EventHandler(projectionColorChanged),
                new EventHandler(sectionColorChanged),
                new EventHandler(projectionLayerNameChanged),
                new EventHandler(sectionLayerNameChanged),
                new EventHandler(projectionTextChanged),
                new EventHandler(projectionFixedTextChanged),
                new EventHandler(sectionTextChanged));

            // The table stays disabled until treeLayer_AfterSelect enables it for a node carrying
            // layer info.
            tableLayersProjection.Enabled = false;
        }

        /// <summary>
        /// This function expands the next row (This function comes from an event).
        /// </summary>
        /// <param name="layoutPanel">The layout table to be extended.</param>
        /// <returns>The index of the row.</returns>
        private int addTableRow(ref TableLayoutPanel layoutPanel) {
            // The post-increment returns the old RowCount, which is the index of the new row.
            // Example: RowCount 3 returns 3 and leaves RowCount 4. The added AutoSize style lets
            // the new row size to its controls.
            int curRow = layoutPanel.RowCount++;
            RowStyle curStyle = new RowStyle(System.Windows.Forms.SizeType.AutoSize);
            layoutPanel.RowStyles.Add(curStyle);

            return curRow;
        }
        #endregion
    }
}
