using System;
using System.Configuration;

namespace Mars.Common.Tools
{
	public static class SettingsExtensions
	{
		/// <summary>A new, never saved instance of the same settings class holding the same values.</summary>
		public static T Copy<T>(this T settings) where T : ApplicationSettingsBase
		{
			var copy = (T)Activator.CreateInstance(settings.GetType(), true);
			foreach (SettingsProperty property in settings.Properties)
			{
				copy[property.Name] = settings[property.Name];
			}
			return copy;
		}
	}
}
