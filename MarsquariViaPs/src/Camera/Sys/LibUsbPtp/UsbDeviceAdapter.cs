using System;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Mars.quariVia.Ps.Camera.Sys.LibUsbPtp
{
	/// <summary>
	/// Bulk endpoints of the camera: whole PTP containers are written and read through them
	/// </summary>
	public class UsbDeviceAdapter
	{
		/// <summary>
		/// The timeout, in milliseconds, applies to each single transfer.
		/// </summary>
		private const int Timeout = 5000;
		private const int ContainerHeaderLength = 12;
		/// <summary>
		/// A container longer than 64 KiB is finished by the loop below after resizing.
		/// </summary>
		private const int FirstReadLength = 64 * 1024;

		private readonly UsbEndpointReader reader;
		private readonly UsbEndpointWriter writer;

		public UsbDeviceAdapter(UsbDevice device)
		{
			reader = device.OpenEndpointReader(ReadEndpointID.Ep01);
			writer = device.OpenEndpointWriter(WriteEndpointID.Ep02);
		}

		/// <summary>
		/// Writes one transfer
		/// </summary>
		/// <returns>True when all the data was written</returns>
		public bool Write(byte[] data)
		{
			int transferred;
			return writer.Write(data, Timeout, out transferred) == ErrorCode.None && transferred == data.Length;
		}

		/// <summary>
		/// Reads one whole container, its length being given by its first four bytes
		/// </summary>
		/// <returns>The container, or null when the transfer failed</returns>
		public byte[] ReadContainer()
		{
			byte[] buffer = new byte[FirstReadLength];
			int received;
			if (reader.Read(buffer, 0, buffer.Length, Timeout, out received) != ErrorCode.None || received < ContainerHeaderLength)
				return null;

			// This is the little-endian total length, header included. Anything under 12 is
			// rejected.
			int length = BitConverter.ToInt32(buffer, 0);
			if (length < ContainerHeaderLength)
				return null;
			Array.Resize(ref buffer, length);

			while (received < length)
			{
				int part;
				// A zero-byte read counts as failure, so the loop cannot spin forever.
				if (reader.Read(buffer, received, length - received, Timeout, out part) != ErrorCode.None || part == 0)
					return null;
				received += part;
			}
			return buffer;
		}
	}
}
