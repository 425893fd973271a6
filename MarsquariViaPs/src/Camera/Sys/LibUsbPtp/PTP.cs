using System;
using System.Runtime.InteropServices;
using Mars.Common.Logging;

namespace Mars.quariVia.Ps.Camera.Sys.LibUsbPtp
{
	/// <summary>
	/// PTP transactions in USB containers:
	/// length u32, type u16, code u16, transaction id u32, then parameters or data (little-endian)
	/// </summary>
	public class PTP
	{
		/// <summary>
		/// The header is length 4 + type 2 + code 2 + transaction id 4 = 12 bytes.
		/// </summary>
		private const int HeaderLength = 12;
		/// <summary>
		/// Response parameters are always copied as five ints, so responseParams must hold 20
		/// bytes.
		/// </summary>
		private const int MaxParams = 5;

		private readonly UsbDeviceAdapter device;
		private uint transactionId;

		public PTP(UsbDeviceAdapter device)
		{
			this.device = device;
		}

		/// <summary>
		/// Открытие сессии
		/// </summary>
		/// <returns>True when the camera accepted the session</returns>
		public bool opensession(uint id)
		{
			// Transaction ids restart with each session. Because of the post-increment,
			// OpenSession itself goes out with id 0.
			transactionId = 0;
			ushort resp;
			int rc = PtpAction(2, (ushort)PTPContainer.PTPOperationCode.OpenSession, new[] { id }, 1, null, 0, out resp, IntPtr.Zero, IntPtr.Zero, 0);
			if (rc == 0)
				Log.ErrorFormat("OpenSession failed: code - {0:X4}", resp);
			return rc != 0;
		}

		/// <summary>
		/// Закрытие сессии
		/// </summary>
		public bool closesession()
		{
			ushort resp;
			return PtpAction(2, (ushort)PTPContainer.PTPOperationCode.CloseSession, null, 0, null, 0, out resp, IntPtr.Zero, IntPtr.Zero, 0) != 0;
		}

		/// <summary>
		/// Выполняет одну PTP транзакцию
		/// </summary>
		/// <param name="actType">1 - data from the camera into responseData, 2 - no data phase</param>
		/// <param name="opCode">Operation code</param>
		/// <param name="parms">Operation parameters</param>
		/// <param name="numParms">Number of parameters used</param>
		/// <param name="writeData">Data sent to the camera, or null</param>
		/// <param name="writeDataLength">Length of writeData</param>
		/// <param name="responseCode">OUT: response code of the camera</param>
		/// <param name="responseParams">Memory for 5 response parameters, or IntPtr.Zero</param>
		/// <param name="responseData">Memory for the data from the camera, or IntPtr.Zero</param>
		/// <param name="responseDataLen">Size of responseData</param>
		/// <returns>0 when the transfer failed or the response is not OK, else not 0</returns>
		public int PtpAction(int actType, ushort opCode, uint[] parms, uint numParms, byte[] writeData, uint writeDataLength,
			out ushort responseCode, IntPtr responseParams, IntPtr responseData, uint responseDataLen)
		{
			responseCode = 0;
			// The id is used and then incremented. A uint wraps to 0 after 0xFFFFFFFF.
			uint tid = transactionId++;

			// Parameters sit in the command container at 4 bytes each; three give 12 + 12 = 24
			// bytes. numParms must not exceed parms.Length.
			byte[] command = MakeContainer(PTPContainer.PTPContainerType.Command, opCode, tid, (int)numParms * 4);
			for (int i = 0; i < numParms; i++)
				BitConverter.GetBytes(parms[i]).CopyTo(command, HeaderLength + i * 4);
			if (!device.Write(command))
				return 0;

			// A data phase is sent whenever writeData is non-null, whatever actType is.
			if (writeData != null)
			{
				byte[] data = MakeContainer(PTPContainer.PTPContainerType.Data, opCode, tid, (int)writeDataLength);
				Array.Copy(writeData, 0, data, HeaderLength, writeDataLength);
				if (!device.Write(data))
					return 0;
			}

			byte[] reply = device.ReadContainer();
			// A data container is always drained before the response. It is copied only for
			// actType 1, and cut to responseDataLen.
			if (reply != null && ContainerType(reply) == PTPContainer.PTPContainerType.Data)
			{
				if (actType == 1 && responseData != IntPtr.Zero)
					Marshal.Copy(reply, HeaderLength, responseData, (int)Math.Min(reply.Length - HeaderLength, responseDataLen));
				reply = device.ReadContainer();
			}

			if (reply == null || ContainerType(reply) != PTPContainer.PTPContainerType.Response)
				return 0;

			// The response code sits at offset 6, where the command holds the operation code.
			responseCode = BitConverter.ToUInt16(reply, 6);
			if (responseParams != IntPtr.Zero)
			{
				int[] respParams = new int[MaxParams];
				// Parameters the response does not carry stay 0.
				for (int i = 0; i < MaxParams && HeaderLength + i * 4 + 4 <= reply.Length; i++)
					respParams[i] = BitConverter.ToInt32(reply, HeaderLength + i * 4);
				Marshal.Copy(respParams, 0, responseParams, MaxParams);
			}

			// Transport failure and a non-OK response both return 0. responseCode stays 0 if no
			// response arrived.
			return responseCode == PTPContainer.PTP_RC_OK ? 1 : 0;
		}

		private static byte[] MakeContainer(PTPContainer.PTPContainerType type, ushort code, uint tid, int payloadLength)
		{
			byte[] container = new byte[HeaderLength + payloadLength];
			// The length field counts the 12-byte header as well.
			BitConverter.GetBytes(container.Length).CopyTo(container, 0);
			BitConverter.GetBytes((ushort)type).CopyTo(container, 4);
			BitConverter.GetBytes(code).CopyTo(container, 6);
			BitConverter.GetBytes(tid).CopyTo(container, 8);
			return container;
		}

		private static PTPContainer.PTPContainerType ContainerType(byte[] container)
		{
			return (PTPContainer.PTPContainerType)BitConverter.ToUInt16(container, 4);
		}
	}
}
