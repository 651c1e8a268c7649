using System;
using System.Windows.Forms;

namespace com.garravan.Client.Gui
{
	public class ManualActionLoadRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// Contents stays empty until a handler sets it. Only this assembly can create these
		/// arguments.
		/// </summary>
		private string savedText = "";
		
		internal ManualActionLoadRequestedEventArgs()
		{
		}

		/// <summary>
		/// The text that was saved for a ManualActionLoadRequested event
		/// </summary>
		public string Contents
		{
			get
			{
				return this.savedText;
			}
			set
			{
				this.savedText = value;
			}
		}
	}
}
