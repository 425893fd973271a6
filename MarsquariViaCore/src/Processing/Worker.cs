using System;
using System.Drawing;
using System.IO;
using Mars.Common.Logging;
using Mars.quariVia.Core.Properties;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Runs the processors on the camera's frames and shots
	/// </summary>
	public class Worker
	{
		public Worker()
		{
			PreviewResizing = new PreviewResizingProcessor();
			DemoText = new DemoTextProcessor();
			BackgroundCorrection = new BackgroundCorrectionProcessor { IsEnabled = Settings.Default.BackgroundCorrection };
		}

		public PreviewResizingProcessor PreviewResizing { get; private set; }

		public DemoTextProcessor DemoText { get; private set; }

		public BackgroundCorrectionProcessor BackgroundCorrection { get; private set; }

		/// <summary>
		/// A processed preview frame is ready to be shown
		/// </summary>
		public event EventHandler<NewFrameEventArgs> NewFrame = (s, e) => { };

		public void CameraPlayingStarted()
		{
			Log.Info("Camera playing started");
		}

		public void CameraNextFrame(Bitmap frame)
		{
			NewFrame(this, new NewFrameEventArgs { Frame = PreviewResizing.Process(frame) });
		}

		/// <summary>
		/// Processes a shot and hands it to the destination; the shot's file is deleted
		/// </summary>
		public CaptureResult ProcessCaptured(string fileName, ICaptureDestination destination)
		{
			// Reading the bytes first means the Bitmap holds no lock on the file, so File.Delete
			// below can run.
			var shot = (Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName)));

			// Background correction runs before the demo text; the result is disposed once Put
			// returns, so a destination must copy anything it keeps.
			using (Bitmap image = DemoText.Process(BackgroundCorrection.Process(shot)))
			{
				destination.Put(image);
			}
			// Reached only when Put succeeds; an exception leaves the file on disk.
			File.Delete(fileName);
			return CaptureResult.Success;
		}
	}
}
