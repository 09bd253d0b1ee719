/*
 * Gives a typed view onto one row of the shared configuration DataTable. The keys enum names the
 * columns, setColumns creates them in enum order, and every getter and setter addresses its cell
 * by row index and key name. A failing access shows an ERR_CONFIG_MISSING_KEY message and yields a
 * fallback instead of throwing. Each instance also owns a LayerAssignment table, read from and
 * written to LayerAssignments.csv in the folder named after the configuration.
 */
using System;
using System.Data;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
namespace RevitToDWG
{
    /// <summary>
    /// Klasse für settings einer Export-Konfiguration
    /// </summary>
    public class ConfigSettings
    {
        /// <summary>
        /// Name of the per-configuration layer assignment file. It lies in the configuration's
        /// folder under the Configurations directory.
        /// </summary>
        public const string LAYERASSIGNMENTFILE = "LayerAssignments.csv";
        /// <summary>
        /// Each enum name is a column name, and the order is the column order. The first 19 keys,
        /// Name through bDoCreateXrefs, are the layout that readConfigSettings upgrades by adding
        /// the last three.
        /// </summary>
        public enum keys {
            Name, LayerStandard, 
            bDoAnnotations, bDoTemplateDWG, pathTemplateDrawing,
            bDoWallPP, ExpSettingName, ExportSpaces, LayerSpace, LayerSubtraction, ColLayerSpace, ColLayerSub,
            bDoAutoAll, bDoCategorySubstition, bDoDoorWinProceccing, bDoParts, iUnitSetting, bDoWallLayers, bDoCreateXrefs,
            LayoutName, bFlagReseve, DefaultSettingsForAnnotations
        }

        /// <summary>
        /// The shared table owned by ConfigManager. It is held by reference, so changes made here
        /// are what ConfigManager writes to disk.
        /// </summary>
        private DataTable configsTable;
        /// <summary>
        /// Position of this configuration's row. It stays valid only while no earlier row is
        /// removed or rows are reordered.
        /// </summary>
        private int rowIndex;
        /// <summary>
        /// Each instance starts with its own empty LayerAssignment. readLayerAssignmentFile
        /// replaces its table from disk.
        /// </summary>
        private LayerAssignment tblLayers;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ConfigSettings(ref DataTable dt, int rowIndex)
        {
            // No row is read here. Values are fetched from the table on each get call.
            configsTable = dt;
            this.rowIndex = rowIndex;
            tblLayers = new LayerAssignment();
        }

        public LayerAssignment getLayerAssignment() {
            return tblLayers;
        }


        /// <summary>
        /// legt alle Spalten in DataTable an, aber ohne Einträge
        /// </summary>
        /// <param name="dt"></param>
        public static void setColumns(DataTable dt)
        {
            // Column types follow the enum: string, bool or int. No column is typed double.
            addColumn(dt, keys.Name, typeof(string));
            addColumn(dt, keys.LayerStandard, typeof(string));
            addColumn(dt, keys.bDoAnnotations, typeof(bool));
            addColumn(dt, keys.bDoTemplateDWG, typeof(bool));
            addColumn(dt, keys.pathTemplateDrawing, typeof(string));
            addColumn(dt, keys.bDoWallPP, typeof(bool));
            addColumn(dt, keys.ExpSettingName, typeof(string));
            addColumn(dt, keys.ExportSpaces, typeof(bool));
            addColumn(dt, keys.LayerSpace, typeof(string));
            addColumn(dt, keys.LayerSubtraction, typeof(string));
            addColumn(dt, keys.ColLayerSpace, typeof(int));
            addColumn(dt, keys.ColLayerSub, typeof(int));
            addColumn(dt, keys.bDoAutoAll, typeof(bool));
            addColumn(dt, keys.bDoCategorySubstition, typeof(bool));
            addColumn(dt, keys.bDoDoorWinProceccing, typeof(bool));
            addColumn(dt, keys.bDoParts, typeof(bool));
            addColumn(dt, keys.iUnitSetting, typeof(int));
            addColumn(dt, keys.bDoWallLayers, typeof(bool));
            addColumn(dt, keys.bDoCreateXrefs, typeof(bool));
            addColumn(dt, keys.LayoutName, typeof(string));
            addColumn(dt, keys.bFlagReseve, typeof(bool));
            addColumn(dt, keys.DefaultSettingsForAnnotations, typeof(int));
        }
        private static void addColumn(DataTable dt, keys key, Type type)
        {
            // The column is named by the enum name, for example keys.ColLayerSpace gives
            // "ColLayerSpace".
            dt.Columns.Add(Enum.GetName(typeof(keys), key), type);
        }
        public DataRow getRow() {
            // Throws if rowIndex is outside the table.
            return configsTable.Rows[rowIndex];
        }
        /// <param name="key"></param>
        /// <returns>false falls key nicht vorhanden</returns>
        public bool getBool(keys key) {
            // Unboxing requires the cell to hold a bool. A DBNull cell or a missing column shows
            // the message and yields false.
            bool val=false;
            try {
                val = (bool)configsTable.Rows[rowIndex][Enum.GetName(typeof(keys), key)];
            }
            catch (Exception ex) {
                Utils.MsgFormat2String("ERR_CONFIG_MISSING_KEY", Enum.GetName(typeof(keys), key), ex.Message);
            }
           return val;
        }

