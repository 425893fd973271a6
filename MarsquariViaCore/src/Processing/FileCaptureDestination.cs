/*
 * Writes each shot as a JPEG into CaptureFolder, named by local time down to the millisecond.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.quariVia.Core.Properties;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Saves the shot as a time-stamped JPEG in the capture folder
	/// </summary>
	public class FileCaptureDestination : ICaptureDestination
	{
		public static string CaptureFolder
		{
			get
			{
				// An empty CaptureFolder setting means a quariVia folder under My Pictures.
				return string.IsNullOrEmpty(Settings.Default.CaptureFolder)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "quariVia")
					: Settings.Default.CaptureFolder;
			}
		}

		public void Put(Bitmap image)
		{
			Directory.CreateDirectory(CaptureFolder);
			image.Save(Path.Combine(CaptureFolder, "quariVia_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg"), ImageFormat.Jpeg);
		}
	}
}
