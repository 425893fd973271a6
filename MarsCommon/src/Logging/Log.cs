/*
 * Writes timestamped, levelled lines to quariVia.log in a Logs folder under AppInfo.DataDir. Every
 * public method goes through Write, which formats the message, builds the line and appends it
 * under a lock, so lines from several threads do not interleave. Any failure, such as a locked
 * file, is swallowed.
 */
using System;
using System.Globalization;
using System.IO;

namespace Mars.Common.Logging
{
	/// <summary>Appends lines to the log file; never throws.</summary>
	public static class Log
	{
		private static readonly object sync = new object();

		public static string FilePath
		{
			get { return Path.Combine(AppInfo.DataDir, "Logs", "quariVia.log"); }
		}

		public static void Debug(string message)
		{
			Write("DEBUG", message, null);
		}

		public static void DebugFormat(string format, params object[] args)
		{
			Write("DEBUG", format, args);
		}

		public static void Info(string message)
		{
			Write("INFO", message, null);
		}

		public static void InfoFormat(string format, params object[] args)
		{
			Write("INFO", format, args);
		}

		public static void Error(string message)
		{
			Write("ERROR", message, null);
		}

		public static void ErrorFormat(string format, params object[] args)
		{
			Write("ERROR", format, args);
		}

		private static void Write(string level, string message, object[] args)
		{
			try
			{
				// Only the Format variants pass args, so a plain message that contains braces is
				// never treated as a format string.
				if (args != null)
				{
					try
					{
						message = string.Format(message, args);
					}
					catch (FormatException)
					{
						// a bad format string is logged as it is
					}
				}
				string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + level + " " + message + Environment.NewLine;
				lock (sync)
				{
					// The path is read inside the lock because reading DataDir creates the data
					// folder; the Logs subfolder is then created before each append.
					string path = FilePath;
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.AppendAllText(path, line);
				}
			}
			catch (Exception)
			{
				// a log line is not worth a failure
			}
		}
	}
}
