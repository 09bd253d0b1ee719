/*
 * Dialog that creates a new export configuration from one of three sources: a Revit
 * ExportDWGSettings element of the active document, an existing configuration, or neither. The
 * constructor fills both combo boxes, disables a source that has no entries and enables each combo
 * only while its radio button is checked. The Load handler falls back to the empty source when the
 * document has no export settings. On Create, the name and the chosen source go to
 * configManager.createNewConfig, and on success the configuration is optionally made current and
 * reported to the parent ExportDlg before the dialog closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
 
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitToDWG
{
    public class ExpConfigCreate : Form
    {
        /// <summary>
        /// Receives the new name through addConfig after a successful creation.
        /// </summary>
        private ExportDlg parent = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboConfigTemplates;
        private System.Windows.Forms.RadioButton radioFrmExportSetting;
        private System.Windows.Forms.RadioButton radioFromCurrent;
        private System.Windows.Forms.TextBox textBoxNewConfig;
        private System.Windows.Forms.Button butCreateConfig;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboRevitSettings;
        private System.Windows.Forms.CheckBox checkBoxActivate;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.RadioButton radioNewEmpty;

        public bool bEmptyConfigSelected = false;

        private System.ComponentModel.IContainer components = null;

        public ExpConfigCreate(ExportDlg parent)
        {
            this.parent = parent;
            InitializeComponent();
            // Sorting is switched on before filling, so items are inserted in order and index 0 is
            // the alphabetically first entry.
            comboRevitSettings.Sorted = true;
            comboConfigTemplates.Sorted = true;
            fillRevitSettings();
            fillTemplates();
            handleRadioSelection();

            // Typed characters in the name box are filtered by the shared validator.
            textBoxNewConfig.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ReviToDWG_App.validator.acceptValidFileAndDirectoryNameKeyPress);
        }

        private void fillTemplates()
        {
            // When no configuration is listed, the copy-from-configuration source is disabled and
            // unchecked.
            if (ReviToDWG_App.configManager.fillComboBox(comboConfigTemplates, true) <= 0)
            {
                radioFromCurrent.Enabled = false;
                radioFromCurrent.Checked = false;
            }
        }

        private void fillRevitSettings()
        {

            UIDocument uidoc = ReviToDWG_App.gCommandData.Application.ActiveUIDocument;
                        
            Document doc = uidoc.Document;
            FilteredElementCollector collector = new FilteredElementCollector(doc);

            collector.OfClass(typeof(ExportDWGSettings));

            int numElems = collector.Count<Element>();
            comboRevitSettings.Items.Clear();
            // With no export settings only the radio button is disabled; the designer leaves it
            // checked, which the Load handler corrects.
            if ( numElems> 0)
            {
                Autodesk.Revit.DB.FilteredElementIterator iterator = collector.GetElementIterator();

                while (iterator.MoveNext())
                {
                    ExportDWGSettings specifiedType = iterator.Current as ExportDWGSettings;
                    comboRevitSettings.Items.Add(specifiedType.Name);
                }
                // Preselects the first setting so the Create guard passes by default.
                comboRevitSettings.SelectedIndex = 0;
            }
            else
            {
                radioFrmExportSetting.Enabled = false;

            }
        }

        private void butCreateConfig_Click(object sender, EventArgs e)
        {
            String settingSelected = "";
            String configSelected = "";
            bool bCreated;
            if (radioFrmExportSetting.Checked)
            {
                if (comboRevitSettings.Items.Count == 0 || comboRevitSettings.SelectedIndex == -1)
                {                    
                    Utils.MsgForm("NO_EXPORT_SETTING");
                    return;
                }
                settingSelected = comboRevitSettings.Text;
                bCreated = ReviToDWG_App.configManager.createNewConfig(textBoxNewConfig.Text, settingSelected, null);
            }
            else if (radioFromCurrent.Checked)
            {               
                // No selection check here; this source is disabled when fillTemplates listed no
                // configurations.
                configSelected = comboConfigTemplates.Text;                
                bCreated = ReviToDWG_App.configManager.createNewConfig(textBoxNewConfig.Text, null, configSelected);
            }
            else
            {
                // radioNewEmpty is checked, so both sources are passed as null.
                bCreated = ReviToDWG_App.configManager.createNewConfig(textBoxNewConfig.Text, null, null);
            }
            // A name that was refused (empty or duplicate) or a creation that failed is neither
            // made current nor added; the dialog stays open for another name.
            if (!bCreated)
                return;

            if (checkBoxActivate.Checked)
                ReviToDWG_App.configManager.setCurrentConfigName(textBoxNewConfig.Text);

            // The dialog closes without setting DialogResult, so callers cannot rely on OK to
            // detect success. The export dialog selects the new configuration only when it was
            // activated.
            parent.addConfig(textBoxNewConfig.Text, checkBoxActivate.Checked);
            this.Close();
        }

        private void radioFrmExportSetting_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();
        }

        private void radioFromCurrent_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();
        }



        private void handleRadioSelection()
        {
            // Each combo box is enabled only while its radio button is checked; the empty source
            // disables both. Every CheckedChanged handler calls this, and it runs for both the
            // button losing the check and the one gaining it.
            comboRevitSettings.Enabled = this.radioFrmExportSetting.Checked;
            comboConfigTemplates.Enabled = this.radioFromCurrent.Checked;
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void radioNewEmpty_CheckedChanged(object sender, EventArgs e)
        {
            handleRadioSelection();

        }

        private void ExpConfigCreate_Load(object sender, EventArgs e)
        {
            if (comboRevitSettings.Items.Count == 0)
            {
                // All three radio buttons sit in the form's own control collection, so checking
                // this one unchecks the disabled export-setting button.
                radioNewEmpty.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources through ApplyResources; by the
        /// designer's defaults the export-setting source is checked and both combo boxes are
        /// drop-down lists.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpConfigCreate));
            this.label3 = new System.Windows.Forms.Label();
            this.comboConfigTemplates = new System.Windows.Forms.ComboBox();
            this.radioFrmExportSetting = new System.Windows.Forms.RadioButton();
            this.radioFromCurrent = new System.Windows.Forms.RadioButton();
            this.textBoxNewConfig = new System.Windows.Forms.TextBox();
            this.butCreateConfig = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboRevitSettings = new System.Windows.Forms.ComboBox();
            this.checkBoxActivate = new System.Windows.Forms.CheckBox();
            this.butCancel = new System.Windows.Forms.Button();
            this.radioNewEmpty = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboConfigTemplates
            // 
            resources.ApplyResources(this.comboConfigTemplates, "comboConfigTemplates");
            this.comboConfigTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConfigTemplates.FormattingEnabled = true;
            this.comboConfigTemplates.Name = "comboConfigTemplates";
            // 
            // radioFrmExportSetting
            // 
            resources.ApplyResources(this.radioFrmExportSetting, "radioFrmExportSetting");
            this.radioFrmExportSetting.Checked = true;
            this.radioFrmExportSetting.Name = "radioFrmExportSetting";
            this.radioFrmExportSetting.TabStop = true;
            this.radioFrmExportSetting.UseVisualStyleBackColor = true;
            this.radioFrmExportSetting.CheckedChanged += new System.EventHandler(this.radioFrmExportSetting_CheckedChanged);
            // 
            // radioFromCurrent
            // 
            resources.ApplyResources(this.radioFromCurrent, "radioFromCurrent");
            this.radioFromCurrent.Name = "radioFromCurrent";
            this.radioFromCurrent.UseVisualStyleBackColor = true;
            this.radioFromCurrent.CheckedChanged += new System.EventHandler(this.radioFromCurrent_CheckedChanged);
            // 
            // textBoxNewConfig
            // 
            resources.ApplyResources(this.textBoxNewConfig, "textBoxNewConfig");
            this.textBoxNewConfig.Name = "textBoxNewConfig";
            // 
            // butCreateConfig
            // 
            resources.ApplyResources(this.butCreateConfig, "butCreateConfig");
            this.butCreateConfig.Name = "butCreateConfig";
            this.butCreateConfig.UseVisualStyleBackColor = true;
            this.butCreateConfig.Click += new System.EventHandler(this.butCreateConfig_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // comboRevitSettings
            // 
            resources.ApplyResources(this.comboRevitSettings, "comboRevitSettings");
            this.comboRevitSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRevitSettings.FormattingEnabled = true;
            this.comboRevitSettings.Name = "comboRevitSettings";
            // 
            // checkBoxActivate
            // 
            resources.ApplyResources(this.checkBoxActivate, "checkBoxActivate");
            this.checkBoxActivate.Name = "checkBoxActivate";
            this.checkBoxActivate.UseVisualStyleBackColor = true;
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // radioNewEmpty
            // 
            resources.ApplyResources(this.radioNewEmpty, "radioNewEmpty");
            this.radioNewEmpty.Name = "radioNewEmpty";
            this.radioNewEmpty.UseVisualStyleBackColor = true;
            this.radioNewEmpty.CheckedChanged += new System.EventHandler(this.radioNewEmpty_CheckedChanged);
            // 
            // ExpConfigCreate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioNewEmpty);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.checkBoxActivate);
            this.Controls.Add(this.comboRevitSettings);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboConfigTemplates);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.radioFrmExportSetting);
            this.Controls.Add(this.butCreateConfig);
            this.Controls.Add(this.radioFromCurrent);
            this.Controls.Add(this.textBoxNewConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ExpConfigCreate";
            this.Load += new System.EventHandler(this.ExpConfigCreate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
