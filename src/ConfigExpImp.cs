/*
 * A dialog that copies named configurations between the local base directory and a folder the user
 * picks, and deletes or renames them on either side. Each configuration is a folder under
 * Configurations plus a row in Configurations\ConfigSettings.csv, and it points to a layer
 * standard, which is a folder and a CSV under LayerStandards. Load reads the local table and the
 * folder browse reads the other side's table; each table feeds a pair of parallel name lists that
 * the two list boxes mirror. The selection handlers keep only one side selected and set
 * lastSelectedConfig, which delete and rename then act on. Export and import copy the folder,
 * append the matching row to the target table, rewrite its CSV, and then copy the layer standard.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

namespace RevitToDWG
{
    public partial class ConfigExpImp : Form
    {
        /// <summary>
        /// The local base directory. Every local path appends \Configurations or \LayerStandards to
        /// it. The folder browser starts here but will not accept it as the other side.
        /// </summary>
        string curAppdataPath = ReviToDWG_App.getBaseDir();
        /// <summary>
        /// Table read from the selected folder's ConfigSettings.csv. It stays null until a folder
        /// is read, and export, import and right-side delete and rename write rows into it.
        /// </summary>
        DataTable extConfigs = null;
        /// <summary>
        /// Table read from the local ConfigSettings.csv. Import, local delete and local rename
        /// change it and then write it back to that file.
        /// </summary>
        DataTable curConfigs = null;
        /// <summary>
        /// The selected folder. Paths for the right-hand side are built from it just as local ones
        /// are built from curAppdataPath.
        /// </summary>
        string expPath = null;
        /// <summary>
        /// Holds the CSV path used most recently. Load, the folder browse, rename and delete all
        /// reassign it, so it does not always point at the same file.
        /// </summary>
        string filename = null;
        /// <summary>
        /// True until the first selection after a reset. The list clicked first then sets
        /// bLastWasExp directly, and that first click is not treated as a change of side.
        /// </summary>
        bool bFirst = true;
        /// <summary>
        /// True when the left (local) list holds the selection. It decides which folder and table
        /// delete and rename use, and which naming rule the rename box applies.
        /// </summary>
        bool bLastWasExp = true;
        /// <summary>
        /// Set just before one handler clears the other list. The SelectedIndexChanged raised by
        /// that clearing is then swallowed once instead of being taken as a new pick.
        /// </summary>
        bool bDirectionChanged = false;
        /// <summary>
        /// Together with listCurLstds, this forms a parallel pair in CSV row order: index i holds a
        /// local configuration name and its layer standard name. listBox1 is rebuilt from it, so
        /// list box indexes match too, and every add or remove must touch both lists at the same
        /// index.
        /// </summary>
        List<string> listCurCfgs = new List<string>();
        /// <summary>
        /// The same pairing as the local lists, for the selected folder; listExpCfgs is what
        /// listBox2 shows.
        /// </summary>
        List<string> listExpCfgs = new List<string>();
        List<string> listCurLstds = new List<string>();
        List<string> listExpLstds = new List<string>();
        /// <summary>
        /// Public flag, set after an import, a local delete or a local rename, so the caller can
        /// tell that the local set of configurations changed.
        /// </summary>
        public bool bNewConfigsAdded = false;

        /// <summary>
        /// The name most recently picked in either list. When empty, delete refuses to act, and a
        /// name that differs from it counts as a fresh pick in handleRenameDelButtons.
        /// </summary>
        string lastSelectedConfig = "";
        /// <summary>
        /// The active configuration name; the value it holds at Load is shown in textCurConfig. On
        /// the local side it cannot be deleted or renamed.
        /// </summary>
        public string curentConfig;

        public ConfigExpImp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Export and import stay disabled until there is a selection. If the local CSV cannot be
        /// read, the local lists and listBox1 stay empty.
        /// </summary>
        private void ConfigExpImp_Load(object sender, EventArgs e)
        {

            this.butExp.Enabled = false;
            this.butImp.Enabled = false;

            filename = curAppdataPath + @"\Configurations\ConfigSettings.csv";
            if (Utils.CreateTableFromCSV(filename, out curConfigs))
            {
                int count = curConfigs.Rows.Count;
                this.listBox1.Items.Clear();
                for (int i = 0; i < count; i++)
                {
                    // Each row index is wrapped in a ConfigSettings to get the name and layer
                    // standard name, and both are appended at the same index so the two lists stay
                    // parallel.
                    ConfigSettings cs = new ConfigSettings(ref curConfigs, i);
                    string lstdName = cs.getLayerStandardName();
                    listCurLstds.Add(lstdName);
                    listCurCfgs.Add(cs.getName());
                }
            }

            // right hand side lists are initially empty
            this.refreshListBoxes(true, false);
            // The lists stay locked until a folder is read, because exporting, importing, deleting
            // or renaming needs expPath and extConfigs.
            this.listBox1.Enabled = false;
            this.listBox2.Enabled = false;
            this.butDelCfg.Enabled = false;
            this.butRename.Enabled = false;
            this.textCurConfig.Text = curentConfig;
            // just to make sure...if anything wiggles listbox1 or listbox2 selections should not have real effects
            bDirectionChanged = false;

        }

        private void butSelDir_Click(object sender, EventArgs e)
        {
            // The browser opens at the local directory with its new-folder button hidden, so only
            // an existing folder can be chosen.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            DialogResult dlgRes;
            bool bChecked = true;
            dlg.SelectedPath = this.curAppdataPath;
            dlg.ShowNewFolderButton = false;
            dlgRes = dlg.ShowDialog();

            // Both lists, and so export, import, delete and rename, stay disabled until a folder
            // other than the current one has been read successfully (a refused folder is stored
            // in expPath while the table and lists are still the old folder's).
            this.listBox1.Enabled = false;
            this.listBox2.Enabled = false;
            this.butExp.Enabled = false;
            this.butImp.Enabled = false;
            this.butDelCfg.Enabled = false;
            this.butRename.Enabled = false;
            this.textNewConfName.Enabled = false;

            // don't want to export to the current directory
            if (dlgRes == DialogResult.OK && dlg.SelectedPath.CompareTo(this.curAppdataPath) != 0)
            {
                this.expPath = dlg.SelectedPath;
                if (!Utils.checkRTD_Path(this.expPath, false, ref bChecked)) return;
                // From here on, filename names the selected folder's CSV rather than the local
                // one.
                this.filename = this.expPath + @"\Configurations\ConfigSettings.csv";
                this.richTextBox1.Text = this.expPath;
                this.richTextBox1.Enabled = false;
                // get config info from directory which has been selected
                if (Utils.CreateTableFromCSV(this.filename, out this.extConfigs))
                {
                    int i;
                    int count = this.extConfigs.Rows.Count;
                    this.listBox2.Items.Clear();
                    // Clearing the lists first means that choosing a second folder replaces the
                    // earlier contents instead of appending to them.
                    this.listExpCfgs.Clear();
                    this.listExpLstds.Clear();
                    for (i = 0; i < count; i++)
                    {
                        ConfigSettings cs = new ConfigSettings(ref extConfigs, i);
                        this.listExpCfgs.Add(cs.getName());
                        string lstdName = cs.getLayerStandardName();
                        this.listExpLstds.Add(lstdName);
                    }
                    // now we've got things working, refresh
                    this.refreshListBoxes(false, true);
                    this.listBox1.Enabled = true;
                    this.listBox2.Enabled = true;

                    // reset
                    this.bFirst = true;
                    // ClearSelected can raise listBox1_SelectedIndexChanged while bFirst is true.
                    // That handler sets bFirst to false and enables export, so the assignments
                    // after it undo those effects.
                    this.listBox1.ClearSelected();
                    this.bFirst = true;
                    this.butRename.Enabled = false;
                    this.textNewConfName.Text = "";
                    this.butDelCfg.Enabled = false;
                    this.butExp.Enabled = false;
                    this.butImp.Enabled = false;
                    this.lastSelectedConfig = "";

                }
            }
        }

        /// <summary>
        /// Export copies the configuration selected in listBox1 to the selected folder: first its
        /// folder, then a CSV row if the name is new there, then its layer standard folder and CSV.
        /// Each failure shows a message and stops, and steps already done stay done.
        /// </summary>
        private void butExp_Click(object sender, EventArgs e)
        {
            string destPath, path;
            int sind = this.listBox1.SelectedIndex;
            if (sind == -1) return;
            string cfgname = this.listBox1.Items[sind].ToString();

            // In this method destPath is the local source and path is the export target. Both
            // calls to CopyDirectoriesAndFiles pass the local path first.
            destPath = this.curAppdataPath + @"\Configurations\" + cfgname;
            path = this.expPath + @"\Configurations\" + cfgname;
            DialogResult dlgres;
            // When the name already exists on the target side, the user must confirm, and the old
            // folder there is removed before the copy.
            if (listExpCfgs.Contains(cfgname))
            {
                dlgres = Utils.MsgYesNoForm1("OVERWRITE_CONF_EXP", cfgname, false);
                if (dlgres != DialogResult.Yes) return;
                // if not successful, abort
                if (!Utils.removeDirectory(path))
                {
                    Utils.MsgFormatString("REMOVE_CONF_PROBLEM", cfgname);
                    return;
                }
            }
            try
            {
                // CreateDirectory also creates any missing parent, such as the target's
                // Configurations folder.
                System.IO.Directory.CreateDirectory(path);
            }
            catch
            {
                Utils.MsgFormatString("CREATE_DIR_FAILED", path);
                return;
            }

            if (!ConfigManager.CopyDirectoriesAndFiles(destPath, path))
            {
                Utils.MsgFormatString("COPY_FAILED", path);
                return;
            }

            // add new info into listExpCfgs
            if (!listExpCfgs.Contains(cfgname))
            {
                listExpCfgs.Add(cfgname);
                // The layer standard is taken from the same index as the name in listCurCfgs.
                listExpLstds.Add(listCurLstds[listCurCfgs.IndexOf(cfgname)]);
                refreshListBoxes(false, true);

                // add corresponding info into extConfigs
                // read from current configs table
                DataRow dr = extConfigs.NewRow();
                DataRow drres = null;
                // The first row whose Name matches exactly is used.
                foreach (DataRow row in curConfigs.Rows)
                {
                    if (row["Name"].ToString().CompareTo(cfgname) == 0)
                    {
                        drres = row;
                        break;
                    }
                }
                if (drres != null)
                {
                    dr.ItemArray = drres.ItemArray;

                    string csvName = this.expPath + @"\Configurations\ConfigSettings.csv";
                    extConfigs.Rows.Add(dr);
                    // write back to csv
                    Utils.CreateCSV_FromTable(extConfigs, csvName);
                }
                else
                {
                    // Without a row from the local table the configuration cannot be listed in the
                    // target CSV. The folder just copied and the names just added are removed
                    // again so the folder, lists and CSV stay in step, and nothing more is copied.
                    if (!Utils.removeDirectory(path))
                    {
                        Utils.MsgFormatString("REMOVE_CONF_PROBLEM", cfgname);
                        return;
                    }
                    // The two names were appended last, so removing the last entry of each list
                    // undoes exactly those adds.
                    listExpCfgs.RemoveAt(listExpCfgs.Count - 1);
                    listExpLstds.RemoveAt(listExpLstds.Count - 1);
                    refreshListBoxes(false, true);
                    Utils.MsgFormatString("CONF_ADD_PROBLEM", cfgname);
                    return;
                }
            }

            // copy layer standard
            int lindex = listCurCfgs.IndexOf(cfgname);
            string lstdName = listCurLstds[lindex];
            // if there's one there already first ASK whether it's OK to overwrite it (the list
            // already holds the name added above, so the folder tells)
            if (System.IO.Directory.Exists(expPath + @"\LayerStandards\" + lstdName))
            {
                // If the user declines here, the configuration folder and row have already been
                // written; only the layer standard is left as it was.
                dlgres = Utils.MsgYesNoForm1("OVERWRITE_LST_EXP", cfgname, false);
                if (dlgres != DialogResult.Yes) return;
            }
            destPath = curAppdataPath + @"\LayerStandards\" + lstdName;
            path = expPath + @"\LayerStandards\" + lstdName;
            // if it doesn't exist, create it
            if (!System.IO.Directory.Exists(path))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                catch
                {
                    Utils.MsgFormatString("CREATE_DIR_FAILED", path);
                    return;
                }
            }

            // first do csv file
            string csvFileNameExp = this.expPath + @"\LayerStandards\" + lstdName + ".csv";
            // The layer standard CSV sits next to its folder, not inside it, so it is copied
            // separately before the folder contents.
            string csvFileTransfer = this.curAppdataPath + @"\LayerStandards\" + lstdName + ".csv";
            if (System.IO.File.Exists(csvFileNameExp)) System.IO.File.Copy(csvFileTransfer, csvFileNameExp, true);
            else System.IO.File.Copy(csvFileTransfer, csvFileNameExp);
            // now do the rest, the subfolders first so each file's target folder exists
            if (!ConfigManager.CopyDirectoriesAndFiles(destPath, path)) Utils.MsgFormatString("COPY_FAILED", path);
            if (!listExpCfgs.Contains(cfgname)) listCurLstds.Add(lstdName);


            return;
        }

        /// <summary>
        /// Import mirrors export, from the selected folder into the local one. Once the folder copy
        /// succeeds, the local table and CSV gain a row for a new name and bNewConfigsAdded is set.
        /// </summary>
        private void butImp_Click(object sender, EventArgs e)
        {
            string destPath, path;
            int sind = this.listBox2.SelectedIndex;
            if (sind == -1) return;
            string cfgname = this.listBox2.Items[sind].ToString();

            // if it already exists (and it always should if it's being listed here...) check whether OK to overwrite
            // if it doesn't, create new
            DialogResult dlgres;
            // Confirmation is needed to overwrite a local name. Unlike export, the existing local
            // folder is not removed before copying.
            if (listCurCfgs.Contains(cfgname))
            {
                dlgres = Utils.MsgYesNoForm1("OVERWRITE_CONF_IMP", cfgname, false);
                if (dlgres != DialogResult.Yes) return;
            }

            // note this function always keeps the paths the same
            destPath = curAppdataPath + @"\Configurations\" + cfgname;
            // Here path is the source in the selected folder and destPath is the local target.
            path = this.expPath + @"\Configurations\" + cfgname;

            try
            {
                System.IO.Directory.CreateDirectory(destPath);
            }
            catch
            {
                Utils.MsgFormatString("CREATE_DIR_FAILED", destPath);
                return;
            }

            // If the folder copy fails, the lists, the table and the flag are left unchanged.
            if (!ConfigManager.CopyDirectoriesAndFiles(path, destPath)) Utils.MsgFormatString("COPY_FAILED", destPath);
            else
            {

                // add info into listCurCfgs & curConfigs if name doesn't already exist
                if (!listCurCfgs.Contains(cfgname))
                {
                    listCurCfgs.Add(cfgname);
                    listCurLstds.Add(listExpLstds[listExpCfgs.IndexOf(cfgname)]);
                    refreshListBoxes(true, false);

                    // add info into curConfigs
                    // read from export dir configs table
                    DataRow dr = curConfigs.NewRow();
                    DataRow drres = null;
                    // The same rule as in export applies: the first exact Name match is used, and
                    // values are copied by column position.
                    foreach (DataRow row in extConfigs.Rows)
                    {
                        if (row["Name"].ToString().CompareTo(cfgname) == 0)
                        {
                            drres = row;
                            break;
                        }
                    }
                    if (drres != null)
                    {
                        dr.ItemArray = drres.ItemArray;

                        string csvName = curAppdataPath + @"\Configurations\ConfigSettings.csv";
                        curConfigs.Rows.Add(dr);
                        // write back to csv
                        Utils.CreateCSV_FromTable(curConfigs, csvName);
                    }
                    else
                    {
                        if (!Utils.removeDirectory(destPath))
                        {
                            Utils.MsgFormatString("REMOVE_CONF_PROBLEM", cfgname);
                            return;
                        }
                        // The names just added go too, and nothing counts as changed.
                        listCurCfgs.RemoveAt(listCurCfgs.Count - 1);
                        listCurLstds.RemoveAt(listCurLstds.Count - 1);
                        refreshListBoxes(true, false);
                        Utils.MsgFormatString("CONF_ADD_PROBLEM", cfgname);
                        return;
                    }
                }

                // The flag is set whether the name is new or was overwritten.
                bNewConfigsAdded = true;

                // make sure listCurCfgs contains the config here - .CopyDirectoriesAndFiles() could have overwritten it
                if (!listCurCfgs.Contains(cfgname)) listCurCfgs.Add(cfgname);

                // and copy the layer standard, if there's one there already first ASK whether it's OK to overwrite it
                int lindex = listExpCfgs.IndexOf(cfgname);
                string lstdName = listExpLstds[lindex];
                // (the list already holds the name added above, so the folder tells)
                if (System.IO.Directory.Exists(curAppdataPath + @"\LayerStandards\" + lstdName))
                {
                    // If the user declines, the configuration is already imported and only its
                    // layer standard is left untouched.
                    dlgres = Utils.MsgYesNoForm1("OVERWRITE_LST_IMP", cfgname, false);
                    if (dlgres != DialogResult.Yes) return;
                }

                destPath = curAppdataPath + @"\LayerStandards\" + lstdName;
                path = this.expPath + @"\LayerStandards\" + lstdName;
                // if it doesn't exist, create it
                if (!System.IO.Directory.Exists(destPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(destPath);
                    }
                    catch
                    {
                        Utils.MsgFormatString("CREATE_DIR_FAILED", destPath);
                        return;
                    }
                }

                // first do csv file
                string csvFileNameExp = this.expPath + @"\LayerStandards\" + lstdName + ".csv";
                string csvFileTransfer = this.curAppdataPath + @"\LayerStandards\" + lstdName + ".csv";
                // The copy direction is from the selected folder's CSV to the local one.
                if (System.IO.File.Exists(csvFileTransfer)) System.IO.File.Copy(csvFileNameExp, csvFileTransfer, true);
                else System.IO.File.Copy(csvFileNameExp, csvFileTransfer);
                // now do the rest, the subfolders first so each file's target folder exists
                if (!ConfigManager.CopyDirectoriesAndFiles(path, destPath)) Utils.MsgFormatString("COPY_FAILED", destPath);
                if (!listCurCfgs.Contains(cfgname)) listCurLstds.Add(lstdName);
            }
        }

        /// <summary>
        /// Worked case: listBox2 holds a pick, so bLastWasExp is false, and the user clicks
        /// listBox1. This handler sets bDirectionChanged and clears listBox2. That raises
        /// listBox2's handler, which sees the flag, resets it, empties lastSelectedConfig and does
        /// nothing else. Back here, export is enabled, and handleRenameDelButtons treats the new
        /// name as a fresh pick, because lastSelectedConfig is now empty.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This branch handles the event raised by listBox1.ClearSelected in listBox2's
            // handler. Clearing lastSelectedConfig makes the next pick count as new even when the
            // same name exists on both sides.
            if (bDirectionChanged)
            {
                bDirectionChanged = false;
                lastSelectedConfig = "";
            }
            else
            {
                if (bFirst)
                {
                    bFirst = false;
                    bLastWasExp = true;
                }
                // the last selection was made on the right hand side (as the import button tells you) so this represents a change
                if (!bLastWasExp)
                {
                    bDirectionChanged = true;
                    listBox2.ClearSelected();
                    bLastWasExp = true;
                }
                this.butImp.Enabled = false;
                this.butExp.Enabled = true;
                handleRenameDelButtons();
            }
        }

        /// <summary>
        /// This handler is the mirror of listBox1_SelectedIndexChanged, with import enabled and
        /// export disabled.
        /// </summary>
        private void listBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bDirectionChanged)
            {
                bDirectionChanged = false;
                lastSelectedConfig = "";
            }
            else
            {
                if (bFirst)
                {
                    bFirst = false;
                    bLastWasExp = false;
                }
                // the last selection was made on the left hand side (as the export button tells you) so this represents a change
                if (bLastWasExp)
                {
                    bDirectionChanged = true;
                    listBox1.ClearSelected();
                    bLastWasExp = false;
                }
                this.butImp.Enabled = true;
                this.butExp.Enabled = false;
                handleRenameDelButtons();
            }
        }

        private void butEnd_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The list boxes are rebuilt from the name lists, so after any change to a list the
        /// matching box must be refreshed to keep indexes aligned.
        /// </summary>
        private void refreshListBoxes(bool bDoCur, bool bDoExp)
        {
            if (bDoCur)
            {
                this.listBox1.Items.Clear();
                foreach (string str in this.listCurCfgs)
                {
                    this.listBox1.Items.Add(str);
                }
            }
            if (bDoExp)
            {
                this.listBox2.Items.Clear();
                foreach (string str in this.listExpCfgs)
                {
                    this.listBox2.Items.Add(str);
                }
            }
        }

        private bool copyConfiguration(string confName, string srcPath, string NameLstd, string destPath)
        {
            // if it already exists remove it
            if (System.IO.Directory.Exists(destPath))
            {
                if (!Utils.removeDirectory(destPath)) Utils.MsgFormatString("REMOVE_CONF_PROBLEM", confName);
            }
            bool bRes = false;
            return bRes;
        }

        /// <summary>
        /// Deletes lastSelectedConfig from the side named by bLastWasExp, after confirmation. Only
        /// the configuration folder and its row go; the layer standard is kept. A successful local
        /// delete also sets bNewConfigsAdded.
        /// </summary>
        private void butDelConfig_Click(object sender, EventArgs e)
        {
            bool bRes;
            DialogResult dlgres;
            if (lastSelectedConfig.Length > 0)
            {
                dlgres = Utils.MsgYesNoForm1("DEL_CONF_ASK", lastSelectedConfig, false);
                if (dlgres != DialogResult.Yes) return;
            }
            else
            {
                Utils.MsgForm("EMPTY_EXPORT_SETTING");
                return;
            }

            int ind;
            if (bLastWasExp)
            {
                bRes = deleteConfig(this.curAppdataPath, ref this.curConfigs);
                if (bRes)
                {
                    // Both lists are trimmed at the same index to keep the name and layer standard
                    // pair aligned.
                    ind = this.listCurCfgs.IndexOf(this.lastSelectedConfig);
                    if (ind != -1)
                    {
                        this.listCurCfgs.RemoveAt(ind);
                        this.listCurLstds.RemoveAt(ind);
                        this.refreshListBoxes(true, false);
                    }
                    this.bNewConfigsAdded = true;
                    this.listBox1.ClearSelected();
                    bFirst = true;
                }
            }
            else
            {
                bRes = deleteConfig(this.expPath, ref this.extConfigs);
                if (bRes)
                {
                    ind = this.listExpCfgs.IndexOf(this.lastSelectedConfig);
                    if (ind != -1)
                    {
                        this.listExpCfgs.RemoveAt(ind);
                        this.listExpLstds.RemoveAt(ind);
                        this.refreshListBoxes(false, true);
                    }
                    // Resetting bFirst lets the next click choose a side afresh.
                    this.listBox2.ClearSelected();
                    bFirst = true;
                }
            }
            // After a successful delete both lists have no selection, so handleRenameDelButtons
            // disables delete and rename.
            if (!bRes) Utils.MsgFormatString("CONFIG_DEL_ERR", lastSelectedConfig);
            else handleRenameDelButtons();
        }

        /// <summary>
        /// Rename is enabled only when the new name is not empty, differs from the selected name
        /// and is not already listed on that side. The local side also refuses while the selection
        /// is the active configuration. Example: local names A and B, curentConfig A, B selected:
        /// typing "B" or "A" disables rename, and "C" enables it.
        /// </summary>
        private void textNewConfName_TextChanged(object sender, EventArgs e)
        {
            string val = this.textNewConfName.Text;
            if (val.Length == 0)
            {
                this.butRename.Enabled = false;
                return;
            }
            if (bLastWasExp)
            {
                this.butRename.Enabled = (this.lastSelectedConfig.CompareTo(curentConfig) != 0
                && val.CompareTo(this.lastSelectedConfig) != 0 && !this.listCurCfgs.Contains(val));
            }
            else
            {
                this.butRename.Enabled = (val.CompareTo(this.lastSelectedConfig) != 0
                && !this.listExpCfgs.Contains(val));
            }
        }

        /// <summary>
        /// The selected configuration is renamed on its own side. The entry is replaced in place,
        /// so its layer standard name at the same index still matches.
        /// </summary>
        private void butRename_Click(object sender, EventArgs e)
        {
            bool bRes;
            int ind;
            string oldName = this.lastSelectedConfig;
            if (bLastWasExp)
            {
                bRes = renameConfig(this.curAppdataPath, ref this.curConfigs);
                if (bRes)
                {
                    ind = this.listCurCfgs.IndexOf(oldName);
                    if (ind != -1)
                    {
                        // Updating the list box item directly avoids a full refresh, which would
                        // drop the selection.
                        this.listCurCfgs[ind] = this.textNewConfName.Text;
                        this.listBox1.Items[ind] = this.textNewConfName.Text;
                        this.listBox1.Refresh();
                        this.bNewConfigsAdded = true;
                    }
                }
            }
            else
            {
                bRes = renameConfig(this.expPath, ref this.extConfigs);
                if (bRes)
                {
                    ind = this.listExpCfgs.IndexOf(oldName);
                    if (ind != -1)
                    {
                        this.listExpCfgs[ind] = this.textNewConfName.Text;
                        this.listBox2.Items[ind] = this.textNewConfName.Text;
                        this.listBox2.Refresh();
                    }
                }
            }
            if (!bRes) Utils.MsgFormatString("RENAME_ERR", textNewConfName.Text);
            else this.lastSelectedConfig = this.textNewConfName.Text;
        }

        /// <summary>
        /// The selected item is read from listBox1 first and then from listBox2. Buttons are reset
        /// only when the name differs from lastSelectedConfig, so clicking the same name again
        /// keeps whatever is typed in the rename box.
        /// </summary>
        private void handleRenameDelButtons()
        {
            string val;
            int indE, indI = this.listBox1.SelectedIndex;
            bool bCur;
            if (indI == -1)
            {
                indE = this.listBox2.SelectedIndex;
                if (indE == -1)
                {
                    this.butDelCfg.Enabled = false;
                    this.butRename.Enabled = false;
                    return;
                }
                val = this.listBox2.Items[indE].ToString();
                bCur = false;
            }
            else
            {
                val = this.listBox1.Items[indI].ToString();
                bCur = true;
            }
            // if it wasn't clicked last time...
            if (val.CompareTo(this.lastSelectedConfig) != 0)
            {
                this.lastSelectedConfig = val;
                this.textNewConfName.Text = "";
                this.butRename.Enabled = false;
                // cant delete the current configuration
                if (bCur) this.butDelCfg.Enabled = (val.CompareTo(this.curentConfig) == 0) ? false : true;
                else this.butDelCfg.Enabled = true;
                // can't rename the current configuration
                if (bCur && val.CompareTo(this.curentConfig) == 0) this.textNewConfName.Enabled = false;
                else this.textNewConfName.Enabled = true;
            }
        }

        /// <summary>
        /// The order of steps is: refuse if the new folder exists, move the folder, rename the
        /// first matching row, then rewrite that side's CSV. It reads the new name from
        /// textNewConfName and the old one from lastSelectedConfig, so both must be set before it
        /// is called.
        /// </summary>
        private bool renameConfig(string path, ref DataTable dt)
        {
            bool bRes = false;
            bool bFnd = false;
            string newPath = path + @"\Configurations\" + this.textNewConfName.Text;
            // check new config doesn't exist - MUST have unique names
            if (System.IO.Directory.Exists(newPath))
            {
                Utils.MsgFormatString("RENAME_ERR_DIR_EXISTS", this.textNewConfName.Text);
                return false;
            }
            string oldPath = path + @"\Configurations\" + lastSelectedConfig;
            try
            {
                // Directory.Move throws if the source is missing or the target exists; that is
                // reported as false with nothing changed.
                System.IO.Directory.Move(oldPath, newPath);
            }
            catch
            {
                return false;
            }
            // update the csv file
            foreach (DataRow row in dt.Rows)
            {
                if (row["Name"].ToString().CompareTo(lastSelectedConfig) == 0)
                {
                    row["Name"] = this.textNewConfName.Text;
                    bFnd = true;
                    break;
                }
            }
            // If no row matches, false is returned even though the folder has already been moved.
            if (!bFnd) return bRes;
            filename = path + @"\Configurations\ConfigSettings.csv";
            bRes = Utils.CreateCSV_FromTable(dt, filename);
            return bRes;
        }

        /// <summary>
        /// The configuration folder is removed first, and then the first row with the matching Name
        /// is deleted and the CSV is rewritten.
        /// </summary>
        private bool deleteConfig(string path, ref DataTable dt)
        {
            bool bRes = false;
            bool bFnd = false;
            if (lastSelectedConfig.Length == 0)
            {
                Utils.MsgForm("EMPTY_EXPORT_SETTING");
                return false;
            }
            string oldPath = path + @"\Configurations\" + lastSelectedConfig;
            // remove the directory
            bRes = Utils.removeDirectory(oldPath);
            if (!bRes) return bRes;
            // remove the row
            foreach (DataRow row in dt.Rows)
            {
                if (row["Name"].ToString().CompareTo(lastSelectedConfig) == 0)
                {
                    // DataRow.Delete marks the row for deletion rather than taking it out of the
                    // Rows collection. The break also keeps the loop from continuing over a
                    // collection that has just changed.
                    row.Delete();
                    bFnd = true;
                    break;
                }
            }
            // If no row matches, this returns the result of removing the folder, so true comes
            // back when only the folder existed.
            if (!bFnd) return bRes;
            filename = path + @"\Configurations\ConfigSettings.csv";
            bRes = Utils.CreateCSV_FromTable(dt, filename);
            // remove layer standard - not done here, only adding
            return bRes;
        }
    }
}
