/*
 * Wires the main form to the camera controller, camera list, worker and profile manager, which are
 * set through properties before Initialize is called. Initialize builds the Camera and Profiles
 * menus, lets a subclass customize the UI, applies the settings and subscribes to controller,
 * worker, camera-list and form events. Each handler is routed to the UI thread. The capturing flag
 * and the connection state decide which camera items are enabled, and subclasses add their own
 * through UpdateInterfaceInternal. A camera is connected when the form is first shown, when a
 * camera becomes ready while none is connected, and after a disconnect that asks for a reconnect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Exceptions;
using Mars.Common.Profiles;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Core.Properties;
using Mars.quariVia.Core.UI.HotKeys;

namespace Mars.quariVia.Core.UI
{
	/// <summary>
	/// Joins the main form, the camera list and the application controller
	/// </summary>
	public abstract class MainFormPresenterBase
	{
		#region Dependencies

		public ApplicationControllerBase Controller { get; set; }

		public CameraListBase CameraList { get; set; }

		public Worker Worker { get; set; }

		public ProfileManager ProfileManager { get; set; }

		public IHotKeyManager HotKeyManager { get; set; }

		public ICameraSettingsUI CameraSettingsUI { get; set; }

		public MainForm MainForm
		{
			// The getter casts, so reading MainForm needs mainForm to hold a MainForm instance.
			get { return (MainForm)mainForm; }
			set { mainForm = value; }
		}

		#endregion

		protected IMainForm mainForm;
		protected ToolStripDropDownMenu menuCamera;
		protected MenuItemAdapter miCaptureToClipboard;
		/// <summary>
		/// Collects every item that AddMenuItem creates, including the background correction item.
		/// </summary>
		protected readonly List<MenuItemAdapter> menuItems = new List<MenuItemAdapter>();

		private MenuItemAdapter miCapture;
		private MenuItemAdapter miUpdateAeAf;
		private MenuItemAdapter miCameraSettings;
		private MenuItemAdapter miLockedMode;
		private MenuItemSeparator exitSeparator;
		private ToolStripMenuItem miLoadProfile;
		private string cameraName;
		/// <summary>
		/// Set from the start of a capture until CaptureCompleted. While set, a second capture is
		/// refused and the capture items stay disabled.
		/// </summary>
		private bool capturing;
		/// <summary>
		/// Records whether the controller was paused for minimizing, so Pause and Resume run once
		/// per change.
		/// </summary>
		private bool paused;

		public void Initialize()
		{
			// Order matters: ApplySettings sets the check mark on miCameraSettings, which
			// CreateMainMenuItems must create first.
			CreateMainMenuItems();
			CustomizeUI(mainForm);
			ApplySettings();

			// Controller, worker and camera-list events may arrive on other threads, so each
			// handler goes through OnUiThread before it touches controls. cameraName is stored
			// before CameraConnected(true) reads it for the status label.
			Controller.CameraConnected += (s, e) => OnUiThread(() =>
			{
				cameraName = e.Data;
				CameraConnected(true);
			});
			Controller.CameraDisconnected += (s, e) => OnUiThread(() => CameraDisconnected(e));
			Controller.ImageCaptureRequested += (s, e) => OnUiThread(() => Capture(new FileCaptureDestination()));
			Controller.CaptureCompleted += (s, e) => OnUiThread(() => CaptureCompleted(e.Data));
			Worker.NewFrame += (s, e) => OnUiThread(() => MainForm.ShowFrame(e.Frame));
			CameraList.CameraReady.Subscribe(_ => OnUiThread(() =>
			{
				if (!Controller.IsCameraConnected)
				{
					ConnectCamera();
				}
			}));
			MainForm.Shown += (s, e) => Started();
			MainForm.Resize += (s, e) => PauseWhileMinimized();

			// Starts with the "No camera" status and the camera items disabled until a connection
			// event arrives.
			CameraConnected(false);
		}

		protected bool IsMainFormVisible
		{
			get { return MainForm.Visible && MainForm.WindowState != FormWindowState.Minimized; }
		}

		protected bool IsCameraConnected
		{
			get { return Controller.IsCameraConnected; }
		}

		#region Menus

		protected virtual void CreateMainMenuItems()
		{
			miCapture = AddMenuItem("&Capture", Keys.F5, () => Capture(new FileCaptureDestination()));
			miCaptureToClipboard = AddMenuItem("Capture to c&lipboard", Keys.Control | Keys.F5, () => Capture(new ClipboardCaptureDestination()));
			miUpdateAeAf = AddMenuItem("&Update AE/AF", Keys.F6, () => Controller.UpdateAeAf());
			miCameraSettings = AddMenuItem("Camera &settings", Keys.None, ShowCameraSettings);
			miLockedMode = AddMenuItem("&Locked mode", Keys.None, ToggleLockedMode);
			exitSeparator = new MenuItemSeparator();

			var cameraItem = new ToolStripMenuItem("&Camera");
			menuCamera = (ToolStripDropDownMenu)cameraItem.DropDown;
			menuCamera.Items.AddRange(new ToolStripItem[]
			{
				miCapture, miCaptureToClipboard, miUpdateAeAf, new MenuItemSeparator(), miCameraSettings, miLockedMode,
				exitSeparator, AddMenuItem("E&xit", Keys.Alt | Keys.F4, () => MainForm.Close())
			});
			// Each time the menu opens, the check mark is reset from the saved
			// CameraSettingsVisible setting.
			menuCamera.Opening += (s, e) => miCameraSettings.Checked = Settings.Default.CameraSettingsVisible;

			miLoadProfile = new ToolStripMenuItem("&Load profile");
			var menuProfiles = new ToolStripMenuItem("&Profiles");
			menuProfiles.DropDownItems.AddRange(new ToolStripItem[] { miLoadProfile, AddMenuItem("&Save profile...", Keys.None, SaveProfile) });
			// The profile list is rebuilt on every opening, so profiles saved since the last
			// opening appear.
			menuProfiles.DropDownOpening += (s, e) => FillProfiles();

			MainForm.MainMenuStrip.Items.AddRange(new ToolStripItem[] { cameraItem, menuProfiles });
		}

		private MenuItemAdapter AddMenuItem(string text, Keys shortcutKeys, Action onClick)
		{
			// ShortcutKeys of Keys.None gives an item with no shortcut.
			var item = new MenuItemAdapter(text, null, delegate { onClick(); }) { ShortcutKeys = shortcutKeys };
			menuItems.Add(item);
			return item;
		}

		/// <summary>
		/// Adds the item that turns the background correction of the shots on and off
		/// </summary>
		protected void AddBackgroundCorrectionOptionsItem()
		{
			// Declared before it is assigned, so the lambda can reach its own item to set the
			// check mark.
			MenuItemAdapter item = null;
			item = AddMenuItem("&Background correction", Keys.None, () =>
			{
				Settings.Default.BackgroundCorrection = !Settings.Default.BackgroundCorrection;
				Settings.Default.Save();
				// The setting is flipped and saved first, then copied both to the check mark and
				// to the worker's background correction.
				item.Checked = Worker.BackgroundCorrection.IsEnabled = Settings.Default.BackgroundCorrection;
			});
			item.Checked = Settings.Default.BackgroundCorrection;
			// Inserted just above the separator that precedes Exit.
			menuCamera.Items.Insert(menuCamera.Items.IndexOf(exitSeparator), item);
		}

		private void FillProfiles()
		{
			miLoadProfile.DropDownItems.Clear();
			foreach (string name in ProfileManager.GetProfileNames())
			{
				// A per-iteration copy, so each click loads the name it was made for.
				string profile = name;
				miLoadProfile.DropDownItems.Add(name, null, delegate { LoadProfile(profile); });
			}
			// With no saved profiles the Load profile item is disabled.
			miLoadProfile.Enabled = miLoadProfile.DropDownItems.Count > 0;
		}

		private void LoadProfile(string name)
		{
			ProfileManager.LoadProfile(name);
			// The settings are reapplied so that the menu and subclasses reflect the loaded
			// profile.
			ApplySettings();
		}

		private void SaveProfile()
		{
			using (var dialog = new Form { Text = "Save profile", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, 70) })
			{
				var name = new TextBox { Location = new Point(10, 10), Width = 280 };
				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(130, 40) };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 40) };
				dialog.Controls.AddRange(new Control[] { name, ok, cancel });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				// An empty name or one made only of spaces is ignored; the trimmed name is saved.
				if (dialog.ShowDialog(MainForm) == DialogResult.OK && name.Text.Trim().Length > 0)
				{
					ProfileManager.SaveProfile(name.Text.Trim());
				}
			}
		}

		#endregion

		#region Steps for the application

		protected virtual void CustomizeUI(IMainForm form)
		{
		}

		/// <summary>
		/// Applies the settings at start and after a profile is loaded
		/// </summary>
		protected virtual void ApplySettings()
		{
			miCameraSettings.Checked = Settings.Default.CameraSettingsVisible;
		}

		/// <summary>
		/// The main form is shown
		/// </summary>
		protected virtual void Started()
		{
			ConnectCamera();
		}

		protected virtual void CameraConnected(bool connected)
		{
			MainForm.CameraStatus = connected ? "Camera: " + cameraName : "No camera";
			UpdateInterface();
		}

		protected virtual void LockedModeChanged(bool isLocked)
		{
			CameraSettingsUI.SetLocked(isLocked);
		}

		/// <param name="enable">A camera is connected</param>
		/// <param name="allowCameraOperations">A camera is connected and no capture runs</param>
		protected abstract void UpdateInterfaceInternal(bool enable, bool allowCameraOperations);

		#endregion

		private void OnUiThread(Action action)
		{
			// Events that arrive after the form is disposed are dropped, because BeginInvoke on a
			// disposed form would throw.
			if (MainForm.IsDisposed)
			{
				return;
			}
			if (MainForm.InvokeRequired)
			{
				// BeginInvoke queues the action and returns at once, so the raising thread does
				// not wait for the UI.
				MainForm.BeginInvoke(action);
			}
			else
			{
				action();
			}
		}

		private void ConnectCamera()
		{
			var cameras = CameraList.Get();
			// Prefers the camera whose ID equals the saved CameraName setting, otherwise the first
			// one listed. With an empty list nothing is connected.
			ICameraInfo camera = cameras.FirstOrDefault(info => info.ID == Settings.Default.CameraName) ?? cameras.FirstOrDefault();
			if (camera != null)
			{
				Controller.ConnectCamera(camera);
			}
		}

		private void CameraDisconnected(CameraDisconnectedEventArgs e)
		{
			CameraConnected(false);
			// A null message means a silent disconnect; otherwise the user is warned before any
			// reconnect attempt.
			if (e.Message != null)
			{
				MessageBox.Show(MainForm, e.Message, MainForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if (e.NeedsReconnect)
			{
				ConnectCamera();
			}
		}

		private void UpdateInterface()
		{
			// For example, connected and capturing gives enable true but allowCameraOperations
			// false, so the capture and AE/AF items are greyed out.
			bool allowCameraOperations = IsCameraConnected && !capturing;
			miCapture.Enabled = miCaptureToClipboard.Enabled = miUpdateAeAf.Enabled = allowCameraOperations;
			UpdateInterfaceInternal(IsCameraConnected, allowCameraOperations);
		}

		private void Capture(ICaptureDestination destination)
		{
			// Returns without action while no camera is connected or a capture is running, which
			// also stops a repeated F5 from starting a second capture.
			if (!IsCameraConnected || capturing)
			{
				return;
			}
			capturing = true;
			UpdateInterface();
			try
			{
				// A true result completes the capture at once. On false, capturing stays set until
				// the controller's CaptureCompleted event arrives.
				if (Controller.CaptureImage(destination))
				{
					CaptureCompleted(CaptureResult.Success);
				}
			}
			catch (MarsException e)
			{
				// The flag is cleared before the error box is shown, so the menus work again after
				// a failure.
				CaptureCompleted(CaptureResult.CameraProcessingFailed);
				MessageBox.Show(MainForm, e.Message, MainForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void CaptureCompleted(CaptureResult result)
		{
			capturing = false;
			UpdateInterface();
			// Any result other than Success is reported as a failed shot.
			MainForm.CameraStatus = "Camera: " + cameraName + (result == CaptureResult.Success ? " - shot captured" : " - the shot failed");
		}

		private void ShowCameraSettings()
		{
			CameraSettingsUI.Show();
			// The item is only checked here; the camera menu's Opening handler resyncs it from the
			// setting.
			miCameraSettings.Checked = true;
		}

		private void ToggleLockedMode()
		{
			miLockedMode.Checked = !miLockedMode.Checked;
			LockedModeChanged(miLockedMode.Checked);
		}

		private void PauseWhileMinimized()
		{
			bool minimized = MainForm.WindowState == FormWindowState.Minimized;
			// Resize fires for many size changes; nothing happens unless the minimized state
			// actually changed.
			if (minimized == paused)
			{
				return;
			}
			paused = minimized;
			if (paused)
			{
				Controller.Pause();
			}
			else
			{
				Controller.Resume();
			}
		}
	}
}
