/*
 * Drives one camera model through the shared CamBase plumbing by moving values between the
 * Parameters *_Camera fields and numbered camera properties. The static InitLocParams builds the
 * list entries (display label plus raw device code) that those fields hold. loadParams and
 * updateParams read properties into the fields through readProperty. setParam does the opposite:
 * it maps a parameter id to a property number and sends the stored value through setParamLow.
 * setParamLow throws CamException when the PTP call returns 0, so a failed write stops any later
 * write in the same setParam call.
 */
using System;
using Mars.Common.Logging;
using System.Runtime.InteropServices;
using Mars.quariVia.Ps.Camera.Sys;

namespace Mars.quariVia.Ps.Camera
{
    /// <summary>
    /// All model data lives in the private constants below. The same constant is used by the read
    /// in loadParams and by the write in setParam, so changing one number moves both directions for
    /// that setting.
    /// </summary>
    class SX410 : CamBase
    {
        #region int_values
        // Из sx410.xml
        #region метаданные (типы/форматы чисел)
        // Получено путем добавления 48 к числу N из таблицы метаданных

        const int meteringTypeNum = 157; // = 109 + 48 = N + 48, 109 - mode, N+44 - exFocusPos
        const int resolutionNum = 221; // = 173 + 48 = Size
        const int imageQualityNum = 57; // = 9 + 48 = ImageQuality
        const int whiteBalanceNum = 271; // = 223 + 48 = WhiteBalanceMode, 218 - WhiteBalanceBias, 220 - WhiteBalanceB, 222 - WhiteBalanceG, 224 - WhiteBalanceR
        const int isoSpeedNum = 149; // = 101 + 48 = ExposureIndex
        const int focusingZoneNum = 6; // точно в меню отсутствует. Вероятно, установлено неверно и не используется, поскольку снимок в плохом качестве в случае установки Macro
        const int flashModeNum = 143; // = 95 + 48 =FlashRequest, 96 + 48 = LeftFlashRequest

        /// <summary>
        /// Takes the same (i - 6) * 32 codes as exposure compensation, because InitLocParams fills
        /// FlashCompList from the same label table.
        /// </summary>
        const int flashCompNum = 127; // = 79 + 48 - FlashAmount, 80 + 48 - LeftFlashAmount, 121 + 48 - MainFlashCancel, 122 + 48 - LeftFlashCancel, 123 + 48 - MainFlashFixed, 124 + 48 - LeftFlashFixed - всегда влияет на яркость. Меняет яркость в пределах от +2 до +3
        const int expCompNum = 107; // = 59 + 48 = Bias - компенсация экспозиции
        /// <summary>
        /// Used only as a second write after expCompNum in setParam, with the identical value.
        /// loadParams never reads it.
        /// </summary>
        const int expCompNum2 = 210; // = 162 + 48 = Bias 
                                     // Без отправки 210 не меняется яркость

        const int shootingModeNum = 49; // = 1 + 48 = ShootingMode

        // Названия свойств, хранящих состояние красных глаз, скорее всего неверные, т.к. особых
        // эффектов от установки данных параметров на результат фотографии и вспышку не выявлено.
        const int redEyeCorrNum = 216; // = 168 + 48 = AFAssist
        /// <summary>
        /// Shares property 216 with redEyeCorrNum. loadParams therefore copies one value into both
        /// red-eye fields, and setting either id writes that single property.
        /// </summary>
        const int redEyeLampNum = 216; // = 168 + 48 = AFAssist
        #endregion
        #region управляющие параметры
        #endregion
        #region параметры состояния вспышки и экрана (только для чтения)
        #endregion
        #endregion

        #region public
        public SX410(CameraInfo info, ParametersData pd) : base(info, pd) { }

