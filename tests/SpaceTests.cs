using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.UI;
using Xunit;

namespace RevitToDWG.Tests
{
    public class SpaceTests
    {
        /// <summary>
        /// Runs CreateSpaces on a view, clicks the dialog's action and then closes the dialog.
        /// </summary>
        private static void CreateSpaces(string view)
        {
            string message = null;
            Result result = Result.Failed;
            TestHost.Drive(() => result = TestHost.RunCommand("CreateSpaces", view, out message),
                TestHost.Steps(f => TestHost.Click(f, "butCreate"), f => f.Close()));
            Assert.Equal(Result.Succeeded, result);
        }

        /// <summary>
        /// Describes each model space entity of a drawing.
        /// </summary>
        private static List<string> ModelSpace(string file, Func<Transaction, DBObject, string> describe)
        {
            List<string> found = new List<string>();
            using (Database db = new Database(false, true))
            {
                db.ReadDwgFile(file, FileShare.Read, true, "");
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                        found.Add(describe(tr, tr.GetObject(id, OpenMode.ForRead)));
                }
            }
            return found;
        }

        /// <summary>
        /// J6: the two rooms of Level 1 (one with a hole) give two closed polylines on the space
        /// layer with its colour and one on the subtraction layer, in "Level 1.dwg" as the export
        /// wrote it: in its unit, inside the exterior walls (1.05 ft thick) on every side.
        /// </summary>
        [Fact]
        public void RoomsBecomeClosedPolylinesOnTheSpaceLayers()
        {
            string export;
            TestHost.FreshDataDir(out export);
            ExportTests.Export("Level 1", null, d => TestHost.Click(d, "butExport"), d => d.Close());
            CreateSpaces("Level 1");

            ConfigSettings cs = ReviToDWG_App.configManager.GetCurSetting();
            string space = cs.getLayerSpace() + " " + cs.getColLayerSpace() + " True";
            List<string> expected = new List<string> { space, space, cs.getLayerSubtraction() + " " + cs.getColLayerSub() + " True" };
            Extents3d walls = new Extents3d(), rooms = new Extents3d();
            List<string> found = ModelSpace(Path.Combine(export, "Level 1.dwg"), (tr, o) =>
            {
                Polyline pl = o as Polyline;
                if (pl != null && pl.Layer == "Walls") walls.AddExtents(pl.GeometricExtents);
                if (pl == null || (pl.Layer != cs.getLayerSpace() && pl.Layer != cs.getLayerSubtraction())) return null;
                rooms.AddExtents(pl.GeometricExtents);
                LayerTableRecord layer = (LayerTableRecord)tr.GetObject(pl.LayerId, OpenMode.ForRead);
                return pl.Layer + " " + layer.Color.EntityColor.ColorIndex + " " + pl.Closed;
            });
            found.RemoveAll(d => d == null);
            expected.Sort(StringComparer.Ordinal);
            found.Sort(StringComparer.Ordinal);
            Assert.Equal(expected, found);
            Assert.Equal(TestHost.Text("MSG_SPACES_CREATED", 3), TestHost.Messages[0]);
            double[] gaps = { rooms.MinPoint.X - walls.MinPoint.X, rooms.MinPoint.Y - walls.MinPoint.Y, walls.MaxPoint.X - rooms.MaxPoint.X, walls.MaxPoint.Y - rooms.MaxPoint.Y };
            Assert.All(gaps, g => Assert.Equal(1.05 * 304.8, g, 6));
        }

        /// <summary>
        /// A drawing already written for the view keeps its entities and takes the polylines.
        /// </summary>
        [Fact]
        public void DrawingOfTheViewKeepsItsEntities()
        {
            string export;
            TestHost.FreshDataDir(out export);
            File.Copy(Path.Combine(TestHost.Root, "stubs", "SampleModel", "Block_DWGS", "DoorTag.dwg"), Path.Combine(export, "Level 1.dwg"));
            CreateSpaces("Level 1");

            List<string> found = ModelSpace(Path.Combine(export, "Level 1.dwg"), (tr, o) => o.GetType().Name);
            Assert.Equal(4, found.FindAll(t => t == "Line").Count);
            Assert.Equal(3, found.FindAll(t => t == "Polyline").Count);
        }

        /// <summary>
        /// A floor plan without rooms gives NO_SPACES_FOUND and writes no drawing.
        /// </summary>
        [Fact]
        public void FloorPlanWithoutRoomsWritesNothing()
        {
            string export;
            TestHost.FreshDataDir(out export);
            CreateSpaces("Level 2");

            Assert.Equal(new[] { TestHost.Text("NO_SPACES_FOUND") }, TestHost.Messages);
            Assert.Empty(Directory.GetFiles(export));
        }
    }
}
