/*
 * Reads the domain, manufacturer, model, computer name and total physical memory from the WMI
 * class Win32_ComputerSystem. The values are stored as lower-cased strings that start as "", and
 * only the memory value is parsed, on each read.
 */
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class ComputerSystemInformation : SystemComponent
	{
		private string domain;

		private string manufacturer;

		private string model;

		private string computerName;

		private string totalPhysicalMemory;

		public string ComputerName
		{
			get
			{
				return computerName;
			}
		}

		public string Domain
		{
			get
			{
				return domain;
			}
		}

		public string Manufacturer
		{
			get
			{
				return manufacturer;
			}
		}

		public string Model
		{
			get
			{
				return model;
			}
		}

		/// <summary>
		/// The stored string is parsed on every read, and -1 is returned when parsing fails. For
		/// example, "" gives -1, and 8589934592 is also -1 because it exceeds int.MaxValue
		/// (2147483647).
		/// </summary>
		public int TotalPhysicalMemory
		{
			get
			{
				int result = 0;
				if (int.TryParse(totalPhysicalMemory, out result))
				{
					return result;
				}
				return -1;
			}
		}

		public ComputerSystemInformation()
			: base(new string[1] { "SELECT Domain, Manufacturer, Model, Name, TotalPhysicalMemory FROM Win32_ComputerSystem" })
		{
			domain = "";
			manufacturer = "";
			model = "";
			computerName = "";
			totalPhysicalMemory = "";
			Initialize();
			// When several rows report the same name, the later value overwrites the earlier one.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name == null)
				{
					continue;
				}
				switch (name)
				{
					case "Domain":
						domain = property.Value;
						break;
					case "Manufacturer":
						manufacturer = property.Value;
						break;
					case "Model":
						model = property.Value;
						break;
					case "Name":
						computerName = property.Value;
						break;
					case "TotalPhysicalMemory":
						{
							totalPhysicalMemory = property.Value;
							break;
						}
				}
			}
		}
	}
}
