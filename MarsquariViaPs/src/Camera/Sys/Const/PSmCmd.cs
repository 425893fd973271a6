namespace Mars.quariVia.Ps.Camera.Sys.Const
{
	/// <summary>
	/// Sub-commands of the PSm module, sent as the first parameter of
	/// PSmPTPContainer.PTPOperationCode.PSmCommand or PSmPTPContainer.PTP_OC_PSMGetValue.
	/// 0x82 (set property) and 0x84 (set zoom) are sent raw by the camera classes.
	/// </summary>
	public enum PSmCmd : uint
	{
		// PSmCommand
		PTP_PSM_Shoot = 0x81,
		/// <summary>
		/// 0x82 is missing because set property goes out as a raw 130.
		/// </summary>
		PTP_PSM_UpdateAEAF = 0x83,
		PTP_PSM_EnableKbd = 0x85,
		PTP_PSM_EnableLCD = 0x86,
		PTP_PSM_GetCamLog = 0x87,
		PTP_PSM_ManualFocus = 0x88,
		PTP_PSM_AutoFocus = 0x89,
		PTP_PSM_GetPSmVersion = 0x8A,
		PTP_PSM_GetCamVersion = 0x8B,

		// PTP_OC_PSMGetValue
		PTP_PSM_GetZoom = 0x01,
		PTP_PSM_GetEventNumberDataSimple = 0x02,
		PTP_PSM_GetPropertyNumberData = 0x03,
		PTP_PSM_GetCamProperty = 0x04,
		PTP_PSM_GetVBat = 0x05,
		PTP_PSM_GetMode = 0x06,
		PTP_PSM_GetVideoSettings = 0x07,
		PTP_PSM_GetLiveImage = 0x08
	}
}
