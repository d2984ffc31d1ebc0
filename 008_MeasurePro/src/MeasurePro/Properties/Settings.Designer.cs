namespace MeasurePro.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DockingLayoutState {
            get {
                return ((string)(this["DockingLayoutState"]));
            }
            set {
                this["DockingLayoutState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstTimeStartAfterInstallation {
            get {
                return ((bool)(this["FirstTimeStartAfterInstallation"]));
            }
            set {
                this["FirstTimeStartAfterInstallation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ExitedGracefullyCode {
            get {
                return ((int)(this["ExitedGracefullyCode"]));
            }
            set {
                this["ExitedGracefullyCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string OutlierRejectionType {
            get {
                return ((string)(this["OutlierRejectionType"]));
            }
            set {
                this["OutlierRejectionType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double DevicePositionDuplicateDistance {
            get {
                return ((double)(this["DevicePositionDuplicateDistance"]));
            }
            set {
                this["DevicePositionDuplicateDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public double OutlierRejectionSigmaMultiplierFlaggedPoints {
            get {
                return ((double)(this["OutlierRejectionSigmaMultiplierFlaggedPoints"]));
            }
            set {
                this["OutlierRejectionSigmaMultiplierFlaggedPoints"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ChauvenetMinDistanceFilter {
            get {
                return ((double)(this["ChauvenetMinDistanceFilter"]));
            }
            set {
                this["ChauvenetMinDistanceFilter"] = value;
            }
        }
        
        /// <summary>
        /// Host name in the addresses of the WCF services (RapidScan, RScan main window, SDK API);
        /// empty means this machine's name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WcfHostName {
            get {
                return ((string)(this["WcfHostName"])) == "" ? global::System.Net.Dns.GetHostName() : ((string)(this["WcfHostName"]));
            }
            set {
                this["WcfHostName"] = value;
            }
        }
    }
}
