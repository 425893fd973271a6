using System;
using System.Drawing;
using System.IO;
using System.Linq;
using LibUsbDotNet.StandIn;
using Mars.Common.Profiles;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Ps;
using Mars.quariVia.Ps.Camera;
using Xunit;

namespace quariViaPs.Tests
{
	/// <summary>
	/// The camera library's jobs, through CameraList and ApplicationController against the stand-in camera
	/// </summary>
	public class CameraJobsTests
	{
		private const string SX430 = "Canon PowerShot SX430IS";
		private const string A1400 = "Canon PowerShot A1400";
		private const string IXUS185 = "Canon PowerShot IXUS185";

		/// <summary>
		/// Convert.ToString gives an empty string for a null value, so results can be compared with
		/// == directly.
		/// </summary>
		private static string PsSetting(string name)
		{
			return Convert.ToString(new PSModuleAppSettings().ModuleSettings[name]);
		}

		private static void SetPsSetting(string name, object value)
		{
			new PSModuleAppSettings().ModuleSettings[name] = value;
		}

		[Fact]
		public void Discovery_ListsKnownPowerShots_FollowsPlugAndUnplug()
		{
			// The G7 X is plugged but left out: only the two known models are expected, in plug
			// order.
			using (var rig = new PsRig(SX430, A1400, "Canon PowerShot G7 X"))
			{
				Assert.Equal(new[] { CameraType.SX430, CameraType.A1400 },
					rig.List.Get().Cast<CameraInfo>().Select(c => c.CameraType).ToArray());

				bool found = false, ready = false;
				using (rig.List.CameraFound.Subscribe(f => found = f))
				using (rig.List.CameraReady.Subscribe(_ => ready = true))
				{
					// StandInUsb.Plug raises its notices on this thread before returning, so found
					// and ready are checked with no wait.
					StandInCamera plugged = StandInUsb.Plug("Canon PowerShot SX40HS");
					Assert.True(found && ready);
					Assert.Contains(rig.List.Get(), c => ((CameraInfo)c).CameraType == CameraType.SX40);

					StandInUsb.Unplug(plugged);
					Assert.Equal(2, rig.List.Get().Count);
				}
			}

			PsRig.PlugOnly(SX430, A1400);
			// Held by another program, the SX430 fails UsbRegistry.Open, so a fresh list shows
			// only the A1400.
			PsRig.Camera(SX430).HeldByAnotherProgram = true;
			Assert.Equal(new[] { A1400 }, new CameraList().Get().Select(c => c.Name).ToArray());
		}

		[Fact]
		public void Connect_WaitsForRecMode_SendsSavedSettings_ReportsCameraInfo()
		{
			using (var rig = new PsRig(SX430))
			{
				// With the camera in mode 0, the connect is reported at once, but the saved
				// settings wait for the mode to change.
				SetPsSetting("CPWhiteBalance", "Cloudy");
				PsRig.Camera(SX430).Mode = 0;
				string connected = null;
				rig.Controller.CameraConnected += (s, e) => connected = e.Data;

				rig.Controller.ConnectCamera(rig.List.Get().Single());
				Assert.Equal(SX430, connected);
				System.Threading.Thread.Sleep(500);
				Assert.Equal("", rig.Model());

				// In mode 1 the saved Cloudy white balance is expected to reach property 283 as 3.
				PsRig.Camera(SX430).Mode = 1;
				PsRig.WaitUntil(() => PsRig.Camera(SX430).GetProperty(283) == 3);

				string model, firmware, module;
				rig.Controller.Camera.GetCameraInfo(out model, out firmware, out module);
				Assert.Equal(new[] { SX430, "GM1.00A", "2.1.5" }, new[] { model, firmware, module });
				Assert.Equal(rig.List.Get().Single().ID, Mars.quariVia.Core.Properties.Settings.Default.CameraName);

				// A PsCamera that was never started must still raise Disposed.
				var unstarted = new PsCamera((CameraInfo)rig.List.Get().Single());
				bool disposed = false;
				unstarted.Disposed += (s, e) => disposed = true;
				unstarted.Dispose();
				Assert.True(disposed);
			}
		}