        /// <summary>
        /// Builds fresh lists on every call without touching a camera, so it can run before an
        /// SX410 exists. Device codes are not contiguous: resolution skips 1 and 4, and white
        /// balance skips 2 and 7. A list position must never be sent in place of its code.
        /// </summary>
        static public ParametersData InitLocParams() // Инициализирует выпадающие списки и диапазон значений зумов для конкретной камеры
        {
            ParametersData pd = new ParametersData();

            pd.MeteringTypeList.AddParameter("Evaluative", 0);
            pd.MeteringTypeList.AddParameter("Spot", 1);
            pd.MeteringTypeList.AddParameter("Center", 2); // может вызывать зависание, если выбрать съемку во время автоспуска

            pd.ResolutionList.AddParameter("Large (5152x3864)", 0);
            pd.ResolutionList.AddParameter("Medium 1 (3648x2736)", 2);
            pd.ResolutionList.AddParameter("Medium 2 (2048x1536)", 3);
            pd.ResolutionList.AddParameter("Small (640x480)", 5);

            pd.ImageQualityList.AddParameter("Superfine", 0);
            pd.ImageQualityList.AddParameter("Fine", 1);
            pd.ImageQualityList.AddParameter("Normal", 2);
            pd.WhiteBalanceList.AddParameter("Auto", 0);
            pd.WhiteBalanceList.AddParameter("Day Light", 1);
            pd.WhiteBalanceList.AddParameter("Cloudy", 3);
            pd.WhiteBalanceList.AddParameter("Tungsten", 4);
            pd.WhiteBalanceList.AddParameter("Fluorescent", 5);
            pd.WhiteBalanceList.AddParameter("Fluorescent H", 6);

            pd.WhiteBalanceList.AddParameter("Custom", 8);

            pd.ISOSpeedList.AddParameter("Auto", 0);
            pd.ISOSpeedList.AddParameter("ISO 100", 100);
            pd.ISOSpeedList.AddParameter("ISO 200", 200);
            pd.ISOSpeedList.AddParameter("ISO 400", 400);
            pd.ISOSpeedList.AddParameter("ISO 800", 800);
            pd.ISOSpeedList.AddParameter("ISO 1600", 1600);

            pd.FocusingZoneList.AddParameter("Normal", 0);
            pd.FocusingZoneList.AddParameter("Macro", 1);
            pd.FocusingZoneList.AddParameter("Infinity", 3);

            pd.FlashModeList.AddParameter("Auto", 0);
            pd.FlashModeList.AddParameter("On", 1);
            pd.FlashModeList.AddParameter("Off", 2);

            pd.FlashPowerList.AddParameter("Auto", 0);
            pd.FlashPowerList.AddParameter("Low", 1);
            pd.FlashPowerList.AddParameter("Medium", 2);
            pd.FlashPowerList.AddParameter("High", 3);

            // Thirteen labels from -2 to +2 in third-stop steps. Index 6 is the zero point.
            string[] fexp = { "-2", "-1 (2/3)", "-1 (1/3)", "-1", "-2/3", "-1/3", "0", "+1/3", "+2/3", "+1", "+1 (1/3)", "+1 (2/3)", "+2" };


            for (int i = 0; i < fexp.Length; i++)
            {
                // Code = (index - 6) * 32, so a third of a stop is 32 and a full stop is 96. For
                // example, "-2" (i = 0) gives -192, "0" gives 0, and "+1 (1/3)" (i = 10) gives
                // 128.
                pd.ExpCompList.AddParameter(fexp[i], (i - 6) * 32); // Компенсация экспозиции
                pd.FlashCompList.AddParameter(fexp[i], (i - 6) * 32);
            }


            pd.RedEyeCorrList.AddParameter("Off", 0);
            pd.RedEyeCorrList.AddParameter("On", 1);

            pd.RedEyeLampList.AddParameter("Off", 0);
            pd.RedEyeLampList.AddParameter("On", 1);

            pd.SetZoomProps(121, 1);

            pd.ManualExpositionType = ParametersData.ManualExpositionSupportLevel.ExpAndFlash;

            return pd;
        }

        /// <summary>
        /// Fills every *_Camera field in one pass. Each readProperty is a separate camera query,
        /// and the shooting mode and camera flags are read last.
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
            Parameters.ExpComp_Camera = readProperty(expCompNum);
            Parameters.FlashComp_Camera = readProperty(flashCompNum);

