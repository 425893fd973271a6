/*
 * Corrects a colour cast in place. It averages each channel over a border five percent wide on
 * every side, then scales every pixel so that this mean becomes 255. The locked 24-bit pixels are
 * copied to a managed array, changed there, copied back, and the same bitmap is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Scales each colour channel so that the mean colour of the image's border becomes white
	/// </summary>
	public class BackgroundCorrectionProcessor : ImageProcessor
	{
		private const int BorderPercent = 5;

		protected override Bitmap DoProcess(Bitmap image)
		{
			var rect = new Rectangle(0, 0, image.Width, image.Height);
			BitmapData data = image.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			var pixels = new byte[data.Stride * data.Height];
			Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);

			// The border is at least one pixel wide; for example, a 640x480 image gets 32- and
			// 24-pixel borders.
			int borderX = Math.Max(1, image.Width * BorderPercent / 100);
			int borderY = Math.Max(1, image.Height * BorderPercent / 100);
			var sums = new double[3];
			long count = 0;
			for (int y = 0; y < image.Height; y++)
			{
				for (int x = 0; x < image.Width; x++)
				{
					// Interior pixels are skipped, so only the border counts.
					if (x >= borderX && x < image.Width - borderX && y >= borderY && y < image.Height - borderY)
						continue;
					// Channel 0 is blue, since 24bpp data stores the bytes as B, G, R.
					for (int c = 0; c < 3; c++)
						sums[c] += pixels[y * data.Stride + x * 3 + c];
					count++;
				}
			}

			var scales = new double[3];
			// Dividing by at least 1 keeps the scale finite for a black border; for example, a
			// border mean of 200 gives a scale of 1.275, which turns 200 into 255.
			for (int c = 0; c < 3; c++)
				scales[c] = 255.0 / Math.Max(1.0, sums[c] / count);

			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
					for (int c = 0; c < 3; c++)
					{
						int i = y * data.Stride + x * 3 + c;
						// Results above 255 are clipped, and fractions are truncated.
						pixels[i] = (byte)Math.Min(255, (int)(pixels[i] * scales[c]));
					}

			Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
			image.UnlockBits(data);
			return image;
		}
	}
}
