namespace RevitToDWG
{
    partial class LayerStdDlg
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerStdDlg));
            this.textStdName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.butSave = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.textBoxLayerStd = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelStructuralWallComponent = new System.Windows.Forms.Label();
            this.comboBoxStructural = new System.Windows.Forms.ComboBox();
            this.labelStructural = new System.Windows.Forms.Label();
            this.textBoxStructural = new System.Windows.Forms.TextBox();
            this.labelNonStructural = new System.Windows.Forms.Label();
            this.textBoxNonStructural = new System.Windows.Forms.TextBox();
            this.comboBoxStructuralValue = new System.Windows.Forms.ComboBox();
            this.comboBoxNonStructuralValue = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // textStdName
            // 
            resources.ApplyResources(this.textStdName, "textStdName");
            this.textStdName.Name = "textStdName";
            this.textStdName.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // butSave
            // 
            resources.ApplyResources(this.butSave, "butSave");
            this.butSave.Name = "butSave";
            this.butSave.UseVisualStyleBackColor = true;
            this.butSave.Click += new System.EventHandler(this.butSave_Click);
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // dgv
            // 
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.AllowUserToResizeRows = false;
            this.dgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Name = "dgv";
            // 
            // textBoxLayerStd
            // 
            resources.ApplyResources(this.textBoxLayerStd, "textBoxLayerStd");
            this.textBoxLayerStd.Name = "textBoxLayerStd";
            this.textBoxLayerStd.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelStructuralWallComponent
            // 
            resources.ApplyResources(this.labelStructuralWallComponent, "labelStructuralWallComponent");
            this.labelStructuralWallComponent.Name = "labelStructuralWallComponent";
            // 
            // comboBoxStructural
            // 
            resources.ApplyResources(this.comboBoxStructural, "comboBoxStructural");
            this.comboBoxStructural.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStructural.FormattingEnabled = true;
            this.comboBoxStructural.Name = "comboBoxStructural";
            // 
            // labelStructural
            // 
            resources.ApplyResources(this.labelStructural, "labelStructural");
            this.labelStructural.Name = "labelStructural";
            // 
            // textBoxStructural
            // 
            resources.ApplyResources(this.textBoxStructural, "textBoxStructural");
            this.textBoxStructural.Name = "textBoxStructural";
            // 
            // labelNonStructural
            // 
            resources.ApplyResources(this.labelNonStructural, "labelNonStructural");
            this.labelNonStructural.Name = "labelNonStructural";
            // 
            // textBoxNonStructural
            // 
            resources.ApplyResources(this.textBoxNonStructural, "textBoxNonStructural");
            this.textBoxNonStructural.Name = "textBoxNonStructural";
            // 
            // comboBoxStructuralValue
            // 
            resources.ApplyResources(this.comboBoxStructuralValue, "comboBoxStructuralValue");
            this.comboBoxStructuralValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStructuralValue.FormattingEnabled = true;
            this.comboBoxStructuralValue.Name = "comboBoxStructuralValue";
            // 
            // comboBoxNonStructuralValue
            // 
            resources.ApplyResources(this.comboBoxNonStructuralValue, "comboBoxNonStructuralValue");
            this.comboBoxNonStructuralValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNonStructuralValue.FormattingEnabled = true;
            this.comboBoxNonStructuralValue.Name = "comboBoxNonStructuralValue";
            // 
            // LayerStdDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxNonStructuralValue);
            this.Controls.Add(this.comboBoxStructuralValue);
            this.Controls.Add(this.textBoxNonStructural);
            this.Controls.Add(this.labelNonStructural);
            this.Controls.Add(this.textBoxStructural);
            this.Controls.Add(this.labelStructural);
            this.Controls.Add(this.comboBoxStructural);
            this.Controls.Add(this.labelStructuralWallComponent);
            this.Controls.Add(this.textBoxLayerStd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textStdName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.butSave);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.dgv);
            this.KeyPreview = true;
            this.Name = "LayerStdDlg";
            this.Load += new System.EventHandler(this.LayerStdDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textStdName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button butSave;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.TextBox textBoxLayerStd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelStructuralWallComponent;
        private System.Windows.Forms.ComboBox comboBoxStructural;
        private System.Windows.Forms.Label labelStructural;
        private System.Windows.Forms.TextBox textBoxStructural;
        private System.Windows.Forms.Label labelNonStructural;
        private System.Windows.Forms.TextBox textBoxNonStructural;
        private System.Windows.Forms.ComboBox comboBoxStructuralValue;
        private System.Windows.Forms.ComboBox comboBoxNonStructuralValue;
    }
}