        /// <param name="key"></param>
        /// <returns>Leerstring falls key nicht vorhanden</returns>
        public string getString(keys key)
        {
            string val = "";
            try
            {
                // ToString turns a DBNull cell into an empty string without any message. Only a
                // missing column or row reports an error.
                val = configsTable.Rows[rowIndex][Enum.GetName(typeof(keys), key)].ToString();
            }
            catch (Exception ex)
            {
                Utils.MsgFormat2String("ERR_CONFIG_MISSING_KEY", Enum.GetName(typeof(keys), key), ex.Message);
            }
            return val;
        }
        /// <param name="key"></param>
        /// <returns>-1 falls key nicht vorhanden</returns>
        public int getInt(keys key) {
            int val = -1;
            try {
                // The cell must hold a boxed int. DBNull or a missing column gives -1 with a
                // message.
                val = (int)configsTable.Rows[rowIndex][Enum.GetName(typeof(keys), key)];
            }
            catch (Exception ex) {
                Utils.MsgFormat2String("ERR_CONFIG_MISSING_KEY", Enum.GetName(typeof(keys), key), ex.Message);
            }
            return val;
        }
        /// <param name="key"></param>
        /// <returns>-1 falls key nicht vorhanden</returns>
        public double getDouble(keys key)
        {
            // Unboxing succeeds only for a cell holding a double. For example, an int cell throws
            // and the method returns -1.
            double val = -1;
            try
            {
                val = (double)configsTable.Rows[rowIndex][Enum.GetName(typeof(keys), key)];
            }
            catch (Exception ex)
            {
                Utils.MsgFormat2String("ERR_CONFIG_MISSING_KEY", Enum.GetName(typeof(keys), key), ex.Message);
            }
            return val;
        }
        /// <summary>
        ///legt wert eines Eintrags fest, Meldung falls key nicht vorhanden
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void set(keys key, object value) {
            try {
                // The column's type converts or rejects the value. A rejection or a missing column
                // is reported and leaves the cell unchanged.
                configsTable.Rows[rowIndex][Enum.GetName(typeof(keys), key)] = value;
            }
            catch (Exception ex) {
                Utils.MsgFormat2String("ERR_CONFIG_MISSING_KEY", Enum.GetName(typeof(keys), key), ex.Message);
            }
        }
        public string getName()
        {
            // The name is also the folder name used for the layer assignment file, and the key in
            // ConfigManager's index.
            return getString(keys.Name);
        }
        public string getLayerStandardName()
        {
            return getString(keys.LayerStandard);
        }
        public string getPathTemplateDrawing()
        {
            return getString(keys.pathTemplateDrawing);
        }
        public string getExpSettingName()
        {
            return getString(keys.ExpSettingName);
        }
        public string getLayerSpace()
        {
            return getString(keys.LayerSpace);
        }
        public string getLayerSubtraction()
        {
            return getString(keys.LayerSubtraction);
        }
        public bool getbDoAnnotations()
        {
            return getBool(keys.bDoAnnotations);
        }
        public bool getbDoTemplateDWG()
        {
            return getBool(keys.bDoTemplateDWG);
        }
        public bool getbDoWallPP()
        {
            return getBool(keys.bDoWallPP);
        }
        public bool getExportSpaces()
        {
            return getBool(keys.ExportSpaces);
        }

