/*
 * A Windows Forms dialog that reports progress through a bar and two text boxes. Callers reset the
 * bar's range before setting values. Each setter calls Application.DoEvents so the form repaints
 * while the caller's loop holds the UI thread. Layout and captions come from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
	public class ProgressDisplay : Form
	{
		private TextBox textDwgProcessed;
		private Label label1;
		private Label label2;
		private TextBox textCurrentProcess;
		private ProgressBar progressBar1;
		private Label label3;
		private System.ComponentModel.IContainer components = null;
		public ProgressDisplay()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Call this before setProgressControl, because ProgressBar throws if Value falls outside
		/// Minimum..Maximum.
		/// </summary>
		public void resetProgressControl(int maxVal)
		{
			progressBar1.Minimum = 0;
			progressBar1.Maximum = maxVal; 
			progressBar1.Value= 0;
		}

		public void setProgressControl(
			int val
			)
		{
			progressBar1.Value = val;
			// Pumps pending messages so the bar redraws during a long synchronous loop.
			Application.DoEvents();
		}


		public void setDwgProcessed(
			string text
		)
		{
			textDwgProcessed.Text = text;
			Application.DoEvents();
		}

		public void setProcessStep(
			string text
		)
		{
			textCurrentProcess.Text = text;
			Application.DoEvents();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//----------------------------------------------------------
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDisplay));
			this.textDwgProcessed = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textCurrentProcess = new System.Windows.Forms.TextBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textDwgProcessed
			// 
			resources.ApplyResources(this.textDwgProcessed, "textDwgProcessed");
			this.textDwgProcessed.Name = "textDwgProcessed";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// textCurrentProcess
			// 
			resources.ApplyResources(this.textCurrentProcess, "textCurrentProcess");
			this.textCurrentProcess.Name = "textCurrentProcess";
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// ProgressDisplay
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textCurrentProcess);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textDwgProcessed);
			this.Name = "ProgressDisplay";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		//----------------------------------------------------------
	}
}
