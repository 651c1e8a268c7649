namespace com.garravan.Client.WebService.XmlLicenseService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Xml;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XmlLicenseServiceSoap", Namespace="http://secure.garravan.com/solo/webservices/")]
    public class XmlLicenseService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback UpdateCheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateCheckSOperationCompleted;
        
        private System.Threading.SendOrPostCallback InfoCheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback InfoCheckSOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateRegistrationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateRegistrationSOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterSOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateRegistrationOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateRegistrationSOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateActivationFieldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddSOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateUserDefinedFieldsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateUserDefinedFieldsSOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public event UpdateCheckCompletedEventHandler UpdateCheckCompleted;
        
        public event UpdateCheckSCompletedEventHandler UpdateCheckSCompleted;
        
        public event InfoCheckCompletedEventHandler InfoCheckCompleted;
        
        public event InfoCheckSCompletedEventHandler InfoCheckSCompleted;
        
        public event ValidateRegistrationCompletedEventHandler ValidateRegistrationCompleted;
        
        public event ValidateRegistrationSCompletedEventHandler ValidateRegistrationSCompleted;
        
        public event RegisterCompletedEventHandler RegisterCompleted;
        
        public event RegisterSCompletedEventHandler RegisterSCompleted;
        
        public event UpdateRegistrationCompletedEventHandler UpdateRegistrationCompleted;
        
        public event UpdateRegistrationSCompletedEventHandler UpdateRegistrationSCompleted;
        
        public event UpdateActivationFieldsCompletedEventHandler UpdateActivationFieldsCompleted;
        
        public event AddCompletedEventHandler AddCompleted;
        
        public event AddSCompletedEventHandler AddSCompleted;
        
        public event UpdateUserDefinedFieldsCompletedEventHandler UpdateUserDefinedFieldsCompleted;
        
        public event UpdateUserDefinedFieldsSCompletedEventHandler UpdateUserDefinedFieldsSCompleted;
        
        public XmlLicenseService() {
            this.Url = global::PlusManaged.Properties.Settings.Default.PLUSManaged_com_garravan_Client_WebService_XmlLicenseService_XmlLicenseService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateCheck", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateCheck(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("UpdateCheck", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateCheckAsync(System.Xml.XmlNode xml) {
            this.UpdateCheckAsync(xml, null);
        }
        
        public void UpdateCheckAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.UpdateCheckOperationCompleted == null)) {
                this.UpdateCheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateCheckOperationCompleted);
            }
            this.InvokeAsync("UpdateCheck", new object[] {
                        xml}, this.UpdateCheckOperationCompleted, userState);
        }
        
        private void OnUpdateCheckOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateCheckS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateCheckS(string xml) {
            object[] results = this.Invoke("UpdateCheckS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateCheckSAsync(string xml) {
            this.UpdateCheckSAsync(xml, null);
        }
        
        public void UpdateCheckSAsync(string xml, object userState) {
            if ((this.UpdateCheckSOperationCompleted == null)) {
                this.UpdateCheckSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateCheckSOperationCompleted);
            }
            this.InvokeAsync("UpdateCheckS", new object[] {
                        xml}, this.UpdateCheckSOperationCompleted, userState);
        }
        
        private void OnUpdateCheckSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/InfoCheck", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode InfoCheck(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("InfoCheck", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void InfoCheckAsync(System.Xml.XmlNode xml) {
            this.InfoCheckAsync(xml, null);
        }
        
        public void InfoCheckAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.InfoCheckOperationCompleted == null)) {
                this.InfoCheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInfoCheckOperationCompleted);
            }
            this.InvokeAsync("InfoCheck", new object[] {
                        xml}, this.InfoCheckOperationCompleted, userState);
        }
        
        private void OnInfoCheckOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/InfoCheckS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode InfoCheckS(string xml) {
            object[] results = this.Invoke("InfoCheckS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void InfoCheckSAsync(string xml) {
            this.InfoCheckSAsync(xml, null);
        }
        
        public void InfoCheckSAsync(string xml, object userState) {
            if ((this.InfoCheckSOperationCompleted == null)) {
                this.InfoCheckSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInfoCheckSOperationCompleted);
            }
            this.InvokeAsync("InfoCheckS", new object[] {
                        xml}, this.InfoCheckSOperationCompleted, userState);
        }
        
        private void OnInfoCheckSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/ValidateRegistration", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode ValidateRegistration(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("ValidateRegistration", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void ValidateRegistrationAsync(System.Xml.XmlNode xml) {
            this.ValidateRegistrationAsync(xml, null);
        }
        
        public void ValidateRegistrationAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.ValidateRegistrationOperationCompleted == null)) {
                this.ValidateRegistrationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateRegistrationOperationCompleted);
            }
            this.InvokeAsync("ValidateRegistration", new object[] {
                        xml}, this.ValidateRegistrationOperationCompleted, userState);
        }
        
        private void OnValidateRegistrationOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/ValidateRegistrationS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode ValidateRegistrationS(string xml) {
            object[] results = this.Invoke("ValidateRegistrationS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void ValidateRegistrationSAsync(string xml) {
            this.ValidateRegistrationSAsync(xml, null);
        }
        
        public void ValidateRegistrationSAsync(string xml, object userState) {
            if ((this.ValidateRegistrationSOperationCompleted == null)) {
                this.ValidateRegistrationSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateRegistrationSOperationCompleted);
            }
            this.InvokeAsync("ValidateRegistrationS", new object[] {
                        xml}, this.ValidateRegistrationSOperationCompleted, userState);
        }
        
        private void OnValidateRegistrationSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/Register", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode Register(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("Register", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void RegisterAsync(System.Xml.XmlNode xml) {
            this.RegisterAsync(xml, null);
        }
        
        public void RegisterAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.RegisterOperationCompleted == null)) {
                this.RegisterOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterOperationCompleted);
            }
            this.InvokeAsync("Register", new object[] {
                        xml}, this.RegisterOperationCompleted, userState);
        }
        
        private void OnRegisterOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/RegisterS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode RegisterS(string xml) {
            object[] results = this.Invoke("RegisterS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void RegisterSAsync(string xml) {
            this.RegisterSAsync(xml, null);
        }
        
        public void RegisterSAsync(string xml, object userState) {
            if ((this.RegisterSOperationCompleted == null)) {
                this.RegisterSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterSOperationCompleted);
            }
            this.InvokeAsync("RegisterS", new object[] {
                        xml}, this.RegisterSOperationCompleted, userState);
        }
        
        private void OnRegisterSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateRegistration", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateRegistration(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("UpdateRegistration", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateRegistrationAsync(System.Xml.XmlNode xml) {
            this.UpdateRegistrationAsync(xml, null);
        }
        
        public void UpdateRegistrationAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.UpdateRegistrationOperationCompleted == null)) {
                this.UpdateRegistrationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateRegistrationOperationCompleted);
            }
            this.InvokeAsync("UpdateRegistration", new object[] {
                        xml}, this.UpdateRegistrationOperationCompleted, userState);
        }
        
        private void OnUpdateRegistrationOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateRegistrationS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateRegistrationS(string xml) {
            object[] results = this.Invoke("UpdateRegistrationS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateRegistrationSAsync(string xml) {
            this.UpdateRegistrationSAsync(xml, null);
        }
        
        public void UpdateRegistrationSAsync(string xml, object userState) {
            if ((this.UpdateRegistrationSOperationCompleted == null)) {
                this.UpdateRegistrationSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateRegistrationSOperationCompleted);
            }
            this.InvokeAsync("UpdateRegistrationS", new object[] {
                        xml}, this.UpdateRegistrationSOperationCompleted, userState);
        }
        
        private void OnUpdateRegistrationSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateActivationFields", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateActivationFields(string xml) {
            object[] results = this.Invoke("UpdateActivationFields", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateActivationFieldsAsync(string xml) {
            this.UpdateActivationFieldsAsync(xml, null);
        }
        
        public void UpdateActivationFieldsAsync(string xml, object userState) {
            if ((this.UpdateActivationFieldsOperationCompleted == null)) {
                this.UpdateActivationFieldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateActivationFieldsOperationCompleted);
            }
            this.InvokeAsync("UpdateActivationFields", new object[] {
                        xml}, this.UpdateActivationFieldsOperationCompleted, userState);
        }
        
        private void OnUpdateActivationFieldsOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/Add", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode Add(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("Add", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void AddAsync(System.Xml.XmlNode xml) {
            this.AddAsync(xml, null);
        }
        
        public void AddAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.AddOperationCompleted == null)) {
                this.AddOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddOperationCompleted);
            }
            this.InvokeAsync("Add", new object[] {
                        xml}, this.AddOperationCompleted, userState);
        }
        
        private void OnAddOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/AddS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode AddS(string xml) {
            object[] results = this.Invoke("AddS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void AddSAsync(string xml) {
            this.AddSAsync(xml, null);
        }
        
        public void AddSAsync(string xml, object userState) {
            if ((this.AddSOperationCompleted == null)) {
                this.AddSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddSOperationCompleted);
            }
            this.InvokeAsync("AddS", new object[] {
                        xml}, this.AddSOperationCompleted, userState);
        }
        
        private void OnAddSOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateUserDefinedFields", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateUserDefinedFields(System.Xml.XmlNode xml) {
            object[] results = this.Invoke("UpdateUserDefinedFields", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateUserDefinedFieldsAsync(System.Xml.XmlNode xml) {
            this.UpdateUserDefinedFieldsAsync(xml, null);
        }
        
        public void UpdateUserDefinedFieldsAsync(System.Xml.XmlNode xml, object userState) {
            if ((this.UpdateUserDefinedFieldsOperationCompleted == null)) {
                this.UpdateUserDefinedFieldsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateUserDefinedFieldsOperationCompleted);
            }
            this.InvokeAsync("UpdateUserDefinedFields", new object[] {
                        xml}, this.UpdateUserDefinedFieldsOperationCompleted, userState);
        }
        
        private void OnUpdateUserDefinedFieldsOperationCompleted(object arg) {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/UpdateUserDefinedFieldsS", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode UpdateUserDefinedFieldsS(string xml) {
            object[] results = this.Invoke("UpdateUserDefinedFieldsS", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        public void UpdateUserDefinedFieldsSAsync(string xml) {
            this.UpdateUserDefinedFieldsSAsync(xml, null);
        }
        
        public void UpdateUserDefinedFieldsSAsync(string xml, object userState) {
            if ((this.UpdateUserDefinedFieldsSOperationCompleted == null)) {
                this.UpdateUserDefinedFieldsSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateUserDefinedFieldsSOperationCompleted);
            }
            this.InvokeAsync("UpdateUserDefinedFieldsS", new object[] {
                        xml}, this.UpdateUserDefinedFieldsSOperationCompleted, userState);
        }
        
        private void OnUpdateUserDefinedFieldsSOperationCompleted(object arg) {
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
