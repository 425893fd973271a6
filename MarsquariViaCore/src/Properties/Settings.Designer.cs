namespace Mars.quariVia.Core.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Core.CoreModuleSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool CameraSettingsVisible
		{
			get
			{
				return ((bool)(this["CameraSettingsVisible"]));
			}
			set
			{
				this["CameraSettingsVisible"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Core.CoreModuleSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string CameraName
		{
			get
			{
				return ((string)(this["CameraName"]));
			}
			set
			{
				this["CameraName"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Core.CoreModuleSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string CaptureFolder
		{
			get
			{
				return ((string)(this["CaptureFolder"]));
			}
			set
			{
				this["CaptureFolder"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Core.CoreModuleSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool BackgroundCorrection
		{
			get
			{
				return ((bool)(this["BackgroundCorrection"]));
			}
			set
			{
				this["BackgroundCorrection"] = value;
			}
		}
	}
}