		[Fact]
		public void LiveView_DeliversDecodedFrames_FollowingTheZoom()
		{
			using (var rig = new PsRig(SX430))
			{
				var frames = new System.Collections.Concurrent.BlockingCollection<Bitmap>();
				// Frames come from the worker's thread, and the BlockingCollection hands them to
				// PsRig.Take here.
				rig.Worker.NewFrame += (s, e) => frames.Add(e.Frame);
				rig.Connect(SX430);

				Bitmap frame = PsRig.Take(frames);
				Assert.Equal(new Size(640, 480), frame.Size);
				AssertColor(Color.FromArgb(220, 40, 40), frame.GetPixel(320, 240));
				AssertColor(Color.FromArgb(90, 160, 230), frame.GetPixel(320, 100));

				// Each try takes a newer frame, until zooming in has spread the red centre up to
				// row 100.
				rig.Controller.Zoom = 24;
				PsRig.WaitUntil(() =>
				{
					Bitmap next = PsRig.Take(frames);
					return next.GetPixel(320, 100).R > 200;
				});
			}
		}

		[Fact]
		public void Capture_DownloadsRemovesProcessesAndSavesTheShot()
		{
			using (var rig = new PsRig(SX430))
			{
				StandInCamera camera = rig.Connect(SX430);
				int objects = camera.ObjectCount;
				string folder = FileCaptureDestination.CaptureFolder;
				int files = Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;

				// false is expected here; the outcome arrives later on the rig's Captures.
				Assert.False(rig.Controller.CaptureImage(new FileCaptureDestination()));
				Assert.Equal(CaptureResult.Success, PsRig.Take(rig.Captures));

				// The object count is the same as before, so the shot was deleted from the camera
				// after download.
				Assert.Equal(objects, camera.ObjectCount);
				string shot = Directory.GetFiles(folder).OrderBy(File.GetLastWriteTime).Last();
				Assert.Equal(files + 1, Directory.GetFiles(folder).Length);
				using (var image = new Bitmap(shot))
				{
					Assert.Equal(new Size(640, 480), image.Size);
					// Some pixel of row 240 must be within 40 per channel of the demo colour,
					// which processing draws.
					Assert.Contains(Enumerable.Range(0, 640), x => IsClose(DemoTextProcessor.DemoColor, image.GetPixel(x, 240)));
				}

				string downloaded = null;
				rig.Controller.ImageCaptured += (s, e) => downloaded = e.Data;
				Mars.quariVia.Core.Properties.Settings.Default.CaptureFolder = shot; // a file: the folder can't be made
				rig.Controller.CaptureImage(new FileCaptureDestination());
				// Processing fails, yet ImageCaptured has still named a downloaded file, and that
				// file exists.
				Assert.Equal(CaptureResult.CameraProcessingFailed, PsRig.Take(rig.Captures));
				Assert.True(File.Exists(downloaded));

				string temp = Mars.Common.AppInfo.TempDir, aside = temp + ".aside";
				// The finally removes the link and moves the real temp folder back for later
				// tests.
				Directory.Move(temp, aside);
				try
				{
					System.Diagnostics.Process.Start("ln", "-s /proc/self " + temp).WaitForExit(); // a folder no one can write to
					rig.Controller.CaptureImage(new FileCaptureDestination());
					Assert.Equal(CameraError.FatalError, PsRig.Take(rig.Errors));
					// When saving is fatal, the shot is expected to stay on the camera.
					Assert.Equal(objects + 1, camera.ObjectCount);
				}
				finally
				{
					File.Delete(temp);
					Directory.Move(aside, temp);
				}
			}
		}

		[Fact]
		public void Settings_SetParamChangesTheCamera_AndIsSavedThroughPropertyChangedByCamera()
		{
			using (var rig = new PsRig(SX430))
			{
				StandInCamera camera = rig.Connect(SX430);
				rig.Controller.Camera.SetParam(ParametersData.ParametersId.Resolution_id, "Medium 2 (2048x1536)");

				// Value 3 on property 230 is the camera's side of "Medium 2"; the camera's notice
				// then saves it as CPResolution.
				PsRig.WaitUntil(() => camera.GetProperty(230) == 3);
				PsRig.WaitUntil(() => PsSetting("CPResolution") == "Medium 2 (2048x1536)");
			}
		}

