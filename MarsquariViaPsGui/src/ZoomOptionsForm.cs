/*
 * Dialog for the zoom hotkeys, zoom step sizes and optional minimum and maximum zoom limits, all
 * held in Settings.Default. The constructor copies the stored settings into the controls. Closing
 * checks all six hotkeys with the injected validator and keeps the dialog open if any of them
 * fails. Otherwise it writes the control values back. Cancel reloads the stored values first, so
 * the save that follows writes them back unchanged.
 */
using Mars.Common.Controls;
using Mars.quariVia.Core;
using Mars.quariVia.Core.UI.HotKeys;
using Mars.quariVia.Ps.Gui.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Mars.quariVia.Ps.Gui
{
	[ServiceMeta(RegisterSelf = true, PropertiesAutowired = false)]
	public partial class ZoomOptionsForm : Form, IService
	{
		private readonly IHotKeyValidator hotKeyValidator;

		public ZoomOptionsForm() : base()
		{
			InitializeComponent();

			btnOK.Click += btnOK_Click;
			btnCancel.Click += btnCancel_Click;

			LoadSettings();
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the controls are built and filled before the
		/// validator is stored.
		/// </summary>
		public ZoomOptionsForm(IHotKeyValidator hotKeyValidator) : this()
		{
			this.hotKeyValidator = hotKeyValidator;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if (DialogResult == DialogResult.Cancel) LoadSettings(); // Mono closes a dialog before the Cancel button's Click

			var result = ValidateHotKeys();

			// If one of the six hotkeys is rejected, the close is cancelled and nothing is saved,
			// so the user can correct it.
			e.Cancel = !result;

			if (result)
			{
				SaveSettings();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			LoadSettings();
			Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private bool ValidateHotKeys()
		{
			// All stops at the first hotkey the validator rejects.
			return CollectHotKeys().All(hotKey => hotKeyValidator.Validate(hotKey));
		}

		private IEnumerable<HotKey> CollectHotKeys()
		{
			yield return hotKeyZoomMinus.HotKey;
			yield return hotKeyZoomMinusLarge.HotKey;
			yield return hotKeyZoomPlus.HotKey;
			yield return hotKeyZoomPlusLarge.HotKey;
			yield return hotKeyZoomMin.HotKey;
			yield return hotKeyZoomMax.HotKey;
		}

		private void LoadSettings()
		{
			// The settings hold hotkeys as strings such as Ctrl+Left, and the editors' HotKey
			// property takes and returns them directly.
			hotKeyZoomMinus.HotKey = Settings.Default.ZoomMinusHotKey;
			hotKeyZoomMinusLarge.HotKey = Settings.Default.ZoomMinusLargeHotKey;
			hotKeyZoomPlus.HotKey = Settings.Default.ZoomPlusHotKey;
			hotKeyZoomPlusLarge.HotKey = Settings.Default.ZoomPlusLargeHotKey;
			hotKeyZoomMin.HotKey = Settings.Default.ZoomMinHotKey;
			hotKeyZoomMax.HotKey = Settings.Default.ZoomMaxHotKey;
			// NumericUpDown.Value throws if the stored number is outside the control's range;
			// udStep's minimum is 1, so a stored ZoomStep of 0 fails here.
			udStep.Value = Settings.Default.ZoomStep;
			udStepLarge.Value = Settings.Default.ZoomStepLarge;

			chkMinZoom.Checked = Settings.Default.UseMinZoomValue;
			udMinZoom.Value = Settings.Default.MinZoom;
			// Enabled is set directly because assigning Checked its current value raises no
			// CheckedChanged.
			udMinZoom.Enabled = chkMinZoom.Checked;
			chkMaxZoom.Checked = Settings.Default.UseMaxZoomValue;
			udMaxZoom.Value = Settings.Default.MaxZoom;
			udMaxZoom.Enabled = chkMaxZoom.Checked;
		}

		private void SaveSettings()
		{
			Settings.Default.ZoomMinusHotKey = hotKeyZoomMinus.HotKey;
			Settings.Default.ZoomMinusLargeHotKey = hotKeyZoomMinusLarge.HotKey;
			Settings.Default.ZoomPlusHotKey = hotKeyZoomPlus.HotKey;
			Settings.Default.ZoomPlusLargeHotKey = hotKeyZoomPlusLarge.HotKey;
			Settings.Default.ZoomMinHotKey = hotKeyZoomMin.HotKey;
			Settings.Default.ZoomMaxHotKey = hotKeyZoomMax.HotKey;
			// These spinners show no decimal places, so the int cast loses nothing.
			Settings.Default.ZoomStep = (int)udStep.Value;
			Settings.Default.ZoomStepLarge = (int)udStepLarge.Value;

			Settings.Default.UseMinZoomValue = chkMinZoom.Checked;
			// MinZoom and MaxZoom are saved even when unticked, so the value returns when the box
			// is ticked again.
			Settings.Default.MinZoom = (int)udMinZoom.Value;
			Settings.Default.UseMaxZoomValue = chkMaxZoom.Checked;
			Settings.Default.MaxZoom = (int)udMaxZoom.Value;
		}

		private void chkMinZoom_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling the spinner keeps its value; only UseMinZoomValue decides whether the
			// value applies.
			udMinZoom.Enabled = chkMinZoom.Checked;
		}

		private void chkMaxZoom_CheckedChanged(object sender, System.EventArgs e)
		{
			udMaxZoom.Enabled = chkMaxZoom.Checked;
		}
	}
}
