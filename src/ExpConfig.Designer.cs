using Autodesk.AutoCAD.DatabaseServices;

namespace RevitToDWG
{
    public partial class ExpConfig : System.Windows.Forms.Form
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer code: each control takes its text, size and position from the resource file
        /// under the string key passed to ApplyResources, so renaming a field without renaming that
        /// key loses its layout. Checked defaults such as radioDoor and radioUnit_CM are set before
        /// their CheckedChanged handlers are attached, so those handlers do not run for the
        /// starting state.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpConfig));
            this.propSheet = new System.Windows.Forms.TabControl();
            this.tabGeneralOptions = new System.Windows.Forms.TabPage();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.labelLayout = new System.Windows.Forms.Label();
            this.comboLayouts = new System.Windows.Forms.ComboBox();
            this.comboUnit = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.label21 = new System.Windows.Forms.Label();
            this.comboUnassignedAttsDefault = new System.Windows.Forms.ComboBox();
            this.checkAttPosDefault = new System.Windows.Forms.CheckBox();
            this.checkRevitGraphicsDafeult = new System.Windows.Forms.CheckBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.butSelectConfig = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.textConfigDataLocation = new System.Windows.Forms.RichTextBox();
            this.butExportConfig = new System.Windows.Forms.Button();
            this.radioSpecificConfigLocation = new System.Windows.Forms.RadioButton();
            this.radioStdConfigLocation = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.textLayerStandardName = new System.Windows.Forms.TextBox();
            this.butLstdRename = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.butDeleteLayerStd = new System.Windows.Forms.Button();
            this.butCreateLayerStd = new System.Windows.Forms.Button();
            this.comboLayerStandards = new System.Windows.Forms.ComboBox();
            this.butNewLayerStd = new System.Windows.Forms.Button();
            this.butEditLayerStd = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.labelExportSettings = new System.Windows.Forms.Label();
            this.richTextExportConfigName = new System.Windows.Forms.RichTextBox();
            this.checkXrefs = new System.Windows.Forms.CheckBox();
            this.label20 = new System.Windows.Forms.Label();
            this.comboExportSettings = new System.Windows.Forms.ComboBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.checkDoorWin = new System.Windows.Forms.CheckBox();
            this.checkSubst = new System.Windows.Forms.CheckBox();
            this.checkWalls = new System.Windows.Forms.CheckBox();
            this.checkAnno = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelColIndexSubPoly = new System.Windows.Forms.Label();
            this.labelColIndexPoly = new System.Windows.Forms.Label();
            this.textColSubPoly = new System.Windows.Forms.TextBox();
            this.textColSpacePoly = new System.Windows.Forms.TextBox();
            this.labelSubPoly = new System.Windows.Forms.Label();
            this.labelSpacePoly = new System.Windows.Forms.Label();
            this.checkExportSpaces = new System.Windows.Forms.CheckBox();
            this.textLayerSub = new System.Windows.Forms.TextBox();
            this.textLayerSpacePoly = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.butSelTemplate = new System.Windows.Forms.Button();
            this.richTextTemplateDwg = new System.Windows.Forms.RichTextBox();
            this.checkTemplate = new System.Windows.Forms.CheckBox();
            this.tabLayerGeneral = new System.Windows.Forms.TabPage();
            this.tableLayersProjection = new System.Windows.Forms.TableLayoutPanel();
            this.butExpand = new System.Windows.Forms.Button();
            this.butAssingSub = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.treeLayer = new System.Windows.Forms.TreeView();
            this.tabLayerSymbols = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.comboCatAssigned = new System.Windows.Forms.ComboBox();
            this.butDelSymbAssignment = new System.Windows.Forms.Button();
            this.butAddSymbAssignment = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.comboSymbBlocksList = new System.Windows.Forms.ComboBox();
            this.groupSymbolsBlockRename = new System.Windows.Forms.GroupBox();
            this.textSymbBlockName = new System.Windows.Forms.TextBox();
            this.radioSymbNameFix = new System.Windows.Forms.RadioButton();
            this.radioSymbAutoName = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.groupSymbolsBlockGeneral = new System.Windows.Forms.GroupBox();
            this.radioSymbUseTemplate = new System.Windows.Forms.RadioButton();
            this.radioSymbRename = new System.Windows.Forms.RadioButton();
            this.radioSymbDontRename = new System.Windows.Forms.RadioButton();
            this.treeSymbols = new System.Windows.Forms.TreeView();
            this.tableLayoutPanelSymbols = new System.Windows.Forms.TableLayoutPanel();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tabLayerWalls = new System.Windows.Forms.TabPage();
            this.radioWallLayers = new System.Windows.Forms.RadioButton();
            this.radioWallMat = new System.Windows.Forms.RadioButton();
            this.label14 = new System.Windows.Forms.Label();
            this.dgMat = new System.Windows.Forms.DataGridView();
            this.dgvWalls = new System.Windows.Forms.DataGridView();
            this.tabAnnotationFamilies = new System.Windows.Forms.TabPage();
            this.groupBoxAnnoSettings = new System.Windows.Forms.GroupBox();
            this.label22 = new System.Windows.Forms.Label();
            this.comboUnassignedAtts = new System.Windows.Forms.ComboBox();
            this.checkAttPos = new System.Windows.Forms.CheckBox();
            this.checkRevitGraphics = new System.Windows.Forms.CheckBox();
            this.checkAllAuto = new System.Windows.Forms.CheckBox();
            this.butEndEdit = new System.Windows.Forms.Button();
            this.textStatus = new System.Windows.Forms.RichTextBox();
            this.dgParAssignments = new System.Windows.Forms.DataGridView();
            this.label8 = new System.Windows.Forms.Label();
            this.dgAnnotationFamilies = new System.Windows.Forms.DataGridView();
            this.label7 = new System.Windows.Forms.Label();
            this.tabDoorsWindows = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.checkPoly = new System.Windows.Forms.CheckBox();
            this.textLayer = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.checkExplode = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radioUnit_CM = new System.Windows.Forms.RadioButton();
            this.radioUnit_M = new System.Windows.Forms.RadioButton();
            this.comboPrecision = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboAnnoFam = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.radioFam = new System.Windows.Forms.RadioButton();
            this.radioAnno = new System.Windows.Forms.RadioButton();
            this.label18 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelF1 = new System.Windows.Forms.Label();
            this.labelT1 = new System.Windows.Forms.Label();
            this.comboWinR = new System.Windows.Forms.ComboBox();
            this.comboDoorR = new System.Windows.Forms.ComboBox();
            this.comboWinL = new System.Windows.Forms.ComboBox();
            this.comboDoorL = new System.Windows.Forms.ComboBox();
            this.comboWinU = new System.Windows.Forms.ComboBox();
            this.comboDoorU = new System.Windows.Forms.ComboBox();
            this.comboWinO = new System.Windows.Forms.ComboBox();
            this.comboDoorO = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radioFenster = new System.Windows.Forms.RadioButton();
            this.radioDoor = new System.Windows.Forms.RadioButton();
            this.dgDoorWin = new System.Windows.Forms.DataGridView();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textCurrConfig = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.butApply = new System.Windows.Forms.Button();
            this.propSheet.SuspendLayout();
            this.tabGeneralOptions.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabLayerGeneral.SuspendLayout();
            this.tabLayerSymbols.SuspendLayout();
            this.groupSymbolsBlockRename.SuspendLayout();
            this.groupSymbolsBlockGeneral.SuspendLayout();
            this.tabLayerWalls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgMat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWalls)).BeginInit();
            this.tabAnnotationFamilies.SuspendLayout();
            this.groupBoxAnnoSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgParAssignments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAnnotationFamilies)).BeginInit();
            this.tabDoorsWindows.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgDoorWin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // propSheet
            // 
            this.propSheet.Controls.Add(this.tabGeneralOptions);
            this.propSheet.Controls.Add(this.tabLayerGeneral);
            this.propSheet.Controls.Add(this.tabLayerSymbols);
            this.propSheet.Controls.Add(this.tabLayerWalls);
            this.propSheet.Controls.Add(this.tabAnnotationFamilies);
            this.propSheet.Controls.Add(this.tabDoorsWindows);
            resources.ApplyResources(this.propSheet, "propSheet");
            this.propSheet.Name = "propSheet";
            this.propSheet.SelectedIndex = 0;
            // 
            // tabGeneralOptions
            // 
            this.tabGeneralOptions.Controls.Add(this.groupBox11);
            this.tabGeneralOptions.Controls.Add(this.groupBox12);
            this.tabGeneralOptions.Controls.Add(this.groupBox9);
            this.tabGeneralOptions.Controls.Add(this.groupBox4);
            this.tabGeneralOptions.Controls.Add(this.groupBox5);
            this.tabGeneralOptions.Controls.Add(this.groupBox3);
            this.tabGeneralOptions.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.tabGeneralOptions, "tabGeneralOptions");
            this.tabGeneralOptions.Name = "tabGeneralOptions";
            this.tabGeneralOptions.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.labelLayout);
            this.groupBox11.Controls.Add(this.comboLayouts);
            this.groupBox11.Controls.Add(this.comboUnit);
            this.groupBox11.Controls.Add(this.label17);
            resources.ApplyResources(this.groupBox11, "groupBox11");
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.TabStop = false;
            // 
            // labelLayout
            // 
            resources.ApplyResources(this.labelLayout, "labelLayout");
            this.labelLayout.Name = "labelLayout";
            // 
            // comboLayouts
            // 
            this.comboLayouts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLayouts.FormattingEnabled = true;
            resources.ApplyResources(this.comboLayouts, "comboLayouts");
            this.comboLayouts.Name = "comboLayouts";
            this.comboLayouts.SelectedIndexChanged += new System.EventHandler(this.comboLayouts_SelectedIndexChanged);
            // 
            // comboUnit
            // 
            this.comboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnit.FormattingEnabled = true;
            this.comboUnit.Items.AddRange(new object[] {
            resources.GetString("comboUnit.Items"),
            resources.GetString("comboUnit.Items1"),
            resources.GetString("comboUnit.Items2"),
            resources.GetString("comboUnit.Items3"),
            resources.GetString("comboUnit.Items4"),
            resources.GetString("comboUnit.Items5")});
            resources.ApplyResources(this.comboUnit, "comboUnit");
            this.comboUnit.Name = "comboUnit";
            this.comboUnit.SelectedIndexChanged += new System.EventHandler(this.comboUnit_SelectedIndexChanged);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.label21);
            this.groupBox12.Controls.Add(this.comboUnassignedAttsDefault);
            this.groupBox12.Controls.Add(this.checkAttPosDefault);
            this.groupBox12.Controls.Add(this.checkRevitGraphicsDafeult);
            resources.ApplyResources(this.groupBox12, "groupBox12");
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.TabStop = false;
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // comboUnassignedAttsDefault
            // 
            this.comboUnassignedAttsDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnassignedAttsDefault.FormattingEnabled = true;
            resources.ApplyResources(this.comboUnassignedAttsDefault, "comboUnassignedAttsDefault");
            this.comboUnassignedAttsDefault.Name = "comboUnassignedAttsDefault";
            this.comboUnassignedAttsDefault.SelectedIndexChanged += new System.EventHandler(this.comboUnassignedAttsDefault_SelectedIndexChanged);
            // 
            // checkAttPosDefault
            // 
            resources.ApplyResources(this.checkAttPosDefault, "checkAttPosDefault");
            this.checkAttPosDefault.Name = "checkAttPosDefault";
            this.checkAttPosDefault.UseVisualStyleBackColor = true;
            this.checkAttPosDefault.CheckedChanged += new System.EventHandler(this.checkAttPosDefault_CheckedChanged);
            // 
            // checkRevitGraphicsDafeult
            // 
            resources.ApplyResources(this.checkRevitGraphicsDafeult, "checkRevitGraphicsDafeult");
            this.checkRevitGraphicsDafeult.Name = "checkRevitGraphicsDafeult";
            this.checkRevitGraphicsDafeult.UseVisualStyleBackColor = true;
            this.checkRevitGraphicsDafeult.CheckedChanged += new System.EventHandler(this.checkRevitGraphicsDefault_CheckedChanged);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.butSelectConfig);
            this.groupBox9.Controls.Add(this.label12);
            this.groupBox9.Controls.Add(this.textConfigDataLocation);
            this.groupBox9.Controls.Add(this.butExportConfig);
            this.groupBox9.Controls.Add(this.radioSpecificConfigLocation);
            this.groupBox9.Controls.Add(this.radioStdConfigLocation);
            resources.ApplyResources(this.groupBox9, "groupBox9");
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.TabStop = false;
            // 
            // butSelectConfig
            // 
            resources.ApplyResources(this.butSelectConfig, "butSelectConfig");
            this.butSelectConfig.Name = "butSelectConfig";
            this.butSelectConfig.UseVisualStyleBackColor = true;
            this.butSelectConfig.Click += new System.EventHandler(this.butSelectConfig_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // textConfigDataLocation
            // 
            resources.ApplyResources(this.textConfigDataLocation, "textConfigDataLocation");
            this.textConfigDataLocation.Name = "textConfigDataLocation";
            this.textConfigDataLocation.ReadOnly = true;
            // 
            // butExportConfig
            // 
            resources.ApplyResources(this.butExportConfig, "butExportConfig");
            this.butExportConfig.Name = "butExportConfig";
            this.butExportConfig.UseVisualStyleBackColor = true;
            this.butExportConfig.Click += new System.EventHandler(this.butExportConfig_Click);
            // 
            // radioSpecificConfigLocation
            // 
            resources.ApplyResources(this.radioSpecificConfigLocation, "radioSpecificConfigLocation");
            this.radioSpecificConfigLocation.Name = "radioSpecificConfigLocation";
            this.radioSpecificConfigLocation.TabStop = true;
            this.radioSpecificConfigLocation.UseVisualStyleBackColor = true;
            this.radioSpecificConfigLocation.CheckedChanged += new System.EventHandler(this.radioSpecificConfigLocation_CheckedChanged);
            // 
            // radioStdConfigLocation
            // 
            resources.ApplyResources(this.radioStdConfigLocation, "radioStdConfigLocation");
            this.radioStdConfigLocation.Name = "radioStdConfigLocation";
            this.radioStdConfigLocation.TabStop = true;
            this.radioStdConfigLocation.UseVisualStyleBackColor = true;
            this.radioStdConfigLocation.CheckedChanged += new System.EventHandler(this.radioStdConfigLocation_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox10);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.butDeleteLayerStd);
            this.groupBox4.Controls.Add(this.butCreateLayerStd);
            this.groupBox4.Controls.Add(this.comboLayerStandards);
            this.groupBox4.Controls.Add(this.butNewLayerStd);
            this.groupBox4.Controls.Add(this.butEditLayerStd);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.textLayerStandardName);
            this.groupBox10.Controls.Add(this.butLstdRename);
            resources.ApplyResources(this.groupBox10, "groupBox10");
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.TabStop = false;
            // 
            // textLayerStandardName
            // 
            resources.ApplyResources(this.textLayerStandardName, "textLayerStandardName");
            this.textLayerStandardName.Name = "textLayerStandardName";
            this.textLayerStandardName.TextChanged += new System.EventHandler(this.textLayerStandardName_TextChanged);
            // 
            // butLstdRename
            // 
            resources.ApplyResources(this.butLstdRename, "butLstdRename");
            this.butLstdRename.Name = "butLstdRename";
            this.butLstdRename.UseVisualStyleBackColor = true;
            this.butLstdRename.Click += new System.EventHandler(this.butLstdRename_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // butDeleteLayerStd
            // 
            resources.ApplyResources(this.butDeleteLayerStd, "butDeleteLayerStd");
            this.butDeleteLayerStd.Name = "butDeleteLayerStd";
            this.butDeleteLayerStd.UseVisualStyleBackColor = true;
            this.butDeleteLayerStd.Click += new System.EventHandler(this.butDeleteLayerStd_Click);
            // 
            // butCreateLayerStd
            // 
            resources.ApplyResources(this.butCreateLayerStd, "butCreateLayerStd");
            this.butCreateLayerStd.Name = "butCreateLayerStd";
            this.butCreateLayerStd.UseVisualStyleBackColor = true;
            this.butCreateLayerStd.Click += new System.EventHandler(this.butCreateLayerStd_Click);
            // 
            // comboLayerStandards
            // 
            this.comboLayerStandards.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLayerStandards.FormattingEnabled = true;
            resources.ApplyResources(this.comboLayerStandards, "comboLayerStandards");
            this.comboLayerStandards.Name = "comboLayerStandards";
            this.comboLayerStandards.Sorted = true;
            this.comboLayerStandards.SelectedIndexChanged += new System.EventHandler(this.comboLayerStandards_SelectedIndexChanged);
            // 
            // butNewLayerStd
            // 
            resources.ApplyResources(this.butNewLayerStd, "butNewLayerStd");
            this.butNewLayerStd.Name = "butNewLayerStd";
            this.butNewLayerStd.UseVisualStyleBackColor = true;
            this.butNewLayerStd.Click += new System.EventHandler(this.butNewLayerStd_Click);
            // 
            // butEditLayerStd
            // 
            resources.ApplyResources(this.butEditLayerStd, "butEditLayerStd");
            this.butEditLayerStd.Name = "butEditLayerStd";
            this.butEditLayerStd.UseVisualStyleBackColor = true;
            this.butEditLayerStd.Click += new System.EventHandler(this.butEditLayerStd_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.labelExportSettings);
            this.groupBox5.Controls.Add(this.richTextExportConfigName);
            this.groupBox5.Controls.Add(this.checkXrefs);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.comboExportSettings);
            this.groupBox5.Controls.Add(this.groupBox7);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // labelExportSettings
            // 
            resources.ApplyResources(this.labelExportSettings, "labelExportSettings");
            this.labelExportSettings.Name = "labelExportSettings";
            // 
            // richTextExportConfigName
            // 
            resources.ApplyResources(this.richTextExportConfigName, "richTextExportConfigName");
            this.richTextExportConfigName.Name = "richTextExportConfigName";
            this.richTextExportConfigName.ReadOnly = true;
            // 
            // checkXrefs
            // 
            resources.ApplyResources(this.checkXrefs, "checkXrefs");
            this.checkXrefs.Name = "checkXrefs";
            this.checkXrefs.UseVisualStyleBackColor = true;
            this.checkXrefs.CheckedChanged += new System.EventHandler(this.checkXrefs_CheckedChanged);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // comboExportSettings
            // 
            this.comboExportSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboExportSettings.FormattingEnabled = true;
            resources.ApplyResources(this.comboExportSettings, "comboExportSettings");
            this.comboExportSettings.Name = "comboExportSettings";
            this.comboExportSettings.SelectedIndexChanged += new System.EventHandler(this.comboExportSettings_SelectedIndexChanged);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.checkDoorWin);
            this.groupBox7.Controls.Add(this.checkSubst);
            this.groupBox7.Controls.Add(this.checkWalls);
            this.groupBox7.Controls.Add(this.checkAnno);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // checkDoorWin
            // 
            resources.ApplyResources(this.checkDoorWin, "checkDoorWin");
            this.checkDoorWin.Name = "checkDoorWin";
            this.checkDoorWin.UseVisualStyleBackColor = true;
            this.checkDoorWin.CheckedChanged += new System.EventHandler(this.checDoorWin_CheckedChanged);
            // 
            // checkSubst
            // 
            resources.ApplyResources(this.checkSubst, "checkSubst");
            this.checkSubst.Name = "checkSubst";
            this.checkSubst.UseVisualStyleBackColor = true;
            this.checkSubst.CheckedChanged += new System.EventHandler(this.checSubst_CheckedChanged);
            // 
            // checkWalls
            // 
            resources.ApplyResources(this.checkWalls, "checkWalls");
            this.checkWalls.Name = "checkWalls";
            this.checkWalls.UseVisualStyleBackColor = true;
            this.checkWalls.CheckedChanged += new System.EventHandler(this.checkWalls_CheckedChanged);
            // 
            // checkAnno
            // 
            resources.ApplyResources(this.checkAnno, "checkAnno");
            this.checkAnno.Name = "checkAnno";
            this.checkAnno.UseVisualStyleBackColor = true;
            this.checkAnno.CheckedChanged += new System.EventHandler(this.checkAnno_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelColIndexSubPoly);
            this.groupBox3.Controls.Add(this.labelColIndexPoly);
            this.groupBox3.Controls.Add(this.textColSubPoly);
            this.groupBox3.Controls.Add(this.textColSpacePoly);
            this.groupBox3.Controls.Add(this.labelSubPoly);
            this.groupBox3.Controls.Add(this.labelSpacePoly);
            this.groupBox3.Controls.Add(this.checkExportSpaces);
            this.groupBox3.Controls.Add(this.textLayerSub);
            this.groupBox3.Controls.Add(this.textLayerSpacePoly);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.groupBox3.Tag = "";
            // 
            // labelColIndexSubPoly
            // 
            resources.ApplyResources(this.labelColIndexSubPoly, "labelColIndexSubPoly");
            this.labelColIndexSubPoly.Name = "labelColIndexSubPoly";
            // 
            // labelColIndexPoly
            // 
            resources.ApplyResources(this.labelColIndexPoly, "labelColIndexPoly");
            this.labelColIndexPoly.Name = "labelColIndexPoly";
            // 
            // textColSubPoly
            // 
            resources.ApplyResources(this.textColSubPoly, "textColSubPoly");
            this.textColSubPoly.Name = "textColSubPoly";
            this.textColSubPoly.TextChanged += new System.EventHandler(this.textColSubPoly_TextChanged);
            // 
            // textColSpacePoly
            // 
            resources.ApplyResources(this.textColSpacePoly, "textColSpacePoly");
            this.textColSpacePoly.Name = "textColSpacePoly";
            this.textColSpacePoly.TextChanged += new System.EventHandler(this.textColSpacePoly_TextChanged);
            // 
            // labelSubPoly
            // 
            resources.ApplyResources(this.labelSubPoly, "labelSubPoly");
            this.labelSubPoly.Name = "labelSubPoly";
            // 
            // labelSpacePoly
            // 
            resources.ApplyResources(this.labelSpacePoly, "labelSpacePoly");
            this.labelSpacePoly.Name = "labelSpacePoly";
            // 
            // checkExportSpaces
            // 
            resources.ApplyResources(this.checkExportSpaces, "checkExportSpaces");
            this.checkExportSpaces.Name = "checkExportSpaces";
            this.checkExportSpaces.UseVisualStyleBackColor = true;
            this.checkExportSpaces.CheckedChanged += new System.EventHandler(this.checkExportSpaces_CheckedChanged);
            // 
            // textLayerSub
            // 
            resources.ApplyResources(this.textLayerSub, "textLayerSub");
            this.textLayerSub.Name = "textLayerSub";
            this.textLayerSub.TextChanged += new System.EventHandler(this.textLayerSub_TextChanged);
            // 
            // textLayerSpacePoly
            // 
            resources.ApplyResources(this.textLayerSpacePoly, "textLayerSpacePoly");
            this.textLayerSpacePoly.Name = "textLayerSpacePoly";
            this.textLayerSpacePoly.TextChanged += new System.EventHandler(this.textLayerSpacePoly_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.butSelTemplate);
            this.groupBox2.Controls.Add(this.richTextTemplateDwg);
            this.groupBox2.Controls.Add(this.checkTemplate);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // butSelTemplate
            // 
            resources.ApplyResources(this.butSelTemplate, "butSelTemplate");
            this.butSelTemplate.Name = "butSelTemplate";
            this.butSelTemplate.UseVisualStyleBackColor = true;
            this.butSelTemplate.Click += new System.EventHandler(this.butSelTemplate_Click);
            // 
            // richTextTemplateDwg
            // 
            resources.ApplyResources(this.richTextTemplateDwg, "richTextTemplateDwg");
            this.richTextTemplateDwg.Name = "richTextTemplateDwg";
            this.richTextTemplateDwg.ReadOnly = true;
            this.richTextTemplateDwg.TextChanged += new System.EventHandler(this.richTextTemplateDwg_TextChanged);
            // 
            // checkTemplate
            // 
            resources.ApplyResources(this.checkTemplate, "checkTemplate");
            this.checkTemplate.Name = "checkTemplate";
            this.checkTemplate.UseVisualStyleBackColor = true;
            this.checkTemplate.CheckedChanged += new System.EventHandler(this.checkTemplate_CheckedChanged);
            // 
            // tabLayerGeneral
            // 
            this.tabLayerGeneral.Controls.Add(this.tableLayersProjection);
            this.tabLayerGeneral.Controls.Add(this.butExpand);
            this.tabLayerGeneral.Controls.Add(this.butAssingSub);
            this.tabLayerGeneral.Controls.Add(this.label2);
            this.tabLayerGeneral.Controls.Add(this.treeLayer);
            resources.ApplyResources(this.tabLayerGeneral, "tabLayerGeneral");
            this.tabLayerGeneral.Name = "tabLayerGeneral";
            this.tabLayerGeneral.UseVisualStyleBackColor = true;
            // 
            // tableLayersProjection
            // 
            resources.ApplyResources(this.tableLayersProjection, "tableLayersProjection");
            this.tableLayersProjection.Name = "tableLayersProjection";
            // 
            // butExpand
            // 
            resources.ApplyResources(this.butExpand, "butExpand");
            this.butExpand.Name = "butExpand";
            this.butExpand.UseVisualStyleBackColor = true;
            this.butExpand.Click += new System.EventHandler(this.butExpand_Click);
            // 
            // butAssingSub
            // 
            resources.ApplyResources(this.butAssingSub, "butAssingSub");
            this.butAssingSub.Name = "butAssingSub";
            this.butAssingSub.UseVisualStyleBackColor = true;
            this.butAssingSub.Click += new System.EventHandler(this.butAssingSub_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // treeLayer
            // 
            resources.ApplyResources(this.treeLayer, "treeLayer");
            this.treeLayer.HideSelection = false;
            this.treeLayer.Name = "treeLayer";
            // 
            // tabLayerSymbols
            // 
            this.tabLayerSymbols.Controls.Add(this.label6);
            this.tabLayerSymbols.Controls.Add(this.comboCatAssigned);
            this.tabLayerSymbols.Controls.Add(this.butDelSymbAssignment);
            this.tabLayerSymbols.Controls.Add(this.butAddSymbAssignment);
            this.tabLayerSymbols.Controls.Add(this.label3);
            this.tabLayerSymbols.Controls.Add(this.comboSymbBlocksList);
            this.tabLayerSymbols.Controls.Add(this.groupSymbolsBlockRename);
            this.tabLayerSymbols.Controls.Add(this.label1);
            this.tabLayerSymbols.Controls.Add(this.groupSymbolsBlockGeneral);
            this.tabLayerSymbols.Controls.Add(this.treeSymbols);
            this.tabLayerSymbols.Controls.Add(this.tableLayoutPanelSymbols);
            this.tabLayerSymbols.Controls.Add(this.label10);
            this.tabLayerSymbols.Controls.Add(this.label11);
            resources.ApplyResources(this.tabLayerSymbols, "tabLayerSymbols");
            this.tabLayerSymbols.Name = "tabLayerSymbols";
            this.tabLayerSymbols.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // comboCatAssigned
            // 
            this.comboCatAssigned.FormattingEnabled = true;
            resources.ApplyResources(this.comboCatAssigned, "comboCatAssigned");
            this.comboCatAssigned.Name = "comboCatAssigned";
            this.comboCatAssigned.SelectedIndexChanged += new System.EventHandler(this.comboCatAssigned_SelectedIndexChanged);
            // 
            // butDelSymbAssignment
            // 
            resources.ApplyResources(this.butDelSymbAssignment, "butDelSymbAssignment");
            this.butDelSymbAssignment.Name = "butDelSymbAssignment";
            this.butDelSymbAssignment.UseVisualStyleBackColor = true;
            this.butDelSymbAssignment.Click += new System.EventHandler(this.butDelSymbAssignment_Click);
            // 
            // butAddSymbAssignment
            // 
            resources.ApplyResources(this.butAddSymbAssignment, "butAddSymbAssignment");
            this.butAddSymbAssignment.Name = "butAddSymbAssignment";
            this.butAddSymbAssignment.UseVisualStyleBackColor = true;
            this.butAddSymbAssignment.Click += new System.EventHandler(this.butAddSymbAssignment_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboSymbBlocksList
            // 
            this.comboSymbBlocksList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSymbBlocksList.FormattingEnabled = true;
            resources.ApplyResources(this.comboSymbBlocksList, "comboSymbBlocksList");
            this.comboSymbBlocksList.Name = "comboSymbBlocksList";
            this.comboSymbBlocksList.SelectedIndexChanged += new System.EventHandler(this.comboSymbBlocksList_SelectedIndexChanged);
            // 
            // groupSymbolsBlockRename
            // 
            this.groupSymbolsBlockRename.Controls.Add(this.textSymbBlockName);
            this.groupSymbolsBlockRename.Controls.Add(this.radioSymbNameFix);
            this.groupSymbolsBlockRename.Controls.Add(this.radioSymbAutoName);
            resources.ApplyResources(this.groupSymbolsBlockRename, "groupSymbolsBlockRename");
            this.groupSymbolsBlockRename.Name = "groupSymbolsBlockRename";
            this.groupSymbolsBlockRename.TabStop = false;
            // 
            // textSymbBlockName
            // 
            resources.ApplyResources(this.textSymbBlockName, "textSymbBlockName");
            this.textSymbBlockName.Name = "textSymbBlockName";
            this.textSymbBlockName.TextChanged += new System.EventHandler(this.textSymbBlockName_TextChanged);
            // 
            // radioSymbNameFix
            // 
            resources.ApplyResources(this.radioSymbNameFix, "radioSymbNameFix");
            this.radioSymbNameFix.Name = "radioSymbNameFix";
            this.radioSymbNameFix.UseVisualStyleBackColor = true;
            this.radioSymbNameFix.CheckedChanged += new System.EventHandler(this.radioSymbNameFix_CheckedChanged);
            // 
            // radioSymbAutoName
            // 
            resources.ApplyResources(this.radioSymbAutoName, "radioSymbAutoName");
            this.radioSymbAutoName.Checked = true;
            this.radioSymbAutoName.Name = "radioSymbAutoName";
            this.radioSymbAutoName.TabStop = true;
            this.radioSymbAutoName.UseVisualStyleBackColor = true;
            this.radioSymbAutoName.CheckedChanged += new System.EventHandler(this.radioSymbAutoName_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupSymbolsBlockGeneral
            // 
            this.groupSymbolsBlockGeneral.Controls.Add(this.radioSymbUseTemplate);
            this.groupSymbolsBlockGeneral.Controls.Add(this.radioSymbRename);
            this.groupSymbolsBlockGeneral.Controls.Add(this.radioSymbDontRename);
            resources.ApplyResources(this.groupSymbolsBlockGeneral, "groupSymbolsBlockGeneral");
            this.groupSymbolsBlockGeneral.Name = "groupSymbolsBlockGeneral";
            this.groupSymbolsBlockGeneral.TabStop = false;
            // 
            // radioSymbUseTemplate
            // 
            resources.ApplyResources(this.radioSymbUseTemplate, "radioSymbUseTemplate");
            this.radioSymbUseTemplate.Name = "radioSymbUseTemplate";
            this.radioSymbUseTemplate.UseVisualStyleBackColor = true;
            this.radioSymbUseTemplate.CheckedChanged += new System.EventHandler(this.radioSymbUseTemplate_CheckedChanged);
            // 
            // radioSymbRename
            // 
            resources.ApplyResources(this.radioSymbRename, "radioSymbRename");
            this.radioSymbRename.Name = "radioSymbRename";
            this.radioSymbRename.UseVisualStyleBackColor = true;
            this.radioSymbRename.CheckedChanged += new System.EventHandler(this.radioSymbRename_CheckedChanged);
            // 
            // radioSymbDontRename
            // 
            resources.ApplyResources(this.radioSymbDontRename, "radioSymbDontRename");
            this.radioSymbDontRename.Checked = true;
            this.radioSymbDontRename.Name = "radioSymbDontRename";
            this.radioSymbDontRename.TabStop = true;
            this.radioSymbDontRename.UseVisualStyleBackColor = true;
            this.radioSymbDontRename.CheckedChanged += new System.EventHandler(this.radioSymbDontRename_CheckedChanged);
            // 
            // treeSymbols
            // 
            resources.ApplyResources(this.treeSymbols, "treeSymbols");
            this.treeSymbols.HideSelection = false;
            this.treeSymbols.Name = "treeSymbols";
            // 
            // tableLayoutPanelSymbols
            // 
            resources.ApplyResources(this.tableLayoutPanelSymbols, "tableLayoutPanelSymbols");
            this.tableLayoutPanelSymbols.Name = "tableLayoutPanelSymbols";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tabLayerWalls
            // 
            this.tabLayerWalls.Controls.Add(this.radioWallLayers);
            this.tabLayerWalls.Controls.Add(this.radioWallMat);
            this.tabLayerWalls.Controls.Add(this.label14);
            this.tabLayerWalls.Controls.Add(this.dgMat);
            this.tabLayerWalls.Controls.Add(this.dgvWalls);
            resources.ApplyResources(this.tabLayerWalls, "tabLayerWalls");
            this.tabLayerWalls.Name = "tabLayerWalls";
            this.tabLayerWalls.UseVisualStyleBackColor = true;
            // 
            // radioWallLayers
            // 
            resources.ApplyResources(this.radioWallLayers, "radioWallLayers");
            this.radioWallLayers.Name = "radioWallLayers";
            this.radioWallLayers.TabStop = true;
            this.radioWallLayers.UseVisualStyleBackColor = true;
            // 
            // radioWallMat
            // 
            resources.ApplyResources(this.radioWallMat, "radioWallMat");
            this.radioWallMat.Name = "radioWallMat";
            this.radioWallMat.TabStop = true;
            this.radioWallMat.UseVisualStyleBackColor = true;
            this.radioWallMat.CheckedChanged += new System.EventHandler(this.radioWallMat_CheckedChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // dgMat
            // 
            this.dgMat.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgMat, "dgMat");
            this.dgMat.Name = "dgMat";
            // 
            // dgvWalls
            // 
            this.dgvWalls.AllowUserToAddRows = false;
            this.dgvWalls.AllowUserToDeleteRows = false;
            this.dgvWalls.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgvWalls, "dgvWalls");
            this.dgvWalls.Name = "dgvWalls";
            // 
            // tabAnnotationFamilies
            // 
            this.tabAnnotationFamilies.Controls.Add(this.groupBoxAnnoSettings);
            this.tabAnnotationFamilies.Controls.Add(this.checkAllAuto);
            this.tabAnnotationFamilies.Controls.Add(this.butEndEdit);
            this.tabAnnotationFamilies.Controls.Add(this.textStatus);
            this.tabAnnotationFamilies.Controls.Add(this.dgParAssignments);
            this.tabAnnotationFamilies.Controls.Add(this.label8);
            this.tabAnnotationFamilies.Controls.Add(this.dgAnnotationFamilies);
            this.tabAnnotationFamilies.Controls.Add(this.label7);
            resources.ApplyResources(this.tabAnnotationFamilies, "tabAnnotationFamilies");
            this.tabAnnotationFamilies.Name = "tabAnnotationFamilies";
            this.tabAnnotationFamilies.UseVisualStyleBackColor = true;
            // 
            // groupBoxAnnoSettings
            // 
            this.groupBoxAnnoSettings.Controls.Add(this.label22);
            this.groupBoxAnnoSettings.Controls.Add(this.comboUnassignedAtts);
            this.groupBoxAnnoSettings.Controls.Add(this.checkAttPos);
            this.groupBoxAnnoSettings.Controls.Add(this.checkRevitGraphics);
            resources.ApplyResources(this.groupBoxAnnoSettings, "groupBoxAnnoSettings");
            this.groupBoxAnnoSettings.Name = "groupBoxAnnoSettings";
            this.groupBoxAnnoSettings.TabStop = false;
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // comboUnassignedAtts
            // 
            this.comboUnassignedAtts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnassignedAtts.FormattingEnabled = true;
            resources.ApplyResources(this.comboUnassignedAtts, "comboUnassignedAtts");
            this.comboUnassignedAtts.Name = "comboUnassignedAtts";
            this.comboUnassignedAtts.SelectedIndexChanged += new System.EventHandler(this.comboUnassignedAtts_SelectedIndexChanged);
            // 
            // checkAttPos
            // 
            resources.ApplyResources(this.checkAttPos, "checkAttPos");
            this.checkAttPos.Name = "checkAttPos";
            this.checkAttPos.UseVisualStyleBackColor = true;
            this.checkAttPos.CheckedChanged += new System.EventHandler(this.checkAttPos_CheckedChanged);
            // 
            // checkRevitGraphics
            // 
            resources.ApplyResources(this.checkRevitGraphics, "checkRevitGraphics");
            this.checkRevitGraphics.Name = "checkRevitGraphics";
            this.checkRevitGraphics.UseVisualStyleBackColor = true;
            this.checkRevitGraphics.CheckedChanged += new System.EventHandler(this.checkRevitGraphcs_CheckedChanged);
            // 
            // checkAllAuto
            // 
            resources.ApplyResources(this.checkAllAuto, "checkAllAuto");
            this.checkAllAuto.Name = "checkAllAuto";
            this.checkAllAuto.UseVisualStyleBackColor = true;
            this.checkAllAuto.CheckedChanged += new System.EventHandler(this.checkAllAuto_CheckedChanged);
            // 
            // butEndEdit
            // 
            resources.ApplyResources(this.butEndEdit, "butEndEdit");
            this.butEndEdit.Name = "butEndEdit";
            this.butEndEdit.UseVisualStyleBackColor = true;
            this.butEndEdit.Click += new System.EventHandler(this.butEndEdit_Click);
            // 
            // textStatus
            // 
            resources.ApplyResources(this.textStatus, "textStatus");
            this.textStatus.Name = "textStatus";
            this.textStatus.ReadOnly = true;
            // 
            // dgParAssignments
            // 
            this.dgParAssignments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgParAssignments, "dgParAssignments");
            this.dgParAssignments.Name = "dgParAssignments";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // dgAnnotationFamilies
            // 
            this.dgAnnotationFamilies.AllowUserToAddRows = false;
            this.dgAnnotationFamilies.AllowUserToDeleteRows = false;
            this.dgAnnotationFamilies.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgAnnotationFamilies, "dgAnnotationFamilies");
            this.dgAnnotationFamilies.Name = "dgAnnotationFamilies";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tabDoorsWindows
            // 
            this.tabDoorsWindows.Controls.Add(this.groupBox8);
            this.tabDoorsWindows.Controls.Add(this.groupBox6);
            this.tabDoorsWindows.Controls.Add(this.groupBox1);
            this.tabDoorsWindows.Controls.Add(this.label18);
            this.tabDoorsWindows.Controls.Add(this.label9);
            this.tabDoorsWindows.Controls.Add(this.label5);
            this.tabDoorsWindows.Controls.Add(this.labelF1);
            this.tabDoorsWindows.Controls.Add(this.labelT1);
            this.tabDoorsWindows.Controls.Add(this.comboWinR);
            this.tabDoorsWindows.Controls.Add(this.comboDoorR);
            this.tabDoorsWindows.Controls.Add(this.comboWinL);
            this.tabDoorsWindows.Controls.Add(this.comboDoorL);
            this.tabDoorsWindows.Controls.Add(this.comboWinU);
            this.tabDoorsWindows.Controls.Add(this.comboDoorU);
            this.tabDoorsWindows.Controls.Add(this.comboWinO);
            this.tabDoorsWindows.Controls.Add(this.comboDoorO);
            this.tabDoorsWindows.Controls.Add(this.panel3);
            this.tabDoorsWindows.Controls.Add(this.dgDoorWin);
            this.tabDoorsWindows.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.tabDoorsWindows, "tabDoorsWindows");
            this.tabDoorsWindows.Name = "tabDoorsWindows";
            this.tabDoorsWindows.UseVisualStyleBackColor = true;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.checkPoly);
            this.groupBox8.Controls.Add(this.textLayer);
            this.groupBox8.Controls.Add(this.label15);
            this.groupBox8.Controls.Add(this.checkExplode);
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // checkPoly
            // 
            resources.ApplyResources(this.checkPoly, "checkPoly");
            this.checkPoly.Name = "checkPoly";
            this.checkPoly.UseVisualStyleBackColor = true;
            this.checkPoly.CheckedChanged += new System.EventHandler(this.checkPoly_CheckedChanged);
            // 
            // textLayer
            // 
            resources.ApplyResources(this.textLayer, "textLayer");
            this.textLayer.Name = "textLayer";
            this.textLayer.TextChanged += new System.EventHandler(this.textLayer_TextChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // checkExplode
            // 
            resources.ApplyResources(this.checkExplode, "checkExplode");
            this.checkExplode.Name = "checkExplode";
            this.checkExplode.UseVisualStyleBackColor = true;
            this.checkExplode.CheckedChanged += new System.EventHandler(this.checkExplode_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radioUnit_CM);
            this.groupBox6.Controls.Add(this.radioUnit_M);
            this.groupBox6.Controls.Add(this.comboPrecision);
            this.groupBox6.Controls.Add(this.label19);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // radioUnit_CM
            // 
            resources.ApplyResources(this.radioUnit_CM, "radioUnit_CM");
            this.radioUnit_CM.Checked = true;
            this.radioUnit_CM.Name = "radioUnit_CM";
            this.radioUnit_CM.TabStop = true;
            this.radioUnit_CM.UseVisualStyleBackColor = true;
            this.radioUnit_CM.CheckedChanged += new System.EventHandler(this.radioUnit_CM_CheckedChanged);
            // 
            // radioUnit_M
            // 
            resources.ApplyResources(this.radioUnit_M, "radioUnit_M");
            this.radioUnit_M.Name = "radioUnit_M";
            this.radioUnit_M.UseVisualStyleBackColor = true;
            this.radioUnit_M.CheckedChanged += new System.EventHandler(this.radioUnit_M_CheckedChanged);
            // 
            // comboPrecision
            // 
            this.comboPrecision.FormattingEnabled = true;
            this.comboPrecision.Items.AddRange(new object[] {
            resources.GetString("comboPrecision.Items"),
            resources.GetString("comboPrecision.Items1"),
            resources.GetString("comboPrecision.Items2"),
            resources.GetString("comboPrecision.Items3")});
            resources.ApplyResources(this.comboPrecision, "comboPrecision");
            this.comboPrecision.Name = "comboPrecision";
            this.comboPrecision.SelectedIndexChanged += new System.EventHandler(this.comboPrecision_SelectedIndexChanged);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboAnnoFam);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.radioFam);
            this.groupBox1.Controls.Add(this.radioAnno);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboAnnoFam
            // 
            this.comboAnnoFam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAnnoFam.FormattingEnabled = true;
            resources.ApplyResources(this.comboAnnoFam, "comboAnnoFam");
            this.comboAnnoFam.Name = "comboAnnoFam";
            this.comboAnnoFam.SelectedIndexChanged += new System.EventHandler(this.comboAnnoFam_SelectedIndexChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // radioFam
            // 
            resources.ApplyResources(this.radioFam, "radioFam");
            this.radioFam.Checked = true;
            this.radioFam.Name = "radioFam";
            this.radioFam.TabStop = true;
            this.radioFam.UseVisualStyleBackColor = true;
            this.radioFam.CheckedChanged += new System.EventHandler(this.radioFam_CheckedChanged);
            // 
            // radioAnno
            // 
            resources.ApplyResources(this.radioAnno, "radioAnno");
            this.radioAnno.Name = "radioAnno";
            this.radioAnno.UseVisualStyleBackColor = true;
            this.radioAnno.CheckedChanged += new System.EventHandler(this.radioAnno_CheckedChanged);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelF1
            // 
            resources.ApplyResources(this.labelF1, "labelF1");
            this.labelF1.Name = "labelF1";
            // 
            // labelT1
            // 
            resources.ApplyResources(this.labelT1, "labelT1");
            this.labelT1.Name = "labelT1";
            // 
            // comboWinR
            // 
            this.comboWinR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinR.FormattingEnabled = true;
            resources.ApplyResources(this.comboWinR, "comboWinR");
            this.comboWinR.Name = "comboWinR";
            this.comboWinR.SelectedIndexChanged += new System.EventHandler(this.comboWinRU_SelectedIndexChanged);
            // 
            // comboDoorR
            // 
            this.comboDoorR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorR.FormattingEnabled = true;
            resources.ApplyResources(this.comboDoorR, "comboDoorR");
            this.comboDoorR.Name = "comboDoorR";
            this.comboDoorR.SelectedIndexChanged += new System.EventHandler(this.comboDoorRU_SelectedIndexChanged);
            // 
            // comboWinL
            // 
            this.comboWinL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinL.FormattingEnabled = true;
            resources.ApplyResources(this.comboWinL, "comboWinL");
            this.comboWinL.Name = "comboWinL";
            this.comboWinL.SelectedIndexChanged += new System.EventHandler(this.comboWinLU_SelectedIndexChanged);
            // 
            // comboDoorL
            // 
            this.comboDoorL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorL.FormattingEnabled = true;
            resources.ApplyResources(this.comboDoorL, "comboDoorL");
            this.comboDoorL.Name = "comboDoorL";
            this.comboDoorL.SelectedIndexChanged += new System.EventHandler(this.comboDoorLU_SelectedIndexChanged);
            // 
            // comboWinU
            // 
            this.comboWinU.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinU.FormattingEnabled = true;
            resources.ApplyResources(this.comboWinU, "comboWinU");
            this.comboWinU.Name = "comboWinU";
            this.comboWinU.SelectedIndexChanged += new System.EventHandler(this.comboWinLO_SelectedIndexChanged);
            // 
            // comboDoorU
            // 
            this.comboDoorU.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorU.FormattingEnabled = true;
            resources.ApplyResources(this.comboDoorU, "comboDoorU");
            this.comboDoorU.Name = "comboDoorU";
            this.comboDoorU.SelectedIndexChanged += new System.EventHandler(this.comboDoorLO_SelectedIndexChanged);
            // 
            // comboWinO
            // 
            this.comboWinO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboWinO.FormattingEnabled = true;
            resources.ApplyResources(this.comboWinO, "comboWinO");
            this.comboWinO.Name = "comboWinO";
            this.comboWinO.SelectedIndexChanged += new System.EventHandler(this.comboWinRO_SelectedIndexChanged);
            // 
            // comboDoorO
            // 
            this.comboDoorO.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDoorO.FormattingEnabled = true;
            resources.ApplyResources(this.comboDoorO, "comboDoorO");
            this.comboDoorO.Name = "comboDoorO";
            this.comboDoorO.SelectedIndexChanged += new System.EventHandler(this.comboDoorRO_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.radioFenster);
            this.panel3.Controls.Add(this.radioDoor);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // radioFenster
            // 
            resources.ApplyResources(this.radioFenster, "radioFenster");
            this.radioFenster.Name = "radioFenster";
            this.radioFenster.UseVisualStyleBackColor = true;
            this.radioFenster.CheckedChanged += new System.EventHandler(this.radioFenster_CheckedChanged);
            // 
            // radioDoor
            // 
            resources.ApplyResources(this.radioDoor, "radioDoor");
            this.radioDoor.Checked = true;
            this.radioDoor.Name = "radioDoor";
            this.radioDoor.TabStop = true;
            this.radioDoor.UseVisualStyleBackColor = true;
            this.radioDoor.CheckedChanged += new System.EventHandler(this.radioDoor_CheckedChanged);
            // 
            // dgDoorWin
            // 
            this.dgDoorWin.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dgDoorWin, "dgDoorWin");
            this.dgDoorWin.Name = "dgDoorWin";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::RevitToDWG.Properties.Resources.Doors;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // textCurrConfig
            // 
            resources.ApplyResources(this.textCurrConfig, "textCurrConfig");
            this.textCurrConfig.Name = "textCurrConfig";
            this.textCurrConfig.ReadOnly = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // butOK
            // 
            resources.ApplyResources(this.butOK, "butOK");
            this.butOK.Name = "butOK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butApply
            // 
            resources.ApplyResources(this.butApply, "butApply");
            this.butApply.Name = "butApply";
            this.butApply.UseVisualStyleBackColor = true;
            this.butApply.Click += new System.EventHandler(this.butApply_Click);
            // 
            // ExpConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butApply);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.textCurrConfig);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.propSheet);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ExpConfig";
            this.Load += new System.EventHandler(this.ExpConfig_Load);
            this.propSheet.ResumeLayout(false);
            this.tabGeneralOptions.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabLayerGeneral.ResumeLayout(false);
            this.tabLayerSymbols.ResumeLayout(false);
            this.tabLayerSymbols.PerformLayout();
            this.groupSymbolsBlockRename.ResumeLayout(false);
            this.groupSymbolsBlockRename.PerformLayout();
            this.groupSymbolsBlockGeneral.ResumeLayout(false);
            this.groupSymbolsBlockGeneral.PerformLayout();
            this.tabLayerWalls.ResumeLayout(false);
            this.tabLayerWalls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgMat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWalls)).EndInit();
            this.tabAnnotationFamilies.ResumeLayout(false);
            this.tabAnnotationFamilies.PerformLayout();
            this.groupBoxAnnoSettings.ResumeLayout(false);
            this.groupBoxAnnoSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgParAssignments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAnnotationFamilies)).EndInit();
            this.tabDoorsWindows.ResumeLayout(false);
            this.tabDoorsWindows.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgDoorWin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.CheckBox checkWalls;
        private System.Windows.Forms.TextBox textColSpacePoly;
        private System.Windows.Forms.Label labelColIndexSubPoly;
        private System.Windows.Forms.Label labelColIndexPoly;
        private System.Windows.Forms.Label labelSubPoly;
        private System.Windows.Forms.Label labelSpacePoly;
        private System.Windows.Forms.TextBox textLayerSub;
        private System.Windows.Forms.TextBox textLayerSpacePoly;
        private System.Windows.Forms.TextBox textColSubPoly;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSymbols;
        private System.Windows.Forms.TreeView treeSymbols;
        private System.Windows.Forms.GroupBox groupSymbolsBlockGeneral;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupSymbolsBlockRename;
        private System.Windows.Forms.ComboBox comboSymbBlocksList;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button butAddSymbAssignment;
        private System.Windows.Forms.Button butDelSymbAssignment;
        private System.Windows.Forms.ComboBox comboCatAssigned;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textSymbBlockName;
        private System.Windows.Forms.RadioButton radioSymbNameFix;
        private System.Windows.Forms.RadioButton radioSymbAutoName;
        private System.Windows.Forms.RadioButton radioSymbUseTemplate;
        private System.Windows.Forms.RadioButton radioSymbRename;
        private System.Windows.Forms.CheckBox checkSubst;
        private System.Windows.Forms.RadioButton radioSymbDontRename;
        private System.Windows.Forms.DataGridView dgvWalls;
        /// <summary>
        /// Only radioWallMat has a CheckedChanged handler. Both wall radios share tabLayerWalls, so
        /// switching to radioWallLayers also unchecks radioWallMat and fires that one handler.
        /// </summary>
        private System.Windows.Forms.RadioButton radioWallMat;
        private System.Windows.Forms.RadioButton radioWallLayers;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// dgMat, dgDoorWin and dgParAssignments keep the default new-row line, so their Rows
        /// include one empty placeholder row. dgvWalls and dgAnnotationFamilies turn adding and
        /// deleting rows off.
        /// </summary>
        private System.Windows.Forms.DataGridView dgMat;
        /// <summary>
        /// Sorted, so item indices follow alphabetical order rather than the order items were
        /// added.
        /// </summary>
        private System.Windows.Forms.ComboBox comboLayerStandards;
        private System.Windows.Forms.Button butNewLayerStd;
        private System.Windows.Forms.Button butEditLayerStd;
        private System.Windows.Forms.Button butCreateLayerStd;
        /// <summary>
        /// Like comboCatAssigned, this keeps the default DropDown style, so the user may type text
        /// that is none of the four resource items.
        /// </summary>
        private System.Windows.Forms.ComboBox comboPrecision;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.RadioButton radioUnit_M;
        private System.Windows.Forms.RadioButton radioUnit_CM;
        /// <summary>
        /// Radio buttons are exclusive per parent container, so three separate groups are formed.
        /// radioDoor and radioFenster sit here, radioFam and radioAnno in groupBox1, and
        /// radioUnit_CM and radioUnit_M in groupBox6.
        /// </summary>
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// comboDoorO and comboWinO raise the RO handlers and comboDoorU and comboWinU raise the LO
        /// handlers. The R and L combos raise the RU and LU handlers, so the letter in a combo's
        /// name does not match the letter in its handler's name.
        /// </summary>
        private System.Windows.Forms.ComboBox comboDoorO;
        private System.Windows.Forms.ComboBox comboWinO;
        private System.Windows.Forms.ComboBox comboDoorU;
        private System.Windows.Forms.ComboBox comboWinU;
        private System.Windows.Forms.ComboBox comboDoorL;
        private System.Windows.Forms.ComboBox comboWinL;
        private System.Windows.Forms.ComboBox comboDoorR;
        private System.Windows.Forms.ComboBox comboWinR;
        private System.Windows.Forms.Label labelT1;
        private System.Windows.Forms.Label labelF1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.DataGridView dgDoorWin;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboAnnoFam;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.RadioButton radioFam;
        private System.Windows.Forms.RadioButton radioAnno;
        private System.Windows.Forms.TextBox textCurrConfig;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butApply;
        private System.Windows.Forms.Button butLstdRename;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textLayerStandardName;
        private System.Windows.Forms.DataGridView dgAnnotationFamilies;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button butDeleteLayerStd;
        private System.Windows.Forms.Button butEndEdit;
        private System.Windows.Forms.RichTextBox textStatus;
        private System.Windows.Forms.DataGridView dgParAssignments;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RadioButton radioDoor;
        private System.Windows.Forms.RadioButton radioFenster;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button butSelTemplate;
        private System.Windows.Forms.RichTextBox richTextTemplateDwg;
        private System.Windows.Forms.CheckBox checkTemplate;
        private System.Windows.Forms.CheckBox checkAttPos;
        private System.Windows.Forms.Button butSelectConfig;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.RichTextBox textConfigDataLocation;
        private System.Windows.Forms.Button butExportConfig;
        private System.Windows.Forms.RadioButton radioSpecificConfigLocation;
        private System.Windows.Forms.RadioButton radioStdConfigLocation;
        private System.Windows.Forms.CheckBox checkAnno;
        private System.Windows.Forms.TabPage tabGeneralOptions;
        private System.Windows.Forms.TabPage tabLayerGeneral;
        private System.Windows.Forms.TabPage tabLayerSymbols;
        private System.Windows.Forms.TabPage tabLayerWalls;
        private System.Windows.Forms.TabPage tabAnnotationFamilies;
        private System.Windows.Forms.TabPage tabDoorsWindows;
        private System.Windows.Forms.TabControl propSheet;
        private System.Windows.Forms.RichTextBox richTextExportConfigName;
        private System.Windows.Forms.Label labelExportSettings;
        private System.Windows.Forms.ComboBox comboExportSettings;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox checkXrefs;
        private System.Windows.Forms.CheckBox checkExportSpaces;
        private System.Windows.Forms.ComboBox comboLayouts;
        private System.Windows.Forms.Label labelLayout;
        private System.Windows.Forms.Label label17;
        /// <summary>
        /// Six items are loaded from resources in a fixed order, and SelectedIndex refers to that
        /// order.
        /// </summary>
        private System.Windows.Forms.ComboBox comboUnit;
        private System.Windows.Forms.CheckBox checkDoorWin;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.CheckBox checkAllAuto;
        private System.Windows.Forms.CheckBox checkAttPosDefault;
        private System.Windows.Forms.CheckBox checkRevitGraphicsDafeult;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox comboUnassignedAttsDefault;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.CheckBox checkExplode;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textLayer;
        private System.Windows.Forms.CheckBox checkPoly;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ComboBox comboUnassignedAtts;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayersProjection;
        private System.Windows.Forms.Button butAssingSub;
        private System.Windows.Forms.Button butExpand;
        /// <summary>
        /// HideSelection is off on both trees, so the selected node stays visible while a button
        /// has focus.
        /// </summary>
        private System.Windows.Forms.TreeView treeLayer;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBoxAnnoSettings;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox checkRevitGraphics;
    }
}
