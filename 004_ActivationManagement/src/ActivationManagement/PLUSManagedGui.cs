/*
 * Builds SOAP client objects for four licensing web services and runs a single license management
 * request through them. WebServiceFactory points each new client at its configured URI. When proxy
 * use is enabled and the shared connection information says a proxy is needed, it attaches that
 * proxy, prompting for credentials until a test request passes. LicenseManagementAction is created
 * from form fields or parsed from XML, then Execute runs it against the GUI's ApplicationLicense
 * and records success, the error and any new license content.
 * LicenseManagementActionCompleteEventArgs exposes the executed action to handlers, whose writes
 * to LastError and PostProcessingSuccessful change what the action later reports.
 */
using System;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using ActivationManagement;
using com.garravan.Client;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Gui;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlActivationService;
using com.garravan.Client.WebService.XmlLicenseFileService;
using com.garravan.Client.WebService.XmlLicenseService;
using com.garravan.Client.WebService.XmlNetworkFloatingService;
namespace ActivationManagement
{
	/// <summary>
	/// Holds endpoint URIs, proxy settings and one lazily created InternetConnectionInformation
	/// that every service object it creates shares.
	/// </summary>
	internal class WebServiceFactory
	{
		/// <summary>
		/// Stays null until ConnectionInformation is first read; CheckConnection checks this field
		/// directly to tell whether that has happened.
		/// </summary>
		private InternetConnectionInformation connectionInformation;

		/// <summary>
		/// Null means no credentials are held yet, and ConfigureProxy prompts only while it is
		/// null. Once set, later service objects reuse these credentials without a new test.
		/// </summary>
		private NetworkCredential proxyCredentials;

		/// <summary>
		/// When false, the Create methods skip ConfigureProxy entirely, so they never return null
		/// and never set a proxy.
		/// </summary>
		private bool proxyEnabled = true;

		private int timeout = 10000;

		/// <summary>
		/// CreateNewXmlActivationServiceObject reads xmlActivationServiceUri, not this field, so
		/// changing it through SetActivationUri does not move where activation calls go.
		/// </summary>
		private Uri activationUri = new Uri("https://secure.licensing.example/solo/webservices/XmlActivationService.asmx");

		private Uri manualRequestUri = new Uri("https://secure.licensing.example/solo/customers/ManualRequest.aspx");

		private Uri xmlActivationServiceUri = new Uri("https://secure.licensing.example/solo/webservices/XmlActivationService.asmx");

		private Uri xmlLicenseFileServiceUri = new Uri("https://secure.licensing.example/solo/webservices/XmlLicenseFileService.asmx");

		private Uri xmlLicenseServiceUri = new Uri("https://secure.licensing.example/solo/webservices/XmlLicenseService.asmx");

		private Uri xmlNetworkFloatingServiceUri = new Uri("https://secure.licensing.example/solo/webservices/XmlNetworkFloatingService.asmx");

		/// <summary>
		/// Created on first access, so a factory keeps one instance whose Proxy, along with the
		/// credentials stored on it, is handed to every service object.
		/// </summary>
		internal InternetConnectionInformation ConnectionInformation
		{
			get
			{
				if (null == this.connectionInformation)
				{
					this.connectionInformation = new InternetConnectionInformation();
				}
				return this.connectionInformation;
			}
		}

		internal Uri ManualRequestUri
		{
			get
			{
				return this.manualRequestUri;
			}
			set
			{
				this.manualRequestUri = value;
			}
		}

		internal NetworkCredential ProxyAuthenticationCredentials
		{
			get
			{
				return this.proxyCredentials;
			}
		}

		internal Uri XmlActivationServiceUri
		{
			get
			{
				return this.xmlActivationServiceUri;
			}
			set
			{
				this.xmlActivationServiceUri = value;
			}
		}

		internal Uri XmlLicenseFileServiceUri
		{
			get
			{
				return this.xmlLicenseFileServiceUri;
			}
			set
			{
				this.xmlLicenseFileServiceUri = value;
			}
		}

