/*
 * Keeps a camera settings dialog in step with a camera: a zoom track bar and six drop-down lists
 * show the camera's parameters, and user edits are sent back through SetParam. SetCamera connects
 * a camera by detaching the previous one, subscribing to its Disposed and PropertyChangedByCamera
 * events, filling the lists and then loading the current values. The isAcceptUserInput flag is
 * cleared whenever the form sets controls from code, so the change handlers don't send those
 * values back to the camera. Camera events are re-posted to the UI thread with BeginInvoke before
 * they touch any control.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.quariVia.Core.UI.HotKeys;
using Mars.quariVia.Ps.Camera;

#endregion

namespace Mars.quariVia.Ps.Gui
{
	public partial class CameraSettingsFormId : Form, ICameraSettingsForm
	{
		/// <summary>
		/// Null when the parameterless constructor is used; ProcessCmdKey checks for this before
		/// asking it to handle a key.
		/// </summary>
		private readonly IHotKeyManager hotKeyManager;
		private AbstractCamera camera;
		/// <summary>
		/// False while code is writing values into the controls; every change handler returns early
		/// while it is false, so only user edits reach the camera.
		/// </summary>
		private bool isAcceptUserInput;

		#region constructors and destructors

		public CameraSettingsFormId()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before the owner and hot
		/// key manager are assigned.
		/// </summary>
		public CameraSettingsFormId(Form owner, IHotKeyManager hotKeyManager): this()
		{
			this.hotKeyManager = hotKeyManager;
			this.Owner = owner;
		}

		/// <summary>
		/// The old camera's handlers are removed first so a replaced camera stops updating this
		/// form. Passing null only detaches and leaves the controls showing their last values.
		/// </summary>
		public void SetCamera(AbstractCamera camera)
		{
			if (this.camera != null) {
				this.camera.ParametersData.PropertyChangedByCamera -= this.ParametersData_PropertyChangedByCamera;
				this.camera.Disposed -= this.CameraDisposed;
			}

			this.isAcceptUserInput = false;
			this.camera = camera;

			if (this.camera != null) {
				this.camera.Disposed += this.CameraDisposed;
				this.camera.ParametersData.PropertyChangedByCamera += this.ParametersData_PropertyChangedByCamera;
				this.InitializeValues();
				this.LoadProperty();
			}
		}

		/// <summary>
		/// Disposed may be raised off the UI thread, so the handler re-posts itself there, then
		/// detaches by setting the camera to null.
		/// </summary>
		private void CameraDisposed(object sender, EventArgs e)
		{
			if (this.InvokeRequired) {
				this.BeginInvoke(new EventHandler(this.CameraDisposed), new[] {
					sender, e
				});
				return;
			}

			this.SetCamera(null);
		}

		/// <summary>
		/// Must run before LoadProperty, because SelectedItem only matches items already in a list
		/// and Value must lie within Maximum. For example, MaxZoom 12 gives LargeChange 12/5 = 2
		/// and TickFrequency 2; MaxZoom 4 gives LargeChange 0, which is replaced by 1, and
		/// TickFrequency 1 because the maximum is below 10.
		/// </summary>
		private void InitializeValues()
		{
			this.tbZoom.Maximum = this.camera.ParametersData.MaxZoom;
			int largeChange = this.camera.ParametersData.MaxZoom/5;
			this.tbZoom.LargeChange = largeChange > 0 ? largeChange : 1;
			this.tbZoom.TickFrequency = this.tbZoom.Maximum < 10 ? 1 : this.tbZoom.Maximum/5;

			this.cbResolution.Items.Clear();
			this.cbResolution.Items.AddRange(this.camera.ParametersData.ResolutionList.Parameters.ToArray());

			this.cbImageQuality.Items.Clear();
			this.cbImageQuality.Items.AddRange(this.camera.ParametersData.ImageQualityList.Parameters.ToArray());

			this.cbWhiteBalance.Items.Clear();
			this.cbWhiteBalance.Items.AddRange(this.camera.ParametersData.WhiteBalanceList.Parameters.ToArray());

			this.cbFlashMode.Items.Clear();
			this.cbFlashMode.Items.AddRange(this.camera.ParametersData.FlashModeList.Parameters.ToArray());

			this.cbRedEyeCorr.Items.Clear();
			this.cbRedEyeCorr.Items.AddRange(this.camera.ParametersData.RedEyeLampList.Parameters.ToArray());

			this.cbFlashPower.Items.Clear();
			this.cbFlashPower.Items.AddRange(this.camera.ParametersData.FlashPowerList.Parameters.ToArray());
		}

		/// <summary>
		/// Re-posts itself to the UI thread, then reloads every control from the camera's
		/// parameters.
		/// </summary>
		private void ParametersData_PropertyChangedByCamera(object sender, EventArgs e)
		{
			if (this.InvokeRequired) {
				this.BeginInvoke(new EventHandler(this.ParametersData_PropertyChangedByCamera), new[] {
					sender, e
				});
				return;
			}

			this.LoadProperty();
		}

		/// <summary>
		/// When Resolution_Camera is 0 or 1, "Superfine" is taken out of the quality list, and if
		/// it was the current quality, "Fine" is selected instead. For any other resolution, the
		/// list is refilled from the camera's full list and the previous selection is restored by
		/// its text.
		/// </summary>
		private void RealizeSuperfine()
		{
			if (this.camera.ParametersData.Resolution_Camera == 0 || this.camera.ParametersData.Resolution_Camera == 1) {
				if (this.camera.ParametersData.ImageQuality_Gui == "Superfine") {
					this.cbImageQuality.SelectedItem = "Fine";
					// This runs from LoadProperty while isAcceptUserInput is false, so the quality
					// change handler ignores the new selection; the value is therefore sent to the
					// camera here.
					this.camera.SetParam(ParametersData.ParametersId.ImageQuality_id, this.cbImageQuality.SelectedItem.ToString());
				}

				this.cbImageQuality.Items.Remove("Superfine");
				return;
			}

			string temp = this.cbImageQuality.SelectedItem.ToString();
			this.cbImageQuality.Items.Clear();
			this.cbImageQuality.Items.AddRange(this.camera.ParametersData.ImageQualityList.Parameters.ToArray());
			this.cbImageQuality.SelectedItem = temp;
		}

		/// <summary>
		/// Selects the camera's values in every control with user input switched off. The Superfine
		/// rule runs after resolution and quality are selected, because it reads the current
		/// quality selection.
		/// </summary>
		private void LoadProperty()
		{
			this.isAcceptUserInput = false;

			this.tbZoom.Value = this.camera.ParametersData.Zoom_Gui;
			this.cbImageQuality.SelectedItem = this.camera.ParametersData.ImageQuality_Gui;
			this.cbWhiteBalance.SelectedItem = this.camera.ParametersData.WhiteBalance_Gui;
			this.cbFlashMode.SelectedItem = this.camera.ParametersData.FlashMode_Gui;
			this.cbFlashPower.SelectedItem = this.camera.ParametersData.FlashPower_Gui;

			// An exception from selecting the resolution is caught and ignored, so the remaining
			// values still load.
			try {
				this.cbResolution.SelectedItem = this.camera.ParametersData.Resolution_Gui;
			} catch {}

			this.RealizeSuperfine();

			this.UpdateZoomLabel();

			this.cbRedEyeCorr.SelectedItem = this.camera.ParametersData.RedEyeLamp_Gui;

			// User input is switched back on only after all controls hold the camera's values.
			this.isAcceptUserInput = true;
		}

		

		private void cbResolution_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput) {
				return;
			}

			this.camera.SetParam(ParametersData.ParametersId.Resolution_id, this.cbResolution.SelectedItem.ToString());
		}

		private void cbImageQuality_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput) {
				return;
			}

			this.camera.SetParam(ParametersData.ParametersId.ImageQuality_id, this.cbImageQuality.SelectedItem.ToString());
		}

		private void cbWhiteBalance_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput) {
				return;
			}

			this.camera.SetParam(ParametersData.ParametersId.WhiteBalance_id, this.cbWhiteBalance.SelectedItem.ToString());
		}

		private void cbFlashMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput) {
				return;
			}

			this.camera.SetParam(ParametersData.ParametersId.FlashMode_id, this.cbFlashMode.SelectedItem.ToString());
		}

		/// <summary>
		/// The zoom is sent only when the mouse or key is released, not on every Scroll step;
		/// Scroll only refreshes the number label.
		/// </summary>
		private void LoadZoom()
		{
			if (!this.isAcceptUserInput) {
				return;
			}

			this.camera.SetParam(ParametersData.ParametersId.Zoom_id, this.tbZoom.Value);
			this.UpdateZoomLabel();
		}

		private void tbZoom_MouseUp(object sender, MouseEventArgs e)
		{
			this.LoadZoom();
		}

		private void tbZoom_KeyUp(object sender, KeyEventArgs e)
		{
			this.LoadZoom();
		}

		private void tbZoom_Scroll(object sender, EventArgs e)
		{
			this.UpdateZoomLabel();
		}

		private void UpdateZoomLabel()
		{
			this.lblZoom.Text = this.tbZoom.Value.ToString();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Enables or disables all seven editing controls together; the labels are not affected.
		/// </summary>
		public void SetLocked(bool locked)
		{
			Control[] controls = new Control[] { this.tbZoom, this.cbFlashMode, this.cbImageQuality, this.cbResolution, this.cbWhiteBalance, this.cbRedEyeCorr, this.cbFlashPower};

			foreach (var item in controls) {
				item.Enabled = !locked;
			}
		}

		/// <summary>
		/// A single selection is sent as two parameters, RedEyeLamp_id and RedEyeComp_id, both with
		/// the same text.
		/// </summary>
		private void cbRedEyeCorr_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput)
				return;

			this.camera.SetParam(ParametersData.ParametersId.RedEyeLamp_id, this.cbRedEyeCorr.SelectedItem.ToString());
			this.camera.SetParam(ParametersData.ParametersId.RedEyeComp_id, this.cbRedEyeCorr.SelectedItem.ToString());
		}

		private void cbFlashPower_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isAcceptUserInput)
				return;

			this.camera.SetParam(ParametersData.ParametersId.FlashPower_id, cbFlashPower.SelectedItem.ToString());
		}

		/// <summary>
		/// Hot keys are checked first; a key the manager handles is consumed and not passed to the
		/// form.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (this.hotKeyManager != null && this.hotKeyManager.ProcessKey(keyData)) {
				return true;
			} 

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// The explicit interface members below forward to the matching Form members.
		/// </summary>
		event FormClosedEventHandler ICameraSettingsForm.FormClosed
		{
			add { this.FormClosed += value; }
			remove { this.FormClosed -= value; }
		}

		Point ICameraSettingsForm.Location
		{
			get { return this.Location; }
			set { this.Location = value; }
		}

		bool ICameraSettingsForm.Visible
		{
			get { return this.Visible; }
			set { this.Visible = value; }
		}

		void ICameraSettingsForm.Show()
		{
			base.Show();
		}

		void ICameraSettingsForm.Close()
		{
			this.Close();
		}
		#endregion
	}
}
