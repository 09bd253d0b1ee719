using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using revitDB = Autodesk.Revit.DB;

namespace RevitToDWG
{
    /// <summary>
    /// The DWG export dialog of the command MangageConfigs: picks the configuration and the export
    /// folder, opens the dialogs that edit, create and exchange configurations, and exports the
    /// active view (or the views placed on the active sheet) to DWG.
    /// </summary>
    public partial class ExportDlg : Form
    {
        /// <summary>
        /// Value kept with Registry.SaveDwgNameRule when exported sheets take the view's name;
        /// any other value names them by sheet number and name.
        /// </summary>
        private const string NAME_RULE_VIEW = "ViewName";

        private revitDB.Document doc = null;
        private revitDB.View activeView = null;
        /// <summary>
        /// The active view as a sheet; null when the active view is not a sheet.
        /// </summary>
        private revitDB.ViewSheet activeSheet = null;

        public ExportDlg()
        {
            InitializeComponent();
            this.Text = ReviToDWG_App.rm.GetString("DLG_EXPORT", ReviToDWG_App.curCulture);
            this.butExpConfig.Text = ReviToDWG_App.rm.GetString("BUT_EXPORT", ReviToDWG_App.curCulture);
            this.radioViewCurrent.Text = ReviToDWG_App.rm.GetString("TEXT_RADIO_VIEW_CURRENT", ReviToDWG_App.curCulture);
            this.radioViewViews.Text = ReviToDWG_App.rm.GetString("TEXT_RADIO_VIEW_VIEWS", ReviToDWG_App.curCulture);
            this.checkUseViewName.Text = ReviToDWG_App.rm.GetString("USE_VIEW_NAME", ReviToDWG_App.curCulture);
            this.toolTip1.SetToolTip(this.butExport, ReviToDWG_App.rm.GetString("TOOL_TIP_EXPORT", ReviToDWG_App.curCulture));
        }

        /// <summary>
        /// Adds a configuration name to the list (ExpConfigCreate calls it after creating one);
        /// with select set it is selected, which makes it the current configuration.
        /// </summary>
        public void addConfig(string name, bool select)
        {
            if (!comboConfigs.Items.Contains(name))
                comboConfigs.Items.Add(name);
            if (select)
                comboConfigs.SelectedItem = name;
        }

        /// <summary>
        /// The command sets gCommandData after constructing the dialog, so the document and the
        /// active view are read here.
        /// </summary>
        private void ExportDlg_Load(object sender, EventArgs e)
        {
            UIDocument uidoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
            doc = uidoc.Document;
            activeView = uidoc.ActiveView;
            activeSheet = activeView as revitDB.ViewSheet;

            ReviToDWG_App.configManager.fillComboBox(comboConfigs, true);

            string dwgDir = "";
            ReviToDWG_App.registry.getDwgDir(ref dwgDir);
            textDwgDir.Text = dwgDir;

            checkUseViewName.Checked = (ReviToDWG_App.registry.getDwgNameRule().CompareTo(NAME_RULE_VIEW) == 0);
            groupSheet.Enabled = (activeSheet != null);
        }

