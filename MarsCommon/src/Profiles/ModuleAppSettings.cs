/*
 * Base for a module's settings description. Subclasses supply the settings object and the
 * callbacks that ProfileManager calls, and register each setting name as Gui, UserSetting or
 * CustomCpIgnore through AddConfigSettings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Mars.Common.Profiles
{
	/// <summary>A module's settings and the callbacks the profile manager calls.</summary>
	public abstract class ModuleAppSettings
	{
		private readonly Dictionary<string, SettingsType> configSettings = new Dictionary<string, SettingsType>();

		public abstract string ModuleId { get; }
		public abstract ApplicationSettingsBase ModuleSettings { get; }
		public abstract Action<string> ProfileChangedCallback { get; }
		public abstract Action<string> ProfileUpdatedCallback { get; }
		public abstract Action ProfileSavingCallback { get; }
		public abstract Action LatestProfileModifiedCallback { get; }

		public IDictionary<string, SettingsType> ConfigSettings
		{
			get { return configSettings; }
		}

		protected void AddConfigSettings(string[] names, SettingsType type)
		{
			foreach (string name in names)
			{
				// A name registered twice keeps the type from the last call.
				configSettings[name] = type;
			}
			if (type == SettingsType.CustomCpIgnore)
			{
				// Ignored names are also handed to CoreSettingsProvider under ModuleId, so
				// ModuleId must already return its final value when this runs.
				CoreSettingsProvider.Ignore(ModuleId, names);
			}
		}

		protected PropertyNames<T> PropertiesFor<T>()
		{
			return new PropertyNames<T>();
		}
	}
}
