using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Xunit;

namespace RevitToDWG.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Runs MangageConfigs on Level 1 with the steps driving its export dialog.
        /// </summary>
        private static void RunExportDlg(params Action<Form>[] steps)
        {
            string message;
            TestHost.Drive(() => TestHost.RunCommand("MangageConfigs", "Level 1", out message), TestHost.Steps(steps));
        }

        /// <summary>
        /// Fills ExpConfigCreate (way: the radio button; from: the setup or configuration picked)
        /// and clicks its create button.
        /// </summary>
        private static Action<Form> Create(string name, string way, string from, bool activate)
        {
            return f =>
            {
                ExpConfigCreate c = (ExpConfigCreate)f;
                TestHost.Get<TextBox>(c, "textBoxNewConfig").Text = name;
                TestHost.Get<RadioButton>(c, way).Checked = true;
                if (from != null)
                    TestHost.Get<ComboBox>(c, way == "radioFromCurrent" ? "comboConfigTemplates" : "comboRevitSettings").SelectedItem = from;
                TestHost.Get<CheckBox>(c, "checkBoxActivate").Checked = activate;
                TestHost.Click(c, "butCreateConfig");
            };
        }

        /// <summary>
        /// Whether a new start (a new ConfigManager reading ConfigSettings.csv) finds the configuration.
        /// </summary>
        private static bool Kept(string name)
        {
            ConfigManager cm = new ConfigManager();
            return cm.readConfigSettings() && cm.get(name) != null;
        }

        private static List<string> Configs(Form exportDlg)
        {
            return TestHost.Get<ComboBox>(exportDlg, "comboConfigs").Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        private static void AssertFile(bool exists, params string[] parts)
        {
            Assert.True(File.Exists(Path.Combine(parts)) == exists, Path.Combine(parts) + (exists ? " missing" : " left"));
        }

        private static string[] CsvNames(string dataDir)
        {
            return File.ReadAllLines(Path.Combine(dataDir, "Configurations", "ConfigSettings.csv")).Skip(1).Select(l => l.Split(';')[0]).ToArray();
        }

        /// <summary>
        /// J2: a configuration made each way through ExpConfigCreate, with no current configuration,
        /// is found by a new start right after it was made and has all of a configuration's files;
        /// from a setup it takes the setup's layers, as a copy the source's settings, also into a
        /// folder of that name left from before (the copy threw on its file); only the activated
        /// one becomes current and is selected in the export dialog.
        /// </summary>
        [Fact]
        public void NewConfigurationOfEachWayIsKeptWithItsFiles()
        {
            string export;
            string data = TestHost.FreshDataDir(out export, "");
            List<string> made = new List<string>();
            // After each creation: is it kept, what is current and selected; then the next one.
            Func<string, bool, Action<Form>> check = (name, more) => f =>
            {
                made.Add(name + " " + Kept(name) + " " + ReviToDWG_App.configManager.getCurrentConfigName() + " " + TestHost.Get<ComboBox>(f, "comboConfigs").SelectedItem);
                if (more) TestHost.Click(f, "butNewConfig");
                else f.Close();
            };
            string left = Path.Combine(data, "Configurations", "CopyCfg");
            RunExportDlg(f => { Directory.CreateDirectory(left); File.WriteAllText(Path.Combine(left, ConfigSettings.LAYERASSIGNMENTFILE), ""); TestHost.Click(f, "butNewConfig"); },
                Create("CopyCfg", "radioFromCurrent", "AIA", false), check("CopyCfg", true),
                Create("EmptyCfg", "radioNewEmpty", null, false), check("EmptyCfg", true),
                Create("FromSetup", "radioFrmExportSetting", "Setup AIA", true), check("FromSetup", false));

            Assert.Equal(new[] { "CopyCfg True  ", "EmptyCfg True  ", "FromSetup True FromSetup FromSetup" }, made);
            string configs = Path.Combine(data, "Configurations");
            foreach (string name in new[] { "CopyCfg", "EmptyCfg", "FromSetup" })
                foreach (string file in Directory.GetFiles(Path.Combine(configs, "AIA")))
                    AssertFile(true, configs, name, Path.GetFileName(file));
            Assert.Contains("A-WALL", File.ReadAllText(Path.Combine(configs, "FromSetup", ConfigSettings.LAYERASSIGNMENTFILE)));
            Assert.Equal(File.ReadAllText(Path.Combine(configs, "AIA", ConfigSettings.LAYERASSIGNMENTFILE)), File.ReadAllText(Path.Combine(left, ConfigSettings.LAYERASSIGNMENTFILE)));
            ConfigManager cm = new ConfigManager();
            cm.readConfigSettings();
            Assert.Equal(cm.get("AIA").getLayerSpace(), cm.get("CopyCfg").getLayerSpace());
            Assert.Equal(cm.get("AIA").getLayerStandardName(), cm.get("CopyCfg").getLayerStandardName());
        }

        /// <summary>
        /// A duplicate or empty name is refused with its text; the dialog stays open and the export
        /// dialog neither gains nor selects an entry, and nothing becomes current.
        /// </summary>
        [Fact]
        public void RefusedNameAddsAndSelectsNothing()
        {
            string export;
            string data = TestHost.FreshDataDir(out export, "");
            List<string> before = null, after = null;
            int selected = 0;
            RunExportDlg(f => { before = Configs(f); TestHost.Click(f, "butNewConfig"); },
                Create("AIA", "radioNewEmpty", null, true),
                Create("", "radioNewEmpty", null, true),
                f => TestHost.Click(f, "butCancel"),
                f => { after = Configs(f); selected = TestHost.Get<ComboBox>(f, "comboConfigs").SelectedIndex; f.Close(); });

            Assert.Equal(new[] { TestHost.Text("NEW_CONF_NAME_DUPLICATE"), TestHost.Text("NO_NEW_CONF_NAME") }, TestHost.Messages);
            Assert.Equal(before, after);
            Assert.Equal(-1, selected);
            Assert.Equal("", ReviToDWG_App.configManager.getCurrentConfigName());
            Assert.Equal(new[] { "AIA" }, CsvNames(data));
        }

        /// <summary>
        /// Records the string keys the add-in's messages look up (OVERWRITE_CONF_EXP and _IMP read alike).
        /// </summary>
        private class KeyLog : ResourceManager
        {
            public ResourceManager Inner;
            public List<string> Keys = new List<string>();

            public override string GetString(string name, CultureInfo culture)
            {
                Keys.Add(name);
                return Inner.GetString(name, culture);
            }
        }

        /// <summary>
        /// A fresh data folder (AIA current) and another `...\RevitToDWG` folder holding the
        /// configuration Other with the layer standard OtherLS. Returns the other folder.
        /// </summary>
        private static string TwoDataDirs(out string data)
        {
            string export;
            data = TestHost.FreshDataDir(out export);
            string seed = Path.Combine(TestHost.OutDir, "UserDataCache", "RevitToDWG");
            string other = Path.Combine(TestHost.NewDir(), "RevitToDWG");
            Directory.CreateDirectory(Path.Combine(other, "Block_DWGS"));
            Directory.CreateDirectory(Path.Combine(other, "Configurations", "Other"));
            Directory.CreateDirectory(Path.Combine(other, "LayerStandards", "OtherLS"));
            string[] csv = File.ReadAllLines(Path.Combine(seed, "Configurations", "ConfigSettings.csv"));
            csv[1] = "Other;OtherLS;" + csv[1].Substring("AIA;AIA;".Length);
            File.WriteAllLines(Path.Combine(other, "Configurations", "ConfigSettings.csv"), csv);
            foreach (string file in Directory.GetFiles(Path.Combine(seed, "Configurations", "AIA")))
                File.Copy(file, Path.Combine(other, "Configurations", "Other", Path.GetFileName(file)));
            File.Copy(Path.Combine(seed, "LayerStandards", "AIA.csv"), Path.Combine(other, "LayerStandards", "OtherLS.csv"));
            File.Copy(Path.Combine(seed, "LayerStandards", "AIA", "Major.csv"), Path.Combine(other, "LayerStandards", "OtherLS", "Major.csv"));
            return other;
        }

        /// <summary>
        /// The steps that pick a folder with Select Folder: the button, then in Mono's folder
        /// dialog the user's pick and OK.
        /// </summary>
        private static Action<Form>[] PickFolder(string folder)
        {
            return new Action<Form>[]
            {
                f => TestHost.Click(f, "butSelDir"),
                f =>
                {
                    object dlg = TestHost.Get<object>(f, "owner");
                    dlg.GetType().GetField("selectedPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dlg, folder);
                    TestHost.Call(dlg, "OnClickOKButton", null, EventArgs.Empty);
                }
            };
        }

        /// <summary>
        /// Opens ConfigExpImp from the export dialog, picks the other folder, runs the steps on it,
        /// closes it and hands the export dialog to last. Returns the string keys looked up meanwhile.
        /// </summary>
        private static List<string> RunExchange(string other, Action<Form> last, Func<string, DialogResult> answer, params Action<Form>[] steps)
        {
            FieldInfo rmField = typeof(Utils).GetField("rm", BindingFlags.NonPublic | BindingFlags.Static);
            KeyLog log = null;
            List<Action<Form>> all = new List<Action<Form>>
            {
                f => { log = new KeyLog { Inner = (ResourceManager)rmField.GetValue(null) }; rmField.SetValue(null, log); TestHost.Click(f, "butConfigExpImp"); }
            };
            all.AddRange(PickFolder(other));
            all.AddRange(steps);
            all.Add(f => TestHost.Click(f, "butEnd"));
            all.Add(f => { last(f); f.Close(); });
            string message;
            try
            {
                TestHost.Drive(() => TestHost.RunCommand("MangageConfigs", "Level 1", out message), TestHost.Steps(all.ToArray()), answer);
            }
            finally
            {
                if (log != null) rmField.SetValue(null, log.Inner);
            }
            return log.Keys;
        }

        private static void Select(Form f, string list, string name)
        {
            TestHost.Get<ListBox>(f, list).SelectedItem = name;
        }

        /// <summary>
        /// J5, through ConfigExpImp opened from the export dialog, with another data folder:
        /// exporting AIA carries it and its layer standard there (a second export asks with
        /// OVERWRITE_CONF_EXP); importing Other brings it and its layer standard here; the current
        /// configuration can be neither deleted nor renamed; renaming Other here and deleting it
        /// there update the ConfigSettings.csv of each side; the export dialog lists the new name.
        /// </summary>
        [Fact]
        public void ExchangeCarriesConfigurationsAcrossAndKeepsBothTables()
        {
            string data;
            string other = TwoDataDirs(out data);
            bool currentLocked = false;
            string[] exported = null, imported = null;
            List<string> listed = null;
            List<string> keys = RunExchange(other, f => listed = Configs(f), null,
                f =>
                {
                    Select(f, "listBox1", "AIA");
                    currentLocked = !TestHost.Get<Button>(f, "butDelCfg").Enabled && !TestHost.Get<TextBox>(f, "textNewConfName").Enabled;
                    TestHost.Click(f, "butExp");
                },
                f => { Select(f, "listBox1", "AIA"); TestHost.Click(f, "butExp"); },
                f => { exported = CsvNames(other); Select(f, "listBox2", "Other"); TestHost.Click(f, "butImp"); },
                f => { imported = CsvNames(data); Select(f, "listBox1", "Other"); TestHost.Get<TextBox>(f, "textNewConfName").Text = "Other2"; TestHost.Click(f, "butRename"); },
                f => { Select(f, "listBox2", "Other"); TestHost.Click(f, "butDelCfg"); });

            Assert.True(currentLocked);
            Assert.Contains("OVERWRITE_CONF_EXP", keys);
            Assert.DoesNotContain("OVERWRITE_CONF_IMP", keys);
            Assert.Equal(new[] { "Other", "AIA" }, exported);
            Assert.Equal(new[] { "AIA" }, CsvNames(other));
            AssertFile(false, other, "Configurations", "Other", ConfigSettings.LAYERASSIGNMENTFILE);
            AssertFile(true, other, "Configurations", "AIA", ConfigSettings.LAYERASSIGNMENTFILE);
            AssertFile(true, other, "LayerStandards", "AIA", "Major.csv");
            Assert.Equal(File.ReadAllText(Path.Combine(data, "LayerStandards", "AIA.csv")), File.ReadAllText(Path.Combine(other, "LayerStandards", "AIA.csv")));
            Assert.Equal(new[] { "AIA", "Other" }, imported);
            Assert.Equal(new[] { "AIA", "Other2" }, CsvNames(data));
            AssertFile(false, data, "Configurations", "Other", ConfigSettings.LAYERASSIGNMENTFILE);
            AssertFile(true, data, "Configurations", "Other2", ConfigSettings.LAYERASSIGNMENTFILE);
            AssertFile(true, data, "LayerStandards", "OtherLS.csv");
            AssertFile(true, data, "LayerStandards", "OtherLS", "Major.csv");
            Assert.Equal(new[] { "AIA", "Other2" }, listed);
        }

        /// <summary>
        /// A first export or import, where the other side has no such layer standard, asks nothing
        /// and carries the layer standard (it asked OVERWRITE_LST_EXP / _IMP, and a No left it behind)
        /// with the files of its subfolders (their folders were not made, and the copy threw).
        /// </summary>
        [Fact]
        public void FirstExchangeAsksNothingAndCarriesTheLayerStandard()
        {
            string data;
            string other = TwoDataDirs(out data);
            Directory.CreateDirectory(Path.Combine(other, "LayerStandards", "OtherLS", "Sub"));
            File.WriteAllText(Path.Combine(other, "LayerStandards", "OtherLS", "Sub", "Extra.csv"), "");
            RunExchange(other, f => { }, text => DialogResult.No,
                f =>
                {
                    Directory.CreateDirectory(Path.Combine(data, "LayerStandards", "AIA", "Sub"));
                    File.WriteAllText(Path.Combine(data, "LayerStandards", "AIA", "Sub", "Extra.csv"), "");
                    Select(f, "listBox1", "AIA");
                    TestHost.Click(f, "butExp");
                },
                f => { Select(f, "listBox2", "Other"); TestHost.Click(f, "butImp"); });

            Assert.Empty(TestHost.Messages);
            AssertFile(true, other, "LayerStandards", "AIA", "Major.csv");
            AssertFile(true, data, "LayerStandards", "OtherLS", "Major.csv");
            AssertFile(true, other, "LayerStandards", "AIA", "Sub", "Extra.csv");
            AssertFile(true, data, "LayerStandards", "OtherLS", "Sub", "Extra.csv");
        }

        /// <summary>
        /// A configuration folder with nested subfolders is deleted whole (the parents were tried
        /// before their children, and the delete failed). After a delete on the other side, the
        /// next selection counts: selecting a local configuration enables its export (the delete
        /// left a flag set that swallowed it).
        /// </summary>
        [Fact]
        public void SelectionAfterDeleteOnTheOtherSideCounts()
        {
            string data;
            string other = TwoDataDirs(out data);
            Directory.CreateDirectory(Path.Combine(other, "Configurations", "Other", "Sub", "Nested"));
            bool exportable = false;
            RunExchange(other, f => { }, null,
                f => { Select(f, "listBox2", "Other"); TestHost.Click(f, "butDelCfg"); },
                f => { Select(f, "listBox1", "AIA"); exportable = TestHost.Get<Button>(f, "butExp").Enabled; });

            Assert.Empty(CsvNames(other));
            Assert.False(Directory.Exists(Path.Combine(other, "Configurations", "Other")));
            Assert.True(exportable);
        }

        /// <summary>
        /// A refused folder leaves nothing to export to (Export stayed enabled and copied AIA
        /// there) and nothing to delete in (Delete stayed enabled, removed the selected name's
        /// folder there and wrote the old folder's table into it); a configuration renamed on the
        /// other side is the one then deleted (the old name was asked for and not found); after a
        /// delete no second one is offered.
        /// </summary>
        [Fact]
        public void RefusedFolderRenameAndDeleteKeepTheDialogWorking()
        {
            string data;
            string other = TwoDataDirs(out data);
            string refused = Path.Combine(TestHost.NewDir(), "exchange");
            Directory.CreateDirectory(refused);
            string bad = Path.Combine(TestHost.NewDir(), "RevitToDWG");
            Directory.CreateDirectory(Path.Combine(bad, "Configurations", "Other"));
            File.WriteAllText(Path.Combine(bad, "Configurations", "Other", "Keep.csv"), "");
            bool secondDelete = true;
            List<Action<Form>> steps = new List<Action<Form>> { f => Select(f, "listBox1", "AIA") };
            steps.AddRange(PickFolder(refused));
            steps.Add(f => TestHost.Click(f, "butExp"));
            steps.AddRange(PickFolder(other));
            steps.Add(f => Select(f, "listBox2", "Other"));
            steps.AddRange(PickFolder(bad));
            steps.Add(f => TestHost.Click(f, "butDelCfg"));
            steps.AddRange(PickFolder(other));
            steps.Add(f => { Select(f, "listBox2", "Other"); TestHost.Get<TextBox>(f, "textNewConfName").Text = "ExtRenamed"; TestHost.Click(f, "butRename"); });
            steps.Add(f => TestHost.Click(f, "butDelCfg"));
            steps.Add(f => secondDelete = TestHost.Get<Button>(f, "butDelCfg").Enabled);
            RunExchange(other, f => { }, null, steps.ToArray());

            Assert.Empty(Directory.GetFileSystemEntries(refused));
            Assert.Equal(new[] { "Other" }, Directory.GetFileSystemEntries(Path.Combine(bad, "Configurations")).Select(Path.GetFileName));
            AssertFile(true, bad, "Configurations", "Other", "Keep.csv");
            Assert.Empty(CsvNames(other));
            Assert.False(Directory.Exists(Path.Combine(other, "Configurations", "ExtRenamed")));
            Assert.False(secondDelete);
        }
    }
}
