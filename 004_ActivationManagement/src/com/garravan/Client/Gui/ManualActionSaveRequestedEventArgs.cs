using System;
using System.Windows.Forms;

namespace com.garravan.Client.Gui
{
	public class ManualActionSaveRequestedEventArgs : EventArgs
	{
		private string text = "";
		
		internal ManualActionSaveRequestedEventArgs(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// The text that was saved for a ManualActionSaveRequested event
		/// </summary>
		public string Contents
		{
			// Contents is read-only, so handlers see the text given to the constructor and cannot
			// replace it.
			get
			{
				return this.text;
			}
		}
	}
}
