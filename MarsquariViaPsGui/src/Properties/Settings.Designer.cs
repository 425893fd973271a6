namespace Mars.quariVia.Ps.Gui.Properties
{

	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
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
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
		public global::System.Drawing.Point CameraControlsLocation
		{
			get
			{
				return ((global::System.Drawing.Point)(this["CameraControlsLocation"]));
			}
			set
			{
				this["CameraControlsLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
		public global::System.Drawing.Point CameraInfoLocation
		{
			get
			{
				return ((global::System.Drawing.Point)(this["CameraInfoLocation"]));
			}
			set
			{
				this["CameraInfoLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public string SettingsVisible
		{
			get
			{
				return ((string)(this["SettingsVisible"]));
			}
			set
			{
				this["SettingsVisible"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Left")]
		public string ZoomMinusHotKey
		{
			get
			{
				return ((string)(this["ZoomMinusHotKey"]));
			}
			set
			{
				this["ZoomMinusHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Shift+Left")]
		public string ZoomMinusLargeHotKey
		{
			get
			{
				return ((string)(this["ZoomMinusLargeHotKey"]));
			}
			set
			{
				this["ZoomMinusLargeHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Right")]
		public string ZoomPlusHotKey
		{
			get
			{
				return ((string)(this["ZoomPlusHotKey"]));
			}
			set
			{
				this["ZoomPlusHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Shift+Right")]
		public string ZoomPlusLargeHotKey
		{
			get
			{
				return ((string)(this["ZoomPlusLargeHotKey"]));
			}
			set
			{
				this["ZoomPlusLargeHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Down")]
		public string ZoomMinHotKey
		{
			get
			{
				return ((string)(this["ZoomMinHotKey"]));
			}
			set
			{
				this["ZoomMinHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Ctrl+Up")]
		public string ZoomMaxHotKey
		{
			get
			{
				return ((string)(this["ZoomMaxHotKey"]));
			}
			set
			{
				this["ZoomMaxHotKey"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public int ZoomStep
		{
			get
			{
				return ((int)(this["ZoomStep"]));
			}
			set
			{
				this["ZoomStep"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("10")]
		public int ZoomStepLarge
		{
			get
			{
				return ((int)(this["ZoomStepLarge"]));
			}
			set
			{
				this["ZoomStepLarge"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool DisableManualZoom
		{
			get
			{
				return ((bool)(this["DisableManualZoom"]));
			}
			set
			{
				this["DisableManualZoom"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool UseMinZoomValue
		{
			get
			{
				return ((bool)(this["UseMinZoomValue"]));
			}
			set
			{
				this["UseMinZoomValue"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int MinZoom
		{
			get
			{
				return ((int)(this["MinZoom"]));
			}
			set
			{
				this["MinZoom"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1")]
		public int MaxZoom
		{
			get
			{
				return ((int)(this["MaxZoom"]));
			}
			set
			{
				this["MaxZoom"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.SettingsProviderAttribute(typeof(global::Mars.quariVia.Ps.Gui.PSGuiSettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool UseMaxZoomValue
		{
			get
			{
				return ((bool)(this["UseMaxZoomValue"]));
			}
			set
			{
				this["UseMaxZoomValue"] = value;
			}
		}
	}
}
