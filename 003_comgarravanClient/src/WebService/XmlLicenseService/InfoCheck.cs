/*
 * Wraps the license service's InfoCheckS call, which looks up one license by its number. It
 * returns the product, option, purchase, customer and user-defined data held for that license. The
 * caller sets LicenseID, and may also set Password and ProductID. GeneratePlainTextRequest turns
 * these into a LicenseInfoCheck XML request, and ProcessResponse unpacks the reply into private
 * fields that read-only properties expose. Unlike the other calls, it passes no encryption key,
 * keeps encryption and signing switched off, and checks the result code itself instead of calling
 * the base class's response processing.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Web.Services.Protocols;
using com.garravan.Client.Utils;
using com.garravan.Client.Licensing;
using com.garravan.Client.Platform;

namespace com.garravan.Client.WebService.XmlLicenseService
{
	public class InfoCheck : WebServiceCall
	{
		/// <summary>
		/// Must be at least 1, or GeneratePlainTextRequest refuses to build a request.
		/// </summary>
		private int licenseID;
		/// <summary>
		/// Serves as both input and output. It is sent only when it is at least 1, and
		/// ProcessResponse overwrites it with the ProductID from the response.
		/// </summary>
		private int productID;
		/// <summary>
		/// Optional. It is sent only when it is not null or empty, and ProcessResponse never
		/// changes it.
		/// </summary>
		private string password;

		// Product name
		private string productName;

		// Latest version
		private string latestVersion;

		// Option ID
		private int prodOptionID;

		// Option name
		private string optionName;

		/// <summary>
		/// Filled from the TCFixedValue response element. No constructor sets it, so it holds the
		/// int default 0 until a response is read.
		/// </summary>
		private int tcFixedValue;

		// Entry date
		private DateTime enteredDate;

		// Quantity
		private int quantity;

		// Upgraded to license
		private int replacedBy;

		// Activations
		private int remainingActivations;

		// Valid for downloading
		private DateTime downloadExpiration;

		// License program
		private string licenseUpdate;

		// Current version
		private string currentVersion;

		// Invoice number
		private int invoiceNo;

		// Customer ID
		private int customerID;

		// Customer info
		private string company;
		private string firstName;
		private string lastName;
		private string address1;
		private string address2;
		private string city;
		private string stateProvince;
		private string postalCode;
		private string country;

		// Contact info
		private string email;
		private string phone;
		private string fax;

		// User-defined
		private string udefChar1;
		private string udefChar2;
		private string udefChar3;
		private string udefChar4;
		private string udefChar5;
		private string udefChar6;
		private string udefChar7;
		private string udefChar8;
		private string udefChar9;
		private string udefChar10;

		/// <summary>
		/// The numeric user-defined fields, like every other int and decimal field here, are not
		/// set by the constructors. They therefore hold 0 until a response has been processed.
		/// </summary>
		private int udefNum1;
		private int udefNum2;
		private int udefNum3;
		private int udefNum4;
		private int udefNum5;

		private decimal udefFloat1;
		private decimal udefFloat2;
		private decimal udefFloat3;
		private decimal udefFloat4;
		private decimal udefFloat5;

		private DateTime udefDate1;
		private DateTime udefDate2;
		private DateTime udefDate3;
		private DateTime udefDate4;
		private DateTime udefDate5;

        /// <summary>
        /// Starts at Unknown, and ProcessResponse replaces it with the value parsed from the Status
        /// element.
        /// </summary>
        private SOLOServerLicenseStatus status;

		/// <summary>
		/// Passes a null encryption key to the base, which matches encryption and signing being
		/// switched off below. Strings start empty and dates start at DateTime.MinValue, while int
		/// and decimal fields keep their default of 0.
		/// </summary>
		public InfoCheck()
			: base("XmlLicenseService", "InfoCheckS", new XmlLicenseService(), null)
		{
			this.password="";
            this.productName = "";
            this.latestVersion = "";
            this.optionName = "";
            this.enteredDate = DateTime.MinValue;
            this.downloadExpiration = DateTime.MinValue;
            this.licenseUpdate = "";
            this.currentVersion = "";
            this.company = "";
            this.firstName = "";
            this.lastName = "";
            this.address1 = "";
            this.address2 = "";
            this.city = "";
            this.stateProvince = "";
            this.postalCode = "";
            this.country = "";
            this.email = "";
            this.phone = "";
            this.fax = "";
            this.udefChar1 = "";
            this.udefChar2 = "";
            this.udefChar3 = "";
            this.udefChar4 = "";
            this.udefChar5 = "";
            this.udefChar6 = "";
            this.udefChar7 = "";
            this.udefChar8 = "";
            this.udefChar9 = "";
            this.udefChar10 = "";
            this.udefDate1 = DateTime.MinValue;
            this.udefDate2 = DateTime.MinValue;
            this.udefDate3 = DateTime.MinValue;
            this.udefDate4 = DateTime.MinValue;
            this.udefDate5 = DateTime.MinValue;

            this.status = SOLOServerLicenseStatus.Unknown;

			// Default the encryption properties to false.
			base.UseEncryption = false;
			// Writing through base sets the base class's stored flags to false as well. That
			// matches the overrides at the end of the class, which always report false.
			base.UseDigitalSignature = false;
		}

		/// <summary>
		/// Sets up the fields exactly like the parameterless constructor, and only the service
		/// client handed to the base differs. A change to any default must therefore be made in
		/// both constructors.
		/// </summary>
		public InfoCheck(XmlLicenseService client)
			: base("XmlLicenseService", "InfoCheckS", client, null)
		{
			this.password="";
            this.productName = "";
            this.latestVersion = "";
            this.optionName = "";
            this.enteredDate = DateTime.MinValue;
            this.downloadExpiration = DateTime.MinValue;
            this.licenseUpdate = "";
            this.currentVersion = "";
            this.company = "";
            this.firstName = "";
            this.lastName = "";
            this.address1 = "";
            this.address2 = "";
            this.city = "";
            this.stateProvince = "";
            this.postalCode = "";
            this.country = "";
            this.email = "";
            this.phone = "";
            this.fax = "";
            this.udefChar1 = "";
            this.udefChar2 = "";
            this.udefChar3 = "";
            this.udefChar4 = "";
            this.udefChar5 = "";
            this.udefChar6 = "";
            this.udefChar7 = "";
            this.udefChar8 = "";
            this.udefChar9 = "";
            this.udefChar10 = "";
            this.udefDate1 = DateTime.MinValue;
            this.udefDate2 = DateTime.MinValue;
            this.udefDate3 = DateTime.MinValue;
            this.udefDate4 = DateTime.MinValue;
            this.udefDate5 = DateTime.MinValue;

            this.status = SOLOServerLicenseStatus.Unknown;

			// Default the encryption properties to false.
			base.UseEncryption = false;
			base.UseDigitalSignature = false;
		}

		public override string GeneratePlainTextRequest()
		{
			// A LicenseID below 1 is rejected. For example, the default of 0 sets LastError to
			// ArgumentOutOfRange and returns an empty string instead of XML.
			if (licenseID < 1)
			{
				LastError = new LicenseError((int)LicenseErrors.ArgumentOutOfRange);
				return string.Empty;
			}


			// Create the request document
			XmlDocument request = XmlHelper.CreateDocument("LicenseInfoCheck");

			// Add the license ID
			XmlHelper.AddNewElement(ref request, "LicenseID", this.licenseID);

			// Add the password
            if (!string.IsNullOrEmpty(this.password))
                XmlHelper.AddNewElement(ref request, "Password", this.password);

			// Add the product ID
			if (this.productID >= 1)
				XmlHelper.AddNewElement(ref request, "ProductID", this.productID);

			// For example, LicenseID 5 with no password and ProductID 0 produces a
			// LicenseInfoCheck root that holds only a LicenseID element with the value 5.
			return request.OuterXml;
		}


		/// <summary>
		/// Does not call base.ProcessResponse. Instead it sets WebServiceResponse, ResultCode and
		/// LastError itself, and reports failure only through a non-zero result code.
		/// </summary>
		public override bool ProcessResponse(ref XmlNode response)
		{
			// Convert the response element into a full Xml document
			XmlDocument respDoc = new XmlDocument();
			// Loading the node's XML into a new document makes the response element the document
			// root, so the relative names below, such as ResultCode, are looked up from that root
			// element.
			respDoc.LoadXml(response.OuterXml);


			// Get the response values
			this.WebServiceResponse = respDoc.DocumentElement;

			// Starts at 0, which the test below treats as success, and the ResultCode element is
			// then read into it by ref.
			int result = 0;
			XmlHelper.GetNodeValue(this.WebServiceResponse, "ResultCode", ref result);

			// Base licensing result code
			this.ResultCode = result;

			// ResultCode is stored before this test, so callers can read the service's code even
			// when the call fails. Any non-zero value, such as 3, becomes a WebServiceError whose
			// inner exception message reads "Web Service Error Number : 3", and no other field is
			// read.
			if (result != 0)
			{
				this.LastError = new LicenseError((int)LicenseErrors.WebServiceError, result, new Exception("Web Service Error Number : " + result.ToString()));
				return false;
			}

			// Read as text and then turned into the status enum, and the raw text is not kept
			// anywhere.
			string licenseStatus = "";
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Status", ref licenseStatus);
			this.status = ParseSOLOServerStatus(licenseStatus);
			

			// ProductID
			XmlHelper.GetNodeValue(this.WebServiceResponse, "ProductID", ref this.productID);

			// Product name
			XmlHelper.GetNodeValue(this.WebServiceResponse, "ProductName", ref this.productName);

			// Latest version
			XmlHelper.GetNodeValue(this.WebServiceResponse, "LatestVersion", ref this.latestVersion);

			// Option ID
			XmlHelper.GetNodeValue(this.WebServiceResponse, "ProdOptionID", ref this.prodOptionID);

			// Option name
			XmlHelper.GetNodeValue(this.WebServiceResponse, "OptionName", ref this.optionName);

			// From here on, each element is read by ref directly into its own field. No read
			// depends on another, so an element can be added or removed without changing the rest.
			XmlHelper.GetNodeValue(this.WebServiceResponse, "TCFixedValue", ref this.tcFixedValue);

			// Entry date
			XmlHelper.GetNodeValue(this.WebServiceResponse, "EnteredDate", ref this.enteredDate);

			// Quantity
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Quantity", ref this.quantity);

			// Upgraded to license
			XmlHelper.GetNodeValue(this.WebServiceResponse, "ReplacedBy", ref this.replacedBy);

			// Activations
			XmlHelper.GetNodeValue(this.WebServiceResponse, "RemainingActivations", ref this.remainingActivations);

			// Valid for downloading
			XmlHelper.GetNodeValue(this.WebServiceResponse, "DownloadExpiration", ref this.downloadExpiration);

			// License program
			XmlHelper.GetNodeValue(this.WebServiceResponse, "LicenseUpdate", ref this.licenseUpdate);

			// Current version
			XmlHelper.GetNodeValue(this.WebServiceResponse, "CurrentVersion", ref this.currentVersion);

			// Invoice number
			XmlHelper.GetNodeValue(this.WebServiceResponse, "InvoiceNo", ref this.invoiceNo);

			// Customer ID
			XmlHelper.GetNodeValue(this.WebServiceResponse, "CustomerID", ref this.customerID);

			// Customer info
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Company", ref this.company);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "FirstName", ref this.firstName);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "LastName", ref this.lastName);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Address1", ref this.address1);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Address2", ref this.address2);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "City", ref this.city);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "StateProvince", ref this.stateProvince);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "PostalCode", ref this.postalCode);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Country", ref this.country);

			// Contact info
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Email", ref this.email);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Phone", ref this.phone);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "Fax", ref this.fax);

			// User-defined
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar1", ref this.udefChar1);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar2", ref this.udefChar2);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar3", ref this.udefChar3);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar4", ref this.udefChar4);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar5", ref this.udefChar5);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar6", ref this.udefChar6);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar7", ref this.udefChar7);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar8", ref this.udefChar8);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar9", ref this.udefChar9);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefChar10", ref this.udefChar10);
			// The UDefNum, UDefFloat and UDefDate elements go through the int, decimal and
			// DateTime overloads of the helper. C# overload resolution picks each one from the
			// type of the field passed by ref.
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefNum1", ref this.udefNum1);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefNum2", ref this.udefNum2);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefNum3", ref this.udefNum3);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefNum4", ref this.udefNum4);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefNum5", ref this.udefNum5);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefFloat1", ref this.udefFloat1);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefFloat2", ref this.udefFloat2);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefFloat3", ref this.udefFloat3);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefFloat4", ref this.udefFloat4);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefFloat5", ref this.udefFloat5);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefDate1", ref this.udefDate1);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefDate2", ref this.udefDate2);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefDate3", ref this.udefDate3);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefDate4", ref this.udefDate4);
			XmlHelper.GetNodeValue(this.WebServiceResponse, "UDefDate5", ref this.udefDate5);

			// Reaching this line means the service returned result code 0.
			return true;
		}

		//-------------------------------------
		// *** PROPERTIES *** 
		//-------------------------------------

		public int LicenseID
		{
			get { return this.licenseID; }
			set { this.licenseID = value; }
		}

		/// <summary>
		/// ProcessResponse also overwrites this value. Reusing an instance therefore sends the
		/// product ID from the last response unless the caller sets it again.
		/// </summary>
		public int ProductID
		{
			get { return productID; }
			set { productID = value; }
		}

		public string Password
		{
			get { return this.password; }
			set { this.password = value; }
		}

		/// <summary>
		/// This property and the read-only ones after it reflect only the last response that was
		/// processed. Before any response, strings read empty, dates read DateTime.MinValue and
		/// numbers read 0.
		/// </summary>
		public string ProductName
		{
			get { return productName; }
		}

		public string LatestVersion
		{
			get { return latestVersion; }
		}

		public int ProdOptionID
		{
			get { return prodOptionID; }
		}

		public string OptionName
		{
			get { return optionName; }
		}

		public int TCFixedValue
		{
			get { return tcFixedValue; }
		}

		public DateTime EnteredDate
		{
			get { return enteredDate; }
		}

		public int Quantity
		{
			get { return quantity; }
		}

		public int ReplacedBy
		{
			get { return replacedBy; }
		}

		public int RemainingActivations
		{
			get { return remainingActivations; }
		}

		public DateTime DownloadExpiration
		{
			get { return downloadExpiration; }
		}

		public string LicenseUpdate
		{
			get { return licenseUpdate; }
		}

		public string CurrentVersion
		{
			get { return currentVersion; }
		}

		public int InvoiceNo
		{
			get { return invoiceNo; }
		}

		public int CustomerID
		{
			get { return customerID; }
		}

		public string Company
		{
			get { return company; }
		}

		public string FirstName
		{
			get { return firstName; }
		}

		public string LastName
		{
			get { return lastName; }
		}

		public string Address1
		{
			get { return address1; }
		}

		public string Address2
		{
			get { return address2; }
		}

		public string City
		{
			get { return city; }
		}

		public string StateProvince
		{
			get { return stateProvince; }
		}

		public string PostalCode
		{
			get { return postalCode; }
		}

		public string Country
		{
			get { return country; }
		}

		public string Email
		{
			get { return email; }
		}

		public string Phone
		{
			get { return phone; }
		}

		public string Fax
		{
			get { return fax; }
		}

		public string UDefChar1
		{
			get { return udefChar1; }
		}

		public string UDefChar2
		{
			get { return udefChar2; }
		}

		public string UDefChar3
		{
			get { return udefChar3; }
		}

		public string UDefChar4
		{
			get { return udefChar4; }
		}

		public string UDefChar5
		{
			get { return udefChar5; }
		}

		public string UDefChar6
		{
			get { return udefChar6; }
		}

		public string UDefChar7
		{
			get { return udefChar7; }
		}

		public string UDefChar8
		{
			get { return udefChar8; }
		}

		public string UDefChar9
		{
			get { return udefChar9; }
		}

		public string UDefChar10
		{
			get { return udefChar10; }
		}

		public int UDefNum1
		{
			get { return udefNum1; }
		}

		public int UDefNum2
		{
			get { return udefNum2; }
		}

		public int UDefNum3
		{
			get { return udefNum3; }
		}

		public int UDefNum4
		{
			get { return udefNum4; }
		}

		public int UDefNum5
		{
			get { return udefNum5; }
		}

		public decimal UDefFloat1
		{
			get { return udefFloat1; }
		}

		public decimal UDefFloat2
		{
			get { return udefFloat2; }
		}

		public decimal UDefFloat3
		{
			get { return udefFloat3; }
		}

		public decimal UDefFloat4
		{
			get { return udefFloat4; }
		}

		public decimal UDefFloat5
		{
			get { return udefFloat5; }
		}

		public DateTime UDefDate1
		{
			get { return udefDate1; }
		}

		public DateTime UDefDate2
		{
			get { return udefDate2; }
		}

		public DateTime UDefDate3
		{
			get { return udefDate3; }
		}

		public DateTime UDefDate4
		{
			get { return udefDate4; }
		}

		public DateTime UDefDate5
		{
			get { return udefDate5; }
		}

        /// <summary>
        /// The getter ignores any stored flag and the setter throws away the assigned value, so
        /// this call is never signed whatever a caller sets. Writing false to base keeps the stored
        /// flag in line with the getter.
        /// </summary>
        public override bool UseDigitalSignature
        {
            get { return false; }
            set{ base.UseDigitalSignature = false; }
        }

        /// <summary>
        /// Works like UseDigitalSignature: every request goes out unencrypted, whatever value a
        /// caller assigns.
        /// </summary>
        public override bool UseEncryption
        {
            get { return false; }
            set{ base.UseEncryption = false; }
        }

        /// <summary>
        /// Stays Unknown until ProcessResponse handles a response whose result code is 0.
        /// </summary>
        public SOLOServerLicenseStatus LicenseStatus
        {
            get { return this.status; }
        }
	}
}
