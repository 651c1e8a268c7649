/*
 * Client proxy of the XmlActivationService SOAP web service: each of its four calls sends one XML
 * string and hands back the XmlNode the service returns. The base, SoapHttpClientProtocol, builds
 * the document-literal request from the attribute on each method, posts it to Url and blocks until
 * the reply arrives; a SOAP fault comes back as a SoapException and a transport failure as a
 * WebException. Url is set once, when the proxy is made, and may be changed on the instance before
 * a call.
 */
namespace com.garravan.Client.WebService.XmlActivationService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    
    
    /// <summary>
    /// Client proxy of the XmlActivationService web service; the address is the setting of that name.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XmlActivationServiceSoap", Namespace="http://secure.garravan.com/solo/webservices/")]
    public class XmlActivationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public XmlActivationService() {
            // The setting is read per instance, so a change to it reaches only proxies made after
            // it.
            this.Url = global::PlusManaged.Properties.Settings.Default.PlusManaged_com_garravan_Client_WebService_XmlActivationService_XmlActivationService;
        }
        
        /// <summary>
        /// The SoapAction and both namespaces must match the service's; Wrapped puts the xml
        /// argument inside an element named after the method.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/ActivateInstallation", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode ActivateInstallation(string xml) {
            // Invoke finds this method's attribute by the name passed here, so the string must
            // stay equal to the method's name.
            object[] results = this.Invoke("ActivateInstallation", new object[] {
                        xml});
            // results[0] is the return value; the cast throws if the reply holds something other
            // than an XmlNode.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/ActivateInstallationLicenseFile", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode ActivateInstallationLicenseFile(string xml) {
            object[] results = this.Invoke("ActivateInstallationLicenseFile", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        /// <summary>
        /// Same call shape as the others; only the action and the method name differ, and they must
        /// change together.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/CheckInstallationStatus", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode CheckInstallationStatus(string xml) {
            object[] results = this.Invoke("CheckInstallationStatus", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/DeactivateInstallation", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode DeactivateInstallation(string xml) {
            object[] results = this.Invoke("DeactivateInstallation", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
