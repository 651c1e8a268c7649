// Stand-in for the licence web service (not the real server): it listens on a loopback port and
// answers every SOAP call with a fault that refuses it, so every licensing call made against it
// ends in the client's web-service error.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
	public static class Program
	{
		const string Refusal =
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
			"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
			"<faultcode>soap:Server</faultcode><faultstring>The licence server refuses this request.</faultstring>" +
			"</soap:Fault></soap:Body></soap:Envelope>";

		// Usage: LicenseServer.exe PORT
		public static void Main(string[] args)
		{
			int port = int.Parse(args[0]);
			Start(port);
			Console.WriteLine("Licence server stand-in refusing every call at http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		// Starts answering on http://127.0.0.1:port/ in the background.
		public static HttpListener Start(int port)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); }
					catch (HttpListenerException) { return; }
					catch (ObjectDisposedException) { return; }
					new StreamReader(context.Request.InputStream).ReadToEnd();
					Console.WriteLine("Refused: " + context.Request.Headers["SOAPAction"]);
					byte[] body = Encoding.UTF8.GetBytes(Refusal);
					context.Response.StatusCode = 500;
					context.Response.ContentType = "text/xml; charset=utf-8";
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}
	}
}
