namespace FenreVan.MessageLog.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("45")]
        public int mcIconWidth {
            get {
                return ((int)(this["mcIconWidth"]));
            }
            set {
                this["mcIconWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int mcTimeWidth {
            get {
                return ((int)(this["mcTimeWidth"]));
            }
            set {
                this["mcTimeWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int mcVersionInfoWidth {
            get {
                return ((int)(this["mcVersionInfoWidth"]));
            }
            set {
                this["mcVersionInfoWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int mcAdditionalInfoWidth {
            get {
                return ((int)(this["mcAdditionalInfoWidth"]));
            }
            set {
                this["mcAdditionalInfoWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool mcViewVersionInfo {
            get {
                return ((bool)(this["mcViewVersionInfo"]));
            }
            set {
                this["mcViewVersionInfo"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool mcViewAdditionalInfo {
            get {
                return ((bool)(this["mcViewAdditionalInfo"]));
            }
            set {
                this["mcViewAdditionalInfo"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool mcViewTime {
            get {
                return ((bool)(this["mcViewTime"]));
            }
            set {
                this["mcViewTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool mcEnableTypeDebug {
            get {
                return ((bool)(this["mcEnableTypeDebug"]));
            }
            set {
                this["mcEnableTypeDebug"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool mcEnableTypeError {
            get {
                return ((bool)(this["mcEnableTypeError"]));
            }
            set {
                this["mcEnableTypeError"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool mcEnableTypeWarning {
            get {
                return ((bool)(this["mcEnableTypeWarning"]));
            }
            set {
                this["mcEnableTypeWarning"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool mcEnableTypeMessage {
            get {
                return ((bool)(this["mcEnableTypeMessage"]));
            }
            set {
                this["mcEnableTypeMessage"] = value;
            }
        }
    }
}