		internal Uri XmlLicenseServiceUri
		{
			get
			{
				return this.xmlLicenseServiceUri;
			}
			set
			{
				this.xmlLicenseServiceUri = value;
			}
		}

		internal Uri XmlNetworkFloatingServiceUri
		{
			get
			{
				return this.xmlNetworkFloatingServiceUri;
			}
			set
			{
				this.xmlNetworkFloatingServiceUri = value;
			}
		}

		internal WebServiceFactory()
		{
		}

		/// <summary>
		/// Sets the client's Url from the URI, then lets ConfigureProxy attach a proxy. Returns
		/// null only if the user cancels the proxy credential prompt; the action methods turn that
		/// null into error 9100.
		/// </summary>
		internal XmlActivationService CreateNewXmlActivationServiceObject()
		{
			XmlActivationService xmlActivationService = new XmlActivationService();
			xmlActivationService.Url = this.xmlActivationServiceUri.AbsoluteUri;
			// A ref parameter needs a variable of exactly SoapHttpClientProtocol, hence this
			// upcast local.
			SoapHttpClientProtocol soapHttpClientProtocol = xmlActivationService;
			// The && short-circuits, so with proxy use disabled no prompt appears and the client
			// keeps its default proxy.
			if (this.GetProxyEnabled() && !this.ConfigureProxy(ref soapHttpClientProtocol))
			{
				return null;
			}
			// The downcast succeeds because ConfigureProxy only sets the Proxy property and never
			// assigns a different object to the reference.
			return (XmlActivationService)soapHttpClientProtocol;
		}

		/// <summary>
		/// Same steps as CreateNewXmlActivationServiceObject, using the license file service URI.
		/// </summary>
		internal XmlLicenseFileService CreateNewXmlLicenseFileServiceObject()
		{
			XmlLicenseFileService xmlLicenseFileService = new XmlLicenseFileService();
			xmlLicenseFileService.Url = this.xmlLicenseFileServiceUri.AbsoluteUri;
			SoapHttpClientProtocol soapHttpClientProtocol = xmlLicenseFileService;
			if (this.GetProxyEnabled() && !this.ConfigureProxy(ref soapHttpClientProtocol))
			{
				return null;
			}
			return (XmlLicenseFileService)soapHttpClientProtocol;
		}

		/// <summary>
		/// Same steps as CreateNewXmlActivationServiceObject, using the license service URI.
		/// </summary>
		internal XmlLicenseService CreateNewXmlLicenseServiceObject()
		{
			XmlLicenseService xmlLicenseService = new XmlLicenseService();
			xmlLicenseService.Url = this.XmlLicenseServiceUri.AbsoluteUri;
			SoapHttpClientProtocol soapHttpClientProtocol = xmlLicenseService;
			if (this.GetProxyEnabled() && !this.ConfigureProxy(ref soapHttpClientProtocol))
			{
				return null;
			}
			return (XmlLicenseService)soapHttpClientProtocol;
		}

		/// <summary>
		/// Same steps as CreateNewXmlActivationServiceObject, using the network floating service
		/// URI.
		/// </summary>
		internal XmlNetworkFloatingService CreateNewXmlNetworkFloatingServiceObject()
		{
			XmlNetworkFloatingService xmlNetworkFloatingService = new XmlNetworkFloatingService();
			xmlNetworkFloatingService.Url = this.XmlNetworkFloatingServiceUri.AbsoluteUri;
			SoapHttpClientProtocol soapHttpClientProtocol = xmlNetworkFloatingService;
			if (this.GetProxyEnabled() && !this.ConfigureProxy(ref soapHttpClientProtocol))
			{
				return null;
			}
			return (XmlNetworkFloatingService)soapHttpClientProtocol;
		}

