/*
 * Refreshes the battery text every three seconds from a Windows Forms timer, whose ticks run on
 * the UI thread, and once at Initialize, which needs Controller set first; without a connected
 * camera the text is emptied.
 */
using System.Windows.Forms;
using Mars.quariVia.Core;
using Mars.quariVia.Core.Info;

namespace Mars.quariVia.Ps.Gui
{
	/// <summary>
	/// Shows the camera's battery level in the status strip
	/// </summary>
	[ServiceMeta(RegisterSelf = true)]
	public class BatteryLevelInfoUpdater : InfoUpdaterBase, IService
	{
		private readonly Timer timer = new Timer { Interval = 3000 };

		public ApplicationController Controller { get; set; }

		public override void Initialize()
		{
			timer.Tick += delegate { Update(); };
			timer.Start();
			Update();
		}

		private void Update()
		{
			SetText(Controller.IsCameraConnected ? "Battery: " + Controller.BatteryLevel : string.Empty);
		}
	}
}
