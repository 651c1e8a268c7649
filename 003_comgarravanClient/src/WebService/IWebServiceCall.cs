using System;

namespace com.garravan.Client.WebService
{
	/// <summary>
	/// A call to one of the licensing web services.
	/// </summary>
	public interface IWebServiceCall
	{
	}
}
