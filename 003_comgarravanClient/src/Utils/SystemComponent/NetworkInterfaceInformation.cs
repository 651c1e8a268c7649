/*
 * Lists the names and MAC addresses of network adapters that WMI reports with a MAC address.
 * Adapter rows whose text matches a virtual adapter description are dropped by an override of
 * ShouldIgnore.
 */
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class NetworkInterfaceInformation : SystemComponent
	{
		private List<string> names;

		private List<string> macAddresses;

		public List<string> MACAddresses
		{
			get
			{
				return macAddresses;
			}
		}

		public List<string> Names
		{
			get
			{
				return names;
			}
		}

		public NetworkInterfaceInformation()
			: base(new string[1] { "SELECT MACAddress, Name FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL" })
		{
			names = new List<string>();
			macAddresses = new List<string>();
			Initialize();
			// Names and MAC addresses go into separate lists, so their indexes line up only when
			// every kept row holds both values.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name == null)
				{
					continue;
				}
				if (!(name == "Name"))
				{
					if (name == "MACAddress")
					{
						macAddresses.Add(property.Value);
					}
				}
				else
				{
					names.Add(property.Value);
				}
			}
		}

		/// <summary>
		/// The base class passes lower-cased text, so the match is lower case as well. A match
		/// makes the base discard the whole adapter row; any other text falls through to the base
		/// check, which rejects empty text.
		/// </summary>
		protected override bool ShouldIgnore(string value)
		{
			if (value.Contains("vmware virtual ethernet adapter"))
			{
				return true;
			}
			return base.ShouldIgnore(value);
		}
	}
}
