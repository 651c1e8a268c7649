/*
 * Upgrades a settings XML tree in place from file format 1 to 2. It first flattens a wrapper level
 * under four top-level sections, then renames ConfidenceSolver type values. After that it renames
 * the child elements of several solver kinds through dictionaries that map old names to new names.
 * One dictionary is cleared and refilled for each kind. The type rename has to run first, because
 * the later lookups pass the new type names.
 */
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	public class Version1To2 : BloodHoundVersionTransform
	{
		protected override void OnHandleVersioningTransform(XElement sourceData)
		{
			//Prereqs
			//Solvers
			//Timeframes
			//LogicTemplates
			//- </ ConfidenceSolver >
			//	- <IndicatorChangeInSlope type="ComplexSlope">
			var OldTopTagsNewATTR = new List<string>() { "Prereqs", "Solvers", "Timeframes", "LogicTemplates" };
			// Only the first child element of each section is treated as the wrapper, and any
			// later siblings are left as they are. For example, <Prereqs><W><a/><b/></W></Prereqs>
			// becomes <Prereqs><a/><b/></Prereqs>.
			foreach (var el in OldTopTagsNewATTR)
			{
				var oldRootNode = sourceData.Element(el);
				if (oldRootNode != null)
				{
					var wrapNode = oldRootNode.Elements().FirstOrDefault();
					if (wrapNode != null)
					{
						// The wrapper is detached first, but its children still belong to it. LINQ
						// to XML therefore adds copies of them to the section, and enumerating the
						// wrapper's children is not disturbed.
						wrapNode.Remove();
						foreach (var child in wrapNode.Elements())
						{
							oldRootNode.Add(child);
						}
						// Empties the detached wrapper once its children have been copied upward.
						wrapNode.RemoveAll();
					} 
				}
			}


			// Keys are the version 1 names and values are the version 2 names.
			Dictionary<string, string> mapping = new Dictionary<string, string>();
			mapping.Add("ComplexSlope", "IndicatorChangeInSlope");
			mapping.Add("SimpleSlope", "IndicatorSlope");
			mapping.Add("CompareIndicators", "IndicatorComparison");
			mapping.Add("Threshold", "IndicatorThreshold");
			mapping.Add("ChannelPosition", "RegressionChannelPosition");
			mapping.Add("ChannelWidth", "RegressionChannelWidth");
			mapping.Add("PriceSwingTrend", "SwingTrend");
			// Must run before the DescendantsDerivedOfType calls below. Those calls pass new names
			// such as IndicatorThreshold, which replaces Threshold here.
			sourceData.MassRenameAllAttributeValues("ConfidenceSolver", "type", mapping);

			//- </ IndicatorThreshold name="GoodUpTrend" ConditionalUse="TRUE">
			//	- <TargetValue>
			//	- <ThresholdA type="System.Double">
			//	- <ThresholdB type="System.Double">
			//	- <ThresholdC type="System.Double">
			//	- <ThresholdD type="System.Double">
			//- <LongConfidenceValues>
			//	- <LongValA type="System.Double">
			//	- <LongValB type="System.Double">
			//	- <LongValC type="System.Double">
			//	- <LongValD type="System.Double">
			//- <ShortConfidenceValues>
			//	- <ShortValA type="System.Double">
			//	- <ShortValB type="System.Double">
			//	- <ShortValC type="System.Double">
			//	- <ShortValD type="System.Double">
			mapping.Clear();
			// The letters A to D follow the order upper target, upper threshold, lower threshold,
			// lower target. The long and short confidence values use the same lettering.
			mapping.Add("UpperTarget", "ThresholdA");
			mapping.Add("UpperThreshold", "ThresholdB");
			mapping.Add("LowerThreshold", "ThresholdC");
			mapping.Add("LowerTarget", "ThresholdD");
			mapping.Add("LongValUpperTarget", "LongValA");
			mapping.Add("LongValUpperThreshold", "LongValB");
			mapping.Add("LongValLowerThreshold", "LongValC");
			mapping.Add("LongValLowerTarget", "LongValD");
			mapping.Add("ShortValUpperTarget", "ShortValA");
			mapping.Add("ShortValUpperThreshold", "ShortValB");
			mapping.Add("ShortValLowerThreshold", "ShortValC");
			mapping.Add("ShortValLowerTarget", "ShortValD");
			sourceData.DescendantsDerivedOfType("ConfidenceSolver", "IndicatorThreshold").RenameChildElements(mapping);

			//- <IndicatorComparison name="GoodRegChFollowing" ConditionalUse="TRUE">
			//	- <TargetDifference type="System.Double">
			//	- <ThresholdDifference type="System.Double">
			//	- <IndicatorRatios>
			//	- <LongAboveTarget type="System.Double">
			//	- <LongAboveThreshold type="System.Double">
			//	- <LongBelowThreshold type="System.Double">
			//	- <LongBelowTarget type="System.Double">
			//	- <ShortAboveTarget type="System.Double">
			//	- <ShortAboveThreshold type="System.Double">
			//	- <ShortBelowThreshold type="System.Double">
			//	- <ShortBelowTarget type="System.Double">
			mapping.Clear();
			// Target distances become the Large amounts and threshold distances become the Small
			// amounts, for both directions.
			mapping.Add("TargetDifference", "LargeAmount");
			mapping.Add("ThresholdDifference", "SmallAmount");
			mapping.Add("LongAboveTarget", "LongGreaterByLarge");
			mapping.Add("LongAboveThreshold", "LongGreaterBySmall");
			mapping.Add("LongBelowThreshold", "LongLessBySmall");
			mapping.Add("LongBelowTarget", "LongLessByLarge");
			mapping.Add("ShortAboveTarget", "ShortGreaterByLarge");
			mapping.Add("ShortAboveThreshold", "ShortGreaterBySmall");
			mapping.Add("ShortBelowThreshold", "ShortLessBySmall");
			mapping.Add("ShortBelowTarget", "ShortLessByLarge");
			sourceData.DescendantsDerivedOfType("ConfidenceSolver", "IndicatorComparison").RenameChildElements(mapping);

			//- <RegressionChannelWidth name="GoodWidth" ConditionalUse="TRUE">
			//- <GoodVolatility type="System.Double">
			mapping.Clear();
			// The new element name is spelled IdealWdith here, and later format versions read it
			// by that exact text.
			mapping.Add("GoodVolatility", "IdealWdith");
			sourceData.DescendantsDerivedOfType("ConfidenceSolver", "RegressionChannelWidth").RenameChildElements(mapping);

			//- <SupportResistance name="SupportResistance" ConditionalUse="TRUE" UseConfidenceRatio="FALSE">
			//	- <HitValue type="System.Double">
			//	- <MissValue type="System.Double">
			//	+ <ShortConfidenceValues>
			//	+ <LongConfidenceValues>
			//	+ <TargetValue>
			//	- <OutputAtTarget type="System.Double">
			//	- <HWTargetDist type="System.Double">
			//	- <TWTargetDist type="System.Double">
			//	- <UseMovingAverage type="System.Boolean">
			//	- <UseSwingTrend type="System.Boolean">
			mapping.Clear();
			// SupportResistance is not in the type mapping above, so these solvers are found by
			// the name they already had.
			mapping.Add("OutputAtTarget", "OutputAtIdeal");
			mapping.Add("HWTargetDist", "HWIdealDist");
			mapping.Add("TWTargetDist", "TWIdealDist");
			mapping.Add("UseMovingAverage", "UseIndicator");
			sourceData.DescendantsDerivedOfType("ConfidenceSolver", "SupportResistance").RenameChildElements(mapping);
		}

		/// <summary>
		/// These three values mark this step as the change from file format 1 to 2.
		/// </summary>
		public override string BloodHoundVersion { get { return "0.91"; } }
		public override int FromFileVerion { get { return 1; } }
		public override int ToFileVersion { get { return 2; } }
	}
}
