using System.Drawing;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// One step applied to the preview frames or to the captured images
	/// </summary>
	public abstract class ImageProcessor
	{
		public bool IsEnabled { get; set; }

		public Bitmap Process(Bitmap image)
		{
			return IsEnabled ? DoProcess(image) : image;
		}

		protected abstract Bitmap DoProcess(Bitmap image);
	}
}
