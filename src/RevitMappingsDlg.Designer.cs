namespace RevitToDWG {
    partial class RevitMappingsDlg {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevitMappingsDlg));
            this.groupBoxRevit = new System.Windows.Forms.GroupBox();
            this.dgvRevitElements = new System.Windows.Forms.DataGridView();
            this.butCancel = new System.Windows.Forms.Button();
            this.butSave = new System.Windows.Forms.Button();
            this.groupBoxLayerStandard = new System.Windows.Forms.GroupBox();
            this.dgvLayerStd = new System.Windows.Forms.DataGridView();
            this.labelComponent = new System.Windows.Forms.Label();
            this.labelComponentText = new System.Windows.Forms.Label();
            this.labelContext = new System.Windows.Forms.Label();
            this.labelContextText = new System.Windows.Forms.Label();
            this.groupBoxRevit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitElements)).BeginInit();
            this.groupBoxLayerStandard.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayerStd)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxRevit
            // 
            resources.ApplyResources(this.groupBoxRevit, "groupBoxRevit");
            this.groupBoxRevit.Controls.Add(this.dgvRevitElements);
            this.groupBoxRevit.Name = "groupBoxRevit";
            this.groupBoxRevit.TabStop = false;
            // 
            // dgvRevitElements
            // 
            this.dgvRevitElements.AllowUserToAddRows = false;
            this.dgvRevitElements.AllowUserToDeleteRows = false;
            this.dgvRevitElements.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvRevitElements, "dgvRevitElements");
            this.dgvRevitElements.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvRevitElements.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRevitElements.MultiSelect = false;
            this.dgvRevitElements.Name = "dgvRevitElements";
            this.dgvRevitElements.RowHeadersVisible = false;
            this.dgvRevitElements.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;

            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butSave
            // 
            resources.ApplyResources(this.butSave, "butSave");
            this.butSave.Name = "butSave";
            this.butSave.UseVisualStyleBackColor = true;
            this.butSave.Click += new System.EventHandler(this.butSave_Click);
            // 
            // groupBoxLayerStandard
            // 
            resources.ApplyResources(this.groupBoxLayerStandard, "groupBoxLayerStandard");
            this.groupBoxLayerStandard.Controls.Add(this.dgvLayerStd);
            this.groupBoxLayerStandard.Name = "groupBoxLayerStandard";
            this.groupBoxLayerStandard.TabStop = false;
            // 
            // dgvLayerStd
            // 
            this.dgvLayerStd.AllowUserToAddRows = false;
            this.dgvLayerStd.AllowUserToDeleteRows = false;
            this.dgvLayerStd.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgvLayerStd, "dgvLayerStd");
            this.dgvLayerStd.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvLayerStd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLayerStd.MultiSelect = false;
            this.dgvLayerStd.Name = "dgvLayerStd";
            this.dgvLayerStd.ReadOnly = true;
            this.dgvLayerStd.RowHeadersVisible = false;
            this.dgvLayerStd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // labelComponent
            // 
            resources.ApplyResources(this.labelComponent, "labelComponent");
            this.labelComponent.Name = "labelComponent";
            // 
            // labelComponentText
            // 
            resources.ApplyResources(this.labelComponentText, "labelComponentText");
            this.labelComponentText.Name = "labelComponentText";
            // 
            // labelContext
            // 
            resources.ApplyResources(this.labelContext, "labelContext");
            this.labelContext.Name = "labelContext";
            // 
            // labelContextText
            // 
            resources.ApplyResources(this.labelContextText, "labelContextText");
            this.labelContextText.Name = "labelContextText";
            // 
            // RevitMappingsDlg
            // 
            this.AcceptButton = this.butSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.labelContextText);
            this.Controls.Add(this.labelContext);
            this.Controls.Add(this.labelComponentText);
            this.Controls.Add(this.labelComponent);
            this.Controls.Add(this.groupBoxLayerStandard);
            this.Controls.Add(this.butSave);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.groupBoxRevit);
            this.MaximizeBox = false;
            this.Name = "RevitMappingsDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.groupBoxRevit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRevitElements)).EndInit();
            this.groupBoxLayerStandard.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayerStd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxRevit;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butSave;
        private System.Windows.Forms.GroupBox groupBoxLayerStandard;
        private System.Windows.Forms.DataGridView dgvRevitElements;
        private System.Windows.Forms.DataGridView dgvLayerStd;
        private System.Windows.Forms.Label labelComponent;
        private System.Windows.Forms.Label labelComponentText;
        private System.Windows.Forms.Label labelContext;
        private System.Windows.Forms.Label labelContextText;
    }
}
