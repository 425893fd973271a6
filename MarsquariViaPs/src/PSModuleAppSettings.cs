using System;
using System.Configuration;
using Mars.Common.Tools;
using Mars.Common.Profiles;
using Mars.quariVia.Ps.Properties;

namespace Mars.quariVia.Ps
{
    public class PSModuleAppSettings : ModuleAppSettings
    {
        /// <summary>
        /// PSSettingsProvider passes this same id, so changing it changes the module id for both.
        /// </summary>
        public const string PSModuleId = "Ps";

        public PSModuleAppSettings()
        {
            // parameters not impacted if enabled/disabled functions modified or not modified preferences. Such parameters values are saved between adding profiles and application executions (software,
            // power cable reboot, camera sleep)

            string[] someCPSettings =
                PropertiesFor<Settings>()
                    .Property(_ => _.CPZoom)
                    .Property(_ => _.CPResolution)
                    .Property(_ => _.CPImageQuality)
                    .Property(_ => _.CPWhiteBalance)
                    .Property(_ => _.CPFlashMode)
                    .Property(_ => _.CPRedEyeCorr)
                    .Property(_ => _.CPFlashPower)
                    .GetNames();

            AddConfigSettings(someCPSettings,
                              Common.Profiles.SettingsType.UserSetting
                              // it is significant! === name SettingsType.UserSetting. another SettingsType.Windows is applied to another object
                );

            // parameters impacted if enabled/disabled functions modified or not modified preferences. Such parameters values are saved only during one session time (software, power cable
            // reboot, camera sleep) and do not saved between adding profiles and application executions.
            string[] someCPSettingsUseCameraPreferences =
                PropertiesFor<Settings>()
                    .Property(_ => _.CPMeteringType)
                    .Property(_ => _.CPISOSpeed)
                    .Property(_ => _.CPFocusingZone)
                    .Property(_ => _.CPTV)
                    .Property(_ => _.CPAV)
                    .Property(_ => _.CPExpComp)
                    .Property(_ => _.CPFlashComp)
                    .GetNames();

            // This group is registered as CustomCpIgnore rather than UserSetting, which keeps it
            // apart from the persisted group above.
            AddConfigSettings(someCPSettingsUseCameraPreferences, SettingsType.CustomCpIgnore);
        }

        /// <summary>
        /// These events are static, so handlers stay subscribed for the whole process, whichever
        /// instance raises them. The no-op initial handlers let the callbacks below raise them
        /// without null checks.
        /// </summary>
        public static event EventHandler<EventArgs<string>> ProfileChanged = (s, e) => { };
        public static event EventHandler<EventArgs<string>> ProfileUpdated = (s, e) => { };
        public static event EventHandler ProfileSaving = (s, e) => { };
        public static event EventHandler LatestProfileModified = (s, e) => { };

        public override string ModuleId { get { return PSModuleId; } }
        /// <summary>
        /// The property names registered in the constructor come from this same Settings type.
        /// </summary>
        public override ApplicationSettingsBase ModuleSettings { get { return Settings.Default; } }
        /// <summary>
        /// Each get returns a new delegate. The sender is the instance whose callback is invoked.
        /// </summary>
        public override Action<string> ProfileChangedCallback { get { return name => ProfileChanged(this, new EventArgs<string> { Data = name }); } }
        public override Action<string> ProfileUpdatedCallback { get { return name => ProfileUpdated(this, new EventArgs<string> { Data = name }); } }
        public override Action ProfileSavingCallback { get { return () => ProfileSaving(this, EventArgs.Empty); } }
        public override Action LatestProfileModifiedCallback { get { return () => LatestProfileModified(this, EventArgs.Empty); } }
    }
}
