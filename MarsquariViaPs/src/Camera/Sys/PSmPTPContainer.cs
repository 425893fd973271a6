namespace Mars.quariVia.Ps.Camera.Sys
{
	/// <summary>
	/// PTP operation codes of the PSm module
	/// </summary>
	public class PSmPTPContainer
	{
		public enum PTPOperationCode : ushort
		{
			/// <summary>
			/// Camera-specific operation code sent to the PSm module.
			/// </summary>
			PSmCommand = 0x9999
		}

		/// <summary>
		/// A plain constant can be used where a ushort is expected without a cast.
		/// </summary>
		public const ushort PTP_OC_PSMGetValue = 0x9998;
	}
}
