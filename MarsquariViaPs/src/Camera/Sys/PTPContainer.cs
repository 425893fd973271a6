/*
 * Names, as 16-bit values, the standard PTP operation codes in use, the three container types
 * carried in a container header, and the response code for success.
 */
namespace Mars.quariVia.Ps.Camera.Sys
{
	/// <summary>
	/// Standard PTP (ISO 15740) container codes
	/// </summary>
	public class PTPContainer
	{
		public enum PTPOperationCode : ushort
		{
			OpenSession = 0x1002,
			CloseSession = 0x1003,
			GetStorageIDs = 0x1004,
			GetObjectHandles = 0x1007,
			GetObjectInfo = 0x1008,
			GetObject = 0x1009,
			DeleteObject = 0x100B,
			GetDevicePropValue = 0x1015
		}

		public enum PTPContainerType : ushort
		{
			Command = 1,
			Data = 2,
			Response = 3
		}

		public const ushort PTP_RC_OK = 0x2001;
	}
}
