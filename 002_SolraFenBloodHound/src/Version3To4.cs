/*
 * Upgrades file format 3 to 4 by renaming the MustBounceForTailwind child of SupportResistance
 * solvers to MustAgreeWithSwingTrend.
 */
using System.Xml.Linq;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version3To4 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			// MustBounceForTailwind -> MustAgreeWithSwingTrend
			sourceData.DescendantsDerivedOfType("ConfidenceSolver", "SupportResistance").RenameChildElements("MustBounceForTailwind", "MustAgreeWithSwingTrend");

		}

		/// <summary>
		/// These values mark this step as the change from file format 3 to 4.
		/// </summary>
		public override string BloodHoundVersion { get { return "1.0"; } }
		public override int FromFileVerion { get { return 3; } }
		public override int ToFileVersion { get { return 4; } }
	}
}
