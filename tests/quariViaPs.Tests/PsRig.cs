using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using LibUsbDotNet.StandIn;
using Mars.Common;
using Mars.quariVia.Core;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Ps;
using Mars.quariVia.Ps.Camera;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace quariViaPs.Tests
{
	/// <summary>
	/// Stand-in cameras plugged in, and the camera list and application controller joined as the program joins them
	/// </summary>
	public sealed class PsRig : IDisposable, ICameraErrorHanlder
	{
		public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

		public readonly CameraList List;
		public readonly Worker Worker = new Worker();
		public readonly ApplicationController Controller;
		public readonly BlockingCollection<CameraDisconnectedEventArgs> Disconnects = new BlockingCollection<CameraDisconnectedEventArgs>();
		public readonly BlockingCollection<CaptureResult> Captures = new BlockingCollection<CaptureResult>();
		public readonly BlockingCollection<CameraError> Errors = new BlockingCollection<CameraError>();
		public ParametersData.ManualExpositionSupportLevel ManualExposition;

		static PsRig()
		{
			AppInfo.DataDir = Path.Combine(Path.GetTempPath(), "quariViaPs.Tests", Guid.NewGuid().ToString());
			Mars.quariVia.Core.Properties.Settings.Default.CaptureFolder = Path.Combine(AppInfo.DataDir, "Captures");
			new PSModuleAppSettings();
		}

		public PsRig(params string[] products)
		{
			foreach (StandInCamera camera in StandInUsb.Cameras)
				StandInUsb.Unplug(camera);
			foreach (string product in products)
				StandInUsb.Plug(product);

			List = new CameraList();
			Controller = new ApplicationController(Worker) { CameraErrorHandler = this };
			Controller.Initialize();
			Controller.CameraDisconnected += (s, e) => Disconnects.Add(e);
			Controller.CaptureCompleted += (s, e) => Captures.Add(e.Data);
		}

		public StandInCamera Camera(string product)
		{
			return StandInUsb.Cameras.First(c => c.ProductString == product);
		}

		/// <summary>
		/// Connects the camera and waits until its parameters are loaded
		/// </summary>
		public StandInCamera Connect(string product)
		{
			Controller.ConnectCamera(List.Get().First(c => c.Name == product));
			WaitUntil(() => Model() != "");
			return Camera(product);
		}

		public string Model()
		{
			string model, firmware, module;
			Controller.Camera.GetCameraInfo(out model, out firmware, out module);
			return model;
		}

		public static void WaitUntil(Func<bool> condition)
		{
			DateTime end = DateTime.Now + Timeout;
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "Timed out");
				Thread.Sleep(20);
			}
		}

		public static T Take<T>(BlockingCollection<T> collection)
		{
			T item;
			Assert.True(collection.TryTake(out item, Timeout), "Timed out");
			return item;
		}

		public void HandleError(CameraError error, Func<ParametersData.ManualExpositionSupportLevel> manualExpositionType)
		{
			ManualExposition = manualExpositionType();
			Errors.Add(error);
		}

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
