using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibUsbDotNet.StandIn;
using Mars.Common;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Ps.Camera;
using Mars.quariVia.Ps.Gui;
using Xunit;
using CoreSettings = Mars.quariVia.Core.Properties.Settings;
using GuiSettings = Mars.quariVia.Ps.Gui.Properties.Settings;

namespace quariViaPs.Tests
{
	/// <summary>
	/// The program's jobs, with the program started as a user starts it
	/// </summary>
	public class ProgramJobsTests
	{
		private const string SX430 = "Canon PowerShot SX430IS";
		private const string A1400 = "Canon PowerShot A1400";

		/// <summary>
		/// E.g. (220,40,40) is red; (90,160,230) is not.
		/// </summary>
		private static bool IsRed(Color color)
		{
			return color.R > 180 && color.G < 90 && color.B < 90;
		}

		private static string[] CapturedFiles()
		{
			string folder = FileCaptureDestination.CaptureFolder;
			// Files are ordered oldest first, so Last() is the newest shot; a missing folder
			// counts as no files.
			return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(File.GetLastWriteTime).ToArray() : new string[0];
		}

		private static void CaptureFromTheMenu(ProgramRig program, int filesBefore)
		{
			// Waits for Capture to be enabled before clicking and again after the file appears, so
			// the next step never meets a capture still in progress.
			PsRig.WaitUntil(() => program.Ui(() => program.MenuItem("Capture").Enabled));
			program.Click("Capture");
			PsRig.WaitUntil(() => CapturedFiles().Length == filesBefore + 1);
			PsRig.WaitUntil(() => program.Ui(() => program.MenuItem("Capture").Enabled));
		}

		private static Color BorderPixelOfNewShot(ProgramRig program, int filesBefore)
		{
			CaptureFromTheMenu(program, filesBefore);
			using (var shot = new Bitmap(CapturedFiles().Last()))
				return shot.GetPixel(5, 5);
		}

