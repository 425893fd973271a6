using System;
using System.Windows.Forms;
using Mars.quariVia.Core;
using Mars.quariVia.Core.UI;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Opens the camera settings window at its kept position and keeps its position and visibility
	/// </summary>
	internal class CameraSettingsUI : ICameraSettingsUI, IService
	{
		private ICameraSettingsForm form;
		private bool locked;

		public Func<ICameraSettingsForm> CameraSettingsFormFactory { get; set; }

		public ApplicationController Controller { get; set; }

		/// <summary>
		/// Its closing keeps the window's position: Mono does not close the owned windows one by one at exit
		/// </summary>
		public MainForm MainForm
		{
			set { value.FormClosing += delegate { KeepLocation(); }; }
		}

		public void Show()
		{
			// The form is built on the first Show and again after each close, since FormClosed
			// drops it; each new form starts at the kept location.
			if (form == null)
			{
				form = CameraSettingsFormFactory();
				form.Location = Settings.Default.CameraControlsLocation;
				form.FormClosed += FormClosed;
			}
			form.SetCamera(Controller.Camera);
			// This applies a lock that was set while no form existed, because SetLocked only
			// stores it then.
			form.SetLocked(locked);
			form.Show();
			Core.Properties.Settings.Default.CameraSettingsVisible = true;
		}

		public void SetLocked(bool locked)
		{
			this.locked = locked;
			if (form != null)
			{
				form.SetLocked(locked);
			}
		}

		private void KeepLocation()
		{
			if (form != null)
			{
				Settings.Default.CameraControlsLocation = form.Location;
			}
		}

		private void FormClosed(object sender, FormClosedEventArgs e)
		{
			KeepLocation();
			// If the window closes with its owner or at exit, the flag stays true, so the window
			// reopens at the next camera connection.
			if (e.CloseReason != CloseReason.FormOwnerClosing && e.CloseReason != CloseReason.ApplicationExitCall)
			{
				Core.Properties.Settings.Default.CameraSettingsVisible = false;
			}
			form.SetCamera(null);
			form = null;
		}
	}
}
