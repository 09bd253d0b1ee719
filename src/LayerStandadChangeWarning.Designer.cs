namespace RevitToDWG
{
   partial class LayerStandadChangeWarning
   {
      private System.Windows.Forms.Label labelWarning;
      private System.Windows.Forms.RadioButton radioOption1;
      private System.Windows.Forms.RadioButton radioOption2;
      private System.Windows.Forms.RadioButton radioOption3;
      private System.Windows.Forms.Button butOK;
      private System.Windows.Forms.Button butCancel;
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose( bool disposing )
      {
         if ( disposing && components != null )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LayerStandadChangeWarning ) );
         this.labelWarning = new System.Windows.Forms.Label();
         this.radioOption1 = new System.Windows.Forms.RadioButton();
         this.radioOption2 = new System.Windows.Forms.RadioButton();
         this.radioOption3 = new System.Windows.Forms.RadioButton();
         this.butOK = new System.Windows.Forms.Button();
         this.butCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelWarning
         // 
         resources.ApplyResources( this.labelWarning, "labelWarning" );
         this.labelWarning.Name = "labelWarning";
         // 
         // radioOption1
         // 
         resources.ApplyResources( this.radioOption1, "radioOption1" );
         this.radioOption1.Checked = true;
         this.radioOption1.Name = "radioOption1";
         this.radioOption1.TabStop = true;
         this.radioOption1.UseVisualStyleBackColor = true;
         // 
         // radioOption2
         // 
         resources.ApplyResources( this.radioOption2, "radioOption2" );
         this.radioOption2.Name = "radioOption2";
         this.radioOption2.UseVisualStyleBackColor = true;
         // 
         // radioOption3
         // 
         resources.ApplyResources( this.radioOption3, "radioOption3" );
         this.radioOption3.Name = "radioOption3";
         this.radioOption3.UseVisualStyleBackColor = true;
         // 
         // butOK
         // 
         resources.ApplyResources( this.butOK, "butOK" );
         this.butOK.Name = "butOK";
         this.butOK.UseVisualStyleBackColor = true;
         this.butOK.Click += new System.EventHandler( this.butOK_Click );
         // 
         // butCancel
         // 
         resources.ApplyResources( this.butCancel, "butCancel" );
         this.butCancel.Name = "butCancel";
         this.butCancel.UseVisualStyleBackColor = true;
         this.butCancel.Click += new System.EventHandler( this.butCancel_Click );
         // 
         // LayerStandadChangeWarning
         // 
         this.AcceptButton = this.butOK;
         this.CancelButton = this.butCancel;
         resources.ApplyResources( this, "$this" );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add( this.labelWarning );
         this.Controls.Add( this.radioOption1 );
         this.Controls.Add( this.radioOption2 );
         this.Controls.Add( this.radioOption3 );
         this.Controls.Add( this.butOK );
         this.Controls.Add( this.butCancel );
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "LayerStandadChangeWarning";
         this.ShowInTaskbar = false;
         this.Load += new System.EventHandler( this.LayerStandadChangeWarning_Load );
         this.ResumeLayout( false );
      }
   }
}
