using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;
using com.garravan.Client.WebService.XmlLicenseService;
using com.garravan.Client.WebService.XmlNetworkFloatingService;
using Xunit;

namespace BloodHound.Tests.Licensing
{
	// A licence as a program defines one: the library's WritableLicense, bound to this machine's
	// network cards and to a network path.
	public class TestLicense : WritableLicense
	{
		public TestLicense(AuthorEncryptionKey key, string networkPath = @"\\server\share")
			: base(key, true, true, 7, "1.0", new List<SystemIdentifierAlgorithm> { new NicIdentifierAlgorithm(), new NetworkNameIdentifierAlgorithm(networkPath) })
		{
		}

		// A key made from two new RSA key pairs, through the library's CSP-blob constructor.
		public static AuthorEncryptionKey NewKey()
		{
			return new AuthorEncryptionKey("TESTKEY", NewBlob(), NewBlob(), false);
		}

		static string NewBlob()
		{
			using (var rsa = new RSACryptoServiceProvider(1024))
				return Convert.ToBase64String(rsa.ExportCspBlob(true));
		}
	}

	// The licence server stand-in, started once on the port that the tests' settings (app.config)
	// name. Under Mono a library's settings are read from the entry program's .config, and a test
	// run has no entry program, so the fixture hands the tests' settings to the library itself.
	public class LicenseServerFixture : IDisposable
	{
		// The settings name port 47801; where another test run holds it, the next free one is used.
		public static int Port = 47801;
		readonly HttpListener _listener = StartOnFreePort();

		static HttpListener StartOnFreePort()
		{
			for (; ; Port++)
				try { return LicenseServer.Program.Start(Port); }
				catch (Exception) when (Port < 47820) { }
		}

		public LicenseServerFixture()
		{
			var settings = (ApplicationSettingsBase)typeof(License).Assembly.GetType("PlusManaged.Properties.Settings").GetProperty("Default").GetValue(null);
			var section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/PlusManaged.Properties.Settings");
			foreach (SettingElement setting in section.Settings)
				settings[setting.Name] = setting.Value.ValueXml.InnerText.Replace(":47801/", ":" + Port + "/");
		}

		public void Dispose() => _listener.Close();
	}

	[CollectionDefinition("licence server")]
	public class LicenseServerCollection : ICollectionFixture<LicenseServerFixture>
	{
	}

