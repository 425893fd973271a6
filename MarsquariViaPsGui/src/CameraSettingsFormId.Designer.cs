using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	public partial class CameraSettingsFormId
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraSettingsFormId));
			this.label1 = new System.Windows.Forms.Label();
			this.tbZoom = new System.Windows.Forms.TrackBar();
			this.label3 = new System.Windows.Forms.Label();
			this.cbResolution = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbImageQuality = new System.Windows.Forms.ComboBox();
			this.cbWhiteBalance = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.cbFlashMode = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.lblZoom = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.cbRedEyeCorr = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbFlashPower = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.tbZoom)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tbZoom
			// 
			resources.ApplyResources(this.tbZoom, "tbZoom");
			this.tbZoom.LargeChange = 3;
			this.tbZoom.Maximum = 6;
			this.tbZoom.Name = "tbZoom";
			this.tbZoom.Scroll += new System.EventHandler(this.tbZoom_Scroll);
			this.tbZoom.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbZoom_KeyUp);
			this.tbZoom.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbZoom_MouseUp);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cbResolution
			// 
			resources.ApplyResources(this.cbResolution, "cbResolution");
			this.cbResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbResolution.FormattingEnabled = true;
			this.cbResolution.Name = "cbResolution";
			this.cbResolution.SelectedIndexChanged += new System.EventHandler(this.cbResolution_SelectedIndexChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cbImageQuality
			// 
			resources.ApplyResources(this.cbImageQuality, "cbImageQuality");
			this.cbImageQuality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbImageQuality.FormattingEnabled = true;
			this.cbImageQuality.Items.AddRange(new object[] {
            resources.GetString("cbImageQuality.Items"),
            resources.GetString("cbImageQuality.Items1"),
            resources.GetString("cbImageQuality.Items2")});
			this.cbImageQuality.Name = "cbImageQuality";
			this.cbImageQuality.SelectedIndexChanged += new System.EventHandler(this.cbImageQuality_SelectedIndexChanged);
			// 
			// cbWhiteBalance
			// 
			resources.ApplyResources(this.cbWhiteBalance, "cbWhiteBalance");
			this.cbWhiteBalance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbWhiteBalance.FormattingEnabled = true;
			this.cbWhiteBalance.Items.AddRange(new object[] {
            resources.GetString("cbWhiteBalance.Items"),
            resources.GetString("cbWhiteBalance.Items1"),
            resources.GetString("cbWhiteBalance.Items2"),
            resources.GetString("cbWhiteBalance.Items3"),
            resources.GetString("cbWhiteBalance.Items4"),
            resources.GetString("cbWhiteBalance.Items5"),
            resources.GetString("cbWhiteBalance.Items6")});
			this.cbWhiteBalance.Name = "cbWhiteBalance";
			this.cbWhiteBalance.SelectedIndexChanged += new System.EventHandler(this.cbWhiteBalance_SelectedIndexChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// cbFlashMode
			// 
			resources.ApplyResources(this.cbFlashMode, "cbFlashMode");
			this.cbFlashMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFlashMode.FormattingEnabled = true;
			this.cbFlashMode.Items.AddRange(new object[] {
            resources.GetString("cbFlashMode.Items"),
            resources.GetString("cbFlashMode.Items1"),
            resources.GetString("cbFlashMode.Items2")});
			this.cbFlashMode.Name = "cbFlashMode";
			this.cbFlashMode.SelectedIndexChanged += new System.EventHandler(this.cbFlashMode_SelectedIndexChanged);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.cbImageQuality, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.cbResolution, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.label4, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.label9, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.cbWhiteBalance, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.label14, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.cbRedEyeCorr, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.label8, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.cbFlashMode, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this.cbFlashPower, 1, 6);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.lblZoom, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.tbZoom, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// lblZoom
			// 
			resources.ApplyResources(this.lblZoom, "lblZoom");
			this.lblZoom.Name = "lblZoom";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// cbRedEyeCorr
			// 
			resources.ApplyResources(this.cbRedEyeCorr, "cbRedEyeCorr");
			this.cbRedEyeCorr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRedEyeCorr.FormattingEnabled = true;
			this.cbRedEyeCorr.Name = "cbRedEyeCorr";
			this.cbRedEyeCorr.SelectedIndexChanged += new System.EventHandler(this.cbRedEyeCorr_SelectedIndexChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// cbFlashPower
			// 
			resources.ApplyResources(this.cbFlashPower, "cbFlashPower");
			this.cbFlashPower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFlashPower.FormattingEnabled = true;
			this.cbFlashPower.Name = "cbFlashPower";
			this.cbFlashPower.SelectedIndexChanged += new System.EventHandler(this.cbFlashPower_SelectedIndexChanged);
			// 
			// CameraSettingsFormId
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CameraSettingsFormId";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.tbZoom)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TrackBar tbZoom;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbResolution;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cbImageQuality;
		private System.Windows.Forms.ComboBox cbWhiteBalance;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.ComboBox cbFlashMode;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label lblZoom;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ComboBox cbRedEyeCorr;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbFlashPower;
	}
}