		/// <summary>
		/// Shows the credentials dialog modally. Any result other than OK, such as Cancel or
		/// closing it, returns false and stores nothing, so the credentials stay null after
		/// ConfigureProxy's reset.
		/// </summary>
		private bool PromptForProxyCredentials()
		{
			bool result;
			using (ProxyCredentialsForm proxyCredentialsForm = new ProxyCredentialsForm())
			{
				if (DialogResult.OK != proxyCredentialsForm.ShowDialog())
				{
					result = false;
				}
				else
				{
					// Stored before returning so that ConfigureProxy can read the new credentials
					// through ProxyAuthenticationCredentials.
					this.SetProxyCredentials(proxyCredentialsForm.GetCredentials());
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false only when the user cancels the credentials prompt. If no proxy is
		/// required, it returns true and leaves service.Proxy untouched. If authentication is
		/// needed and no credentials are held, it repeats prompt-and-test until a test request
		/// passes.
		/// </summary>
		private bool ConfigureProxy(ref SoapHttpClientProtocol service)
		{
			if (this.ConnectionInformation.ProxyRequired)
			{
				if (this.ConnectionInformation.ProxyAuthenticationRequired)
				{
					if (null == this.ProxyAuthenticationCredentials)
					{
						while (true)
						{
							// Cleared at the start of each attempt so a cancelled prompt leaves no
							// rejected credentials behind. The next Create call then prompts
							// again.
							this.ResetProxyAuthenticationCredentials();
							if (!this.PromptForProxyCredentials())
							{
								return false;
							}
							// Assigned to the shared Proxy before the test, so RunTestRequest uses
							// them and every later service object gets a proxy that carries them.
							this.ConnectionInformation.Proxy.Credentials = this.ProxyAuthenticationCredentials;
							// A failed test loops back to the prompt. The loop ends only on a
							// passing test or a cancelled dialog.
							if (this.ConnectionInformation.RunTestRequest())
							{
								break;
							}
						}
					}
				}
				// Each service object receives the same Proxy instance from the shared connection
				// information.
				service.Proxy = this.ConnectionInformation.Proxy;
			}
			return true;
		}

		internal int GetTimeout()
		{
			return this.timeout;
		}

		internal void SetTimeout(int value)
		{
			this.timeout = value;
		}

		internal Uri GetActivationUri()
		{
			return this.activationUri;
		}

		internal void SetActivationUri(Uri value)
		{
			this.activationUri = value;
		}

		internal bool GetProxyEnabled()
		{
			return this.proxyEnabled;
		}

		internal void SetProxyEnabled(bool value)
		{
			this.proxyEnabled = value;
		}

		internal void SetProxyCredentials(NetworkCredential value)
		{
			this.proxyCredentials = value;
		}

		/// <summary>
		/// Runs a test request only if the connection information already exists. On the first
		/// call, it just creates the instance and returns that fresh object's IsConnected without
		/// running a test.
		/// </summary>
		internal bool CheckConnection()
		{
			if (null != this.connectionInformation)
			{
				this.ConnectionInformation.RunTestRequest();
			}
			return this.ConnectionInformation.IsConnected;
		}

		/// <summary>
		/// Forces the next ConfigureProxy that needs authentication to prompt again.
		/// </summary>
		internal void ResetProxyAuthenticationCredentials()
		{
			this.SetProxyCredentials(null);
		}
	}
}
namespace ActivationManagement
{
	/// <summary>
	/// One license management request. Inputs are set through the Set methods by CreateFromForm or
	/// ParseActionXml; Execute fills ProcessedSuccessfully, LastError, NewLicenseContent and the
	/// trigger code outputs.
	/// </summary>
	internal class LicenseManagementAction
	{
		/// <summary>
		/// Starts true and is changed only through the property, for example by an event handler.
		/// When false, ToString prints error details even if Execute succeeded.
		/// </summary>
		private bool postProcessingSuccessful = true;

		private bool processedSuccessfully;

		/// <summary>
		/// Error number 0 until a failing step copies in the license's LastError or creates error
		/// 9100.
		/// </summary>
		private LicenseError lastError = new LicenseError(0);

		private int triggerActivationCode1;

		private int triggerActivationCode2;

		private int licenseId;

		private int triggerCodeNumber;

		private int triggerCodeEventData;

		private int userCode1;

		private int userCode2;

		/// <summary>
		/// Stays OnlineActivation if CreateFromForm finds no action radio button checked.
		/// </summary>
		private LicenseManagementActionTypes actionType = LicenseManagementActionTypes.OnlineActivation;

		private LicensingGui licensingGui;

		private string installationId = "";

		private string installationName = "";

		private string responseText = "";

		private string newLicenseContent = "";

		private string password = "";

		internal LicenseManagementActionTypes ActionType
		{
			get
			{
				return this.actionType;
			}
		}

		internal LicenseError LastError
		{
			get
			{
				return this.lastError;
			}
			set
			{
				this.lastError = value;
			}
		}

		internal int LicenseID
		{
			get
			{
				return this.licenseId;
			}
		}

		internal string NewLicenseContent
		{
			get
			{
				return this.newLicenseContent;
			}
		}

		internal string Password
		{
			get
			{
				return this.password;
			}
		}

		internal bool PostProcessingSuccessful
		{
			get
			{
				return this.postProcessingSuccessful;
			}
			set
			{
				this.postProcessingSuccessful = value;
			}
		}

		internal bool ProcessedSuccessfully
		{
			get
			{
				return this.processedSuccessfully;
			}
		}

		internal int TriggerCodeEventData
		{
			get
			{
				return this.triggerCodeEventData;
			}
		}

		internal int TriggerCodeNumber
		{
			get
			{
				return this.triggerCodeNumber;
			}
		}

		/// <summary>
		/// Private, so instances come only from CreateFromForm or ParseActionXml.
		/// </summary>
		private LicenseManagementAction(LicensingGui gui)
		{
			this.licensingGui = gui;
		}

		/// <summary>
		/// Each branch's result becomes processedSuccessfully. An ActionType outside the listed
		/// cases, which ParseActionXml can produce from any integer, matches nothing and leaves
		/// processedSuccessfully false.
		/// </summary>
		internal void Execute()
		{
			switch (this.ActionType)
			{
			case LicenseManagementActionTypes.OnlineActivation:
				this.processedSuccessfully = this.ActivateOnline();
				break;
			case LicenseManagementActionTypes.OnlineRefresh:
				this.processedSuccessfully = this.RefreshOnline();
				break;
			case LicenseManagementActionTypes.OnlineDeactivation:
				this.processedSuccessfully = this.DeactivateOnline();
				break;
			case LicenseManagementActionTypes.ManualActivation:
			case LicenseManagementActionTypes.ManualRefresh:
			case LicenseManagementActionTypes.ManualDeactivation:
				this.processedSuccessfully = this.ProcessManualResponse();
				break;
			case LicenseManagementActionTypes.ManualTriggerCode:
				this.processedSuccessfully = this.ValidateTriggerCode();
				break;
			}
		}

		/// <summary>
		/// A null service object means the proxy prompt was cancelled, which is reported as error
		/// 9100. On success, copies back the installation ID and name the license now holds and
		/// keeps the returned session license file.
		/// </summary>
		private bool ActivateOnline()
		{
			string sessionLicenseFile = "";
			XmlActivationService xmlActivationService = this.licensingGui.GetServiceGateway().CreateNewXmlActivationServiceObject();
			if (null == xmlActivationService)
			{
				this.LastError = new LicenseError(9100);
				return false;
			}
			// Must precede the activation call so that the name typed by the user is on the
			// license when it activates.
			this.licensingGui.ApplicationLicense.InstallationName = this.GetInstallationName();
			if (!this.licensingGui.ApplicationLicense.ActivateInstallationLicenseFile(this.LicenseID, this.Password, xmlActivationService, ref sessionLicenseFile))
			{
				this.LastError = this.licensingGui.ApplicationLicense.LastError;
				return false;
			}
			this.SetInstallationId(this.licensingGui.ApplicationLicense.InstallationID);
			this.SetInstallationName(this.licensingGui.ApplicationLicense.InstallationName);
			this.SetNewLicenseContent(sessionLicenseFile);
			return true;
		}

		internal string GetInstallationId()
		{
			return this.installationId;
		}

		internal void SetInstallationId(string value)
		{
			this.installationId = value;
		}

		internal string GetInstallationName()
		{
			return this.installationName;
		}

		internal void SetInstallationName(string value)
		{
			this.installationName = value;
		}

		internal void SetLicenseId(int value)
		{
			this.licenseId = value;
		}

		internal string GetResponseText()
		{
			return this.responseText;
		}

		internal void SetResponseText(string value)
		{
			this.responseText = value;
		}

		internal void SetNewLicenseContent(string value)
		{
			this.newLicenseContent = value;
		}

		internal void SetPassword(string value)
		{
			this.password = value;
		}

		internal void SetActionType(LicenseManagementActionTypes value)
		{
			this.actionType = value;
		}

		/// <summary>
		/// Treats error 9102 as success: LastError stays set, but the method returns true and
		/// stores whatever RefreshLicense left in sessionLicenseFile, which is empty if it assigned
		/// nothing.
		/// </summary>
		private bool RefreshOnline()
		{
			string sessionLicenseFile = "";
			XmlLicenseFileService xmlLicenseFileService = this.licensingGui.GetServiceGateway().CreateNewXmlLicenseFileServiceObject();
			if (null == xmlLicenseFileService)
			{
				this.LastError = new LicenseError(9100);
				return false;
			}
			if (!this.licensingGui.ApplicationLicense.RefreshLicense(xmlLicenseFileService, ref sessionLicenseFile))
			{
				this.LastError = this.licensingGui.ApplicationLicense.LastError;
				// For example, ErrorNumber 9102 falls through to store the content and return
				// true, while any other number returns false.
				if (9102 != this.licensingGui.ApplicationLicense.LastError.ErrorNumber)
				{
					return false;
				}
			}
			this.SetNewLicenseContent(sessionLicenseFile);
			return true;
		}

		internal int GetUserCode1()
		{
			return this.userCode1;
		}

		internal void SetUserCode1(int value)
		{
			this.userCode1 = value;
		}

		internal int GetUserCode2()
		{
			return this.userCode2;
		}

		internal void SetUserCode2(int value)
		{
			this.userCode2 = value;
		}

		/// <summary>
		/// Failure with error 9102 and extended error 5016 counts as success, and LastError is not
		/// copied in that case. Success stores empty license content.
		/// </summary>
		private bool DeactivateOnline()
		{
			XmlActivationService xmlActivationService = this.licensingGui.GetServiceGateway().CreateNewXmlActivationServiceObject();
			if (null == xmlActivationService)
			{
				this.LastError = new LicenseError(9100);
				return false;
			}
			if (!this.licensingGui.ApplicationLicense.DeactivateInstallation(xmlActivationService))
			{
				// Both numbers must match; for example, 9102 with extended 5008 returns false with
				// the error recorded.
				if (9102 != this.licensingGui.ApplicationLicense.LastError.ErrorNumber || 5016 != this.licensingGui.ApplicationLicense.LastError.ExtendedErrorNumber)
				{
					this.LastError = this.licensingGui.ApplicationLicense.LastError;
					return false;
				}
			}
			this.SetNewLicenseContent("");
			return true;
		}

		/// <summary>
		/// Feeds the pasted response text to the license method matching ActionType. Content is
		/// stored even when processing fails, and deactivation never fills sessionLicenseFile, so
		/// its content is always empty. LastError is copied only on failure.
		/// </summary>
		private bool ProcessManualResponse()
		{
			bool result = true;
			string sessionLicenseFile = "";
			switch (this.ActionType)
			{
			case LicenseManagementActionTypes.ManualActivation:
				result = this.licensingGui.ApplicationLicense.ProcessActivateInstallationLicenseFileResponse(this.GetResponseText(), ref sessionLicenseFile);
				break;
			case LicenseManagementActionTypes.ManualRefresh:
				result = this.licensingGui.ApplicationLicense.ProcessLicenseRefreshResponse(this.GetResponseText(), ref sessionLicenseFile);
				break;
			case LicenseManagementActionTypes.ManualDeactivation:
				result = this.licensingGui.ApplicationLicense.ProcessDeactivateInstallationResponse(this.GetResponseText());
				break;
			}
			this.SetNewLicenseContent(sessionLicenseFile);
			if (!result)
			{
				this.LastError = this.licensingGui.ApplicationLicense.LastError;
			}
			return result;
		}

		/// <summary>
		/// Uses the four codes entered on the form plus the two seeds held by the GUI.
		/// </summary>
		private bool ValidateTriggerCode()
		{
			// The trigger code number and event data are written through out parameters, so they
			// can be read from the action after Execute.
			return PLUS4Methods.ValidateTriggerCode(this.GetTriggerActivationCode1(), this.GetTriggerActivationCode2(), this.GetUserCode1(), this.GetUserCode2(), this.licensingGui.TriggerCodeSeed, this.licensingGui.RegKey2Seed, out this.triggerCodeNumber, out this.triggerCodeEventData);
		}

		internal int GetTriggerActivationCode1()
		{
			return this.triggerActivationCode1;
		}

		internal void SetTriggerActivationCode1(int value)
		{
			this.triggerActivationCode1 = value;
		}

		internal int GetTriggerActivationCode2()
		{
			return this.triggerActivationCode2;
		}

		internal void SetTriggerActivationCode2(int value)
		{
			this.triggerActivationCode2 = value;
		}

		/// <summary>
		/// Builds an action from the current form. A License ID that is not an integer becomes 0,
		/// and the installation ID comes from the current license rather than the form. The trigger
		/// code radio button wins over all others; otherwise the this-computer radio button selects
		/// online or manual handling.
		/// </summary>
		internal static LicenseManagementAction CreateFromForm(LicensingGui gui, LicenseManagementForm form)
		{
			int result = 0;
			LicenseManagementAction action = new LicenseManagementAction(gui);
			if (!int.TryParse(form.actionLicenseIDTextBox.Text, out result))
			{
				result = 0;
			}
			action.SetLicenseId(result);
			action.SetPassword(form.actionPasswordTextBox.Text);
			action.SetInstallationId(gui.ApplicationLicense.InstallationID);
			action.SetInstallationName(form.actionInstallationNameTextBox.Text);
			// Checked first, so the other radio buttons are ignored. Each code that does not parse
			// as an int, for example "12a", becomes 0.
			if (form.actionTriggerCodeRadioButton.Checked)
			{
				action.SetActionType(LicenseManagementActionTypes.ManualTriggerCode);
				int userCode1;
				if (!int.TryParse(form.triggerCodeUserCode1TextBox.Text, out userCode1))
				{
					userCode1 = 0;
				}
				int userCode2;
				if (!int.TryParse(form.triggerCodeUserCode2TextBox.Text, out userCode2))
				{
					userCode2 = 0;
				}
				int activationCode1;
				if (!int.TryParse(form.triggerCodeActivationCode1TextBox.Text, out activationCode1))
				{
					activationCode1 = 0;
				}
				int activationCode2;
				if (!int.TryParse(form.triggerCodeActivationCode2TextBox.Text, out activationCode2))
				{
					activationCode2 = 0;
				}
				action.SetUserCode1(userCode1);
				action.SetUserCode2(userCode2);
				action.SetTriggerActivationCode1(activationCode1);
				action.SetTriggerActivationCode2(activationCode2);
				return action;
			}
			if (form.actionThisComputerRadioButton.Checked)
			{
				if (form.actionActivateRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.OnlineActivation);
					return action;
				}
				if (form.actionRefreshRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.OnlineRefresh);
					return action;
				}
				if (form.actionDeactivateRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.OnlineDeactivation);
				}
				// With none of activate, refresh or deactivate checked, the type stays at the
				// OnlineActivation default.
				return action;
			}
			else
			{
				// Response text is captured only on the manual path, the only one whose Execute
				// reads it.
				action.SetResponseText(form.responseTextBox.Text);
				if (form.actionActivateRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.ManualActivation);
					return action;
				}
				if (form.actionRefreshRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.ManualRefresh);
					return action;
				}
				if (form.actionDeactivateRadioButton.Checked)
				{
					action.SetActionType(LicenseManagementActionTypes.ManualDeactivation);
				}
				return action;
			}
		}

		/// <summary>
		/// Writes the current form's action as XML with the license's session code and the UTC
		/// time. The password, UserCode2, trigger activation codes and response text are left out;
		/// Type is written as the enum's integer value. ParseActionXml reads the same element
		/// names.
		/// </summary>
		internal static string BuildActionXml(LicensingGui gui, LicenseManagementForm form)
		{
			LicenseManagementAction action = LicenseManagementAction.CreateFromForm(gui, form);
			XmlDocument xmlDocument = XmlHelper.CreateDocument("Action");
			XmlHelper.AddNewElement(ref xmlDocument, "SessionCode", gui.ApplicationLicense.CurrentSessionCode);
			XmlHelper.AddNewElement(ref xmlDocument, "DateTimeGenerated", DateTime.UtcNow);
			XmlHelper.AddNewElement(ref xmlDocument, "LicenseID", action.LicenseID);
			XmlHelper.AddNewElement(ref xmlDocument, "InstallationID", action.GetInstallationId());
			XmlHelper.AddNewElement(ref xmlDocument, "InstallationName", action.GetInstallationName());
			XmlHelper.AddNewElement(ref xmlDocument, "Type", (int)action.ActionType);
			XmlHelper.AddNewElement(ref xmlDocument, "UserCode1", action.GetUserCode1());
			return xmlDocument.OuterXml;
		}

		/// <summary>
		/// Returns null for null or empty input or when LoadXml throws XmlException. Parsing also
		/// overwrites the GUI license's CurrentSessionCode with the parsed value.
		/// </summary>
		internal static LicenseManagementAction ParseActionXml(string xml, LicensingGui gui)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return null;
			}
			LicenseManagementAction result = null;
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, LoadXml does not fetch external resources that the document
				// references.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xml);
				string sessionCode = string.Empty;
				string installationId = string.Empty;
				string installationName = string.Empty;
				int licenseId = 0;
				int actionType = 0;
				int userCode = 0;
				DateTime dateTimeGenerated = DateTime.MinValue;
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "SessionCode", ref sessionCode);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "DateTimeGenerated", ref dateTimeGenerated);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "LicenseID", ref licenseId);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "InstallationID", ref installationId);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "InstallationName", ref installationName);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "Type", ref actionType);
				XmlHelper.GetNodeValue(xmlDocument.DocumentElement, "UserCode1", ref userCode);
				result = new LicenseManagementAction(gui);
				// The integer is cast without a range check; a value with no matching case makes
				// Execute do nothing.
				result.SetActionType((LicenseManagementActionTypes)actionType);
				result.SetLicenseId(licenseId);
				result.SetInstallationId(installationId);
				result.SetInstallationName(installationName);
				result.licensingGui.ApplicationLicense.CurrentSessionCode = sessionCode;
				result.SetUserCode1(userCode);
				return result;
			}
			catch (XmlException)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Leaves the password out.
		/// </summary>
		public override string ToString()
		{
			return this.ToString(false);
		}

		/// <summary>
		/// Prints the fields for each type: OnlineActivation always shows License ID,
		/// ManualTriggerCode only when it is above 0, and other types show only the installation
		/// fields. Before Execute runs, processedSuccessfully is false, so the error section
		/// appears with error 0.
		/// </summary>
		public string ToString(bool includePassword)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("ACTION DETAILS");
			stringBuilder.AppendLine("Type of Action: " + this.ActionType.ToString());
			switch (this.ActionType)
			{
			case LicenseManagementActionTypes.OnlineActivation:
				stringBuilder.AppendLine("License ID: " + XmlConvert.ToString(this.LicenseID));
				if (includePassword)
				{
					stringBuilder.AppendLine("Password: " + this.Password);
				}
				if (!string.IsNullOrEmpty(this.GetInstallationId()))
				{
					stringBuilder.AppendLine("Installation ID: " + this.GetInstallationId());
				}
				if (!string.IsNullOrEmpty(this.GetInstallationName()))
				{
					stringBuilder.AppendLine("Installation Name: " + this.GetInstallationName());
				}
				break;
			case LicenseManagementActionTypes.ManualTriggerCode:
				if (this.LicenseID > 0)
				{
					stringBuilder.AppendLine("License ID: " + XmlConvert.ToString(this.LicenseID));
				}
				if (includePassword)
				{
					stringBuilder.AppendLine("Password: " + this.Password);
				}
				if (!string.IsNullOrEmpty(this.GetInstallationId()))
				{
					stringBuilder.AppendLine("Installation ID: " + this.GetInstallationId());
				}
				if (!string.IsNullOrEmpty(this.GetInstallationName()))
				{
					stringBuilder.AppendLine("Installation Name: " + this.GetInstallationName());
				}
				stringBuilder.AppendLine("User Code 1: " + this.GetUserCode1().ToString());
				stringBuilder.AppendLine("User Code 2: " + this.GetUserCode2().ToString());
				break;
			default:
				if (!string.IsNullOrEmpty(this.GetInstallationId()))
				{
					stringBuilder.AppendLine("Installation ID: " + this.GetInstallationId());
				}
				if (!string.IsNullOrEmpty(this.GetInstallationName()))
				{
					stringBuilder.AppendLine("Installation Name: " + this.GetInstallationName());
				}
				break;
			}
			if (!this.ProcessedSuccessfully || !this.PostProcessingSuccessful)
			{
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("ERROR DETAILS");
				// For ErrorNumber 9102, the extended number is printed instead. For example,
				// 9102/5008 prints the fixed message, while 9102/5016 prints "Error 5016: " plus
				// the web service message lookup.
				if (9102 == this.LastError.ErrorNumber)
				{
					if (this.LastError.ExtendedErrorNumber == 5008)
					{
						stringBuilder.AppendLine("Error 5008: Invalid License ID and/or Password.");
					}
					else
					{
						stringBuilder.Append("Error ");
						stringBuilder.Append(this.LastError.ExtendedErrorNumber);
						stringBuilder.Append(": ");
						stringBuilder.AppendLine(LicenseError.GetWebServiceErrorMessage(this.LastError.ExtendedErrorNumber));
					}
				}
				else
				{
					stringBuilder.Append("Error ");
					stringBuilder.Append(this.LastError.ErrorNumber);
					stringBuilder.Append(": ");
					stringBuilder.AppendLine(this.LastError.ToString());
				}
			}
			return stringBuilder.ToString();
		}
	}
}
namespace com.garravan.Client.Gui
{
	/// <summary>
	/// Wraps an action without copying it, so the setters change the same object the caller holds
	/// and what its ToString reports.
	/// </summary>
	public class LicenseManagementActionCompleteEventArgs : EventArgs
	{
		private LicenseManagementAction action;

