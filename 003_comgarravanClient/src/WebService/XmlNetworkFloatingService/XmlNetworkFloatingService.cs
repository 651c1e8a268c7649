/*
 * Client proxy of the XmlNetworkFloatingService SOAP web service, the transport for
 * floating-licence sessions: OpenSession, PollSession, CheckoutSession, CheckinSession and
 * CloseSession each post one XML string as a document-literal request and block until the reply,
 * returned as an XmlNode. Beyond its base's properties such as Url, the proxy keeps nothing
 * between calls, so it enforces no order among them; the caller decides when each is sent. Faults
 * come back as SoapException and transport failures as WebException.
 */
namespace com.garravan.Client.WebService.XmlNetworkFloatingService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    
    
    /// <summary>
    /// Client proxy of the XmlNetworkFloatingService web service; the address is the setting of that name.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XmlNetworkFloatingServiceSoap", Namespace="http://secure.garravan.com/solo/webservices/")]
    public class XmlNetworkFloatingService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public XmlNetworkFloatingService() {
            // This property name begins PLUSManaged_, not PlusManaged_ as in the other proxies;
            // the name is case-sensitive and must match the settings property exactly.
            this.Url = global::PlusManaged.Properties.Settings.Default.PLUSManaged_com_garravan_Client_WebService_XmlNetworkFloatingService_XmlNetworkFloatingService;
        }
        
        /// <summary>
        /// Each call's SoapAction and namespaces must match the service's definition; only the
        /// action and method name differ from one call to the next, and they change together.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/OpenSession", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode OpenSession(string xml) {
            // Invoke looks up this method's attribute by the name given, so it must equal the
            // method's name.
            object[] results = this.Invoke("OpenSession", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/PollSession", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode PollSession(string xml) {
            object[] results = this.Invoke("PollSession", new object[] {
                        xml});
            // results[0] is the return value; a reply that is not an XmlNode makes the cast throw
            // InvalidCastException.
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/CheckoutSession", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode CheckoutSession(string xml) {
            object[] results = this.Invoke("CheckoutSession", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/CheckinSession", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode CheckinSession(string xml) {
            object[] results = this.Invoke("CheckinSession", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/CloseSession", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode CloseSession(string xml) {
            // A failure of this call reaches the caller as an exception, with no retry in the
            // proxy.
            object[] results = this.Invoke("CloseSession", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
