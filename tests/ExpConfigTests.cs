using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using ComboBox = System.Windows.Forms.ComboBox;
using Form = System.Windows.Forms.Form;
using TextBox = System.Windows.Forms.TextBox;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// J3: each tab of the export settings dialog, driven through its own handlers on the sample
    /// model, writes its edit to the configuration's files, and reopening the dialog shows it.
    /// </summary>
    public class ExpConfigTests
    {
        /// <summary>
        /// General: refusals of an empty space layer and a colour outside 0-255, then the template
        /// (a bare name in Block_DWGS) with its layout, the space layer and colour, the DWG export
        /// setup, units and xrefs are written to ConfigSettings.csv and shown again.
        /// </summary>
        [Fact]
        public void GeneralTabWritesConfigSettings()
        {
            string data = Start();
            string settings = Path.Combine(data, "Configurations", "ConfigSettings.csv");
            string seed = File.ReadAllText(settings);
            List<string> refusals = null;
            Dialog(On(f =>
            {
                Get<TextBox>(f, "textLayerSpacePoly").Text = "";
                Get<Button>(f, "butApply").PerformClick();
                Get<TextBox>(f, "textLayerSpacePoly").Text = "A-AREA-SPCE";
                Get<TextBox>(f, "textColSpacePoly").Text = "256";
                Get<Button>(f, "butApply").PerformClick();
                refusals = TestHost.Messages.ToList();
                Assert.Equal(seed, File.ReadAllText(settings));
                Get<TextBox>(f, "textColSpacePoly").Text = "5";
                Get<CheckBox>(f, "checkTemplate").Checked = true;
                Get<RichTextBox>(f, "richTextTemplateDwg").Text = "Template.dwg";
                Get<ComboBox>(f, "comboExportSettings").SelectedItem = "Setup AIA";
                Get<ComboBox>(f, "comboUnit").SelectedIndex = 3;
                Get<CheckBox>(f, "checkXrefs").Checked = true;
                TestHost.Call(f, "tabGeneralOptions_Enter", f, EventArgs.Empty);
                Get<Button>(f, "butApply").PerformClick();
            }));
            Assert.Equal(new[] { TestHost.Text("ERR_SHEET", TestHost.Text("NO_LAYER_SPACE") + "\n"), TestHost.Text("ERR_SHEET", TestHost.Text("NO_COL_SPACE") + "\n") }, refusals);
            Assert.Equal("AIA;AIA;True;True;Template.dwg;True;Setup AIA;True;A-AREA-SPCE;A-AREA-OTLN;5;1;False;False;False;True;3;False;True;;False;0",
                File.ReadAllLines(settings)[1]);

            string shown = null;
            Dialog(On(f =>
            {
                shown = Get<TextBox>(f, "textLayerSpacePoly").Text + " " + Get<TextBox>(f, "textColSpacePoly").Text + " " + Get<RichTextBox>(f, "richTextTemplateDwg").Text
                    + " " + Get<ComboBox>(f, "comboExportSettings").Text + " " + Get<ComboBox>(f, "comboUnit").SelectedIndex + " " + Get<CheckBox>(f, "checkXrefs").Checked;
                Get<ComboBox>(f, "comboLayouts").SelectedItem = "Plan";
                Get<Button>(f, "butOK").PerformClick();
            }));
            Assert.Equal("A-AREA-SPCE 5 Template.dwg Setup AIA 3 True", shown);
            Assert.Equal("Plan", Setting(data, "LayoutName"));
            Dialog(On(f => shown = Get<ComboBox>(f, "comboLayouts").Text));
            Assert.Equal("Plan", shown);
        }

        /// <summary>
        /// General: a second standard is chosen (its warning answered with "keep"), renamed and
        /// another one deleted; the data folder is copied elsewhere and then moved there.
        /// </summary>
        [Fact]
        public void GeneralTabChoosesRenamesDeletesStandardsAndMovesDataFolder()
        {
            string data = Start();
            string stds = Path.Combine(data, "LayerStandards");
            File.Copy(Path.Combine(stds, "AIA.csv"), Path.Combine(stds, "AIA2.csv"));
            Directory.CreateDirectory(Path.Combine(stds, "AIA2"));
            foreach (string file in Directory.GetFiles(Path.Combine(stds, "AIA")))
                File.Copy(file, Path.Combine(stds, "AIA2", Path.GetFileName(file)));
            string elsewhere = TestHost.NewDir();
            string moved = Path.Combine(elsewhere, "RevitToDWG");
            ExpConfig dlg = Dialog(On(f => Get<ComboBox>(f, "comboLayerStandards").SelectedItem = "AIA2"),
                Keep,
                On(f =>
                {
                    Get<Button>(f, "butApply").PerformClick();
                    Get<TextBox>(f, "textLayerStandardName").Text = "AIA3";
                    Get<Button>(f, "butLstdRename").PerformClick();
                    Get<ComboBox>(f, "comboLayerStandards").SelectedItem = "AIA";
                }),
                Keep,
                On(f => Get<Button>(f, "butDeleteLayerStd").PerformClick()),
                Keep,
                On(f => Get<Button>(f, "butExportConfig").PerformClick()),
                Folder(elsewhere),
                On(f =>
                {
                    Get<RadioButton>(f, "radioSpecificConfigLocation").Checked = true;
                    Get<Button>(f, "butSelectConfig").PerformClick();
                }),
                Folder(moved));
            Assert.Equal("AIA3", Setting(data, "LayerStandard"));
            Assert.Equal(new[] { "AIA3.csv" }, Directory.GetFiles(stds).Select(Path.GetFileName));
            Assert.Equal(new[] { "AIA3" }, Directory.GetDirectories(stds).Select(Path.GetFileName));
            Assert.Equal(new[] { TestHost.Text("DELETE_LAYERSTD_CONFIRM"), TestHost.Text("COPY_OK", elsewhere) }, TestHost.Messages);
            Assert.Equal("AIA3", Setting(moved, "LayerStandard"));
            Assert.True(File.Exists(Path.Combine(moved, "Configurations", "AIA", "LayerAssignments.csv")));
            Assert.True(dlg.bConfigPathChanged);
            Assert.Equal(moved, ReviToDWG_App.getBaseDir());
        }

        /// <summary>
        /// Layer assignment: visiting Room Tags and Walls leaves their names as stored (the last
        /// omittable component read after its delimiter, "missing" kept, the section's constant
        /// refilled); Walls' Minor and colour edited in projection are written by Apply, a second
        /// edit after Apply is written too, and reopening shows it; Walls' subcategory Common
        /// Edges, given its names by "Assign to subcategories" and then selected, keeps them; an
        /// edit while the Model type node is selected is refused quietly. A subcategory (Panel)
        /// assigned under a category without a row (Doors) is saved on leaving the tab, and an
        /// automatic component without a delimiter shows its short mapped value (WA) unpadded.
        /// </summary>
        [Fact]
        public void LayerAssignmentTabWritesLayerAssignments()
        {
            string data = Start();
            string file = Path.Combine(data, "Configurations", "AIA", "LayerAssignments.csv");
            string roomTagsMinor = null, wallsNames = null;
            Dialog(On(f => Tab(f, 1)),
                On(f =>
                {
                    Select(f, "treeLayer", "Room Tags");
                    roomTagsMinor = LayerCell(f, 1, 3).Text;
                    Select(f, "treeLayer", "Walls");
                    wallsNames = LayerCell(f, 1, -1).Text + " " + LayerCell(f, 3, -1).Text;
                    ComboBox minor = (ComboBox)LayerCell(f, 1, 3);
                    minor.SelectedItem = minor.Items.Cast<object>().First(i => i.ToString().StartsWith("FULL|"));
                    LayerCell(f, 1, -2).Text = "3";
                    TestHost.Call(f, "tabLayerGeneral_Enter", f, EventArgs.Empty);
                    Get<Button>(f, "butApply").PerformClick();
                    LayerCell(f, 1, -2).Text = "4";
                    Get<Button>(f, "butApply").PerformClick();
                    Get<Button>(f, "butAssingSub").PerformClick();
                    Get<Button>(f, "butApply").PerformClick();
                    Select(f, "treeLayer", "Common Edges");
                    Get<Button>(f, "butApply").PerformClick();
                    Select(f, "treeLayer", TestHost.Text("CAT_TYPE_MODEL"));
                    minor.SelectedItem = minor.Items.Cast<object>().First(i => i.ToString().StartsWith("IDEN|"));
                }));
            Assert.Equal("IDEN|Identification", roomTagsMinor);
            Assert.Equal("A-WALL A-WALL", wallsNames);
            string[] rows = File.ReadAllLines(file);
            Assert.Contains("-2000011;0;0;A-WALL-FULL;A-WALL;4;1", rows);
            Assert.Contains("-2009001;0;0;A-WALL-FULL;A-WALL;4;1", rows);
            Assert.Contains("-2000480;0;1;A-AREA-IDEN;A-AREA-IDEN;6;6", rows);

            string shown = null;
            Dialog(On(f => Tab(f, 1)), On(f =>
            {
                Select(f, "treeLayer", "Walls");
                shown = LayerCell(f, 1, -1).Text + " " + LayerCell(f, 1, -2).Text;
            }));
            Assert.Equal("A-WALL-FULL 4", shown);

            File.WriteAllLines(file, File.ReadAllLines(file).Where(r => !r.StartsWith("-2000023;")));
            string std = Path.Combine(data, "LayerStandards", "AIA");
            File.WriteAllText(std + ".csv", File.ReadAllText(std + ".csv").Replace("Major;4;True;-;", "Major;4;True;;"));
            File.WriteAllText(Path.Combine(std, "Major_UserDefinedPerCategory.csv"), "Layerstandard:string;Revit:string\nWA;Walls\n");
            Dialog(On(f => Tab(f, 1)), On(f =>
            {
                Select(f, "treeLayer", "Panel");
                ComboBox minor = (ComboBox)LayerCell(f, 1, 3);
                minor.SelectedItem = minor.Items.Cast<object>().First(i => i.ToString().StartsWith("FULL|"));
                Tab(f, 0);
            }), On(f => Tab(f, 1)), On(f =>
            {
                Select(f, "treeLayer", "Walls");
                shown = LayerCell(f, 1, 2).Text;
            }));
            Assert.Equal("WA", shown);
            Assert.Contains(File.ReadAllLines(file), r => r.StartsWith("-2009012;"));
        }

        /// <summary>
        /// Symbols: selecting a family records nothing; Sofa gets an assignment (Add) with the layer
        /// and colour of the Room Tags category and a block of the template, written by Apply to
        /// SymbolLayerAssignments.csv and shown again (leaving then asks nothing). With a stored
        /// replacement of Furniture by Room Tags, a Furniture type without a row is offered Room
        /// Tags; Sofa's new block is saved on leaving though a stored, unchanged symbol was touched
        /// afterwards.
        /// </summary>
        [Fact]
        public void SymbolsTabWritesSymbolLayerAssignments()
        {
            string data = Start();
            Enable();
            Dialog(On(f => Tab(f, 2)),
                On(f =>
                {
                    Select(f, "treeSymbols", "Table-Rectangular");
                    Select(f, "treeSymbols", "Sofa");
                    Get<Button>(f, "butAddSymbAssignment").PerformClick();
                    Get<ComboBox>(f, "comboCatAssigned").SelectedItem = "Room Tags";
                    Get<RadioButton>(f, "radioSymbUseTemplate").Checked = true;
                    Get<ComboBox>(f, "comboSymbBlocksList").SelectedItem = "DoorTag";
                    Get<Button>(f, "butApply").PerformClick();
                    Select(f, "treeSymbols", "Table-Rectangular");
                    Tab(f, 0);
                }));
            Assert.Empty(TestHost.Messages);
            Assert.Equal(new[] { "-2000080;-2000080;Sofa;;A-????-IDEN;6;DoorTag;True;True;True" },
                File.ReadAllLines(Path.Combine(data, "Configurations", "AIA", "SymbolLayerAssignments.csv")).Skip(1));

            string shown = null;
            Dialog(On(f => Tab(f, 2)), On(f =>
            {
                Select(f, "treeSymbols", "Sofa");
                TableLayoutPanel table = Get<TableLayoutPanel>(f, "tableLayoutPanelSymbols");
                shown = table.GetControlFromPosition(1, table.RowCount - 1).Text + " " + table.GetControlFromPosition(1, table.RowCount - 2).Text
                    + " " + Get<RadioButton>(f, "radioSymbUseTemplate").Checked + " " + Get<ComboBox>(f, "comboSymbBlocksList").Text;
                Tab(f, 0);
            }));
            Assert.Equal("A-????-IDEN 6 True DoorTag", shown);
            Assert.Empty(TestHost.Messages);

            string file = Path.Combine(data, "Configurations", "AIA", "SymbolLayerAssignments.csv");
            File.AppendAllText(file, "-2000080;-2000480;Table-Rectangular;;A-AREA-IDEN;6;;True;True;False\n");
            Dialog(On(f => Tab(f, 2)), On(f =>
            {
                Select(f, "treeSymbols", "2000mm");
                shown = Get<ComboBox>(f, "comboCatAssigned").Text;
                Select(f, "treeSymbols", "Sofa");
                Get<ComboBox>(f, "comboSymbBlocksList").SelectedItem = "WindowTag";
                Select(f, "treeSymbols", "Table-Rectangular");
                Get<TextBox>(f, "textSymbBlockName").Text = "X";
                Tab(f, 0);
            }));
            Assert.Equal("Room Tags", shown);
            Assert.Contains("-2000080;-2000080;Sofa;;A-????-IDEN;6;WindowTag;True;True;True", File.ReadAllLines(file));
        }

        /// <summary>
        /// Walls/Materials (the standard given a Material component, as the layer standard editor
        /// would): the wall mode, a wall type's material class and the material value of a class are
        /// written by Apply to ConfigSettings.csv, Wall_Assignments.csv and
        /// Material_Assignments.csv and shown again; visiting alone asks nothing. A stored class
        /// unknown to the model (an empty cell) is kept when another wall type is saved.
        /// </summary>
        [Fact]
        public void WallsTabWritesWallAndMaterialAssignments()
        {
            string data = Start();
            string std = Path.Combine(data, "LayerStandards", "AIA");
            File.AppendAllText(std + ".csv", "Material;4;True;-;True;True;False;Material;FixedList;False\n");
            File.WriteAllText(Path.Combine(std, "Material.csv"), "Value:string;Desc:string\nCONC;Concrete\nMASN;Masonry\n");
            File.AppendAllText(Path.Combine(data, "Configurations", "AIA", "Material_Assignments.csv"), "Masonry;CONC | Concrete\n");
            Dialog(On(f => Tab(f, 3)), On(f => Tab(f, 0)), On(f => Tab(f, 3)),
                On(f =>
                {
                    Get<RadioButton>(f, "radioWallLayers").Checked = true;
                    DataGridView walls = Get<DataGridView>(f, "dgvWalls");
                    Pick(walls, walls.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Interior - Partition").Index, 1, "Masonry");
                    DataGridView mat = Get<DataGridView>(f, "dgMat");
                    Pick(mat, 0, 1, "MASN | Masonry");
                    Get<Button>(f, "butApply").PerformClick();
                }));
            Assert.Empty(TestHost.Messages);
            string dir = Path.Combine(data, "Configurations", "AIA");
            Assert.Equal("True", Setting(data, "bDoWallLayers"));
            Assert.Contains("Interior - Partition;Masonry", File.ReadAllLines(Path.Combine(dir, "Wall_Assignments.csv")));
            Assert.Equal(new[] { "Masonry;MASN | Masonry" }, File.ReadAllLines(Path.Combine(dir, "Material_Assignments.csv")).Skip(1));

            string shown = null;
            Dialog(On(f => Tab(f, 3)), On(f =>
            {
                DataGridView walls = Get<DataGridView>(f, "dgvWalls"), mat = Get<DataGridView>(f, "dgMat");
                shown = Get<RadioButton>(f, "radioWallLayers").Checked + " " + string.Join(",", walls.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value))
                    + " " + mat.Rows[0].Cells[0].Value + "=" + mat.Rows[0].Cells[1].Value;
            }));
            Assert.Equal("True Exterior - Brick on Concrete=Concrete,Interior - Partition=Masonry Masonry=MASN | Masonry", shown);

            File.WriteAllText(Path.Combine(dir, "Wall_Assignments.csv"), "Type:string;MatClass:string\nExterior - Brick on Concrete;Stone\n");
            Dialog(On(f => Tab(f, 3)), On(f =>
            {
                DataGridView walls = Get<DataGridView>(f, "dgvWalls");
                Pick(walls, walls.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Interior - Partition").Index, 1, "Concrete");
                Get<Button>(f, "butApply").PerformClick();
            }));
            Assert.Equal(new[] { "Exterior - Brick on Concrete;Stone", "Interior - Partition;Concrete" }, File.ReadAllLines(Path.Combine(dir, "Wall_Assignments.csv")).Skip(1));
        }

        /// <summary>
        /// Annotations: the stored assignment of Door Tags is shown (after two rows of categories
        /// the model lacks); Window Tags is ticked, selected and given a block, the parameter table of the
        /// selected Door Tags row (attribute tags from its block) gets a type parameter; leaving the
        /// tab saves both to Annotation_Assignments.csv and ANNO.-2000460.csv, and reopening shows
        /// them; leaving after only selecting asks nothing. A processed Material Tags row, whose
        /// parameters come from a title block, shows its parameter table.
        /// </summary>
        [Fact]
        public void AnnotationsTabWritesAnnotationAndParameterAssignments()
        {
            string data = Start("category; id=-2000268; name=Material Tags; type=Annotation",
                "family; id=470; name=Material Tag; category=-2000268", "symbol; id=471; name=Material Tag; family=470");
            Enable();
            string dir = Path.Combine(data, "Configurations", "AIA");
            File.AppendAllText(Path.Combine(dir, "Annotation_Assignments.csv"), "True;False;-2000901;X;0\nTrue;False;-2000902;Y;0\nTrue;False;-2000460;DoorTag;0\n");
            File.WriteAllText(Path.Combine(dir, "ANNO.-2000460.csv"), "Parameter:string;Del:string;Parameter2:string;Attribute:string\nI:Mark;;;MARK\n");
            string doorTags = null;
            Dialog(On(f => Tab(f, 4)),
                On(f =>
                {
                    DataGridView grid = Get<DataGridView>(f, "dgAnnotationFamilies");
                    DataGridViewRow door = Row(grid, "Door Tags"), window = Row(grid, "Window Tags");
                    doorTags = door.Cells["Process"].Value + " " + door.Cells[0].Value + " " + grid.Columns["AnnoSettingsFlag"].Visible;
                    window.Cells["Process"].Value = true;
                    grid.ClearSelection();
                    window.Selected = true;
                    Pick(grid, window.Index, 0, "WindowTag");
                    grid.ClearSelection();
                    door.Selected = true;
                    Pick(Get<DataGridView>(f, "dgParAssignments"), 0, 0, "Type:Type Mark");
                    Tab(f, 0);
                    grid.ClearSelection();
                }));
            Assert.Equal("True DoorTag False", doorTags);
            Assert.Equal(new[] { TestHost.Text("CONF_DATA_CHAGED") }, TestHost.Messages);
            Assert.Equal(new[] { "True;False;-2000460;DoorTag;0", "True;False;-2000450;WindowTag;0" },
                File.ReadAllLines(Path.Combine(dir, "Annotation_Assignments.csv")).Skip(1));
            Assert.Equal(new[] { "T:Type Mark;;;MARK" }, File.ReadAllLines(Path.Combine(dir, "ANNO.-2000460.csv")).Skip(1));

            string shown = null;
            Dialog(On(f => Tab(f, 4)), On(f =>
            {
                DataGridView grid = Get<DataGridView>(f, "dgAnnotationFamilies"), pars = Get<DataGridView>(f, "dgParAssignments");
                DataGridViewRow window = Row(grid, "Window Tags");
                grid.ClearSelection();
                Row(grid, "Door Tags").Selected = true;
                shown = window.Cells["Process"].Value + " " + window.Cells[0].Value + " " + pars.Rows[0].Cells[0].Value + " " + pars.Rows[0].Cells[3].Value;
                Tab(f, 0);
                grid.ClearSelection();
            }));
            Assert.Equal("True WindowTag Type:Type Mark MARK", shown);
            Assert.Empty(TestHost.Messages);

            File.AppendAllText(Path.Combine(dir, "Annotation_Assignments.csv"), "True;False;-2000268;DoorTag;0\n");
            Dialog(On(f => Tab(f, 4)), On(f =>
            {
                DataGridView grid = Get<DataGridView>(f, "dgAnnotationFamilies"), pars = Get<DataGridView>(f, "dgParAssignments");
                grid.ClearSelection();
                Row(grid, "Material Tags").Selected = true;
                shown = pars.Visible.ToString();
                Tab(f, 0);
                grid.ClearSelection();
            }));
            Assert.Equal("True", shown);
        }

        /// <summary>
        /// Doors/Windows: blocks, unit, polyline layer, explode and precision are written by Apply to
        /// Door_Win_Settings.csv; then the parameter-to-attribute tables of both sides (attribute
        /// tags from the chosen blocks): each edit is saved to its own side's file when the side is
        /// switched (door, window, door again) or by Apply, and shown again. Without Win_Pars.csv
        /// a window setting edited after switching to windows is still written by Apply.
        /// </summary>
        [Fact]
        public void DoorsTabWritesSettingsAndParameterTables()
        {
            string data = Start();
            Enable();
            string dir = Path.Combine(data, "Configurations", "AIA");
            Dialog(On(f => Tab(f, 5)),
                On(f =>
                {
                    Get<ComboBox>(f, "comboDoorO").SelectedItem = "DoorTag";
                    Get<ComboBox>(f, "comboWinO").SelectedItem = "WindowTag";
                    Get<RadioButton>(f, "radioUnit_M").Checked = true;
                    Get<TextBox>(f, "textLayer").Text = "A-DOOR-POLY";
                    Get<CheckBox>(f, "checkExplode").Checked = true;
                    Get<ComboBox>(f, "comboPrecision").SelectedIndex = 2;
                    Get<Button>(f, "butApply").PerformClick();
                }));
            Assert.Equal(new[] { TestHost.Text("EXP_COMF_SYMB_STATUS_NO_ATTLIST", "OBEN") }, TestHost.Messages);
            string[] settings = File.ReadAllLines(Path.Combine(dir, "Door_Win_Settings.csv"));
            foreach (string row in new[] { "BO;True;DoorTag", "BO;False;WindowTag", "Unit;True;M", "Unit;False;CM", "PLAYER;True;A-DOOR-POLY", "PLAYER;False;POLY_WIN", "Explode;True;T", "Precision;True;2" })
                Assert.Contains(row, settings);

            string doorBack = null;
            Dialog(On(f => Tab(f, 5)),
                On(f =>
                {
                    DataGridView grid = Get<DataGridView>(f, "dgDoorWin");
                    Pick(grid, grid.NewRowIndex, 0, "Type:Width");
                    Pick(grid, 0, 3, "MARK");
                    Get<RadioButton>(f, "radioFenster").Checked = true;
                    Pick(grid, grid.NewRowIndex, 0, "Type:Type Mark");
                    Pick(grid, 0, 3, "TYPE");
                    Get<RadioButton>(f, "radioDoor").Checked = true;
                    doorBack = grid.Rows[0].Cells[0].Value + " " + grid.Rows[0].Cells[3].Value;
                    Pick(grid, 0, 2, "Type:Height");
                    Get<Button>(f, "butApply").PerformClick();
                }));
            Assert.Equal("Type:Width MARK", doorBack);
            Assert.Equal(new[] { TestHost.Text("PAR_DOOR_WIN_MOD", TestHost.Text("NAME_WINDOWS")), TestHost.Text("PAR_DOOR_WIN_MOD", TestHost.Text("NAME_DOORS")) }, TestHost.Messages);
            Assert.Equal(new[] { "T:Width;;T:Height;MARK" }, File.ReadAllLines(Path.Combine(dir, "Door_Pars.csv")).Skip(1));
            Assert.Equal(new[] { "T:Type Mark;;;TYPE" }, File.ReadAllLines(Path.Combine(dir, "Win_Pars.csv")).Skip(1));

            List<string> shown = new List<string>();
            Action<ExpConfig> show = f =>
            {
                DataGridViewRow row = Get<DataGridView>(f, "dgDoorWin").Rows[0];
                shown.Add(row.Cells[0].Value + " " + row.Cells[2].Value + " " + row.Cells[3].Value + " " + Get<TextBox>(f, "textLayer").Text + " " + Get<RadioButton>(f, "radioUnit_M").Checked
                    + " " + Get<CheckBox>(f, "checkExplode").Checked + " " + Get<ComboBox>(f, "comboPrecision").Text);
            };
            Dialog(On(f => Tab(f, 5)), On(show), On(f => Get<RadioButton>(f, "radioFenster").Checked = true), On(show));
            Assert.Equal(new[] { "Type:Width Type:Height MARK A-DOOR-POLY True True 2", "Type:Type Mark  TYPE POLY_WIN False False 0" }, shown);
            Assert.Empty(TestHost.Messages);

            File.Delete(Path.Combine(dir, "Win_Pars.csv"));
            Dialog(On(f => Tab(f, 5)), On(f =>
            {
                Get<RadioButton>(f, "radioFenster").Checked = true;
                Get<TextBox>(f, "textLayer").Text = "A-GLAZ-POLY";
                Get<Button>(f, "butApply").PerformClick();
            }));
            Assert.Contains("PLAYER;False;A-GLAZ-POLY", File.ReadAllLines(Path.Combine(dir, "Door_Win_Settings.csv")));
        }

        /// <summary>
        /// First start on a new data folder holding the sample template and block drawings in
        /// Block_DWGS, with the sample model's Level 1 active (the model given the extra lines).
        /// Returns the data folder.
        /// </summary>
        private static string Start(params string[] modelLines)
        {
            string model = Path.Combine(TestHost.NewDir(), "model.rvt-text");
            File.WriteAllLines(model, File.ReadAllLines(TestHost.Model).Concat(modelLines));
            string export;
            string data = TestHost.FreshDataDir(out export);
            Assert.Equal(Result.Succeeded, new ReviToDWG_App().OnStartup(new UIControlledApplication(new ControlledApplication(LanguageType.English_USA))));
            foreach (string file in Directory.GetFiles(Path.Combine(TestHost.Root, "stubs", "SampleModel", "Block_DWGS")))
                File.Copy(file, Path.Combine(data, "Block_DWGS", Path.GetFileName(file)));
            ReviToDWG_App.gCommandData = new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application(),
                new UIDocument(RevitStandIn.ModelFile.Open(model, "Level 1"))));
            return data;
        }

        /// <summary>
        /// Shows ExpConfig, runs the steps (one per tick, each on the newest form) and closes it
        /// (unless it closed itself; a step that selects annotation rows clears the selection, as
        /// Mono raises SelectionChanged while disposing the grid). Message boxes are answered Yes
        /// and recorded in TestHost.Messages. Returns the closed dialog.
        /// </summary>
        private static ExpConfig Dialog(params Action<Form>[] steps)
        {
            error = null;
            ExpConfig dlg = null;
            TestHost.Drive(() => { using (dlg = new ExpConfig()) dlg.ShowDialog(); },
                TestHost.Steps(steps.Concat(new Action<Form>[] { f => f.Close() }).ToArray()));
            if (error != null) throw new Exception("step failed: " + error.Message, error);
            return dlg;
        }

        /// <summary>
        /// The first exception of a step run by On.
        /// </summary>
        private static Exception error;

        /// <summary>
        /// A step on the dialog, run after the tick so that the message boxes it opens are answered.
        /// </summary>
        private static Action<Form> On(Action<ExpConfig> act)
        {
            return f => f.BeginInvoke((Action)(() =>
            {
                try { act((ExpConfig)f); }
                catch (Exception e) { error = error ?? e; }
            }));
        }

        /// <summary>
        /// Answers the layer standard change warning with its first option (keep the assignments).
        /// </summary>
        private static void Keep(Form f)
        {
            Assert.IsType<LayerStandadChangeWarning>(f);
            TestHost.Click(f, "butOK");
        }

        /// <summary>
        /// Answers a folder browser with the folder.
        /// </summary>
        private static Action<Form> Folder(string path)
        {
            return f =>
            {
                TestHost.Get<FolderBrowserDialog>(f, "owner").SelectedPath = path;
                f.DialogResult = DialogResult.OK;
                f.Close();
            };
        }

        /// <summary>
        /// Switches the template on (Template.dwg in Block_DWGS), category substitution and door and
        /// window processing, as a user does on the General tab, and applies.
        /// </summary>
        private static void Enable()
        {
            Dialog(On(f =>
            {
                Get<CheckBox>(f, "checkTemplate").Checked = true;
                Get<RichTextBox>(f, "richTextTemplateDwg").Text = "Template.dwg";
                Get<CheckBox>(f, "checkSubst").Checked = true;
                Get<CheckBox>(f, "checkDoorWin").Checked = true;
                Get<Button>(f, "butApply").PerformClick();
            }));
        }

        /// <summary>
        /// Picks an item in a combo box cell as the user does: edit, choose, end the edit.
        /// </summary>
        private static void Pick(DataGridView grid, int row, int column, string item)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            ((ComboBox)grid.EditingControl).SelectedItem = item;
            grid.EndEdit();
        }

        /// <summary>
        /// The row of the annotation grid for a category.
        /// </summary>
        private static DataGridViewRow Row(DataGridView grid, string category)
        {
            return grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Category"].Value == category);
        }

        private static void Tab(ExpConfig f, int index)
        {
            Get<TabControl>(f, "propSheet").SelectedIndex = index;
        }

        /// <summary>
        /// Selects the first node of the tree with the text.
        /// </summary>
        private static void Select(ExpConfig f, string tree, string text)
        {
            Func<TreeNodeCollection, TreeNode> find = null;
            find = nodes => nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : find(n.Nodes)).FirstOrDefault(n => n != null);
            TreeView view = Get<TreeView>(f, tree);
            view.SelectedNode = find(view.Nodes);
        }

        /// <summary>
        /// A cell of the layer assignment table: column 1 projection, 3 section; a negative row
        /// counts from the end (-1 the built layer name, -2 the colour).
        /// </summary>
        private static Control LayerCell(ExpConfig f, int column, int row)
        {
            TableLayoutPanel table = Get<TableLayoutPanel>(f, "tableLayersProjection");
            return table.GetControlFromPosition(column, row < 0 ? table.RowCount + row : row);
        }

        private static T Get<T>(object o, string name)
        {
            return TestHost.Get<T>(o, name);
        }

        /// <summary>
        /// A column of the first configuration's row in the ConfigSettings.csv of a data folder.
        /// </summary>
        private static string Setting(string data, string column)
        {
            string[] lines = File.ReadAllLines(Path.Combine(data, "Configurations", "ConfigSettings.csv"));
            int i = lines[0].Split(';').Select(h => h.Split(':')[0]).ToList().IndexOf(column);
            return lines[1].Split(';')[i];
        }
    }
}
