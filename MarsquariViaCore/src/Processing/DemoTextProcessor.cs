/*
 * Image step that, while no licence key was found at start, draws "quariVia DEMO" in bold yellow
 * centred over the whole image and returns the same bitmap.
 */
using System;
using System.Drawing;
using Mars.quariVia.Core.Protection;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Writes the demo mark on the captured images while no licence key is found
	/// </summary>
	public class DemoTextProcessor : ImageProcessor
	{
		public const string DemoText = "quariVia DEMO";

		public static readonly Color DemoColor = Color.Yellow;

		protected override Bitmap DoProcess(Bitmap image)
		{
			// With a key the image passes through untouched, even when the step is enabled.
			if (ProtectionStatus.GuardantKey != null)
			{
				return image;
			}

			using (var graphics = Graphics.FromImage(image))
			using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(8, image.Height / 8), FontStyle.Bold, GraphicsUnit.Pixel))
			using (var brush = new SolidBrush(DemoColor))
			using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				graphics.DrawString(DemoText, font, brush, new RectangleF(0, 0, image.Width, image.Height), format);
			}
			return image;
		}
	}
}
