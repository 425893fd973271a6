using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LibUsbDotNet.StandIn;
using Mars.Common;
using Mars.quariVia.Core;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Ps;
using Mars.quariVia.Ps.Camera;
using Mars.quariVia.Ps.Gui;
using CoreSettings = Mars.quariVia.Core.Properties.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quariViaPs.Tests
{
	/// <summary>
	/// Stand-in cameras plugged in, and the camera list and application controller joined as the program joins them
	/// </summary>
	public sealed class PsRig : IDisposable, ICameraErrorHandler
	{
		/// <summary>
		/// Bound for every wait in both rigs: WaitUntil, Take and ProgramRig's UI calls.
		/// </summary>
		public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

		public readonly CameraList List;
		public readonly Worker Worker = new Worker();
		public readonly ApplicationController Controller;
		public readonly BlockingCollection<CameraDisconnectedEventArgs> Disconnects = new BlockingCollection<CameraDisconnectedEventArgs>();
		public readonly BlockingCollection<CaptureResult> Captures = new BlockingCollection<CaptureResult>();
		public readonly BlockingCollection<CameraError> Errors = new BlockingCollection<CameraError>();
		/// <summary>
		/// Level returned by the callback in the latest HandleError call.
		/// </summary>
		public ParametersData.ManualExpositionSupportLevel ManualExposition;

		/// <summary>
		/// Points the data folder at a temporary folder, once for all tests
		/// </summary>
		static PsRig()
		{
			// A new GUID folder keeps the settings and captures of one test process apart from any
			// other.
			AppInfo.DataDir = Path.Combine(Path.GetTempPath(), "quariViaPs.Tests", Guid.NewGuid().ToString());
		}

		public PsRig(params string[] products)
		{
			// Settings are reset and cameras plugged before the list and controller are built.
			ResetSettings();
			PlugOnly(products);
			List = new CameraList();
			Controller = new ApplicationController(Worker) { CameraErrorHandler = this };
			Controller.Initialize();
			Controller.CameraDisconnected += (s, e) => Disconnects.Add(e);
			Controller.CaptureCompleted += (s, e) => Captures.Add(e.Data);
		}

		/// <summary>
		/// Puts the settings of the frame and of both modules back to their defaults
		/// </summary>
		public static void ResetSettings()
		{
			// Each property is set from its default string through its type's converter in the
			// invariant culture, so a default of "20" on an int setting becomes the int 20.
			foreach (ApplicationSettingsBase settings in new[] { new PSModuleAppSettings().ModuleSettings, new PSGuiModuleAppSettings().ModuleSettings, CoreSettings.Default })
			{
				foreach (SettingsProperty property in settings.Properties)
					settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
			}
			// The capture folder is then moved inside the temporary data folder instead of its
			// default.
			CoreSettings.Default.CaptureFolder = Path.Combine(AppInfo.DataDir, "Captures");
		}

		/// <summary>
		/// Unplugs every stand-in camera and plugs in these ones
		/// </summary>
		public static void PlugOnly(params string[] products)
		{
			foreach (StandInCamera camera in StandInUsb.Cameras)
				StandInUsb.Unplug(camera);
			foreach (string product in products)
				StandInUsb.Plug(product);
		}

		public static StandInCamera Camera(string product)
		{
			return StandInUsb.Cameras.First(c => c.ProductString == product);
		}

		/// <summary>
		/// Connects the camera and waits for its first frame: the commands sent on connecting have been carried out
		/// </summary>
		public StandInCamera Connect(string product)
		{
			var framed = new ManualResetEventSlim();
			// Subscribed before connecting so the first frame cannot arrive unseen.
			Worker.NewFrame += (s, e) => framed.Set();
			// Picks the listed camera whose Name equals the product string; First throws if none
			// matches.
			Controller.ConnectCamera(List.Get().First(c => c.Name == product));
			WaitUntil(() => framed.IsSet);
			return Camera(product);
		}

		public string Model()
		{
			string model, firmware, module;
			Controller.Camera.GetCameraInfo(out model, out firmware, out module);
			return model;
		}

		/// <summary>
		/// Polls every 20 ms until Timeout has passed; the caller's position goes into the failure
		/// message to name the wait that failed.
		/// </summary>
		public static void WaitUntil(Func<bool> condition, [CallerLineNumber] int line = 0)
		{
			DateTime end = DateTime.Now + Timeout;
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "Timed out waiting at line " + line);
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Fails the test when nothing arrives within Timeout instead of blocking forever.
		/// </summary>
		public static T Take<T>(BlockingCollection<T> collection)
		{
			T item;
			Assert.True(collection.TryTake(out item, Timeout), "Timed out");
			return item;
		}

		/// <summary>
		/// The callback runs before the error is queued, so ManualExposition is already set when a
		/// test takes the error.
		/// </summary>
		public void HandleError(CameraError error, Func<ParametersData.ManualExpositionSupportLevel> manualExpositionType)
		{
			ManualExposition = manualExpositionType();
			Errors.Add(error);
		}

		/// <summary>
		/// As error handler the rig never asks for a reconnect and gives no message; tests read
		/// Errors instead.
		/// </summary>
		public bool NeedsReconnect { get { return false; } }

		public string Message { get { return null; } }

		public void Dispose()
		{
			Controller.Stop();
			foreach (StandInCamera camera in StandInUsb.Cameras)
				StandInUsb.Unplug(camera);
		}
	}
}
