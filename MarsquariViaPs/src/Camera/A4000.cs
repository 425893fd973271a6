/*
 * Controls one camera model through numbered properties. InitLocParams defines which raw values
 * each setting offers, loadParams fills Parameters from the device, updateParams appends shooting
 * mode after the base refresh, and setParam writes one value from Parameters back with a single
 * PtpAction command. Its property numbers match A2200 and A810. The lists are narrower than on
 * those models: ISO speed and focusing zone offer only Auto, though both are still read and can
 * still be written.
 */
using System;
using System.Runtime.InteropServices;
using Mars.quariVia.Ps.Camera.Sys;

namespace Mars.quariVia.Ps.Camera
{
    class A4000 : CamBase
    {
        /// <summary>
        /// Each number is read in loadParams and written in setParam, so changing one number
        /// changes both directions.
        /// </summary>
        const int flashModeNum = 0x8F;
        const int focusingZoneNum = 0x06;
        const int imageQualityNum = 0x39;
        const int isoSpeedNum = 0x95;
        const int meteringTypeNum = 0x9D;
        const int resolutionNum = 0xDE;
        const int whiteBalanceNum = 0x110;
        const int redEyeCorrNum = 0xDC;
        const int redEyeLampNum = 0xD9;
        /// <summary>
        /// Only updateShootingMode reads this, and no setParam case writes it.
        /// </summary>
        const int shootingModeNum = 0x31;

        public A4000(CameraInfo info, ParametersData pd)
            :base(info, pd)
        {
        }

        /// <summary>
        /// Returns a new ParametersData in which each entry pairs a label with the raw value
        /// exchanged with the camera. Being static, it needs no camera.
        /// </summary>
        public static ParametersData InitLocParams()
        {
            var result = new ParametersData();

            result.MeteringTypeList.AddParameter("Evaluative", 0);
            result.MeteringTypeList.AddParameter("Spot", 1);
            result.MeteringTypeList.AddParameter("Center", 2);

            // The raw values are 0, 1, 2 and 4; 3 is not listed.
            result.ResolutionList.AddParameter("Large (4608x3456)", 0);
            result.ResolutionList.AddParameter("Medium 1 (3264x2448)", 1);
            result.ResolutionList.AddParameter("Medium 2 (1600x1200)", 2);
            result.ResolutionList.AddParameter("Small (640x480)", 4);

            result.ImageQualityList.AddParameter("Superfine", 0);
            result.ImageQualityList.AddParameter("Fine", 1);
            result.ImageQualityList.AddParameter("Normal", 2);

            result.WhiteBalanceList.AddParameter("Auto", 0);
            result.WhiteBalanceList.AddParameter("Day Light", 1);
            result.WhiteBalanceList.AddParameter("Cloudy", 2);
            result.WhiteBalanceList.AddParameter("Tungsten", 3);
            result.WhiteBalanceList.AddParameter("Fluorescent", 4);
            result.WhiteBalanceList.AddParameter("Fluorescent H", 5);
            // Custom is raw 7 because 6 is skipped.
            result.WhiteBalanceList.AddParameter("Custom", 7);

            // Only Auto (0) is offered for ISO speed, so any other value that loadParams reads has
            // no label here.
            result.ISOSpeedList.AddParameter("Auto", 0);

            // Focusing zone also offers only Auto, so any other raw value that loadParams reads
            // has no entry.
            result.FocusingZoneList.AddParameter("Auto", 0);

            result.FlashModeList.AddParameter("Auto", 0);
            result.FlashModeList.AddParameter("On", 1);
            result.FlashModeList.AddParameter("Off", 2);

            result.RedEyeCorrList.AddParameter("Off", 0);
            result.RedEyeCorrList.AddParameter("On", 1);

            result.RedEyeLampList.AddParameter("Off", 0);
            result.RedEyeLampList.AddParameter("On", 1);

            result.FlashPowerList.AddParameter("Auto", 0);
            result.FlashPowerList.AddParameter("Low", 1);
            result.FlashPowerList.AddParameter("Medium", 2);
            result.FlashPowerList.AddParameter("High", 3);


            // SetZoomProps gets 126 and 1, double the 63 given by A1400 and A810.
            result.SetZoomProps(126, 1);
            
            return result;
        }

