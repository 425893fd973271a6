/*
 * Stores one camera's parameters as raw integers keyed by parameter id, next to name lists that
 * turn those integers into the text shown to the user. Most parameters come as a property pair:
 * the _Camera one reads and writes the raw number and raises PropertyChangedByCamera on a change,
 * the _Gui one converts through its list and stores silently. The lists must be filled before any
 * _Gui getter is read. Zoom is scaled by a step from SetZoomProps; battery, shooting mode and
 * focus flags are plain properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mars.quariVia.Ps.Camera
{
    /// <summary>
    /// Camera parameters: the values in the camera (X_Camera) and their names shown to the user (X_Gui)
    /// </summary>
    public class ParametersData
    {
        #region Enums

        /// <summary>
        /// Keys of cameraValues; the constructor stores 0 for every member, so lookups by any
        /// declared id never miss.
        /// </summary>
        public enum ParametersId
        {
            FlashMode_id,
            FocusingZone_id,
            ImageQuality_id,
            ISOSpeed_id,
            MeteringType_id,
            Resolution_id,
            WhiteBalance_id,
            Zoom_id,
            Av_id,
            Tv_id,
            ExpComp_id,
            FlashComp_id,
            RedEyeComp_id,
            RedEyeLamp_id,
            FlashPower_id,
            ManualFocus_id
        }

        public enum ShootingMode
        {
            UNKNOWN,
            AUTO,
            PROGRAM,
            AV,
            TV,
            MANUAL
        }

        /// <summary>
        /// Critical through Full carry 0 to 3 explicitly; DC and Unknown follow implicitly as 4 and
        /// 5, so any value above 3 is not a charge level.
        /// </summary>
        public enum BatteryLevel
        {
            Critical = 0,
            Low = 1,
            Medium = 2,
            Full = 3,
            DC,
            Unknown
        }

        public enum ManualExpositionSupportLevel
        {
            None,
            ExpOnly,
            ExpAndFlash
        }

        #endregion Enums

        #region Parameter lists

        /// <summary>
        /// Names of the values of one parameter, in the order they are shown
        /// </summary>
        public class ParameterList
        {
            /// <summary>
            /// Name and raw value pairs kept in insertion order, which is the order shown;
            /// duplicates are allowed and lookups use the first match.
            /// </summary>
            private readonly List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();

            public void AddParameter(string name, int value)
            {
                items.Add(new KeyValuePair<string, int>(name, value));
            }

            /// <summary>
            /// Builds a new list of names on every read, so changing the returned list leaves the
            /// pairs untouched.
            /// </summary>
            public List<string> Parameters
            {
                get { return items.Select(i => i.Key).ToList(); }
            }

            /// <summary>
            /// Returns the name of the first pair holding the value; a value never added throws
            /// KeyNotFoundException, e.g. GetName(7) on a list holding only 0 and 1.
            /// </summary>
            public string GetName(int value)
            {
                foreach (var item in items.Where(i => i.Value == value))
                    return item.Key;
                throw new KeyNotFoundException(string.Format("Value {0} is not in the list", value));
            }

            /// <summary>
            /// Finds the first pair with exactly this name (ordinal, case-sensitive match); when
            /// none matches, value is 0 and the result false.
            /// </summary>
            public bool TryGetValue(string name, out int value)
            {
                foreach (var item in items.Where(i => i.Key == name))
                {
                    value = item.Value;
                    return true;
                }
                value = 0;
                return false;
            }
        }

        /// <summary>
        /// Each list starts empty in the constructor and must be filled with AddParameter before
        /// its _Gui property is read.
        /// </summary>
        public ParameterList MeteringTypeList { get; private set; }
        public ParameterList ResolutionList { get; private set; }
        public ParameterList ImageQualityList { get; private set; }
        public ParameterList WhiteBalanceList { get; private set; }
        public ParameterList ISOSpeedList { get; private set; }
        public ParameterList FocusingZoneList { get; private set; }
        public ParameterList FlashModeList { get; private set; }
        public ParameterList RedEyeCorrList { get; private set; }
        public ParameterList RedEyeLampList { get; private set; }
        public ParameterList FlashPowerList { get; private set; }
        public ParameterList ExpCompList { get; private set; }
        public ParameterList FlashCompList { get; private set; }
        public ParameterList AvList { get; private set; }
        public ParameterList TvList { get; private set; }

        #endregion Parameter lists

        /// <summary>
        /// Parameter changed by camera self or by a modification sent to the camera
        /// </summary>
        public event EventHandler PropertyChangedByCamera = (s, e) => { };

        /// <summary>
        /// Raw camera value per parameter id, shared by the _Camera and _Gui properties of the same
        /// parameter.
        /// </summary>
        private readonly Dictionary<ParametersId, int> cameraValues = new Dictionary<ParametersId, int>();

        public ParametersData()
        {
            MeteringTypeList = new ParameterList();
            ResolutionList = new ParameterList();
            ImageQualityList = new ParameterList();
            WhiteBalanceList = new ParameterList();
            ISOSpeedList = new ParameterList();
            FocusingZoneList = new ParameterList();
            FlashModeList = new ParameterList();
            RedEyeCorrList = new ParameterList();
            RedEyeLampList = new ParameterList();
            FlashPowerList = new ParameterList();
            ExpCompList = new ParameterList();
            FlashCompList = new ParameterList();
            AvList = new ParameterList();
            TvList = new ParameterList();

            // Seeds every id with 0 so GetCamera and the change test in SetCamera never hit a
            // missing key.
            foreach (ParametersId id in Enum.GetValues(typeof(ParametersId)))
                cameraValues[id] = 0;

            // Until the camera reports, mode and battery read UNKNOWN and Unknown, and manual
            // exposure support is None.
            ShootingMode_Camera = ShootingMode.UNKNOWN;
            BatteryLevel_Camera = BatteryLevel.Unknown;
            ManualExpositionType = ManualExpositionSupportLevel.None;
        }

        /// <summary>
        /// Raises PropertyChangedByCamera; the event starts with an empty handler, so raising it
        /// needs no null check even without subscribers.
        /// </summary>
        public void CameraVoidModification()
        {
            PropertyChangedByCamera(this, EventArgs.Empty);
        }

        #region Values

        private int GetCamera(ParametersId id)
        {
            return cameraValues[id];
        }

        /// <summary>
        /// Value read from the camera: a change made by the camera self is reported
        /// </summary>
        private void SetCamera(ParametersId id, int value)
        {
            // Compared before storing: writing an equal value, e.g. 3 over 3, stores it but raises
            // nothing.
            bool changed = GetCamera(id) != value;
            cameraValues[id] = value;
            if (changed)
                CameraVoidModification();
        }

        /// <summary>
        /// Translates the stored raw value through the list; throws KeyNotFoundException when the
        /// camera holds a value the list lacks, including the initial 0 on an empty list.
        /// </summary>
        private string GetGui(ParametersId id, ParameterList list)
        {
            return list.GetName(GetCamera(id));
        }

        /// <summary>
        /// Stores the raw value matching the name without raising PropertyChangedByCamera; an
        /// unknown name is ignored and the old value stays.
        /// </summary>
        private void SetGui(ParametersId id, ParameterList list, string name)
        {
            int value;
            if (list.TryGetValue(name, out value))
                cameraValues[id] = value;
        }

        /// <summary>
        /// Pattern for the pairs below: _Camera holds the raw number and reports changes, _Gui
        /// converts through the list named alike.
        /// </summary>
        public int MeteringType_Camera { get { return GetCamera(ParametersId.MeteringType_id); } set { SetCamera(ParametersId.MeteringType_id, value); } }
        public string MeteringType_Gui { get { return GetGui(ParametersId.MeteringType_id, MeteringTypeList); } set { SetGui(ParametersId.MeteringType_id, MeteringTypeList, value); } }

        public int Resolution_Camera { get { return GetCamera(ParametersId.Resolution_id); } set { SetCamera(ParametersId.Resolution_id, value); } }
        public string Resolution_Gui { get { return GetGui(ParametersId.Resolution_id, ResolutionList); } set { SetGui(ParametersId.Resolution_id, ResolutionList, value); } }

        public int ImageQuality_Camera { get { return GetCamera(ParametersId.ImageQuality_id); } set { SetCamera(ParametersId.ImageQuality_id, value); } }
        public string ImageQuality_Gui { get { return GetGui(ParametersId.ImageQuality_id, ImageQualityList); } set { SetGui(ParametersId.ImageQuality_id, ImageQualityList, value); } }

        public int WhiteBalance_Camera { get { return GetCamera(ParametersId.WhiteBalance_id); } set { SetCamera(ParametersId.WhiteBalance_id, value); } }
        public string WhiteBalance_Gui { get { return GetGui(ParametersId.WhiteBalance_id, WhiteBalanceList); } set { SetGui(ParametersId.WhiteBalance_id, WhiteBalanceList, value); } }

        public int ISOSpeed_Camera { get { return GetCamera(ParametersId.ISOSpeed_id); } set { SetCamera(ParametersId.ISOSpeed_id, value); } }
        public string ISOSpeed_Gui { get { return GetGui(ParametersId.ISOSpeed_id, ISOSpeedList); } set { SetGui(ParametersId.ISOSpeed_id, ISOSpeedList, value); } }

        public int FocusingZone_Camera { get { return GetCamera(ParametersId.FocusingZone_id); } set { SetCamera(ParametersId.FocusingZone_id, value); } }
        public string FocusingZone_Gui { get { return GetGui(ParametersId.FocusingZone_id, FocusingZoneList); } set { SetGui(ParametersId.FocusingZone_id, FocusingZoneList, value); } }

        public int FlashMode_Camera { get { return GetCamera(ParametersId.FlashMode_id); } set { SetCamera(ParametersId.FlashMode_id, value); } }
        public string FlashMode_Gui { get { return GetGui(ParametersId.FlashMode_id, FlashModeList); } set { SetGui(ParametersId.FlashMode_id, FlashModeList, value); } }

        /// <summary>
        /// The RedEyeCorr pair reads and writes the RedEyeComp_id entry with RedEyeCorrList.
        /// </summary>
        public int RedEyeCorr_Camera { get { return GetCamera(ParametersId.RedEyeComp_id); } set { SetCamera(ParametersId.RedEyeComp_id, value); } }
        public string RedEyeCorr_Gui { get { return GetGui(ParametersId.RedEyeComp_id, RedEyeCorrList); } set { SetGui(ParametersId.RedEyeComp_id, RedEyeCorrList, value); } }

        public int RedEyeLamp_Camera { get { return GetCamera(ParametersId.RedEyeLamp_id); } set { SetCamera(ParametersId.RedEyeLamp_id, value); } }
        public string RedEyeLamp_Gui { get { return GetGui(ParametersId.RedEyeLamp_id, RedEyeLampList); } set { SetGui(ParametersId.RedEyeLamp_id, RedEyeLampList, value); } }

        public int FlashPower_Camera { get { return GetCamera(ParametersId.FlashPower_id); } set { SetCamera(ParametersId.FlashPower_id, value); } }
        public string FlashPower_Gui { get { return GetGui(ParametersId.FlashPower_id, FlashPowerList); } set { SetGui(ParametersId.FlashPower_id, FlashPowerList, value); } }

        public int ExpComp_Camera { get { return GetCamera(ParametersId.ExpComp_id); } set { SetCamera(ParametersId.ExpComp_id, value); } }
        public string ExpComp_Gui { get { return GetGui(ParametersId.ExpComp_id, ExpCompList); } set { SetGui(ParametersId.ExpComp_id, ExpCompList, value); } }

        public int FlashComp_Camera { get { return GetCamera(ParametersId.FlashComp_id); } set { SetCamera(ParametersId.FlashComp_id, value); } }
        public string FlashComp_Gui { get { return GetGui(ParametersId.FlashComp_id, FlashCompList); } set { SetGui(ParametersId.FlashComp_id, FlashCompList, value); } }

        /// <summary>
        /// Av and Tv have only name properties here; their raw values change through these setters,
        /// which raise no event.
        /// </summary>
        public string Av_Gui { get { return GetGui(ParametersId.Av_id, AvList); } set { SetGui(ParametersId.Av_id, AvList, value); } }

        public string Tv_Gui { get { return GetGui(ParametersId.Tv_id, TvList); } set { SetGui(ParametersId.Tv_id, TvList, value); } }

        #endregion Values

        #region Zoom

        /// <summary>
        /// Divisor between the camera's zoom positions and the user's steps; 1 until SetZoomProps,
        /// and a step of 0 would make the divisions below throw.
        /// </summary>
        private int zoomStep = 1;

        /// <summary>
        /// Call once the camera reports its range; e.g. realMaxZoom 100 and step 8 give MaxZoom 12,
        /// since integer division drops the remainder.
        /// </summary>
        public void SetZoomProps(int realMaxZoom, int step)
        {
            RealMaxZoom = realMaxZoom;
            zoomStep = step;
        }

        /// <summary>
        /// Maximal zoom position of the camera
        /// </summary>
        public int RealMaxZoom { get; private set; }

        /// <summary>
        /// Maximal zoom shown to the user
        /// </summary>
        public int MaxZoom { get { return RealMaxZoom / zoomStep; } }

        /// <summary>
        /// Raw lens position; like the other _Camera setters it raises PropertyChangedByCamera only
        /// on change.
        /// </summary>
        public int Zoom_Camera { get { return GetCamera(ParametersId.Zoom_id); } set { SetCamera(ParametersId.Zoom_id, value); } }

        public int Zoom_Gui
        {
            // Rounds down: position 100 with step 8 reads as 12.
            get { return Zoom_Camera / zoomStep; }
            // Scales up and clamps to RealMaxZoom without raising the event: 13 with step 8 gives
            // 104, stored as 100; before SetZoomProps RealMaxZoom is 0, so any positive value
            // stores 0.
            set { cameraValues[ParametersId.Zoom_id] = Math.Min(value * zoomStep, RealMaxZoom); }
        }

        #endregion Zoom

        #region Camera state

        /// <summary>
        /// Plain auto-properties: unlike the parameters above, setting them raises no
        /// PropertyChangedByCamera.
        /// </summary>
        public BatteryLevel BatteryLevel_Camera { get; set; }

        /// <summary>
        /// Passes the camera level through unchanged; there is no list translation for battery.
        /// </summary>
        public BatteryLevel BatteryLevel_Gui { get { return BatteryLevel_Camera; } }

        public ShootingMode ShootingMode_Camera { get; set; }

        public ManualExpositionSupportLevel ManualExpositionType { get; set; }

        public bool ManualFocus { get; set; }

        public bool SupportManualFocus { get; set; }

        #endregion Camera state
    }
}
