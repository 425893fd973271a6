/*
 * Controls one camera model through CamBase by linking each shooting parameter to a numbered
 * device property. The static InitLocParams builds the label/value choices without device access.
 * loadParams and updateParams read properties into Parameters, and setParam writes one value back
 * per call. Values pass through unchanged in both directions. The class also gives the base class
 * two flash property numbers and loads camera flags at the end of loadParams. Each plain write
 * ends in setParamLow, which sends one PTP command and throws CamException on failure.
 */
using System;
using Mars.Common;
using Mars.Common.Logging;
using Mars.quariVia.Ps.Camera.Sys;


namespace Mars.quariVia.Ps.Camera
{
    /// <summary>
    /// Model subclass of CamBase. readProperty, PtpAction, zoom, battery, flash power and camera
    /// flag handling are not defined here and come from the base class.
    /// </summary>
    class IXUS175 : CamBase
    {
        #region Canon PTP Properties
        #region List of properties for parameters
        //this values I take directly from canon protocol

        private const int meteringTypeNum = 0xa5; //165
        /// <summary>
        /// These are the property numbers that loadParams passes to readProperty and setParam
        /// passes to setParamLow. The trailing comments repeat each hex value in decimal.
        /// </summary>
        private const int resolutionNum = 0xe5; //229
        private const int imageQualityNum = 0x40; //64
        private const int whiteBalanceNum = 0x119; //281
        private const int isoSpeedNum = 0x9d; //157
        private const int focusingZoneNum = 0x06; //6
        private const int flashModeNum = 0x97; //151
        private const int flashCompNum = 0x87; //135
        private const int expCompNum = 0x73; //115
        /// <summary>
        /// This number is only written: setParam sends exposure compensation here too, right after
        /// expCompNum, and loadParams never reads it.
        /// </summary>
        private const int expCompNum2 = 0xda; //218
        /// <summary>
        /// This number is only read, by updateShootingMode; no setParam case writes it.
        /// </summary>
        private const int shootingModeNum = 0x37; //55
        private const int redEyeCorrNum = 0xe3; //227
        private const int redEyeLampNum = 0xe0; //224
        #endregion
        #endregion

        /// <summary>
        /// Keeps no state of its own and passes both arguments straight to CamBase.
        /// </summary>
        public IXUS175(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }

        #region Basic methods
        /// <summary>
        /// Builds a new ParametersData holding this model's label/value choices. It is static and
        /// makes no device calls.
        /// </summary>
        public static ParametersData InitLocParams()
        {
            var locParams = new ParametersData();
            locParams.MeteringTypeList.AddParameter("Evaluative", 0);
            locParams.MeteringTypeList.AddParameter("Spot", 1);
            locParams.MeteringTypeList.AddParameter("Center", 2);
            // Resolution codes are 0, 2, 3 and 5, so a device reading of 1 or 4 matches no entry
            // here.
            locParams.ResolutionList.AddParameter("Large (5152x3864)", 0);
            locParams.ResolutionList.AddParameter("Medium 1 (3648x2736)", 2);
            locParams.ResolutionList.AddParameter("Medium 2 (2048x1536)", 3);
            locParams.ResolutionList.AddParameter("Small (640x480)", 5);
            locParams.ImageQualityList.AddParameter("Superfine", 0);
            locParams.ImageQualityList.AddParameter("Fine", 1);
            locParams.ImageQualityList.AddParameter("Normal", 2);
            locParams.WhiteBalanceList.AddParameter("Auto", 0);
            locParams.WhiteBalanceList.AddParameter("Day Light", 1);
            locParams.WhiteBalanceList.AddParameter("Cloudy", 3);
            locParams.WhiteBalanceList.AddParameter("Tungsten", 4);
            locParams.WhiteBalanceList.AddParameter("Fluorescent", 5);
            locParams.WhiteBalanceList.AddParameter("Fluorescent H", 6);
            // White balance codes skip 2, 7 and 8, and Custom sits at 9.
            locParams.WhiteBalanceList.AddParameter("Custom", 9);
            // ISO codes are the ISO numbers themselves, with 0 standing for Auto.
            locParams.ISOSpeedList.AddParameter("Auto", 0);
            locParams.ISOSpeedList.AddParameter("ISO 100", 100);
            locParams.ISOSpeedList.AddParameter("ISO 200", 200);
            locParams.ISOSpeedList.AddParameter("ISO 400", 400);
            locParams.ISOSpeedList.AddParameter("ISO 800", 800);
            locParams.ISOSpeedList.AddParameter("ISO 1600", 1600);
            locParams.FocusingZoneList.AddParameter("Normal", 0);
            locParams.FocusingZoneList.AddParameter("Macro", 1);
            locParams.FocusingZoneList.AddParameter("Infinity", 3);
            locParams.FlashModeList.AddParameter("Auto", 0);
            locParams.FlashModeList.AddParameter("On", 1);
            locParams.FlashModeList.AddParameter("Off", 2);
            locParams.FlashPowerList.AddParameter("Auto", 0);
            locParams.FlashPowerList.AddParameter("Low", 1);
            locParams.FlashPowerList.AddParameter("Medium", 2);
            locParams.FlashPowerList.AddParameter("High", 3);

            // Thirteen labels in thirds of a stop from -2 to +2, with "0" at index 6.
            var expCompVals = new[] { "-2", "-1 (2/3)", "-1 (1/3)", "-1", "-2/3", "-1/3", "0", "+1/3", "+2/3", "+1", "+1 (1/3)", "+1 (2/3)", "+2" };
            for (int i = 0; i < expCompVals.Length; ++i)
            {
                // Each code is (i - 6) * 32, so a third of a stop is 32 and a full stop is 96. For
                // example, i = 0 gives -192 ("-2"), i = 9 gives 96 ("+1") and i = 12 gives 192
                // ("+2"). Flash compensation reuses exactly these labels and codes.
                locParams.ExpCompList.AddParameter(expCompVals[i], (i - 6) * 32);
                locParams.FlashCompList.AddParameter(expCompVals[i], (i - 6) * 32);
            }

            locParams.RedEyeCorrList.AddParameter("Off", 0);
            locParams.RedEyeCorrList.AddParameter("On", 1);
            locParams.RedEyeLampList.AddParameter("Off", 0);
            locParams.RedEyeLampList.AddParameter("On", 1);

            locParams.SetZoomProps(100, 2);
            // ExpAndFlash fits the fact that both compensation lists were filled above.
            locParams.ManualExpositionType = ParametersData.ManualExpositionSupportLevel.ExpAndFlash;
            return locParams;
        }