        public int getColLayerSpace()
        {
            return getInt(keys.ColLayerSpace);
        }
        public int getColLayerSub()
        {
            return getInt(keys.ColLayerSub);
        }
        public bool getbDoAutoAll()
        {
            return getBool(keys.bDoAutoAll);
        }
        public bool getbDoCategorySubstition()
        {
            return getBool(keys.bDoCategorySubstition);
        }
        public bool getbDoDoorWinProceccing()
        {
            return getBool(keys.bDoDoorWinProceccing);
        }
        public bool getbDoParts()
        {
            return getBool(keys.bDoParts);
        }
        public int getiUnitSetting()
        {
            return getInt(keys.iUnitSetting);
        }
        public bool getbDoWallLayers()
        {
            return getBool(keys.bDoWallLayers);
        }
        public bool getbDoCreateXrefs() {
            return getBool(keys.bDoCreateXrefs);
        }


        public string getLayoutName()
        {
            return getString(keys.LayoutName);
        }
        public bool getbFlagReseve()
        {
            return getBool(keys.bFlagReseve);
        }
        public int getDefaultSettingsForAnnotations()
        {
            return getInt(keys.DefaultSettingsForAnnotations);
        }



        public void setName(string s)
        {
            set(keys.Name, s);
        }
        public void setLayerStandardName(string s)
        {
            set(keys.LayerStandard, s);
        }
        public void setPathTemplateDrawing(string s)
        {
            set(keys.pathTemplateDrawing, s);
        }
        public void setExpSettingName(string s)
        {
            set(keys.ExpSettingName, s);
        }

        public void setLayerSpace(string s)
        {
            set(keys.LayerSpace, s);
        }
        public void setLayerSubtraction(string s)
        {
            set(keys.LayerSubtraction, s);
        }
           public void setbDoAnnotations(bool v)
        {
            set(keys.bDoAnnotations, v);
        }
        public void setbDoTemplateDWG(bool v)
        {
            set(keys.bDoTemplateDWG, v);
        }
        public void setbDoWallPP(bool v)
        {
            set(keys.bDoWallPP, v);
        }
        public void setExportSpaces(bool v)
        {
            set(keys.ExportSpaces, v);
        }

        public void setColLayerSpace(int v)
        {
            set(keys.ColLayerSpace, v);
        }
        public void setColLayerSub(int v)
        {
            set(keys.ColLayerSub, v);
        }
        public void setbDoAutoAll(bool v)
        {
            set(keys.bDoAutoAll, v);
        }
        public void setbDoCategorySubstition(bool v)
        {
            set(keys.bDoCategorySubstition, v);
        }
        public void setbDoDoorWinProceccing(bool v)
        {
            set(keys.bDoDoorWinProceccing, v);
        }
        public void setbDoParts(bool v)
        {
            set(keys.bDoParts, v);
        }
        public void setiUnitSetting(int i)
        {
            set(keys.iUnitSetting, i);
        }
        public void setbDoWallLayers(bool v)
        {
            set(keys.bDoWallLayers, v);
        }
        public void setbDoCreateXrefs(bool v) {
            set(keys.bDoCreateXrefs, v);
        }

        public void setLayoutName(string v)
        {
            set(keys.LayoutName, v);
        }
        public void setbFlagReseve(bool v)
        {
            set(keys.bFlagReseve, v);
        }
        public void setDefaultSettingsForAnnotations(int v)
        {
            set(keys.DefaultSettingsForAnnotations, v);
        }



        public void readLayerAssignmentFile() {
            // The path is built from the current Name cell, so after setName the file is looked up
            // in the folder of the new name.
            string path = ReviToDWG_App.configManager.getConfigDir() + getName() + @"\"+LAYERASSIGNMENTFILE;
            // The loaded table replaces the LayerAssignment's table. The Boolean result of the
            // read is discarded.
            Utils.CreateTableFromCSV(path, out tblLayers.dt);
        }
        /// <returns>false falls nicht geschrieben werden konnte</returns>
        public bool writeLayerAssignmentFile()
        {
            string path = ReviToDWG_App.configManager.getConfigDir() + getName() + @"\" + LAYERASSIGNMENTFILE;
            // Writes the in-memory layer assignment table, including rows added by
            // createNewConfig, into the configuration's folder.
            return Utils.CreateCSV_FromTable(tblLayers.dt, path);
        }
    }
}
