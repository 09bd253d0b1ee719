using System;
using System.Windows.Forms;

namespace RevitToDWG
{
    partial class ExportDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDlg));
            this.labelConfig = new System.Windows.Forms.Label();
            this.comboConfigs = new System.Windows.Forms.ComboBox();
            this.butExpConfig = new System.Windows.Forms.Button();
            this.butNewConfig = new System.Windows.Forms.Button();
            this.butConfigExpImp = new System.Windows.Forms.Button();
            this.labelDwgDir = new System.Windows.Forms.Label();
            this.textDwgDir = new System.Windows.Forms.TextBox();
            this.butSelDwgDir = new System.Windows.Forms.Button();
            this.groupSheet = new System.Windows.Forms.GroupBox();
            this.radioViewCurrent = new System.Windows.Forms.RadioButton();
            this.radioViewViews = new System.Windows.Forms.RadioButton();
            this.checkUseViewName = new System.Windows.Forms.CheckBox();
            this.labelExported = new System.Windows.Forms.Label();
            this.listExported = new System.Windows.Forms.ListBox();
            this.butExport = new System.Windows.Forms.Button();
            this.butClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupSheet.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelConfig
            // 
            resources.ApplyResources(this.labelConfig, "labelConfig");
            this.labelConfig.Name = "labelConfig";
            // 
            // comboConfigs
            // 
            resources.ApplyResources(this.comboConfigs, "comboConfigs");
            this.comboConfigs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConfigs.FormattingEnabled = true;
            this.comboConfigs.Name = "comboConfigs";
            this.comboConfigs.SelectedIndexChanged += new System.EventHandler(this.comboConfigs_SelectedIndexChanged);
            // 
            // butExpConfig
            // 
            resources.ApplyResources(this.butExpConfig, "butExpConfig");
            this.butExpConfig.Name = "butExpConfig";
            this.butExpConfig.UseVisualStyleBackColor = true;
            this.butExpConfig.Click += new System.EventHandler(this.butExpConfig_Click);
            // 
            // butNewConfig
            // 
            resources.ApplyResources(this.butNewConfig, "butNewConfig");
            this.butNewConfig.Name = "butNewConfig";
            this.butNewConfig.UseVisualStyleBackColor = true;
            this.butNewConfig.Click += new System.EventHandler(this.butNewConfig_Click);
            // 
            // butConfigExpImp
            // 
            resources.ApplyResources(this.butConfigExpImp, "butConfigExpImp");
            this.butConfigExpImp.Name = "butConfigExpImp";
            this.butConfigExpImp.UseVisualStyleBackColor = true;
            this.butConfigExpImp.Click += new System.EventHandler(this.butConfigExpImp_Click);
            // 
            // labelDwgDir
            // 
            resources.ApplyResources(this.labelDwgDir, "labelDwgDir");
            this.labelDwgDir.Name = "labelDwgDir";
            // 
            // textDwgDir
            // 
            resources.ApplyResources(this.textDwgDir, "textDwgDir");
            this.textDwgDir.Name = "textDwgDir";
            // 
            // butSelDwgDir
            // 
            resources.ApplyResources(this.butSelDwgDir, "butSelDwgDir");
            this.butSelDwgDir.Name = "butSelDwgDir";
            this.butSelDwgDir.UseVisualStyleBackColor = true;
            this.butSelDwgDir.Click += new System.EventHandler(this.butSelDwgDir_Click);
            // 
            // groupSheet
            // 
            resources.ApplyResources(this.groupSheet, "groupSheet");
            this.groupSheet.Controls.Add(this.radioViewCurrent);
            this.groupSheet.Controls.Add(this.radioViewViews);
            this.groupSheet.Controls.Add(this.checkUseViewName);
            this.groupSheet.Name = "groupSheet";
            this.groupSheet.TabStop = false;
            // 
            // radioViewCurrent
            // 
            resources.ApplyResources(this.radioViewCurrent, "radioViewCurrent");
            this.radioViewCurrent.Checked = true;
            this.radioViewCurrent.Name = "radioViewCurrent";
            this.radioViewCurrent.TabStop = true;
            this.radioViewCurrent.UseVisualStyleBackColor = true;
            this.radioViewCurrent.CheckedChanged += new System.EventHandler(this.radioViewCurrent_CheckedChanged);
            // 
            // radioViewViews
            // 
            resources.ApplyResources(this.radioViewViews, "radioViewViews");
            this.radioViewViews.Name = "radioViewViews";
            this.radioViewViews.UseVisualStyleBackColor = true;
            // 
            // checkUseViewName
            // 
            resources.ApplyResources(this.checkUseViewName, "checkUseViewName");
            this.checkUseViewName.Name = "checkUseViewName";
            this.checkUseViewName.UseVisualStyleBackColor = true;
            this.checkUseViewName.CheckedChanged += new System.EventHandler(this.checkUseViewName_CheckedChanged);
            // 
            // labelExported
            // 
            resources.ApplyResources(this.labelExported, "labelExported");
            this.labelExported.Name = "labelExported";
            // 
            // listExported
            // 
            resources.ApplyResources(this.listExported, "listExported");
            this.listExported.FormattingEnabled = true;
            this.listExported.HorizontalScrollbar = true;
            this.listExported.Name = "listExported";
            // 
            // butExport
            // 
            resources.ApplyResources(this.butExport, "butExport");
            this.butExport.Name = "butExport";
            this.butExport.UseVisualStyleBackColor = true;
            this.butExport.Click += new System.EventHandler(this.butExport_Click);
            // 
            // butClose
            // 
            resources.ApplyResources(this.butClose, "butClose");
            this.butClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butClose.Name = "butClose";
            this.butClose.UseVisualStyleBackColor = true;
            this.butClose.Click += new System.EventHandler(this.butClose_Click);
            // 
            // ExportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butClose;
            this.Controls.Add(this.butClose);
            this.Controls.Add(this.butExport);
            this.Controls.Add(this.listExported);
            this.Controls.Add(this.labelExported);
            this.Controls.Add(this.groupSheet);
            this.Controls.Add(this.butSelDwgDir);
            this.Controls.Add(this.textDwgDir);
            this.Controls.Add(this.labelDwgDir);
            this.Controls.Add(this.butConfigExpImp);
            this.Controls.Add(this.butNewConfig);
            this.Controls.Add(this.butExpConfig);
            this.Controls.Add(this.comboConfigs);
            this.Controls.Add(this.labelConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportDlg";
            this.Load += new System.EventHandler(this.ExportDlg_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExportDlg_FormClosed);
            this.groupSheet.ResumeLayout(false);
            this.groupSheet.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Label labelConfig;
        private ComboBox comboConfigs;
        private Button butExpConfig;
        private Button butNewConfig;
        private Button butConfigExpImp;
        private Label labelDwgDir;
        private TextBox textDwgDir;
        private Button butSelDwgDir;
        private GroupBox groupSheet;
        private RadioButton radioViewCurrent;
        private RadioButton radioViewViews;
        private CheckBox checkUseViewName;
        private Label labelExported;
        private ListBox listExported;
        private Button butExport;
        private Button butClose;
        private ToolTip toolTip1;
    }
}
