/*
 * Extends the base main-form presenter with a zoom control docked at the bottom, camera-menu items
 * for zoom options and disabling manual zoom, zoom hotkeys and battery info. Its factories and
 * updater are injected as properties and are called directly from the overrides, so they must be
 * set before those overrides run. Zoom settings live in Settings.Default. ApplyZoomSettings binds
 * hotkeys and pushes step sizes and the enabled state to the control. It runs on ApplySettings,
 * after the manual-zoom toggle and after the zoom options dialog is accepted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Tools;
using Mars.quariVia.Core.Info;
using Mars.quariVia.Core.UI;
using Mars.quariVia.Core.UI.HotKeys;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Main form presenter
	/// </summary>
	internal class MainFormPresenter : MainFormPresenterBase
	{
		#region Dependencies

		public Func<ZoomControl> ZoomControlFactory
		{
			get;
			set;
		}

		public Func<IHotKeyValidator, ZoomOptionsForm> ZoomOptionsFormFactory
		{
			get;
			set;
		}

		public BatteryLevelInfoUpdater BatteryLevelInfoUpdater
		{
			get;
			set;
		}

		public Func<List<MenuItemAdapter>, IHotKeyValidator> HotKeyValidatorFactory
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// Created in CustomizeUI. ApplyZoomSettings and UpdateInterfaceInternal dereference it, so
		/// CustomizeUI must run before them.
		/// </summary>
		private ZoomControl      zoomControl;
		private MenuItemAdapter  disableZoom;

		protected override void CustomizeUI(IMainForm mainForm)
		{
			zoomControl = ZoomControlFactory();
			zoomControl.Dock = DockStyle.Bottom;
			mainForm.MainPanel.Controls.Add(zoomControl);
		}

		protected override void CreateMainMenuItems()
		{
			base.CreateMainMenuItems();
			disableZoom         = new MenuItemAdapter(Resources.Main_DisableManualZoom, null, delegate { ToggleManualZoom(); });
			// Starts equal to the saved flag, which ToggleManualZoom relies on when it flips both
			// separately.
			disableZoom.Checked = Settings.Default.DisableManualZoom;
			// Items go right after the capture-to-clipboard item. If that item is at index 3, the
			// separator lands at 4, zoom options at 5 and the disable item at 6.
			int index = menuCamera.Items.IndexOf(miCaptureToClipboard);
			menuCamera.Items.Insert(++index, new MenuItemSeparator());
			menuCamera.Items.Insert(++index, new MenuItemAdapter(Resources.Main_ZoomOptions, null, delegate { ShowZoomOptions(); }));
			menuCamera.Items.Insert(++index, disableZoom);
			AddBackgroundCorrectionOptionsItem();
		}

		private void ToggleManualZoom()
		{
			disableZoom.Checked                         = !disableZoom.Checked;
			Settings.Default.DisableManualZoom = !Settings.Default.DisableManualZoom;
			// Saved before reapplying, so the new flag persists even if the apply step fails.
			Settings.Default.Save();
			ApplyZoomSettings();
		}

		private void ShowZoomOptions()
		{
			// The copy keeps the hotkeys as they were before the dialog, so the old bindings are
			// the ones unregistered before the current values are registered again.
			Settings settingsCopy = Settings.Default.Copy();
			var      hotKeyValidator = HotKeyValidatorFactory(menuItems);
			var      zoomOptionsForm = ZoomOptionsFormFactory(hotKeyValidator);
			DialogResult dialogResult = zoomOptionsForm.ShowDialog(mainForm);
			zoomOptionsForm.Dispose();
			// On cancel or close, nothing is unregistered or reapplied.
			if (dialogResult == DialogResult.OK)
			{
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomMinusHotKey);
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomMinusLargeHotKey);
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomPlusHotKey);
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomPlusLargeHotKey);
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomMinHotKey);
				HotKeyManager.UnregisterHotKey(settingsCopy.ZoomMaxHotKey);
				ApplyZoomSettings();
			}
		}

		protected override void ApplySettings()
		{
			base.ApplySettings();
			ApplyZoomSettings();
		}

		private void ApplyZoomSettings()
		{
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomMinusHotKey, delegate { zoomControl.DecreaseZoom(); });
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomMinusLargeHotKey, delegate { zoomControl.DecreaseZoomLarge(); });
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomPlusHotKey, delegate { zoomControl.IncreaseZoom(); });
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomPlusLargeHotKey, delegate { zoomControl.IncreaseZoomLarge(); });
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomMinHotKey, delegate { zoomControl.MinimizeZoom(); });
			HotKeyManager.RegisterHotKey(Settings.Default.ZoomMaxHotKey, delegate { zoomControl.MaximizeZoom(); });
			zoomControl.Step = Settings.Default.ZoomStep;
			zoomControl.StepLarge = Settings.Default.ZoomStepLarge;
			// Only the saved flag is used here. UpdateInterfaceInternal also requires
			// allowCameraOperations while a camera is connected.
			zoomControl.Enabled = !Settings.Default.DisableManualZoom;
		}

		protected override void Started()
		{
			base.Started();
			this.BatteryLevelInfoUpdater.Initialize();
		}

		protected override void LockedModeChanged(bool isLocked)
		{
			base.LockedModeChanged(isLocked);
			// Locked mode blocks changing the manual-zoom setting from the menu.
			disableZoom.Enabled = !isLocked;
		}

		protected override void CameraConnected(bool connected)
		{
			base.CameraConnected(connected);

			// The camera settings panel reopens on connect only if its saved visibility flag is
			// set and the main form is shown.
			if (connected && Core.Properties.Settings.Default.CameraSettingsVisible && IsMainFormVisible)
			{
				CameraSettingsUI.Show();
			}
		}

		protected override void UpdateInterfaceInternal(bool enable, bool allowCameraOperations)
		{
			if (IsCameraConnected)
			{
				zoomControl.Enabled = allowCameraOperations && !Settings.Default.DisableManualZoom;
			}
			else
			{
				// With no camera, zoom enablement is left as it was and the battery text is
				// cleared.
				BatteryLevelInfoUpdater.SetText(string.Empty);
			}
		}
	}
}
