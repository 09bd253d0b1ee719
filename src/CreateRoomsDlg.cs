using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
// for AutoCAD:
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using revitDB = Autodesk.Revit.DB;

namespace RevitToDWG
{
    /// <summary>
    /// Dialog of the CreateSpaces command. It writes the rooms placed in the active floor plan as
    /// closed polylines into a drawing named after the view in the export folder: the outer
    /// boundary of each room on the space layer, each hole on the subtraction layer.
    /// </summary>
    public partial class CreateRoomsDlg : Form
    {
        private revitDB.Document doc = null;
        private revitDB.View view = null;
        private ConfigSettings curSetting = null;
        // Drawing units per foot: the exported drawing is in the model's length unit.
        private double unitsPerFoot = 1.0;

        /// <summary>
        /// Sets the localized texts; the document is read on Load.
        /// </summary>
        public CreateRoomsDlg()
        {
            InitializeComponent();
            this.Text = ReviToDWG_App.rm.GetString("DLG_SPACES", ReviToDWG_App.curCulture);
            butSettings.Text = ReviToDWG_App.rm.GetString("BUT_SPACES", ReviToDWG_App.curCulture);
            toolTip.SetToolTip(butCreate, ReviToDWG_App.rm.GetString("TOOL_TIP_SPACES", ReviToDWG_App.curCulture));
        }

        private void CreateRoomsDlg_Load(object sender, EventArgs e)
        {
            // The command sets gCommandData only after it has constructed the dialog, so the
            // document is read here and not in the constructor.
            UIDocument uidoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
            doc = uidoc.Document;
            view = uidoc.ActiveView;
            unitsPerFoot = 304.8 / ExportDlg.getLayoutScale(doc);
            readSettings();
        }

        /// <summary>
        /// Takes the current configuration. The polylines are written only when it exports spaces:
        /// otherwise the export settings leave the space layers unset, so the action is disabled.
        /// </summary>
        private void readSettings()
        {
            curSetting = ReviToDWG_App.configManager.GetCurSetting();
            butCreate.Enabled = curSetting != null && curSetting.getExportSpaces();
        }

        private void butSettings_Click(object sender, EventArgs e)
        {
            ExpConfig dlg = new ExpConfig();
            dlg.ShowDialog();
            // A moved data folder holds other configurations, which are read again.
            if (dlg.bConfigPathChanged) ReviToDWG_App.configManager.readConfigSettings();
            readSettings();
        }

        private void butCreate_Click(object sender, EventArgs e)
        {
            // Rooms without a location are not placed and have no boundary.
            List<Room> rooms = new List<Room>();
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            collector.OfCategory(BuiltInCategory.OST_Rooms);
            foreach (revitDB.Element elem in collector)
            {
                Room room = elem as Room;
                if (room != null && room.Location is LocationPoint) rooms.Add(room);
            }
            if (rooms.Count == 0)
            {
                Utils.MsgForm("NO_SPACES_FOUND");
                return;
            }

            string dwgDir = "";
            if (!ReviToDWG_App.registry.getDwgDir(ref dwgDir))
            {
                Utils.MsgForm("DWG_DIR_EMPTY");
                return;
            }
            if (!Directory.Exists(dwgDir))
            {
                Utils.MsgForm("DWG_DIR_ERROR");
                return;
            }
            string dwgPath = dwgDir.TrimEnd('\\') + "\\" + view.Name + ".dwg";

            int nPlines = 0;
            bool bError = false;
            // A drawing already exported for this view takes the polylines beside its entities;
            // it is read with ReadWrite sharing because it is saved back to the same path.
            bool bExists = File.Exists(dwgPath);
            using (Database db = new Database(!bExists, true))
            {
                if (bExists)
                {
                    try
                    {
                        db.ReadDwgFile(dwgPath, System.IO.FileShare.ReadWrite, true, "");
                    }
                    catch
                    {
                        Utils.MsgForm("ERR_PROC_DWG");
                        return;
                    }
                }
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = db;
                using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord ms = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        ObjectId idLayerSpace = AcadUtils.getLayerId(trans, db, curSetting.getLayerSpace(), curSetting.getColLayerSpace());
                        ObjectId idLayerSub = AcadUtils.getLayerId(trans, db, curSetting.getLayerSubtraction(), curSetting.getColLayerSub());

                        List<spaceStruct> spaces = new List<spaceStruct>();
                        foreach (Room room in rooms)
                        {
                            spaceStruct space = null;
                            try
                            {
                                space = createSpace(room, trans, ms, idLayerSpace, idLayerSub);
                            }
                            catch
                            {
                                space = null;
                            }
                            if (space == null)
                            {
                                bError = true;
                                continue;
                            }
                            spaces.Add(space);
                            nPlines += 1 + space.idsIslands.Count;
                        }
                        trans.Commit();
                    }
                    catch
                    {
                        // Without the layers no room can be written; the transaction is not
                        // committed.
                        bError = true;
                        nPlines = 0;
                    }
                }

