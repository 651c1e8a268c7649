/*
 * Reads BIOSVersion and SMBIOSBIOSVersion from the WMI class Win32_BIOS through the
 * SystemComponent base. Each value arrives lower-cased and stays "" when WMI reports nothing for
 * it.
 */
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class BIOSInformation : SystemComponent
	{
		private string biosVersion;

		private string smbiosBiosVersion;

		public string BIOSVersion
		{
			get
			{
				return biosVersion;
			}
		}

		public string SMBIOSBIOSVersion
		{
			get
			{
				return smbiosBiosVersion;
			}
		}

		public BIOSInformation()
			: base(new string[1] { "SELECT BIOSVersion, SMBIOSBIOSVersion FROM Win32_BIOS" })
		{
			biosVersion = "";
			smbiosBiosVersion = "";
			Initialize();
			// Names are matched exactly. If several rows carry the same name, the last one wins.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name != null)
				{
					if (!(name == "BIOSVersion"))
					{
						if (name == "SMBIOSBIOSVersion")
						{
							smbiosBiosVersion = property.Value;
						}
					}
					else
					{
						biosVersion = property.Value;
					}
				}
			}
		}
	}
}
