/*
 * Holds the client and server RSA keys used for licensing, together with a key ID and evaluation
 * flags. The keys come either from an envelope plus its envelope key, loaded through Class2, or,
 * through the obsolete constructors, from a key ID and two CSP key blobs. While an envelope is
 * held, every getter reads from it; otherwise the getters return the locally stored ID and
 * RsaHelper objects. Setup failures are never thrown: they are recorded in LastError, which starts
 * as error code 0. Clear releases whichever form is held.
 */
using System;
using com.garravan.Client.Encryption;
using com.garravan.Client.Licensing;
using ns1;

namespace com.garravan.Client.Utils
{
	public class AuthorEncryptionKey
	{
		/// <summary>
		/// Set only by the envelope form of Initialize. Whether it is null decides if the getters
		/// read from it or from keyId, clientRsa and serverRsa.
		/// </summary>
		private Class2 keyEnvelope;

		/// <summary>
		/// Replaced only when setup fails, so callers must check it after construction to learn
		/// whether the keys are usable.
		/// </summary>
		private LicenseError lastError = new LicenseError(0);

		private RsaHelper clientRsa;

		private RsaHelper serverRsa;

		private string keyId = "";

		public string EncryptionKeyID
		{
			get
			{
				if (keyEnvelope == null)
				{
					return keyId;
				}
				return keyEnvelope.EncryptionKeyID;
			}
		}

		public bool IsEvaluation
		{
			get
			{
				if (keyEnvelope == null)
				{
					return false;
				}
				return keyEnvelope.IsEvaluation;
			}
		}

		public bool IsEvaluationExpired
		{
			get
			{
				if (keyEnvelope == null)
				{
					return false;
				}
				return keyEnvelope.IsEvaluationExpired;
			}
		}

		public LicenseError LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// Defaults to the machine key store.
		/// </summary>
		public AuthorEncryptionKey(string envelopeKey, string envelope)
		{
			Initialize(envelopeKey, envelope, useMachineKeyStore: true);
		}

		/// <summary>
		/// Takes already built RsaHelper objects and holds them as given, with no envelope and no
		/// error checks.
		/// </summary>
		internal AuthorEncryptionKey(string encryptionKeyId, RsaHelper clientKey, RsaHelper serverKey)
		{
			keyId = encryptionKeyId;
			clientRsa = clientKey;
			serverRsa = serverKey;
		}

		public AuthorEncryptionKey(string envelopeKey, string envelope, bool useMachineKeyStore)
		{
			Initialize(envelopeKey, envelope, useMachineKeyStore);
		}

		[Obsolete("This constructor will be removed in the future.  Use the constructors that accept the Envelope and Envelope Key instead.")]
		public AuthorEncryptionKey(string encryptionKeyId, string clientKey, string serverKey)
		{
			Initialize(encryptionKeyId, clientKey, serverKey, useMachineKeyStore: true);
		}

		[Obsolete("This constructor will be removed in the future.  Use the constructors that accept the Envelope and Envelope Key instead.")]
		public AuthorEncryptionKey(string encryptionKeyId, string clientKey, string serverKey, bool useMachineKeyStore)
		{
			Initialize(encryptionKeyId, clientKey, serverKey, useMachineKeyStore);
		}

		/// <summary>
		/// Each held object is cleared before its reference is dropped. Afterwards the ID is "",
		/// both flags are false and both key getters return null.
		/// </summary>
		public void Clear()
		{
			if (keyEnvelope != null)
			{
				keyEnvelope.Clear();
				keyEnvelope = null;
			}
			if (!string.IsNullOrEmpty(keyId))
			{
				keyId = "";
			}
			if (clientRsa != null)
			{
				clientRsa.Clear();
				clientRsa = null;
			}
			if (serverRsa != null)
			{
				serverRsa.Clear();
				serverRsa = null;
			}
		}

		private void Initialize(string envelopeKey, string envelope, bool useMachineKeyStore)
		{
			keyEnvelope = new Class2(useMachineKeyStore);
			keyEnvelope.method_0(envelopeKey);
			// A false result from method_1 means the envelope was not loaded, so the envelope's
			// own error is copied into LastError.
			if (!keyEnvelope.method_1(envelope))
			{
				lastError = keyEnvelope.LastError;
			}
		}

		private void Initialize(string encryptionKeyId, string clientKeyBlob, string serverKeyBlob, bool useMachineKeyStore)
		{
			keyId = encryptionKeyId;
			// The default RsaHelper constructor is used for the machine store, and KeyStore.User
			// is passed otherwise.
			if (useMachineKeyStore)
			{
				clientRsa = new RsaHelper();
				serverRsa = new RsaHelper();
			}
			else
			{
				clientRsa = new RsaHelper(RsaHelper.KeyStore.User);
				serverRsa = new RsaHelper(RsaHelper.KeyStore.User);
			}
			try
			{
				// The client blob is loaded first. If it fails, error 9003 is recorded and the
				// method returns, so the server blob is never applied.
				clientRsa.SetKeysFromCspBlob(clientKeyBlob);
			}
			catch (Exception innerException)
			{
				lastError = new LicenseError(9003, innerException);
				return;
			}
			try
			{
				serverRsa.SetKeysFromCspBlob(serverKeyBlob);
			}
			catch (Exception innerException2)
			{
				// Error 9002 marks a failed server blob. The client key that already loaded is
				// kept.
				lastError = new LicenseError(9002, innerException2);
			}
		}

		/// <summary>
		/// Reads from the envelope when one is held and from clientRsa otherwise; GetServerKey
		/// follows the same rule.
		/// </summary>
		internal RsaHelper GetClientKey()
		{
			if (keyEnvelope == null)
			{
				return clientRsa;
			}
			return keyEnvelope.method_2();
		}

		internal RsaHelper GetServerKey()
		{
			if (keyEnvelope == null)
			{
				return serverRsa;
			}
			return keyEnvelope.method_3();
		}
	}
}
