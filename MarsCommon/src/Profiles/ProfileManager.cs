/*
 * Saves and loads named profiles. Each profile is an XML file in a Profiles folder under
 * AppInfo.DataDir, with one module element per module that holds its Gui and UserSetting values as
 * invariant text. Saving first lets every module push pending edits through ProfileSavingCallback,
 * then converts each value with the property type's TypeConverter. Loading converts the values
 * back, saves each module's settings, and only then tells every module that the profile changed.
 * CustomCpIgnore settings are skipped both ways.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Mars.Common.Profiles
{
	/// <summary>
	/// Saves the Gui and UserSetting values of all modules into named profiles
	/// (one XML file each in AppInfo.DataDir\Profiles) and puts them back.
	/// </summary>
	public class ProfileManager
	{
		private readonly List<ModuleAppSettings> modules;

		public ProfileManager(IEnumerable<ModuleAppSettings> modules)
		{
			this.modules = modules.ToList();
		}

		private static string ProfilesDir
		{
			get { return Path.Combine(AppInfo.DataDir, "Profiles"); }
		}

		public IList<string> GetProfileNames()
		{
			if (!Directory.Exists(ProfilesDir))
			{
				return new List<string>();
			}
			// Profile names are the file names without .xml, sorted ignoring case.
			return Directory.GetFiles(ProfilesDir, "*.xml")
				.Select(Path.GetFileNameWithoutExtension)
				.OrderBy(_ => _, System.StringComparer.CurrentCultureIgnoreCase)
				.ToList();
		}

		public void SaveProfile(string name)
		{
			foreach (ModuleAppSettings module in modules)
			{
				// All saving callbacks run before any value is read, so changes they make are part
				// of the saved profile.
				module.ProfileSavingCallback();
			}
			var root = new XElement("profile");
			foreach (ModuleAppSettings module in modules)
			{
				var element = new XElement("module", new XAttribute("id", module.ModuleId));
				foreach (KeyValuePair<string, SettingsType> setting in module.ConfigSettings)
				{
					if (setting.Value == SettingsType.CustomCpIgnore)
					{
						continue;
					}
					// Invariant conversion makes the text independent of regional settings; for
					// example, a double 1.5 is written as 1.5 even where the comma is the decimal
					// separator.
					string text = ConverterFor(module, setting.Key).ConvertToInvariantString(module.ModuleSettings[setting.Key]);
					element.Add(new XElement("setting", new XAttribute("name", setting.Key), text));
				}
				root.Add(element);
			}
			string path = ProfilePath(name);
			// Existence is checked before saving, so ProfileUpdatedCallback fires only when an
			// existing profile is overwritten, not when a new one is created.
			bool existed = File.Exists(path);
			Directory.CreateDirectory(ProfilesDir);
			new XDocument(root).Save(path);
			if (existed)
			{
				foreach (ModuleAppSettings module in modules)
				{
					module.ProfileUpdatedCallback(name);
				}
			}
		}

		public void LoadProfile(string name)
		{
			XElement root = XDocument.Load(ProfilePath(name)).Root;
			foreach (ModuleAppSettings module in modules)
			{
				// A module missing from the profile keeps its values, and a setting the module
				// does not register, or registers as ignored, is skipped.
				XElement element = root.Elements("module").FirstOrDefault(_ => (string)_.Attribute("id") == module.ModuleId);
				foreach (XElement setting in element != null ? element.Elements("setting") : Enumerable.Empty<XElement>())
				{
					var settingName = (string)setting.Attribute("name");
					SettingsType type;
					if (module.ConfigSettings.TryGetValue(settingName, out type) && type != SettingsType.CustomCpIgnore)
					{
						module.ModuleSettings[settingName] = ConverterFor(module, settingName).ConvertFromInvariantString(setting.Value);
					}
				}
				// Each module's values are saved before any ProfileChangedCallback runs.
				module.ModuleSettings.Save();
			}
			foreach (ModuleAppSettings module in modules)
			{
				module.ProfileChangedCallback(name);
			}
		}

		private static string ProfilePath(string name)
		{
			return Path.Combine(ProfilesDir, name + ".xml");
		}

		private static TypeConverter ConverterFor(ModuleAppSettings module, string settingName)
		{
			// The converter is chosen by the property's declared type; a name that is not among
			// the settings' properties makes this fail.
			return TypeDescriptor.GetConverter(module.ModuleSettings.Properties[settingName].PropertyType);
		}
	}
}