	[Collection("licence server")]
	public class LicensingClientTests : IDisposable
	{
		readonly string _dir = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));
		readonly AuthorEncryptionKey _key = TestLicense.NewKey();

		public LicensingClientTests() => Directory.CreateDirectory(_dir);

		public void Dispose() => Directory.Delete(_dir, true);

		TestLicense WriteLicence(string path)
		{
			var licence = new TestLicense(_key) { LicenseID = 42, FirstName = "Ada", InstallationID = "INST-1" };
			Assert.True(licence.WriteLicenseFile(path), licence.LastError.ToString());
			return licence;
		}

		[Fact]
		public void WrittenLicenceAndAliasesLoadBack()
		{
			var path = Path.Combine(_dir, "app.lic");
			var alias = Path.Combine(_dir, "alias.lic");
			var written = WriteLicence(path);
			written.AddAlias(new LicenseFileSystemAlias(alias, _key, true));
			Assert.True(written.WriteAliases(out _, out int aliasesWritten));
			Assert.Equal(1, aliasesWritten);

			var loaded = new TestLicense(_key);
			Assert.True(loaded.LoadFile(path), loaded.LastError.ToString());
			Assert.Equal(42, loaded.LicenseID);
			Assert.Equal("Ada", loaded.FirstName);
			loaded.AddAlias(new LicenseFileSystemAlias(alias, _key, true));
			Assert.True(loaded.CheckAliases(out _, out int valid));
			Assert.Equal(1, valid);
		}

		[Fact]
		public void TamperedOrFutureDatedLicenceIsRefused()
		{
			var path = Path.Combine(_dir, "app.lic");
			WriteLicence(path);
			var doc = new XmlDocument();
			doc.Load(path);

			var signature = doc.GetElementsByTagName("SignatureValue")[0];
			signature.InnerText = (signature.InnerText[0] == 'A' ? "B" : "A") + signature.InnerText.Substring(1);
			File.WriteAllText(Path.Combine(_dir, "tampered.lic"), doc.OuterXml);
			var tampered = new TestLicense(_key);
			Assert.False(tampered.LoadFile(Path.Combine(_dir, "tampered.lic")));
			Assert.Equal(LicenseError.ERROR_VERIFICATION_FAILED, tampered.LastError.ErrorNumber);

			// The same licence, stamped a day ahead and signed again with the right key.
			var decryption = new XmlRsaDecryption(_key, File.ReadAllText(path)) { VerifyWithBothKeys = true };
			Assert.True(decryption.Process());
			var plain = decryption.OutputDocument;
			plain.GetElementsByTagName("LastUpdated")[0].InnerText = XmlConvert.ToString(DateTime.UtcNow.AddDays(1), XmlDateTimeSerializationMode.Utc);
			var oldSignature = plain.GetElementsByTagName("Signature")[0];
			oldSignature.ParentNode.RemoveChild(oldSignature);
			var encryption = new XmlRsaEncryption(_key, plain.OuterXml) { EncryptionOptions = XmlRsaEncryptionOptions.UseClientKey };
			Assert.True(encryption.Process());
			var future = Path.Combine(_dir, "future.lic");
			File.WriteAllText(future, encryption.OutputDocumentString);

			var alias = new LicenseFileSystemAlias(future, _key, true);
			Assert.False(alias.CheckAlias());
			Assert.Equal(LicenseError.ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH, alias.LastError.ErrorNumber);
			var rolledBack = new TestLicense(_key);
			Assert.True(rolledBack.LoadFile(future));
			Assert.False(rolledBack.WriteLicenseFile(path));
			Assert.Equal(LicenseError.LicFileUnavailable, rolledBack.LastError.ErrorNumber);
		}

		[Fact]
		public void MachineIdentifiersAreAuthorizedAndMatched()
		{
			var path = Path.Combine(_dir, "app.lic");
			var written = WriteLicence(path);
			Assert.Contains(written.CurrentIdentifiers, id => id is NetworkNameIdentifier && id.Value == @"\\server\share");

			var sameMachine = new TestLicense(_key);
			Assert.True(sameMachine.LoadFile(path));
			Assert.Equal(written.CurrentIdentifiers.Count, sameMachine.AuthorizedIdentifiers.Count);
			Assert.Equal(written.CurrentIdentifiers.Count, sameMachine.NumberOfMatchingIdentifiers);

			var otherShare = new TestLicense(_key, @"\\other\share");
			Assert.True(otherShare.LoadFile(path));
			Assert.Equal(written.CurrentIdentifiers.Count - 1, otherShare.NumberOfMatchingIdentifiers);
		}

		[Fact]
		public void OnlineCallsEndInTheServersRefusal()
		{
			var licence = WriteLicence(Path.Combine(_dir, "app.lic"));
			string content = "";
			var outcomes = new List<Func<bool>>
			{
				() => licence.ActivateInstallationLicenseFile(42, "secret", ref content),
				() => licence.RefreshLicense(ref content),
				() => licence.DeactivateInstallation(),
				() => licence.CheckInstallationStatus(),
			};
			foreach (var call in outcomes)
			{
				Assert.False(call());
				Assert.Equal(LicenseError.ERROR_WEBSERVICE_CALL_FAILED, licence.LastError.ErrorNumber);
				Assert.Contains("refuses", licence.LastError.ErrorException.Message);
			}

			var session = new OpenSession(_key) { LicenseID = 42, Password = "secret" };
			Assert.False(session.CallWebService());
			Assert.Equal(LicenseError.ERROR_WEBSERVICE_CALL_FAILED, session.LastError.ErrorNumber);
			var info = new InfoCheck { LicenseID = 42 };
			Assert.False(info.CallWebService());
			Assert.Equal(LicenseError.ERROR_WEBSERVICE_CALL_FAILED, info.LastError.ErrorNumber);
		}

		[Fact]
		public void ManualRequestIsWrittenAndAResponseNotSignedByTheServerIsRefused()
		{
			var licence = WriteLicence(Path.Combine(_dir, "app.lic"));
			var request = licence.GetActivationInstallationLicenseFileRequest(42, "secret");
			Assert.False(string.IsNullOrEmpty(request), licence.LastError.ToString());
			var page = Path.Combine(_dir, "request.htm");
			new ManualRequestFile(request, page).Save();
			Assert.Contains("<form", File.ReadAllText(page));

			var stranger = TestLicense.NewKey();
			var response = new XmlRsaEncryption(stranger, "<GarraVan><PrivateData><ResultCode>0</ResultCode><SessionCode>" + licence.CurrentSessionCode + "</SessionCode></PrivateData></GarraVan>")
				{ EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption, SignatureOptions = XmlRsaSignatureOptions.DecryptionDefault };
			Assert.True(response.Process());
			string content = "";
			Assert.False(licence.ProcessActivateInstallationLicenseFileResponse(response.OutputDocumentString, ref content));
			Assert.Equal(LicenseError.ERROR_VERIFICATION_FAILED, licence.LastError.ErrorNumber);
		}

		[Fact]
		public void ClockCheckFailsClosedWhenNoTimeServerAnswers()
		{
			var licence = new TestLicense(_key);
			Assert.False(licence.CheckTimeAgainstServers());
			Assert.Equal(LicenseError.ERROR_SYSTEM_TIME_VERIFICATION_FAILED, licence.LastError.ErrorNumber);

			licence.AddTimeServerCheck("127.0.0.1", 9, 200, 200);
			Assert.False(licence.CheckTimeAgainstServers());
			Assert.Equal(LicenseError.ERROR_SYSTEM_TIME_VERIFICATION_FAILED, licence.LastError.ErrorNumber);
		}
	}
}
