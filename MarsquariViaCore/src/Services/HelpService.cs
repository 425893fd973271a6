/*
 * Builds a plain-text error report and saves it to a file the user can pass on. The report holds
 * the application's name, version, code and device type, the OS and CLR versions, the current time
 * and the tail of the log file. SendErrorReport calls CreateErrorReport, writes the text to a
 * time-stamped file in an ErrorReports folder under the data folder, logs the path and then shows
 * the path to the user.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Logging;
using Mars.quariVia.Core.UI;

namespace Mars.quariVia.Core.Services
{
	/// <summary>
	/// Error reports. The maker's report server cannot be had: a report is written to a file in the data folder.
	/// </summary>
	public class HelpService : IHelpService
	{
		private const int LogLines = 100;

		private readonly ApplicationInformation applicationInformation;
		private readonly IMainForm mainForm;

		public HelpService(ApplicationInformation applicationInformation, IMainForm mainForm)
		{
			this.applicationInformation = applicationInformation;
			this.mainForm = mainForm;
		}

		public ErrorReport CreateErrorReport()
		{
			var text = new StringBuilder();
			text.AppendLine(string.Format("Program: {0} {1} (code {2}, {3})", applicationInformation.Name, applicationInformation.Version,
				applicationInformation.AppCode, applicationInformation.DeviceType));
			text.AppendLine(string.Format("System: {0}, CLR {1}", Environment.OSVersion, Environment.Version));
			text.AppendLine(string.Format("Time: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
			text.AppendLine("Log:");
			if (File.Exists(Log.FilePath))
			{
				string[] lines = File.ReadAllLines(Log.FilePath);
				// Keeps only the last LogLines lines. With 30 lines, Math.Max(0, 30 - 100) is 0,
				// so every line is kept; with 250 lines the first 150 are skipped.
				foreach (string line in lines.Skip(Math.Max(0, lines.Length - LogLines)))
				{
					text.AppendLine(line);
				}
			}
			return new ErrorReport(text.ToString());
		}

		public void SendErrorReport()
		{
			string folder = Path.Combine(AppInfo.DataDir, "ErrorReports");
			// CreateDirectory does nothing when the folder already exists, so repeated reports
			// reuse it.
			Directory.CreateDirectory(folder);
			string fileName = Path.Combine(folder, "report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt");
			File.WriteAllText(fileName, CreateErrorReport().GetTextReport());
			Log.InfoFormat("Error report written to {0}", fileName);
			MessageBox.Show(mainForm, "The error report was saved to " + fileName + ". Please send this file to the support.",
				applicationInformation.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
