using System.Drawing;

namespace Mars.quariVia.Core.Processing
{
	/// <summary>
	/// Where a processed shot goes
	/// </summary>
	public interface ICaptureDestination
	{
		void Put(Bitmap image);
	}
}
