/*
 * Upgrades file format 4 to 5 by renaming BloodHoundLogicTemplate children of each LogicTemplates
 * element to LogicTemplate.
 */
using System.Xml.Linq;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version4To5 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			// Format 6 and later steps look for LogicTemplate elements, so they depend on this
			// rename.
			sourceData.Descendants("LogicTemplates").RenameChildElements("BloodHoundLogicTemplate", "LogicTemplate");
		}

		public override string BloodHoundVersion { get { return "1.03"; } }
		public override int FromFileVerion { get { return 4; } }
		public override int ToFileVersion { get { return 5; } }
	}
}
