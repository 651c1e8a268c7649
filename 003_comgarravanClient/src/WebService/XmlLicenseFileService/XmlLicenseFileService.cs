/*
 * Client proxy of the XmlLicenseFileService SOAP web service, with one call: GetLicenseFile posts
 * an XML string as a document-literal request and blocks until the reply, which it returns as an
 * XmlNode.
 */
namespace com.garravan.Client.WebService.XmlLicenseFileService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    
    
    /// <summary>
    /// Client proxy of the XmlLicenseFileService web service; the address is the setting of that name.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XmlLicenseFileServiceSoap", Namespace="http://secure.garravan.com/solo/webservices/")]
    public class XmlLicenseFileService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public XmlLicenseFileService() {
            // Read at construction, so later changes to the setting reach only proxies made after
            // them.
            this.Url = global::PlusManaged.Properties.Settings.Default.PlusManaged_com_garravan_Client_WebService_XmlLicenseFileService_XmlLicenseFileService;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://secure.garravan.com/solo/webservices/GetLicenseFile", RequestNamespace="http://secure.garravan.com/solo/webservices/", ResponseNamespace="http://secure.garravan.com/solo/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetLicenseFile(string xml) {
            // The name passed to Invoke must equal the method's own name, since the base looks up
            // the method's SOAP attribute by it; results[0] holds the return value.
            object[] results = this.Invoke("GetLicenseFile", new object[] {
                        xml});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
