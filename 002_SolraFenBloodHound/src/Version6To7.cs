/*
 * Upgrades file format 6 to 7 in three steps. It renames SiHighLowBounds indicators to SiChameleon
 * and renames their Value and Value2 children to PeriodValue and PeriodValue2. It gives each
 * IndicatorThreshold solver a fifth E column copied from its D values. It adds an
 * OverrideThresholdSettings flag to every LogicTemplate.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version6To7 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			// NinjaTrader.Indicator.SiHighLowBounds ->  <type>NinjaTrader.Indicator.SiChameleon</type>
			// Value -> PeriodValue -> type=System.Int32
			// Value2 -> PeriodValue2 -> type=System.Int32
			var indElements = sourceData.DescendantsDerivedOfType("Indicator", "NinjaTrader.Indicator.SiHighLowBounds");

			// Rename the Value child elements
			indElements.RenameChildElements("Value", "PeriodValue");

			// Rename the Value2 child elements
			indElements.RenameChildElements("Value2", "PeriodValue2");

			// Rename the attr values
			indElements.RenameAttribute("type", "NinjaTrader.Indicator.SiHighLowBounds", "NinjaTrader.Indicator.SiChameleon");

			// Create ConfidenceSolver->IndicatorThreshold->ThresholdE, LongValE, ShortValE, from the existing values.
			foreach (var indThres in sourceData.DescendantsDerivedOfType("ConfidenceSolver", "IndicatorThreshold"))
			{
				// The new E values copy D, so the added column starts identical to the lower
				// target. A missing D element or an unparsable number throws and stops the
				// upgrade.
				double threshold, longVal, shortVal;
				threshold = double.Parse(indThres.Element("ThresholdD").Value);
				longVal = double.Parse(indThres.Element("LongValD").Value);
				shortVal = double.Parse(indThres.Element("ShortValD").Value);
				// The doubles are written back through LINQ to XML's own number formatting.
				indThres.Add(
					new XElement("ThresholdE", threshold),
					new XElement("LongValE", longVal),
					new XElement("ShortValE", shortVal)
					);
			}

			// Create LogicTemplate.OverrideThresholdSettings, FALSE if ShortThreshold == 0.8 AND LongThreshold == 0.8 AND ConfidenceUseCompare == TRUE AND ConfidenceCompareRatio == 1.5, else TRUE
			foreach (var logic in sourceData.Descendants("LogicTemplate"))
			{
				double shortThreshold, longThreshold, compareRatio;
				bool useCompare;
				// All four elements must exist in every template; parsing any missing one throws.
				shortThreshold = double.Parse(logic.Element("ShortThreshold").Value);
				longThreshold = double.Parse(logic.Element("LongThreshold").Value);
				useCompare = bool.Parse(logic.Element("ConfidenceUseCompare").Value);
				compareRatio = double.Parse(logic.Element("ConfidenceCompareRatio").Value);

				// Uses exact double equality. Thresholds 0.8 and 0.8, compare true and ratio 1.5
				// give false. Changing any one of these, for example ratio 1.4, gives true.
				if ((shortThreshold == 0.8 && longThreshold == 0.8 && useCompare == true && compareRatio == 1.5))
					logic.Add(new XElement("OverrideThresholdSettings", false));
				else
					logic.Add(new XElement("OverrideThresholdSettings", true));
			}

		}

		/// <summary>
		/// These values mark this step as the change from file format 6 to 7.
		/// </summary>
		public override string BloodHoundVersion { get { return "1.05"; } }
		public override int FromFileVerion { get { return 6; } }
		public override int ToFileVersion { get { return 7; } }
	}
}
