/*
 * Collects the ProductName of every sound device that WMI reports into a list, in the order the
 * rows were returned.
 */
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class SoundCardInformation : SystemComponent
	{
		private List<string> productNames;

		public List<string> ProductNames
		{
			get
			{
				return productNames;
			}
		}

		public SoundCardInformation()
			: base(new string[1] { "SELECT ProductName FROM Win32_SoundDevice" })
		{
			productNames = new List<string>();
			Initialize();
			// The list stays empty when there are no devices or the query failed.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name != null && name == "ProductName")
				{
					productNames.Add(property.Value);
				}
			}
		}
	}
}
