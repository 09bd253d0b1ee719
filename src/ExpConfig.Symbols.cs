/*
 * Edits symbol-to-layer assignments and config folder settings for a Windows Forms export-settings
 * dialog. Each node of treeSymbols carries a symbolInfoStruct in its Tag. The block-mode radio
 * buttons and name controls feed updateSymbolBlockSettings, which copies the control state onto
 * that node object and marks it modified. Assignments are added as rows of dtSymbolLayers and
 * removed only by recording their row index. Choosing a different config folder sets the
 * application's base directory and closes the form with bConfigPathChanged set; exporting copies
 * the current config tree into a RevitToDWG subfolder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;
using Autodesk.Revit.UI;
using Autodesk.Revit;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {

        /// <summary>
        /// A rowIndex of -1 means the node has no row yet, so a row is created holding the key
        /// columns (catIdNew starts equal to catId) and Apply is enabled. Otherwise the existing
        /// row is edited between BeginEdit and EndEdit. Either way the layer, colour and block
        /// fields are written from info, and info is passed by ref so its new rowIndex reaches the
        /// caller.
        /// </summary>
        private void updateRowInSymbolTable(ref symbolInfoStruct info)
        {
            DataRow row;
            if (info.rowIndex == -1)
            {
                row = dtSymbolLayers.NewRow();
                row["catId"] = info.catId;
                row["catIdNew"] = info.catId;
                row["familyName"] = info.familyName;
                row["typeName"] = info.typeName;
                butApply.Enabled = true;
                bDtSymbolLayersMod = true;
            }
            else
            {
                row = dtSymbolLayers.Rows[info.rowIndex];
                row.BeginEdit();
            }
            row["Layer"] = info.Layer;
            row["col"] = info.col;
            row["blockName"] = info.blockName;
            row["bModifyBlock"] = info.bModifyBlock;
            row["bAutomaticName"] = info.bAutomaticName;
            row["bUseFromTemplate"] = info.bUseFromTemplate;
            if (info.rowIndex == -1)
            {
                dtSymbolLayers.Rows.Add(row);
                // Rows.Add appends, so the new row is the last one. Storing Count - 1 makes the
                // next call for this node edit the row instead of adding another.
                info.rowIndex = dtSymbolLayers.Rows.Count - 1;
            }
            else
            {
                row.EndEdit();
                // Editing a row that butDelSymbAssignment marked for deletion unmarks it, so the
                // assignment is kept.
                if (rowIndicesSymbolAssignmentsToDelete.Contains(info.rowIndex))
                {
                    rowIndicesSymbolAssignmentsToDelete.Remove(info.rowIndex);
                }
            }
        }
        private void butEndEdit_Click(object sender, EventArgs e)
        {
            // Only leaves annotation edit mode; no table or flag changes here.
            ClearEditModeAnno();
        }


        private void checkAllAuto_CheckedChanged(object sender, EventArgs e)
        {
            bool bAllAuto = checkAllAuto.Checked;
            // The flag compares against the stored setting, so toggling back to the saved value
            // clears it and can disable Apply again.
            bAutoModeChanged = (curSetting.getbDoAutoAll() != bAllAuto);
            // Apply stays enabled while any of the three pending-change flags is set.
            butApply.Enabled = bDtAnnoAssignmentsMod || bDtParAssignmentsMod || bAutoModeChanged;
            dgAnnotationFamilies.Enabled = !bAllAuto;
            if (!dgAnnotationFamilies.Enabled)
            {
                // The greyed colours only stand in for a disabled look. Headers take custom
                // colours only with EnableHeadersVisualStyles false, which is why both branches
                // set it.
                dgAnnotationFamilies.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                dgAnnotationFamilies.DefaultCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
                dgAnnotationFamilies.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                dgAnnotationFamilies.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
                // Clearing CurrentCell removes the selection highlight from the read-only grid.
                dgAnnotationFamilies.CurrentCell = null;
                dgAnnotationFamilies.ReadOnly = true;
                dgAnnotationFamilies.EnableHeadersVisualStyles = false;
            }
            else
            {
                dgAnnotationFamilies.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                dgAnnotationFamilies.DefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
                dgAnnotationFamilies.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                dgAnnotationFamilies.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
                dgAnnotationFamilies.ReadOnly = false;
                dgAnnotationFamilies.EnableHeadersVisualStyles = false;
            }
        }

        /// <summary>
        /// CheckedChanged fires on both the radio that turns on and the one that turns off. The
        /// cached bool skips calls where the state has not actually changed.
        /// </summary>
        private void radioSymbDontRename_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = radioSymbDontRename.Checked;
            if (checkedNow == bRadioSymbDontRename) return;

            bRadioSymbDontRename = checkedNow;
            radioSymbolBlockMode();
        }

        private void radioSymbRename_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = radioSymbRename.Checked;
            if (checkedNow == bRadioSymbRename) return;

            bRadioSymbRename = checkedNow;
            radioSymbolBlockMode();
        }
        private void radioSymbUseTemplate_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = radioSymbUseTemplate.Checked;
            if (checkedNow == bRadioSymbUseTemplate) return;

            bRadioSymbUseTemplate = checkedNow;
            radioSymbolBlockMode();
        }

        /// <summary>
        /// There are three modes. Don't-rename disables and empties the naming controls.
        /// Use-template disables naming and enables the block list. Rename enables naming and
        /// clears the list selection. Setting Text or SelectedIndex here can raise their change
        /// events, which call updateSymbolBlockSettings before the final explicit call does.
        /// </summary>
        private void radioSymbolBlockMode()
        {
            bool bDontRename = radioSymbDontRename.Checked;
            bool bUseFromTemplate = radioSymbUseTemplate.Checked;
            // The template branch below overrides these two lines, so only rename mode leaves the
            // name options enabled.
            radioSymbAutoName.Enabled = !bDontRename;
            radioSymbNameFix.Enabled = !bDontRename;
            if (bDontRename)
            {
                textSymbBlockName.Text = "";
            }
            textSymbBlockName.Enabled = !bDontRename;
            if (!bUseFromTemplate)
            {
                comboSymbBlocksList.SelectedIndex = -1;
            }
            else
            {
                radioSymbAutoName.Enabled = false;
                radioSymbNameFix.Enabled = false;
                textSymbBlockName.Text = "";
                textSymbBlockName.Enabled = false;
            }
            comboSymbBlocksList.Enabled = bUseFromTemplate;

            updateSymbolBlockSettings();
        }

        private void radioSymbAutoName_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = radioSymbAutoName.Checked;
            if (checkedNow == bRadioSymbAutoName) return;

            bRadioSymbAutoName = checkedNow;
            radioSymbolNameMode();
        }

        private void radioSymbNameFix_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = radioSymbNameFix.Checked;
            if (checkedNow == bRadioSymbNameFix) return;

            bRadioSymbNameFix = checkedNow;
            radioSymbolNameMode();
        }

        /// <summary>
        /// Auto naming empties and locks the text box, so a typed name is dropped; fixed naming
        /// unlocks it for input.
        /// </summary>
        private void radioSymbolNameMode()
        {
            bool bNameAuto = radioSymbAutoName.Checked;
            if (bNameAuto) textSymbBlockName.Text = "";
            textSymbBlockName.Enabled = !bNameAuto;

            updateSymbolBlockSettings();
        }

        private void textSymbBlockName_TextChanged(object sender, EventArgs e)
        {
            updateSymbolBlockSettings();
        }

        private void comboSymbBlocksList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateSymbolBlockSettings();
        }

        /// <summary>
        /// Builds newinfo from the current control state and compares it field by field with the
        /// selected node's info. Each difference is copied onto info and sets bModified. info is
        /// compared with null elsewhere, so it is a reference type and these edits land on the Tag
        /// object itself.
        /// </summary>
        private void updateSymbolBlockSettings()
        {
            
            // Filling the controls during initialization raises these events; without this guard,
            // loading a node would mark it modified.
            if (bInInit) return;

            TreeNode selNode = treeSymbols.SelectedNode;
            if (selNode == null) return;
            if (selNode.Tag == null) return;
            // A node without a Tag, such as a grouping node, has nothing to edit.
            symbolInfoStruct info = (symbolInfoStruct)selNode.Tag;

            symbolInfoStruct newinfo = new symbolInfoStruct(info.bIsFamily, info.catId, info.catName, info.familyName, info.typeName);
            newinfo.bModifyBlock = !radioSymbDontRename.Checked;
            newinfo.bAutomaticName = radioSymbAutoName.Checked;
            newinfo.bUseFromTemplate = radioSymbUseTemplate.Checked;
            // In template mode an empty list selection gives an empty block name. In the other
            // modes an empty text box leaves blockName as the constructor set it.
            if (newinfo.bUseFromTemplate)
            {
                if (comboSymbBlocksList.SelectedIndex == -1)
                {
                    newinfo.blockName = "";
                }
                else
                {
                    newinfo.blockName = comboSymbBlocksList.Text;
                }
            }
            else
            {
                if (textSymbBlockName.Text.Length > 0) newinfo.blockName = textSymbBlockName.Text;
            }

            if (info.bModifyBlock != newinfo.bModifyBlock)
            {
                info.bModifyBlock = newinfo.bModifyBlock;
                info.bModified = true;
            }
            // The auto-name choice only matters when the block is renamed, so it is not compared
            // in don't-rename mode.
            if (info.bModifyBlock)
            {
                if (info.bAutomaticName != newinfo.bAutomaticName)
                {
                    info.bAutomaticName = newinfo.bAutomaticName;
                    info.bModified = true;
                }
            }
            if (info.bUseFromTemplate != newinfo.bUseFromTemplate)
            {
                info.bUseFromTemplate = newinfo.bUseFromTemplate;
                info.bModified = true;
            }
            // The block name is compared in template mode or in rename-with-fixed-name mode. In
            // auto-name or don't-rename mode the stored name is kept unchanged.
            if (info.bUseFromTemplate || (info.bModifyBlock && !info.bAutomaticName && !info.bUseFromTemplate))
            {
                if (info.blockName != newinfo.blockName)
                {
                    info.blockName = newinfo.blockName;
                    info.bModified = true;
                }
            }

            // A change of this node sets both flags; an unchanged node leaves pending edits of
            // other nodes recorded.
            if (info.bModified) butApply.Enabled = bDtSymbolLayersMod = true;
        }

        /// <summary>
        /// Creates a default assignment for the selected node, with the placeholder layer
        /// "----------" and colour 6. It shows that assignment in column 1 of the symbol panel and
        /// adds its table row, which stores the row index in info. The buttons then toggle, so a
        /// node holds at most one assignment.
        /// </summary>
        private void butAddSymbAssignment_Click(object sender, EventArgs e)
        {
            TreeNode selNode = treeSymbols.SelectedNode;
            if (selNode == null) return;
            symbolInfoStruct info = (symbolInfoStruct)selNode.Tag;
            if (info == null) return;
            SetModeSymbolLayerComponents(true);
            info.Layer = "----------";
            info.col = 6;
            reconstructColumnFromLayerInfo(1, info.Layer, info.col, ref tableLayoutPanelSymbols);
            updateRowInSymbolTable(ref info);
            butAddSymbAssignment.Enabled = false;
            butDelSymbAssignment.Enabled = true;
        }

        /// <summary>
        /// The row stays in dtSymbolLayers and only its index is recorded for deletion. Removing it
        /// now would shift the indices that other nodes hold in rowIndex.
        /// </summary>
        private void butDelSymbAssignment_Click(object sender, EventArgs e)
        {
            int rowIndex;
            TreeNode selNode = treeSymbols.SelectedNode;
            if (selNode == null) return;
            symbolInfoStruct info = (symbolInfoStruct)selNode.Tag;
            if (info == null) return;
            rowIndex = info.rowIndex;
            // Contains prevents recording the same index twice when Delete is pressed again.
            if (!rowIndicesSymbolAssignmentsToDelete.Contains(rowIndex))
            {
                rowIndicesSymbolAssignmentsToDelete.Add(rowIndex);
                // The node counts as unmodified after deletion, so its earlier edits no longer set
                // the modified flags.
                info.bModified = false;
            }
            SetModeSymbolLayerComponents(false);
            butAddSymbAssignment.Enabled = true;
            butDelSymbAssignment.Enabled = false;
            butApply.Enabled = true;
            bDtSymbolLayersMod = true;
        }

        /// <summary>
        /// Shows the layer and colour stored for the chosen category name. A name missing from
        /// dictCatToLayer leaves the panel unchanged. Both dictionaries are indexed with the same
        /// key.
        /// </summary>
        private void comboCatAssigned_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            string curCatName = comboCatAssigned.Text;
            if (dictCatToLayer.ContainsKey(curCatName))
            {
                reconstructColumnFromLayerInfo(1, dictCatToLayer[curCatName], dictCatToCol[curCatName], ref tableLayoutPanelSymbols);
            }
        }

        private void radioStdConfigLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            butSelectConfig.Enabled = radioSpecificConfigLocation.Checked;
            // A switch to the standard folder applies at once: the base directory is reset and the
            // form closes with bConfigPathChanged, for the caller to react to. Choosing the
            // specific location only enables butSelectConfig.
            if (radioStdConfigLocation.Checked && !bUsesStandardConfigLocation)
            {
                ReviToDWG_App.setBaseDir(stdAppdataPath);
                this.bConfigPathChanged = true;
                this.Close();
            }
        }

        private void radioSpecificConfigLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            butSelectConfig.Enabled = radioSpecificConfigLocation.Checked;
        }

        private void butExportConfig_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = curAppdataPath;
            fbd.ShowNewFolderButton = false;
            DialogResult ret = fbd.ShowDialog();

            // Cancelling, or picking the folder currently in use, does nothing.
            if (ret == DialogResult.OK && fbd.SelectedPath.CompareTo(curAppdataPath) != 0)
            {
                string path = fbd.SelectedPath;
                // The check rejects a path whose first "RevitToDWG" ends the string, since 10 is
                // that name's length. For example, "D:\Cfg\RevitToDWG" is rejected, while
                // "D:\RevitToDWG\Cfg" is accepted because the match is not at the end.
                int indSubdir = path.IndexOf("RevitToDWG");
                if (indSubdir != -1 && indSubdir == path.Length - 10)
                {
                    Utils.MsgFormatString("RTD_CONTAINED_IN_PATH", path);
                    return;
                }
                string[] dirs = Directory.GetDirectories(path, "*");
                bool bSubDirPresent = false;
                // The match against the name is exact and case-sensitive, and the loop stops at
                // the first match.
                for (int i = 0; i < dirs.Count(); i++)
                {
                    bSubDirPresent = Path.GetFileName(dirs[i]).CompareTo("RevitToDWG") == 0;
                    if (bSubDirPresent)
                    {
                        break;
                    }
                }
                if (bSubDirPresent)
                {
                    // Copying into an existing subfolder needs explicit confirmation; any answer
                    // other than Yes aborts.
                    ret = Utils.MsgYesNoForm1("RTD_SUBDIR_PRESENT", path, true);
                    if (ret != DialogResult.Yes) return;
                }

                bool bCanWrite = true;
                try
                {
                    // Only reading the folder's access control list is attempted. Being refused
                    // counts as having no write access.
                    System.Security.AccessControl.DirectorySecurity ds = Directory.GetAccessControl(path);
                }
                catch (UnauthorizedAccessException)
                {
                    bCanWrite = false;
                }
                catch (PlatformNotSupportedException)
                {
                    // No access control lists on this platform (Mono): nothing to read.
                }
                if (!bCanWrite)
                {
                    Utils.MsgFormatString("DIR_NO_WRITE_ACCESS", path);
                    return;
                }
                // From here on, path names the RevitToDWG subfolder, which is created only if the
                // scan did not find it.
                path += "\\RevitToDWG";
                if (!bSubDirPresent)
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        Utils.MsgForm("CREATE_DIR_FAILED");
                        return;
                    }
                }

                // The whole current config tree is copied. Both messages report the parent folder
                // the user picked, not the subfolder.
                if (ConfigManager.CopyDirectoriesAndFiles(curAppdataPath, path))
                {
                    Utils.MsgFormatString("COPY_OK", fbd.SelectedPath);
                }
                else
                {
                    Utils.MsgFormatString("COPY_FAILED", fbd.SelectedPath);
                }
            }
        }

        /// <summary>
        /// The chosen folder is validated by Utils.checkRTD_Path. On failure the form closes
        /// without changing the base directory. On success the base directory is switched and
        /// bConfigPathChanged tells the caller. Cancelling or reselecting the current folder leaves
        /// the form open.
        /// </summary>
        private void butSelectConfig_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = curAppdataPath;
            fbd.ShowNewFolderButton = false;
            DialogResult ret = fbd.ShowDialog();

            bool bIsForbidden = true;
            if (ret == DialogResult.OK && fbd.SelectedPath.CompareTo(curAppdataPath) != 0)
            {
                string path = fbd.SelectedPath;
                if (!Utils.checkRTD_Path(path, true, ref bIsForbidden))
                {
                    this.Close();
                    return;
                }
                else
                {
                    ReviToDWG_App.setBaseDir(path);
                    this.bConfigPathChanged = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// These three handlers recompute bChangesMade for the annotation tab and mirror it onto
        /// Apply, so undoing a change can disable Apply again.
        /// </summary>
        private void checkRevitGraphcs_CheckedChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            checkMod_tabAnnotationFamilies();
            butApply.Enabled = bChangesMade;
        }

        private void checkAttPos_CheckedChanged(object sender, EventArgs e)
        {

            if (bInInit) return;
            checkMod_tabAnnotationFamilies();
            butApply.Enabled = bChangesMade;
        }

        private void comboUnassignedAtts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInInit) return;
            checkMod_tabAnnotationFamilies();
            butApply.Enabled = bChangesMade;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose call, where disposing is
            // true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
