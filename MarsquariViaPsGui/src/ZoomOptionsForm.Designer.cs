namespace Mars.quariVia.Ps.Gui
{
	partial class ZoomOptionsForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomOptionsForm));
			Mars.Common.Controls.HotKey hotKey1 = new Mars.Common.Controls.HotKey();
			Mars.Common.Controls.HotKey hotKey2 = new Mars.Common.Controls.HotKey();
			Mars.Common.Controls.HotKey hotKey3 = new Mars.Common.Controls.HotKey();
			Mars.Common.Controls.HotKey hotKey4 = new Mars.Common.Controls.HotKey();
			Mars.Common.Controls.HotKey hotKey5 = new Mars.Common.Controls.HotKey();
			Mars.Common.Controls.HotKey hotKey6 = new Mars.Common.Controls.HotKey();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.udStep = new System.Windows.Forms.NumericUpDown();
			this.udStepLarge = new System.Windows.Forms.NumericUpDown();
			this.groupShortcuts = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.hotKeyZoomMax = new Mars.Common.Controls.HotKeyEdit();
			this.hotKeyZoomMin = new Mars.Common.Controls.HotKeyEdit();
			this.hotKeyZoomPlusLarge = new Mars.Common.Controls.HotKeyEdit();
			this.hotKeyZoomPlus = new Mars.Common.Controls.HotKeyEdit();
			this.hotKeyZoomMinusLarge = new Mars.Common.Controls.HotKeyEdit();
			this.hotKeyZoomMinus = new Mars.Common.Controls.HotKeyEdit();
			this.udMinZoom = new System.Windows.Forms.NumericUpDown();
			this.udMaxZoom = new System.Windows.Forms.NumericUpDown();
			this.chkMinZoom = new System.Windows.Forms.CheckBox();
			this.chkMaxZoom = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.udStep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udStepLarge)).BeginInit();
			this.groupShortcuts.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udMinZoom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxZoom)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// udStep
			// 
			resources.ApplyResources(this.udStep, "udStep");
			this.udStep.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.udStep.Name = "udStep";
			this.udStep.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// udStepLarge
			// 
			resources.ApplyResources(this.udStepLarge, "udStepLarge");
			this.udStepLarge.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.udStepLarge.Name = "udStepLarge";
			this.udStepLarge.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// groupShortcuts
			// 
			this.groupShortcuts.Controls.Add(this.label8);
			this.groupShortcuts.Controls.Add(this.label9);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomMax);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomMin);
			this.groupShortcuts.Controls.Add(this.label7);
			this.groupShortcuts.Controls.Add(this.label4);
			this.groupShortcuts.Controls.Add(this.label2);
			this.groupShortcuts.Controls.Add(this.label1);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomPlusLarge);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomPlus);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomMinusLarge);
			this.groupShortcuts.Controls.Add(this.hotKeyZoomMinus);
			resources.ApplyResources(this.groupShortcuts, "groupShortcuts");
			this.groupShortcuts.Name = "groupShortcuts";
			this.groupShortcuts.TabStop = false;
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// hotKeyZoomMax
			// 
			hotKey1.Alt = false;
			hotKey1.Control = false;
			hotKey1.Key = System.Windows.Forms.Keys.None;
			hotKey1.Shift = false;
			this.hotKeyZoomMax.HotKey = hotKey1;
			resources.ApplyResources(this.hotKeyZoomMax, "hotKeyZoomMax");
			((System.Windows.Forms.Control)(this.hotKeyZoomMax)).Name = "hotKeyZoomMax";
			// 
			// hotKeyZoomMin
			// 
			hotKey2.Alt = false;
			hotKey2.Control = false;
			hotKey2.Key = System.Windows.Forms.Keys.None;
			hotKey2.Shift = false;
			this.hotKeyZoomMin.HotKey = hotKey2;
			resources.ApplyResources(this.hotKeyZoomMin, "hotKeyZoomMin");
			((System.Windows.Forms.Control)(this.hotKeyZoomMin)).Name = "hotKeyZoomMin";
			// 
			// hotKeyZoomPlusLarge
			// 
			hotKey3.Alt = false;
			hotKey3.Control = false;
			hotKey3.Key = System.Windows.Forms.Keys.None;
			hotKey3.Shift = false;
			this.hotKeyZoomPlusLarge.HotKey = hotKey3;
			resources.ApplyResources(this.hotKeyZoomPlusLarge, "hotKeyZoomPlusLarge");
			((System.Windows.Forms.Control)(this.hotKeyZoomPlusLarge)).Name = "hotKeyZoomPlusLarge";
			// 
			// hotKeyZoomPlus
			// 
			hotKey4.Alt = false;
			hotKey4.Control = false;
			hotKey4.Key = System.Windows.Forms.Keys.None;
			hotKey4.Shift = false;
			this.hotKeyZoomPlus.HotKey = hotKey4;
			resources.ApplyResources(this.hotKeyZoomPlus, "hotKeyZoomPlus");
			((System.Windows.Forms.Control)(this.hotKeyZoomPlus)).Name = "hotKeyZoomPlus";
			// 
			// hotKeyZoomMinusLarge
			// 
			hotKey5.Alt = false;
			hotKey5.Control = false;
			hotKey5.Key = System.Windows.Forms.Keys.None;
			hotKey5.Shift = false;
			this.hotKeyZoomMinusLarge.HotKey = hotKey5;
			resources.ApplyResources(this.hotKeyZoomMinusLarge, "hotKeyZoomMinusLarge");
			((System.Windows.Forms.Control)(this.hotKeyZoomMinusLarge)).Name = "hotKeyZoomMinusLarge";
			// 
			// hotKeyZoomMinus
			// 
			hotKey6.Alt = false;
			hotKey6.Control = false;
			hotKey6.Key = System.Windows.Forms.Keys.None;
			hotKey6.Shift = false;
			this.hotKeyZoomMinus.HotKey = hotKey6;
			resources.ApplyResources(this.hotKeyZoomMinus, "hotKeyZoomMinus");
			((System.Windows.Forms.Control)(this.hotKeyZoomMinus)).Name = "hotKeyZoomMinus";
			// 
			// udMinZoom
			// 
			resources.ApplyResources(this.udMinZoom, "udMinZoom");
			this.udMinZoom.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.udMinZoom.Name = "udMinZoom";
			this.udMinZoom.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// udMaxZoom
			// 
			resources.ApplyResources(this.udMaxZoom, "udMaxZoom");
			this.udMaxZoom.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.udMaxZoom.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.udMaxZoom.Name = "udMaxZoom";
			this.udMaxZoom.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// chkMinZoom
			// 
			resources.ApplyResources(this.chkMinZoom, "chkMinZoom");
			this.chkMinZoom.Name = "chkMinZoom";
			this.chkMinZoom.UseVisualStyleBackColor = true;
			this.chkMinZoom.CheckedChanged += new System.EventHandler(this.chkMinZoom_CheckedChanged);
			// 
			// chkMaxZoom
			// 
			resources.ApplyResources(this.chkMaxZoom, "chkMaxZoom");
			this.chkMaxZoom.Name = "chkMaxZoom";
			this.chkMaxZoom.UseVisualStyleBackColor = true;
			this.chkMaxZoom.CheckedChanged += new System.EventHandler(this.chkMaxZoom_CheckedChanged);
			// 
			// ZoomOptionsForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.chkMaxZoom);
			this.Controls.Add(this.chkMinZoom);
			this.Controls.Add(this.udMaxZoom);
			this.Controls.Add(this.udMinZoom);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupShortcuts);
			this.Controls.Add(this.udStepLarge);
			this.Controls.Add(this.udStep);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ZoomOptionsForm";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.udStep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udStepLarge)).EndInit();
			this.groupShortcuts.ResumeLayout(false);
			this.groupShortcuts.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.udMinZoom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxZoom)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown udStep;
		private System.Windows.Forms.NumericUpDown udStepLarge;
		private System.Windows.Forms.GroupBox groupShortcuts;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomMax;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomMin;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomPlusLarge;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomPlus;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomMinusLarge;
		private Mars.Common.Controls.HotKeyEdit hotKeyZoomMinus;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.NumericUpDown udMinZoom;
		private System.Windows.Forms.NumericUpDown udMaxZoom;
		private System.Windows.Forms.CheckBox chkMinZoom;
		private System.Windows.Forms.CheckBox chkMaxZoom;
	}
}
