namespace RevitToDWG
{
    partial class LayerComponentsImport
    {
        private System.Windows.Forms.RadioButton radioTemplate;
        private System.Windows.Forms.TextBox textTemplate;
        private System.Windows.Forms.RadioButton radioSetup;
        private System.Windows.Forms.ComboBox comboSetups;
        private System.Windows.Forms.Label labelLayers;
        private System.Windows.Forms.ListBox listLayers;
        private System.Windows.Forms.CheckBox checkAppend;
        private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.Button butCancel;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerComponentsImport));
            this.radioTemplate = new System.Windows.Forms.RadioButton();
            this.textTemplate = new System.Windows.Forms.TextBox();
            this.radioSetup = new System.Windows.Forms.RadioButton();
            this.comboSetups = new System.Windows.Forms.ComboBox();
            this.labelLayers = new System.Windows.Forms.Label();
            this.listLayers = new System.Windows.Forms.ListBox();
            this.checkAppend = new System.Windows.Forms.CheckBox();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioTemplate
            // 
            resources.ApplyResources(this.radioTemplate, "radioTemplate");
            this.radioTemplate.Name = "radioTemplate";
            this.radioTemplate.UseVisualStyleBackColor = true;
            this.radioTemplate.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // textTemplate
            // 
            resources.ApplyResources(this.textTemplate, "textTemplate");
            this.textTemplate.Name = "textTemplate";
            this.textTemplate.ReadOnly = true;
            // 
            // radioSetup
            // 
            resources.ApplyResources(this.radioSetup, "radioSetup");
            this.radioSetup.Name = "radioSetup";
            this.radioSetup.UseVisualStyleBackColor = true;
            this.radioSetup.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // comboSetups
            // 
            resources.ApplyResources(this.comboSetups, "comboSetups");
            this.comboSetups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSetups.FormattingEnabled = true;
            this.comboSetups.Name = "comboSetups";
            this.comboSetups.SelectedIndexChanged += new System.EventHandler(this.comboSetups_SelectedIndexChanged);
            // 
            // labelLayers
            // 
            resources.ApplyResources(this.labelLayers, "labelLayers");
            this.labelLayers.Name = "labelLayers";
            // 
            // listLayers
            // 
            resources.ApplyResources(this.listLayers, "listLayers");
            this.listLayers.FormattingEnabled = true;
            this.listLayers.Name = "listLayers";
            this.listLayers.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // checkAppend
            // 
            resources.ApplyResources(this.checkAppend, "checkAppend");
            this.checkAppend.Checked = true;
            this.checkAppend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAppend.Name = "checkAppend";
            this.checkAppend.UseVisualStyleBackColor = true;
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
            // LayerComponentsImport
            // 
            this.AcceptButton = this.butOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.radioTemplate);
            this.Controls.Add(this.textTemplate);
            this.Controls.Add(this.radioSetup);
            this.Controls.Add(this.comboSetups);
            this.Controls.Add(this.labelLayers);
            this.Controls.Add(this.listLayers);
            this.Controls.Add(this.checkAppend);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LayerComponentsImport";
            this.Load += new System.EventHandler(this.LayerComponentsImport_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
