// Example of a program using the licensing client: it makes a key and a licence, writes the
// licence, loads it back and tries online activation against the service named in its settings
// (LicensingClient.exe.config: the licence server stand-in on 127.0.0.1:47801).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace LicensingClient
{
	class ExampleLicense : WritableLicense
	{
		public ExampleLicense(AuthorEncryptionKey key)
			: base(key, true, true, 1, "1.0", new List<SystemIdentifierAlgorithm> { new NicIdentifierAlgorithm() })
		{
		}
	}

	static class Program
	{
		static string NewKeyBlob()
		{
			using (var rsa = new RSACryptoServiceProvider(1024))
				return Convert.ToBase64String(rsa.ExportCspBlob(true));
		}

		static void Main()
		{
			var key = new AuthorEncryptionKey("EXAMPLE", NewKeyBlob(), NewKeyBlob(), false);
			var path = Path.Combine(Path.GetTempPath(), "example.lic");

			var licence = new ExampleLicense(key) { LicenseID = 1001, FirstName = "Ada", LastName = "Lovelace" };
			Console.WriteLine("Written to " + path + ": " + licence.WriteLicenseFile(path));

			var loaded = new ExampleLicense(key);
			Console.WriteLine("Loaded back: " + loaded.LoadFile(path) + ", licence " + loaded.LicenseID + " for " + loaded.FirstName + " " + loaded.LastName
				+ ", " + loaded.NumberOfMatchingIdentifiers + " of " + loaded.AuthorizedIdentifiers.Count + " identifiers match this machine");

			string content = "";
			bool activated = loaded.ActivateInstallationLicenseFile(1001, "password", ref content);
			Console.WriteLine("Online activation: " + activated + " (error " + loaded.LastError.ErrorNumber + ": " + loaded.LastError.ErrorString + ")");
		}
	}
}
