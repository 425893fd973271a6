namespace Mars.quariVia.Ps.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ControlRecPause {
            get {
                return ((bool)(this["ControlRecPause"]));
            }
            set {
                this["ControlRecPause"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CPZoom {
            get {
                return ((int)(this["CPZoom"]));
            }
            set {
                this["CPZoom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPMeteringType {
            get {
                return ((string)(this["CPMeteringType"]));
            }
            set {
                this["CPMeteringType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPResolution {
            get {
                return ((string)(this["CPResolution"]));
            }
            set {
                this["CPResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPImageQuality {
            get {
                return ((string)(this["CPImageQuality"]));
            }
            set {
                this["CPImageQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPWhiteBalance {
            get {
                return ((string)(this["CPWhiteBalance"]));
            }
            set {
                this["CPWhiteBalance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string CPISOSpeed {
            get {
                return ((string)(this["CPISOSpeed"]));
            }
            set {
                this["CPISOSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public string CPFocusingZone {
            get {
                return ((string)(this["CPFocusingZone"]));
            }
            set {
                this["CPFocusingZone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPFlashMode {
            get {
                return ((string)(this["CPFlashMode"]));
            }
            set {
                this["CPFlashMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPTV {
            get {
                return ((string)(this["CPTV"]));
            }
            set {
                this["CPTV"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPAV {
            get {
                return ((string)(this["CPAV"]));
            }
            set {
                this["CPAV"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string CPExpComp {
            get {
                return ((string)(this["CPExpComp"]));
            }
            set {
                this["CPExpComp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string CPFlashComp {
            get {
                return ((string)(this["CPFlashComp"]));
            }
            set {
                this["CPFlashComp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CPRedEyeCorr {
            get {
                return ((string)(this["CPRedEyeCorr"]));
            }
            set {
                this["CPRedEyeCorr"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(PSSettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string CPFlashPower {
            get {
                return ((string)(this["CPFlashPower"]));
            }
            set {
                this["CPFlashPower"] = value;
            }
        }
    }
}
