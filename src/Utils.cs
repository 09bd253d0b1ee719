/*
 * Helpers for a Windows Forms add-in: localized message boxes, semicolon-separated settings files,
 * assignment grids, door and window settings, and layer names split into components of a
 * LayerStandard. Messages are looked up by key through rm in curCulture, both taken from
 * ReviToDWG_App when the class is first used. The file readers report problems through those
 * message helpers and return false instead of throwing. CreateTableFromCSV and CreateCSV_FromTable
 * share a "name:type" header and the semicolon escape token, and saveAssignments and
 * ReadDoorWinSettings are built on them. The layer helpers walk the components in order while
 * moving a read position through the name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.Resources;
using System.Globalization;
namespace RevitToDWG
{
    public static class Utils
    {
        /// <summary>
        /// Stands in for ';' inside a field or file name, because ';' separates the fields.
        /// escapeSemicolon puts it in and unescapeSemicolon turns it back into ';'.
        /// </summary>
        private const string SEMICOLON_ESCAPE = "___ESCAPED_SEMICOLON___";

        /// <summary>
        /// Both static fields are set once, when Utils is first touched. Every message helper below
        /// looks its key up in this culture.
        /// </summary>
        private static System.Resources.ResourceManager rm = RevitToDWG.ReviToDWG_App.rm;
        private static System.Globalization.CultureInfo curCulture = RevitToDWG.ReviToDWG_App.GetCulture();

        /// <summary>
        /// Deletes every file under path, then every subfolder, then path itself, and returns true
        /// only if all of these succeed. GetFiles runs outside any try, so a path that does not
        /// exist or cannot be listed throws instead of returning false.
        /// </summary>
        public static bool removeDirectory(string path)
        {
            // retVal is never set to true, so each early return below yields false.
            bool retVal = false, bSuccess = true;
            string[] filePaths = Directory.GetFiles(path, "*",
                                     SearchOption.AllDirectories);
            foreach (var filePath in filePaths)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch { bSuccess = false; }
                // The first file that cannot be deleted, for example one that is open or
                // read-only, ends the run. Files deleted before it stay deleted.
                if (!bSuccess) return retVal;
            }

            // The list is taken after the files are gone, so each folder holds only subfolders
            // when its turn comes.
            var directoryPath = Directory.GetDirectories(path, "*",
                                         SearchOption.AllDirectories);
            // Longest paths first, so each folder is deleted after its subfolders (Directory.Delete
            // without recursion fails on a non-empty folder, and GetDirectories lists parents first).
            foreach (var aDir in directoryPath.OrderByDescending(d => d.Length))
            {
                try
                {
                    Directory.Delete(aDir);
                }
                catch { bSuccess = false; }
                if (!bSuccess) return retVal;
            }
            try
            {
                // The root goes last, and its outcome becomes the method's result.
                Directory.Delete(path);
            }
            catch { bSuccess = false; }
            return bSuccess;
        }

        //
        // Checks path for existence of all support directories
        //
        public static bool checkRTD_Path(string newPath, bool bDoCheckForWritePermission, ref bool bHasWritePermission)
        {
            string appDataDir;
            // The last segment after '\' or '/' must be exactly "RevitToDWG", compared
            // case-sensitively. "C:\Data\RevitToDWG" passes. "C:\Data\RevitToDWG\" leaves an empty
            // root name and fails, and so does a path without any separator.
            int posLastBackslash = newPath.LastIndexOfAny(new char[] { '\\', '/' });
            if (posLastBackslash == -1)
            {
                MsgForm("ROOT_NAME_INVALID");
                return false;
            }
            string rootName = newPath.Substring(posLastBackslash + 1);
            if (rootName.CompareTo("RevitToDWG") != 0)
            {
                MsgForm("ROOT_NAME_INVALID");
                return false;
            }

            // These three subfolders must exist directly under newPath. Any other subfolders are
            // ignored.
            var directories = new List<string> { "Configurations", "LayerStandards", "Block_DWGS" };
            // Gets "name, " appended for each missing folder. The last two characters are cut
            // before display, so "LayerStandards, Block_DWGS, " is shown as "LayerStandards,
            // Block_DWGS".
            string missingDirs = "";

            // Lists only direct children. This call is outside any try, so a newPath that does not
            // exist throws here.
            string[] existingDirs = Directory.GetDirectories(newPath, "*");
            foreach (string dir in directories)
            {
                bool dirExists = false;
                for (int i = 0; i < existingDirs.Count(); i++)
                {
                    // Exact ordinal match on the full path. It depends on GetDirectories returning
                    // entries built as newPath + separator + name, with the same casing as the list.
                    dirExists = (existingDirs[i].CompareTo(newPath + Path.DirectorySeparatorChar + dir) == 0);
                    if (dirExists) { break; }
                }
                if (!dirExists) missingDirs += dir + ", ";
            }
            if (missingDirs.Length > 0)
            {
                // Every missing folder appears in a single message, filled into placeholder {0}.
                MsgFormatString("DIR_MISSING_IN_CONFIG", missingDirs.Substring(0, missingDirs.Length - 2));
                return false;
            }
            // check write access
            bool bHasAccess = true;
            try
            {
                // A file is made in the folder and removed on close, as an ACL that can be read
                // says nothing of writing. When the check is off, a path without write access
                // still passes and only bHasWritePermission is false.
                File.Create(Path.Combine(newPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose).Close();
                DirectorySecurity dirSec = Directory.GetAccessControl(newPath);
            }
            catch (UnauthorizedAccessException)
            {
                bHasAccess = false;
            }
            catch (IOException)
            {
                // e.g. a read-only medium: the file could not be made either.
                bHasAccess = false;
            }
            catch (PlatformNotSupportedException)
            {
                // No access control lists on this platform: nothing to read.
            }
            // Set before the write check can return, so the caller sees the result even when the
            // method fails later. The earlier returns, for a bad root name or a missing folder,
            // leave the ref value untouched.
            bHasWritePermission = bHasAccess;
            if (!bHasAccess)
            {
                // With the check off, a folder without write access is still accepted. Only the
                // ref flag reports it.
                if (bDoCheckForWritePermission)
                {
                    MsgFormatString("DIR_NO_WRITE_ACCESS", newPath);
                    return false;
                }
            }

            //this folder is not allowed
            appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The compare is exact, so the same folder written with a trailing separator or in
            // other casing does not match this path.
            appDataDir += "\\Autodesk\\Revit\\RevitToDWG";
            if (newPath.CompareTo(appDataDir) == 0)
            {
                MsgForm("APPDATA_NOT_ALLOWED");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the text for MsgKey. A key missing from the resources gives null, and then a box
        /// naming the key is shown. If the lookup throws, for example because no resources can be
        /// found, a different fallback text is shown.
        /// </summary>
        public static void MsgForm(string MsgKey)
        {
            try
            {
                string strMsg = rm.GetString(MsgKey, curCulture);

                if (strMsg != null) System.Windows.Forms.MessageBox.Show(strMsg);
                else System.Windows.Forms.MessageBox.Show("Key " + MsgKey + " not defined!");
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("String for Key: " + MsgKey + " not found for the current culture");
            }
        }

        /// <summary>
        /// Fills valString into placeholder {0} of the resource text. A missing key gives a null
        /// format string, and string.Format then throws, so it ends in the same fallback box as a
        /// malformed format text.
        /// </summary>
        public static void MsgFormatString(string MsgKey, string valString)
        {
            try
            {
                string strMsg = rm.GetString(MsgKey, curCulture);
                string formattedMsg = string.Format(strMsg, valString);
                System.Windows.Forms.MessageBox.Show(formattedMsg);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("String for Key: " + MsgKey + " not found for the current culture");
            }
        }

        /// <summary>
        /// Asks a Yes/No question built from the resource text with valString at {0}. The caption
        /// lookup is outside the try, so a failure there escapes. If the message lookup or
        /// formatting fails, the raw key is shown as the question. DefaultYes puts the focus on Yes
        /// (Button1) or on No (Button2). The button the user clicks is returned.
        /// </summary>
        public static DialogResult MsgYesNoForm1(string MsgKey, string valString, bool DefaultYes)
        {
            string fullStr = "";
            string caption = rm.GetString("YESNO_CAPTION", curCulture);

            DialogResult msgDialogResult;
            msgDialogResult = (DefaultYes ? DialogResult.Yes : DialogResult.No);
            try
            {
                string strMsg = rm.GetString(MsgKey, curCulture);
                fullStr = string.Format(strMsg, valString);
            }
            catch
            {
                fullStr = MsgKey;
            }

            msgDialogResult = MessageBox.Show(fullStr, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        (DefaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2));
            return msgDialogResult;
        }

        /// <summary>
        /// Same dialog as MsgYesNoForm1 without a value to format. If anything in the try throws,
        /// an OK box naming the key is shown and the DefaultYes answer is returned without asking
        /// the user.
        /// </summary>
        public static DialogResult MsgYesNoForm(string MsgKey, bool DefaultYes)
        {
            string strMsg;
            string caption = rm.GetString("YESNO_CAPTION", curCulture);
            DialogResult msgDialogResult;
            msgDialogResult = (DefaultYes ? DialogResult.Yes : DialogResult.No);
            try
            {
                strMsg = rm.GetString(MsgKey, curCulture);
                msgDialogResult = MessageBox.Show(strMsg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            (DefaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2));
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("String for Key: " + MsgKey + " not found for the current culture");
            }
            return msgDialogResult;
        }

        /// <summary>
        /// Like MsgFormatString, but with two values for placeholders {0} and {1}.
        /// </summary>
        public static void MsgFormat2String(string MsgKey, string valString1, string valString2)
        {
            try
            {
                string strMsg = rm.GetString(MsgKey, curCulture);
                string formattedMsg = string.Format(strMsg, valString1, valString2);
                System.Windows.Forms.MessageBox.Show(formattedMsg);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("String for Key: " + MsgKey + " not found for the current culture");
            }
        }


        /// <summary>
        /// Reads a typed table. The first line is the header "name:type;name:type", with types int,
        /// bool, string or double. Each later line holds that many ';'-separated fields. A data
        /// line with another field count, or with any field that fails to convert, is dropped
        /// without a message. Example: header "Type:string;bForDoor:bool;Value:string" and line
        /// "Unit;True;CM" give one row ("Unit", true, "CM"). Returns true once the header is
        /// parsed, even if no row survives. On false, dtTable may already hold some columns.
        /// </summary>
        public static bool CreateTableFromCSV(string filename, out DataTable dtTable)
        {
            StreamReader oStreamReader = null;
            dtTable = new DataTable();
            int numOfColumns, pos;
            string line, colName, colType;
            string[] data;
            var columnTypes = new List<string> { "int", "bool", "string", "double" };
            List<DataTypeEnum> columnTypeEnum;
            bool bSuccess = false;

            // The name is escaped the same way CreateCSV_FromTable and fileExists escape it, so a
            // ';' in the path becomes the token and all three refer to the same file.
            filename = escapeSemicolon(filename);

            if (!File.Exists(filename))
            {
                MsgFormatString("MSG_FILE_NOT_FOUND", filename);
                return false;
            }
            try
            {
                // Same encoding as the writer and the other readers in this class.
                oStreamReader = new StreamReader(filename, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                goto proc_end;
            }


            // An empty file reports a missing header. bSuccess stays false, and the reader is
            // still closed at proc_end.
            if (oStreamReader.EndOfStream)
            {
                MsgFormatString("MSG_FILE_HEADER_MISSING", filename);
            }
            else
            {
                line = oStreamReader.ReadLine();
                // The header is split and its parts are not unescaped. Each part is cut at its
                // first ':', so "Value:string" gives name "Value" and type "string". The type must
                // match the list exactly, so "String" or "a:b:int" (type "b:int") is rejected.
                data = line.Split(';');
                numOfColumns = data.Length;

                columnTypeEnum = new List<DataTypeEnum>();
                foreach (string x in data)
                {
                    pos = x.IndexOf(':');
                    if (pos == -1)
                    {
                        MsgFormat2String("MSG_FILE_COL_INVALID", filename, x);
                        goto proc_end;
                    }
                    colType = x.Substring(pos + 1);
                    colName = x.Substring(0, pos);
                    pos = columnTypes.IndexOf(colType);
                    if (pos == -1)
                    {
                        MsgFormat2String("MSG_FILE_COL_INVALID", filename, x);
                        goto proc_end;
                    }
                    // The index in columnTypes selects the column type. columnTypeEnum grows in
                    // step with dtTable.Columns, so entry i describes field i of every data line.
                    switch (pos)
                    {
                        case 0:
                            dtTable.Columns.Add(colName, typeof(int));
                            columnTypeEnum.Add(DataTypeEnum.dt_int);
                            break;
                        case 1:
                            dtTable.Columns.Add(colName, typeof(bool));
                            columnTypeEnum.Add(DataTypeEnum.dt_bool);
                            break;
                        case 2:
                            dtTable.Columns.Add(colName, typeof(string));
                            columnTypeEnum.Add(DataTypeEnum.dt_str);
                            break;
                        case 3:
                            dtTable.Columns.Add(colName, typeof(double));
                            columnTypeEnum.Add(DataTypeEnum.dt_dbl);
                            break;
                    }
                }
                // Read data
                while (!oStreamReader.EndOfStream)
                {
                    line = oStreamReader.ReadLine();
                    data = line.Split(';');
                    // Blank lines split into a single empty field, so they are skipped unless the
                    // table has exactly one column.
                    if (data.Length != numOfColumns) continue;
                    bool bConversionError = false;
                    DataRow row = dtTable.NewRow();
                    for (int i = 0; i < numOfColumns; i++)
                    {
                        // Unescaping happens after the split, so an escaped ';' stays inside its
                        // own field.
                        data[i] = unescapeSemicolon(data[i]);
                        switch (columnTypeEnum[i])
                        {
                            case DataTypeEnum.dt_bool:
                                try
                                {
                                    // Convert.ToBoolean accepts "True" or "False" in any casing.
                                    // "1" or "yes" throw and drop the row.
                                    row[i] = Convert.ToBoolean(data[i]);
                                }
                                catch
                                {
                                    bConversionError = true;
                                }
                                break;
                            case DataTypeEnum.dt_int:
                                try
                                {
                                    // "12" converts and "12.5" or "" throw, which drops the row.
                                    row[i] = Convert.ToInt32(data[i]);
                                }
                                catch
                                {
                                    bConversionError = true;
                                }
                                break;
                            case DataTypeEnum.dt_str:
                                try
                                {
                                    row[i] = data[i];
                                }
                                catch
                                {
                                    bConversionError = true;
                                }
                                break;
                            case DataTypeEnum.dt_dbl:
                                try
                                {
                                    // Parsed with the current culture's number format, the same
                                    // culture the writer's ToString uses.
                                    row[i] = Convert.ToDouble(data[i]);
                                }
                                catch
                                {
                                    bConversionError = true;
                                }
                                break;
                        }
                        // The first failing field ends the field loop. The partly filled row is
                        // then skipped at the check below and never added.
                        if (bConversionError) break;
                    }
                    if (bConversionError) continue;
                    dtTable.Rows.Add(row);
                }
                // Success means only that the header was valid. It says nothing about how many
                // rows were dropped.
                bSuccess = true;
            }
        // Also the target of each goto on error, so an opened reader is closed on every path that
        // reaches it.
        proc_end:
            if (oStreamReader != null) oStreamReader.Close();
            return bSuccess;
        }

        /// <summary>
        /// Writes dtTable in the header format CreateTableFromCSV reads, and overwrites any
        /// existing file. A null table or filename returns false without a message. For int, bool,
        /// string and double columns each header entry is "name:type;". The trailing ';' is cut at
        /// the end.
        /// </summary>
        public static bool CreateCSV_FromTable(DataTable dtTable, string filename)
        {
            StreamWriter oStreamWriter = null;
            int numOfColumns;
            string line;
            bool bSuccess = false;
            if (dtTable == null || filename == null) return bSuccess;
            filename = escapeSemicolon(filename);
            try
            {
                oStreamWriter = new StreamWriter(filename, false, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                goto proc_end;
            }

            /// write header
            numOfColumns = dtTable.Columns.Count;

            // With columns Type (string) and bForDoor (bool), the header becomes
            // "Type:string;bForDoor:bool". A table with no columns writes no header line.
            line = "";
            foreach (DataColumn x in dtTable.Columns)
            {
                line += x.ColumnName + ":";
                switch (x.DataType.ToString())
                {
                    case "System.Boolean":
                        line += "bool" + ";";
                        break;
                    case "System.String":
                        line += "string" + ";";
                        break;
                    case "System.Int32":
                        line += "int" + ";";
                        break;
                    case "System.Double":
                        line += "double" + ";";
                        break;
                }
            }
            if (line.Length > 0) oStreamWriter.WriteLine(line.Substring(0, line.Length - 1));
            foreach (DataRow aRow in dtTable.Rows)
            {
                line = "";
                object[] fields = aRow.ItemArray;
                for (int i = 0; i < numOfColumns; i++)
                {
                    // Each value is written with ToString: DBNull becomes "", a bool becomes
                    // "True" or "False". Any ';' inside a value is replaced by the escape token so
                    // it cannot split the field when read back.
                    line += escapeSemicolon(fields[i].ToString());
                    if (i != numOfColumns - 1) line += ";";
                }
                oStreamWriter.WriteLine(line);
            }
            bSuccess = true;

        proc_end:
            if (oStreamWriter != null) oStreamWriter.Close();
            return bSuccess;
        }

        /// <summary>
        /// Returns every line of the file as it is, with no splitting or unescaping. An empty file
        /// gives true with an empty list. Unlike CreateTableFromCSV, the filename is used without
        /// escaping.
        /// </summary>
        public static bool readTextFileIntoList(string filename, out List<string> listOfStrings)
        {
            StreamReader oStreamReader = null;
            bool bSuccess = false;
            listOfStrings = new List<string>();
            if (!File.Exists(filename))
            {
                MsgFormatString("MSG_FILE_NOT_FOUND", filename);
                goto proc_end;
            }

            try
            {
                oStreamReader = new StreamReader(filename, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                goto proc_end;
            }

            while (!oStreamReader.EndOfStream) listOfStrings.Add(oStreamReader.ReadLine());
            bSuccess = true;
        proc_end:
            if (oStreamReader != null) oStreamReader.Close();
            return bSuccess;
        }

        /// <summary>
        /// Skips the first line as a header, then keeps lines with exactly two ';'-separated fields
        /// as key and value. "A;B" maps A to B and "A;B;C" is ignored. A repeated key keeps its
        /// first value. True only if at least one pair was read.
        /// </summary>
        public static bool readCSV_intoDict(string filename, out Dictionary<string, string> dict)
        {
            StreamReader oStreamReader = null;
            bool bSuccess = false;
            dict = new Dictionary<string, string>();
            if (!File.Exists(filename))
            {
                MsgFormatString("MSG_FILE_NOT_FOUND", filename);
                goto proc_end;
            }

            try
            {
                oStreamReader = new StreamReader(filename, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                goto proc_end;
            }
            string line;
            bool bFirstLine = true;
            while (!oStreamReader.EndOfStream)
            {
                line = oStreamReader.ReadLine();
                if (bFirstLine) { bFirstLine = false; continue; }
                string[] cols = line.Split(new char[] { ';' });
                if (cols.Count() != 2) continue;
                if (!dict.ContainsKey(cols[0])) dict.Add(cols[0], cols[1]);
            }
            oStreamReader.Close();
            bSuccess = dict.Count > 0;
        proc_end:
            if (oStreamReader != null) oStreamReader.Close();
            return bSuccess;
        }

        /// <summary>
        /// Skips the header and reads lines with exactly four fields whose first and fourth fields
        /// are not empty. The key is field 0, or field 0 + "!" + field 2 when field 2 is set:
        /// "a;b;;d" gives key "a" and "a;b;c;d" gives "a!c". The value is a parAttStruct built from
        /// the four fields in file order. The first line for a key wins. True only if the
        /// dictionary is not empty.
        /// </summary>
        public static bool readCSV_ParAttAssignmentIntoDict(string filename, out Dictionary<string, parAttStruct> dict)
        {
            StreamReader oStreamReader = null;
            bool bSuccess = false;
            dict = new Dictionary<string, parAttStruct>();
            if (!File.Exists(filename))
            {
                MsgFormatString("MSG_FILE_NOT_FOUND", filename);
                goto proc_end;
            }

            try
            {
                oStreamReader = new StreamReader(filename, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                goto proc_end;
            }
            string line;
            bool bFirstLine = true;
            while (!oStreamReader.EndOfStream)
            {
                line = oStreamReader.ReadLine();
                if (bFirstLine) { bFirstLine = false; continue; }
                string[] cols = line.Split(new char[] { ';' });
                if (cols.Count() != 4) continue;
                if (cols[0].Length == 0) continue;
                if (cols[3].Length == 0) continue;
                string key;
                if(cols[2].Length == 0) key = cols[0];
                else key  = cols[0] + "!" + cols[2];
                parAttStruct pAS = new parAttStruct(cols[0], cols[1], cols[2], cols[3]);
                if (!dict.ContainsKey(key)) dict.Add(key, pAS);
            }
            oStreamReader.Close();
            bSuccess = dict.Count > 0;
        proc_end:
            if (oStreamReader != null) oStreamReader.Close();
            return bSuccess;
        }

        /// <summary>
        /// Rebuilds dgv with one combo-box column per list in colValues, then adds the table rows
        /// whose values at columns 0 and 3 appear in that column's list. Other table rows are added
        /// to unsusedParameterAttAssignments as ';'-joined text, so saveAssignments can append them
        /// to the file again. If the table's column count differs from colValues.Count, it returns
        /// false and the grid is left untouched.
        /// </summary>
        public static bool FillComboBoxGrid(ref DataGridView dgv, List<List<string>> colValues,
                DataTable dtValues, ref List<string> unsusedParameterAttAssignments)
        {
            DataGridViewComboBoxColumn col;
            bool bSuccess = false;
            int rowNum = 0;
            if (dtValues.Columns.Count != colValues.Count) return bSuccess;
            // Remove all existing rows and columns
            dgv.DataSource = null;
            dgv.Rows.Clear();
            dgv.Columns.Clear();
            for (int i = 0; i < colValues.Count; i++)
            {
                col = new DataGridViewComboBoxColumn();
                foreach (var aVal in colValues[i]) col.Items.Add(aVal);
                dgv.Columns.Add(col);
            }
            // Now go through the table and store the data in the dgv
            for (int j = 0; j < dtValues.Rows.Count; j++)
            {
                bool bIsValid = true;
                for (int i = 0; i < dtValues.Columns.Count; i++)
                {
                    string cellTxt = dtValues.Rows[j].ItemArray[i].ToString();
                    switch (i)
                    {
                        case 0:
                            if (!colValues[i].Contains(cellTxt)) bIsValid = false;
                            break;
                        case 3:
                            if (!colValues[i].Contains(cellTxt)) bIsValid = false;
                            break;
                    }
                    if (!bIsValid) break;
                }
                if (bIsValid)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // Rows rejected by the check above never reach the grid, so rowNum, not j, is
                    // the index of the grid row just added.
                    dgv.Rows.Add(row);
                    for (int i = 0; i < dtValues.Columns.Count; i++)
                    {
                        string cellTxt = dtValues.Rows[j].ItemArray[i].ToString();
                        if (colValues[i].Contains(cellTxt))
                        {
                            dgv.Rows[rowNum].Cells[i].Value = dtValues.Rows[j].ItemArray[i].ToString();
                        }
                        else
                        {
                            var cell = dgv.Rows[rowNum].Cells[i] as DataGridViewComboBoxCell;
                            if (cell != null)
                            {
                                // A value outside the column list is added to this cell's own
                                // Items before it is set, so the cell holds it and shows it. Other
                                // rows' drop-downs do not offer it.
                                cell.Items.Add(cellTxt);
                                cell.Value = cellTxt;
                            }
                        }
                    }
                    rowNum++;
                }
                else
                {
                    string completeLine = "";
                    for (int i = 0; i < dtValues.Columns.Count; i++) completeLine += dtValues.Rows[j].ItemArray[i].ToString() + ";";
                    // Values "a", "b", "c", "d" become "a;b;c;d". The values are not escaped here.
                    unsusedParameterAttAssignments.Add(completeLine.Substring(0, completeLine.Length - 1));
                }
            }
            bSuccess = true;
            return bSuccess;
        }

        /// <summary>
        /// Appends the given lines as they are, with no escaping. An empty list does nothing and
        /// does not even open the file. If the file cannot be opened, a message is shown and
        /// nothing is written.
        /// </summary>
        public static void addLinesToCSV(string filename, List<string> linesToAdd)
        {
            if (linesToAdd.Count == 0) return;

            StreamWriter oStreamWriter = null;

            try
            {
                oStreamWriter = new StreamWriter(filename, true, Encoding.Default);
            }
            catch
            {
                MsgFormatString("MSG_FILE_OPEN_ERROR", filename);
                return;
            }

            foreach (var aLine in linesToAdd) oStreamWriter.WriteLine(aLine);
            oStreamWriter.Close();
            return;
        }

        /// <summary>
        /// Saves the grid to fnParAssignment. Cell values go into an all-string table with the
        /// given column names. Rows with an empty first or last cell are left out. In parameter
        /// mode the Parameter and Parameter2 texts are rewritten to the short T/I form. The table
        /// is written and the lines FillComboBoxGrid set aside are appended after it.
        /// </summary>
        public static void saveAssignments(List<string> columnNames,
                ref DataGridView dgView, string fnParAssignment,
                ref List<string> unsusedParameterAttAssignments)
        {
            DataTable dt = new DataTable();
            int numOfColumns = columnNames.Count;
            // Parameter mode is chosen by the first column name alone. In that mode the table must
            // also have a column named "Parameter2", or the lookup below throws.
            bool bIsParamDefinition = (columnNames[0].CompareTo("Parameter") == 0);
            foreach (var x in columnNames)
            {
                // Columns are added without a type, so they are strings and the header written
                // later reads "name:string".
                dt.Columns.Add(x);
            }

            foreach (DataGridViewRow aRow in dgView.Rows)
            {
                DataRow row = dt.NewRow();
                bool bIsEmpty = false;
                for (int i = 0; i < numOfColumns; i++)
                {
                    row[i] = aRow.Cells[i].Value;
                }
                // DBNull reads as "" here, so a row whose first or last cell was never filled is
                // not saved.
                if (row[0].ToString().Length > 0 && row[numOfColumns - 1].ToString().Length > 0) dt.Rows.Add(row);
            }
            // Check if first value of the parameters starts with 'Family ...' or 'Family Instance ...'
            // and change it to T and I if needed
            string prefixFamType = rm.GetString("PREFIX_TYPE", curCulture);
            string prefixFamInstance = rm.GetString("PREFIX_INSTANCE", curCulture);

            foreach (DataRow aRow in dt.Rows)
            {
                if (bIsParamDefinition)
                {
                    string aString = aRow["Parameter"].ToString();
                    if (aString == null) continue;
                    if (aString.Length == 0) continue;
                    // The whole localized type prefix becomes "T", the instance prefix "I" (any
                    // other first character is replaced by "I"); ":name" after it is kept.
                    if (aString.StartsWith(prefixFamType)) aString = "T" + aString.Substring(prefixFamType.Length);
                    else aString = "I" + aString.Substring(aString.StartsWith(prefixFamInstance) ? prefixFamInstance.Length : 1);
                    aRow["Parameter"] = aString;

                    // Parameter2 gets the same rewrite. A row with an empty Parameter already left
                    // through continue, so its Parameter2 is left as it was.
                    aString = aRow["Parameter2"].ToString();
                    if (aString == null) continue;
                    if (aString.Length == 0) continue;
                    if (aString.StartsWith(prefixFamType)) aString = "T" + aString.Substring(prefixFamType.Length);
                    else aString = "I" + aString.Substring(aString.StartsWith(prefixFamInstance) ? prefixFamInstance.Length : 1);
                    aRow["Parameter2"] = aString;
                }
                else
                {
                    bool bIsValid = true;
                    foreach (var cName in columnNames)
                    {
                        if (aRow[cName].ToString().Length == 0) { bIsValid = false; break; }
                    }
                    if (!bIsValid) continue;
                }
            }
            // The file is first overwritten with the grid rows, then the rows FillComboBoxGrid
            // rejected are appended, so a save keeps them.
            CreateCSV_FromTable(dt, fnParAssignment);
            addLinesToCSV(fnParAssignment, unsusedParameterAttAssignments);
        }

        //
        // Read the assignments of block names (only for doors and windows)
        //
        public static bool ReadDoorWinSettings(
            string curConfigDir,
            out List<string> blocksListDoorWin,
            out bool bCurUnitDoorIsCM,      // true for CM or false for INCH (default: true)
            out bool bCurUnitWinIsCM,      // true for CM or false for INCH (default: true)
            out bool bSettingIsFamily_Door, // true : setting valid only for family, false for family type (default: true)
            out bool bSettingIsFamily_Win, // true : setting valid only for family, false for family type (default: true)
            out bool bCurSettingPolyDoor,   // true : creation of poly-lines; false: creation of blocks (default: false)
            out bool bCurSettingPolyWin,   // true : creation of poly-lines; false: creation of blocks (default: false)
            out string LayerPolyDoor,        // name of layer for polypline; empty str for building nearest layer (default: "")
            out string LayerPolyWin,        // name of layer for polypline; empty str for building nearest layer (default: "")
            out bool bExplodeDoor,           // explode door family instance to separate DWG symbols for lines, arcs, texts, ... (default : False)
            out bool bExplodeWin,           // explode win family instance to separate DWG symbols for lines, arcs, texts, ... (default : False)
            out int  iPrecisionDoor,           // 0 : 1:1; 1 : 1/2; 2 : 1/4; 4 : 1/8
            out int  iPrecisionWin,           // 0 : 1:1; 1 : 1/2; 2 : 1/4; 4 : 1/8
            out string AnnoFamilyDoor,       // empty string : no annotation; list of strings : dim. are created
            out string AnnoFamilyWin,       // empty string : no annotation; list of strings : dim. are created
            out string msgKey)              // Key for msg output in case of errors
        {
            // Every out value gets its default first, so callers see these defaults on any
            // failure. On a count error, the values set by the rows read so far remain.
            bool bSuccess = false;
            // default value for the returned settings
            bCurUnitDoorIsCM = true;
            bCurUnitWinIsCM = true;

            bSettingIsFamily_Door = true;
            bSettingIsFamily_Win = true;

            bCurSettingPolyDoor = false;
            bCurSettingPolyWin = false;
            LayerPolyDoor = "";
            LayerPolyWin = "";
            msgKey = "";
            bExplodeDoor = false;
            bExplodeWin = false;
            iPrecisionDoor = 0;
            iPrecisionWin = 0;
            AnnoFamilyDoor = "";
            AnnoFamilyWin = "";

            // Eight block-name slots. The row's bForDoor value picks the group: true uses 0–3 and
            // false uses 4–7, in the order BO, BU, BR, BL. Example: a row "BR;False;X" stores X at
            // 4 + 2 = 6.
            string[] blockNamesArr = new string[4 * 2];

            blocksListDoorWin = new List<string>();

            // Plain concatenation, so curConfigDir must already end with a separator.
            string fn = curConfigDir + "Door_Win_Settings.csv";
            DataTable settingsDoorWin;
            // The file needs columns Type, bForDoor (typed bool, as the cast below requires) and
            // Value.
            if (!CreateTableFromCSV(fn, out settingsDoorWin))
            {
                msgKey = "NO_DOOR_WIN_ASS";
                return bSuccess;
            }
            int numOfSettings = 0;

            foreach (DataRow curRow in settingsDoorWin.Rows)
            {
                bool bIsFamilySetting = false;
                string setting = curRow["Type"].ToString();
                bIsFamilySetting = (bool)curRow["bForDoor"];
                string vStr = curRow["Value"].ToString();
                int blockNamesInd = (bIsFamilySetting ? 0 : 1) * 4;
                switch (setting)
                {
                    case "BO":
                        blockNamesArr[blockNamesInd] = vStr;
                        break;
                    case "BU":
                        blockNamesArr[blockNamesInd + 1] = vStr;
                        break;
                    case "BR":
                        blockNamesArr[blockNamesInd + 2] = vStr;
                        break;
                    case "BL":
                        blockNamesArr[blockNamesInd + 3] = vStr;
                        break;
                    case "Unit":
                        // Only exactly "CM" counts as true. Any other text, such as "INCH" or
                        // "cm", gives false.
                        if (bIsFamilySetting) { bCurUnitDoorIsCM = vStr.CompareTo("CM") == 0; }
                        else { bCurUnitWinIsCM = vStr.CompareTo("CM") == 0; }
                        break;
                    case "FvsA":
                        // Here and for POLY and Explode, only exactly "T" gives true.
                        if (bIsFamilySetting) { bSettingIsFamily_Door = vStr.CompareTo("T") == 0; }
                        else { bSettingIsFamily_Win = vStr.CompareTo("T") == 0; }
                        break;
                    case "POLY":
                        if (bIsFamilySetting) { bCurSettingPolyDoor = vStr.CompareTo("T") == 0; }
                        else { bCurSettingPolyWin = vStr.CompareTo("T") == 0; }
                        break;
                    case "PLAYER":
                        if (bIsFamilySetting) { LayerPolyDoor = vStr; }
                        else { LayerPolyWin = vStr; }
                        break;
                    case "Explode":
                        if (bIsFamilySetting) { bExplodeDoor = vStr.CompareTo("T") == 0; }
                        else { bExplodeWin = vStr.CompareTo("T") == 0; }
                        break;
                    case "Precision":
                        Int32 val;
                        // A value that is not a whole number sets the precision to 0.
                        try
                        {
                            val = Convert.ToInt32(vStr);
                        }
                        catch
                        {
                            val = 0;
                        }
                        if (bIsFamilySetting) iPrecisionDoor = val;
                        else iPrecisionWin = val;
                        break;
                    case "AnnoFamily":
                        if (bIsFamilySetting) { AnnoFamilyDoor = vStr; }
                        else { AnnoFamilyWin = vStr; }
                        break;
                    // A row with an unknown Type is skipped by continue before the count, so it
                    // does not count toward the total.
                    default:
                        continue;
                }
                numOfSettings++;
            }

            // Exactly 22 recognized rows are required. A repeated Type counts each time, and its
            // later row overwrites the value set by the earlier one.
            if (numOfSettings != 22)
            {
                msgKey = "ERR_DOOR_WIN_CFG";
                return bSuccess;
            }
            bSuccess = true;

            // A block slot that no row set is added as null. On every failure path this list stays
            // empty.
            for (int i = 0; i < 4 * 2; i++)
            {
                blocksListDoorWin.Add(blockNamesArr[i]);
            }

            return bSuccess;
        }

        /// <summary>
        /// The two functions are inverses for text that does not already contain the token. Such
        /// text comes back with ';' in place of the token.
        /// </summary>
        public static string escapeSemicolon(string str)
        {
            return str.Replace(";", SEMICOLON_ESCAPE);
        }

        public static string unescapeSemicolon(string str)
        {
            return str.Replace(SEMICOLON_ESCAPE, ";");
        }

        /// <summary>
        /// Checks the escaped name, the form under which CreateTableFromCSV opens the file and
        /// CreateCSV_FromTable writes it.
        /// </summary>
        public static bool fileExists(string filename)
        {
            return (File.Exists(escapeSemicolon(filename)));
        }

        public static string extractNumericPart(string str)
        {
            string numeric = str;
            return numeric;
        }

        /// <summary>
        /// Builds a layer name from name over the first iComponentsUsed components of lstd. idx is
        /// the read position in name. For each component whose index is in componentsToSubstitute,
        /// the next entry of componentValues is used, taken in order by ci. So componentValues must
        /// hold one value for each listed index, in ascending component order. The other components
        /// are copied from name. Components past iComponentsUsed are dropped.
        /// </summary>
        public static string substituteComponents(LayerStandard lstd, string name,
                    List<int> componentsToSubstitute, List<string> componentValues, int iComponentsUsed)
        {
            if (componentsToSubstitute.Count == 0) return name;
            var retName = "";
            bool bOmittable, bOk;
            string comp;
            int idx, pos;
            int lenName = name.Length;
            if (name == null) return "";
            if (name.Length == 0) return name;
            retName = "";

            // start with the first component
            idx = 0;
            int ci = 0;
            bool bIndexOutOfRange = false;
            // Example standard: a fixed component of length 2, a component ending in "-", and a
            // last one with no delimiter. With name "ABwall-x" and component 1 replaced by "door",
            // the loop yields "AB", then "door-" with idx 7, then "x", giving "ABdoor-x".
            for(int i = 0; i < iComponentsUsed; i++)
            {
                if(idx > name.Length-1)
                {
                    // must assume that missing components mean a change to layerStandard2
                    idx = name.Length -1;
                    bIndexOutOfRange = true;
                }
                var lsc = lstd.ElementAt(i);
                bOmittable = lsc.isOmittable();
                var delim = lsc.getDelimiter();
                var length = lsc.getLength();
                // does the component exist in the list of substitutions?
                if (componentsToSubstitute.Contains(i))
                {
                    // The value is taken from componentValues by ci, which counts substituted
                    // components, not by i.
                    retName += componentValues[ci];
                    ci++;
                    if (lsc.isFixedSize()) // nothing to do, because this component will not be found in name
                    {
                        // Advancing idx keeps the components after it aligned with name.
                        idx += lsc.getLength();
                    }
                    else
                    {
                        // The delimiter is written here, and the read position moves past the
                        // delimiter in name, so the component that follows starts after it. The
                        // search result pos is taken as found.
                        retName += lsc.getDelimiter();
                        pos = name.Substring(idx).IndexOf(lsc.getDelimiter());
                        idx += pos + lsc.getDelimiter().Length;
                    }
                } 
                else
                {
                    if (lsc.isFixedSize())
                    {
                        if (bOmittable)
                        {
                            bOk = false;
                            // Once the position was clamped to the end, omittable fixed components
                            // are skipped entirely.
                            if (bIndexOutOfRange) continue;
                            // An omittable fixed component counts as present when name[idx] is the
                            // first delimiter character and exactly length characters follow it up
                            // to the next delimiter, a '?' or the end. Example: name "X_01", idx
                            // 1, delimiter "_", length 2 gives 4 - 1 - 1 = 2, so "_01" is copied.
                            // If it is absent, nothing is added and idx stays where it is.
                            if (name[idx] == delim[0])
                            {
                                int posOfDelimNextComp;
                                posOfDelimNextComp = name.IndexOf(delim, idx + 1);
                                if (posOfDelimNextComp != -1)
                                {
                                    bOk = (posOfDelimNextComp - idx - 1 == length);
                                }
                                else
                                {
                                    posOfDelimNextComp = name.IndexOf('?', idx + 1);
                                    if (posOfDelimNextComp != -1)
                                    {
                                        bOk = (posOfDelimNextComp - idx - 1 == length);
                                    }
                                    else bOk = (name.Length - idx - 1 == length);
                                }
                            }
                            if (bOk)
                            {
                                comp = name.Substring(idx + 1, length);
                                retName += delim + comp;
                                idx += (length + 1);
                                // After the example above idx is 4, which is past the last index
                                // 3, so it is clamped to 3.
                                if (idx > name.Length - 1)
                                {
                                    // must assume that missing components mean a change to layerStandard2
                                    idx = name.Length - 1;
                                }

                            }

                        }
                        else
                        {
                            // fixed component
                            if (!((idx + lsc.getLength()) > lenName)) retName += name.Substring(idx, lsc.getLength());
                            else retName += lsc.getDefaultLayerName();
                            idx += lsc.getLength();
                        }
                    }
                    else
                    {
                        //find beginning of next component
                        int lend = lsc.getDelimiter().Length;
                        if(idx<lenName)
                        {
                            if (lend > 0)
                            {
                                // Copies the text together with its delimiter. If the delimiter is
                                // missing, the rest of name is copied and no later component is
                                // handled.
                                pos = name.Substring(idx).IndexOf(lsc.getDelimiter());
                                if (pos != -1)
                                {
                                    retName += name.Substring(idx, pos + lend);
                                    idx += pos + lend;
                                }
                                else
                                {
                                    retName += name.Substring(idx);
                                    break;
                                }
                            }
                            else
                            {
                                // An empty delimiter takes the whole rest of name. idx is not
                                // moved.
                                retName += name.Substring(idx);
                            }
                        }
                        else 
                        {
                            // Once the read position is past the end, the walk stops, so later
                            // components add nothing.
                            break;
                        }
                    }
                }
            }
            return retName;
        }

        /// <summary>
        /// Finds the half-open range [iStartPos, iEndPos) of component iComponentIndex in name.
        /// Fixed components before it advance the start by their length. Delimited ones advance it
        /// past their delimiter. With the example standard and "ABwall-x", index 1 gives start 2
        /// and end 6 ("wall"). Returns false when a needed delimiter is missing. iStartPos may
        /// already have been changed at that point.
        /// </summary>
        public static bool findStartEndPosForLayerComponent(LayerStandard lstd, string name, int iComponentIndex, ref int iStartPos, ref int iEndPos)
        {
            int pos;
            int lenName = name.Length;
            if (name == null) return false;
            if (name.Length == 0) return false;

            // start with the first component
            iStartPos = 0;
            for (int i = 0; i < iComponentIndex; i++)
            {
                var lsc = lstd.ElementAt(i);
                if (lsc.isFixedSize())
                {
                    iStartPos += lsc.getLength();
                }
                else
                {
                    //find beginning of next component
                    pos = name.Substring(iStartPos).IndexOf(lsc.getDelimiter());
                    if (pos == -1) return false;
                    iStartPos += (pos + lsc.getDelimiter().Length);
                }

            }
            // the start pos found, now the end pos
            var lsc0 = lstd.ElementAt(iComponentIndex);
            if (lsc0.isFixedSize())
            {
                iEndPos = iStartPos + lsc0.getLength();
            }
            else
            {
                //find beginning of next component
                pos = name.Substring(iStartPos).IndexOf(lsc0.getDelimiter());
                if (pos == -1) return false;
                iEndPos = iStartPos + pos;
            }
            return true;
        }

        public static string checkLayerName(LayerStandard lstd, string name)
        {
            int pos;
            var retName = "";
            string comp;
            LayerStandardComponent lsc;
            int fixedValuesCnt = 0;

            // The first loop lowers this bound by one for each omittable component in the run at
            // the end of the standard, stopping at the first one that is not omittable. Example:
            // four components with only the last two omittable: it starts at 3, becomes 2 at i =
            // 3, 1 at i = 2, and i = 1 ends the loop, leaving 1. If the last component is not
            // omittable, it stays Count - 1.
            int numOfComponentsUsed = lstd.Count() - 1;
            bool bIsOmittable = false;
            for (int i = lstd.Count() - 1; i >= 0; i--)
            {
                // start from the end and search for the first optional component
                lsc = lstd.getComponent(i);
                if (i == lstd.Count() - 1)
                {
                    bIsOmittable = lsc.isOmittable();
                    if (bIsOmittable)
                    {
                        numOfComponentsUsed--;
                        continue;
                    }
                    break;
                }
                else
                {
                    if (lsc.isOmittable() && bIsOmittable)
                    {
                        numOfComponentsUsed--;
                    }

                    bIsOmittable = lsc.isOmittable();
                    if (!bIsOmittable)
                    {
                        break;
                    }
                }
            }

            // Rebuilds the name component by component, replacing any component text that contains
            // '?' with that component's default layer name. fixedValuesCnt is the read position
            // for both kinds of component. Example with the standard above: "AB?-x" gives "AB",
            // then "?" replaced by the default D, so "D-", then "x", which is "ABD-x".
            for (int i = 0; i < lstd.Count(); i++)
            {
                lsc = lstd.getComponent(i);

                if (lsc.isFixedSize())
                {
                    int length = lsc.getLength();
                    // A fixed component takes up to length characters and fewer at the end of
                    // name. When name has already ended it adds nothing at all, not the default.
                    if (name.Length > fixedValuesCnt + length)
                        comp = name.Substring(fixedValuesCnt, length);
                    else if (name.Length > fixedValuesCnt)
                        comp = name.Substring(fixedValuesCnt);
                    else comp = "";
                    if (comp.Contains('?'))
                    {
                        comp = lsc.getDefaultLayerName();
                    }
                    retName += comp;
                    fixedValuesCnt += length;
                }
                else
                {
                    var delim = lsc.getDelimiter();
                    if(delim.Length > 0)
                    {
                        pos = name.Substring(fixedValuesCnt).IndexOf(delim);
                        if (pos == -1)
                        {
                            // A missing delimiter before the bound computed above means the
                            // default name is used, and the walk ends. From the bound on, the rest
                            // of name is kept instead.
                            if (i < numOfComponentsUsed)
                            {
                                comp = lsc.getDefaultLayerName();
                                retName += comp;
                                break;
                            }
                            comp = name.Substring(fixedValuesCnt);
                            retName += comp;
                            break;
                        }
                        else
                        {
                            int length = pos;
                            comp = name.Substring(fixedValuesCnt, length);
                            if (comp.Contains('?'))
                            {
                                comp = lsc.getDefaultLayerName();
                            }
                            fixedValuesCnt += length + delim.Length;
                            // The delimiter is kept after the component, whether the component
                            // text was replaced or not.
                            retName = retName + comp + delim;
                        }
                    }
                    else
                    {
                        // A component with no delimiter takes the rest of name and ends the walk.
                        retName += name.Substring(fixedValuesCnt);
                        break;
                    }
                }

            }

            return retName;
        }

        /// <summary>
        /// Straight-line distance over the first three entries, so both arrays need at least three.
        /// (0,0,0) to (3,4,0) gives 5.
        /// </summary>
        public static double distPtArray(double[] p1, double[] p2)
        {
            var dx = p2[0] - p1[0];
            var dy = p2[1] - p1[1];
            var dz = p2[2] - p1[2];
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        //
        // Perform a wildcard match for p_p inside s_p
        //
        public static bool WcMatch(string s_p, string p_p)
        {
            bool bRetVal;
            // Both strings are upper-cased, so matching ignores case. The whole of s_p must match
            // the pattern, not just a part of it.
            string INPUT = s_p.ToUpper();
            string PATTERN = p_p.ToUpper();
            if (PATTERN.IndexOf('?') == -1 && PATTERN.IndexOf('*') == -1)
                bRetVal = (PATTERN.CompareTo(INPUT) == 0);
            else
            {
                // All other regex characters are escaped, so they match literally. '*' matches any
                // run, including an empty one, and '?' matches exactly one character. "WALL*"
                // matches "wall-01". "A?" does not match "ABC".
                string pattern = "^" + Regex.Escape(PATTERN).
                                           Replace(@"\*", ".*").
                                           Replace(@"\?", ".") + "$";
                Regex regex = new Regex(pattern);
                Match match = regex.Match(INPUT);
                bRetVal = match.Success;
            }
            return bRetVal;
        }

        //
        // Perform a check which of the standard components is used for testing the name of the layer
        //
        public static List<bool> compsUsed(string layerName, LayerStandard lstd)
        {
            string comp;
            var testResult = new List<bool>();
            if (lstd == null) return testResult;
            if (layerName.Length == 0) return testResult;

            int numOfTests = 0;
            bool bSuccess = true;
            int start = 0;
            int end = 0;
            foreach (LayerStandardComponent y in lstd)
            {
                var name = y.getComponentName();
                var length = y.getLength();
                var bIsOptional = y.isOptional();
                var bIsFixedSize = y.isFixedSize();
                var bIsOmittable = y.isOmittable();
                var delimiter = y.getDelimiter();
                if (delimiter == null) delimiter = "";
                if (bSuccess)
                {
                    if (bIsFixedSize)
                    {
                        // A fixed component needs length characters left. Otherwise it fails.
                        if ((layerName.Length > start + length - 1))
                        {
                            comp = layerName.Substring(start, length);
                            start += length;
                        }
                        else bSuccess = false;
                    }
                    else
                    {
                        if ((layerName.Length > start))
                        {
                            if (numOfTests == lstd.Count() - 1)
                            {
                                // For the last component, a trailing delimiter is not counted as
                                // part of its text. Without one, the component runs to the end and
                                // cannot fail while characters remain.
                                if (delimiter.Length > 0 && layerName.EndsWith(delimiter))
                                {
                                    end = layerName.IndexOf(delimiter, start + 1);
                                    if (end == -1)
                                    {
                                        end = layerName.Length;
                                    }
                                }
                                else
                                {
                                    end = layerName.Length;
                                }
                            }
                            else
                            {
                                // The search starts one after start, so a component must have at
                                // least one character before its delimiter.
                                end = layerName.IndexOf(delimiter, start + 1);
                                if (end == -1)
                                {
                                    end = layerName.Length;
                                    bSuccess = false;
                                }
                            }
                            if (numOfTests > 0)
                            {
                                var prevY = lstd.getComponent(numOfTests - 1);
                                if (!prevY.isFixedSize())
                                {
                                    comp = layerName.Substring(start, end - start);
                                }
                                else
                                {
                                    comp = layerName.Substring(start, end - start);
                                }
                            }
                            else
                            {
                                comp = layerName.Substring(start, end-start);
                            }
                            // The next component starts right after this delimiter.
                            start = end + delimiter.Length;
                        }
                        else bSuccess = false;
                    }
                }
                numOfTests++;
                testResult.Add(bSuccess);
            }
            return testResult;
        }

        /// <summary>
        /// True if any component of the standard is omittable.
        /// </summary>
        public static bool bLayerStandardHasOmittableComponents(LayerStandard lstd)
        {
            bool bResult = false;
            foreach(var x in lstd)
            {
                if (x.isOmittable()) {
                    bResult = true;
                }
                if (bResult) break;
            }
            return bResult;
        }

        /// <summary>
        /// Splits layerName into one text per component, in order, until the name runs out.
        /// Components after that are not added. With the example standard, "ABwall-x" gives ["AB",
        /// "wall", "x"]. With a fixed "AB" followed by an omittable fixed component of length 2
        /// after "_", "AB_01" gives ["AB", "01"]. Any exception is caught, and components keeps
        /// what was collected until then.
        /// </summary>
        public static void getLayerComponents(LayerStandard lstd, string layerName, out List<string> components)
        {
            components = new List<string>();
            if (lstd == null) return;
            int numComponents = 0;
            int fixedValCount = 0;
            int end;
            bool bNext;
            bool bHasOmittable = bLayerStandardHasOmittableComponents(lstd);
            bool bIsOmitable;
            var compUsed = compsUsed(layerName, lstd);

            string component = "";

            try
            {
                bNext = true;
                foreach (LayerStandardComponent y in lstd)
                {
                    var name = y.getComponentName();
                    var length = y.getLength();
                    var bIsOptional = y.isOptional();
                    var bIsFixedSize = y.isFixedSize();
                    var bIsOmittable = y.isOmittable();
                    var delimiter = y.getDelimiter();
                    if (delimiter == null) delimiter = "";
                    bool bIsAutomatic = y.isAutomatic();
                    component = "";
                    bIsOmitable = false;

                    // Once the read position is past the last character, no more components are
                    // added.
                    if (fixedValCount > layerName.Length - 1) bNext = false;
                    if (bNext)
                    {
                        if (bIsFixedSize)
                        {
                            if (bIsOmittable)
                            {
                                end = layerName.IndexOf(delimiter, fixedValCount + 1);
                                if (end != -1)
                                {
                                    // An omittable fixed component is written as its delimiter
                                    // (at the position) and its value; it is present only when
                                    // exactly length characters lie between that delimiter and the
                                    // next one, a '?' or the end. If it is absent, an empty text is
                                    // added and the position does not move.
                                    bIsOmitable = (end - fixedValCount - 1 == length);
                                }
                                else
                                {
                                    end = layerName.IndexOf('?', fixedValCount + 1);
                                    if (end != -1)
                                    {
                                        bIsOmitable = (end - fixedValCount - 1 == length);
                                    }
                                    else bIsOmitable = (layerName.Length - fixedValCount - 1 == length);
                                }
                                if (bIsOmitable)
                                {
                                    component = layerName.Substring(fixedValCount + 1, length);
                                    if (layerName.Length > fixedValCount + length + 1)
                                    {
                                        fixedValCount = fixedValCount + length + 1;
                                    }
                                    else
                                    {
                                        bNext = false;
                                    }
                                }
                                else
                                {
                                    // component not in layerName
                                    bNext = (layerName.Length > fixedValCount + 1);
                                }
                            }
                            else
                            {
                                // A plain fixed component takes exactly length characters. If
                                // fewer remain, the walk ends without adding it.
                                if ((layerName.Length > fixedValCount + length - 1))
                                {
                                    component = layerName.Substring(fixedValCount, length);
                                    fixedValCount += length;
                                }
                                else bNext = false;
                            }

                        }
                        else
                        {
                            if ((layerName.Length > fixedValCount))
                            {
                                if (numComponents == lstd.Count() - 1)
                                {
                                    if(delimiter.Length > 0 && layerName.EndsWith(delimiter))
                                    {
                                        end = layerName.IndexOf(delimiter, fixedValCount + 1);
                                        if (end == -1)
                                        {
                                            end = layerName.Length;
                                        }
                                    }
                                    else
                                    {
                                        end = layerName.Length;
                                    }
                                }
                                else
                                {
                                    // A non-final component with no delimiter takes the rest of
                                    // the name and ends the walk after it is added.
                                    if (delimiter.Length == 0)
                                    {
                                        end = layerName.Length;
                                        bNext = false;
                                    }
                                    else
                                    {
                                        end = layerName.IndexOf(delimiter, fixedValCount + 1);
                                        if (end == -1)
                                        {
                                            end = layerName.Length;
                                            bNext = false;
                                        }
                                    }

                                }
                                if (numComponents > 0)
                                {
                                    var prevY = lstd.getComponent(numComponents - 1);
                                    if (!prevY.isFixedSize())
                                    {
                                        component = layerName.Substring(fixedValCount, end - fixedValCount);
                                    }
                                    else
                                    {
                                        component = layerName.Substring(fixedValCount, end - fixedValCount);
                                    }
                                }
                                else
                                {
                                    component = layerName.Substring(fixedValCount, end - fixedValCount);
                                }
                                // The next component starts after this component's delimiter.
                                fixedValCount = end + delimiter.Length;

                            }
                            else bNext = false;
                        }
                        components.Add(component);
                    }
                }
            }
            catch (Exception e1)
            {
                string str = e1.Message;
            }
            
        }

        /// <summary>
        /// Packs the annotation settings into one int: bit 0 is bIgnoreGraphics, bit 1 is
        /// bUseAutoCADPos, and attsHandlingIntVal goes from bit 2 up. Example: (true, false, 2)
        /// gives 1 + 0 + 8 = 9.
        /// </summary>
        public static int CaluclateFlagForAnnotation(bool bIgnoreGraphics, bool bUseAutoCADPos, int attsHandlingIntVal)
        {
            int flagValue = (bIgnoreGraphics ? 1 : 0) + (bUseAutoCADPos ? 1 : 0) * 2 + attsHandlingIntVal * 4;
            return flagValue;
        }

        /// <summary>
        /// Reverses CaluclateFlagForAnnotation. Only bits 2–3 are read for attsHandlingIntVal, so
        /// only values 0 to 3 round-trip. 9 gives (true, false, 2). The default -1 has all bits set
        /// and gives (true, true, 3).
        /// </summary>
        public static void GetFlagForAnnotation(int flagValue, 
                            ref bool bIgnoreGraphics, 
                            ref bool bUseAutoCADPos, 
                            ref int attsHandlingIntVal)
        {
            bIgnoreGraphics = (flagValue & 0x1) == 1;
            bUseAutoCADPos = (flagValue & 0x2) == 2;
            attsHandlingIntVal = (flagValue & 0xC) >> 2;
        }

        /// <summary>
        /// Brings an annotation table to five columns. A four-column table gets an int column
        /// "AnnoSettingsFlag" filled with -1, and the file is rewritten with header entry
        /// "AnnoSettingsFlag:int". A five-column table is left as it is. Any other column count is
        /// neither changed nor saved.
        /// </summary>
        public static void Check_Annotation_Assignments_Definition(string filename, ref DataTable dt)
        {
            bool bSaveTable = false;
            switch(dt.Columns.Count)
            {
                case 5:             //proper table structure
                    break;
                case 4:             //column for flags missing
                    // add a column for the flags
                    dt.Columns.Add("AnnoSettingsFlag", typeof(Int32));
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["AnnoSettingsFlag"] = -1; //default value
                    }
                    bSaveTable = true;
                    break;
                
                default:
                    // error; returned value has different number of columns; perform normal error handling
                    break;
            }
            if (bSaveTable) CreateCSV_FromTable(dt, filename);
        }


    }
}
