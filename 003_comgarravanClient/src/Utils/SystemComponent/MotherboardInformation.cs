/*
 * Reads the manufacturer, product and serial number from the WMI class Win32_BaseBoard into
 * strings that start as "". If several rows report the same name, the last value seen wins.
 */
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class MotherboardInformation : SystemComponent
	{
		private string manufacturer;

		private string product;

		private string serialNumber;

		public string Manufacturer
		{
			get
			{
				return manufacturer;
			}
		}

		public string Product
		{
			get
			{
				return product;
			}
		}

		public string SerialNumber
		{
			get
			{
				return serialNumber;
			}
		}

		public MotherboardInformation()
			: base(new string[1] { "SELECT Manufacturer, Product, SerialNumber FROM Win32_BaseBoard" })
		{
			manufacturer = "";
			product = "";
			serialNumber = "";
			Initialize();
			// Properties holds lower-cased values, so comparisons against these fields must use
			// lower case.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name == null)
				{
					continue;
				}
				switch (name)
				{
					case "Manufacturer":
						manufacturer = property.Value;
						break;
					case "Product":
						product = property.Value;
						break;
					case "SerialNumber":
						{
							serialNumber = property.Value;
							break;
						}
				}
			}
		}
	}
}