            Parameters.RedEyeCorr_Camera = readProperty(redEyeCorrNum);
            Parameters.RedEyeLamp_Camera = readProperty(redEyeLampNum);

            // SX410 does not override GetFlashPowerPropNums, so LoadFlashPower works with whatever
            // the base class supplies.
            Parameters.BatteryLevel_Camera = LoadBatteryLevel();
            Parameters.FlashPower_Camera = LoadFlashPower();

            updateShootingMode();
            LoadCameraFlags();
        }

        /// <summary>
        /// Runs the inherited refresh first and then re-reads the shooting mode, so
        /// ShootingMode_Camera is current after every refresh.
        /// </summary>
        public override void updateParams()
        {
            base.updateParams();
            updateShootingMode();
        }

        /// <summary>
        /// Maps the raw mode property to the enum: 0x8000 becomes AUTO, 0x8005 becomes PROGRAM, and
        /// any other value, for example 0x8001, becomes UNKNOWN. The result is only stored;
        /// setParam has no shooting-mode case.
        /// </summary>
        protected void updateShootingMode()
        {
            ParametersData.ShootingMode mode;
            switch (readProperty(shootingModeNum))
            {
                case 0x8000:
                    mode = ParametersData.ShootingMode.AUTO;
                    break;
                case 0x8005:
                    mode = ParametersData.ShootingMode.PROGRAM; // Нельзя установить, т.к. преобразование int/ParameterData.ShootingMode 
                                                                // не происходит в методе setParams, т.к. режим выставляется в меню фотокамеры
                    break;
                default:
                    mode = ParametersData.ShootingMode.UNKNOWN;
                    break;
            }
            Parameters.ShootingMode_Camera = mode;
        }

        /// <summary>
        /// Turns one changed setting into camera writes. The caller must update the matching
        /// *_Camera field first, because the value is taken from Parameters, not passed in.
        /// </summary>
        public override void setParam(ParametersData.ParametersId id)
        {
            // Flash power skips the property table entirely: nothing is logged or written by
            // setParamLow here.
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
                // Zoom is run through runContFunc and returns before the log line and before any
                // setParamLow write.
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
                case ParametersData.ParametersId.RedEyeComp_id:
                    param_id = redEyeCorrNum;
                    val = Parameters.RedEyeCorr_Camera;
                    break;
                case ParametersData.ParametersId.RedEyeLamp_id:
                    param_id = redEyeLampNum;
                    val = Parameters.RedEyeLamp_Camera;
                    break;
                default:
                    break;
            }

            Log.DebugFormat("SX410 setParam: {0}, {1}", id, val);

            // A negative int is cast unchecked to uint, so an exposure code of -192 is sent as
            // 0xFFFFFF40, its two's-complement bit pattern.
            setParamLow(param_id, (uint)val);

            // Reached only if the first write did not throw, so a failure on expCompNum leaves
            // expCompNum2 untouched.
            if (id == ParametersData.ParametersId.ExpComp_id)
            {
                setParamLow(expCompNum2, (uint)val);
                return;
            }

        }

        /// <summary>
        /// Sends one property write as a PSmCommand with three arguments: the fixed 130, the
        /// property number, and the value. A 20-byte unmanaged buffer (5 * 4 bytes) is passed to
        /// PtpAction. The ushort result appears only in the exception message when PtpAction
        /// returns 0.
        /// </summary>
        protected void setParamLow(uint param_id, uint val)
        {
            ushort result;

            IntPtr inputParams = Marshal.AllocHGlobal(5 * sizeof(UInt32));
            uint[] args = new uint[] {
                130, param_id, val
            };

            int PtpResult = PtpAction(2, (ushort)PSmPTPContainer.PTPOperationCode.PSmCommand, args, (uint)args.Length, null, 0,
                out result, inputParams, IntPtr.Zero, 0);

            // Released before the result check, so the buffer is freed whether PtpAction returned
            // 0 or not.
            Marshal.FreeHGlobal(inputParams);

            if (PtpResult == 0)
                throw new CamException(String.Format("setParam failed: code - {0}", result));
        }
        #endregion

    }
}
