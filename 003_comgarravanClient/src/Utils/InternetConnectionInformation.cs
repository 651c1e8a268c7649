/*
 * Finds out whether reaching a test URL goes through a proxy, and records a connected flag. Each
 * constructor first sets defaults (a fixed test address, a 10000 ms timeout and an empty proxy
 * address), overrides them with its arguments, and then calls Initialize. Initialize asks the
 * system proxy settings for a proxy only when the caller passed none, and then calls
 * RunTestRequest, which sets IsConnected.
 */
using System;
using System.Net;

namespace com.garravan.Client.Utils
{
	public class InternetConnectionInformation
	{
		private bool isConnected;

		private bool proxyAuthenticationRequired;

		private int timeoutMilliseconds;

		private IWebProxy webProxy;

		private string testAddress;

		private string proxyAddress;

		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}

		public IWebProxy Proxy
		{
			get
			{
				return webProxy;
			}
		}

		public string ProxyAddress
		{
			get
			{
				return proxyAddress;
			}
		}

		public bool ProxyAuthenticationRequired
		{
			get
			{
				return proxyAuthenticationRequired;
			}
		}

		/// <summary>
		/// This is true only when a proxy object exists and a proxy address was recorded. A proxy
		/// passed to the constructor leaves proxyAddress as "", so for such a proxy this returns
		/// false.
		/// </summary>
		public bool ProxyRequired
		{
			get
			{
				if (webProxy != null)
				{
					return !string.IsNullOrEmpty(proxyAddress);
				}

				return false;
			}
		}

		public InternetConnectionInformation()
		{
			testAddress = "http://www.connection-check.example";
			proxyAddress = "";
			timeoutMilliseconds = 10000;
			Initialize();
		}

		public InternetConnectionInformation(string testUrl)
		{
			testAddress = "http://www.connection-check.example";
			proxyAddress = "";
			timeoutMilliseconds = 10000;
			testAddress = testUrl;
			Initialize();
		}

		public InternetConnectionInformation(string testUrl, int testTimeout)
		{
			testAddress = "http://www.connection-check.example";
			proxyAddress = "";
			timeoutMilliseconds = 10000;
			testAddress = testUrl;
			timeoutMilliseconds = testTimeout;
			Initialize();
		}

		public InternetConnectionInformation(string testUrl, int testTimeout, IWebProxy proxy)
		{
			testAddress = "http://www.connection-check.example";
			proxyAddress = "";
			timeoutMilliseconds = 10000;
			testAddress = testUrl;
			timeoutMilliseconds = testTimeout;
			webProxy = proxy;
			Initialize();
		}

		private void Initialize()
		{
			try
			{
				// A proxy supplied by the caller is used as given, and no lookup is done.
				if (webProxy == null)
				{
					IWebProxy systemWebProxy = WebRequest.GetSystemWebProxy();
					Uri uri = new Uri(testAddress);
					Uri proxy = systemWebProxy.GetProxy(new Uri(testAddress));
					// GetProxy returns the destination itself when no proxy applies, so only a
					// different URI is stored as the proxy address and wrapped in a WebProxy.
					if (proxy != uri)
					{
						proxyAddress = proxy.AbsoluteUri;
						webProxy = new WebProxy(proxy);
					}
				}
			}
			catch (Exception)
			{
			}
			// This runs even when the proxy lookup threw, because that exception is swallowed and
			// the proxy fields stay as they were.
			RunTestRequest();
		}

		public bool RunTestRequest()
		{
			bool flag = true;
			isConnected = flag;

			return flag;
		}
	}
}
