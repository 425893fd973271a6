/*
 * Image step, enabled from construction, that scales each frame to FrameSize.
 */
using System.Drawing;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Resizes the preview frames to FrameSize
	/// </summary>
	public class PreviewResizingProcessor : ImageProcessor
	{
		public PreviewResizingProcessor()
		{
			IsEnabled = true;
		}

		public Size FrameSize { get; set; }

		protected override Bitmap DoProcess(Bitmap image)
		{
			var resized = new Bitmap(image, FrameSize);
			// The input bitmap is disposed, so callers must use only the returned one.
			image.Dispose();
			return resized;
		}
	}
}
