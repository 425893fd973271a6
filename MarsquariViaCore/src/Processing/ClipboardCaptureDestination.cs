using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Puts the shot on the clipboard
	/// </summary>
	public class ClipboardCaptureDestination : ICaptureDestination
	{
		public void Put(Bitmap image)
		{
			// the clipboard needs a single-threaded apartment, and keeps its own copy of the image;
			// a failure is thrown here, to the caller of Put
			Exception error = null;
			var thread = new Thread(() =>
			{
				try { Clipboard.SetImage(new Bitmap(image)); }
				catch (Exception e) { error = e; }
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Join blocks until the thread ends, so error is read only after the thread's last
			// write to it.
			thread.Join();
			if (error != null)
				throw error;
		}
	}
}
