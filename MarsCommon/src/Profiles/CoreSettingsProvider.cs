/*
 * A SettingsProvider that stores a module's settings as name/value pairs in
 * <moduleId>.settings.xml inside AppInfo.DataDir. A read loads the whole file into a sorted
 * dictionary and gives each requested property its serialized text. A write reloads the file,
 * merges in the new values and rewrites it, so values of properties not in the write are kept. A
 * static table, filled by Ignore, lists for each module the names that must never be written, and
 * one static lock guards both that table and the file access for all instances.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mars.Common.Logging;

namespace Mars.Common.Profiles
{
	/// <summary>
	/// Keeps a module's settings in one XML file per module in AppInfo.DataDir.
	/// Names registered as CustomCpIgnore for the module are never written.
	/// </summary>
	public class CoreSettingsProvider : SettingsProvider
	{
		/// <summary>
		/// Static, so instances for the same module id share one lock on the same file and on the
		/// ignore table.
		/// </summary>
		private static readonly object sync = new object();
		private static readonly Dictionary<string, HashSet<string>> ignored = new Dictionary<string, HashSet<string>>();

		private readonly string moduleId;

		public CoreSettingsProvider(string moduleId)
		{
			this.moduleId = moduleId;
			ApplicationName = moduleId;
		}

		public override string ApplicationName { get; set; }

		private string FilePath
		{
			get { return Path.Combine(AppInfo.DataDir, moduleId + ".settings.xml"); }
		}

		public override void Initialize(string name, NameValueCollection config)
		{
			// An empty name falls back to the module id, because the base Initialize rejects a
			// null or empty name.
			base.Initialize(string.IsNullOrEmpty(name) ? moduleId : name, config);
		}

		internal static void Ignore(string moduleId, IEnumerable<string> names)
		{
			lock (sync)
			{
				HashSet<string> set;
				if (!ignored.TryGetValue(moduleId, out set))
				{
					// A module's set is created on first use, and later calls add to it; names are
					// never removed.
					ignored[moduleId] = set = new HashSet<string>();
				}
				set.UnionWith(names);
			}
		}

		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			IDictionary<string, string> stored;
			lock (sync)
			{
				stored = Read(FilePath);
			}
			var values = new SettingsPropertyValueCollection();
			foreach (SettingsProperty property in collection)
			{
				var value = new SettingsPropertyValue(property);
				string text;
				// Properties absent from the file keep no serialized value, so their value comes
				// from the property's default rather than from the file.
				if (stored.TryGetValue(property.Name, out text))
				{
					value.SerializedValue = text;
				}
				values.Add(value);
			}
			return values;
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			lock (sync)
			{
				string path = FilePath;
				IDictionary<string, string> stored = Read(path);
				HashSet<string> skip;
				ignored.TryGetValue(moduleId, out skip);
				foreach (SettingsPropertyValue value in collection)
				{
					var text = value.SerializedValue as string;
					// A value that did not serialize to a string, or whose name is ignored for
					// this module, is removed rather than written, so an ignored setting also
					// drops any old copy from the file.
					if (text == null || (skip != null && skip.Contains(value.Name)))
					{
						stored.Remove(value.Name);
					}
					else
					{
						stored[value.Name] = text;
					}
				}
				// The file is rebuilt from the whole dictionary, and the sorted dictionary writes
				// the settings in name order.
				var root = new XElement("settings", stored.Select(_ => new XElement("setting", new XAttribute("name", _.Key), _.Value)));
				new XDocument(root).Save(path);
			}
		}

		private static IDictionary<string, string> Read(string path)
		{
			var stored = new SortedDictionary<string, string>();
			// A missing file is the first-run case and yields no values.
			if (!File.Exists(path))
			{
				return stored;
			}
			try
			{
				foreach (XElement setting in XDocument.Load(path).Root.Elements("setting"))
				{
					stored[(string)setting.Attribute("name")] = setting.Value;
				}
			}
			catch (XmlException e)
			{
				// A file that is not valid XML is logged and treated as empty, so the next save
				// overwrites it.
				Log.ErrorFormat("Settings file {0} is damaged, its values are lost: {1}", path, e.Message);
			}
			return stored;
		}
	}
}