		public LicenseManagementActionTypes ActionType
		{
			get
			{
				return this.action.ActionType;
			}
		}

		public LicenseError LastError
		{
			get
			{
				return this.action.LastError;
			}
			set
			{
				this.action.LastError = value;
			}
		}

		public int LicenseID
		{
			get
			{
				return this.action.LicenseID;
			}
		}

		public string NewLicenseContent
		{
			get
			{
				return this.action.NewLicenseContent;
			}
		}

		public string Password
		{
			get
			{
				return this.action.Password;
			}
		}

		public bool PostProcessingSuccessful
		{
			get
			{
				return this.action.PostProcessingSuccessful;
			}
			set
			{
				this.action.PostProcessingSuccessful = value;
			}
		}

		public bool ProcessedSuccessfully
		{
			get
			{
				return this.action.ProcessedSuccessfully;
			}
		}

		public int TriggerCodeEventData
		{
			get
			{
				return this.action.TriggerCodeEventData;
			}
		}

		public int TriggerCodeNumber
		{
			get
			{
				return this.action.TriggerCodeNumber;
			}
		}

		internal LicenseManagementActionCompleteEventArgs(LicenseManagementAction action)
		{
			this.action = action;
		}

		/// <summary>
		/// Uses the action's ToString() overload, so the password is omitted.
		/// </summary>
		public override string ToString()
		{
			return this.action.ToString();
		}
	}
}