        /// <summary>
        /// Makes one device read per setting into Parameters. Battery level and flash power use
        /// their own loaders instead of a property number.
        /// </summary>
        public override void loadParams()
        {
            Parameters.Zoom_Camera = getZoom();
            Parameters.MeteringType_Camera = readProperty(meteringTypeNum);
            Parameters.Resolution_Camera = readProperty(resolutionNum);
            Parameters.ImageQuality_Camera = readProperty(imageQualityNum);
            Parameters.WhiteBalance_Camera = readProperty(whiteBalanceNum);
            Parameters.ISOSpeed_Camera = readProperty(isoSpeedNum);
            Parameters.FocusingZone_Camera = readProperty(focusingZoneNum);
            Parameters.FlashMode_Camera = readProperty(flashModeNum);
            Parameters.RedEyeCorr_Camera = readProperty(redEyeCorrNum);
            Parameters.RedEyeLamp_Camera = readProperty(redEyeLampNum);
            Parameters.BatteryLevel_Camera = LoadBatteryLevel();
            Parameters.FlashPower_Camera = LoadFlashPower();

        }

        /// <summary>
        /// The base refresh runs before shooting mode is read.
        /// </summary>
        public override void updateParams()
        {
            base.updateParams();

            updateShootingMode();
        }

        /// <summary>
        /// 0x8000 and 0x8238 map to AUTO, and 0x8004 maps to PROGRAM. 0x8234, which A2200 treats as
        /// AUTO, falls through to UNKNOWN here. The result is stored unconditionally.
        /// </summary>
        protected void updateShootingMode()
        {
            ParametersData.ShootingMode md = ParametersData.ShootingMode.UNKNOWN;

            uint mode = (uint)readProperty(shootingModeNum);
            switch (mode)
            {
                case 0x8000:
                    md = ParametersData.ShootingMode.AUTO;
                    break;
                case 0x8238:
                    md = ParametersData.ShootingMode.AUTO;
                    break;
                case 0x8004:
                    md = ParametersData.ShootingMode.PROGRAM;
                    break;
            }

            Parameters.ShootingMode_Camera = md;
        }

        /// <summary>
        /// Writes the value Parameters already holds for id. FlashPower and Zoom return early
        /// through their own helpers. Otherwise the id selects a property number, and an id with no
        /// case sends property 0 with value 0.
        /// </summary>
        public override void setParam(ParametersData.ParametersId id)
        {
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
                    param_id = flashModeNum; val = Parameters.FlashMode_Camera; break;
                case ParametersData.ParametersId.FocusingZone_id:
                    param_id = focusingZoneNum; val = Parameters.FocusingZone_Camera; break;
                case ParametersData.ParametersId.ImageQuality_id:
                    param_id = imageQualityNum; val = Parameters.ImageQuality_Camera; break;
                case ParametersData.ParametersId.ISOSpeed_id:
                    param_id = isoSpeedNum; val = Parameters.ISOSpeed_Camera; break;
                case ParametersData.ParametersId.MeteringType_id:
                    param_id = meteringTypeNum; val = Parameters.MeteringType_Camera; break;
                case ParametersData.ParametersId.Resolution_id:
                    param_id = resolutionNum; val = Parameters.Resolution_Camera; break;
                case ParametersData.ParametersId.WhiteBalance_id:
                    param_id = whiteBalanceNum; val = Parameters.WhiteBalance_Camera; break;
                case ParametersData.ParametersId.Zoom_id:
                    runContFunc(setZoomFromParam()); return;
                case ParametersData.ParametersId.RedEyeComp_id:
                    param_id = redEyeCorrNum; val = Parameters.RedEyeCorr_Camera; break;
                case ParametersData.ParametersId.RedEyeLamp_id:
                    param_id = redEyeLampNum; val = Parameters.RedEyeLamp_Camera; break;
            }

            Common.Logging.Log.DebugFormat("a4000 setParam: {0}, {1}", id, val);

            ushort respCode;
            // A 20-byte scratch buffer for PtpAction, released right after the call.
            var ptr = Marshal.AllocHGlobal(sizeof(Int32) * 5);
            // The three command words are the fixed 0x82, the property number and the value. A
            // negative value wraps in the uint cast; for example, -1 becomes 0xFFFFFFFF.
            var param = new uint[] {
                0x82,
                param_id,
                (uint)val
            };

            var gotData = PtpAction(2,
                (ushort)PSmPTPContainer.PTPOperationCode.PSmCommand, param, (uint)param.Length,
                null, 0,
                out respCode, ptr, IntPtr.Zero, 0);

            // The buffer is freed before the failure check, so throwing does not leave it
            // allocated.
            Marshal.FreeHGlobal(ptr);

            // PtpAction returning 0 is treated as failure, and the response code is put into the
            // message.
            if (gotData == 0)
            {
                throw new CamException(string.Format("setParam failed: code - {0}", respCode));
            }
        }
    }
}
