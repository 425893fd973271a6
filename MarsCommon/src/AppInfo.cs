using System;
using System.IO;

namespace Mars.Common
{
	public static class AppInfo
	{
		private static string dataDir;

		/// <summary>True in the ID edition, which offers fewer camera modes.</summary>
		public static bool IsID { get; private set; }

		/// <summary>Folder of logs, settings and profiles; created when read.</summary>
		public static string DataDir
		{
			get
			{
				string dir = dataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mars", "quariVia PS");
				Directory.CreateDirectory(dir);
				return dir;
			}
			set { dataDir = value; }
		}

		/// <summary>Folder where shots are downloaded.</summary>
		public static string TempDir
		{
			get { return Path.Combine(Path.GetTempPath(), "quariVia"); }
		}
	}
}