        //load current device parameters
        public override void loadParams()
        {
            // Refreshes the cached *_Camera values in order: zoom, each property by number,
            // battery and flash power from base routines, then shooting mode, and finally camera
            // flags. An exception from any call stops the pass, and the fields assigned before it
            // keep their new values.
            Parameters.Zoom_Camera = getZoom();
            Parameters.MeteringType_Camera = readProperty(meteringTypeNum);
            Parameters.Resolution_Camera = readProperty(resolutionNum);
            Parameters.ImageQuality_Camera = readProperty(imageQualityNum);
            Parameters.WhiteBalance_Camera = readProperty(whiteBalanceNum);
            Parameters.ISOSpeed_Camera = readProperty(isoSpeedNum);
            Parameters.FocusingZone_Camera = readProperty(focusingZoneNum);
            Parameters.FlashMode_Camera = readProperty(flashModeNum);
            Parameters.ExpComp_Camera = readProperty(expCompNum);
            Parameters.FlashComp_Camera = readProperty(flashCompNum);
            Parameters.RedEyeCorr_Camera = readProperty(redEyeCorrNum);
            Parameters.RedEyeLamp_Camera = readProperty(redEyeLampNum);
            Parameters.BatteryLevel_Camera = LoadBatteryLevel();
            // Flash power is read through LoadFlashPower, not readProperty, because this class has
            // no property number for it.
            Parameters.FlashPower_Camera = LoadFlashPower();
            updateShootingMode();

            // Runs last, after every parameter and the shooting mode have been read.
            LoadCameraFlags();
        }

        /// <summary>
        /// Override that passes the base class two property numbers through out parameters: 0x81
        /// for the flash adjust mode and 0x95 for the manual output.
        /// </summary>
        protected override void GetFlashPowerPropNums(out uint flashAdjustMode, out uint flashManualOutput)
        {
            flashAdjustMode = 0x81;
            flashManualOutput = 0x95;
        }

        //this method check camera status (shooting mode and so on)
        public override void updateParams()
        {
            // The base refresh runs first, and then the shooting mode is re-read so
            // ShootingMode_Camera stays current on each call.
            base.updateParams();

            updateShootingMode(); //this check shooting mode
        }

        /// <summary>
        /// Turns the raw shooting-mode property into the enum: 0x8000 becomes AUTO and 0x8005
        /// becomes PROGRAM. Any other reading, such as 0x8001, becomes UNKNOWN without an error.
        /// </summary>
        protected void updateShootingMode()
        {
            ParametersData.ShootingMode shootingMode;
            switch (readProperty(shootingModeNum))
            {
                case 0x8000:
                    shootingMode = ParametersData.ShootingMode.AUTO;
                    break;
                case 0x8005:
                    shootingMode = ParametersData.ShootingMode.PROGRAM;
                    break;
                default:
                    shootingMode = ParametersData.ShootingMode.UNKNOWN;
                    break;
            }
            Parameters.ShootingMode_Camera = shootingMode;
        }

