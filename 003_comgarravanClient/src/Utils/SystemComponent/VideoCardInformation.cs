/*
 * Collects the Name of every video controller that WMI reports into a list.
 */
using System.Collections.Generic;
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class VideoCardInformation : SystemComponent
	{
		private List<string> names;

		public List<string> Names
		{
			get
			{
				return names;
			}
		}

		public VideoCardInformation()
			: base(new string[1] { "SELECT Name FROM Win32_VideoController" })
		{
			names = new List<string>();
			// The list stays empty when there are no controllers or the query failed.
			Initialize();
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
