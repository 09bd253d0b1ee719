/*
 * Keeps the add-in's export configurations in one shared DataTable read from ConfigSettings.csv in
 * the configurations folder, with one row per configuration, plus a sorted name index of
 * ConfigSettings views onto those rows. readConfigSettings fills both the table and the index.
 * Setters on a ConfigSettings change the table row in place, and UpdateSettingsToFile or
 * createNewConfig write the whole table back. createNewConfig also creates a folder of
 * per-configuration CSV files, either started from the active document's DWG export layer table or
 * copied from a template configuration. Layer standards are subfolders of LayerStandards, cached
 * by name and read on first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.Data;
using Autodesk.Revit;
using static RevitToDWG.ConfigSettings;

namespace RevitToDWG
{
    /// <summary>
    /// Klasse mit Read- und Load-Funktionen für Verwaltung der Exporteinstellungen
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// File name of the shared configuration table, resolved against getConfigDir() wherever it
        /// is read or written.
        /// </summary>
        private const string CSV = "ConfigSettings.csv";

        /// <summary>
        /// Shared table with one row per configuration. Every ConfigSettings in settings holds this
        /// table and addresses its own row by index.
        /// </summary>
        private DataTable configsTable;
        /// <summary>
        /// Name-keyed index of the configurations. Being sorted, it also fixes the order of the
        /// names in fillComboBox. Add throws on a name that is already present.
        /// </summary>
        private readonly SortedDictionary<string, ConfigSettings> settings;
        /// <summary>
        /// Name of the selected configuration, empty until one is set. GetCurSetting,
        /// getCurConfigDir and UpdateSettingsToFile all depend on it.
        /// </summary>
        private string currentConfigName;

        public const string LAYERSTANDARDS_DIR = "LayerStandards";
        /// <summary>
        /// Stays null until first use. getLayerStandards, getLayerStandard and
        /// readAvailableLayerStandards build it on demand.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, LayerStandard> layerStandards;
        public const string LAYERSTRUCTURE_CSV = "LayerStructure.csv";

        /// <summary>
        /// Konstruktor legt dataTable mit Spalten an; und initialisiert settings-Container für die Einträge aus der .csv-Datei
        /// </summary>
        public ConfigManager()
        {
            currentConfigName = "";
            settings = new SortedDictionary<string, ConfigSettings>();
            configsTable = new DataTable();
            layerStandards = null;
            // Creates the 22 typed columns so the table is usable before any CSV is read.
            // readConfigSettings replaces it with the table loaded from the file.
            ConfigSettings.setColumns(configsTable);
        }
        /**
         * Falls Konfig-Verzeichnis und -Dateien nicht exitieren, werden sie von den BackUp-Dateien im LocalCache kopiert
         */
        public bool checkOrCreateConfigDir()
        {
            // Stays true when the folder already exists; nothing is copied in that case.
            bool bRes = true;
            string configPath = getConfigDir();
            // Only a missing Configurations folder triggers the restore. Missing files inside an
            // existing folder are not replaced.
            if (!Directory.Exists(configPath)) {
                // Die config-Dateien von UserDataCache kopieren
                string dn = System.Reflection.Assembly.GetExecutingAssembly().Location;
                dn = Path.GetDirectoryName(dn);
                // The backup tree is expected in UserDataCache\RevitToDWG next to the running
                // add-in assembly. It is copied onto the base directory, not into the
                // Configurations folder.
                string cacheDir = Path.Combine(dn, "UserDataCache", "RevitToDWG");
                string baseDir = ReviToDWG_App.getBaseDir();
                bRes = CopyDirectoriesAndFiles(cacheDir, baseDir);
            }
            return bRes;
        }
        /// <summary>
        /// kopiert alle directories und files von SourcePath nach DestinationPath
        /// </summary>
        /// <param name="SourcePath"></param>
        /// <param name="DestinationPath"></param>
        public static bool CopyDirectoriesAndFiles(string SourcePath, string DestinationPath)
        {
            bool bRes = true;
            try
            {
                // All subfolders are created first, at every depth, so each File.Copy below finds
                // its target folder.
                String[] dirs = Directory.GetDirectories(SourcePath, "*",SearchOption.AllDirectories);
                for (int m = 0; m < dirs.Length; m++){
                    String dirPath = dirs[m];
                    // Target paths come from replacing every occurrence of SourcePath in the found
                    // path with DestinationPath.
                    Directory.CreateDirectory(dirPath.Replace(SourcePath, DestinationPath));
                }
                // "*.*" with AllDirectories also collects files in nested folders. Existing
                // targets are overwritten.
                String[] Files = Directory.GetFiles(SourcePath, "*.*",SearchOption.AllDirectories);
                for (int m = 0; m < Files.Length; m++)
                {
                    string FileName = Files[m];
                    //Overwrite original file 
                    File.Copy(FileName, FileName.Replace(SourcePath, DestinationPath), true);
                }
                return bRes;
            }
            catch (Exception)
            {
                // Any I/O failure ends the copy with false. Folders and files copied up to that
                // point remain.
                return false;
            }
        }
        #region home_Tap_Form
        /// <summary>
        /// Füllt die keys der settings-Dictionary in ein Combobox-Auswahlfeld
        /// </summary>
        /// <param name="combo">das combo-Feld</param>
        /// <param name="select">falls true, wird der derzeit gesetzte Eintrag gesetzt</param>
        /// <returns></returns>
        public int fillComboBox(System.Windows.Forms.ComboBox combo, bool select)
        {
            // The list is rebuilt from scratch on each call, so removed configurations disappear.
            combo.Items.Clear();
            foreach (KeyValuePair<string, ConfigSettings> item in settings)
                combo.Items.Add(item.Key);
            if (select) {
                if (currentConfigName.Length > 0) {
                    // FindString matches a case-insensitive prefix. The current name is therefore
                    // put in the box whenever some item starts with it.
                    if (combo.FindString(currentConfigName) != -1) {
                        combo.Text = currentConfigName;
                    }

                }
            }
            // Returns the number of configurations; 0 means the box is empty.
            return settings.Keys.Count;
        }
        #endregion

        #region get/set layerStandard

        public List<string> getLayerStandards(bool reload)
        {
            // The folders are scanned on the first call or on request. Otherwise the cached names
            // are returned.
            if (reload || (layerStandards==null))
            {
                layerStandards = new Dictionary<string, LayerStandard>();
                readAvailableLayerStandards();
            }
            List<string> allLS = new List<string>();
            // Only names are returned. The LayerStandard objects are not read here.
            foreach (string key in layerStandards.Keys)
            {
                allLS.Add(key);
            }
            return allLS;
        }
        public void setCurrentConfigName(string name)
        {
            // Persisting through the registry happens only when the name actually changes. The
            // name is not checked against settings.
            if (!currentConfigName.Equals(name))
            {
                currentConfigName = name;
                ReviToDWG_App.registry.SaveCurConfig();
            }
        }

        public string getCurrentConfigName() {
            return currentConfigName;
        }

        #endregion

        #region get/set settings

        /// <summary>
        /// Konfigurations-Verzeichnis
        /// </summary>
        /// <returns> Pfad des Konfigurations-Verzeichnis</returns>
        public string getConfigDir() {
            // Always ends in a backslash, so callers append a file or folder name directly.
            return ReviToDWG_App.getBaseDir() + @"\Configurations\";
        }
        /// <summary>
        /// Verzeichnis der aktuellen Konfiguration
        /// </summary>
        /// <returns> Pfad des Verzeichnis der aktuellen Konfiguration</returns>
        public string getCurConfigDir() {
            // Yields a path ending in a backslash. While no configuration is current, the result
            // is the Configurations folder followed by an extra backslash.
            return getConfigDir() + currentConfigName + @"\";
        }

        /// <summary>
        /// Liest die Exportsettings aller Konfigurationen aus einer .csv-Datei in die settings-Sammlung.
        /// </summary>
        public bool readConfigSettings()
        {
            string path = getConfigDir() + CSV;
            // The loaded table replaces configsTable. If the file cannot be read, the old table
            // and index stay untouched and false is returned.
            if (Utils.CreateTableFromCSV(path, out configsTable)) {
                int i;
                int max = configsTable.Rows.Count;
                // The index is cleared only after a successful load. Each row then gets a
                // ConfigSettings bound to its row position.
                settings.Clear();
                for (i = 0; i < max; i++) {
                    ConfigSettings cs = new ConfigSettings(ref configsTable, i);
                    // A repeated name in the CSV makes Add throw.
                    settings.Add(cs.getName(), cs);
                }
                // A file with 19 columns has every key up to bDoCreateXrefs but not the last
                // three. Those are added with defaults, and the file is rewritten in the 22-column
                // layout, so this happens once per file.
                if (configsTable.Columns.Count == 19)
                {
                    configsTable.Columns.Add("LayoutName", typeof(String));
                    configsTable.Columns.Add("bFlagReseve", typeof(bool));
                    configsTable.Columns.Add("DefaultSettingsForAnnotations", typeof(int));
                    foreach (DataRow row in configsTable.Rows)
                    {
                        row["LayoutName"] = "";
                        row["bFlagReseve"] = false;
                        row["DefaultSettingsForAnnotations"] = "0";
                    }
                    // The upgraded table is saved immediately. The ConfigSettings already created
                    // see the new columns because they hold the same table object.
                    Utils.CreateCSV_FromTable(configsTable, path);
                }

                return true;
            }
            else
                return false;
        }
        public bool readLanguageStrings(string language, out Dictionary<string, string> langStrings)
        {
            bool bRes = false;
            langStrings = new Dictionary<string, string>();
            DataTable tblLanguageStrings;
            // Returns false when the file is missing, when its first column is not named Language,
            // or when no row carries the requested language in that column.
            string path = getConfigDir() + @"languageStrings.csv";
            DataRow row;
            DataColumn col;
            List<string> supportedLanguages = new List<string>();

            bRes = Utils.CreateTableFromCSV(path, out tblLanguageStrings);
            if (!bRes)
                return false;
            for (int i = 0; i < tblLanguageStrings.Columns.Count; i++) {
                col = tblLanguageStrings.Columns[i];
                if (i == 0) {
                    if (col.ColumnName.CompareTo("Language") != 0)
                        return false;
                }
                else {
                    // Every column after the first becomes a key of the result.
                    supportedLanguages.Add(col.ColumnName);

                }
            }

            int languageRow=-1;
            for (int i = 0; i < tblLanguageStrings.Rows.Count; i++) {
                row = tblLanguageStrings.Rows[i];
             
                // An exact, case-sensitive comparison picks the first row whose first cell equals
                // the argument.
                if (row[0].ToString().CompareTo(language)==0) {
                    languageRow = i;
                    break;
                }
            }
            if (languageRow == -1)
                return false;
            row = tblLanguageStrings.Rows[languageRow];
            bRes = true;
            foreach (string lang in supportedLanguages) {
                try {
                    // Maps each column name to its cell in the chosen row. For columns
                    // Language;DE;EN and a row "X;a;b", the argument "X" gives DE→a and EN→b.
                    langStrings.Add(lang, row[lang].ToString());
                }
                catch {
                    // On a failure the loop stops and false is returned. The entries added so far
                    // stay in langStrings.
                    bRes = false;
                    break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// returns Settings für aktuelle Konfiguration
        /// </summary>
        /// <returns></returns>
        public ConfigSettings GetCurSetting() {
            // Returns null while no configuration is current, or when the current name is not in
            // the index.
            return get(currentConfigName);
        }
        public ConfigSettings get(string name) {
            ConfigSettings val;
            if (settings.TryGetValue(name, out val)) {
                return val;
            }
            return null;
        }

        public bool UpdateSettingsToFile() {
            bool bFound = false;
            foreach (DataRow row in configsTable.Rows) {
                // Looks for the current configuration's row by its Name cell. Rows of other
                // configurations are written too, because the whole table is saved.
                if (row!=null && row["Name"].ToString().CompareTo(currentConfigName)==0) {
                    ConfigSettings cs = GetCurSetting();
                    if (cs != null) {
                        bFound = true;
                    }
                    break;
                }
            }
            string path = getConfigDir()+CSV;
            // Nothing is written when no current configuration matches, and true is still
            // returned. UpdateConfigsAfterLayerStandardRename relies on this method for its save.
            if (bFound)
                return Utils.CreateCSV_FromTable(configsTable, path);
            return true;
        }

        /// <summary>
        /// legt neuen Eintrag für eine Konfiguration an; ohne Template mit Default-Werten, sonst mit den Werten des Templates
        /// </summary>
        /// <returns>die neu angelegten settings</returns>
        private ConfigSettings Add(string newConfigName, string template) {


            // The row is appended before the ConfigSettings is created, so IndexOf yields its
            // final position. All its cells start as DBNull until the setters below fill them.
            DataRow newRow = configsTable.NewRow();
            configsTable.Rows.Add(newRow);
            ConfigSettings newSetting = new ConfigSettings(ref configsTable, configsTable.Rows.IndexOf(newRow));

            // Without a template, the new configuration takes the layer standard of the
            // configuration that is current at this moment, or "-" if there is none.
            // (asked only when one is current: getCurrentLayerStandard reports a missing one)
            LayerStandard curStandard = ReviToDWG_App.configManager.GetCurSetting() == null ? null : ReviToDWG_App.configManager.getCurrentLayerStandard();
            string lsn = "-";
            if (curStandard != null) {
                lsn = curStandard.getName();
            }
            newSetting.setName(newConfigName);
            // Registered under the new name before the values are set. Because ConfigSettings
            // writes into the row, later sets need no re-registration.
            settings.Add(newConfigName, newSetting);
            // Without a template, all 22 columns get fixed defaults. The layer standard is the one
            // taken from the current configuration above.
            if (template == null) {
                newSetting.setbDoAnnotations( true);
                newSetting.setbDoTemplateDWG( false);
                newSetting.setbDoWallPP( true);
                newSetting.setColLayerSpace( 1);
                newSetting.setColLayerSub( 1);
                newSetting.setExportSpaces( true);
                newSetting.setExpSettingName( "-");
                newSetting.setLayerSpace( "-");
                newSetting.setLayerStandardName( lsn);
                newSetting.setLayerSubtraction(  "-");
                newSetting.setPathTemplateDrawing("");
                newSetting.setbDoAutoAll(false);
                newSetting.setbDoCategorySubstition(false);
                newSetting.setbDoDoorWinProceccing(false);
                newSetting.setbDoParts(true);
                newSetting.setiUnitSetting(0);
                newSetting.setbDoWallLayers(false);
                newSetting.setbDoCreateXrefs(false);  //nicht default setzen, nur durch DoDoorWinProcessing freigeschaltet
                newSetting.setLayoutName("");
                newSetting.setbFlagReseve(false);
                newSetting.setDefaultSettingsForAnnotations(0);
            }
            else {
                ConfigSettings templateSettings = get(template);
                newSetting.setbDoAnnotations(templateSettings.getbDoAnnotations());
                newSetting.setbDoTemplateDWG(templateSettings.getbDoTemplateDWG());
                newSetting.setbDoWallPP(templateSettings.getbDoWallPP());
                newSetting.setColLayerSpace(templateSettings.getColLayerSpace());
                newSetting.setColLayerSub(templateSettings.getColLayerSub());
                newSetting.setExportSpaces(templateSettings.getExportSpaces());
                newSetting.setExpSettingName(templateSettings.getExpSettingName());
                newSetting.setLayerSpace(templateSettings.getLayerSpace());
                newSetting.setLayerStandardName(templateSettings.getLayerStandardName());
                newSetting.setLayerSubtraction(templateSettings.getLayerSubtraction());
                newSetting.setPathTemplateDrawing(templateSettings.getPathTemplateDrawing());
                newSetting.setbDoAutoAll(templateSettings.getbDoAutoAll());
                newSetting.setbDoCategorySubstition(templateSettings.getbDoCategorySubstition());
                newSetting.setbDoDoorWinProceccing(templateSettings.getbDoDoorWinProceccing());
                newSetting.setbDoParts(templateSettings.getbDoParts());
                newSetting.setiUnitSetting(templateSettings.getiUnitSetting());
                newSetting.setbDoWallLayers(templateSettings.getbDoWallLayers());
                newSetting.setbDoCreateXrefs(templateSettings.getbDoCreateXrefs());
                // These three columns are reset even when copying from a template.
                newSetting.setLayoutName("");
                newSetting.setbFlagReseve(false);
                newSetting.setDefaultSettingsForAnnotations(0);
            }
            return newSetting;
        }
        /// <summary>
        /// legt neues Verzeichnis an für neue Konfiguration; falls kein Name angegeben oder Name schon vorhanden, wird Fehler ausgegeben
        /// </summary>
        /// <returns>true, falls kein Problem aufgetreten ist</returns>
        public bool createNewConfig(string newConfigName, string revitSettings, string template)
        {
            // Only export layer entries of these category types are taken into the new layer
            // assignment table.
            List<string> categoryTypes = new List<string>() { "Model", "Unsorted", "Annotation" };
            // The checks run in this order: empty name, name already configured, then an existing
            // folder. Each failure shows a message and returns false before anything is written.
            if (newConfigName.Length == 0)
            {
                Utils.MsgForm("NO_NEW_CONF_NAME");
                return false;
            }
            if (ReviToDWG_App.configManager.get(newConfigName) != null)
            {
                Utils.MsgForm("NEW_CONF_NAME_DUPLICATE");
                return false;
            }
            string path = ReviToDWG_App.configManager.getConfigDir()+newConfigName;
            // An existing folder may be reused after the user confirms. Its CSV files are
            // overwritten in both branches.
            if (Directory.Exists(path))
            {
                if (Utils.MsgYesNoForm("DIR_EXISTS", false) == DialogResult.No)
                    return false;
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    Utils.MsgForm("DIR_CREATE_PROBLEM");
                    return false;
                }
            }
            if (template==null) {
                // Für Konfiguration: Annotation_Assignments.csv, Wall_Assignments.csv, Material_Assignments.csv, LayerAssignment.csv
                string path1 = path + @"\Annotation_Assignments.csv";
                // Each file receives only its header of name:type pairs separated by semicolons,
                // written in the system's default ANSI encoding.
                System.IO.StreamWriter sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("Process:bool;Auto:bool;Category:int;Block:string;AnnoSettingsFlag:int");
                sW.Close();


                path1 = path + @"\Wall_Assignments.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("Type:string;MatClass:string");
                sW.Close();

                path1 = path + @"\Material_Assignments.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("MatClass:string;Code:string");
                sW.Close();

                path1 = path + @"\SymbolLayerAssignments.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("catId:int;catIdNew:int;familyName:string;typeName:string;Layer:string;col:int;BlockName:string;bModifyBlock:bool;bAutomaticName:bool;bUseFromTemplate:bool");
                sW.Close();

                // This file alone gets default rows as well as a header. There is one row per type
                // for doors (True) and one for windows (False).
                path1 = path + @"\Door_Win_Settings.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("Type:string;bForDoor:bool;Value:string");
                sW.WriteLine("BO;True;OBEN");
                sW.WriteLine("BU;True;UNTEN");
                sW.WriteLine("BL;True;LINKS");
                sW.WriteLine("BR;True;RECHTS");
                sW.WriteLine("BO;False;OBEN");
                sW.WriteLine("BU;False;UNTEN");
                sW.WriteLine("BL;False;LINKS");
                sW.WriteLine("BR;False;RECHTS");
                sW.WriteLine("Unit;True;CM");
                sW.WriteLine("Unit;False;CM");
                sW.WriteLine("FvsA;True;T");
                sW.WriteLine("FvsA;False;T");
                sW.WriteLine("POLY;True;T");
                sW.WriteLine("POLY;False;T");
                sW.WriteLine("PLAYER;True;POLY_DOOR");
                sW.WriteLine("PLAYER;False;POLY_WIN");
                sW.WriteLine("Explode;True;F");
                sW.WriteLine("Explode;False;F");
                sW.WriteLine("Precision;True;0");
                sW.WriteLine("Precision;False;0");
                sW.WriteLine("AnnoFamily;true;Beschriftung Türen");
                sW.WriteLine("AnnoFamily;False;Beschriftung Fenster");
                sW.Close();

                path1 = path + @"\Door_Pars.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("Parameter:string;Del:string;Parameter2:string;Attribute:string");
                sW.Close();

                path1 = path + @"\Win_Pars.csv";
                sW = new System.IO.StreamWriter(path1, false, System.Text.Encoding.Default);
                sW.WriteLine("Parameter:string;Del:string;Parameter2:string;Attribute:string");
                sW.Close();
                // Ohne Template noch die Default layerstandard-Einträge anlegen, falls sie vorhanden sind
                // Create LayerSettings - Table even if it is empty
                ConfigSettings curSetting = Add(newConfigName, null);
                // Reading the export layer table requires an open active document in the command
                // data.
                UIDocument doc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
                Document document = doc.Document;
                DWGExportOptions dwgSettings = null;
                // A named predefined DWG export setup is used when given. If that name yields no
                // setup, or no name is given, the default DWGExportOptions are used.
                if (revitSettings != null)
                {
                    dwgSettings = DWGExportOptions.GetPredefinedOptions(document, revitSettings);
                }

                if (dwgSettings == null)
                {
                    dwgSettings = new DWGExportOptions();
                }

                // Each key–value pair of the export layer table describes one category or
                // sub-category layer.
                Autodesk.Revit.DB.ExportLayerTable layerTable = dwgSettings.GetExportLayerTable();
                Autodesk.Revit.DB.ExportLayerTableIterator iterator = layerTable.GetLayerTableIterator();
                Categories categories = document.Settings.Categories;

                while (iterator.MoveNext()) {
                    int catID = -1;
                    ExportLayerKey key = iterator.Current.Key;
                    if (!key.IsValidObject) {
                        continue;
                    }
                    ExportLayerInfo value = iterator.Current.Value;
                    if (!value.IsValidObject) {
                        continue;
                    }
                    // The category type is compared by its enum name against Model, Unsorted and
                    // Annotation.
                    if (!categoryTypes.Contains(value.CategoryType.ToString())) {
                        continue;
                    }
                    Category cat;
                    try {
                        // Entries whose category name cannot be resolved in the document are
                        // skipped.
                        cat = categories[key.CategoryName];
                    }
                    catch {
                        continue;
                    }
                    // An empty sub-category name means the entry belongs to the category itself.
                    // Otherwise, the sub-category is searched by exact name, and the entry is
                    // skipped if none is found.
                    if (key.SubCategoryName.Length == 0) {
                        catID = cat.Id.IntegerValue;
                    }
                    else {
                        CategoryNameMap subCat = cat.SubCategories;
                        CategoryNameMapIterator sci = subCat.ForwardIterator();
                        bool bGot = false;
                        while (sci.MoveNext()) {
                            Category aSubCat =(Autodesk.Revit.DB.Category) sci.Current;
                            if (aSubCat.Name.CompareTo(key.SubCategoryName) == 0) {
                                bGot = true;
                                catID = aSubCat.Id.IntegerValue;
                                break;
                            }
                        }
                        if (!bGot) {
                            continue;
                        }
                    }
                    if (catID > 0 || value.LayerName.Length == 0) {
                        continue;
                    }
                    // The new row keeps the special type, category type, layer name and colour,
                    // and the cut layer name and colour, in the LayerAssignment column order.
                    DataTable layerAssignments = curSetting.getLayerAssignment().getDataTable();
                    DataRow toAdd = layerAssignments.NewRow();
                    toAdd[(int)LayerAssignment.cols.CatID] = catID;
                    toAdd[(int)LayerAssignment.cols.SpecialType] = (int)key.SpecialType;
                    toAdd[(int)LayerAssignment.cols.CategoryType] = (int)value.CategoryType;
                    toAdd[(int)LayerAssignment.cols.Layer] = value.LayerName;
                    toAdd[(int)LayerAssignment.cols.Color] = value.ColorNumber;
                    toAdd[(int)LayerAssignment.cols.LayerSec] = value.CutLayerName;
                    toAdd[(int)LayerAssignment.cols.ColorSec] = value.CutColorNumber;
                    layerAssignments.Rows.Add(toAdd);
                }

                // LayerAssignments.csv is written into the new folder first. If that write fails,
                // false is returned and the configuration table is not saved.
                if (curSetting.writeLayerAssignmentFile()) {
                    // The whole table is written, also when no configuration is current
                    // (UpdateSettingsToFile wrote it only then, and the new row was lost).
                    return Utils.CreateCSV_FromTable(configsTable, getConfigDir() + CSV);
                    }
                return false;
                }
            else {

                // Copy dir
                string newPath = ReviToDWG_App.configManager.getConfigDir()+template;
                // Only files directly in the template folder are copied; subfolders are not.
                string[] files = Directory.GetFiles(newPath);
                foreach(string file in files) {
                    // The test is a case-sensitive suffix check, so files ending in upper-case CSV
                    // are skipped.
                    if (!file.EndsWith("csv"))
                        continue;
                    // Path.GetFileName also finds the name on enumerated paths that use '/'.
                    string newF = path + @"\" + Path.GetFileName(file);
                    // Overwrites: the user may have chosen to keep using an existing folder, e.g. one
                    // left by a lost configuration.
                    System.IO.File.Copy(file, newF, true);
                }
                // The new row copies the template's values. The layer assignments come only from
                // the copied LayerAssignments.csv.
                ReviToDWG_App.configManager.Add(newConfigName, template);
                // The new row is written to the table file (this branch never wrote it, and the
                // copy was lost on the next start).
                return Utils.CreateCSV_FromTable(configsTable, getConfigDir() + CSV);
            }
        }
        #endregion home_Tap_Form

        /// <summary>
        /// Read available layerstandards in DWG-Export
        /// </summary>
        private void readAvailableLayerStandards()
        {
            // Both paths leave an empty dictionary. A rescan therefore replaces every
            // LayerStandard object with an unloaded one.
            if (layerStandards == null)
                layerStandards = new Dictionary<string, LayerStandard>();
            else
                layerStandards.Clear();
            // Throws if the LayerStandards folder under the base directory does not exist.
            IEnumerable<string> lsDirectories = System.IO.Directory.EnumerateDirectories(ReviToDWG_App.getBaseDir() + @"\LayerStandards");
            foreach (string directory in lsDirectories) {
                // Path.GetFileName also finds the name on enumerated paths that use '/'.
                string lsName = Path.GetFileName(directory);
                // Only the folder name is set here. The content is read later by getLayerStandard.
                LayerStandard ls = new LayerStandard();
                ls.setName(lsName, false);
                layerStandards.Add(lsName,ls);
            }
        }

        /// <summary>
        /// die derzeit gewählte layerstandard
        /// </summary>
        public LayerStandard getCurrentLayerStandard() {
                ConfigSettings cs = GetCurSetting();
                if (cs == null) {
                    Utils.MsgFormatString("KONF_NOT_FOUND", currentConfigName);
                    return null;
                }
            return getLayerStandard(cs.getLayerStandardName());
        }


        /// <summary>
        /// returns layerstandard, nachdem das Dictionary ggf aufgebaut wurde  
        /// layerStandards verzeichnis   
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public LayerStandard getLayerStandard(string name) {
            // First use builds the list. An unknown name triggers one rescan, so standards added
            // on disk since the last scan are found.
            if (layerStandards == null)
                readAvailableLayerStandards();
            //if falls name nicht vorhanden, neu probieren
            if (layerStandards.ContainsKey(name) == false)
                readAvailableLayerStandards();
            // und falls nicht vorhanden, gibt es halt keinen Layerstandard
            if (layerStandards.ContainsKey(name)) {
                // The standard's content is read on the first request and reused afterwards.
                LayerStandard lsTable = layerStandards[name];
                // falls noch nicht eingelesen, gelesen werden
                if (!lsTable.isLoaded()) {
                    lsTable.read();
                }
                return lsTable;
            }
            return null;
        }

        /// <summary>
        /// falls eine Layerstandard umbenannt wird, müssen in allen konfig-einträgen die entsprechenden Keys neu gesetzt werden
        /// der Standard in der dict settings wird noch geändert, aber nicht gesichert
        /// Layerstandard wird auch sonst nicht geändert
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns>false falls das settings-dict noch nicht initialisiertr wurde, or newName not a valid layerstandard</returns>
        public bool UpdateConfigsAfterLayerStandardRename(string oldName, string newName) {

            bool bRes = false;
            bool bChanged = true;

            // The scan runs before the check so that a folder renamed on disk is already listed
            // under newName.
            readAvailableLayerStandards();
            if (!layerStandards.ContainsKey(newName))
                return false;
            if (settings == null) {
                readConfigSettings();
            }
            bChanged = false;
            // Every configuration whose layer standard equals oldName exactly is switched to
            // newName in its table row.
            foreach (KeyValuePair<string, ConfigSettings> kp in settings) {
                ConfigSettings cs = kp.Value;
                string cur = cs.getLayerStandardName();
                if (cur.CompareTo(oldName) != 0) {
                    continue;
                }
                cs.setLayerStandardName(newName);
                bChanged = true;
            }
            // Saving goes through UpdateSettingsToFile, which writes the table only when a current
            // configuration is present.
            if (bChanged)
                UpdateSettingsToFile();
            // Returns true once newName exists, whether or not any entry changed or was saved.
            bRes = true;     
            return bRes;
        }
    }
}
