/*
 * Carries the index of the bars series whose period list changed.
 */
namespace SolraFen.BloodHound
{
	using System;

	public class BarsPeriodListChangedArgs : EventArgs
	{
		// Fields
		public int BarsIndex;

		// Methods
		public BarsPeriodListChangedArgs(int iBarsIndex)
		{
			this.BarsIndex = iBarsIndex;
		}
	}
}