                if (bError) Utils.MsgForm("ERR_CR_SPACE");
                if (nPlines == 0)
                {
                    Utils.MsgForm("NO_SPACE_PLINES");
                    return;
                }

                try
                {
                    db.SaveAs(dwgPath, DwgVersion.AC1027);
                }
                catch
                {
                    Utils.MsgForm("ERR_SAVE_DRAWING");
                    return;
                }
            }

            Utils.MsgFormatString("MSG_SPACES_CREATED", nPlines.ToString());
            Utils.MsgForm("WARN_ERASE_PLINES");
        }

        /// <summary>
        /// Writes one room: its first boundary loop, the outer one, as the space outline and each
        /// further loop as an island. Returns null, having written nothing, when a loop has fewer
        /// than three points.
        /// </summary>
        private spaceStruct createSpace(Room room, Autodesk.AutoCAD.DatabaseServices.Transaction trans, BlockTableRecord ms, ObjectId idLayerSpace, ObjectId idLayerSub)
        {
            IList<IList<BoundarySegment>> loops = room.GetBoundarySegments(new SpatialElementBoundaryOptions());
            if (loops == null || loops.Count == 0) return null;

            // Each segment adds its start point; the polyline is closed back to the first one.
            List<List<Point2d>> loopPoints = new List<List<Point2d>>();
            foreach (IList<BoundarySegment> loop in loops)
            {
                List<Point2d> pts = new List<Point2d>();
                foreach (BoundarySegment seg in loop)
                {
                    XYZ pt = seg.GetCurve().GetEndPoint(0);
                    pts.Add(new Point2d(pt.X * unitsPerFoot, pt.Y * unitsPerFoot));
                }
                if (pts.Count < 3) return null;
                loopPoints.Add(pts);
            }

            XYZ ptLoc = (room.Location as LocationPoint).Point;
            spaceStruct space = new spaceStruct(addPolyline(trans, ms, loopPoints[0], idLayerSpace), new Point3d(ptLoc.X * unitsPerFoot, ptLoc.Y * unitsPerFoot, ptLoc.Z * unitsPerFoot));
            for (int i = 1; i < loopPoints.Count; i++)
            {
                space.idsIslands.Add(addPolyline(trans, ms, loopPoints[i], idLayerSub));
            }
            return space;
        }

        private ObjectId addPolyline(Autodesk.AutoCAD.DatabaseServices.Transaction trans, BlockTableRecord ms, List<Point2d> pts, ObjectId idLayer)
        {
            Polyline pl = new Polyline(pts.Count);
            for (int i = 0; i < pts.Count; i++)
            {
                pl.AddVertexAt(i, pts[i], 0, 0, 0);
            }
            pl.Closed = true;
            pl.LayerId = idLayer;
            ObjectId id = ms.AppendEntity(pl);
            trans.AddNewlyCreatedDBObject(pl, true);
            return id;
        }

        private void butClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
