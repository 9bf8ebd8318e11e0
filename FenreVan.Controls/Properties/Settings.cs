/*
 * Strongly typed per-user settings store. Each property reads and writes a named entry through the
 * ApplicationSettingsBase indexer. The first value comes from the DefaultSettingValue string
 * converted to the property's type, so "1000000" becomes a uint and "True" a bool. Changes persist
 * only when Save is called on Default. Each getter unboxes with a direct cast, so an entry written
 * through the indexer must hold exactly the declared type, or the read throws
 * InvalidCastException.
 */
namespace FenreVan.Controls.Properties {
    
    /// <summary>
    /// User settings of the file recorder and the recorder chart, loaded by their OpenProperties
    /// and saved by their SaveProperties. Enum values are kept as Int16; the defaults are the
    /// classes' own.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Synchronized wraps the single instance so that access from different threads is
        /// serialized. Every caller shares this object through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The setter takes only short, so an enum value has to be cast to short before storing and
        /// cast back after reading.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public short FileRecorder_DecimalSymbol {
            get { return ((short)(this["FileRecorder_DecimalSymbol"])); }
            set { this["FileRecorder_DecimalSymbol"] = value; }
        }
        
        /// <summary>
        /// The default is a single semicolon. Being a string, a separator of several characters can
        /// also be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(";")]
        public string FileRecorder_EntrySeparator {
            get { return ((string)(this["FileRecorder_EntrySeparator"])); }
            set { this["FileRecorder_EntrySeparator"] = value; }
        }
        
        /// <summary>
        /// Another enum kept as short. Its default is 2, not 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public short FileRecorder_FileNameFormat {
            get { return ((short)(this["FileRecorder_FileNameFormat"])); }
            set { this["FileRecorder_FileNameFormat"] = value; }
        }
        
        /// <summary>
        /// The default is the literal text rec.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("rec")]
        public string FileRecorder_FileNamePrefix {
            get { return ((string)(this["FileRecorder_FileNamePrefix"])); }
            set { this["FileRecorder_FileNamePrefix"] = value; }
        }
        
        /// <summary>
        /// Enum kept as short, defaulting to 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public short FileRecorder_OverwriteBehaviour {
            get { return ((short)(this["FileRecorder_OverwriteBehaviour"])); }
            set { this["FileRecorder_OverwriteBehaviour"] = value; }
        }
        
        /// <summary>
        /// A relative default. As a path, the leading .\ resolves against the process's current
        /// directory, which need not be the executable's folder.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".\\RecorderData")]
        public string FileRecorder_RecorderFolder {
            get { return ((string)(this["FileRecorder_RecorderFolder"])); }
            set { this["FileRecorder_RecorderFolder"] = value; }
        }
        
        /// <summary>
        /// The attribute string holds one double-quote character.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\"")]
        public string FileRecorder_TextSeparator {
            get { return ((string)(this["FileRecorder_TextSeparator"])); }
            set { this["FileRecorder_TextSeparator"] = value; }
        }
        
        /// <summary>
        /// The string "False" converts to the bool false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FileRecorder_SplitFile {
            get { return ((bool)(this["FileRecorder_SplitFile"])); }
            set { this["FileRecorder_SplitFile"] = value; }
        }
        
        /// <summary>
        /// As a uint, the default of 1000000 is well within range (up to 4294967295), and no
        /// negative count can be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000000")]
        public uint FileRecorder_SplitMaxSampleCount {
            get { return ((uint)(this["FileRecorder_SplitMaxSampleCount"])); }
            set { this["FileRecorder_SplitMaxSampleCount"] = value; }
        }
        
        /// <summary>
        /// The default is the literal text FileName, not a name built at run time.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FileName")]
        public string FileRecorder_FileName {
            get { return ((string)(this["FileRecorder_FileName"])); }
            set { this["FileRecorder_FileName"] = value; }
        }
        
        /// <summary>
        /// "True" converts to the bool true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RecorderChart_Grid {
            get { return ((bool)(this["RecorderChart_Grid"])); }
            set { this["RecorderChart_Grid"] = value; }
        }
        
        /// <summary>
        /// "1" converts to the double 1.0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double RecorderChart_CustomScale {
            get { return ((double)(this["RecorderChart_CustomScale"])); }
            set { this["RecorderChart_CustomScale"] = value; }
        }
        
        /// <summary>
        /// Enum kept as short, defaulting to 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public short RecorderChart_XAxisUnit {
            get { return ((short)(this["RecorderChart_XAxisUnit"])); }
            set { this["RecorderChart_XAxisUnit"] = value; }
        }
        
        /// <summary>
        /// Defaults to 1000 against a low limit of 0. Nothing in this class keeps the high limit
        /// above the low limit.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double RecorderChart_YAxisHighLimit {
            get { return ((double)(this["RecorderChart_YAxisHighLimit"])); }
            set { this["RecorderChart_YAxisHighLimit"] = value; }
        }
        
        /// <summary>
        /// Defaults to true, alongside stored fixed limits of 0 and 1000.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RecorderChart_YAxisLimitsAutomatic {
            get { return ((bool)(this["RecorderChart_YAxisLimitsAutomatic"])); }
            set { this["RecorderChart_YAxisLimitsAutomatic"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double RecorderChart_YAxisLowLimit {
            get { return ((double)(this["RecorderChart_YAxisLowLimit"])); }
            set { this["RecorderChart_YAxisLowLimit"] = value; }
        }
        
        /// <summary>
        /// Enum kept as short, defaulting to 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short RecorderChart_Style {
            get { return ((short)(this["RecorderChart_Style"])); }
            set { this["RecorderChart_Style"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecorderChart_YAxisName {
            get { return ((string)(this["RecorderChart_YAxisName"])); }
            set { this["RecorderChart_YAxisName"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecorderChart_Title {
            get { return ((string)(this["RecorderChart_Title"])); }
            set { this["RecorderChart_Title"] = value; }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RecorderChart_CustomName {
            get { return ((string)(this["RecorderChart_CustomName"])); }
            set { this["RecorderChart_CustomName"] = value; }
        }
        
        /// <summary>
        /// Enum kept as short, defaulting to 0.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public short RecorderChart_SaveStyle {
            get { return ((short)(this["RecorderChart_SaveStyle"])); }
            set { this["RecorderChart_SaveStyle"] = value; }
        }
        
        /// <summary>
        /// "True" converts to the bool true.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RecorderChart_ShowLegend {
            get { return ((bool)(this["RecorderChart_ShowLegend"])); }
            set { this["RecorderChart_ShowLegend"] = value; }
        }
    }
}
