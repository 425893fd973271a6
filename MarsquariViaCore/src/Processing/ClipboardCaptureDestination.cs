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
			// the clipboard needs a single-threaded apartment, and keeps its own copy of the image
			var thread = new Thread(() => Clipboard.SetImage(new Bitmap(image)));
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
		}
	}
}
