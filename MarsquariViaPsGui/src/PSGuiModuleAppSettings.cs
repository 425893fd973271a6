/*
 * Registers the PS GUI module with the profile system. The constructor collects the names of
 * thirteen zoom-related Settings properties and adds them as GUI settings. The overrides return
 * the module id, the Settings.Default store and four callbacks. Each callback raises one of four
 * static events, passing the profile name where it has one, so listeners subscribe on the type
 * rather than on an instance.
 */
using System;
using System.Configuration;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.quariVia.Ps.Gui.Properties;

namespace Mars.quariVia.Ps.Gui
{
	public class PSGuiModuleAppSettings : ModuleAppSettings
	{
        public const string PSGuiModuleId = "PsGui";

		/// <summary>
		/// Each event starts with an empty handler, so Invoke in the callbacks works even when
		/// nobody has subscribed.
		/// </summary>
		public static event EventHandler<Common.Tools.EventArgs<string>> ProfileChanged = (s, e) => { };
		public static event EventHandler<Common.Tools.EventArgs<string>> ProfileUpdated = (s, e) => { };
		public static event EventHandler ProfileSaving = (s, e) => { };
		public static event EventHandler LatestProfileModified = (s, e) => { };

		public PSGuiModuleAppSettings()
		{
			// The property names are taken from lambdas rather than strings, so renaming a setting
			// also updates this list.
			string[] settingsNames = PropertiesFor<Settings>().Property(_ => _.ZoomMaxHotKey)
				.Property(_ => _.ZoomMinHotKey)
				.Property(_ => _.ZoomMinusHotKey)
				.Property(_ => _.ZoomMinusLargeHotKey)
				.Property(_ => _.ZoomPlusHotKey)
				.Property(_ => _.ZoomPlusLargeHotKey)
				.Property(_ => _.ZoomStep)
				.Property(_ => _.ZoomStepLarge)
				.Property(_ => _.DisableManualZoom)
				.Property(_ => _.UseMinZoomValue)
				.Property(_ => _.MinZoom)
				.Property(_ => _.UseMaxZoomValue)
				.Property(_ => _.MaxZoom)
				.GetNames();
			AddConfigSettings(settingsNames, SettingsType.Gui);
		}

		public override string ModuleId
		{
			get { return PSGuiModuleId; }
		}

		public override ApplicationSettingsBase ModuleSettings
		{
			get { return Settings.Default; }
		}

		public override Action<string> ProfileChangedCallback
		{
			get { return name => ProfileChanged.Invoke(this, new EventArgs<string> { Data = name }); }
		}

		public override Action<string> ProfileUpdatedCallback
		{
			get { return name => ProfileUpdated.Invoke(this, new EventArgs<string> { Data = name }); }
		}

		public override Action ProfileSavingCallback
		{
			get { return () => ProfileSaving.Invoke(this, EventArgs.Empty); }
		}

		public override Action LatestProfileModifiedCallback
		{
			get { return () => LatestProfileModified.Invoke(this, EventArgs.Empty); }
		}
	}
}
