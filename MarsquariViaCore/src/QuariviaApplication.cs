/*
 * Generic program entry for a camera application. A subclass supplies the module, app code, icon
 * and module settings. Run wires these into an Autofac container, then resolves the bootstrapper
 * and runs it. The container lives only while the bootstrapper runs. After it returns, the
 * container is disposed, every module's settings and the core settings are saved, and the end is
 * logged.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Autofac;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Profiles;
using Mars.quariVia.Core.Properties;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// The program: builds the container from the application's module and runs the bootstrapper
	/// </summary>
	public abstract class QuariviaApplication<TCameraList, TController>
		where TCameraList : CameraListBase
		where TController : ApplicationControllerBase
	{
		private readonly DeviceType deviceType;

		protected QuariviaApplication(DeviceType deviceType)
		{
			this.deviceType = deviceType;
		}

		protected abstract QuariviaModule<TCameraList, TController> CreateAppModule();

		protected abstract byte GetAppCode();

		protected abstract Icon GetAppIcon();

		/// <summary>
		/// Settings of the modules, kept in profiles
		/// </summary>
		protected virtual ModuleAppSettings[] GetModulesSettings()
		{
			// By default no module settings are declared, so the profile manager gets an empty
			// list.
			return new ModuleAppSettings[0];
		}

		protected ApplicationInformation GetAppInfo()
		{
			Assembly assembly = GetType().Assembly;
			// The name comes from the AssemblyTitle attribute of the subclass's assembly; an
			// assembly without one makes this fail.
			return new ApplicationInformation(assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title,
				assembly.GetName().Version.ToString(), GetAppCode(), deviceType, GetAppIcon());
		}

		public void Run<TBootstrapper>(string[] args) where TBootstrapper : Bootstrapper
		{
			Application.EnableVisualStyles();
			// The settings are fetched once, so the same instances feed both the profile manager
			// and the final save.
			ModuleAppSettings[] modulesSettings = GetModulesSettings();

			var builder = new ContainerBuilder();
			builder.RegisterModule(CreateAppModule());
			builder.RegisterInstance(new ProfileManager(modulesSettings));
			using (IContainer container = builder.Build())
			{
				Log.Info("Application started");
				container.Resolve<TBootstrapper>().Run();
			}

			foreach (ModuleAppSettings moduleSettings in modulesSettings)
			{
				moduleSettings.ModuleSettings.Save();
			}
			Settings.Default.Save();
			Log.Info("Application finished");
		}
	}
}
