using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Xunit;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// J4: the layer standard editor and its dialogs, driven through their own handlers on the
    /// sample model, and the layer names that ExpConfig builds from the standard.
    /// </summary>
    public class LayerStdTests
    {
        /// <summary>
        /// A standard made by New (as ExpConfig opens it) and saved is read back equal, also by a
        /// second read and with User's Values cell emptied (Any), and again after ExpConfig's Edit
        /// has opened and saved it unchanged.
        /// </summary>
        [Fact]
        public void NewStandardIsReadBackEqual()
        {
            string baseDir = Start();
            MakeStandard(null);
            string file = Path.Combine(baseDir, "LayerStandards", "TST.csv");
            File.WriteAllText(file, File.ReadAllText(file).Replace(";Any;", ";;"));
            for (int edit = 0; edit < 2; edit++)
            {
                LayerStandard ls = Read();
                ls.read();
                // name, values, fixed size, omittable, automatic, structural
                Assert.Equal("Disc,Constant,False,False,False,False|Major,FixedList,True,False,True,True|Minor,ContextList,True,True,False,False|User,Any,False,False,False,False",
                    string.Join("|", ls.Select(c => string.Join(",", c.getComponentName(), c.getValues(), c.isFixedSize(), c.isOmittable(), c.isAutomatic(), c.isStructural()))));
                DataTable st;
                ls.getStructuralComponentData(out st);
                Assert.Equal("A|WALL,Walls;DOOR,Doors|WALL,FULL,Full height|WALL,Walls;DOOR,Doors|True,WALL;False,DOOR", string.Join("|", Rows(ls.getComponentValuesTable("Disc")),
                    Rows(ls.getComponentValuesTable("Major")), Rows(ls.getComponentValuesTable("Minor")), Rows(ls.getMappingTable("Major")), Rows(st)));
                UseStandard("TST");
                TestHost.Drive(() => { using (var d = new ExpConfig()) d.ShowDialog(); }, TestHost.Steps(f => TestHost.Click(f, "butEditLayerStd"),
                    f => Get<Button>(f, "butSave").PerformClick(), f => f.Close()));
            }
            Assert.False(File.Exists(Path.Combine(baseDir, "LayerStandards", "__StructuralComponent.csv")));
        }

        /// <summary>
        /// Save refuses a duplicate or empty component name, a zero length and a missing delimiter
        /// with its message and writes nothing; a folder that can't be made is reported.
        /// </summary>
        [Fact]
        public void RefusedStandardShowsItsMessageAndSavesNothing()
        {
            string baseDir = Start();
            var cases = new (Action<DataGridView> bad, string msg)[]
            {
                (g => TypeIn(g, 3, 0, "Disc"), L("COMP_NAME_DUPLICAT")),
                (g => TypeIn(g, 3, 0, ""), L("COMP_NAME_EMPTY")),
                (g => TypeIn(g, 1, 1, "0"), L("LENGTH_ZERO")),
                (g => TypeIn(g, 0, 3, ""), string.Format(L("DELIMITER_MISSING"), "Disc", "")),
            };
            foreach (var c in cases)
            {
                MakeStandard(c.bad);
                Assert.Equal(new[] { c.msg }, TestHost.Messages);
            }
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(baseDir, "LayerStandards"), "TST*"));

            File.WriteAllText(Path.Combine(baseDir, "LayerStandards", "TST"), "");
            MakeStandard(null);
            Assert.Equal(string.Format(L("DIR_CREATE_PROBLEM"), baseDir + "\\LayerStandards\\TST\\"), TestHost.Messages[0]);

            // ExpConfig's rename of the standard in use to the name of another standard's folder.
            Directory.CreateDirectory(Path.Combine(baseDir, "LayerStandards", "Taken"));
            TestHost.Drive(() => { using (var d = new ExpConfig()) d.ShowDialog(); }, TestHost.Steps(f =>
            {
                Get<TextBox>(f, "textLayerStandardName").Text = "Taken";
                TestHost.Click(f, "butLstdRename");
            }, f => f.Close()));
            Assert.Equal(new[] { string.Format(L("LAYER_CONF_ALREADY_EXISTS"), "Taken") }, TestHost.Messages);
            Assert.True(File.Exists(Path.Combine(baseDir, "LayerStandards", "AIA.csv")));
        }

        /// <summary>
        /// In the context list dialog of Minor (fixed size, omittable), Import splits the export
        /// setup's layer names into context and value; a typed value is cut to the length and
        /// keeps layer-name characters only; both are saved.
        /// </summary>
        [Fact]
        public void ContextListImportAndTypingFillTheValues()
        {
            Start();
            MakeStandard(null);
            UseStandard("TST");
            LayerStdDlg dlg = null;
            int step = 0;
            TestHost.Drive(() => { using (dlg = new LayerStdDlg(ReviToDWG_App.configManager.getLayerStandard("TST"), false)) dlg.ShowDialog(); }, f =>
            {
                if (step == 0 && f is LayerStdDlg)
                {
                    step++;
                    Click(Get<DataGridView>(dlg, "dgv"), 2, 8);
                    Button import = Get<Button>(TestHost.FormsOf<ContextListValuesDlg>().Last(), "butImp");
                    import.BeginInvoke(new Action(() => import.PerformClick()));
                }
                else if (step == 1 && f is LayerComponentsImport)
                {
                    step++;
                    Get<Button>(f, "butOK").PerformClick();
                }
                else if (step == 2 && f is ContextListValuesDlg)
                {
                    step++;
                    DataGridView g = Get<DataGridView>(f, "dataGridView");
                    g.CurrentCell = g.Rows[0].Cells[1];
                    g.BeginEdit(true);
                    Control box = g.EditingControl;
                    box.Text = "";
                    foreach (char ch in "AB*CDE")  // WM_CHAR, as a key typed
                        Raise(box, "WndProc", Message.Create(box.Handle, 0x0102, (IntPtr)ch, IntPtr.Zero));
                    g.EndEdit();
                    Get<Button>(f, "butSave").PerformClick();
                    dlg.BeginInvoke(new Action(() => Get<Button>(dlg, "butSave").PerformClick()));
                }
            });
            Assert.Equal("WALL,ABCD,Full height;WALL,EDGE,;DOOR,FRAM,;DOOR,IDEN,;GLAZ,GLAS,;GLAZ,FRAM,;GLAZ,IDEN,;AREA,PATT,;AREA,IDEN,;ANNO,TTLB,",
                Rows(Read().getComponentValuesTable("Minor")));
        }

        /// <summary>
        /// With the standard in use, the layer assignment tab builds the name of Walls from it,
        /// shows it again on return and OK writes it.
        /// </summary>
        [Fact]
        public void LayerAssignmentTabBuildsNameFromStandard()
        {
            string baseDir = Start();
            MakeStandard(null);
            UseStandard("TST");
            string built = null;
            TestHost.Drive(() => { using (var d = new ExpConfig()) d.ShowDialog(); }, f =>
            {
                if (built != null || !(f is ExpConfig)) return;
                Get<TabControl>(f, "propSheet").SelectedTab = Get<TabPage>(f, "tabLayerGeneral");
                TreeView tree = Get<TreeView>(f, "treeLayer");
                TableLayoutPanel table = Get<TableLayoutPanel>(f, "tableLayersProjection");
                tree.SelectedNode = Node(tree.Nodes, "Walls");
                ComboBox minor = (ComboBox)table.GetControlFromPosition(1, 3);
                minor.SelectedItem = minor.Items.Cast<object>().FirstOrDefault(i => i.ToString() == "FULL|Full height");
                built = table.GetControlFromPosition(1, table.RowCount - 1).Text;
                tree.SelectedNode = Node(tree.Nodes, "Model");
                tree.SelectedNode = Node(tree.Nodes, "Walls");
                Get<Button>(f, "butOK").PerformClick();
            });
            Assert.Equal("A-WALL-FULL", built);
            Assert.Contains(File.ReadAllLines(Path.Combine(baseDir, "Configurations", "AIA", "LayerAssignments.csv")), l => l.StartsWith("-2000011;0;0;A-WALL-FULL;"));
        }

        /// <summary>
        /// In a new standard's editor: the values button of a row without name or length opens
        /// nothing, the name box takes letters while the current cell is a length, and ContextList
        /// on the first row is refused and the row keeps its type.
        /// </summary>
        [Fact]
        public void EditorRefusesOnlyWhatItMust()
        {
            Start();
            LayerStdDlg dlg = null;
            string name = null;
            object type = null;
            TestHost.Drive(() => { using (dlg = new LayerStdDlg(null, true)) dlg.ShowDialog(); }, TestHost.Steps(f =>
            {
                DataGridView g = Get<DataGridView>(dlg, "dgv");
                g.Rows.Add();
                Pick(g, 0, 7, L("L_STD_VALUE_FixedList"));
                Click(g, 0, 8);
                g.CurrentCell = g.Rows[0].Cells[1];
                TextBox box = Get<TextBox>(dlg, "textBoxLayerStd");
                box.Focus();
                foreach (char ch in "A1")
                    Raise(box, "WndProc", Message.Create(box.Handle, 0x0102, (IntPtr)ch, IntPtr.Zero));
                name = box.Text;
                dlg.BeginInvoke(new Action(() => Pick(g, 0, 7, L("L_STD_VALUE_ContextList"))));
            }, f =>
            {
                type = Get<DataGridView>(dlg, "dgv").Rows[0].Cells[7].Value;
                f.Close();
            }));
            Assert.Equal("A1", name);
            Assert.Equal(new[] { L("CONTEXT_NOT_ALLOW") }, TestHost.Messages);
            Assert.Equal(L("L_STD_VALUE_FixedList"), type);
        }

        /// <summary>
        /// A fixed-size component without a delimiter, not the last, keeps its whole value.
        /// </summary>
        [Fact]
        public void FixedComponentWithoutDelimiterKeepsItsValue()
        {
            Start();
            MakeStandard(g => { TypeIn(g, 0, 3, ""); g.Rows[0].Cells[2].Value = true; });
            Assert.Equal("A", Read().getComponent("Disc").getCorrectLayerName("A"));
        }

        private static T Get<T>(object o, string name)
        {
            return TestHost.Get<T>(o, name);
        }

        private static string Start()
        {
            string exportDir, msg;
            string baseDir = TestHost.FreshDataDir(out exportDir);
            TestHost.RunCommand("CreateSpaces", "Section 1", out msg);
            ReviToDWG_App.gCommandData = new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application(),
                new UIDocument(RevitStandIn.ModelFile.Open(TestHost.Model, "Level 1"))));
            return baseDir;
        }

        /// <summary>The current configuration takes the standard, as the General tab's Apply does.</summary>
        private static void UseStandard(string name)
        {
            ReviToDWG_App.configManager.GetCurSetting().setLayerStandardName(name);
            ReviToDWG_App.configManager.UpdateSettingsToFile();
        }

        private static LayerStandard Read()
        {
            LayerStandard ls = new LayerStandard();
            ls.setName("TST", false);
            ls.read();
            return ls;
        }

        private static string Rows(DataTable t)
        {
            return string.Join(";", t.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        private static string L(string key)
        {
            return ReviToDWG_App.rm.GetString(key, ReviToDWG_App.curCulture);
        }

        /// <summary>Calls a protected method of a control (an On... event raiser or WndProc).</summary>
        private static void Raise(Control c, string method, object arg)
        {
            MethodInfo m = null;
            for (Type t = c.GetType(); m == null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { arg.GetType() }, null)
                    ?? t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { arg.GetType().MakeByRefType() }, null);
            m.Invoke(c, new[] { arg });
        }

        private static void TypeIn(DataGridView g, int row, int col, string text)
        {
            g.CurrentCell = g.Rows[row].Cells[col];
            g.BeginEdit(true);
            g.EditingControl.Text = text;
            g.EndEdit();
        }

        /// <summary>Picks an item of a combo cell and closes its drop-down.</summary>
        private static void Pick(DataGridView g, int row, int col, string text)
        {
            g.CurrentCell = g.Rows[row].Cells[col];
            g.BeginEdit(true);
            ((ComboBox)g.EditingControl).SelectedItem = text;
            Raise(g.EditingControl, "OnDropDownClosed", EventArgs.Empty);
            g.EndEdit();
        }

        /// <summary>Clicks a cell; a check box cell is ticked as the click does.</summary>
        private static void Click(DataGridView g, int row, int col)
        {
            g.CurrentCell = g.Rows[row].Cells[col];
            if (g.CurrentCell is DataGridViewCheckBoxCell)
            {
                ((IDataGridViewEditingCell)g.CurrentCell).EditingCellFormattedValue = true;
                Raise(g, "OnCellContentClick", new DataGridViewCellEventArgs(col, row));
                g.EndEdit();
            }
            else
                Raise(g, "OnCellClick", new DataGridViewCellEventArgs(col, row));
        }

        private static TreeNode Node(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode n in nodes)
            {
                TreeNode found = n.Text == text ? n : Node(n.Nodes, text);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Makes the standard TST in LayerStdDlg opened as by ExpConfig's New: Disc (Constant A),
        /// Major (fixed FixedList, automatic, WALL mapped to Walls), Minor (fixed omittable
        /// ContextList WALL/FULL, a key typed into its empty list first), User (Any); Major is
        /// structural WALL / non-structural DOOR before User's length is edited; then bad(grid) and
        /// Save.
        /// </summary>
        private static void MakeStandard(Action<DataGridView> bad)
        {
            LayerStdDlg dlg = null;
            TestHost.Drive(() => { using (dlg = new LayerStdDlg(null, true)) dlg.ShowDialog(); }, f =>
            {
                DataGridView g = Get<DataGridView>(dlg, "dgv");
                if (!(f is LayerStdDlg) || g.Rows.Count > 1) return;
                TextBox name = Get<TextBox>(dlg, "textBoxLayerStd");
                foreach (char ch in "TST")  // typed: the form's key filter sees each key
                    Raise(name, "WndProc", Message.Create(name.Handle, 0x0102, (IntPtr)ch, IntPtr.Zero));
                string[] rows = { "Disc,1,False,-,False,Constant,Constant", "Major,4,True,-,False,UserDefinedPerCategory,FixedList",
                                  "Minor,4,True,-,True,UserDefinedPerCategoryAndRepresentation,ContextList", "User,3,False,,False,UserDefinedPerExport,Any" };
                for (int r = 0; r < rows.Length; r++)
                {
                    string[] c = rows[r].Split(',');
                    g.Rows.Add();
                    TypeIn(g, r, 0, c[0]);
                    TypeIn(g, r, 1, c[1]);
                    TypeIn(g, r, 3, c[3]);
                    if (bool.Parse(c[2])) g.Rows[r].Cells[2].Value = true;  // a box never ticked holds no value
                    g.Rows[r].Cells[4].Value = false;
                    g.Rows[r].Cells[5].Value = bool.Parse(c[4]);
                    Pick(g, r, 6, L("L_CONTEXT_OPT_" + c[5]));
                    Pick(g, r, 7, L("L_STD_VALUE_" + c[6]));
                }
                Click(g, 0, 8);
                Form v = TestHost.FormsOf<LayerStdConstantValueDlg>().Last();
                Get<TextBox>(v, "textValue").Text = "A";
                Get<Button>(v, "butSave").PerformClick();
                Click(g, 1, 8);
                v = TestHost.FormsOf<LayerStdListValuesDlg>().Last();
                Get<DataGridView>(v, "dataGridView").Rows.Add("WALL", "Walls");
                Get<DataGridView>(v, "dataGridView").Rows.Add("DOOR", "Doors");
                Get<Button>(v, "butSave").PerformClick();
                Click(g, 1, 9);
                Click(g, 1, 10);
                v = TestHost.FormsOf<RevitMappingsDlg>().Last();
                DataGridView values = Get<DataGridView>(v, "dgvLayerStd"), revit = Get<DataGridView>(v, "dgvRevitElements");
                foreach (int value in new[] { 0, 1 })
                {
                    values.CurrentCell = values.Rows[value].Cells[0];
                    Click(revit, revit.Rows.Cast<DataGridViewRow>().First(x => new[] { "Walls", "Doors" }[value].Equals(x.Cells[1].Value)).Index, 0);
                }
                Get<Button>(v, "butSave").PerformClick();
                Click(g, 2, 8);
                v = TestHost.FormsOf<ContextListValuesDlg>().Last();
                DataGridView list = Get<DataGridView>(v, "dataGridView");
                Raise(list, "WndProc", Message.Create(list.Handle, 0x0102, (IntPtr)'x', IntPtr.Zero));
                list.Rows.Add("WALL", "FULL", "Full height");
                Get<Button>(v, "butSave").PerformClick();
                ComboBox sc = Get<ComboBox>(dlg, "comboBoxStructural");
                sc.SelectedIndex = sc.Items.IndexOf("Major");
                foreach (var v2 in new[] { ("comboBoxStructuralValue", "WALL|Walls"), ("comboBoxNonStructuralValue", "DOOR|Doors") })
                {
                    ComboBox c2 = Get<ComboBox>(dlg, v2.Item1);
                    c2.SelectedItem = c2.Items.Cast<object>().First(x => x.ToString() == v2.Item2);
                }
                TypeIn(g, 3, 1, "3");
                if (bad != null) bad(g);
                // Posted, so that its message boxes are answered; a refused standard is cancelled.
                dlg.BeginInvoke(new Action(() =>
                {
                    Get<Button>(dlg, "butSave").PerformClick();
                    if (dlg.Visible) Get<Button>(dlg, "butCancel").PerformClick();
                }));
            });
        }
    }
}
