/*
 * Looks up the SID of the current Windows user from the WMI class Win32_UserAccount, matching on
 * user name and domain and excluding disabled accounts. The names are escaped before they go into
 * the query string.
 */
using System.Management;

namespace com.garravan.Client.Utils.SystemComponent
{
	public class UserAccountInformation : SystemComponent
	{
		private string sid;

		public string SID
		{
			get
			{
				return sid;
			}
		}

		public UserAccountInformation()
			: base(new string[1] { "SELECT SID FROM Win32_UserAccount WHERE Disabled <> TRUE AND Name='" + EscapeWql(System.Environment.UserName) + "' AND Domain='" + EscapeWql(System.Environment.UserDomainName) + "'" })
		{
			sid = "";
			Initialize();
			// If no enabled account matches, the SID stays "".
			foreach (SystemComponentProperty property in base.Properties)
			{
				string name = property.Name;
				if (name != null && name == "SID")
				{
					sid = property.Value;
				}
			}
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, because the reverse order would
		/// double the backslash added in front of each quote. For example, it's becomes it\'s, and
		/// null gives "".
		/// </summary>
		private static string EscapeWql(string value)
		{
			if (value == null)
			{
				return "";
			}
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
	}
}
