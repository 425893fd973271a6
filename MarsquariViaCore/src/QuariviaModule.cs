/*
 * Autofac module that registers the application's parts. The camera list, controller, worker, main
 * form, hot-key manager and help service are single instances. The controller and every presenter
 * type found in the application's assembly get property injection. Services are found by scanning
 * the application's assembly and the assembly that defines IService; ServiceMetaAttribute decides
 * for each type whether it is also registered as itself and whether it gets property injection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autofac;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Core.Services;
using Mars.quariVia.Core.UI;
using Mars.quariVia.Core.UI.HotKeys;
using Module = Autofac.Module;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// Registers the frame's parts and the application's presenter and services
	/// </summary>
	public class QuariviaModule<TCameraList, TController> : Module
		where TCameraList : CameraListBase
		where TController : ApplicationControllerBase
	{
		private readonly ApplicationInformation applicationInformation;

		public QuariviaModule(ApplicationInformation applicationInformation)
		{
			this.applicationInformation = applicationInformation;
		}

		/// <summary>
		/// The application's assembly: the one of the module derived from this one
		/// </summary>
		protected override Assembly ThisAssembly
		{
			// GetType gives the derived module's type, so scanning covers the application's
			// assembly rather than this one.
			get { return GetType().Assembly; }
		}

		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterInstance(applicationInformation);
			builder.RegisterType<TCameraList>().AsSelf().As<CameraListBase>().SingleInstance();
			builder.RegisterType<TController>().AsSelf().As<ApplicationControllerBase>().SingleInstance().PropertiesAutowired();
			builder.RegisterType<Worker>().SingleInstance();
			builder.RegisterType<MainForm>().AsSelf().As<Form>().As<IMainForm>().SingleInstance();
			builder.RegisterType<HotKeyManager>().As<IHotKeyManager>().SingleInstance();
			builder.RegisterType<HelpService>().As<IHelpService>().SingleInstance();
			builder.RegisterType<Bootstrapper>();
			// Every presenter type found is registered as MainFormPresenterBase; with several,
			// resolving one gives the last registered.
			builder.RegisterAssemblyTypes(ThisAssembly)
				.Where(type => typeof(MainFormPresenterBase).IsAssignableFrom(type))
				.As<MainFormPresenterBase>()
				.SingleInstance()
				.PropertiesAutowired();

			RegisterServices(builder, ThisAssembly);
			RegisterServices(builder, typeof(IService).Assembly);
		}

		private static void RegisterServices(ContainerBuilder builder, Assembly assembly)
		{
			foreach (Type type in assembly.GetTypes().Where(type => typeof(IService).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract))
			{
				// A type without the attribute gets the attribute's defaults.
				var meta = type.GetCustomAttribute<ServiceMetaAttribute>() ?? new ServiceMetaAttribute();
				// Each service can be resolved through every interface it implements, with
				// Autofac's default lifetime of a new instance per resolve.
				var registration = builder.RegisterType(type).AsImplementedInterfaces();
				if (meta.RegisterSelf)
				{
					registration.AsSelf();
				}
				if (meta.PropertiesAutowired)
				{
					registration.PropertiesAutowired();
				}
			}
		}
	}
}
