/*
 * Turns a disconnection reason into Message and NeedsReconnect, which the caller reads afterwards.
 * Each call clears both first, so a reason with no case leaves them null and false. Only a fatal
 * error answered with Retry asks for reconnection.
 */
using System;
using System.Windows.Forms;
using Mars.Common;
using Mars.quariVia.Core;
using Mars.quariVia.Core.UI;
using Mars.quariVia.Ps.Camera;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Tells the user why the camera was disconnected; asks after a fatal error whether to reconnect
	/// </summary>
	internal class CameraErrorHandler : ICameraErrorHandler, IService
	{
		public Func<FatalErrorDialog> FatalErrorDialogFactory { get; set; }

		public MainForm MainForm { get; set; }

		public bool NeedsReconnect { get; private set; }

		public string Message { get; private set; }

		public void HandleError(CameraError error, Func<ParametersData.ManualExpositionSupportLevel> manualExpositionType)
		{
			NeedsReconnect = false;
			Message = null;
			switch (error)
			{
				case CameraError.LowBatteryLevel:
					Message = Resources.Camera_ErrorLowBatteryLevel;
					break;
				case CameraError.OldPSModule:
					Message = Resources.Camera_ErrorOldPSModule;
					break;
				case CameraError.IncorrectMode:
					// The extended text is used when the camera has some manual exposition support
					// and AppInfo.IsID is false.
					Message = manualExpositionType() != ParametersData.ManualExpositionSupportLevel.None && !AppInfo.IsID
						? Resources.Camera_IncorrectCameraModeExt
						: Resources.Camera_IncorrectCameraMode;
					break;
				case CameraError.FatalError:
					// Invoke runs the dialog on the UI thread and blocks the calling thread until
					// it closes; the dialog is disposed before its result is compared.
					NeedsReconnect = (DialogResult)MainForm.Invoke(new Func<DialogResult>(() =>
					{
						using (FatalErrorDialog dialog = FatalErrorDialogFactory())
						{
							return dialog.ShowDialog(MainForm);
						}
					})) == DialogResult.Retry;
					break;
			}
		}
	}
}
