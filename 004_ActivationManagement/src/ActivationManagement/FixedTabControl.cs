using System;
using System.Windows.Forms;

namespace ActivationManagement
{
	/// <summary>
	/// A TabControl that keeps its display area from being adjusted
	/// </summary>
	class FixedTabControl : TabControl
	{
		/// <summary>
		/// Overridden to prevent the TabControl from changing size automatically.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// Messages are only intercepted when not running on Mono. On Mono every message goes
			// to the base handler.
			if (Type.GetType("Mono.Runtime") == null)
			{
				// TCM_ADJUSTRECT = 0x1328;
				if (m.Msg == 0x1328 && !this.DesignMode)
				{
					// Answering with 1 without calling the base handler leaves the display
					// rectangle as it is, so the tab area keeps its size. Design mode still
					// adjusts it.
					m.Result = (IntPtr)1;
				}
				else
				{
					base.WndProc(ref m);
				}
			}
			else
			{
				base.WndProc(ref m);
			}
		}

	}
}
