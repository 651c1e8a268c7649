using System.Windows.Forms;

namespace com.garravan.Client.Gui
{
	/// <summary>
	/// A structure containing fields that hold information about one particular feature, module, 
	/// or license in a certain state.
	/// </summary>
	public class LicenseStatusEntry
	{
		/// <summary>
		/// The constructor overwrites these defaults with its arguments, so a null argument stays
		/// null.
		/// </summary>
		private LicenseStatusIcon statusIcon = LicenseStatusIcon.None;
		private string displayName = "";
		private string displayStatus = "";
		
		/// <summary>
		/// A LicenseStatusEntry structure containing fields that hold information about one 
		/// particular feature, module, or license in a certain state.
		/// </summary>
		public LicenseStatusEntry( LicenseStatusIcon statusIcon, string displayName, string displayStatus )
		{
			this.statusIcon = statusIcon;
			this.displayName = displayName;
			this.displayStatus = displayStatus;
		}

		internal LicenseStatusIcon GetStatusIcon()
		{
			return this.statusIcon;
		}

		internal string GetDisplayName()
		{
			return this.displayName;
		}

		internal string GetDisplayStatus()
		{
			return this.displayStatus;
		}

		/// <summary>
		/// Used for ListBox.DisplayMember Property. Returns DisplayName and DisplayStatus separated by a colon.
		/// </summary>
		public override string ToString()
		{
			// This is the text shown in the list, e.g. "Module A: Active". A null name or status
			// adds nothing to the result.
			return GetDisplayName() + ": " + GetDisplayStatus();
		}
	}
}
