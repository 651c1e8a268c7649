/*
 * Collects the Name of every CD-ROM drive that WMI reports, one list entry per kept row, in the
 * order the base class returned them.
 */
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class CDROMInformation : SystemComponent
	{
		private List<string> names;

		public List<string> Names
		{
			get
			{
				return names;
			}
		}

		public CDROMInformation()
			: base(new string[1] { "SELECT Name FROM Win32_CDROMDrive" })
		{
			names = new List<string>();
			Initialize();
			// The list stays empty when there are no drives or the query failed.
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name != null && name == "Name")
				{
					names.Add(property.Value);
				}
			}
		}
	}
}
