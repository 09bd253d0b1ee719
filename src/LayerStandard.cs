/*
 * Defines a layer standard: an ordered list of naming components stored as rows in a CSV file,
 * plus a per-standard directory of side files. setName must run first because it sets both the CSV
 * path and the directory path. read then builds the row table and three name-keyed lookups (row
 * index, values table, mapping table), and save writes them back. LayerStandardComponent wraps a
 * row index and reads its cells live from the shared table, falling back to defaults on any
 * failure. Layer names are built by joining each component's padded segment in row order;
 * LayerAssignment is a separate fixed-column table of per-category layers and colours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

namespace RevitToDWG
{
    /// <summary>
    /// Enumerating yields one component wrapper per row of the table, in row order, so the order of
    /// rows is the order of segments in a layer name.
    /// </summary>
    public class LayerStandard : IEnumerable<LayerStandardComponent>
    {
        /// <summary>
        /// Names and order match the columns made by createColumns; read relies on Omittable
        /// sitting at position 5 when it upgrades a file that lacks it.
        /// </summary>
        public enum cols { Component, Length, FixedSize, Delimiter, Optional, Omittable, Automatic, Context, Values, Structural }
        /// <summary>
        /// Names are parsed back from the Context cell with Enum.Parse, used as the suffix of
        /// mapping file names and used to build resource keys in getContextList.
        /// </summary>
        public enum context { UserDefinedPerCategory, UserDefinedPerCategoryAndRepresentation, UserDefinedPerExport, Status, Projection, Scale, Material, Constant }
        /// <summary>
        /// Constant, FixedList and ContextList components get a values table file in the standard's
        /// directory; Any gets none.
        /// </summary>
        public enum values { Constant, Any, FixedList, ContextList }
        public enum mappintablecolumns { Layerstandard, Revit }
        public enum structuraltablecolumns { OnOff, Layerstandard }

        /// <summary>
        /// Joined directly to getDirectory(), which setName ends with a backslash.
        /// </summary>
        private const string STRUCTURAL_DATA_FILENAME = "__StructuralComponent.csv";

        private string name;
        private DataTable dt;
        private string fileName;
        private string dir;

        /// <summary>
        /// Maps component name to its row position in dt; filled by read and rebuilt by save, and
        /// Add throws if two rows share a name.
        /// </summary>
        private Dictionary<string, int> componentRows;
        private Dictionary<string, DataTable> componentValuesTable;
        /// <summary>
        /// Holds entries only for components whose Automatic cell is true.
        /// </summary>
        private Dictionary<string, DataTable> componentMappingTable;
        /// <summary>
        /// Set only after read has finished every row.
        /// </summary>
        private bool loaded = false;

        /// <summary>
        /// dt stays unset until read or setDataTable supplies it, so the members that use the table
        /// need one of those first.
        /// </summary>
        public LayerStandard()
        {
            this.name = "";
            this.fileName = null;
            this.dir = null;

            this.componentRows = new Dictionary<string, int>();
            this.componentValuesTable = new Dictionary<string, DataTable>();
            this.componentMappingTable = new Dictionary<string, DataTable>();
        }

        /// <summary>
        /// Always returns true. When the file is absent or cannot be parsed, the out table is a
        /// default with two rows, OnOff true and OnOff false, each with an empty Layerstandard.
        /// </summary>
        public bool getStructuralComponentData(out DataTable structDataTable)
        {
            string structPath = this.getDirectory() + STRUCTURAL_DATA_FILENAME;
            if (!Utils.fileExists(structPath) || !Utils.CreateTableFromCSV(structPath, out structDataTable))
            {
                structDataTable = new DataTable();
                structDataTable.Columns.Add(structuraltablecolumns.OnOff.ToString(), typeof(bool));
                structDataTable.Columns.Add(structuraltablecolumns.Layerstandard.ToString(), typeof(string));

                DataRow row = structDataTable.NewRow();
                row[structuraltablecolumns.OnOff.ToString()] = true;
                row[structuraltablecolumns.Layerstandard.ToString()] = "";
                structDataTable.Rows.Add(row);

                row = structDataTable.NewRow();
                row[structuraltablecolumns.OnOff.ToString()] = false;
                row[structuraltablecolumns.Layerstandard.ToString()] = "";
                structDataTable.Rows.Add(row);
            }
           
            return true;
        }

        /// <summary>
        /// Writes to the same path that getStructuralComponentData reads from.
        /// </summary>
        public void saveStructuralData( ref DataTable dataTable)
        {
            string structPath = this.getDirectory() + STRUCTURAL_DATA_FILENAME;
            Utils.CreateCSV_FromTable(dataTable, structPath);
        }


        /// <summary>
        /// Enum.GetValues orders by underlying value, which here is declaration order, so list
        /// position n is the label for the context whose value is n; e.g. Scale uses resource key
        /// L_CONTEXT_OPT_Scale.
        /// </summary>
        public static List<string> getContextList()
        {
            List<string> contextList = new List<string>();
            IEnumerable<context> all = Enum.GetValues(typeof( context )).Cast<context>();
            foreach( context cont in all)
            {
                string contResource = "L_CONTEXT_OPT_" + Enum.GetName( typeof( context ), cont );
                contextList.Add( ReviToDWG_App.rm.GetString( contResource, ReviToDWG_App.curCulture ) );
            }
            return contextList;
        }

        /// <summary>
        /// Same scheme as getContextList with the prefix L_STD_VALUE_, e.g. L_STD_VALUE_FixedList.
        /// </summary>
        public static List<string> getValuesList()
        {
            List<string> valuesList = new List<string>();
            IEnumerable<values> all = Enum.GetValues(typeof(values)).Cast<values>();
            foreach (values val in all)
            {
                string valResource = "L_STD_VALUE_" + Enum.GetName(typeof(values), val);
                valuesList.Add(ReviToDWG_App.rm.GetString(valResource, ReviToDWG_App.curCulture));
            }
            return valuesList;
        }

        public string getName()
        {
            return this.name;
        }

        /// <summary>
        /// For name "A" the directory is &lt;base&gt;\LayerStandards\A\ and the CSV is
        /// &lt;base&gt;\LayerStandards\A.csv. If creating the directory fails, a message is shown
        /// and name and fileName keep their old values, but dir already points at the new path.
        /// </summary>
        public void setName( string name, bool doCreateDirectory)
        {
            this.dir = ReviToDWG_App.getBaseDir() + "\\LayerStandards\\" + name + "\\";
            if (doCreateDirectory)
            {
                if (!Directory.Exists(this.dir))
                {
                    try
                    {
                        Directory.CreateDirectory(this.dir);
                    }
                    catch
                    {
                        Utils.MsgFormatString("DIR_CREATE_PROBLEM", this.dir);
                        return;
                    }
                }
            }

            this.name = name;
            this.fileName = ReviToDWG_App.getBaseDir() + "\\LayerStandards\\" + name + ".csv";
        }

        /// <summary>
        /// Either the CSV is missing or unreadable and an empty table with all ten columns is used,
        /// or it has Omittable and is taken as is, or it is upgraded from nine columns by inserting
        /// Omittable. After that, the lookups are rebuilt row by row.
        /// </summary>
        public void read()
        {
            DataTable dataTable = null;
            if (!File.Exists(this.fileName) || !Utils.CreateTableFromCSV(this.fileName, out dataTable))
            {
                this.dt = new DataTable();
                createColumns( ref this.dt );
            }
            // Create omittable column, if not available. Must be first before you read row values.
            else if (dataTable.Columns.Contains("Omittable"))
            {
                this.dt = dataTable;
            }
            else
            { 
            // Create table structure
              this.dt = new DataTable();

               // Copies Component, Length, FixedSize, Delimiter and Optional by position, so the
               // old file must list them first.
               for (int i = 0; i < 5; i++)
                   this.dt.Columns.Add(dataTable.Columns[i].ColumnName, dataTable.Columns[i].DataType);
               this.dt.Columns.Add("Omittable", typeof(bool));
               // The remaining four source columns (Automatic, Context, Values, Structural) land
               // one position to the right; e.g. source column 5 becomes column 6.
               for (int i = 5; i < 9; i++)
                   this.dt.Columns.Add(dataTable.Columns[i].ColumnName, dataTable.Columns[i].DataType);
            // Create row values
               for (int i = 0; i < dataTable.Rows.Count; i++)
               {
                   DataRow row = this.dt.NewRow();

                   for (int j = 0; j < 5; j++)
                       row[j] = dataTable.Rows[i].ItemArray[j];
                   // Old rows get Omittable false, the same default isOmittable gives.
                   row[5] = false;
                   for (int j = 5; j < 9; j++)
                       row[j + 1] = dataTable.Rows[i].ItemArray[j];

                   this.dt.Rows.Add(row);
               }
            }
            
            // A second read (a reload) starts from empty lookups as the first does.
            this.componentRows.Clear();
            this.componentValuesTable.Clear();
            this.componentMappingTable.Clear();
            // Positions counted here are row indices in dt, which getComponent(string) later uses
            // to build wrappers.
            int index = 0;
            foreach (DataRow row in this.dt.Rows)
            {
                string component = row[Enum.GetName(typeof(cols), cols.Component)].ToString();
                this.componentRows.Add(component, index);
                index++;

                string valuesSettingAsText = row[Enum.GetName(typeof(cols), cols.Values)].ToString();
                // An empty Values cell is Any, as in LayerStandardComponent.getValues; Enum.Parse
                // throws on an unknown one.
                values valuesSetting = valuesSettingAsText.Length > 0 ? (values)Enum.Parse(typeof(values), valuesSettingAsText) : values.Any;
                // Side file per component, e.g. component Status in standard A reads
                // <base>\LayerStandards\A\Status.csv.
                string componentValuesFile = this.dir + component + ".csv";
                DataTable rowDataTable;
                switch (valuesSetting)
                {
                    case values.Constant:
                    case values.FixedList:
                    case values.ContextList:
                        // A missing or unreadable file gives an empty table with no columns, so
                        // every listed component still has an entry.
                        if (Utils.fileExists(componentValuesFile) && Utils.CreateTableFromCSV(componentValuesFile, out rowDataTable))
                        {
                            this.componentValuesTable.Add(component, rowDataTable);
                        }
                        else
                        {
                            this.componentValuesTable.Add(component, this.createNewValuesTable());
                        }
                        break;
                    default:
                        // nothing to do
                        break;
                }
                String autoHead = Enum.GetName( typeof(cols), cols.Automatic);
                // Tables without an Automatic column count as not automatic. bool.Parse accepts
                // only true or false, ignoring case, and throws on anything else, including an
                // empty cell.
                bool automatic = bool.Parse(this.dt.Columns.Contains(autoHead) ? row[autoHead].ToString() : "False");
                if (automatic)
                {
                    string cont = row[Enum.GetName(typeof(cols), cols.Context)].ToString();
                    // The context cell text becomes part of the file name, e.g. Status_Scale.csv;
                    // save builds the same name from the parsed context.
                    string mappingTableFile = this.dir + component + "_" + cont + ".csv";
                    DataTable mappingTable;
                    if (!Utils.fileExists(mappingTableFile) || !Utils.CreateTableFromCSV(mappingTableFile, out mappingTable))
                    {
                        mappingTable = createNewMappingTable();
                    }
                    this.componentMappingTable.Add(component, mappingTable);
                }
            }
            this.loaded = true;
        }

        /// <summary>
        /// The table has no columns. Callers such as getDefaultLayerName check row and column
        /// counts before reading.
        /// </summary>
        private DataTable createNewValuesTable()
        {
            DataTable dataTable = new DataTable();
            return dataTable;
        }

        /// <summary>
        /// Two string columns, Layerstandard and Revit, for a new mapping table.
        /// </summary>
        private DataTable createNewMappingTable()
        {
            DataTable dt = new DataTable
            {
                Columns =
                {
                    { Enum.GetName(typeof (mappintablecolumns), mappintablecolumns.Layerstandard), typeof(string) },
                    { Enum.GetName(typeof(mappintablecolumns), mappintablecolumns.Revit), typeof(string) }
                }
            };
            return dt;
        }

        /// <summary>
        /// The side files are written only after the main CSV is written successfully. The row
        /// lookup is rebuilt from the current dt first, so edits made through the table or
        /// setDataTable are picked up. Any later write that fails turns the result false through
        /// &amp;=, while the remaining files are still written.
        /// </summary>
        public bool save()
        {
            bool success = Utils.CreateCSV_FromTable(this.dt, this.getFileName());
            if (success)
            {
                int index = 0;
                this.componentRows.Clear();
                foreach (LayerStandardComponent component in this)
                {
                    string componentName = component.getComponentName();
                    this.componentRows.Add(componentName, index);
                    index++;

                    values valuesSetting = component.getValues();
                    // getComponentValuesTable returns a new empty table when none is stored, so an
                    // empty file can be written for a list component with no values yet.
                    DataTable rowDataTable = this.getComponentValuesTable(componentName);
                    if (rowDataTable != null)
                    {
                        switch (valuesSetting)
                        {
                            case values.Constant:
                            case values.FixedList:
                            case values.ContextList:
                                success &= Utils.CreateCSV_FromTable(rowDataTable, this.dir + componentName + ".csv");
                                break;
                            default:
                                // nothing to do
                                break;
                        }
                    }

                    // Tables without an Automatic column are treated as having no automatic
                    // components, as read does.
                    bool automatic = this.hasColumn(cols.Automatic) ? component.isAutomatic() : false;
                    if (automatic)
                    {
                        context cont = component.getContext();
                        string mappingTableFile = this.dir + componentName + "_" + cont.ToString() + ".csv";
                        // An automatic component with no stored mapping is written from a new
                        // two-column table.
                        DataTable mappingTable = this.getMappingTable(componentName);
                        if (mappingTable != null)
                        {
                            success &= Utils.CreateCSV_FromTable(mappingTable, mappingTableFile);
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Directory.Delete without recursion needs an empty directory, hence the file loop comes
        /// first. Any exception stops the remaining steps and is swallowed, so partial deletion is
        /// possible.
        /// </summary>
        public void delete()
        {
            try
            {
                File.Delete(this.getFileName());
                string[] files = Directory.GetFiles(this.getDirectory());
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                Directory.Delete(this.getDirectory());
            }
            catch (Exception)
            {
            }
        }

        public bool hasColumn(string columnName)
        {
            return this.dt.Columns.Contains(columnName);
        }

        /// <summary>
        /// Looks up the column by the enum member's name.
        /// </summary>
        public bool hasColumn(LayerStandard.cols column)
        {
            return this.hasColumn(column.ToString());
        }

        /// <summary>
        /// Joins the default segment of every non-optional component in row order; optional
        /// components add nothing.
        /// </summary>
        public string getDefaultLayerName()
        {
            string layerName = "";
            foreach (LayerStandardComponent layerStdComponent in this)
            {
                if (layerStdComponent.isOptional())
                    continue;

                layerName += layerStdComponent.getDefaultLayerName();
            }
            return layerName;
        }

        /// <summary>
        /// As getDefaultLayerName but with each component's '?' pattern, e.g. "???" for a
        /// fixed-size component of length 3.
        /// </summary>
        public string getWidcardLayerName()
        {
            string layerName = "";
            foreach (LayerStandardComponent layerStdComponent in this)
            {
                if (layerStdComponent.isOptional())
                    continue;

                layerName += layerStdComponent.getWildcardLayerName();
            }
            return layerName;
        }

        /// <summary>
        /// As getDefaultLayerName but with each segment filled with its own delimiter.
        /// </summary>
        public string getEmptyLayerName()
        {
            string layerName = "";
            foreach (LayerStandardComponent layerStdComponent in this)
            {
                if (layerStdComponent.isOptional())
                    continue;

                layerName += layerStdComponent.getEmptyLayerName();
            }
            return layerName;
        }

        /// <summary>
        /// componentRows reflects the rows as of the last read or save, so the range check stops a
        /// stale index from wrapping a row that no longer exists. An unknown name returns null.
        /// </summary>
        public LayerStandardComponent getComponent( string componentName)
        {
            if (this.componentRows.ContainsKey( componentName))
            {
                int rowIndex = this.componentRows[ componentName];
                if (rowIndex >= 0 && rowIndex < this.dt.Rows.Count)
                {
                    return new LayerStandardComponent(this, rowIndex);
                }
            }
            return null;
        }

        public LayerStandardComponent getComponent(int rowIndex)
        {
            if (rowIndex >= 0 && rowIndex < this.dt.Rows.Count)
            {
                return new LayerStandardComponent(this, rowIndex);
            }
            return null;
        }

       /// <summary>
       /// Never returns null. A table created here for a missing entry is not stored, so edits to
       /// it are kept only after setComponentValuesTable.
       /// </summary>
       public DataTable getComponentValuesTable(string component)
        {
            DataTable result;
            this.componentValuesTable.TryGetValue(component, out result);
            if (result == null)
            {
                result = this.createNewValuesTable();
            }
            return result;
        }

        /// <summary>
        /// Remove before Add replaces an existing entry instead of throwing on a duplicate key.
        /// </summary>
        public void setComponentValuesTable(string component, DataTable rowDataTable)
        {
            this.componentValuesTable.Remove(component);
            this.componentValuesTable.Add(component, rowDataTable);
        }

        public string getFileName()
        {
            return this.fileName;
        }

        public string getDirectory()
        {
            return this.dir;
        }

        public DataTable getDataTable()
        {
            return dt;
        }

        /// <summary>
        /// Column order must match the cols enum, since read copies old files by position.
        /// </summary>
        public static void createColumns(ref DataTable dataTable)
        {
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Component), typeof(string));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Length), typeof(int));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.FixedSize), typeof(bool));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Delimiter), typeof(string));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Optional), typeof(bool));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Omittable), typeof(bool));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Automatic), typeof(bool));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Context), typeof(string));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Values), typeof(string));
            dataTable.Columns.Add( Enum.GetName(typeof(cols), cols.Structural), typeof(bool));
        }

        /// <summary>
        /// The row lookup is not rebuilt here; save rebuilds it after writing.
        /// </summary>
        public void setDataTable(DataTable dataTable)
        {
            this.dt = dataTable;
        }

        /// <summary>
        /// Same rules as getComponentValuesTable: never null, and a new table made here is not
        /// stored.
        /// </summary>
        public DataTable getMappingTable(string component)
        {
            DataTable result;
            this.componentMappingTable.TryGetValue(component, out result);
            if( result == null)
            {
                result = this.createNewMappingTable();
            }
            return result;
        }

        public void setMappingTable(string component, DataTable dataTable)
        {
            this.componentMappingTable.Remove( component);
            this.componentMappingTable.Add(component, dataTable);
        }

        public IEnumerator<LayerStandardComponent> GetEnumerator()
        {
            return new LayerStandardComponentEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new LayerStandardComponentEnumerator(this);
        }

        public bool isLoaded()
        {
            return this.loaded;
        }
    }

    /// <summary>
    /// position starts at -1 so the first MoveNext moves onto row 0. The row count is read on every
    /// move, so rows added or removed during enumeration change how far it runs.
    /// </summary>
    class LayerStandardComponentEnumerator : IEnumerator<LayerStandardComponent>
    {
        int position = -1;
        LayerStandard layerStandard;

        public LayerStandardComponentEnumerator(LayerStandard layerStandard)
        {
           this.layerStandard = layerStandard;
        }

        /// <summary>
        /// Each access builds a new wrapper for the current position; the wrapper reads its cells
        /// only when asked.
        /// </summary>
        public LayerStandardComponent Current
        {
            get
            {
                try
                {
                    return new LayerStandardComponent(layerStandard, position);
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
        
        public bool MoveNext()
        {
            position++;
            return (position < layerStandard.getDataTable().Rows.Count);
        }

        public void Reset()
        {
            position = -1;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Holds one row per category or special case with primary and secondary layer names and
    /// colours. SpecialType is stored as an int.
    /// </summary>
    public class LayerAssignment
    {
		public enum cols { CatID, SpecialType, CategoryType, Layer, LayerSec, Color, ColorSec }
		/// <summary>
		/// Values of the SpecialType column; notSpecial is a plain category row.
		/// </summary>
		public enum rowsSpecial { notSpecial, FramingTags, beamSpacingAndJoistSize, beamSpacing, joistSize }
        		
		/// <summary>
		/// The same object is returned by getDataTable, so changes through either are shared.
		/// </summary>
		public DataTable dt;
		public LayerAssignment()
		{
            dt = new DataTable();
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.CatID), typeof(int));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.SpecialType), typeof(int));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.CategoryType), typeof(int));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.Layer), typeof(string));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.LayerSec), typeof(string));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.Color), typeof(int));
            dt.Columns.Add( Enum.GetName(typeof(cols), cols.ColorSec), typeof(int));
        }

        public DataTable getDataTable()
        {
            return this.dt;
        }
	}

    /// <summary>
    /// Holds no cell data, only a parent and a row index, so every getter reads the current cell. A
    /// DataRow indexer gives DBNull.Value rather than null for empty cells, which passes the null
    /// checks and turns into "" through ToString. Parse failures and bad indices fall into each
    /// getter's catch and return its default.
    /// </summary>
    public class LayerStandardComponent
    {
        private LayerStandard layerStandard;
        private int rowIndex;

        public LayerStandardComponent(LayerStandard layerStandard, int rowIndex)
        {
            this.layerStandard = layerStandard;
            this.rowIndex = rowIndex;
        }

        /// <summary>
        /// A fixed-size component of length 3 gives "???"; a non-fixed one gives just its
        /// delimiter.
        /// </summary>
        public string getWildcardLayerName()
        {
            return this.fillToLength("", "?");
        }

        /// <summary>
        /// Fixed size, length 3, delimiter "-" gives "---". An empty delimiter gives "".
        /// </summary>
        public string getEmptyLayerName()
        {
            return this.fillToLength("", getDelimiter());
        }

        /// <summary>
        /// A trailing delimiter is cut by one character unless this is the last row, and the text
        /// is then refilled. For delimiter "-", fixed length 4: "AB-" on a middle row becomes "AB"
        /// and then "AB--".
        /// </summary>
        public string getCorrectLayerName(string tempLayerName)
        {
            string delimiter = getDelimiter();
            // An empty delimiter ends every string and is never added back, so there is nothing
            // to strip; the length check below can then never succeed.
            if ( delimiter.Length > 0 && tempLayerName.EndsWith( delimiter) )
            {
                if ( tempLayerName.Length == 0)
                {
                    return "";
                }

                // Count() walks the enumerator, so it equals the table's row count.
                if ( rowIndex != this.layerStandard.Count() - 1 )
                {
                    tempLayerName = tempLayerName.Substring(0, tempLayerName.Length - 1);
                }
            }

            return this.fillToLength(tempLayerName, delimiter);
        }

        /// <summary>
        /// An empty fill returns the text unchanged, without truncation. Otherwise the text is cut
        /// to getLength(). Fixed size appends whole copies of fillWith until the length is reached,
        /// so a fill of more than one character can run past it. Non-fixed size appends the
        /// delimiter once, whatever fillWith is. Length 0 with fixed size yields "".
        /// </summary>
        private string fillToLength(string txtToFill, string fillWith)
        {
            if (fillWith.Length == 0)
                return txtToFill;

            int length = getLength();
            if (txtToFill.Length > length)
            {
                txtToFill = txtToFill.Substring(0, length);
            }
            if (isFixedSize())
            {
                while (txtToFill.Length < length)
                {
                    txtToFill += fillWith;
                }
            }
            else
            {
                txtToFill += getDelimiter();
            }
            return txtToFill;
        }

        /// <summary>
        /// A non-fixed Material component contributes "". FixedList takes the Value cell of the
        /// first list row, and Constant takes the first cell of the first row. Either is then
        /// padded; e.g. Constant "AR", fixed length 4, delimiter "-" gives "AR--". With no value
        /// found, "" is padded, which matches getEmptyLayerName. ContextList and Any always give
        /// the empty layer name.
        /// </summary>
        public string getDefaultLayerName()
        {
            LayerStandard.values valuesSetting = getValues();
            string componentName;
            DataTable rowDataTable;
            string componentValue = "";
            if (this.getContext() == LayerStandard.context.Material && !this.isFixedSize())
                return "";
            
            switch (valuesSetting)
            {
                case LayerStandard.values.FixedList:
                    componentName = this.getComponentName();
                    rowDataTable = layerStandard.getComponentValuesTable( componentName );
                    if (rowDataTable != null && rowDataTable.Rows.Count > 0 && rowDataTable.Columns.Contains(LayerStdListValuesDlg.cols.Value.ToString()))
                    {
                        DataRow dataRow = rowDataTable.Rows[0];
                        if (dataRow != null && dataRow[LayerStdListValuesDlg.cols.Value.ToString()] != null)
                        {
                            componentValue = dataRow[LayerStdListValuesDlg.cols.Value.ToString()].ToString();
                        }
                    }
                    break;
                case LayerStandard.values.Constant:
                    componentName = this.getComponentName();
                    rowDataTable = layerStandard.getComponentValuesTable( componentName );
                    if (rowDataTable != null && rowDataTable.Rows.Count > 0 && rowDataTable.Columns.Count > 0)
                    {
                        DataRow dataRow = rowDataTable.Rows[0];
                        if (dataRow != null && dataRow[0] != null)
                        {
                            componentValue = dataRow[0].ToString();
                        }
                    }
                    break;
                case LayerStandard.values.ContextList:
                case LayerStandard.values.Any:
                default:
                    return this.getEmptyLayerName();
            }
            return this.fillToLength(componentValue, getDelimiter() );
        }

        /// <summary>
        /// Returns "" if the row index or column is missing.
        /// </summary>
        public string getComponentName()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Component.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? dataRow[valueName].ToString() : "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// A non-numeric or empty cell makes int.Parse throw, giving 0.
        /// </summary>
        public int getLength()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Length.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? int.Parse(dataRow[valueName].ToString()) : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// An empty cell makes bool.Parse throw, giving false.
        /// </summary>
        public bool isOptional()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Optional.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? bool.Parse(dataRow[valueName].ToString()) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tables set through setDataTable without an Omittable column also give false.
        /// </summary>
        public bool isOmittable()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Omittable.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? bool.Parse(dataRow[valueName].ToString()) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Defaults to true, unlike the other flags, so an unreadable cell pads to full length.
        /// </summary>
        public bool isFixedSize()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.FixedSize.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? bool.Parse(dataRow[valueName].ToString()) : true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// "-" is returned only when the lookup throws; an empty cell gives "", which turns off
        /// padding in fillToLength.
        /// </summary>
        public string getDelimiter()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Delimiter.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? dataRow[valueName].ToString() : "-";
            }
            catch
            {
                return "-";
            }
        }

        /// <summary>
        /// An unparsable or empty cell gives false.
        /// </summary>
        public bool isAutomatic()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Automatic.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? bool.Parse( dataRow[valueName].ToString() ) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empty or unknown context text makes Enum.Parse throw, giving UserDefinedPerExport.
        /// </summary>
        public LayerStandard.context getContext()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Context.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? (LayerStandard.context)Enum.Parse(typeof(LayerStandard.context), dataRow[valueName].ToString()) : LayerStandard.context.UserDefinedPerExport;
            }
            catch
            {
                return LayerStandard.context.UserDefinedPerExport;
            }
        }

        /// <summary>
        /// Empty text is Any without parsing, matching read; unknown text throws inside and also
        /// gives Any.
        /// </summary>
        public LayerStandard.values getValues()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Values.ToString();
                return (dataRow != null && dataRow[valueName] != null && dataRow[valueName].ToString().Length > 0) ? (LayerStandard.values)Enum.Parse(typeof(LayerStandard.values), dataRow[valueName].ToString()) : LayerStandard.values.Any;
            }
            catch
            {
                return LayerStandard.values.Any;
            }
        }

        /// <summary>
        /// False for a missing column or an unparsable cell.
        /// </summary>
        public bool isStructural()
        {
            try
            {
                DataRow dataRow = layerStandard.getDataTable().Rows[rowIndex];
                string valueName = LayerStandard.cols.Structural.ToString();
                return (dataRow != null && dataRow[valueName] != null) ? bool.Parse(dataRow[valueName].ToString()) : false;
            }
            catch
            {
                return false;
            }
        }
    }
}
