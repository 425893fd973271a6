using System;
using System.Linq;
using System.Runtime.InteropServices;
using LibUsbDotNet;
using LibUsbDotNet.StandIn;
using Mars.quariVia.Ps;
using Mars.quariVia.Ps.Camera;
using Mars.quariVia.Ps.Camera.Sys;
using Mars.quariVia.Ps.Camera.Sys.LibUsbPtp;
using Xunit;

namespace quariViaPs.Tests
{
	/// <summary>
	/// The rules the camera jobs rest on
	/// </summary>
	public class CameraRulesTests
	{
		[Fact]
		public void ParametersData_ConvertsBetweenCameraValuesAndNames()
		{
			ParametersData parameters = CamBase.InitParams(CameraType.SX430);
			int changes = 0;
			// Only camera-side changes raise PropertyChangedByCamera; the Gui setters below leave
			// the count at 1.
			parameters.PropertyChangedByCamera += (s, e) => changes++;

			parameters.Resolution_Camera = 3;
			Assert.Equal("Medium 2 (2048x1536)", parameters.Resolution_Gui);
			Assert.Equal(1, changes);

			parameters.Resolution_Gui = "Small (640x480)";
			Assert.Equal(5, parameters.Resolution_Camera);
			// The SX430 has no "Large (4608x3456)", so that name is ignored and the camera value
			// stays 5.
			parameters.Resolution_Gui = "Large (4608x3456)";
			Assert.Equal(5, parameters.Resolution_Camera);
			Assert.Equal(1, changes);

			// Camera value 4 has no name on the SX430, so reading the name throws; ExpComp_Gui on
			// fresh A2200 parameters throws as well.
			parameters.Resolution_Camera = 4;
			Assert.ThrowsAny<Exception>(() => parameters.Resolution_Gui);
			Assert.ThrowsAny<Exception>(() => CamBase.InitParams(CameraType.A2200).ExpComp_Gui);
		}

		[Fact]
		public void ParametersData_ZoomStep()
		{
			ParametersData parameters = CamBase.InitParams(CameraType.IXUS185);
			Assert.Equal(100, parameters.RealMaxZoom);
			Assert.Equal(50, parameters.MaxZoom);

			// The step is 2 (100 / 50): Gui 20 gives camera 40, camera 41 gives 41 / 2 = 20, and
			// Gui 51, above MaxZoom, gives the top value 100.
			parameters.Zoom_Gui = 20;
			Assert.Equal(40, parameters.Zoom_Camera);
			parameters.Zoom_Camera = 41;
			Assert.Equal(20, parameters.Zoom_Gui);
			parameters.Zoom_Gui = 51;
			Assert.Equal(100, parameters.Zoom_Camera);
		}

		[Fact]
		public void Battery_LevelStepsAreSmoothed()
		{
			// One EMA step from 0 toward 4 gives 2.
			Assert.Equal(2.0, new EMA(3, 0).add(4));

			using (var rig = new PsRig("Canon PowerShot SX430IS"))
			{
				PsRig.Camera("Canon PowerShot SX430IS").BatteryRaw = 3300;
				StandInCamera camera = rig.Connect("Canon PowerShot SX430IS");
				Assert.Equal(ParametersData.BatteryLevel.Critical, rig.Controller.BatteryLevel);

				// Raising the reading to 4000 for 2.5 seconds is expected not to move the level
				// off Critical.
				camera.BatteryRaw = 4000;
				System.Threading.Thread.Sleep(2500);
				Assert.Equal(ParametersData.BatteryLevel.Critical, rig.Controller.BatteryLevel);
			}
		}

		[Fact]
		public void Ptp_ContainersCarryParametersAndData_AndAFailedResponseReturnsZero()
		{
			using (new PsRig("Canon PowerShot SX430IS"))
			{
				UsbDevice device;
				Assert.True(UsbDevice.AllDevices[0].Open(out device));
				var ptp = new PTP(new UsbDeviceAdapter(device));
				ushort response;
				IntPtr parms = Marshal.AllocHGlobal(20);
				IntPtr data = Marshal.AllocHGlobal(64);

				// Before OpenSession the call returns 0 with PTP response 0x2003, Session Not
				// Open.
				Assert.Equal(0, ptp.PtpAction(1, (ushort)PTPContainer.PTPOperationCode.GetStorageIDs, null, 0, null, 0, out response, parms, data, 64));
				Assert.Equal(0x2003, response);

				Assert.True(ptp.opensession(1));
				Assert.NotEqual(0, ptp.PtpAction(1, PSmPTPContainer.PTP_OC_PSMGetValue, new uint[] { 0x03, 0x38, 1 }, 3, null, 0, out response, parms, data, 64));
				Assert.Equal(0x8000, Marshal.ReadInt32(data));
				Assert.NotEqual(0, ptp.PtpAction(1, (ushort)PTPContainer.PTPOperationCode.GetStorageIDs, null, 0, null, 0, out response, parms, data, 64));
				// The storage ID array comes count first: one ID, 0x00010001.
				Assert.Equal(new[] { 1, 0x00010001 }, new[] { Marshal.ReadInt32(data), Marshal.ReadInt32(data, 4) });

				// Deleting the unknown handle 999 fails with 0x2009, Invalid ObjectHandle, and
				// returns 0.
				Assert.Equal(0, ptp.PtpAction(2, (ushort)PTPContainer.PTPOperationCode.DeleteObject, new uint[] { 999, 0 }, 2, null, 0, out response, parms, IntPtr.Zero, 0));
				Assert.Equal(0x2009, response);

				Marshal.FreeHGlobal(parms);
				Marshal.FreeHGlobal(data);
			}
		}

		[Fact]
		public void CameraInfo_DetectsTheModelByItsFirstMatchingName()
		{
			// The four strings share prefixes, and each is expected to give its own type.
			using (var rig = new PsRig("Canon PowerShot SX40HS", "Canon PowerShot SX410IS", "Canon PowerShot SX400IS", "Canon PowerShot IXUS160"))
			{
				Assert.Equal(new[] { CameraType.SX40, CameraType.SX410, CameraType.SX400, CameraType.IXUS160 },
					rig.List.Get().Cast<CameraInfo>().Select(c => c.CameraType).ToArray());
			}
		}
	}
}