		[Fact]
		public void Zoom_MovesTheCameraByTheModelStep()
		{
			using (var rig = new PsRig(IXUS185))
			{
				StandInCamera camera = rig.Connect(IXUS185);
				// The IXUS185 goes to 100 on the camera but is shown as 50, so Zoom 7 moves the
				// camera to 14.
				Assert.Equal(50, rig.Controller.MaxZoom);

				rig.Controller.Zoom = 7;
				PsRig.WaitUntil(() => camera.Zoom == 14);
				PsRig.WaitUntil(() => rig.Controller.Zoom == 7);
			}
		}

		[Fact]
		public void Battery_FollowsTheCamera_AndDropsItBelowTheZeroLevel()
		{
			using (var rig = new PsRig(SX430))
			{
				StandInCamera camera = rig.Connect(SX430);
				Assert.Equal(ParametersData.BatteryLevel.Full, rig.Controller.BatteryLevel);

				camera.BatteryRaw = 4100;
				PsRig.WaitUntil(() => rig.Controller.BatteryLevel == ParametersData.BatteryLevel.DC);

				// 3100 is under the lowest level: a LowBatteryLevel error, then a disconnect that
				// asks for no reconnect.
				camera.BatteryRaw = 3100;
				Assert.Equal(CameraError.LowBatteryLevel, PsRig.Take(rig.Errors));
				Assert.False(PsRig.Take(rig.Disconnects).NeedsReconnect);
				Assert.False(rig.Controller.IsCameraConnected);
			}
		}

		[Fact]
		public void Errors_OldModule_IncorrectMode_Unplugged_ReachTheHandler()
		{
			using (var rig = new PsRig(SX430, IXUS185, A1400))
			{
				PsRig.Camera(SX430).PSmVersion = "2.1.3";
				rig.Controller.ConnectCamera(rig.List.Get().First(c => c.Name == SX430));
				Assert.Equal(CameraError.OldPSModule, PsRig.Take(rig.Errors));
				PsRig.Take(rig.Disconnects);

				rig.Connect(IXUS185).SetProperty(0x38, 0x8003);
				Assert.Equal(CameraError.IncorrectMode, PsRig.Take(rig.Errors));
				Assert.Equal(ParametersData.ManualExpositionSupportLevel.ExpAndFlash, rig.ManualExposition);
				PsRig.Take(rig.Disconnects);

				// Unplugging a connected camera reports CameraError.None rather than a failure.
				StandInUsb.Unplug(rig.Connect(A1400));
				Assert.Equal(CameraError.None, PsRig.Take(rig.Errors));
				PsRig.Take(rig.Disconnects);
				Assert.False(rig.Controller.IsCameraConnected);
			}
		}

		[Fact]
		public void ShootButton_AsksTheControllerForACapture()
		{
			using (var rig = new PsRig(SX430))
			{
				bool requested = false;
				rig.Controller.ImageCaptureRequested += (s, e) => requested = true;
				rig.Connect(SX430).PressShootButton();
				PsRig.WaitUntil(() => requested);
			}
		}

		[Fact]
		public void ProfileChange_ResendsTheSavedParameters()
		{
			using (var rig = new PsRig(SX430))
			{
				// The setting is saved as Tungsten and then cleared, so property 283 can only
				// reach 4 by loading the profile.
				var profiles = new ProfileManager(new ModuleAppSettings[] { new PSModuleAppSettings() });
				SetPsSetting("CPWhiteBalance", "Tungsten");
				profiles.SaveProfile("tungsten");
				SetPsSetting("CPWhiteBalance", "");

				StandInCamera camera = rig.Connect(SX430);
				camera.SetProperty(283, 0);
				profiles.LoadProfile("tungsten");
				PsRig.WaitUntil(() => camera.GetProperty(283) == 4);
			}
		}

		private static bool IsClose(Color expected, Color actual)
		{
			// E.g. (220,40,40) against (250,10,70): every channel differs by 30, so they are
			// close; a difference of 40 in any channel is not.
			return Math.Abs(expected.R - actual.R) < 40 && Math.Abs(expected.G - actual.G) < 40 && Math.Abs(expected.B - actual.B) < 40;
		}

		private static void AssertColor(Color expected, Color actual)
		{
			Assert.True(IsClose(expected, actual), string.Format("{0} is not close to {1}", actual, expected));
		}
	}
}
