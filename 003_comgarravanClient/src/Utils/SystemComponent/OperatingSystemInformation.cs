/*
 * Reads the operating system SerialNumber from the WMI class Win32_OperatingSystem. The value is
 * stored lower-cased and stays "" when no value is found.
 */
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class OperatingSystemInformation : SystemComponent
	{
		private string serialNumber;

		public string SerialNumber
		{
			get
			{
				return serialNumber;
			}
		}

		public OperatingSystemInformation()
			: base(new string[1] { "Select SerialNumber from Win32_OperatingSystem" })
		{
			serialNumber = "";
			Initialize();
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name != null && name == "SerialNumber")
				{
					serialNumber = property.Value;
				}
			}
		}
	}
}
