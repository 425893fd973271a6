/*
 * Starts the quariVia application for the PPI device type. It creates a PsGuiModule for the
 * container, supplies app code 255 and the capture icon, and appends the PS and PS GUI settings to
 * the base module settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mars.Common;
using Mars.Common.Profiles;
using Mars.quariVia.Core;

namespace Mars.quariVia.Ps.Gui
{
	class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			new Application().Run<Bootstrapper>(args);
		}
	}

	class Application : QuariviaApplication<CameraList, ApplicationController>
	{
		public Application() : base(DeviceType.PPI) { }

		protected override QuariviaModule<CameraList, ApplicationController> CreateAppModule()
		{
			return new PsGuiModule(GetAppInfo());
		}

		protected override byte GetAppCode()
		{
			return 255;
		}

		protected override Icon GetAppIcon()
		{
			return Properties.Resources.PS_icon_capture;
		}

		protected override ModuleAppSettings[] GetModulesSettings()
		{
			return new List<ModuleAppSettings>(base.GetModulesSettings())
			{
				new PSModuleAppSettings(),
				new PSGuiModuleAppSettings()
			}.ToArray();
		}
	}
}