        private void comboConfigs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboConfigs.SelectedIndex != -1)
                ReviToDWG_App.configManager.setCurrentConfigName(comboConfigs.SelectedItem.ToString());
        }

        /// <summary>
        /// Re-reads the configurations from the data folder and refills the list.
        /// </summary>
        private void reloadConfigs()
        {
            ReviToDWG_App.configManager.readConfigSettings();
            ReviToDWG_App.configManager.fillComboBox(comboConfigs, true);
        }

        private void butExpConfig_Click(object sender, EventArgs e)
        {
            ExpConfig dlg = new ExpConfig();
            dlg.ShowDialog();
            // The export settings dialog closes at once when the data folder was changed there:
            // the new folder is kept and its configurations are read.
            if (dlg.bConfigPathChanged)
            {
                ReviToDWG_App.registry.SaveBaseDir();
                reloadConfigs();
            }
        }

        private void butNewConfig_Click(object sender, EventArgs e)
        {
            ExpConfigCreate dlg = new ExpConfigCreate(this);
            dlg.ShowDialog();
        }

        private void butConfigExpImp_Click(object sender, EventArgs e)
        {
            ConfigExpImp dlg = new ConfigExpImp();
            dlg.curentConfig = ReviToDWG_App.configManager.getCurrentConfigName();
            dlg.ShowDialog();
            if (dlg.bNewConfigsAdded)
                reloadConfigs();
        }

        private void butSelDwgDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = textDwgDir.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textDwgDir.Text = dlg.SelectedPath;
                ReviToDWG_App.registry.SaveDwgDir(dlg.SelectedPath);
            }
        }

        private void radioViewCurrent_CheckedChanged(object sender, EventArgs e)
        {
            // The name rule only concerns a sheet exported as itself.
            checkUseViewName.Enabled = radioViewCurrent.Checked;
        }

        private void checkUseViewName_CheckedChanged(object sender, EventArgs e)
        {
            ReviToDWG_App.registry.SaveDwgNameRule(checkUseViewName.Checked ? NAME_RULE_VIEW : "");
        }

        private void butClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Message boxes shown over the dialog stay owned by it; they are released here so that
        /// none is finalized after the host has shut down its drawing (seen under Mono).
        /// </summary>
        private void ExportDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (Form owned in this.OwnedForms)
                owned.Dispose();
        }

        /// <summary>
        /// Refuses an empty, missing or root export folder and one that can't be written to, each
        /// with its message.
        /// </summary>
        private bool checkDwgDir(string dwgDir)
        {
            if (dwgDir.Length == 0)
            {
                Utils.MsgForm("DWG_DIR_EMPTY");
                return false;
            }
            if (!Directory.Exists(dwgDir) || string.Compare(Path.GetPathRoot(dwgDir), dwgDir, true) == 0)
            {
                Utils.MsgForm("DWG_DIR_ERROR");
                return false;
            }
            // Writing and removing a file tells whether the folder takes new drawings.
            string probe = dwgDir + "\\" + Guid.NewGuid().ToString() + ".tmp";
            try
            {
                File.WriteAllText(probe, "");
                File.Delete(probe);
            }
            catch (Exception)
            {
                Utils.MsgFormatString("DIR_NO_WRITE_ACCESS", dwgDir);
                return false;
            }
            return true;
        }

        /// <summary>
        /// File name (without folder and extension) of an exported view: its name, or for a sheet
        /// exported as itself "number - name" unless it takes the view's name.
        /// </summary>
        private string getDwgName(revitDB.View view, bool bIsSheet)
        {
            string name = view.Name;
            revitDB.ViewSheet sheet = view as revitDB.ViewSheet;
            if (bIsSheet && sheet != null && !checkUseViewName.Checked)
                name = sheet.SheetNumber + " - " + sheet.Name;
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }

        private void butExport_Click(object sender, EventArgs e)
        {
            ConfigSettings curSetting = ReviToDWG_App.configManager.GetCurSetting();
            if (curSetting == null)
            {
                Utils.MsgForm("EXP_CONF_MISSING");
                return;
            }
            string dwgDir = textDwgDir.Text.Trim();
            if (!checkDwgDir(dwgDir)) return;
            ReviToDWG_App.registry.SaveDwgDir(dwgDir);

            // The active view, or each view placed on the active sheet; views that can't go to
            // DWG are left out.
            bool bIsSheet = false;
            List<revitDB.View> views = new List<revitDB.View>();
            if (activeSheet != null && radioViewViews.Checked)
            {
                foreach (revitDB.ElementId id in activeSheet.GetAllPlacedViews())
                {
                    revitDB.View view = doc.GetElement(id) as revitDB.View;
                    if (view != null && view.CanBePrinted) views.Add(view);
                }
            }
            else if (activeView.CanBePrinted)
            {
                views.Add(activeView);
                bIsSheet = (activeSheet != null);
            }
            if (views.Count == 0)
            {
                Utils.MsgForm("CANT_EXPORT_VIEW_TYPE");
                return;
            }
            exportViews(views, bIsSheet, curSetting, dwgDir);
        }

        /// <summary>
        /// Factor that takes an exported sheet's layout from the model's length unit (the unit
        /// Revit draws the export in) to the template's paper space in millimetres.
        /// </summary>
        internal static double getLayoutScale(revitDB.Document doc)
        {
            switch (doc.GetUnits().GetFormatOptions(revitDB.UnitType.UT_Length).DisplayUnits)
            {
                case revitDB.DisplayUnitType.DUT_MILLIMETERS:
                    return 1.0;
                case revitDB.DisplayUnitType.DUT_CENTIMETERS:
                    return 10.0;
                case revitDB.DisplayUnitType.DUT_METERS:
                    return 1000.0;
                default:
                    return 304.8;
            }
        }

        /// <summary>
        /// Exports the views one after the other with the configuration's DWG export setup while
        /// ProgressDisplay shows the file and the step; stops at the first failure. The files
        /// written go into dwgsExported and the dialog lists them.
        /// </summary>
        private void exportViews(List<revitDB.View> views, bool bIsSheet, ConfigSettings curSetting, string dwgDir)
        {
            revitDB.DWGExportOptions options = null;
            if (curSetting.getExpSettingName().Length > 0)
                options = revitDB.DWGExportOptions.GetPredefinedOptions(doc, curSetting.getExpSettingName());
            if (options == null)
                options = new revitDB.DWGExportOptions();

            string templatePath = "";
            if (curSetting.getbDoTemplateDWG())
            {
                templatePath = curSetting.getPathTemplateDrawing();
                // A bare name means a file in Block_DWGS.
                if (!File.Exists(templatePath))
                    templatePath = ReviToDWG_App.getBaseDir() + "\\Block_DWGS\\" + templatePath;
            }
            double scale = getLayoutScale(doc);

            ProgressDisplay progress = new ProgressDisplay();
            progress.resetProgressControl(2 * views.Count);
            progress.Show(this);
            this.Enabled = false;
            try
            {
                for (int i = 0; i < views.Count; i++)
                {
                    if (!exportView(views[i], bIsSheet, options, curSetting, templatePath, scale, dwgDir, progress, 2 * i))
                        break;
                }
            }
            finally
            {
                this.Enabled = true;
                progress.Close();
            }
            listExported.Items.Clear();
            listExported.Items.AddRange(ReviToDWG_App.dwgsExported.ToArray());
        }

        /// <summary>
        /// Exports one view to a GUID-named file in the export folder, then merges it into a copy
        /// of the template at the target path (or, without a template, renames it to the target);
        /// the GUID file is removed in every case. Shows the failure and returns false.
        /// </summary>
        private bool exportView(revitDB.View view, bool bIsSheet, revitDB.DWGExportOptions options, ConfigSettings curSetting,
            string templatePath, double scale, string dwgDir, ProgressDisplay progress, int step)
        {
            string target = dwgDir + "\\" + getDwgName(view, bIsSheet) + ".dwg";
            // mergeDwgFiles names the inserted block by the 36 characters of the GUID.
            string guidName = Guid.NewGuid().ToString();
            string exported = dwgDir + "\\" + guidName + ".dwg";
            progress.setDwgProcessed(target);
            progress.setProcessStep(ReviToDWG_App.rm.GetString("MSG_ANALYZING", ReviToDWG_App.curCulture));
            try
            {
                bool bOk;
                try
                {
                    bOk = doc.Export(dwgDir, guidName, new List<revitDB.ElementId> { view.Id }, options) && File.Exists(exported);
                }
                catch (Exception)
                {
                    bOk = false;
                }
                if (!bOk)
                {
                    Utils.MsgForm("EXPORT_EXCEPTION");
                    return false;
                }
                progress.setProgressControl(step + 1);

                if (templatePath.Length > 0)
                {
                    progress.setProcessStep(templatePath);
                    try
                    {
                        File.Copy(templatePath, target, true);
                    }
                    catch (Exception)
                    {
                        Utils.MsgForm("ERR_SAVE_DRAWING");
                        return false;
                    }
                    // "" no layout; "*" the imported Layout1 renamed to the view's name; else the
                    // template layout of that name.
                    string layout = "";
                    if (bIsSheet)
                    {
                        layout = curSetting.getLayoutName();
                        if (layout.CompareTo("*") == 0) layout += view.Name;
                    }
                    bool bMerged;
                    try
                    {
                        bMerged = AcadUtils.mergeDwgFiles(target, exported, bIsSheet, layout, scale);
                    }
                    catch (Exception)
                    {
                        bMerged = false;
                    }
                    if (!bMerged)
                    {
                        // The target would hold only the template.
                        try
                        {
                            File.Delete(target);
                        }
                        catch (Exception)
                        {
                        }
                        Utils.MsgForm("MERGE_FAILED");
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        if (File.Exists(target)) File.Delete(target);
                        File.Move(exported, target);
                    }
                    catch (Exception)
                    {
                        Utils.MsgForm("ERR_SAVE_DRAWING");
                        return false;
                    }
                }
                progress.setProgressControl(step + 2);
                if (!ReviToDWG_App.dwgsExported.Contains(target))
                    ReviToDWG_App.dwgsExported.Add(target);
                return true;
            }
            finally
            {
                try
                {
                    if (File.Exists(exported)) File.Delete(exported);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