        /// <summary>
        /// Writes the one value named by id from Parameters to the device. Flash power and zoom
        /// return early through their own routines. The other handled ids pick a property number
        /// and a *_Camera value for setParamLow.
        /// </summary>
        public override void setParam(ParametersData.ParametersId id)
        {
            // Flash power is handled before the switch because SetFlashPower performs that write
            // instead of setParamLow.
            if (id == ParametersData.ParametersId.FlashPower_id)
            {
                SetFlashPower();
                return;
            }

            uint param_id = 0;
            int val = 0;
            switch (id)
            {
                case ParametersData.ParametersId.FlashMode_id:
                    param_id = flashModeNum;
                    val = Parameters.FlashMode_Camera;
                    break;
                case ParametersData.ParametersId.FocusingZone_id:
                    param_id = focusingZoneNum;
                    val = Parameters.FocusingZone_Camera;
                    break;
                case ParametersData.ParametersId.ImageQuality_id:
                    param_id = imageQualityNum;
                    val = Parameters.ImageQuality_Camera;
                    break;
                case ParametersData.ParametersId.ISOSpeed_id:
                    param_id = isoSpeedNum;
                    val = Parameters.ISOSpeed_Camera;
                    break;
                case ParametersData.ParametersId.MeteringType_id:
                    param_id = meteringTypeNum;
                    val = Parameters.MeteringType_Camera;
                    break;
                case ParametersData.ParametersId.Resolution_id:
                    param_id = resolutionNum;
                    val = Parameters.Resolution_Camera;
                    break;
                case ParametersData.ParametersId.WhiteBalance_id:
                    param_id = whiteBalanceNum;
                    val = Parameters.WhiteBalance_Camera;
                    break;
                // Zoom goes through runContFunc with the result of setZoomFromParam, and the
                // return keeps it away from setParamLow.
                case ParametersData.ParametersId.Zoom_id:
                    runContFunc(setZoomFromParam());
                    return;
                case ParametersData.ParametersId.ExpComp_id:
                    param_id = expCompNum;
                    val = Parameters.ExpComp_Camera;
                    break;
                case ParametersData.ParametersId.FlashComp_id:
                    param_id = flashCompNum;
                    val = Parameters.FlashComp_Camera;
                    break;
                // RedEyeComp_id selects the red-eye correction property.
                case ParametersData.ParametersId.RedEyeComp_id:
                    param_id = redEyeCorrNum;
                    val = Parameters.RedEyeCorr_Camera;
                    break;
                case ParametersData.ParametersId.RedEyeLamp_id:
                    param_id = redEyeLampNum;
                    val = Parameters.RedEyeLamp_Camera;
                    break;
            }
            // Logged before the write, so the entry appears even if the write then throws.
            Log.DebugFormat("IXUS175 setParam: {0}, {1}", id, val);
            // The unchecked cast keeps the bit pattern of negative values. For example, -32
            // ("-1/3") is sent as 0xFFFFFFE0.
            setParamLow(param_id, (uint) val);
            // Exposure compensation goes to both expCompNum and expCompNum2 with the same value. A
            // throw from the first write skips the second.
            if (id == ParametersData.ParametersId.ExpComp_id)
            {
                setParamLow(expCompNum2, (uint) val);
            }
        }

        /// <summary>
        /// Sends one PTP command with the three parameters 0x82, the property number and the value.
        /// Throws CamException with the device response code when PtpAction returns 0.
        /// </summary>
        protected void setParamLow(uint param_id, uint val)
        {
            ushort resCode;
            // Unmanaged buffer of 4 * 5 = 20 bytes, room for five 32-bit words, handed to
            // PtpAction for this one call.
            var dataSendPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * 5);

            var prms = new uint[] { 0x82, param_id, val };
            var res = PtpAction(2, (ushort)PSmPTPContainer.PTPOperationCode.PSmCommand, prms, (uint)prms.Length, null, 0, out resCode, dataSendPointer, IntPtr.Zero, 0);

            // Released before the result check, so the throw below does not keep the buffer
            // allocated.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(dataSendPointer);

            // Only a return of 0 counts as failure; resCode is put into the message.
            if (res == 0)
                throw new CamException(string.Format("setParam failed: code - {0}", resCode));
        }
        #endregion
    }
}
