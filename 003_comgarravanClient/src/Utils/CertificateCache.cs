using System;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// The local cache of the licence server's certificate.
	/// </summary>
	public static class CertificateCache
	{
		/// <summary>
		/// This library keeps no local copy of the server's certificate, so none is ever stale and
		/// calls keep the address they were given.
		/// </summary>
		[Obsolete("The certificate cache is no longer used.")]
		public static bool IsLocalClientCacheCertificateStale()
		{
			return false;
		}
	}
}
