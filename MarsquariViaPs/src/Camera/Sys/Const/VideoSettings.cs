using System;
using System.Runtime.InteropServices;

namespace Mars.quariVia.Ps.Camera.Sys.Const
{
	/// <summary>
	/// Format of the live image stream, as the PSm module reports it.
	/// The live image holds 6 bytes per 4 pixels: U, Y, V, Y, Y, Y (U and V signed).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class VideoSettings
	{
		/// <summary>
		/// The field order and types must match the module's reply: four 32-bit values, 16 bytes.
		/// </summary>
		public UInt32 live_image_width;
		public UInt32 live_image_height;
		public UInt32 live_image_buffer_width;
		public UInt32 bitmap_height;
	}
}
