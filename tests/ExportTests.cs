using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Revit.UI;
using Xunit;

namespace RevitToDWG.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Runs MangageConfigs on a view of the model (null: the sample) as the host runner does;
        /// the steps drive the export dialog, one per tick while it is enabled (the progress
        /// display and message boxes shown during an export are left to TestHost.Drive).
        /// </summary>
        internal static void Export(string view, string model, params Action<ExportDlg>[] steps)
        {
            string message;
            Result result = Result.Failed;
            int i = 0;
            TestHost.Drive(() =>
            {
                if (model == null)
                    result = TestHost.RunCommand("MangageConfigs", view, out message);
                else if (HostRunner.Host.Run(TestHost.Manifest, model, "MangageConfigs", view, out message, out result) != 0)
                    throw new Exception("host runner load failure");
            },
            f =>
            {
                ExportDlg d = f as ExportDlg;
                if (d == null || !d.Enabled) return;
                if (i == steps.Length) throw new Exception("export dialog still open after the last step");
                steps[i++](d);
            });
            Assert.Equal(Result.Succeeded, result);
        }

        /// <summary>
        /// A fresh data folder seeded by a first start, with the sample template and blocks in
        /// its Block_DWGS; current names the current configuration.
        /// </summary>
        private static string Seeded(out string export, string current = "AIA")
        {
            string data = TestHost.FreshDataDir(out export, current);
            Export("Level 1", null, d => d.Close());
            foreach (string file in Directory.GetFiles(Path.Combine(TestHost.Root, "stubs", "SampleModel", "Block_DWGS")))
                File.Copy(file, Path.Combine(data, "Block_DWGS", Path.GetFileName(file)), true);
            return data;
        }

        /// <summary>
        /// Sets AIA to use a template drawing and sheet layout in ConfigSettings.csv, as the General
        /// tab does.
        /// </summary>
        private static void UseTemplate(string data, string template, string layout = "")
        {
            string path = Path.Combine(data, "Configurations", "ConfigSettings.csv");
            string[] lines = File.ReadAllLines(path);
            List<string> header = lines[0].Split(';').Select(h => h.Split(':')[0]).ToList();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] row = lines[i].Split(';');
                if (row[0] != "AIA") continue;
                row[header.IndexOf("bDoTemplateDWG")] = "True";
                row[header.IndexOf("pathTemplateDrawing")] = template;
                row[header.IndexOf("LayoutName")] = layout;
                lines[i] = string.Join(";", row);
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// J1: exporting Level 1 with AIA set to the template writes one drawing, "Level 1.dwg",
        /// holding the template's blocks and the five walls as polylines on the walls' layer of
        /// the default layer table (AIA names no export setup); the GUID file is gone and the
        /// file is listed as exported.
        /// </summary>
        [Fact]
        public void FloorPlanIsMergedIntoTheTemplate()
        {
            string export;
            string data = Seeded(out export);
            UseTemplate(data, "Template.dwg");
            Export("Level 1", null, d => TestHost.Click(d, "butExport"), d => d.Close());

            Assert.Empty(TestHost.Messages);
            Assert.Equal(new[] { "Level 1.dwg" }, Directory.GetFiles(export).Select(Path.GetFileName));
            string target = Path.Combine(export, "Level 1.dwg");
            Assert.Equal(new[] { target }, ReviToDWG_App.dwgsExported.Select(p => p.Replace('\\', '/')).ToArray());
            using (Database db = new Database(false, true))
            {
                db.ReadDwgFile(target, FileShare.Read, true, "");
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    Assert.True(bt.Has("DoorTag") && bt.Has("TitleBlock"), "template blocks missing");
                    int walls = 0;
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                    {
                        Polyline pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                        if (pl != null && pl.Layer == "Walls") walls++;
                    }
                    Assert.Equal(5, walls);
                }
            }
        }

        /// <summary>
        /// J1: the sheet A101 merged into the template under a layout name the template lacks
        /// gets a new layout of that name (not Layout1).
        /// </summary>
        [Fact]
        public void SheetIsMergedIntoANewNamedLayout()
        {
            string export;
            string data = Seeded(out export);
            UseTemplate(data, "Template.dwg", "Sheet X");
            Export("A101", null, d => TestHost.Click(d, "butExport"), d => d.Close());

            Assert.Empty(TestHost.Messages);
            using (Database db = new Database(false, true))
            {
                db.ReadDwgFile(Path.Combine(export, "A101 - A101.dwg"), FileShare.Read, true, "");
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    DBDictionary layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                    Assert.True(layouts.Contains("Sheet X") && !layouts.Contains("Layout1"), "layout not named as asked");
                }
            }
        }

        /// <summary>
        /// An empty, a missing and an unwritable export folder (/proc takes no new file, not even
        /// from root) are each refused with their message.
        /// </summary>
        [Fact]
        public void ExportFolderIsChecked()
        {
            string export;
            TestHost.FreshDataDir(out export);
            Action<ExportDlg> exportTo(string dir) => d =>
            {
                TestHost.Get<TextBox>(d, "textDwgDir").Text = dir;
                TestHost.Click(d, "butExport");
            };
            Export("Level 1", null, exportTo(""), exportTo(Path.Combine(export, "missing")), exportTo("/proc"), d => d.Close());

            Assert.Equal(new[] { TestHost.Text("DWG_DIR_EMPTY"), TestHost.Text("DWG_DIR_ERROR"), TestHost.Text("DIR_NO_WRITE_ACCESS", "/proc") },
                TestHost.Messages);
        }

        /// <summary>
        /// Without a current configuration nothing is exported (EXP_CONF_MISSING); a schedule view
        /// (the sample has none: a copy of it gains one) can't go to DWG (CANT_EXPORT_VIEW_TYPE).
        /// </summary>
        [Fact]
        public void ExportNeedsConfigurationAndPrintableView()
        {
            string export;
            TestHost.FreshDataDir(out export, "Missing");
            Export("Level 1", null, d => TestHost.Click(d, "butExport"), d => d.Close());
            Assert.Equal(new[] { TestHost.Text("EXP_CONF_MISSING") }, TestHost.Messages);

            TestHost.FreshDataDir(out export);
            string model = Path.Combine(TestHost.NewDir(), "schedule.rvt-text");
            File.WriteAllText(model, File.ReadAllText(TestHost.Model) + "\nview; id=13; name=Door Schedule; type=Schedule\n");
            Export("Door Schedule", model, d => TestHost.Click(d, "butExport"), d => d.Close());
            Assert.Equal(new[] { TestHost.Text("CANT_EXPORT_VIEW_TYPE") }, TestHost.Messages);
            Assert.Empty(Directory.GetFiles(export));
        }

        /// <summary>
        /// A template that is no drawing fails the merge: MERGE_FAILED, and neither the target nor
        /// the GUID file is left, nothing is listed.
        /// </summary>
        [Fact]
        public void CorruptTemplateFailsTheMerge()
        {
            string export;
            string data = Seeded(out export);
            File.WriteAllText(Path.Combine(data, "Block_DWGS", "Template.dwg"), "not a drawing");
            UseTemplate(data, "Template.dwg");
            Export("Level 1", null, d => TestHost.Click(d, "butExport"), d => d.Close());

            Assert.Equal(new[] { TestHost.Text("MERGE_FAILED") }, TestHost.Messages);
            Assert.Empty(Directory.GetFiles(export));
            Assert.Empty(ReviToDWG_App.dwgsExported);
        }
    }
}
