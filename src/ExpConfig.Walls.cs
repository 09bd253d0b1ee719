/*
 * Handles the wall and material part of the ExpConfig form. Material classes are read from the
 * active Revit document, and three change flags (overrides, material assignments, material
 * settings) drive both the Apply button and bChangesMade. update_tabLayerWalls writes back only
 * the parts whose flag is set: the settings file, Material_Assignments.csv and
 * Wall_Assignments.csv in the current configuration directory. bInInit suppresses change tracking
 * while the form fills its controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using ListBox = System.Windows.Forms.ListBox;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitToDWG
{
    public partial class ExpConfig : Form
    {
        enum tabs
        {
            UNDEFINED = -1,
            GENERAL = 0,
            LAYER_ASSIGNMENT = 1,
            SYMBOLS = 2,
            MATERIAL = 3,
            ANNOTATIONS = 4,
            DOORS = 5
        }

        /// <summary>
        /// Adds each distinct MaterialClass once, as both key and value; keys already in the
        /// caller's dictionary are kept, so it may arrive pre-filled.
        /// </summary>
        private void getMaterials(ref Dictionary<string, string> result)
        {
            IEnumerable<Material> matIterator = new FilteredElementCollector(ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document)
                    .OfClass(typeof(Material))
                    .Cast<Material>();

            String matClass;

            foreach (Material e in matIterator)
            {
                matClass = e.MaterialClass;

                if (!result.ContainsKey(matClass))
                    result.Add(matClass, matClass);
            }
        }

        private void ChangeEnableModeButApply()
        {
            // Apply stays enabled while any of the three flags is set.
            this.butApply.Enabled = (bOverridesChanged || bMatAssignmentsChanged) || bMatSettingsChanged;
        }


        private void saveWallOverrids()
        {

        }

        private void saveMatAssignments()
        {

        }

        private void checkMod_tabLayerWalls()
        {
            // Edits made while bInInit is set are not counted as changes.
            if (bInInit)
                return;

            bChangesMade = (bOverridesChanged || bMatAssignmentsChanged) || bMatSettingsChanged;
        }

        private bool check_tabLayerWalls()
        {
            bool ret = true;

            return ret;
        }
        private void update_tabLayerWalls()
        {
            DataRow myRow;

            // File names are appended directly to this string, so it is expected to end with a
            // path separator.
            String curDir = ReviToDWG_App.configManager.getCurConfigDir();

            if (bMatSettingsChanged)
            {
                curSetting.setbDoWallLayers(radioWallLayers.Checked);
                ReviToDWG_App.configManager.UpdateSettingsToFile();
            }
            if (bMatAssignmentsChanged)
            {

                String csvMatt = curDir + "Material_Assignments.csv";

                List<String> strColInfo = new List<String>() { "MatClass", "Code" };

                Utils.saveAssignments(strColInfo, ref dgMat, csvMatt, ref unsusedParameterAttAssignments);
            }
            if (bOverridesChanged)
            {
                String fileName = curDir + "Wall_Assignments.csv";

                int matchIndex = -1;

                String wallTypeName, matClass;

                // Merges the grid into dtWallAssignments by wall type name: a matching row has its
                // MatClass overwritten, an unknown type is appended, and table rows with no grid
                // row are kept. For example, a grid row "Basic 200"/"Concrete" over a stored
                // "Brick" becomes "Concrete".
                foreach (DataGridViewRow row in dgvWalls.Rows)
                {
                    matchIndex = -1;
                    // An empty class cell (a stored class unknown here) keeps the stored row.
                    if (row.Cells[1].Value == null) continue;
                    // Column 0 holds the wall type name and column 1 the material class; column 0
                    // must be non-null here.
                    wallTypeName = row.Cells[0].Value.ToString();
                    matClass = row.Cells[1].Value.ToString();


                    // Linear search; only the first row whose Type compares equal is used.
                    for (int i = 0; i < dtWallAssignments.Rows.Count; ++i)
                    {
                        myRow = dtWallAssignments.Rows[i];
                        if (myRow["Type"].ToString().CompareTo(wallTypeName) == 0)
                        {
                            matchIndex = i;
                            break;
                        }
                    }

                    if (matchIndex != -1)
                    {
                        dtWallAssignments.Rows[matchIndex]["MatClass"] = matClass;
                    }
                    else
                    {
                        DataRow newRow = dtWallAssignments.NewRow();
                        newRow["Type"] = wallTypeName;
                        newRow["MatClass"] = matClass;

                        dtWallAssignments.Rows.Add(newRow);
                    }
                }

                // The whole table, including rows kept from before, is rewritten to the CSV.
                Utils.CreateCSV_FromTable(dtWallAssignments, fileName);
            }
        }

        private void dgMat_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (bInInit)
                return;

            // Adding or removing a material grid row after initialization marks the assignments as
            // changed and re-evaluates Apply.
            bMatAssignmentsChanged = true;
            ChangeEnableModeButApply();
        }

        private void dgMat_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (bInInit)
                return;

            bMatAssignmentsChanged = true;
            ChangeEnableModeButApply();
        }


    }
}
