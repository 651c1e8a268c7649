namespace PlusManaged.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.licensing.example/solo/webservices/XmlActivationService.asmx")]
        public string PlusManaged_com_garravan_Client_WebService_XmlActivationService_XmlActivationService {
            get {
                return ((string)(this["PlusManaged_com_garravan_Client_WebService_XmlActivationService_XmlActivationService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.licensing.example/solo/webservices/XmlLicenseFileService.asmx")]
        public string PlusManaged_com_garravan_Client_WebService_XmlLicenseFileService_XmlLicenseFileService {
            get {
                return ((string)(this["PlusManaged_com_garravan_Client_WebService_XmlLicenseFileService_XmlLicenseFileService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.licensing.example/solo/webservices/XmlLicenseService.asmx")]
        public string PLUSManaged_com_garravan_Client_WebService_XmlLicenseService_XmlLicenseService {
            get {
                return ((string)(this["PLUSManaged_com_garravan_Client_WebService_XmlLicenseService_XmlLicenseService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.licensing.example/solo/webservices/XmlNetworkFloatingService.asmx")]
        public string PLUSManaged_com_garravan_Client_WebService_XmlNetworkFloatingService_XmlNetworkFloatingService {
            get {
                return ((string)(this["PLUSManaged_com_garravan_Client_WebService_XmlNetworkFloatingService_XmlNetworkFloatingService"]));
            }
        }
    }
}
