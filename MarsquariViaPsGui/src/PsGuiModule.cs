/*
 * Autofac module that builds on the base registrations, registering CameraSettingsFormId as the
 * implementation of ICameraSettingsForm and FatalErrorDialog as itself.
 */
using System;
using Autofac;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.quariVia.Core;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	public class PsGuiModule : QuariviaModule<CameraList, ApplicationController>
	{
		public PsGuiModule(ApplicationInformation applicationInformation) : base(applicationInformation) { }

		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			builder.RegisterType(GetCameraSettingsFormType()).As<ICameraSettingsForm>();
			builder.RegisterType<FatalErrorDialog>().AsSelf();
		}

		private static Type GetCameraSettingsFormType()
		{
			return typeof(CameraSettingsFormId);
		}
	}
}
