/*
 * Upgrades file format 2 to 3 by changing the Mode values of BarLength solvers, from Minimum to
 * Smallest and from Maximum to Largest.
 */
using System.Xml.Linq;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version2To3 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			// MODE="Minimum" -> MODE="Smallest"
			// MODE="Maximum" -> MODE="Largest"
			var barLenSolvers = sourceData.DescendantsDerivedOfType("ConfidenceSolver", "BarLength");
			barLenSolvers.RenameValues("Mode", "Minimum", "Smallest");
			barLenSolvers.RenameValues("Mode", "Maximum", "Largest");
		}

		/// <summary>
		/// These values mark this step as the change from file format 2 to 3.
		/// </summary>
		public override string BloodHoundVersion { get { return "0.92"; } }
		public override int FromFileVerion { get { return 2; } }
		public override int ToFileVersion { get { return 3; } }
	}
}