		[Fact]
		public void Start_ShowsTheMainWindow_AndConnectsTheNamedCamera()
		{
			// Naming the A1400 as the saved camera makes the program pick it, although the SX430
			// is plugged in first.
			using (var program = new ProgramRig(() => CoreSettings.Default.CameraName = PsRig.Camera(A1400).SymbolicName, SX430, A1400))
			{
				Assert.Equal("quariVia PS", program.Ui(() => program.Form.Text));
				Assert.Equal(new[] { "Camera", "Profiles" }, program.Ui(() => program.Form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")).ToArray()));
				Assert.Equal(DockStyle.Bottom, program.Ui(() => program.ZoomControl.Dock));
				Assert.Equal("Camera: " + A1400, program.Ui(() => program.Form.CameraStatus));
			}
		}

		[Fact]
		public void LiveView_FollowsTheCamera()
		{
			using (var program = new ProgramRig(SX430))
			{
				Assert.True(program.Ui(() => IsRed(program.Frame.GetPixel(320, 240))));
				Assert.False(program.Ui(() => IsRed(program.Frame.GetPixel(320, 100))));

				// Maximizing the zoom is expected to spread the red centre up to row 100.
				program.Ui(() => program.ZoomControl.MaximizeZoom());
				PsRig.WaitUntil(() => program.Ui(() => IsRed(program.Frame.GetPixel(320, 100))));
			}
		}

		[Fact]
		public void Capture_WithTheMenuKey_ToTheClipboard_AndFromTheShootButton()
		{
			using (var program = new ProgramRig(SX430))
			{
				int files = CapturedFiles().Length;
				// Within one UI call, F5 must be handled and must at once disable Capture and the
				// zoom control while the capture runs.
				Assert.True(program.Ui(() => program.PressKeys(program.Form, Keys.F5) && !program.MenuItem("Capture").Enabled && !program.ZoomControl.Enabled));
				PsRig.WaitUntil(() => CapturedFiles().Length == files + 1);
				PsRig.WaitUntil(() => program.Ui(() => program.MenuItem("Capture").Enabled));
				using (var shot = new Bitmap(CapturedFiles().Last()))
					Assert.Contains(Enumerable.Range(0, shot.Width), x => Math.Abs(shot.GetPixel(x, 240).ToArgb() - DemoTextProcessor.DemoColor.ToArgb()) < 0x303030 && shot.GetPixel(x, 240).B < 90);

				// Clearing first means ContainsImage can only be true after the new capture.
				program.Ui(() => Clipboard.Clear());
				program.Click("Capture to clipboard");
				PsRig.WaitUntil(() => program.Ui(() => Clipboard.ContainsImage()));

				// The camera's shoot button adds a second file.
				PsRig.Camera(SX430).PressShootButton();
				PsRig.WaitUntil(() => CapturedFiles().Length == files + 2);
			}
		}

		[Fact]
		public void CameraSettingsWindow_ShowsTheModel_ChangesTheCamera_AndKeepsItsPlace()
		{
			using (var program = new ProgramRig(SX430))
			{
				// The camera settings window is expected to open with the program and to list
				// exactly the SX430's resolutions.
				var form = ProgramRig.WaitForForm<CameraSettingsFormId>();
				var resolution = ProgramRig.Control<ComboBox>(form, "cbResolution");
				var quality = ProgramRig.Control<ComboBox>(form, "cbImageQuality");
				Assert.Equal(CamBase.InitParams(CameraType.SX430).ResolutionList.Parameters, program.Ui(() => resolution.Items.Cast<string>().ToList()));

				program.Ui(() => resolution.SelectedItem = "Medium 2 (2048x1536)");
				// Medium 2 offers Superfine quality and Large does not, so the quality list
				// follows the resolution.
				PsRig.WaitUntil(() => PsRig.Camera(SX430).GetProperty(230) == 3);
				PsRig.WaitUntil(() => program.Ui(() => quality.Items.Contains("Superfine")));
				program.Ui(() => resolution.SelectedItem = "Large (5152x3864)");
				PsRig.WaitUntil(() => PsRig.Camera(SX430).GetProperty(230) == 0);
				PsRig.WaitUntil(() => program.Ui(() => !quality.Items.Contains("Superfine")));

				program.Ui(() => program.ZoomControl.IncreaseZoomLarge());
				// The window's zoom bar follows a large step of the zoom control to 10.
				PsRig.WaitUntil(() => program.Ui(() => ProgramRig.Control<TrackBar>(form, "tbZoom").Value == 10));

				program.Ui(() => form.Location = new Point(100, 50));
				// Closing clears CameraSettingsVisible; reopening from the menu sets it again and
				// restores the window's place.
				program.Ui(() => form.Close());
				Assert.False(CoreSettings.Default.CameraSettingsVisible);
				program.Click("Camera settings");
				form = ProgramRig.WaitForForm<CameraSettingsFormId>();
				Assert.Equal(new Point(100, 50), program.Ui(() => form.Location));
				Assert.True(CoreSettings.Default.CameraSettingsVisible);

				// With every camera gone, choosing a resolution in the still-open window must not
				// throw.
				PsRig.PlugOnly();
				PsRig.WaitUntil(() => program.Ui(() => program.Form.CameraStatus) == "No camera");
				program.Ui(() => ProgramRig.Control<ComboBox>(form, "cbResolution").SelectedItem = "Medium 2 (2048x1536)");
			}
		}

		[Fact]
		public void ZoomControlAndHotKeys_MoveTheZoomWithinTheBounds()
		{
			var settings = new PSGuiModuleAppSettings().ModuleSettings;
			using (var program = new ProgramRig(() =>
			{
				// Set before start: the zoom is bounded to 5 through 30.
				settings["UseMinZoomValue"] = true;
				settings["MinZoom"] = 5;
				settings["UseMaxZoomValue"] = true;
				settings["MaxZoom"] = 30;
			}, SX430))
			{
				StandInCamera camera = PsRig.Camera(SX430);
				var ps = new Mars.quariVia.Ps.PSModuleAppSettings().ModuleSettings;
				Mars.quariVia.Ps.ApplicationController controller = program.ZoomControl.Controller;
				int notified = -1;
				controller.CameraPropertyChanged.Subscribe(_ => notified = controller.Zoom);
				Action<int> zoomed = zoom =>
				{
					// Waits until the camera, the saved CPZoom and the value seen by
					// CameraPropertyChanged all show the same zoom.
					PsRig.WaitUntil(() => camera.Zoom == zoom && (int)ps["CPZoom"] == zoom && notified == zoom);
					program.Ui(() => { }); // the zoom control has followed the camera's notice
				};
				Action<Form, Keys, int> press = (form, keys, zoom) =>
				{
					program.PressKeys(form, keys);
					zoomed(zoom);
				};
				// Traced: Ctrl+Down goes to the minimum 5, Ctrl+Right steps 1 to 6,
				// Ctrl+Shift+Right steps 10 to 16, Ctrl+Left in the settings window gives 15,
				// Ctrl+Up gives the maximum 30, and Ctrl+Shift+Left gives 20.
				press(program.Form, Keys.Control | Keys.Down, 5);
				press(program.Form, Keys.Control | Keys.Right, 6);
				press(program.Form, Keys.Control | Keys.Shift | Keys.Right, 16);
				press(ProgramRig.WaitForForm<CameraSettingsFormId>(), Keys.Control | Keys.Left, 15);
				press(program.Form, Keys.Control | Keys.Up, 30);
				press(program.Form, Keys.Control | Keys.Shift | Keys.Left, 20);

				ToolStripItemCollection menu = program.Ui(() => program.ZoomControl.Controls.OfType<Button>().Single(b => b.ContextMenuStrip != null).ContextMenuStrip.Items);
				// The button's menu items 0 to 2 are expected to give 5, 17 and 30: the minimum, a
				// middle value and the maximum.
				foreach (var item in new[] { Tuple.Create(1, 17), Tuple.Create(2, 30), Tuple.Create(0, 5) })
				{
					program.Ui(() => menu[item.Item1].PerformClick());
					zoomed(item.Item2);
				}
			}
		}

		[Fact]
		public void ZoomOptions_CancelRestores_OkSavesAndRegistersHotKeys_MenuKeysAreRefused()
		{
			var settings = new PSGuiModuleAppSettings().ModuleSettings;
			using (var program = new ProgramRig(SX430))
			{
				IAsyncResult opened = null;
				// The menu click doesn't return while the dialog is open, so it is begun and ended
				// separately, and opened keeps it for EndUi.
				Func<ZoomOptionsForm> open = () =>
				{
					opened = program.BeginUi(() => program.MenuItem("Zoom options...").PerformClick());
					return ProgramRig.WaitForForm<ZoomOptionsForm>();
				};
				ZoomOptionsForm dialog = open();
				program.Ui(() => ProgramRig.Control<NumericUpDown>(dialog, "udStep").Value = 3);
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnCancel").PerformClick());
				ProgramRig.EndUi(opened);
				// Cancel drops the step of 3, so ZoomStep stays 1.
				Assert.Equal(1, settings["ZoomStep"]);

				dialog = open();
				program.Ui(() => ProgramRig.Control<NumericUpDown>(dialog, "udStep").Value = 3);
				program.Ui(() => ProgramRig.Control<Mars.Common.Controls.HotKeyEdit>(dialog, "hotKeyZoomPlus").HotKey = "Ctrl+P");
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnOK").PerformClick());
				ProgramRig.EndUi(opened);
				Assert.Equal(3, settings["ZoomStep"]);
				// Ctrl+P now zooms by the new step, from 0 to 3, and Ctrl+Right is no longer
				// handled.
				Assert.True(program.PressKeys(program.Form, Keys.Control | Keys.P));
				PsRig.WaitUntil(() => PsRig.Camera(SX430).Zoom == 3);
				Assert.False(program.PressKeys(program.Form, Keys.Control | Keys.Right));

				dialog = open();
				// F5 is the Capture key, so OK shows a message box and the dialog stays open until
				// it is cancelled.
				program.Ui(() => ProgramRig.Control<Mars.Common.Controls.HotKeyEdit>(dialog, "hotKeyZoomMinus").HotKey = "F5");
				IAsyncResult clicked = program.BeginUi(() => ProgramRig.Control<Button>(dialog, "btnOK").PerformClick());
				program.CloseMessageBoxes();
				ProgramRig.EndUi(clicked);
				Assert.True(program.Ui(() => dialog.Visible));
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnCancel").PerformClick());
				ProgramRig.EndUi(opened);
			}
		}
	
		[Fact]
		public void DisableManualZoom_TogglesSaves_AndHoldsThroughHotKeysCaptureAndReconnect()
		{
			using (var program = new ProgramRig(SX430))
			{
				program.Click("Disable manual zoom");
				Assert.True(program.Ui(() => program.MenuItem("Disable manual zoom").Checked));
				Assert.False(program.Ui(() => program.ZoomControl.Enabled));
				// The choice is written to PsGui.settings.xml at once.
				Assert.Contains("<setting name=\"DisableManualZoom\">True</setting>", File.ReadAllText(Path.Combine(AppInfo.DataDir, "PsGui.settings.xml")));

				// Neither the hot key nor a capture may move the zoom off 0.
				program.PressKeys(program.Form, Keys.Control | Keys.Right);
				CaptureFromTheMenu(program, CapturedFiles().Length);
				Assert.Equal(0, PsRig.Camera(SX430).Zoom);
				Assert.False(program.Ui(() => program.ZoomControl.Enabled));

				// Unplugging the camera and plugging it back in keeps the zoom control disabled.
				PsRig.PlugOnly();
				PsRig.WaitUntil(() => program.Ui(() => program.Form.CameraStatus) == "No camera");
				StandInUsb.Plug(SX430);
				PsRig.WaitUntil(() => program.Ui(() => program.MenuItem("Capture").Enabled));
				Assert.False(program.Ui(() => program.ZoomControl.Enabled));
			}
		}

		[Fact]
		public void Battery_IsShownWhileConnected_AndALowBatteryIsReported()
		{
			using (var program = new ProgramRig(SX430))
			{
				PsRig.WaitUntil(() => program.Ui(() => program.Form.InfoText) == "Battery: Full");

				// 3100 is under the lowest battery level: one message box appears, then the
				// battery text clears and the camera is dropped.
				PsRig.Camera(SX430).BatteryRaw = 3100;
				Assert.Equal(new[] { Mars.quariVia.Ps.Gui.Properties.Resources.Camera_ErrorLowBatteryLevel }, program.CloseMessageBoxes());
				Assert.Equal("", program.Ui(() => program.Form.InfoText));
				Assert.Equal("No camera", program.Ui(() => program.Form.CameraStatus));
			}
		}

		[Fact]
		public void LockedMode_LocksTheCameraSettingsAndTheZoomItems()
		{
			using (var program = new ProgramRig(SX430))
			{
				var form = ProgramRig.WaitForForm<CameraSettingsFormId>();
				// Locked mode disables the resolution list, the zoom bar and the Disable manual
				// zoom item.
				program.Click("Locked mode");
				Assert.False(program.Ui(() => ProgramRig.Control<ComboBox>(form, "cbResolution").Enabled || ProgramRig.Control<TrackBar>(form, "tbZoom").Enabled));
				Assert.False(program.Ui(() => program.MenuItem("Disable manual zoom").Enabled));
			}
		}

		[Fact]
		public void Errors_OldModuleIsReported_FatalErrorOffersDetailsReportAndReconnect()
		{
			using (var program = new ProgramRig())
			{
				// PlugWhileBusy plugs in a camera set up by the action; module 2.1.3 is reported
				// as too old.
				program.PlugWhileBusy(SX430, camera => camera.PSmVersion = "2.1.3");
				Assert.Equal(new[] { Mars.quariVia.Ps.Gui.Properties.Resources.Camera_ErrorOldPSModule }, program.CloseMessageBoxes());
				PsRig.PlugOnly();

				// A version that doesn't start with a number is expected to end in the fatal error
				// dialog.
				program.PlugWhileBusy(SX430, camera => camera.PSmVersion = "x.1.4");
				FatalErrorDialog dialog = ProgramRig.WaitForForm<FatalErrorDialog>();
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnDetails").PerformClick());
				Assert.StartsWith("Program: quariVia PS", program.Ui(() => ProgramRig.Control<TextBox>(dialog, "txtDetails").Text));
				// Sending shows a message box, which is closed here, and leaves one report file.
				IAsyncResult sent = program.BeginUi(() => ProgramRig.Control<Button>(dialog, "btnSendReport").PerformClick());
				program.CloseMessageBoxes();
				ProgramRig.EndUi(sent);
				Assert.Single(Directory.GetFiles(Path.Combine(AppInfo.DataDir, "ErrorReports")));
				PsRig.WaitUntil(() => ProgramRig.FindForm<FatalErrorDialog>() == null && program.Ui(() => program.Form.CameraStatus) == "No camera");
				PsRig.PlugOnly();

				StandInCamera failing = program.PlugWhileBusy(SX430, camera => camera.PSmVersion = "x.1.4");
				dialog = ProgramRig.WaitForForm<FatalErrorDialog>();
				// Correcting the version before Reconnect lets the program connect and show the
				// battery.
				failing.PSmVersion = "2.1.5";
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnReconnect").PerformClick());
				PsRig.WaitUntil(() => program.Ui(() => program.Form.CameraStatus == "Camera: " + SX430 && program.Form.InfoText == "Battery: Full"));
			}
		}

		[Fact]
		public void Profiles_SaveAndLoadTheSettings_ButNotTheSessionOnlyOnes()
		{
			var gui = new PSGuiModuleAppSettings().ModuleSettings;
			var ps = new Mars.quariVia.Ps.PSModuleAppSettings().ModuleSettings;
			using (var program = new ProgramRig(SX430))
			{
				// ZoomStep and white balance go into the profile; ISO is session-only, so after
				// loading it stays ISO 400.
				gui["ZoomStep"] = 4;
				ps["CPWhiteBalance"] = "Tungsten";
				ps["CPISOSpeed"] = "ISO 200";
				IAsyncResult opened = program.BeginUi(() => program.MenuItem("Save profile...").PerformClick());
				Form dialog = null;
				PsRig.WaitUntil(() => (dialog = ProgramRig.FindForm<Form>(f => f.Text == "Save profile")) != null);
				program.Ui(() => dialog.Controls.OfType<TextBox>().Single().Text = "studio");
				program.Ui(() => ((Button)dialog.AcceptButton).PerformClick());
				ProgramRig.EndUi(opened);

				gui["ZoomStep"] = 2;
				ps["CPWhiteBalance"] = "Cloudy";
				ps["CPISOSpeed"] = "ISO 400";
				ToolStripMenuItem load = program.MenuItem("Load profile");
				program.Ui(() =>
				{
					var profiles = (ToolStripMenuItem)load.OwnerItem;
					// The Profiles menu is opened around the click, as a user would open it.
					profiles.ShowDropDown();
					load.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "studio").PerformClick();
					profiles.HideDropDown();
				});

				Assert.Equal(4, gui["ZoomStep"]);
				Assert.Equal(4, program.Ui(() => program.ZoomControl.Step));
				PsRig.WaitUntil(() => PsRig.Camera(SX430).GetProperty(283) == 4);
				Assert.Equal("ISO 400", ps["CPISOSpeed"]);
			}
		}

		[Fact]
		public void BackgroundCorrection_MakesTheShotsBorderWhite()
		{
			using (var program = new ProgramRig(SX430))
			{
				int files = CapturedFiles().Length;
				Color plain = BorderPixelOfNewShot(program, files);
				// Uncorrected, the border is blue; with correction it turns white, and toggling
				// again brings the blue back.
				Assert.True(plain.B > 200 && plain.R < 120);

				program.Click("Background correction");
				Color corrected = BorderPixelOfNewShot(program, files + 1);
				Assert.True(corrected.R > 240 && corrected.G > 240 && corrected.B > 240);

				program.Click("Background correction");
				Color again = BorderPixelOfNewShot(program, files + 2);
				Assert.True(again.B > 200 && again.R < 120);
			}
		}

		[Fact]
		public void UpdateAeAf_ReachesTheCamera()
		{
			using (var program = new ProgramRig(SX430))
			{
				program.Click("Update AE/AF");
				// The menu item is expected to reach the camera exactly once.
				PsRig.WaitUntil(() => PsRig.Camera(SX430).AeAfUpdates == 1);
			}
		}

		[Fact]
		public void SettingsChangedInTheProgram_AreSavedWhenItExits()
		{
			using (var program = new ProgramRig(SX430))
			{
				IAsyncResult opened = program.BeginUi(() => program.MenuItem("Zoom options...").PerformClick());
				ZoomOptionsForm dialog = ProgramRig.WaitForForm<ZoomOptionsForm>();
				program.Ui(() => ProgramRig.Control<NumericUpDown>(dialog, "udStepLarge").Value = 7);
				program.Ui(() => ProgramRig.Control<Button>(dialog, "btnOK").PerformClick());
				ProgramRig.EndUi(opened);
				CameraSettingsFormId form = ProgramRig.WaitForForm<CameraSettingsFormId>();
				program.Ui(() => form.Location = new Point(120, 80));

				program.Exit();
			}
			// Fresh settings instances, read after the program has exited, must see the large
			// step, the window's place and its visibility.
			var saved = new GuiSettings();
			Assert.Equal(7, saved.ZoomStepLarge);
			Assert.Equal(new Point(120, 80), saved.CameraControlsLocation);
			Assert.True(new CoreSettings().CameraSettingsVisible);
		}
	}
}
