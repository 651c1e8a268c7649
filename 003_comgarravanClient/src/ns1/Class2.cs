// Unpacks an author-key envelope. The envelope is hidden key data that this build does not decode:
// every envelope is refused (method_1 returns false and LastError says why), so a key built from
// an envelope holds no keys. Keys made from CSP blobs are the way to make a working key.
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;

namespace ns1
{
	internal class Class2
	{
		private bool useMachineKeyStore;

		private LicenseError lastError = new LicenseError(LicenseError.ERROR_NONE);

		public Class2(bool useMachineKeyStore)
		{
			this.useMachineKeyStore = useMachineKeyStore;
		}

		public LicenseError LastError
		{
			get { return lastError; }
		}

		public string EncryptionKeyID
		{
			get { return ""; }
		}

		public bool IsEvaluation
		{
			get { return false; }
		}

		public bool IsEvaluationExpired
		{
			get { return false; }
		}

		public void method_0(string envelopeKey)
		{
		}

		public bool method_1(string envelope)
		{
			lastError = new LicenseError(LicenseError.ERROR_INVALID_CLIENT_KEY, new System.NotSupportedException("Author-key envelopes are not decoded by this build."));
			return false;
		}

		public RsaHelper method_2()
		{
			return null;
		}

		public RsaHelper method_3()
		{
			return null;
		}

		public void Clear()
		{
		}
	}
}
