/*
 * Upgrades file format 7 to 8 by renaming the ID child of SiChameleon indicators to IDSerialize.
 * When the steps run in sequence, this also covers indicators that step 6 to 7 renamed from
 * SiHighLowBounds.
 */
using System.Xml.Linq;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version7To8 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			var indElements = sourceData.DescendantsDerivedOfType("Indicator", "NinjaTrader.Indicator.SiChameleon");

			// Rename SiChameleons's ID value to IDSerialize
			indElements.RenameChildElements("ID", "IDSerialize");
		}

		/// <summary>
		/// These values mark this step as the change from file format 7 to 8.
		/// </summary>
		public override string BloodHoundVersion { get { return "1.06"; } }
		public override int FromFileVerion { get { return 7; } }
		public override int ToFileVersion { get { return 8; } }
	}
}
